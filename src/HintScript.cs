/*
 * Shows a hint bubble whose text colour and default text follow its Good or Bad type, and whose
 * arrow sits just outside the background on the chosen side. Awake runs Init, which caches the
 * RectTransform that SetPosition needs and applies the inspector's type and arrow side.
 */
using UnityEngine;
using UnityEngine.UI;

public class HintScript : MonoBehaviour
{
    public enum ArrowPosition
    {
        Top,
        Bottom,
        Left,
        Right
    }
    public enum Type
    {
        Good,
        Bad
    }

    public Text text;
    public Color goodColor;
    public Color badColor;

    public Type type;
    public ArrowPosition arrowPosition;

    public RectTransform arrowRT;
    public RectTransform bckgImgRT;



    RectTransform rt;

    // Use this for initialization
    void Awake()
    {
        Init();
    }

    public void Init()
    {
        rt = GetComponent<RectTransform>();

        SetTextColor();
        SetArrowPosition();
    }

    public void SetPosition(Vector3 pos)
    {
        rt.anchoredPosition = pos;
    }
    public void SetArrowPosition(ArrowPosition arrowPosition)
    {
        this.arrowPosition = arrowPosition;
        SetArrowPosition();
    }
    /// <summary>
    /// Right uses no rotation and the other sides turn the arrow in 90-degree steps. The arrow is
    /// placed beyond the background edge by half its scaled width plus a 5-unit gap, and its width
    /// is used on every side because the rotation turns it toward that side. Example: with a 200 by
    /// 80 background and an arrow 20 wide at scale 1, Bottom gives y = -40 - 10 - 5 = -55.
    /// </summary>
    public void SetArrowPosition()
    {
        float offset = 5; //local no scale

        if (arrowPosition == ArrowPosition.Bottom)
        {
            arrowRT.transform.rotation = Quaternion.Euler(0, 0, 270);
            arrowRT.anchoredPosition = new Vector3(0, -bckgImgRT.sizeDelta.y / 2.0f - arrowRT.sizeDelta.x / 2.0f * arrowRT.transform.localScale.x - offset, 0);
        }
        else if (arrowPosition == ArrowPosition.Left)
        {
            arrowRT.transform.rotation = Quaternion.Euler(0, 0, 180);
            arrowRT.anchoredPosition = new Vector3(-bckgImgRT.sizeDelta.x / 2.0f - arrowRT.sizeDelta.x / 2.0f * arrowRT.transform.localScale.x - offset, 0, 0);
        }
        else if (arrowPosition == ArrowPosition.Top)
        {
            arrowRT.transform.rotation = Quaternion.Euler(0, 0, 90);
            arrowRT.anchoredPosition = new Vector3(0, bckgImgRT.sizeDelta.y / 2.0f + arrowRT.sizeDelta.x / 2.0f * arrowRT.transform.localScale.x + offset, 0);
        }
        else if (arrowPosition == ArrowPosition.Right)
        {
            arrowRT.transform.rotation = Quaternion.Euler(0, 0, 0);
            arrowRT.anchoredPosition = new Vector3(bckgImgRT.sizeDelta.x / 2.0f + arrowRT.sizeDelta.x / 2.0f * arrowRT.transform.localScale.x + offset, 0, 0);
        }
    }

    /// <summary>
    /// Changing the type also replaces the text with that type's default string.
    /// </summary>
    public void SetType(Type type)
    {
        this.type = type;
        SetTextColor();
        SetDefaultText();
    }

    public void SetDefaultText()
    {        
        if (type == Type.Good)
        {
            text.text = L.hintTriggerGoodStr;
        }
        else
        if(type == Type.Bad)
        {
            text.text = L.hintTriggerBadStr;
        }
    }

    /// <summary>
    /// Values other than Good or Bad, which the enum does not name, fall back to white.
    /// </summary>
    public void SetTextColor()
    {
        if (type == Type.Good)
        {
            text.color = goodColor;
        }
        else
        if (type == Type.Bad)
        {
            text.color = badColor;
        }
        else
        {
            text.color = Color.white;
        }
    }
}
