/*
 * Drives a GIF recorder component on the same GameObject from the app's global settings, and shows
 * its state in a text overlay. Settings from GameController.instance.global are checked against
 * this script's ranges, and any bad value is replaced with defaults. Recorder callbacks only set
 * flags such as m_IsSaving, needToCheckStatusUI and needToCallFileSaveProgressAction. Update reads
 * those flags each frame to refresh the overlay, fire the save action and show a toast. Start must
 * run before Record, Save or the status methods, because it fetches the recorder and registers the
 * callbacks.
 */
using UnityEngine;
using UnityEngine.UI;
using Moments;
using System;
using System.IO;

public class GifRecordScript : MonoBehaviour
{
    public Recorder m_Recorder;
    public string m_LastFile = string.Empty;
    /// <summary>
    /// Export progress as a percentage from 0 to 100, set by OnFileSaveProgress and shown by
    /// Update.
    /// </summary>
    private float m_Progress;
    /// <summary>
    /// True from the end of pre-processing, or the first progress callback, until OnFileSaved runs.
    /// </summary>
    private bool m_IsSaving;
    public Text reportText; // recording status info

    [Header("Default record values")]
    public GifRecordMode DefaultRecordMode = GifRecordMode.NonContinuous;
    public int DefaultResolutionIndex = 2;
    public int DefaultRecordTime = 3;
    public int MinRecordTime = 1;
    public int MaxRecordTime = 60;
    public int DefaultFPS = 24;
    public int MinFPS = 1;
    public int MaxFPS = 30;
    public int DefaultCompressionQuality = 85;
    public int MaxCompressionQuality = 99;
    public int MinCompressionQuality;
    public bool DefaultAutomaticallyExportRecord = true;
    public bool DefaultShowRecordStatusOverlayUI = true;
    /// <summary>
    /// The larger side of the output in pixels, picked by gifRecordResolutionIndex. The default
    /// index 2 gives 480.
    /// </summary>
    public int[] ResolutionLargerSideArray = new int[] { 240, 320, 480, 520, 640, 800, 1024 };
    /// <summary>
    /// Invoked from Update, one frame after a file is saved, not from the recorder callback itself.
    /// </summary>
    public Action OnFileSaveProgressAction;
    /// <summary>
    /// Set by the recorder callbacks and cleared by Update once it has acted on them.
    /// </summary>
    private bool needToCallFileSaveProgressAction = false;
    private bool needToCheckStatusUI = false;

    void Start()
    {
        // Overwrites any recorder assigned in the inspector with the component on this GameObject.
        m_Recorder = GetComponent<Recorder>();
        m_Recorder.OnPreProcessingDone = OnProcessingDone;
        m_Recorder.OnFileSaveProgress = OnFileSaveProgress;
        m_Recorder.OnFileSaved = OnFileSaved;
    }

    /// <summary>
    /// If any one numeric setting is out of range, every setting is reset, including mode, export
    /// flags and save directory. The save directory is then checked on its own. The record mode is
    /// never validated.
    /// </summary>
    public void ValidateGlobalGifRecordSettings()
    {
        // reset to default if invalid configuration
        if (
            !ValidateResolutionIndex(GameController.instance.global.gifRecordResolutionIndex) ||
            !ValidateRecordTime(GameController.instance.global.gifRecordTime) ||
            !ValidateFPS(GameController.instance.global.gifRecordFPS) ||
            !ValidateCompressionQuality(GameController.instance.global.gifRecordCompressionQuality) 
        )
        {
            SetDefaultSettingsToGlobal();
        }

        if(!ValidateSaveDirectory(GameController.instance.global.gifRecordSaveDirectory))
        {
            SetDefaultSaveDirectory();
        }
    }

    /// <summary>
    /// Check if the directory is writable by us
    /// Will return true if the directory does not exist yet, we are able to create it and write to it.
    /// </summary>
    /// <param name="saveDirectory"></param>
    /// <returns></returns>
    public bool ValidateSaveDirectory(string saveDirectory)
    {
        // Passes false so a failure returns false instead of throwing.
        return IsDirectoryWritable(saveDirectory, false);
    }

