using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Fills the load-failure panel texts from L; call setStrings again after the language changes.
/// </summary>
public class FailedLoadSettingsPanelScript : MonoBehaviour {

    public Text FailedLoadText;
    public Button TryLoadAgainButton;
    public Button CreateNewSettingsButton;

    void Start()
    {
        setStrings();
    }

    public void setStrings()
    {
        FailedLoadText.text = L.failedLoadSettings;
        TryLoadAgainButton.GetComponentInChildren<Text>().text = L.tryAgain;
        CreateNewSettingsButton.GetComponentInChildren<Text>().text = L.createNewSettingsStr;
    }
}
