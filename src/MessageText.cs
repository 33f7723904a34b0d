using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Single global message banner. The first instance to wake becomes the one the static methods
/// drive, until it is destroyed and another one wakes.
/// </summary>
public class MessageText : MonoBehaviour
{
    public Text text;
    static Text textObj;

    public static GameObject selfObj;
    static bool initialized = false;
    static bool isActive = false;

    static RectTransform rt;

    private void Awake()
    {
        init();
    }

    public void init()
    {
        // Later instances are ignored while the bound one lives; once it is destroyed (a scene
        // reload), the next Awake binds the statics again.
        if(!initialized || selfObj == null)
        {
            textObj = text;
            selfObj = gameObject;
            initialized = true;
            isActive = false;
            rt = GetComponent<RectTransform>();
        }
    }

    public static void Show(string message, bool lowerPosition = false)
    {
        if(initialized)
        {
            textObj.text = message;

            if(!selfObj.activeSelf)
            {
                selfObj.SetActive(true);
            }
            isActive = true;
            if(lowerPosition)
            {
                // Only the y of the anchored position changes; -120 is the lower slot and -40 the
                // normal one.
                rt.anchoredPosition = new Vector2(rt.anchoredPosition.x, -120.0f);
            }
            else
            {
                rt.anchoredPosition = new Vector2(rt.anchoredPosition.x, -40.0f);
            }
        }
        else
        {
            Debug.Log("MessageText is not initialized");
        }
    }

    public static void Hide()
    {
        if(initialized)
        {
            selfObj.SetActive(false);
            isActive = false;
        }
    }

    public static bool IsActive()
    {
        if(initialized)
        {
            return isActive;
        }
        else
        {
            return false;
        }
    }
}
