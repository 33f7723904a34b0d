/*
 * Fills an about panel's labels with localized text from L and with fixed credit strings, and
 * opens links when its buttons are pressed. setStrings runs from Start and is public, so it can be
 * called again to refresh the labels. OpenURL first logs each request through GameController, then
 * turns a button key into a link.
 */
using UnityEngine;

public class AboutPanelScript : MonoBehaviour
{
    public UnityEngine.UI.Text createdByText;
    public UnityEngine.UI.Text ixvoriaText;
    public UnityEngine.UI.Button ixvoriaButton;
    public UnityEngine.UI.Text withHelpOfText;
    public UnityEngine.UI.Text rensalixText;
    public UnityEngine.UI.Button rensalixButton;
    public UnityEngine.UI.Button moreOurGamesButton;
    public UnityEngine.UI.Text musicAudioText;
    public UnityEngine.UI.Text MonetizeVideoText;

    string rensalixTextString = "Solritec Sol";
    string rensalixButtonString = "rensalix.com";
    string ixvoriaTextString = "IxvoRia";
    string ixvoriaButtonString = "ixvoria.com";
    string moreOurGamesButtonString = "market://search?q=pub:IxvoRia";

    // Use this for initialization
    void Start()
    {
        setStrings();
    }

    /// <summary>
    /// Each button's label is the Text found among its children, so every button needs a child
    /// Text. musicAudioText is the only label checked for null; all the other fields must be
    /// assigned.
    /// </summary>
    public void setStrings()
    {
        createdByText.text = L.created;
        withHelpOfText.text = L.withHelpOf;
        moreOurGamesButton.GetComponentInChildren<UnityEngine.UI.Text>().text = L.moreOurGames;

        ixvoriaText.text = ixvoriaTextString;

        rensalixText.text = rensalixTextString;

        ixvoriaButton.GetComponentInChildren<UnityEngine.UI.Text>().text = ixvoriaButtonString;
        rensalixButton.GetComponentInChildren<UnityEngine.UI.Text>().text = rensalixButtonString;

        if (musicAudioText != null)
            musicAudioText.text = L.music + "/" + L.sound;
        MonetizeVideoText.text = L.canIMonetizaVideos;
    }

    public void OpenURL(string buttonStr)
    {
        GameController.instance.gaLogEvent("AboutPanel", "OpenURL", buttonStr, 1);

        if (buttonStr == "ixvoria")
            Application.OpenURL("http://" + ixvoriaButtonString);

        else if (buttonStr == "rensalix")
            Application.OpenURL("http://" + rensalixButtonString);

        else if (buttonStr == "moreOurGames")
        {
            Application.OpenURL(moreOurGamesButtonString);
        }
        else
            Application.OpenURL(buttonStr);
    }
}
