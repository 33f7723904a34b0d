/*
 * Flips GameController's MSAA override flag on each button press and shows the strikethrough image
 * while the flag is true.
 */
using UnityEngine;
using UnityEngine.UI;


public class MSAAOverrideDisable : MonoBehaviour {

    public Image StrikethroughImage;

    public void MSAAButtonOverride() {
        GameController.MSAAOverrideDisable = !GameController.MSAAOverrideDisable;
        if (StrikethroughImage != null) {
            StrikethroughImage.gameObject.SetActive(GameController.MSAAOverrideDisable);
        }
    }

}
