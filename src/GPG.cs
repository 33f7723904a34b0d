/*
 * Wraps Google Play Games sign-in, achievements and a single cloud save file. The first GPG object
 * to start becomes the static instance and runs Init, which activates the platform with saved
 * games enabled and tries to sign in. Every other member is static and goes through
 * PlayGamesPlatform.Instance. Saving and loading are chains of callbacks. ReadSavedGame opens a
 * file and settles conflicts by keeping the copy with more completed levels, the caller's callback
 * then reads the bytes, and for saves WriteSavedGame commits new data with updated metadata.
 * Results are reported through Debug.Log and Toast messages, and sign-in results refresh the
 * settings panel when it exists.
 */
using GooglePlayGames;
using GooglePlayGames.BasicApi;
using GooglePlayGames.BasicApi.SavedGame;
using System;
using System.Text;
using UnityEngine;
using UnityEngine.UI;


public class GPG : MonoBehaviour
{
    /// <summary>
    /// Set by the first GPG to run Start; later copies destroy their own object.
    /// </summary>
    public static GPG instance = null; //Static instance which allows it to be accessed by any other script.

    void Start()
    {
        //Check if instance already exists
        if (instance == null)
        {
            //if not, set instance to this
            instance = this;
            // Init runs only for the first instance, so the platform is configured and activated a
            // single time.
            Init();
        }
        //If instance already exists and it's not this:
        else if (instance != this)
        {
            //Destroy this, this enforces our singleton pattern so there can only be one instance.
            Destroy(gameObject);
        }

        //Sets this to not be destroyed when reloading scene
        DontDestroyOnLoad(gameObject);        
    }
    
    public static void Init()
    {
        PlayGamesClientConfiguration config = new PlayGamesClientConfiguration.Builder()
            .EnableSavedGames()
            .Build();

        PlayGamesPlatform.DebugLogEnabled = true;

        // The configuration has to be applied before Activate, and both have to come before the
        // first Authenticate call.
        PlayGamesPlatform.InitializeInstance(config);
        PlayGamesPlatform.Activate();

        // The true flag asks for a sign-in without UI at startup; SignIn passes false for the
        // interactive attempt.
        PlayGamesPlatform.Instance.Authenticate(SignInCallback, true);
    }

    /// <summary>
    /// Decides whether SignInCallback shows toasts. Only SignIn sets it and nothing here clears it,
    /// so once it is set every later callback shows one.
    /// </summary>
    public static bool explicitSignInCall = false;
    public static bool isSigned()
    {
        return PlayGamesPlatform.Instance.localUser.authenticated;
    }
    /// <summary>
    /// Works as a toggle: it signs in when signed out. Otherwise it signs out and refreshes the
    /// settings panel directly, since no callback is passed for sign-out.
    /// </summary>
    public static void SignIn()
    {        
        explicitSignInCall = true;
        if (!isSigned())
        {
            PlayGamesPlatform.Instance.Authenticate(SignInCallback, false);
        }
        else
        {
            PlayGamesPlatform.Instance.SignOut();
            if(GameController.instance.ToolCanvas.settingsPanelScript != null)
                GameController.instance.ToolCanvas.settingsPanelScript.SetGooglePlayGamesScreen();
        }
    }

    /// <summary>
    /// Runs for both the silent startup attempt and explicit SignIn calls; the settings panel is
    /// refreshed in either case, after any toast.
    /// </summary>
    public static void SignInCallback(bool success)
    {
        if (success)
        {
            Debug.Log("GPG Signed in!");
            if(explicitSignInCall)
                Toast.ShowAppend(L.GooglePlaySignedIn, 3f);
        }
        else
        {
            Debug.Log("GPG Sign-in failed...");
            if (explicitSignInCall)
                Toast.ShowAppend(L.GooglePlaySignInFailed, 3f);
        }
        if (GameController.instance.ToolCanvas.settingsPanelScript != null)
            GameController.instance.ToolCanvas.settingsPanelScript.SetGooglePlayGamesScreen();
    }
    

    /// <summary>
    /// Opens the platform's achievements screen only when signed in; otherwise it logs and tells
    /// the player.
    /// </summary>
    public static void ShowAchievements()
    {
        if (isSigned())
        {
            PlayGamesPlatform.Instance.ShowAchievementsUI();
        }
        else
        {
            Debug.Log("Cannot show Achievements, not logged in");
            Toast.ShowAppend(L.CannotShowAchievementsNotLoggedIn, 3f);
        }
    }

    /// <summary>
    /// Reports 100 percent progress, which unlocks a standard achievement. When signed out the call
    /// does nothing and shows no message.
    /// </summary>
    public static void UnlockAchievement(string achievementID)
    {
        if (isSigned())
        {
            PlayGamesPlatform.Instance.ReportProgress(achievementID, 100.0f, (bool success) =>
            {
                Debug.Log("Achievement " + achievementID + " Unlock: " + success);
            });
        }
    }

