/*
 * Unity UI panel that shows the global GIF-recording settings in sliders, toggles, a dropdown and
 * an input field. It writes user edits back to GameController.instance.global and shows only the
 * Record, Export and Cancel buttons that fit the recorder's current state. Start validates the
 * global settings first, then fills the controls from them, then subscribes to the save-progress
 * and preprocessing-done events so the last-saved label and the buttons refresh on their own. Each
 * edit handler sets requiredGlobalSave. OnDestroy unsubscribes and, if anything changed, saves the
 * global data once.
 */
using UnityEngine;
using System;
using UnityEngine.UI;

public class GifRecordPanelScript : MonoBehaviour {
    public GifRecordScript gifRecordScript;
    public Camera cam;

    /// <summary>
    /// Camera aspect used the last time the resolution label was built. Update compares against it
    /// so the label is rebuilt only when cam.aspect changes.
    /// </summary>
    private float lastAspect;

    public Text GifRecordText;

    public Text RecordModeText;
    public Dropdown RecordModeDropdown;

    public Text ResolutionText;
    public Slider ResolutionSlider;

    public Text RecordTimeText;
    public Slider RecordTimeSlider;

    //using auto export to .gif file every time recording ends
    public Toggle AutomaticallyExportToggle;
    public Toggle ShowRecordStatusToggle;

    public Text FPSText;
    public Slider FPSSlider;

    public Text CompressionQualityText;
    public Slider CompressionQualitySlider;


    public Text ExportPathText;
    public InputField ExportPathInputField;
    public Button ResetToDefaultSettingsButton;

    public Button ExportGifButton;
    public Button RecordGifButton;
    public Button CancelButton;

    public Text LastSavedGifText;
    public Button OpenLastGifButton;


    /// <summary>
    /// Set by every handler that changes global settings. It is read only in OnDestroy, so the
    /// global data is written at most once per panel lifetime rather than after every edit.
    /// </summary>
    private bool requiredGlobalSave;

    void Start() {
        // Runs before the Set* calls so the controls read values that have already been corrected.
        gifRecordScript.ValidateGlobalGifRecordSettings();

        SetSliderValues();
        SetToggleValues();
        SetStrings();

        SetRecordModeDropdown();

        SetSaveDirectoryInputField();

        SetLastSavedGifTextAndOpenButton();

        SetButtons();
        SetStrings();

        // Both subscriptions are removed in OnDestroy, so the recorder does not keep calling into
        // a destroyed panel.
        gifRecordScript.OnFileSaveProgressAction += SetLastSavedGifTextAndOpenButton;
        gifRecordScript.m_Recorder.OnPreProcessingDone += SetButtons;

    }

    private void Update() {
        // SetResolutionSliderText stores the new aspect in lastAspect, so this check triggers a
        // rebuild only once per change.
        if (lastAspect != cam.aspect) {
            SetResolutionSliderText();
        }
    }

    public void RecordModeHintButtonTouched() {
        string hintString = L.continuousHint + "\n" + L.nonContinuousHint + "\n" + L.nSpecifiedRecordTime;
        Toast.Show(hintString, 4f, 1f, true);

    }

    /// <summary>
    /// Passing true to GetComponentInChildren also searches inactive children, so labels of buttons
    /// that SetButtons has hidden still get their text.
    /// </summary>
    public void SetStrings() {
        ShowRecordStatusToggle.GetComponentInChildren<Text>().text = GameController.FirstLetterToUpper(L.showRecordStatusInOverlayUI);

        AutomaticallyExportToggle.GetComponentInChildren<Text>().text = GameController.FirstLetterToUpper(L.automaticallyExportGif);

        ExportPathText.text = GameController.FirstLetterToUpper(L.exportLocation) + ":";

        ResetToDefaultSettingsButton.GetComponentInChildren<Text>().text = GameController.FirstLetterToUpper(L.resetSettingsToDefault);

        GifRecordText.text = GameController.FirstLetterToUpper(L.recordGif);
        RecordModeText.text = GameController.FirstLetterToUpper(L.recordMode);

        ExportGifButton.GetComponentInChildren<Text>(true).text = GameController.FirstLetterToUpper(L.export);
        CancelButton.GetComponentInChildren<Text>(true).text = GameController.FirstLetterToUpper(L.cancel);
        RecordGifButton.GetComponentInChildren<Text>(true).text = GameController.FirstLetterToUpper(L.recordGifButton);

        OpenLastGifButton.GetComponentInChildren<Text>(true).text = GameController.FirstLetterToUpper(L.open);
    }

