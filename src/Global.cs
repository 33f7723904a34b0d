/*
 * Holds the player's settings and progress in one serializable object and stores them as an XML
 * document. The XML is character-shifted and written as UTF-8 to a main file and to a backup file.
 * Save first adds elapsed play time, then ParseGlobalToString builds the XML and encodes it with
 * EncDec, and SaveParsedStrToFile writes the same string to both files before an optional cloud
 * upload. Load reads the main file through LoadFile and ParseSaveString, falls back to the backup
 * when that yields null, and builds a fresh default object when neither file exists.
 * ParseSaveString starts from constructor defaults, so elements missing from older saves keep
 * those defaults, and the stored version number blocks files from a newer format.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Xml.Linq;
using UnityEngine;
using System.IO;
using System.Globalization;

#region Global settings
/// <summary>
/// Instances are plain data, and every static method takes or returns one. ParseGlobalToString and
/// ParseSaveString must use the same element name for a field to survive a save and load round
/// trip.
/// </summary>
[System.Serializable]
public class Global
{
	#region Properties
	/// <summary>
	/// EncDec applies this offset to every character from 32 to 255. ParseGlobalToString encodes
	/// with it and ParseSaveString decodes with its negation, so changing it makes existing save
	/// files unreadable.
	/// </summary>
	private static int shift = 45;													//encription shift
	/// <summary>
	/// Both names go through XMLParser.getPath. Save writes identical content to this file and to
	/// the backup, and Load reads this one first.
	/// </summary>
	private static string globalFileName = "s.ser";						//name of file, where Global settings are stored
	/// <summary>
	/// Read only when the main file is missing, fails to parse, or is rejected for its version.
	/// </summary>
	private static string globalBackupFileName = "sb.ser";						//name of file, where backup of Global settings is stored

	/// <summary>
	/// Written as the version element of every save. ParseSaveString returns null for a file whose
	/// version is greater than this, and loads equal or lower versions with missing elements left
	/// at their defaults.
	/// </summary>
	private static int version = 2;													    //version of Global settings
	
	/// <summary>
	/// Serialized as p elements with k and v children, with values rounded to three decimals, so
	/// 12.34567 is stored and reloaded as 12.346.
	/// </summary>
	public Dictionary<string, float> bestTimesLevels;								    //best times on levels
	public Dictionary<string, int> failedCountLevels;								    //failed count on levels
	/// <summary>
	/// Stored by enum name. A name not defined in Language loads as EN, but a missing language
	/// element makes the whole load fail.
	/// </summary>
	public Language language;														      //language of the game
	public bool LUnB;																                //level unlocked by bonus
	/// <summary>
	/// Because this is a set, duplicate el entries in a save collapse into one instead of failing
	/// the load, unlike the dictionaries.
	/// </summary>
	public HashSet<string> unLId;													          //unlocked levels

	public int canUnL;																              //can unlock level
	public bool showFPS;															                  //flag - show FPS counter during gameplay
	public bool showCompass;														                //flag - show compass during gameplay
	public bool showCompassDistance;												            //flag - show compass distance during gameplay
	public bool showCompassSpeed;													              //flag - show compass speed during gameplay
	public float musicVol;															                  //music volume
	public float soundVol;															                  //sound volume

	/// <summary>
	/// Stored by enum name. On load, an unknown or missing name falls back to Earth.
	/// </summary>
	public GameController.Background activeBckg;									          //active background
	public bool controlsInverse;													              //flag - controls inversed, like android rotation
	public int antialiasing;														                //antialiasing parameter
	/// <summary>
	/// This field, timerMode, screenOrientation, rocketSkin and gifRecordMode are stored as
	/// integers and cast back directly on load, so reordering these enums changes the meaning of
	/// existing saves.
	/// </summary>
	public ButtonPosition pausePosition;											          //position of the pause button
	public bool showedRateDialog;													              //showed rate dialog
	public TimerMode timerMode;														              //timer visible mode
	
	public Orientation screenOrientation;											          //preferred orientation mode
	public RocketSkin rocketSkin;													              //rocket skin mode
	public string debugVersion;														                //not really, version using as debug Android version now

	public bool hardcore;															                  //hardcore mode
	public bool hardcoreDescriptionShowed;											        //if hardcore description is showed or not
	public Dictionary<string, float> bestTimesLevelsHardcore;						    //best times on levels
	public Dictionary<string, int> failedCountLevelsHardcore;						    //failed count on levels
	public bool TSB;																                //timer button showed
	public bool RSB;																                //restart button showed
	public bool SSB;																                //skin button showed
	public bool ASB;

	public bool cloudAutosave;														              //cloud autosave enabled
	public int resolution;															                //x100 resolution parameter
	/// <summary>
	/// Whole seconds, increased by Save using Time.time minus
	/// GameController.instance.PrevTimeChecked.
	/// </summary>
	public int TotalTimePlayed;														              //total time played
	
	public GifRecordMode gifRecordMode;												          //gif record mode
	public int gifRecordResolutionIndex;											          //index of GifRecordResolution array
	public int gifRecordTime;														                //gif record time
	public int gifRecordFPS;														                //gif record FPS
	public int gifRecordCompressionQuality;											        //gif record compression quality
	public bool gifRecordAutomaticallyExport;										        //gif automatically export
	public bool gifRecordShowStatusUIOverlay;										        //gif show status UI overlay 	
	public string gifRecordSaveDirectory;											          //gif automatically save directory
	#endregion

	//Global constructor, initailize dictionaries and language based on phone language
	public Global(SystemLanguage systemLanguage)
	{
		// All four dictionaries and the set must be non-null, because ParseGlobalToString iterates
		// them and ParseSaveString adds into them.
		bestTimesLevels = new Dictionary<string, float>();					        //initialize dictionaries
    bestTimesLevelsHardcore = new Dictionary<string, float>();
    failedCountLevels = new Dictionary<string, int>();
		failedCountLevelsHardcore = new Dictionary<string, int>();

    LUnB = false;														                            //nothing unlocked yet
		unLId = new HashSet<string>();

		// Ukrainian also maps to RU, and any system language other than the four handled here gets
		// EN.
		if (systemLanguage == SystemLanguage.Russian || systemLanguage == SystemLanguage.Ukrainian)        //set language
			this.language = Language.RU;
    else if (systemLanguage == SystemLanguage.German)
      this.language = Language.DE;
    else if(systemLanguage == SystemLanguage.Japanese)
      this.language = Language.JA;
		else
			this.language = Language.EN;

		// These values are also what ParseSaveString keeps for any optional element missing from a
		// save. showFPS and canUnL are not set here, so they stay at their type defaults, false
		// and 0.
		showCompass = true;													                            //default settings
		showCompassDistance = true;
		showCompassSpeed = false;
		musicVol = 1f;
		soundVol = 1f;
		activeBckg = GameController.Background.Earth;
		controlsInverse = false;
    hardcore = false;
    hardcoreDescriptionShowed = false;
    TSB = false;
		RSB = false;
		SSB = false;
		ASB = false;
		antialiasing = 2;
		pausePosition = ButtonPosition.BottomLeft;
		timerMode = TimerMode.OnReplays;
		screenOrientation = Orientation.Auto;
		rocketSkin = RocketSkin.UsualSkin;
		showedRateDialog = false;
		// Needs GameController.instance and its googleAnalytics field to be set, so no Global can
		// be built before then, including the one created inside ParseSaveString.
		debugVersion = GameController.instance.googleAnalytics.bundleVersion;
		cloudAutosave = true;
		resolution = 100;

		gifRecordMode = GifRecordMode.Continuous;
		gifRecordResolutionIndex = 0;
		gifRecordTime = 0;
		gifRecordFPS = 0;
		gifRecordCompressionQuality = 0;
		gifRecordAutomaticallyExport = false;
		gifRecordShowStatusUIOverlay = false;
		gifRecordSaveDirectory = string.Empty;
	}

	//save global settings
	public static bool Save(Global global, bool saveAlsoToBackup = true, bool tryCloudAutosave = true)
	{
		// A null global saves nothing and returns false.
		if(global != null)
		{
			// The cast truncates the elapsed seconds, and PrevTimeChecked is then reset to now, so
			// the fraction is not carried over. With Time.time 130.7 and PrevTimeChecked 100.2,
			// the total grows by 30 and the next interval starts at 130.7. This runs before
			// encoding so the saved value includes the current session.
			global.TotalTimePlayed += (int)(Time.time - GameController.instance.PrevTimeChecked);		//update TotalTimePlayed
			GameController.instance.PrevTimeChecked = Time.time;

			string parsedGlobal = ParseGlobalToString(global);  //parse Global class to parsed string

			// Encoding failed and has already been logged and shown as a toast; neither file is
			// touched.
			if(parsedGlobal == null)
				return false;

			//attach save to default
			bool savedToDefaultFile = SaveParsedStrToFile(parsedGlobal, globalFileName);

			//attach save to backup
			bool savedToBackupFile = SaveParsedStrToFile(parsedGlobal, globalBackupFileName);

			// Success means at least one of the two identical writes went through. A failure of
			// either write has already been logged and shown as a toast.
			bool result = savedToDefaultFile || savedToBackupFile;

			// The cloud copy is tried only after a local write succeeded, and only when both the
			// caller and the stored cloudAutosave flag allow it. Its exceptions are logged and do
			// not change the returned result.
			if(result && tryCloudAutosave && global.cloudAutosave)
			{
				//Save Global to cloud
				try
				{
					GPG.SaveGlobalToCloud(global, false);
				}
				//If exception - write Exception to console
				catch(System.Exception e)
				{
					Debug.Log("Cloud autosave error e: " + e.Message);
				}
			}

			return result;
		}
		return false;
	}

	// Save only string to file
	public static bool SaveParsedStrToFile(string parsedString, string filename)
	{		
		try
		{
			// Any exception from building the path, encoding or writing is caught below, so
			// callers only ever see false.
			string filePathSave = XMLParser.getPath(filename);		    //get path to the file for save
			byte[] bytes = System.Text.Encoding.UTF8.GetBytes(parsedString);
			// WriteAllBytes replaces any existing content, so the file holds only the latest save
			// string.
			File.WriteAllBytes(filePathSave, bytes);  //try to save encryptore string to file
			
			return true;
		}
		catch(System.Exception e)
		{
			Debug.Log("Exception while saving settings to file: " + e.ToString());
			Toast.ShowAppend("Exception while saving settings to file: " + e.ToString());
			return false;
		}
	}

	//Parse global to string
	public static string ParseGlobalToString(Global global)
	{
		// On any exception the method returns null, which Save treats as a failed save.
		try
		{
			//parse global to XML file
			XDocument xDocGlobal = new XDocument();
			// The root name must match the Element("Global") lookups in ParseSaveString.
			XElement xmlGlobal = new XElement("Global");
			xDocGlobal.Add(xmlGlobal);

			// Writes the class-wide version constant rather than anything from the instance, so
			// every save carries the current format number.
			xmlGlobal.Add(new XElement("version", version.ToString()));
			xmlGlobal.Add(new XElement("canUnL", global.canUnL.ToString()));
			xmlGlobal.Add(new XElement("antialiasing", global.antialiasing.ToString()));
			xmlGlobal.Add(new XElement("resolution", global.resolution.ToString()));
			xmlGlobal.Add(new XElement("TotalTimePlayed", global.TotalTimePlayed.ToString()));
			// Language is written by enum name, while the following four enums are written as
			// integers, matching how ParseSaveString reads each one back.
			xmlGlobal.Add(new XElement("language", global.language.ToString()));
			xmlGlobal.Add(new XElement("pausePosition", (int)global.pausePosition));
			xmlGlobal.Add(new XElement("timerMode", (int)global.timerMode));
			xmlGlobal.Add(new XElement("screenOrientation", (int)global.screenOrientation));
			xmlGlobal.Add(new XElement("rocketSkin", (int)global.rocketSkin));
			xmlGlobal.Add(new XElement("LUnB", global.LUnB.ToString()));
			xmlGlobal.Add(new XElement("showFPS", global.showFPS.ToString()));
			xmlGlobal.Add(new XElement("showCompass", global.showCompass.ToString()));
			xmlGlobal.Add(new XElement("showCompassDistance", global.showCompassDistance.ToString()));
			xmlGlobal.Add(new XElement("showCompassSpeed", global.showCompassSpeed.ToString()));
			xmlGlobal.Add(new XElement("controlsInverse", global.controlsInverse.ToString()));
			xmlGlobal.Add(new XElement("hardcore", global.hardcore.ToString()));
			xmlGlobal.Add(new XElement("hardcoreDescriptionShowed", global.hardcoreDescriptionShowed.ToString()));
			xmlGlobal.Add(new XElement("TSB", global.TSB.ToString()));
			xmlGlobal.Add(new XElement("RSB", global.RSB.ToString()));
			xmlGlobal.Add(new XElement("SSB", global.SSB.ToString()));
			xmlGlobal.Add(new XElement("ASB", global.ASB.ToString()));
			xmlGlobal.Add(new XElement("cloudAutosave", global.cloudAutosave.ToString()));
			xmlGlobal.Add(new XElement("showedRateDialog", global.showedRateDialog.ToString()));
			// A null debugVersion produces an empty element, which loads back as an empty string.
			xmlGlobal.Add(new XElement("debugVersion", global.debugVersion));
			// F3 with the invariant culture keeps a dot as the decimal separator on every device
			// locale, so 0.5 becomes "0.500", which float.Parse with the same culture reads back.
			xmlGlobal.Add(new XElement("soundVol", global.soundVol.ToString("F3", CultureInfo.InvariantCulture)));
			xmlGlobal.Add(new XElement("musicVol", global.musicVol.ToString("F3", CultureInfo.InvariantCulture)));

			XElement bestTimesLevels = new XElement("bestTimesLevels");			
			xmlGlobal.Add(bestTimesLevels);
			// Each entry becomes a p element holding k and v. An empty dictionary still writes its
			// container element, which ParseSaveString requires for bestTimesLevels and
			// failedCountLevels.
			foreach (var item in global.bestTimesLevels)
			{
				XElement par = new XElement("p");
				par.Add(new XElement("k", item.Key));
				par.Add(new XElement("v", item.Value.ToString("F3", CultureInfo.InvariantCulture)));
				bestTimesLevels.Add(par);
			}

			XElement bestTimesLevelsHardcore = new XElement("bestTimesLevelsHardcore");
			xmlGlobal.Add(bestTimesLevelsHardcore);
			foreach (var item in global.bestTimesLevelsHardcore)
			{
				XElement par = new XElement("p");
				par.Add(new XElement("k", item.Key));
				par.Add(new XElement("v", item.Value.ToString("F3", CultureInfo.InvariantCulture)));
				bestTimesLevelsHardcore.Add(par);
			}

			XElement failedCountLevels = new XElement("failedCountLevels");
			xmlGlobal.Add(failedCountLevels);
			foreach (var item in global.failedCountLevels)
			{
				XElement par = new XElement("p");
				par.Add(new XElement("k", item.Key));
				// Counts are integers, so they are written without rounding.
				par.Add(new XElement("v", item.Value.ToString(CultureInfo.InvariantCulture)));
				failedCountLevels.Add(par);
			}

			XElement failedCountLevelsHardcore = new XElement("failedCountLevelsHardcore");
			xmlGlobal.Add(failedCountLevelsHardcore);
			foreach (var item in global.failedCountLevelsHardcore)
			{
				XElement par = new XElement("p");
				par.Add(new XElement("k", item.Key));
				par.Add(new XElement("v", item.Value.ToString(CultureInfo.InvariantCulture)));
				failedCountLevelsHardcore.Add(par);
			}

			XElement unLId = new XElement("unLId");
			xmlGlobal.Add(unLId);
			// Each unlocked id becomes an el child.
			foreach (var item in global.unLId)
			{
				unLId.Add(new XElement("el", item));
			}			

			// Element order does not matter on load, because ParseSaveString looks up each element
			// by name.
			xmlGlobal.Add(new XElement("activeBckg", global.activeBckg.ToString()));		
			xmlGlobal.Add(new XElement("gifRecordMode", (int)global.gifRecordMode));
			xmlGlobal.Add(new XElement("gifRecordResolutionIndex", global.gifRecordResolutionIndex.ToString()));
			xmlGlobal.Add(new XElement("gifRecordTime", global.gifRecordTime.ToString()));
			xmlGlobal.Add(new XElement("gifRecordFPS", global.gifRecordFPS.ToString()));
			xmlGlobal.Add(new XElement("gifRecordCompressionQuality", global.gifRecordCompressionQuality.ToString()));
			xmlGlobal.Add(new XElement("gifRecordAutomaticallyExport", global.gifRecordAutomaticallyExport.ToString()));
			xmlGlobal.Add(new XElement("gifRecordShowStatusUIOverlay", global.gifRecordShowStatusUIOverlay.ToString()));
			xmlGlobal.Add(new XElement("gifRecordSaveDirectory", global.gifRecordSaveDirectory));

			// DisableFormatting leaves out indentation and line breaks, so the output gains no
			// control characters beyond those already in the data.
			string s = xDocGlobal.ToString(SaveOptions.DisableFormatting);		//get xml string

			// Encodes with the positive shift; ParseSaveString undoes it by passing enc as false.
			return EncDec(s, shift);							//encrypt xml strings
		}
		catch(Exception e)
		{
			Debug.Log("Exception in Save settings: " + e.ToString());
			Toast.ShowAppend("Exception in Save settings: " + e.ToString());
			return null;
		}
	}

	//load global settings
	public static Global Load(bool saveAlsoToBackup = true)
	{
		// A fresh default object is returned only when both files are absent. If either exists,
		// the parse path below runs, and it can still return null when neither file holds a valid
		// save.
		if(!File.Exists(XMLParser.getPath(globalFileName)) 
			&& !File.Exists(XMLParser.getPath(globalBackupFileName)))		   //if file doesn't exist - create new global
		{
			Debug.Log("Failed to load settings, file doesn't exist. Created new global.");
			return new Global(GameController.instance.systemLanguage);
		}

		// A missing main file makes LoadFile return null, which ParseSaveString turns into null
		// through its caught exception, so control falls through to the backup.
		Global loadedFromDefaultFile = ParseSaveString(LoadFile(globalFileName));

		if(loadedFromDefaultFile != null)	return loadedFromDefaultFile;

		// The backup is used when the main file is missing, unreadable, malformed or from a newer
		// version. Its result is returned as is, so callers may receive null.
		return ParseSaveString(LoadFile(globalBackupFileName));
	}

	//load file string
	public static string LoadFile(string filename)
	{
		try
		{
			string filePathGlobal = XMLParser.getPath(filename);

			// ReadAllText decodes as UTF-8 by default, matching the UTF-8 bytes written by
			// SaveParsedStrToFile.
			return File.ReadAllText(filePathGlobal);
		}
		catch(Exception e)
		{
			Debug.Log("Error loading save file. e = " + e.ToString());
			return null;
		}
	}

	//parse string to save object
	public static Global ParseSaveString(string encStr, bool showVersionErrorToastOnlyForDebug = false)
	{
		// Starting from a default object means every element guarded by a null check below keeps
		// its constructor value when absent, which is how saves from older versions load.
		Global global = new Global(GameController.instance.systemLanguage);

		//Parse global file to global class
		try
		{
			// Decoding uses the negated shift. A null input throws here and ends as a null result.
			XDocument xDocGlobal = XDocument.Parse(EncDec(encStr, shift, false));

			// A save stamped 2 or lower loads normally; one stamped 3 or higher is rejected before
			// any field is read.
			if(int.Parse(xDocGlobal.Element("Global").Element("version").Value) > version)
			{
				Debug.Log("Error while loading settings - it was created in newer version of the game. You should update game to the latest version STRING_NOT_LOCALIZED");
				// The toast is shown when the caller did not ask to limit it to debug builds, or
				// when the game runs in debug mode.
				if (!showVersionErrorToastOnlyForDebug || GameController.instance.isDebug)
				{
					Toast.ShowAppend(L.errorLoadingSettingsAppVersion, 3f);
				}
				return null;
			}

			// Unlike most elements, language has no presence check. A missing language element
			// throws and fails the whole load, while an unrecognised name just falls back to EN.
			if(Enum.IsDefined(typeof(Language), xDocGlobal.Element("Global").Element("language").Value))
				global.language = (Language)Enum.Parse(typeof(Language), xDocGlobal.Element("Global").Element("language").Value); //load Language
			else
				global.language = Language.EN;

			//load pausePosition
			if(xDocGlobal.Element("Global").Element("pausePosition") != null)
				global.pausePosition = (ButtonPosition)int.Parse(xDocGlobal.Element("Global").Element("pausePosition").Value);

			//load timerMode
			if (xDocGlobal.Element("Global").Element("timerMode") != null)
				global.timerMode = (TimerMode)int.Parse(xDocGlobal.Element("Global").Element("timerMode").Value);

			//load Orientation
			if(xDocGlobal.Element("Global").Element("screenOrientation") != null)
				global.screenOrientation = (Orientation)int.Parse(xDocGlobal.Element("Global").Element("screenOrientation").Value);

			//load rocketSkin
			if(xDocGlobal.Element("Global").Element("rocketSkin") != null)
				global.rocketSkin = (RocketSkin)int.Parse(xDocGlobal.Element("Global").Element("rocketSkin").Value);

			// These elements are read without a presence check, as are showFPS, showCompass, both
			// volumes, the two non-hardcore dictionaries and unLId. A save missing any of them
			// fails entirely and the method returns null.
			global.LUnB = bool.Parse((xDocGlobal.Element("Global").Element("LUnB").Value));				//load LUnB
			global.canUnL = int.Parse((xDocGlobal.Element("Global").Element("canUnL").Value));			//load canUnL

			//load antialiasing
			if(xDocGlobal.Element("Global").Element("antialiasing") != null)
				global.antialiasing = int.Parse((xDocGlobal.Element("Global").Element("antialiasing").Value));

			//load resolution
			if(xDocGlobal.Element("Global").Element("resolution") != null)
				global.resolution = int.Parse((xDocGlobal.Element("Global").Element("resolution").Value));

			//load TotalTimePlayed
			if(xDocGlobal.Element("Global").Element("TotalTimePlayed") != null)
				global.TotalTimePlayed = int.Parse(xDocGlobal.Element("Global").Element("TotalTimePlayed").Value);

			global.showFPS = bool.Parse(xDocGlobal.Element("Global").Element("showFPS").Value);			//load showFPS
			global.showCompass = bool.Parse(xDocGlobal.Element("Global").Element("showCompass").Value);	//load showCompass

			// From here on, optional booleans are read only when present. bool.Parse accepts the
			// "True" and "False" text written by bool.ToString, in any letter case.
			if(xDocGlobal.Element("Global").Element("showCompassDistance") != null)
				global.showCompassDistance = bool.Parse(xDocGlobal.Element("Global").Element("showCompassDistance").Value);	//load showCompassDistance

			if(xDocGlobal.Element("Global").Element("showCompassSpeed") != null)
				global.showCompassSpeed = bool.Parse(xDocGlobal.Element("Global").Element("showCompassSpeed").Value);	//load showCompassSpeed

			if(xDocGlobal.Element("Global").Element("controlsInverse") != null)
				global.controlsInverse = bool.Parse(xDocGlobal.Element("Global").Element("controlsInverse").Value);	//load controlsInverse

			if(xDocGlobal.Element("Global").Element("hardcore") != null)
				global.hardcore = bool.Parse(xDocGlobal.Element("Global").Element("hardcore").Value);		//load hardcore

			if(xDocGlobal.Element("Global").Element("hardcoreDescriptionShowed") != null)
				global.hardcoreDescriptionShowed = bool.Parse(xDocGlobal.Element("Global").Element("hardcoreDescriptionShowed").Value);		//load hardcoreDescriptionShowed

      if (xDocGlobal.Element("Global").Element("TSB") != null)
        global.TSB = bool.Parse(xDocGlobal.Element("Global").Element("TSB").Value);		            //load TSB

      if (xDocGlobal.Element("Global").Element("RSB") != null)
      { //load RSB
        global.RSB = bool.Parse(xDocGlobal.Element("Global").Element("RSB").Value);
      }

      if (xDocGlobal.Element("Global").Element("SSB") != null)
      { //load SSB
        global.SSB = bool.Parse(xDocGlobal.Element("Global").Element("SSB").Value);
      }

      if (xDocGlobal.Element("Global").Element("ASB") != null)
        global.ASB = bool.Parse(xDocGlobal.Element("Global").Element("ASB").Value);		          //load ASB

      if (xDocGlobal.Element("Global").Element("cloudAutosave") != null)
        global.cloudAutosave = bool.Parse(xDocGlobal.Element("Global").Element("cloudAutosave").Value);

			if(xDocGlobal.Element("Global").Element("showedRateDialog") != null)
				global.showedRateDialog = bool.Parse(xDocGlobal.Element("Global").Element("showedRateDialog").Value);

			if(xDocGlobal.Element("Global").Element("debugVersion") != null)
				global.debugVersion = xDocGlobal.Element("Global").Element("debugVersion").Value;

      // Parsed with the invariant culture to match the F3 output, so "0.500" reads back as 0.5 on
      // any locale.
      global.soundVol = float.Parse((xDocGlobal.Element("Global").Element("soundVol").Value), CultureInfo.InvariantCulture);	    //load soundVol
			global.musicVol = float.Parse((xDocGlobal.Element("Global").Element("musicVol").Value), CultureInfo.InvariantCulture);    //load musicVol

			// Descendants finds p elements at any depth under the container. Dictionary.Add throws
			// on a repeated key, so a single duplicate k fails the whole load and returns null.
			foreach (XElement par in xDocGlobal.Element("Global").Element("bestTimesLevels").Descendants("p"))	  //load dictionary bestTimesLevels
				global.bestTimesLevels.Add(par.Element("k").Value, float.Parse(par.Element("v").Value, CultureInfo.InvariantCulture));


			// The hardcore collections are optional and stay empty when their container is absent.
			if(xDocGlobal.Element("Global").Element("bestTimesLevelsHardcore") != null)
			{//load dictionary bestTimesLevelsHardcore
				foreach(XElement par in xDocGlobal.Element("Global").Element("bestTimesLevelsHardcore").Descendants("p"))
					global.bestTimesLevelsHardcore.Add(par.Element("k").Value, float.Parse(par.Element("v").Value, CultureInfo.InvariantCulture));
			}

			foreach(XElement par in xDocGlobal.Element("Global").Element("failedCountLevels").Descendants("p"))	//load dictionary failedCountLevels
				global.failedCountLevels.Add(par.Element("k").Value, int.Parse(par.Element("v").Value, CultureInfo.InvariantCulture));

			if(xDocGlobal.Element("Global").Element("failedCountLevelsHardcore") != null)
			{//load failedCountLevelsHardcore
				foreach(XElement par in xDocGlobal.Element("Global").Element("failedCountLevelsHardcore").Descendants("p"))
					global.failedCountLevelsHardcore.Add(par.Element("k").Value, int.Parse(par.Element("v").Value, CultureInfo.InvariantCulture));
			}

			// HashSet.Add ignores repeated ids instead of throwing.
			foreach (XElement id in xDocGlobal.Element("Global").Element("unLId").Descendants("el"))			//load unLId
				global.unLId.Add(id.Value);

			// The element must be present and hold a defined enum name; otherwise the background
			// resets to Earth, the same as the constructor default.
			if(xDocGlobal.Element("Global").Element("activeBckg") != null
				&& Enum.IsDefined(typeof(GameController.Background), xDocGlobal.Element("Global").Element("activeBckg").Value))
				global.activeBckg = (GameController.Background)Enum.Parse(typeof(GameController.Background), xDocGlobal.Element("Global").Element("activeBckg").Value);
			else
				global.activeBckg = GameController.Background.Earth;
			

			// All gif settings are optional and keep the constructor's zero, false or empty values
			// when absent.
			if(xDocGlobal.Element("Global").Element("gifRecordMode") != null)
				global.gifRecordMode = (GifRecordMode)int.Parse(xDocGlobal.Element("Global").Element("gifRecordMode").Value);

			if(xDocGlobal.Element("Global").Element("gifRecordResolutionIndex") != null)
				global.gifRecordResolutionIndex = int.Parse(xDocGlobal.Element("Global").Element("gifRecordResolutionIndex").Value);

			if(xDocGlobal.Element("Global").Element("gifRecordTime") != null)
				global.gifRecordTime = int.Parse(xDocGlobal.Element("Global").Element("gifRecordTime").Value);

			if(xDocGlobal.Element("Global").Element("gifRecordFPS") != null)
				global.gifRecordFPS = int.Parse(xDocGlobal.Element("Global").Element("gifRecordFPS").Value);

			if(xDocGlobal.Element("Global").Element("gifRecordCompressionQuality") != null)
				global.gifRecordCompressionQuality = int.Parse(xDocGlobal.Element("Global").Element("gifRecordCompressionQuality").Value);

			if(xDocGlobal.Element("Global").Element("gifRecordAutomaticallyExport") != null)
				global.gifRecordAutomaticallyExport = bool.Parse(xDocGlobal.Element("Global").Element("gifRecordAutomaticallyExport").Value);

			if(xDocGlobal.Element("Global").Element("gifRecordShowStatusUIOverlay") != null)
				global.gifRecordShowStatusUIOverlay = bool.Parse(xDocGlobal.Element("Global").Element("gifRecordShowStatusUIOverlay").Value);

			if(xDocGlobal.Element("Global").Element("gifRecordSaveDirectory") != null)
				global.gifRecordSaveDirectory = xDocGlobal.Element("Global").Element("gifRecordSaveDirectory").Value;

      // Reached only when every required element parsed; the object holds file values layered over
      // constructor defaults.
      return global;
		}
		catch(Exception e)
		{
			// Any parse, format or missing-element error ends here, and the partly filled object
			// is discarded.
			Debug.Log("Error in load settings. e = " + e.ToString());
			return null;
		}
	}

	//EncDec string
	public static string EncDec(string input, int shift, bool enc = true)
	{
		// Decoding reverses the shift by negating it, so EncDec(EncDec(s, k), k, false) returns s
		// for characters in range.
		if(!enc)		//if dec switch shift
			shift *= -1;

		StringBuilder builder = new StringBuilder();
		for(int i = 0; i < input.Length; i++)
		{
			// Only characters 32 through 255 are shifted. Control characters below 32 and anything
			// at 256 or above pass through unchanged, so the shifted range maps onto itself.
			if(input[i] > (char)31 && input[i] < (char)256)
			{
				// Works in a 224-wide cycle starting at 32: subtract 32, add the shift, wrap
				// modulo 224, then add 32 back. The extra + 224 and second % 224 keep decoding
				// non-negative, because C# % keeps the dividend's sign. With shift 45, 255 becomes
				// (255+45-32)%224+32 = 76, and decoding 76 gives ((76-45-32)%224+224)%224+32 =
				// (-1+224)%224+32 = 255.
				builder.Append((char)((((input[i] + shift - 32) % 224 + 224) % 224) + 32));
			}
			else
			{
				builder.Append(input[i]);
			}
		}
		return builder.ToString();
	}
}
#endregion