    /// <summary>
    /// Adds one step to an incremental achievement. Like UnlockAchievement, it is skipped without a
    /// message when signed out.
    /// </summary>
    public static void IncrementAchievement(string achievementID)
    {
        if (isSigned())
        {
            PlayGamesPlatform.Instance.IncrementAchievement(achievementID, 1, (bool success) =>
            {
                Debug.Log("Achievement " + achievementID + " Increment: " + success);
            });
        }
    }

    /// <summary>
    /// Opens filename from cache or network and picks one of the two versions on a conflict. The
    /// true argument prefetches both versions' bytes so the resolver can compare them. The callback
    /// gets the status and the opened file's metadata.
    /// </summary>
    static void ReadSavedGame(string filename, System.Action<SavedGameRequestStatus, ISavedGameMetadata> callback)
    {
        ISavedGameClient savedGameClient = PlayGamesPlatform.Instance.SavedGame;
        savedGameClient.OpenWithManualConflictResolution(filename, DataSource.ReadCacheOrNetwork, true, (resolver, original, originalData, unmerged, unmergedData) =>
        {
            try
            {
                string originalString = UnicodeEncoding.UTF8.GetString(originalData);
                string unmergedString = UnicodeEncoding.UTF8.GetString(unmergedData);
                // When both versions have data, each is parsed and the one with more completed
                // levels across normal and hardcore wins; a tie keeps original. Example: original
                // 12 and unmerged 15 chooses unmerged, while 15 and 15 keeps original.
                if (!String.IsNullOrEmpty(originalString) && !String.IsNullOrEmpty(unmergedString))
                {
                    try
                    {
                        Global originalGlobal = Global.ParseSaveString(originalString, true);
                        Global unmergedGlobal = Global.ParseSaveString(unmergedString, true);

                        int originalOverallProgress = GameController.instance.GetOverallNumberOfLevelsCompletedNormalAndHardcore(originalGlobal);
                        int unmergedOverallProgress = GameController.instance.GetOverallNumberOfLevelsCompletedNormalAndHardcore(unmergedGlobal);

                        if (originalOverallProgress < unmergedOverallProgress)
                        {
                            resolver.ChooseMetadata(unmerged);
                        }
                        else
                        {
                            resolver.ChooseMetadata(original);
                        }
                        
                    }
                    catch (Exception e)
                    {
                        Debug.Log("ReadSavedGame conflict resolution convert exception: " + e.Message);
                        // If either version fails to parse, original is kept.
                        resolver.ChooseMetadata(original);
                    }                    
                }

                //both empty
                else if (String.IsNullOrEmpty(originalString) && String.IsNullOrEmpty(unmergedString))
                {
                    resolver.ChooseMetadata(original);
                }
                else if (!String.IsNullOrEmpty(originalString))
                {
                    // Only original has data here; the next branch handles the reverse and chooses
                    // unmerged.
                    resolver.ChooseMetadata(original);
                }
                else if (!String.IsNullOrEmpty(unmergedString))
                {
                    resolver.ChooseMetadata(unmerged);
                }
            }
            catch(Exception e)
            {
                // Any exception at this level, such as GetString given null bytes, is only logged,
                // and no version is chosen in this call.
                Debug.Log("ReadSavedGame conflict resolution e: " + e.Message);
            }
        }, callback);

        
    }

    /// <summary>
    /// Commits savedData to a file that is already open. The metadata records TotalTimePlayed as
    /// seconds, a description with the level count and the current local time, and a cover image
    /// from the CloudSaveCover texture in Resources, encoded to PNG.
    /// </summary>
    static void WriteSavedGame(ISavedGameMetadata game, byte[] savedData, System.Action<SavedGameRequestStatus, ISavedGameMetadata> callback, int overallLevelsCompleted, int TotalTimePlayed)
    {
        var builder = new SavedGameMetadataUpdate.Builder();
        builder = builder
            .WithUpdatedPlayedTime(System.TimeSpan.FromSeconds(TotalTimePlayed))
            .WithUpdatedDescription("Level progress: " + overallLevelsCompleted + " Saved: " + DateTime.Now);
        
        var lastGameimage = Resources.Load<Texture2D>("CloudSaveCover");
        byte[] pngData = ImageConversion.EncodeToPNG(lastGameimage);
        builder = builder.WithUpdatedPngCoverImage(pngData);

        SavedGameMetadataUpdate updatedMetadata = builder.Build();

        ISavedGameClient savedGameClient = PlayGamesPlatform.Instance.SavedGame;
        savedGameClient.CommitUpdate(game, updatedMetadata, savedData, callback);
    }