    /// <summary>
    /// isRecording is true for every state except Paused and PreProcessing. hasFramesSaved needs a
    /// state other than PreProcessing and at least one frame. Paused with 5 frames shows Export and
    /// Cancel. Paused with 0 frames, or PreProcessing, shows only Record. Any other state shows
    /// Cancel, plus Export if frames exist.
    /// </summary>
    public void SetButtons() {


        bool isRecording = gifRecordScript.m_Recorder.State != Moments.RecorderState.Paused &&
                           gifRecordScript.m_Recorder.State != Moments.RecorderState.PreProcessing;

        bool hasFramesSaved = gifRecordScript.m_Recorder.State != Moments.RecorderState.PreProcessing &&
                              gifRecordScript.m_Recorder.m_Frames.Count > 0;
                              

        //EXPORT BUTTON
        if (hasFramesSaved) {
            ExportGifButton.gameObject.SetActive(true);
        } else {
            ExportGifButton.gameObject.SetActive(false);
        }

        //RECORD BUTTON
        if (isRecording == false && hasFramesSaved == false) {
            RecordGifButton.gameObject.SetActive(true);
        } else {
            RecordGifButton.gameObject.SetActive(false);
        }

        //CANCEL BUTTON
        if (isRecording || hasFramesSaved) {
            CancelButton.gameObject.SetActive(true);
        } else {
            CancelButton.gameObject.SetActive(false);
        }

    }

    

    /// <summary>
    /// Called from Start and on each OnFileSaveProgressAction. The label and Open button appear
    /// only when m_LastFile is non-empty.
    /// </summary>
    public void SetLastSavedGifTextAndOpenButton() {

        if (string.IsNullOrEmpty(gifRecordScript.m_LastFile) == false) {
            LastSavedGifText.enabled = true;
            OpenLastGifButton.gameObject.SetActive(true);
            LastSavedGifText.text = GameController.FirstLetterToUpper(L.lastExportedGif) + ": " + gifRecordScript.m_LastFile;
        } else {
            LastSavedGifText.enabled = false;
            OpenLastGifButton.gameObject.SetActive(false);
        }

    }

    /// <summary>
    /// For each slider, min and max are set before value so the stored value is clamped against the
    /// new range, not the old one. Each label is refreshed right after its value is set.
    /// </summary>
    public void SetSliderValues() {
        ResolutionSlider.minValue = 0;
        ResolutionSlider.maxValue = gifRecordScript.ResolutionLargerSideArray.Length - 1; // length - 1 works for the array too
        ResolutionSlider.value = GameController.instance.global.gifRecordResolutionIndex;
        SetResolutionSliderText();

        RecordTimeSlider.minValue = gifRecordScript.MinRecordTime;
        RecordTimeSlider.maxValue = gifRecordScript.MaxRecordTime;
        RecordTimeSlider.value = GameController.instance.global.gifRecordTime;
        SetRecordTimeSliderText();

        FPSSlider.minValue = gifRecordScript.MinFPS;
        FPSSlider.maxValue = gifRecordScript.MaxFPS;
        FPSSlider.value = GameController.instance.global.gifRecordFPS;
        SetFPSSliderText();

        CompressionQualitySlider.minValue = gifRecordScript.MinCompressionQuality;
        CompressionQualitySlider.maxValue = gifRecordScript.MaxCompressionQuality;
        CompressionQualitySlider.value = GameController.instance.global.gifRecordCompressionQuality;
        SetCompressionQualitySliderText();
    }

    public void SetSaveDirectoryInputField() {
        ExportPathInputField.text = GameController.instance.global.gifRecordSaveDirectory;
    }


    public void SetResolutionSliderText() {
        // Slider values are floats, so the value is rounded to an int before being used as an
        // index into ResolutionLargerSideArray.
        int resolutionWidth = gifRecordScript.ResolutionLargerSideArray[Mathf.RoundToInt(ResolutionSlider.value)];
        int resolutionHeight;
        lastAspect = cam.aspect;

        // The array entry is the longer side. At aspect 16/9, an entry of 1280 gives 1280 x 720.
        // At aspect 0.5625, width becomes round(1280 * 0.5625) = 720 and height 1280, giving 720 x
        // 1280.
        if (lastAspect >= 1) {
            resolutionHeight = Mathf.RoundToInt(resolutionWidth / lastAspect);
        } else {
            int tempWidth = Mathf.RoundToInt(resolutionWidth * lastAspect);
            resolutionHeight = resolutionWidth;
            resolutionWidth = tempWidth;
        }

        ResolutionText.text = GameController.FirstLetterToUpper(L.resolution) + ": " + resolutionWidth + " x " + resolutionHeight;
    }