    /// <summary>
    /// Check if the directory is writable by us
    /// </summary>
    /// <param name="dirPath">Directory path you want to check</param>
    /// <param name="throwIfFails">Gives you the exception source</param>
    /// <returns></returns>
    public bool IsDirectoryWritable(string dirPath, bool throwIfFails = false)
    {
        try
        {
            // Checking a directory creates it as a side effect when it is missing.
            if (!Directory.Exists(dirPath))
            {
                Directory.CreateDirectory(dirPath);
            }
            
            string randomFileName = Path.GetRandomFileName();
            // Creates and then deletes a randomly named file to prove write access. The using
            // block closes the handle so the delete can succeed.
            using (FileStream fs = File.Create(Path.Combine(dirPath, randomFileName), 1))
            {
            }
            File.Delete(Path.Combine(dirPath, randomFileName));
                
            return true;
        }
        catch (Exception ex)
        {
            Debug.Log(ex.ToString());
            if (throwIfFails)
            {
                // A bare throw rethrows the caught exception with its original stack.
                throw;
            }
            return false;
        }
    }
    
    public void SetDefaultSettingsToGlobal()
    {
        GameController.instance.global.gifRecordMode = DefaultRecordMode;
        GameController.instance.global.gifRecordResolutionIndex = DefaultResolutionIndex;
        GameController.instance.global.gifRecordTime = DefaultRecordTime;
        GameController.instance.global.gifRecordFPS = DefaultFPS;
        GameController.instance.global.gifRecordCompressionQuality = DefaultCompressionQuality;
        GameController.instance.global.gifRecordAutomaticallyExport = DefaultAutomaticallyExportRecord;
        GameController.instance.global.gifRecordShowStatusUIOverlay = DefaultShowRecordStatusOverlayUI;
        SetDefaultSaveDirectory();

        // The defaults are persisted only once the global settings have been loaded. Before that
        // they change only the in-memory copy.
        if(GameController.instance.globalLoaded)
        {
            Global.Save(GameController.instance.global, true, true);
        }
    }

    public void SetDefaultSaveDirectory()
    {
        // Tried first. If it can't be created or written, the app's persistent data path is used
        // instead.
        string exportDefaultSaveFolder = "/storage/emulated/0/LandingConfirmed";
        if (ValidateSaveDirectory(exportDefaultSaveFolder))
        {
            GameController.instance.global.gifRecordSaveDirectory = exportDefaultSaveFolder;
        }
        else
        {
            GameController.instance.global.gifRecordSaveDirectory = GenerateDefaultSaveDirectory();
        }
    }

    public string GenerateDefaultSaveDirectory()
    {
        return Application.persistentDataPath;
    }

    public bool ValidateResolutionIndex(int value)
    {
        // Valid indices run from 0 to Length - 1, which is 0 to 6 for the seven default sizes.
        return value >= 0 && value < ResolutionLargerSideArray.Length;
    }

    public bool ValidateRecordTime(int value)
    {
        return value >= MinRecordTime && value <= MaxRecordTime;
    }

    public bool ValidateFPS(int value)
    {
        return value >= MinFPS && value <= MaxFPS;
    }

    public bool ValidateCompressionQuality(int value)
    {
        // MinCompressionQuality has no initializer, so it is 0 unless it is set in the inspector.
        return value >= MinCompressionQuality && value <= MaxCompressionQuality;
    }
    
    void OnProcessingDone()
    {
        m_IsSaving = true;
        
        needToCheckStatusUI = true;
    }

    void OnFileSaveProgress(int id, float percent)
    {
        // The callback value is scaled by 100, so 0.425 becomes 42.5.
        m_Progress = percent * 100f;
        // Requests a status check only on the first progress callback of a save, not on every one.
        if (!m_IsSaving)
        {
            m_IsSaving = true;
            
            needToCheckStatusUI = true;
        }
    }

    void OnFileSaved(int id, string filepath)
    {
        m_LastFile = filepath;
        m_IsSaving = false;
        needToCallFileSaveProgressAction = true;
        
        needToCheckStatusUI = true;
    }

    void OnDestroy()
    {
    }

    public void EnableRecorder(bool enabled)
    {
        m_Recorder.enabled = enabled;
    }

    public void SetWaitingToBeginRecordState()
    {
        m_Recorder.SetWaitingToBeginRecord();

        SetStatusUI();
    }

    public void SetStatusUI()
    {
        // A paused recorder that holds no frames counts as idle, so the overlay can hide.
        bool notPausedOrHasImage = (m_Recorder.State != RecorderState.Paused || m_Recorder.m_Frames.Count != 0); //If the state is Paused, check if there's any images to be saved (to avoid status-ui leaking)
        // The overlay shows in four cases. Overlay enabled and not idle. Pre-processing while on
        // the recorder screen. Overlay enabled and saving. Saving while on the recorder screen.
        if ((GameController.instance.global.gifRecordShowStatusUIOverlay && notPausedOrHasImage) || (m_Recorder.State == RecorderState.PreProcessing && GameController.instance.currentScreen == ScreenType.GifRecorderScreen) || (GameController.instance.global.gifRecordShowStatusUIOverlay && m_IsSaving) || (m_IsSaving && GameController.instance.currentScreen == ScreenType.GifRecorderScreen))
        {
            reportText.gameObject.SetActive(true);
        }
        else
        {
            reportText.gameObject.SetActive(false);
        }
    }