    /// <summary>
    /// Saves globalSave to the file LandingConfirmedSave in four steps: open it, read its current
    /// bytes, decide whether to overwrite, then commit. A normal save overwrites only when the
    /// cloud copy parses, or is empty, and has no more completed levels than globalSave. A hard
    /// save always overwrites and reports the result in a toast. A failed open or read ends the
    /// chain with only a log line.
    /// </summary>
    public static void SaveGlobalToCloud(Global globalSave, bool hardSave = false)
    {
        // Filled by readCallback with the opened file's metadata, which the write later needs; the
        // lambdas share it by capture.
        ISavedGameMetadata currentGame = null;        

        // Shows toasts only for hard saves; normal saves only log the status.
        System.Action<SavedGameRequestStatus, ISavedGameMetadata> writeCallback = (SavedGameRequestStatus status, ISavedGameMetadata game) =>
        {
            Debug.Log("Saved Game Write: " + status.ToString());
            if (hardSave)
            {
                if (status == SavedGameRequestStatus.Success)
                {
                    Toast.ShowAppend(L.SavedToCloud, 3f);
                }
                else
                {
                    Toast.ShowAppend(String.Format(L.ErrorSavingToCloudPlaceholder, status.ToString()), 3f);
                }
            }
        };

        System.Action<SavedGameRequestStatus, byte[]> readBinaryCallback = (SavedGameRequestStatus status, byte[] data) =>
        {
            Debug.Log("Saved Game Binary Read: " + status.ToString());

            if (status == SavedGameRequestStatus.Success)
            {
                bool overwrite = false;
                if (!hardSave)
                {
                    // Example: if the cloud copy has 20 completed levels and globalSave has 18,
                    // the cloud copy is kept; with 20 or more locally it is overwritten. An empty
                    // cloud file counts as 0 and is overwritten.
                    int originalCompletedCount = 0;
                    bool valid = false;
                    try
                    {
                        String stringBinarySave = UnicodeEncoding.UTF8.GetString(data);
                        if (!String.IsNullOrEmpty(stringBinarySave))
                        {
                            Global originalGlobal = Global.ParseSaveString(stringBinarySave, true);
                            originalCompletedCount = GameController.instance.GetOverallNumberOfLevelsCompletedNormalAndHardcore(originalGlobal);
                        }
                        // Reached only if reading and parsing did not throw, so a normal save
                        // never overwrites a cloud copy that fails to parse.
                        valid = true;
                    }
                    catch (Exception e)
                    {
                        Debug.Log("Saved Game Write: convert exception e: " + e.Message);
                        if (GameController.instance.isDebug)
                        {
                            Toast.ShowAppendInDebug("Saved Game Write: convert exception e: " + e.Message, 3f);
                        }
                    }

                    if (
                        GameController.instance.GetOverallNumberOfLevelsCompletedNormalAndHardcore(globalSave) >= originalCompletedCount
                        && valid
                    )
                    {
                        overwrite = true;
                    }
                }
                else
                {
                    overwrite = true;
                }

                if (overwrite)
                {
                    // Перезаписываем файл игры
                    byte[] dataToSave = UnicodeEncoding.UTF8.GetBytes(Global.ParseGlobalToString(globalSave));

                    // Writes through the metadata stored in currentGame, which readCallback set
                    // before starting the binary read.
                    WriteSavedGame(currentGame, dataToSave, writeCallback, GameController.instance.GetOverallNumberOfLevelsCompletedNormalAndHardcore(globalSave), globalSave.TotalTimePlayed);
                }
                else
                {
                    Debug.Log("Cloud save cancel: overwrite == false");
                }
            }
        };

        System.Action<SavedGameRequestStatus, ISavedGameMetadata> readCallback = (SavedGameRequestStatus status, ISavedGameMetadata game) =>
        {
            Debug.Log("Saved Game Read: " + status.ToString());
            if (status == SavedGameRequestStatus.Success)            
            {
                // Stored before the binary read so readBinaryCallback can pass it to
                // WriteSavedGame.
                currentGame = game;                

                // Игра открыта, читаем данные
                PlayGamesPlatform.Instance.SavedGame.ReadBinaryData(game, readBinaryCallback);
            }
        };

        Debug.Log("Saved Game: Reading");
        if (hardSave)
        {
            Debug.Log("Cloud hard save attempt");
        }

        // The file name is fixed here; loading through the picker reads whichever file the player
        // chooses.
        ReadSavedGame("LandingConfirmedSave", readCallback);
    }