    public void SetToggleValues() {
        AutomaticallyExportToggle.isOn = GameController.instance.global.gifRecordAutomaticallyExport;
        ShowRecordStatusToggle.isOn = GameController.instance.global.gifRecordShowStatusUIOverlay;

    }

    /// <summary>
    /// Continuous maps to index 0. Every other mode maps to index 1. This is the inverse of
    /// RecordModeDropdownValueChangedHandler.
    /// </summary>
    public void SetRecordModeDropdown() {
        if (GameController.instance.global.gifRecordMode == GifRecordMode.Continuous) {
            RecordModeDropdown.value = 0;
        } else if (GameController.instance.global.gifRecordMode == GifRecordMode.NonContinuous) {
            RecordModeDropdown.value = 1;
        } else {
            RecordModeDropdown.value = 1;
        }

        // The caption is written directly through the dropdown's first child Text, because the
        // option texts are only assigned afterwards. This needs at least two options and a Text on
        // child 0.
        RecordModeDropdown.transform.GetChild(0).GetComponent<Text>().text = GameController.FirstLetterOfEachToUpper(GetRecordModeString(RecordModeDropdown.value));

        RecordModeDropdown.options[0].text = GameController.FirstLetterOfEachToUpper(GetRecordModeString(0));
        RecordModeDropdown.options[1].text = GameController.FirstLetterOfEachToUpper(GetRecordModeString(1));
    }

    /// <summary>
    /// Only indices 0 and 1 are valid; any other value throws.
    /// </summary>
    private string GetRecordModeString(int value) {
        switch (value) {
            case 0: {
                return GameController.FirstLetterToUpper(L.continous);
            }
            case 1: {
                return GameController.FirstLetterToUpper(L.nonContinous);
            }
            default: {
                throw new NotImplementedException("value = " + value);
            }
        }
    }
    

    private void SetRecordTimeSliderText() {
        RecordTimeText.text = GameController.FirstLetterToUpper(L.recordTime) + ": " + RecordTimeSlider.value + " " + L.secondShort;
    }

    private void SetCompressionQualitySliderText() {
        CompressionQualityText.text = GameController.FirstLetterToUpper(L.compressionQuality) + ": " + CompressionQualitySlider.value;
    }

    private void SetFPSSliderText() {
        FPSText.text = GameController.FirstLetterToUpper(L.framesPerSecond) + ": " + FPSSlider.value;
    }

    /// <summary>
    /// Each slider handler follows the same pattern. It validates the rounded value and falls back
    /// to the default if invalid. It then refreshes the label, stores the rounded int in global and
    /// marks the settings for saving.
    /// </summary>
    public void OnResolutionSliderValueChanged() {
        if(!gifRecordScript.ValidateResolutionIndex(Mathf.RoundToInt(ResolutionSlider.value))) {
            ResolutionSlider.value = gifRecordScript.DefaultResolutionIndex;
        }

        SetResolutionSliderText();
        GameController.instance.global.gifRecordResolutionIndex = Mathf.RoundToInt(ResolutionSlider.value);
        requiredGlobalSave = true;
    }

    public void OnRecordTimeSliderValueChanged() {
        if (!gifRecordScript.ValidateRecordTime(Mathf.RoundToInt(RecordTimeSlider.value))) {
            RecordTimeSlider.value = gifRecordScript.DefaultRecordTime;
        }
        SetRecordTimeSliderText();
        GameController.instance.global.gifRecordTime = Mathf.RoundToInt(RecordTimeSlider.value);
        requiredGlobalSave = true;
    }

    public void OnCompressionQualitySliderValueChanged() {
        if(!gifRecordScript.ValidateCompressionQuality(Mathf.RoundToInt(CompressionQualitySlider.value))) {
            CompressionQualitySlider.value = gifRecordScript.DefaultCompressionQuality;
        }
        SetCompressionQualitySliderText();
        GameController.instance.global.gifRecordCompressionQuality = Mathf.RoundToInt(CompressionQualitySlider.value);
        requiredGlobalSave = true;

    }

    public void OnFPSSliderValueChanged() {

        if(!gifRecordScript.ValidateFPS(Mathf.RoundToInt(FPSSlider.value))) {
            FPSSlider.value = gifRecordScript.DefaultFPS;
        }
        SetFPSSliderText();
        GameController.instance.global.gifRecordFPS = Mathf.RoundToInt(FPSSlider.value);
        requiredGlobalSave = true;
    }

