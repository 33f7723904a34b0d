/*
 * Shows the hardcore mode explanation, built from localized strings at Start. The OK button
 * records that it was seen, saves only if the global state has already loaded, then removes the
 * panel.
 */
using UnityEngine;
using UnityEngine.UI;

public class HardcoreModeDescriptionPanelScript : MonoBehaviour
{
    public Text titleText;
    public Text descriptionText;
    public Button okButton;
    // Use this for initialization
    void Start()
    {
        setStrings();
    }

    public void setStrings()
    {
        titleText.text = GameController.FirstLetterToUpper(L.hardcoreMode);
        descriptionText.text = "- " + L.thrustMorePowerful + "\n- " + L.legsWeaker + "\n- " + L.separateTimeRecordsAndProgress + "\n\n" + GameController.FirstLetterToUpper(L.toTurnTouchHardcoreButton);        
    }

    /// <summary>
    /// The description is shown only once.
    /// </summary>
    public void OkButtonTouched()
    {
        MusicManager.instance.audioClick.Play();
        GameController.instance.global.hardcoreDescriptionShowed = true;
        // Without a loaded state, the flag stays only in memory.
        if (GameController.instance.globalLoaded) { Global.Save(GameController.instance.global); }
        Destroy(gameObject);
    }
}
