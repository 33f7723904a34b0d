using UnityEngine;

public class JoystickManager : MonoBehaviour 
{
    // Update is called once per frame
    void Update () 
    {
        string buttons = string.Empty;

        //Здесь 15, потому что в Input Manager'е прописано 20 джойстиков, и первые 5 это универсальные кнопки (которые переназначаются в течение секунды)
        for (int i = 0; i < 15; ++i )
        {
            if ( Input.GetButton("joystick button " + i) )
            {
                buttons += " joystick button " + i;
            }
        }
        if (Input.GetAxis("joystick X axis") != 0f)
        {
            buttons += " joystick X axis";
        }
        if (Input.GetAxis("joystick Y axis") != 0f)
        {
            buttons += " joystick Y axis";
        }
        // X and Y cover the first two axes, so numbered axes start at 3. GetAxis throws for any
        // name not defined in the Input Manager.
        for (int i = 3; i <= 28; i++)
        {
            if (Input.GetAxis("joystick axis " + i) != 0f)
            {
                buttons += " joystick axis " + i;
            }
        }

        if (buttons != string.Empty)
        {
            // Shown every frame while any input is held.
            Toast.Show(buttons, .4f, 1f, false);
        }
	}
}