    public void OnAutomaticallyExportToggleChanged() {
        GameController.instance.global.gifRecordAutomaticallyExport = AutomaticallyExportToggle.isOn;
        requiredGlobalSave = true;
    }

    public void OnShowStatusUIOverlayToggleChanged() {
        GameController.instance.global.gifRecordShowStatusUIOverlay = ShowRecordStatusToggle.isOn;
        // Applied at once so the overlay follows the toggle without waiting for a recording.
        gifRecordScript.SetStatusUI();
        requiredGlobalSave = true;
    }

    /// <summary>
    /// Maps the dropdown index back to the enum. Any index other than 0 or 1 throws.
    /// </summary>
    public void RecordModeDropdownValueChangedHandler(Dropdown target) {
        switch (target.value) {
            case 0: {
                GameController.instance.global.gifRecordMode = GifRecordMode.Continuous;
                requiredGlobalSave = true;
                break;
            }
            case 1: {
                GameController.instance.global.gifRecordMode = GifRecordMode.NonContinuous;
                requiredGlobalSave = true;
                break;
            }
            default: {
                throw new NotImplementedException("value = " + target.value);
            }
        }

    }

    /// <summary>
    /// Non-empty text is stored only if ValidateSaveDirectory accepts it. Otherwise, and for empty
    /// text, SetDefaultSaveDirectory is used. Either way the field is then re-read from global, so
    /// rejected text is replaced by the stored directory.
    /// </summary>
    public void OnEndEditInputFieldDirectory(InputField input) {

        if(input.text.Length > 0) {
            if(gifRecordScript.ValidateSaveDirectory(input.text) == false) {
                gifRecordScript.SetDefaultSaveDirectory();
            } else {
                GameController.instance.global.gifRecordSaveDirectory = input.text;
            }

            SetSaveDirectoryInputField();
            requiredGlobalSave = true;

        } else if(input.text.Length == 0) {
            gifRecordScript.SetDefaultSaveDirectory();
            SetSaveDirectoryInputField();
            requiredGlobalSave = true;
        }

    }

    /// <summary>
    /// Resets global and then refills the controls in the same order as Start. The buttons and the
    /// last-saved label are left as they are.
    /// </summary>
    public void ResetToDefaultSettingsButtonTouched() {
        gifRecordScript.SetDefaultSettingsToGlobal();
        SetSliderValues();
        SetToggleValues();
        SetStrings();

        SetRecordModeDropdown();

        SetSaveDirectoryInputField();
        requiredGlobalSave = true;

    }

    public void RecordButtonTouched() {
        gifRecordScript.SetWaitingToBeginRecordState();
        // Called right after the state change so button visibility follows the new recorder state.
        SetButtons();
    }

    public void ExportButtonTouched() {
        gifRecordScript.Save();
        // Refreshes the buttons after Save returns. OnPreProcessingDone also calls SetButtons
        // later.
        SetButtons();
    }

    public void CancelButtonTouched() {
        // Recomputes the same two flags as SetButtons. The recorder's memory is flushed if it is
        // recording or holds frames.
        bool isRecording = gifRecordScript.m_Recorder.State != Moments.RecorderState.Paused &&
                           gifRecordScript.m_Recorder.State != Moments.RecorderState.PreProcessing;
        bool hasFramesSaved = gifRecordScript.m_Recorder.State != Moments.RecorderState.PreProcessing &&
                              gifRecordScript.m_Recorder.m_Frames.Count > 0;

        if (isRecording) {
            gifRecordScript.m_Recorder.FlushMemory();
        }

        if(hasFramesSaved == true) {
            gifRecordScript.m_Recorder.FlushMemory();
        }

        // After flushing, the status overlay and the buttons are refreshed so they no longer show
        // the discarded recording.
        gifRecordScript.SetStatusUI();
        SetButtons();
    }

    public void OpenButtonTouched() {
        gifRecordScript.OpenButton();
    }

    void OnDestroy() {
        // Unsubscribes the same two handlers Start added.
        gifRecordScript.OnFileSaveProgressAction -= SetLastSavedGifTextAndOpenButton;
        gifRecordScript.m_Recorder.OnPreProcessingDone -= SetButtons;

        // Saves only when some handler changed a setting and the global data has finished loading.
        if(requiredGlobalSave && GameController.instance.globalLoaded) {
            Global.Save(GameController.instance.global, true, true);
        }
    }
}
