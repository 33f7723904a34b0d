/*
 * Shows a localized rating prompt: on start it fills the title and both button labels with
 * first-letter-capitalized strings. Either button plays the click sound and then destroys the
 * panel; the rate button first opens the store listing.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.SocialPlatforms;
using UnityEngine.UI;

public class RateGamePanelScript : MonoBehaviour
{

    public Text RateTitleText;
    public Button RateGameButton;
    public Button CancelButton;

    // Use this for initialization
    void Start()
    {
        SetStrings();
    }

    void SetStrings()
    {
        RateTitleText.text = GameController.FirstLetterToUpper(L.pleaseRateThisGame);
        RateGameButton.GetComponentInChildren<Text>().text = GameController.FirstLetterToUpper(L.rate);
        CancelButton.GetComponentInChildren<Text>().text = GameController.FirstLetterToUpper(L.cancel);
    }


    public static void RateButtonTouched()
    {
        Application.OpenURL("market://details?id=com.ixvoria.landingconfirmed");
    }

    public void RateGameButtonTouched()
    {
        MusicManager.instance.audioClick.Play();
        RateButtonTouched();
        Close();
    }

    public void CancelButtonTouched()
    {
        MusicManager.instance.audioClick.Play();
        Close();
    }

    public void Close()
    {
        // Destroys the whole panel GameObject, not just this component, so the prompt disappears.
        Destroy(gameObject);
    }


}