    public void Record()
    {
        EnableRecorder(true);

        // Passes the larger-side pixel size, FPS and record time from the settings. The quality
        // argument is inverted, so a compression quality of 85 is passed as 15.
        m_Recorder.Setup(true, ResolutionLargerSideArray[GameController.instance.global.gifRecordResolutionIndex],
            1, 1, GameController.instance.global.gifRecordFPS,
            GameController.instance.global.gifRecordTime, 0,
            100 - GameController.instance.global.gifRecordCompressionQuality, 
            GameController.instance.global.gifRecordMode,
            this);
        m_Recorder.Record();
    }

    public void ContinueRecording()
    {
        EnableRecorder(true);
        m_Recorder.ContinueRecord();
    }

    public void PauseRecord()
    {
        // The recorder component is disabled before it is put into the waiting-to-continue state.
        EnableRecorder(false);
        m_Recorder.SetWaitingToContinueRecord();
    }

    public void Save()
    {
        // Progress is reset before starting the save, so an early progress callback is kept.
        m_Progress = 0f;
        m_Recorder.Save(GameController.instance.global.gifRecordSaveDirectory, Recorder.GenerateFileName());
    }


    public void OpenButton()
    {
        if (!string.IsNullOrEmpty(m_LastFile))
        {
            try
            {
                // The saved file path is handed to OpenURL. Any exception is shown as a debug
                // toast instead of being raised.
                Application.OpenURL(m_LastFile);
            }
            catch(Exception ex)
            {
                Toast.ShowAppendInDebug(ex.ToString(), 3f, false);
            }

        }
        else
        {
            Toast.ShowAppendInDebug(GameController.FirstLetterToUpper(L.lastFileNameNullOrEmpty), 2f, false);
        }
    }

    void Update()
    {
        // The text is rebuilt every frame, but only while the overlay is active. Elapsed time is
        // appended with one decimal, except while waiting to begin or pre-processing. For example,
        // 2.34 s while recording gives the state label followed by "(2.3)".
        if (reportText.gameObject.active)
        {
            reportText.text = GetRecorderStateString(m_Recorder.State) +
                ((
                    m_Recorder.State == RecorderState.WaitingToBeginRecord ||
                    m_Recorder.State == RecorderState.PreProcessing
                ) ? string.Empty : ("(" + m_Recorder.m_AbsoluteTime.ToString("F1") + ")")) + "\n";
            if (m_IsSaving)
            {
                // Adds a second line during export with two decimals, so 42.5 shows as "42.50%".
                reportText.text += GameController.FirstLetterToUpper(L.export) + " : " + m_Progress.ToString("F2") + "%\n";
            }
        }


        // Runs once for each saved file, because the flag is cleared right after the action and
        // the success toast.
        if (needToCallFileSaveProgressAction)
        {
            if(OnFileSaveProgressAction != null)
            {
                OnFileSaveProgressAction();
            }

            needToCallFileSaveProgressAction = false;

            Toast.ShowAppend(GameController.FirstLetterToUpper(L.gifHasBeenSaved), 2f, true);
        }

        // Overlay visibility requested by the callbacks is applied here, at most once per frame.
        if(needToCheckStatusUI)
        {
            SetStatusUI();
            needToCheckStatusUI = false;
        }
    }

    public string GetRecorderStateString(RecorderState value)
    {
        switch(value)
        {
            case RecorderState.Recording:
                return GameController.FirstLetterToUpper(L.recording);
            case RecorderState.Paused:
                return GameController.FirstLetterToUpper(L.paused);
            case RecorderState.PreProcessing:
                return GameController.FirstLetterToUpper(L.preProcessing);
            case RecorderState.WaitingToBeginRecord:
                return GameController.FirstLetterToUpper(L.waitingToBeginRecord);
            case RecorderState.WaitingToContinueRecord:
                return GameController.FirstLetterToUpper(L.waitingToContinueRecord);
            default:
                // An unhandled recorder state throws, which ends that frame's Update before the
                // save and status flags are handled.
                throw new NotImplementedException("value = " + value);
        }
    }
}
