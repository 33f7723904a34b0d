/*
 * Panel shown when settings failed to load, offering to retry the load or to replace the settings
 * with defaults. Either success path hands the Global to GameController, shows the Play, Settings
 * and About buttons, and removes the panel.
 */
using UnityEngine;
using UnityEngine.UI;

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

    public void TryLoadAgainButtonTouched()
    {
        MusicManager.instance.audioClick.Play();
        Global global = Global.Load(true);
        // A null result means the load failed again, and the panel stays so the player can choose
        // again.
        if (global == null)
        {
            Toast.Show(L.failedLoadSettings);
            return;
        }
        SettingsLoaded(global);
    }

    /// <summary>
    /// Replaces the unreadable files with default settings.
    /// </summary>
    public void CreateNewSettingsButtonTouched()
    {
        MusicManager.instance.audioClick.Play();
        Global global = new Global(GameController.instance.systemLanguage);
        Global.Save(global);
        SettingsLoaded(global);
    }

    /// <summary>
    /// Undoes the failed-load branch of GameController.Awake and goes on as a successful load.
    /// </summary>
    void SettingsLoaded(Global global)
    {
        GameController gc = GameController.instance;
        gc.global = global;
        gc.globalLoaded = true;
        // A localization failure only shows a toast, and loading goes on.
        if (!L.init(global.language))
        {
            Toast.Show("Couldnt load localization", 20f);
        }
        gc.SetLevels();

        gc.ToolCanvas.PlayButton.gameObject.SetActive(true);
        gc.ToolCanvas.SettingsButton.gameObject.SetActive(true);
        gc.ToolCanvas.AboutButton.gameObject.SetActive(true);
        gc.ToolCanvas.setStrings();

        // The reference is cleared first; Destroy takes effect at the end of the frame, so the
        // call below still runs.
        gc.ToolCanvas.failedLoadSettingsPanel = null;
        Destroy(gameObject);

        gc.doWhenSettingsFinallyLoaded();
    }
}