    /// <summary>
    /// Shows the platform's saved-game picker with at most one entry, no option to create a new
    /// save, and deletion allowed; the choice goes to OnSavedGameSelected.
    /// </summary>
    public static void CloudSavesShowSelectUI()
    {
        uint maxNumToDisplay = 1;
        bool allowCreateNew = false;
        bool allowDelete = true;

        ISavedGameClient savedGameClient = PlayGamesPlatform.Instance.SavedGame;
        savedGameClient.ShowSelectSavedGameUI("Select saved game", maxNumToDisplay, allowCreateNew, allowDelete, OnSavedGameSelected);
    }

    /// <summary>
    /// Loads the chosen cloud save into GameController.global. The file is opened through
    /// ReadSavedGame with the same conflict rule, then its bytes are read, parsed and swapped in.
    /// Language, orientation and resolution are taken from the old state first, so only the
    /// settings that changed are reapplied.
    /// </summary>
    public static void OnSavedGameSelected(SelectUIStatus statusSelection, ISavedGameMetadata game)
    {
        if (statusSelection == SelectUIStatus.SavedGameSelected)
        {
            System.Action<SavedGameRequestStatus, byte[]> readBinaryCallback = (SavedGameRequestStatus status, byte[] data) =>
            {
                Debug.Log("Saved Game Binary Read: " + status.ToString());
                

                if (status == SavedGameRequestStatus.Success)
                {
                    try
                    {
                        String stringBinarySave = UnicodeEncoding.UTF8.GetString(data);
                        if (!String.IsNullOrEmpty(stringBinarySave))
                        {
                            // Parsing happens before anything is replaced, so a bad save throws
                            // into the catch below and leaves the current state as it was.
                            Global loadedGlobal = Global.ParseSaveString(stringBinarySave, false);
                            int previousResolution = GameController.instance.global.resolution;
                            Language previousLanguage = GameController.instance.global.language;
                            Orientation prevscreenOrientation = GameController.instance.global.screenOrientation;
                         
                            // From here on the loaded values are live; the steps below reapply
                            // them to strings, levels, screen, graphics and the settings panel.
                            GameController.instance.global = loadedGlobal;
                            if (previousLanguage != GameController.instance.global.language)
                            {                                
                                // A language change reloads the strings, then rebuilds the levels
                                // through SetLevels and the pause menu strings.
                                L.init(GameController.instance.global.language);
                                GameController.instance.SetLevels();
                                GameController.instance.ToolCanvas.setPauseMenuStrings();
                            }
                            if(prevscreenOrientation != GameController.instance.global.screenOrientation)
                            {
                                GameController.instance.SetScreenOrientation();
                            }
                            // Receives the resolution from before the swap.
                            GameController.instance.SetResolutionWithTwoFrameDelay(previousResolution);
                            SettingsPanelScript.SetAntialiasing(GameController.instance.global.antialiasing);
                            if (GameController.instance.ToolCanvas.settingsPanelScript != null)
                            {
                                GameController.instance.ToolCanvas.settingsPanelScript.setVolumeSliders();
                                GameController.instance.ToolCanvas.settingsPanelScript.setStrings();
                            }
                            // Rechecks rocket skin availability against the loaded state.
                            GameController.instance.CheckRocketSkinAvailability();
                            Debug.Log("Loaded cloud save");
                            
                            Toast.ShowAppend(L.LoadedCloudSave, 3f);
                        }
                        else
                        {
                            Debug.Log("Saved Game Binary Read: data is null or empty");
                            Toast.ShowAppend(L.ErrorLoadingDataIsNullOrEmpty, 3f);
                        }
                    }
                    catch (Exception e)
                    {
                        Debug.Log("Saved Game Binary Read: convert exception e: " + e.Message);
                        Toast.ShowAppend(String.Format(L.ErrorLoadingPlaceholder, e.Message), 3f);
                    }
                    
                }
                else
                {
                    Debug.Log("readBinaryCallback status: " + status);
                    Toast.ShowAppend(String.Format(L.ErrorLoadingPlaceholder, status), 3f);
                }
            };

            System.Action<SavedGameRequestStatus, ISavedGameMetadata> readCallback = (SavedGameRequestStatus status, ISavedGameMetadata gameMetadata) =>
            {
                Debug.Log("Saved Game Read: " + status.ToString());
                // A status other than success shows an error toast and stops; success moves on to
                // reading the bytes.
                if (status != SavedGameRequestStatus.Success)
                {
                    Toast.ShowAppend(String.Format(L.ErrorLoadingPlaceholder, status), 3f);
                }
                if (status == SavedGameRequestStatus.Success)
                {
                    // Игра открыта, читаем данные
                    PlayGamesPlatform.Instance.SavedGame.ReadBinaryData(gameMetadata, readBinaryCallback);
                }
            };

            Debug.Log("Loud cloud save: Reading");
            ReadSavedGame(game.Filename, readCallback);
        }
        else
        {
            // Cancelling the picker or a picker error only logs.
            Debug.Log("OnSavedGameSelected: handle cancel or error not implemented");
        }
    }
}
