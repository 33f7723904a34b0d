/*
 * Keeps the game's interface text for one language at a time, read from an XML resource into a
 * name-to-text dictionary. init picks the resource for the requested Language and parses its
 * string entries. Only if that succeeds does it swap in the new dictionary and copy the entries
 * into the public static fields through initStaticStrings. str is the single lookup path: it fills
 * the fields and also serves direct lookups by name. For the cases it checks, it returns a visible
 * marker text instead of failing: the language is not loaded, the name is empty, or the key is
 * absent. PrintAllStringNames writes field declarations and assignments that match whatever keys
 * are loaded.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Xml.Linq;
using UnityEngine.UI;
using System;

/// <summary>
/// Every member is static, so the loaded language is shared by all callers in the process. A later
/// successful init replaces it for all of them at once.
/// </summary>
public class L 
{
    /// <summary>
    /// Gate for str: while false, every lookup returns LOCALIZATION_NOT_LOADED. It is set only
    /// after a complete parse and is never cleared in this class, so once one load has succeeded it
    /// stays true through later failed loads.
    /// </summary>
    static bool initialized = false;
    /// <summary>
    /// Enum name of the loaded language, for example EN from Language.EN.ToString(). str puts it
    /// into its marker texts, so a missing entry shows which language file lacks it.
    /// </summary>
    static string lang_initialized;
    /// <summary>
    /// Name-to-text map built by init. It is null until the first successful init. It is public and
    /// str indexes it directly, so assigning it from outside changes lookups without touching
    /// initialized, lang_initialized or the cached fields.
    /// </summary>
    public static Dictionary<string, string> strings;

    //STRINGS START

    public static string bestTime;
    /// <summary>
    /// The fields from bestTime onward each hold the text that str returned when initStaticStrings
    /// last ran. They are null before any successful init. A later init reassigns them, but a
    /// string a caller already copied out of a field keeps the old language.
    /// </summary>
    public static string levelsCompleted;
    public static string levelStr;
    public static string levelPack;
    public static string createdBy;

    public static string easy;
    public static string normal;
    public static string hard;

    //Settings
    public static string failedLoadSettings;
    public static string tryAgain;
    public static string createNewSettingsStr;
    public static string settings;
    public static string language;
    public static string touchLeftScreenLeftThrust;
    public static string touchRightScreenRightThrust;
    public static string touchLeftScreenLeftThrustPC;
    public static string touchRightScreenRightThrustPC;
    public static string landRocketHere;
    public static string landRocketLandingPlatform;
    public static string touchScreenRestart;
    public static string succesfulLanding;
    public static string touchScreenNextLevel;
    public static string tooHighSpeed;
    public static string rocketWentTooFar;
    public static string on;
    public static string off;
    public static string compass;
    public static string tapToProceed;
    public static string chooseLevel;
    public static string sound;
    public static string music;
    

    //hintTrigger
    public static string hintTriggerGoodStr;
    public static string hintTriggerBadStr;

    public static string chapter;
    public static string restorePurchases;
    public static string created;
    public static string withHelpOf;
    public static string moreOurGames;
    
    //pause panel
    public static string menu;
    public static string resume;
    public static string restart;

    public static string watchVideo;
    public static string watchVideoDesc;

    public static string unlockCampaign;
    public static string unlockCampaignDesc;

    public static string successfulUnlock;
    public static string failedToLoad;
    public static string stillLoading;
    public static string completeFirstChapter;
    public static string couldntLoadLevel;
    public static string completeEarlierLevels;

    public static string errorLoadingSettingsAppVersion;

    public static string unlockCampaignBought;
    public static string unlockCampaignCancelled;
    public static string unlockCampaignRestored;
    public static string isCompletedFemaleFormRu;

    public static string controls;
    public static string usualControls;
    public static string inverse;
    public static string touch;

    public static string leftVinF;
    public static string rightVinF;
    public static string sideOfTheScreenToTurnOn;

    public static string leftVinM;
    public static string rightVinM;
    public static string thrust;

    public static string orLeftArrowKeyOrAKey;
    public static string orRightArrowKeyOrDKey;

    public static string antialiasing;

    public static string pause;

    public static string bottom;
    public static string top;

    public static string left;
    public static string right;

    public static string pleaseRateThisGame;
    public static string rate;
    public static string cancel;
    public static string onReplay;
    
    public static string always;
    public static string never;
    public static string brokenTimeRecord;

    public static string timer;

    public static string auto;

    public static string portrait;
    public static string portraitUpsideDown;

    public static string landscapeLeft;
    public static string landscapeRight;

    public static string orientation;

    public static string canIMonetizaVideos;
    public static string doesNotShowVideo;

    public static string nextLevel;
    public static string unlockNextLevelAfterDelay;
    public static string unlockLevel;
    public static string unlockLevelAfterDelay;
    public static string winRTPortraitUpsDownToast;

    //Level Names START
    public static string Tutorial;
    /// <summary>
    /// Level names follow the same rule as the other fields. A key missing from the language file
    /// leaves the field holding the STR_&lt;key&gt;_&lt;lang&gt;_NF marker, not null.
    /// </summary>
    public static string Bucket;
    public static string Castle;
    public static string SpaceShip;
    public static string Binary;
    public static string DormantDanger;
    public static string GoodVsEvil;
    public static string Rockslide;
    public static string Catapult;
    public static string Frigate;
    public static string Ladder;
    public static string Cell;
    public static string Crossfire;
    public static string Vortex;
    public static string Compactor;
    public static string RaceWithTime;
    public static string TimeBomb;
    public static string Cave;
    public static string Shelf;
    public static string Factory;
    public static string MobiusLoop;
    public static string Jaws;
    public static string AncientTemple;
    public static string ItsATrap;
    public static string HiddenCellar;
    public static string CrazyCubes;
    public static string Elevator;
    public static string EyeOfANeedle;
    public static string TortureRoom;
    public static string HellCircle;
    //Level Names END

    //Skins START
    public static string workshop;
    public static string rocketSkin;
    public static string usual;
    public static string cosmic;
    public static string telekinetic;
    //Skins END

    //for tutorial
    public static string touchBothSidesTutorial;

    //for cosmic
    public static string hardcoreModeUnlocked;
    public static string hardcoreMode;
    public static string thrustMorePowerful;
    public static string legsWeaker;
    public static string separateTimeRecordsAndProgress;
    public static string toTurnTouchHardcoreButton;

    //telekinetic
    public static string telekineticSkinBought;
    public static string telekineticSkinCancelled;
    public static string telekineticSkinRestored;

    public static string buy;

    //cosmic hint
    public static string requirementsForCosmicSkin;
    public static string freeFall;
    public static string cosmicSkinUnlockedHint;

    //Replays
    public static string arrow;
    public static string distance;
    public static string speed;
    public static string secondShort;
    public static string completeAtLeast;
    public static string levels;

    //realism levels names
    public static string LampPost;
    public static string IllusionOfChoice;
    public static string NerveCell;
    public static string GordianKnot;
    public static string Minefield;
    public static string Chase;
    public static string Prism;
    public static string Lumen;
    public static string SupermassiveBlackHole;
    public static string Spiral;
    public static string completeAtLeastLevels;
    public static string touchLeftScreenRightThrust;
    public static string touchRightScreenLeftThrust;
    public static string chapterXisCompleted;

    //credits
    public static string Credits;

    //rainbow
    public static string rainbow;
    public static string resolution;
    public static string cosmicUnlockedForOneSession;
    public static string telekineticUnlockedForOneSession;
    public static string rainbowUnlockedForOneSession;
    public static string rainbowSkinBought;
    public static string rainbowSkinCancelled;
    public static string rainbowSkinRestored;
    public static string watchVideoToTry;

    //more games
    public static string Fracture;
    public static string BoulderDash;
    public static string DemolitionSite;

    //google play
    public static string CannotShowAchievementsNotLoggedIn;
    public static string GooglePlaySignInFailed;
    public static string GooglePlaySignedIn;
    public static string LoadedCloudSave;
    public static string SavedToCloud;
    public static string ErrorSavingToCloudPlaceholder;
    public static string ErrorLoadingDataIsNullOrEmpty;
    public static string ErrorLoadingPlaceholder;
    public static string SignIn;
    public static string SignOut;
    public static string RequiredForAchievementsAndCloudSaves;
    public static string CloudAutoSave;
    public static string CloudAutoSaveHint;
    public static string Achievements;
    public static string LoadCloudSave;
    public static string OverwriteCloudSave;
    public static string OverwriteCloudSaveHint;

    //levelpack SSD
    public static string Sisyphus;
    public static string Tower;
    public static string StoneCrusher;
    public static string ShuttleRun;
    public static string Delta;
    public static string Cannoneer;
    public static string Bait;
    public static string Maze;

    //steam+angel
    public static string steamUnlockedForOneSession;
    public static string angelUnlockedForOneSession;
    public static string steamSkinBought;
    public static string steamSkinCancelled;
    public static string steamSkinRestored;
    public static string angelSkinBought;
    public static string angelSkinCancelled;
    public static string angelSkinRestored;

    public static string steam;
    public static string angel;

    //record gif
    public static string lastFileNameNullOrEmpty;
    public static string gifHasBeenSaved;
    public static string export;
    public static string recording;
    public static string paused;
    public static string preProcessing;
    public static string waitingToBeginRecord;
    public static string waitingToContinueRecord;
    public static string lastExportedGif;
    public static string recordTime;
    public static string continous;
    public static string nonContinous;
    public static string continuousHint;
    public static string nonContinuousHint;
    public static string nSpecifiedRecordTime;
    public static string compressionQuality;
    public static string framesPerSecond;
    public static string automaticallyExportGif;
    public static string showRecordStatusInOverlayUI;

    public static string recordMode;
    public static string recordGif;
    public static string recordGifButton;

    public static string exportLocation;

    public static string resetSettingsToDefault;

    public static string open;

    //STRINGS END


    public static void initStaticStrings()
    {
        // Called by init right after the new dictionary and language name are in place. Each
        // assignment here passes the field's own name as the key. If it runs while initialized is
        // false, every field it assigns becomes LOCALIZATION_NOT_LOADED instead of staying null.
        bestTime = str("bestTime");
        levelsCompleted = str("levelsCompleted");
        levelStr = str("levelStr");
        levelPack = str("levelPack");
        createdBy = str("createdBy");
        easy = str("easy");
        normal = str("normal");
        hard = str("hard");

        failedLoadSettings = str("failedLoadSettings");
        tryAgain = str("tryAgain");
        createNewSettingsStr = str("createNewSettingsStr");
        settings = str("settings");
        language = str("language");
        touchLeftScreenLeftThrust = str("touchLeftScreenLeftThrust");
        touchRightScreenRightThrust = str("touchRightScreenRightThrust");
        touchLeftScreenLeftThrustPC = str("touchLeftScreenLeftThrustPC");
        touchRightScreenRightThrustPC = str("touchRightScreenRightThrustPC");
        landRocketHere = str("landRocketHere");
        landRocketLandingPlatform = str("landRocketLandingPlatform");
        touchScreenRestart = str("touchScreenRestart");
        succesfulLanding = str("succesfulLanding");
        touchScreenNextLevel = str("touchScreenNextLevel");
        tooHighSpeed = str("tooHighSpeed");
        rocketWentTooFar = str("rocketWentTooFar");
        on = str("on");
        off = str("off");
        compass = str("compass");
        tapToProceed = str("tapToProceed");
        chooseLevel = str("chooseLevel");
        sound = str("sound");
        music = str("music");

        hintTriggerGoodStr = str("hintTriggerGoodStr");
        hintTriggerBadStr = str("hintTriggerBadStr");
        chapter = str("chapter");

        restorePurchases = str("restorePurchases");
        created = str("created");
        withHelpOf = str("withHelpOf");
        moreOurGames = str("moreOurGames");

        menu = str("menu");
        resume = str("resume");
        restart = str("restart");

        watchVideo = str("watchVideo");
        watchVideoDesc = str("watchVideoDesc");

        unlockCampaign = str("unlockCampaign");
        unlockCampaignDesc = str("unlockCampaignDesc");

        successfulUnlock = str("successfulUnlock");
        failedToLoad= str("failedToLoad");
        stillLoading = str("stillLoading");

        completeFirstChapter = str("completeFirstChapter");
        couldntLoadLevel = str("couldntLoadLevel");

        completeEarlierLevels = str("completeEarlierLevels");

        errorLoadingSettingsAppVersion = str("errorLoadingSettingsAppVersion");

        unlockCampaignBought = str("unlockCampaignBought");
        unlockCampaignCancelled = str("unlockCampaignCancelled");
        
        unlockCampaignRestored = str("unlockCampaignRestored");
        isCompletedFemaleFormRu = str("isCompletedFemaleFormRu");



        controls = str("controls");
        usualControls = str("usualControls");
        inverse = str("inverse");
        touch = str("touch");
        leftVinF = str("leftVinF");
        rightVinF = str("rightVinF");
        sideOfTheScreenToTurnOn = str("sideOfTheScreenToTurnOn");
        leftVinM = str("leftVinM");
        rightVinM = str("rightVinM");
       
        thrust = str("thrust");
       
        orLeftArrowKeyOrAKey = str("orLeftArrowKeyOrAKey");
        orRightArrowKeyOrDKey = str("orRightArrowKeyOrDKey");
       
        antialiasing = str("antialiasing");
       
        pause = str("pause");
       
        bottom = str("bottom");
        top = str("top");
        left = str("left");
        right = str("right");
       
        pleaseRateThisGame = str("pleaseRateThisGame");
        rate = str("rate");
        cancel = str("cancel");

        onReplay = str("onReplay");
        always = str("always");
        never = str("never");

        brokenTimeRecord = str("brokenTimeRecord");

        timer = str("timer");

        auto = str("auto");

        portrait = str("portrait");
        portraitUpsideDown = str("portraitUpsideDown");

        landscapeLeft = str("landscapeLeft");
        landscapeRight = str("landscapeRight");

        orientation = str("orientation");

        canIMonetizaVideos = str("canIMonetizaVideos");
        doesNotShowVideo = str("doesNotShowVideo");

        nextLevel = str("nextLevel");
        unlockNextLevelAfterDelay = str("unlockNextLevelAfterDelay");

       

        unlockLevel = str("unlockLevel");
        unlockLevelAfterDelay = str("unlockLevelAfterDelay");

        winRTPortraitUpsDownToast = str("winRTPortraitUpsDownToast");


        //Level Names START
        Tutorial = str("Tutorial");
        Bucket = str("Bucket");
        Castle = str("Castle");
        SpaceShip = str("SpaceShip");
        Binary = str("Binary");
        DormantDanger = str("DormantDanger");
        GoodVsEvil = str("GoodVsEvil");
        Rockslide = str("Rockslide");
        Catapult = str("Catapult");
        Frigate = str("Frigate");
        Ladder = str("Ladder");
        Cell = str("Cell");
        Crossfire = str("Crossfire");
        Vortex = str("Vortex");
        Compactor = str("Compactor");
        RaceWithTime = str("RaceWithTime");
        TimeBomb = str("TimeBomb");
        Cave = str("Cave");
        Shelf = str("Shelf");
        Factory = str("Factory");
        MobiusLoop = str("MobiusLoop");
        Jaws = str("Jaws");
        AncientTemple = str("AncientTemple");
        ItsATrap = str("ItsATrap");
        HiddenCellar = str("HiddenCellar");
        CrazyCubes = str("CrazyCubes");
        Elevator = str("Elevator");
        EyeOfANeedle = str("EyeOfANeedle");
        TortureRoom = str("TortureRoom");
        HellCircle = str("HellCircle");



        //Skins START
        workshop = str("workshop");
        rocketSkin = str("rocketSkin");
        usual = str("usual");
        cosmic = str("cosmic");
        telekinetic = str("telekinetic");

        touchBothSidesTutorial = str("touchBothSidesTutorial");

        hardcoreModeUnlocked = str("hardcoreModeUnlocked");
        hardcoreMode = str("hardcoreMode");

        thrustMorePowerful = str("thrustMorePowerful");
        legsWeaker = str("legsWeaker");
        separateTimeRecordsAndProgress = str("separateTimeRecordsAndProgress");

        
        toTurnTouchHardcoreButton = str("toTurnTouchHardcoreButton");

        telekineticSkinBought = str("telekineticSkinBought");
        telekineticSkinCancelled = str("telekineticSkinCancelled");
        telekineticSkinRestored = str("telekineticSkinRestored");

        buy = str("buy");

        

        requirementsForCosmicSkin = str("requirementsForCosmicSkin");
        freeFall = str("freeFall");
        cosmicSkinUnlockedHint = str("cosmicSkinUnlockedHint");


        arrow = str("arrow");
        distance = str("distance");
        speed = str("speed");
        secondShort = str("secondShort");


        completeAtLeast = str("completeAtLeast");
        levels = str("levels");

        LampPost = str("LampPost");
        IllusionOfChoice = str("IllusionOfChoice");
        NerveCell = str("NerveCell");
        GordianKnot = str("GordianKnot");
        Minefield = str("Minefield");
        Chase = str("Chase");
        Prism = str("Prism");
        Lumen = str("Lumen");
        SupermassiveBlackHole = str("SupermassiveBlackHole");
        Spiral = str("Spiral");
        completeAtLeastLevels = str("completeAtLeastLevels");

        touchLeftScreenRightThrust = str("touchLeftScreenRightThrust");
        touchRightScreenLeftThrust = str("touchRightScreenLeftThrust");
        chapterXisCompleted = str("chapterXisCompleted");

        Credits = str("Credits");

        rainbow = str("rainbow");
        resolution = str("resolution");
        cosmicUnlockedForOneSession = str("cosmicUnlockedForOneSession");
        telekineticUnlockedForOneSession = str("telekineticUnlockedForOneSession");
        rainbowUnlockedForOneSession = str("rainbowUnlockedForOneSession");
        rainbowSkinBought = str("rainbowSkinBought");
        rainbowSkinCancelled = str("rainbowSkinCancelled");
        rainbowSkinRestored = str("rainbowSkinRestored");
        watchVideoToTry = str("watchVideoToTry");

        Fracture = str("Fracture");
        BoulderDash = str("BoulderDash");
        DemolitionSite = str("DemolitionSite");

        CannotShowAchievementsNotLoggedIn = str("CannotShowAchievementsNotLoggedIn");
        GooglePlaySignInFailed = str("GooglePlaySignInFailed");
        GooglePlaySignedIn = str("GooglePlaySignedIn");
        LoadedCloudSave = str("LoadedCloudSave");
        SavedToCloud = str("SavedToCloud");
        ErrorSavingToCloudPlaceholder = str("ErrorSavingToCloudPlaceholder");
        ErrorLoadingDataIsNullOrEmpty = str("ErrorLoadingDataIsNullOrEmpty");
        ErrorLoadingPlaceholder = str("ErrorLoadingPlaceholder");
        SignIn = str("SignIn");
        SignOut = str("SignOut");
        RequiredForAchievementsAndCloudSaves = str("RequiredForAchievementsAndCloudSaves");
        CloudAutoSave = str("CloudAutoSave");
        CloudAutoSaveHint = str("CloudAutoSaveHint");
        Achievements = str("Achievements");
        LoadCloudSave = str("LoadCloudSave");
        OverwriteCloudSave = str("OverwriteCloudSave");
        OverwriteCloudSaveHint = str("OverwriteCloudSaveHint");

        //levelpack SSD
        Sisyphus = str("Sisyphus");
        Tower = str("Tower");
        StoneCrusher = str("StoneCrusher");
        ShuttleRun = str("ShuttleRun");
        Delta = str("Delta");
        Cannoneer = str("Cannoneer");
        Bait = str("Bait");
        Maze = str("Maze");


        steamUnlockedForOneSession = str("steamUnlockedForOneSession");
        angelUnlockedForOneSession = str("angelUnlockedForOneSession");
        steamSkinBought = str("steamSkinBought");
        steamSkinCancelled = str("steamSkinCancelled");
        steamSkinRestored = str("steamSkinRestored");
        angelSkinBought = str("angelSkinBought");
        angelSkinCancelled = str("angelSkinCancelled");
        angelSkinRestored = str("angelSkinRestored");

        steam = str("steam");
        angel = str("angel");

        lastFileNameNullOrEmpty = str("lastFileNameNullOrEmpty");
        gifHasBeenSaved = str("gifHasBeenSaved");
        export = str("export");
        recording = str("recording");
        paused = str("paused");
        preProcessing = str("preProcessing");
        waitingToBeginRecord = str("waitingToBeginRecord");
        waitingToContinueRecord = str("waitingToContinueRecord");
        lastExportedGif = str("lastExportedGif");
        recordTime = str("recordTime");
        continous = str("continous");
        nonContinous = str("nonContinous");
        continuousHint = str("continuousHint");
        nonContinuousHint = str("nonContinuousHint");
        nSpecifiedRecordTime = str("nSpecifiedRecordTime");
        compressionQuality = str("compressionQuality");
        framesPerSecond = str("framesPerSecond");
        automaticallyExportGif = str("automaticallyExportGif");
        showRecordStatusInOverlayUI = str("showRecordStatusInOverlayUI");
        recordMode = str("recordMode");
        recordGif = str("recordGif");
        recordGifButton = str("recordGifButton");
        exportLocation = str("exportLocation");
        resetSettingsToDefault = str("resetSettingsToDefault");

        // The order of these assignments has no effect on the result, because each str call is an
        // independent read of the same dictionary.
        open = str("open");
    }

    /// <summary>
    /// Loads one language. Returns true only when a document was obtained and every string entry
    /// was read without an exception. On false, the earlier language, if one was loaded, stays
    /// fully in effect: initialized, lang_initialized, the dictionary and the cached fields.
    /// </summary>
    public static bool init(Language lang)
    {
        
        XDocument localizationXmlFile = null;
        // Only EN, RU, DE and JA map to a resource name. Any other Language value leaves the
        // document null and takes the Couldnt L.init branch without changing anything.
        if (lang == Language.EN)   localizationXmlFile = XMLParser.ReadXML("LANG_EN", true, false);
        else if (lang == Language.RU) localizationXmlFile = XMLParser.ReadXML("LANG_RU", true, false);
        else if (lang == Language.DE) localizationXmlFile = XMLParser.ReadXML("LANG_DE", true, false);
        else if (lang == Language.JA) localizationXmlFile = XMLParser.ReadXML("LANG_JA", true, false);

        // A null document means either an unmapped language or a read that gave nothing back. Both
        // cases are handled the same way below.
        if (localizationXmlFile!=null)
        {
            // A fresh dictionary keeps keys of a previously loaded language from lingering. It
            // replaces strings only after parsing, so an exception below keeps the earlier load.
            var loaded = new Dictionary<string, string>();
            try
            {
                // Element on the document returns the root only when the root is named resources.
                // Otherwise resource is null, the next line throws NullReferenceException, and the
                // catch turns that into false.
                var resource = localizationXmlFile.Element("resources");
                // Descendants finds string elements at any depth under the root, not just direct
                // children, and yields them in document order.
                var resources = resource.Descendants("string");

                foreach (var res in resources)
                {
                    // Add throws on a repeated name attribute, and a string element without a name
                    // attribute throws NullReferenceException. Either way the whole load is
                    // rejected, not just that entry. res.Value joins all text inside the element,
                    // so nested child elements are flattened into one string.
                    loaded.Add(res.Attribute("name").Value, res.Value);
                }
                // The new language becomes live for str here. initStaticStrings reads through str,
                // so this assignment must come before that call.
                strings = loaded;

                // Both flags must be set before initStaticStrings. Otherwise, on a first load
                // every field would become LOCALIZATION_NOT_LOADED, and on a language switch the
                // marker texts would carry the previous language's name.
                initialized = true;
                lang_initialized = lang.ToString();
                // An exception is not expected from this call, since str catches missing keys. The
                // dictionary is never null at this point.
                initStaticStrings();
                return true;
            }
            catch (Exception e)
            {
                // Any exception from parsing or field filling is caught here and only logged. A
                // malformed file is reported through the false return and the console, not thrown
                // to the caller.
                Debug.Log("Error in L.init, exception = " + e.ToString());
                return false;
            }
        }
        else
        {
            // Reached for an unmapped Language or a null read. Nothing is changed, so a previously
            // loaded language remains active.
            Debug.Log("Couldnt L.init");
            return false;
        }
    }

    /// <summary>
    /// Returns the text for a key, or a marker naming the problem. For example, with English
    /// loaded, str("bestTime") returns that entry's text. str("foo") with no such key returns
    /// STR_foo_EN_NF, and a present but empty foo entry returns STR_foo_EN_EMPTY.
    /// </summary>
    public static string str(string name)
    {
        // Checked first, so before any successful init even an empty name yields
        // LOCALIZATION_NOT_LOADED rather than the empty-name marker.
        if (initialized)
        {
            // Only the empty string is caught here. A null name passes this test, and the
            // dictionary indexer then throws ArgumentNullException, which the KeyNotFoundException
            // handler below does not catch, so it reaches the caller.
            if (name != string.Empty)
            {
                try
                {
                    string value = strings[name];
                    // An entry that exists but is empty is returned as a marker instead of blank
                    // text, so it shows up on screen rather than rendering as nothing.
                    if (value != string.Empty)
                        return value;
                    else
                        return "STR_" + name + "_" + lang_initialized + "_EMPTY";
                }
                catch (KeyNotFoundException)
                {
                    // The indexer throws KeyNotFoundException for an absent key. Catching it is
                    // what produces the _NF marker instead of an exception.
                    return "STR_" + name + "_" + lang_initialized + "_NF";
                }
            }
            else
            {
                // A fixed text with no language name, since an empty key cannot point at any entry
                // in any file.
                return "NAME_OF_STRING_IS_EMPTY";
            }
        }
        else
        {
            // Returned for every name, empty or not, until a load succeeds. Fields read before
            // init are null, not this text, unless initStaticStrings ran early.
            return "LOCALIZATION_NOT_LOADED";
        }
    }

    /// <summary>
    /// Appends generated C# source to the input field's existing text without clearing it. It
    /// writes one declaration per loaded key, then an initStaticStrings body that assigns each
    /// field from str with the same key. It reads the dictionary directly, so it needs a successful
    /// init first: while the dictionary is null, the first foreach throws NullReferenceException.
    /// </summary>
    public static void PrintAllStringNames(InputField inputField)
    {

        // Both loops walk the same unchanged dictionary, so the declarations and the assignments
        // come out in the same key order.
        foreach (var x in strings)
        {
            // For a key named bestTime this appends the line public static string bestTime;
            // followed by a newline. Each += reads and reassigns the whole field text.
            inputField.text += "public static string " + x.Key + ";\n";
        }

        // Opens the generated method. It is written once, between the two loops, so every
        // declaration comes before it.
        inputField.text += "public static void initStaticStrings() {\n";

        foreach (var x in strings)
        {
            // For bestTime this emits bestTime = str("bestTime"); which matches the hand-written
            // form used in initStaticStrings above.
            inputField.text += x.Key + " = str(\"" + x.Key + "\");\n";
        }

        // Closes the generated method. The output is complete only if no exception interrupted
        // either loop.
        inputField.text += "}\n";
    }
}
