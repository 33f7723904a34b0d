/*
 * Drives the settings save and load cycle end to end. Choices made on the settings screen are
 * written, encoded, to a main file and an identical backup, and are read back on the next start.
 * Loading is also checked against corrupt, newer-versioned and minimal inputs. Decoded reverses
 * the encoding with the same key the tests use to produce file content, so assertions can inspect
 * the stored XML. When neither file can be read, the failed-load panel stays up until a retry
 * succeeds or new settings are created.
 */
using System.IO;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class SettingsPersistenceTests
{
	static string MainFile { get { return GameSession.DataDir + "s.ser"; } }
	static string BackupFile { get { return GameSession.DataDir + "sb.ser"; } }

	/// <summary>
	/// Passing false selects the decoding direction; the two-argument calls below produce encoded
	/// content that ParseSaveString accepts.
	/// </summary>
	static string Decoded(string path) { return Global.EncDec(File.ReadAllText(path), 45, false); }

	static Text Find(string name) { return GameObject.Find(name).GetComponent<Text>(); }

	[Fact]
	public void FirstStartTakesTheSystemLanguageAndEachChangeIsSavedEncodedForTheNextStart()
	{
		// The system language is swapped only around the first Start and restored in finally, so
		// the later restart cannot take German from the system and must get it from the saved
		// file.
		SystemLanguage system = EngineLoop.systemLanguage;
		EngineLoop.systemLanguage = SystemLanguage.German;
		try { GameSession.Start(); }
		finally { EngineLoop.systemLanguage = system; }
		Assert.Equal(Language.DE, GameSession.Game.global.language);

		GameSession.Do("click SettingsButton", "click ControlsButton", "set TimerDropdown 1");
		string saved = File.ReadAllText(MainFile);
		// A plain XML tag in the raw file would mean the settings were stored unencoded.
		Assert.DoesNotContain("<Global>", saved);
		Assert.Equal(saved, File.ReadAllText(BackupFile));
		Assert.Contains("<timerMode>1</timerMode>", Decoded(MainFile));

		GameSession.Restart();
		GameSession.Do("click SettingsButton", "frames 1");
		Assert.Equal(Language.DE, GameSession.Game.global.language);
		Assert.Equal(L.inverse.ToUpper(), Find("ControlsButtonText").text);
		Assert.Equal(TimerMode.Always, GameSession.Game.global.timerMode);
	}

	[Fact]
	public void LoadFallsBackToTheBackupRefusesNewerSavesAndKeepsDefaultsForMissingOptionalElements()
	{
		GameSession.Start();
		GameSession.Game.global.controlsInverse = true;
		Global.Save(GameSession.Game.global);
		// Only the main file is broken, so the restart can succeed only through the backup that
		// Save wrote.
		File.WriteAllText(MainFile, "damaged");
		GameSession.Restart();
		Assert.True(GameSession.Game.globalLoaded);
		Assert.True(GameSession.Game.global.controlsInverse);

		string xml = Decoded(BackupFile);
		Assert.Null(Global.ParseSaveString(Global.EncDec(xml.Replace("<version>2</version>", "<version>3</version>"), 45)));
		// There is no compass-distance, antialiasing, resolution or timer element, so the asserts
		// below see their defaults; the unknown language code XX is expected to come back as EN.
		string required = "<Global><version>2</version><language>XX</language><LUnB>False</LUnB><canUnL>3</canUnL><showFPS>True</showFPS>"
			+ "<showCompass>True</showCompass><soundVol>0.500</soundVol><musicVol>1</musicVol><bestTimesLevels/><failedCountLevels/><unLId/></Global>";
		Global minimal = Global.ParseSaveString(Global.EncDec(required, 45));
		Assert.Equal(3, minimal.canUnL);
		Assert.Equal(0.5f, minimal.soundVol);
		Assert.Equal(Language.EN, minimal.language);
		Assert.True(minimal.showCompassDistance);
		Assert.Equal(2, minimal.antialiasing);
		Assert.Equal(100, minimal.resolution);
		Assert.Equal(TimerMode.OnReplays, minimal.timerMode);
		// Dropping canUnL makes the whole parse return null, so that element is not optional.
		Assert.Null(Global.ParseSaveString(Global.EncDec(required.Replace("<canUnL>3</canUnL>", ""), 45)));
	}

	[Fact]
	public void UnreadableSettingsShowTheFailedPanelUntilTheyLoadOrAreCreatedNew()
	{
		GameSession.Start(prepare: dir => { File.WriteAllText(dir + "s.ser", "x"); File.WriteAllText(dir + "sb.ser", "x"); });
		ToolCanvasScript tc = GameSession.Game.ToolCanvas;
		Assert.NotNull(tc.failedLoadSettingsPanel);
		Assert.False(tc.PlayButton.gameObject.activeSelf);
		Assert.Equal(L.failedLoadSettings, Find("FailedLoadText").text);
		GameSession.Do("click TryLoadAgainButton");
		Assert.Equal(L.failedLoadSettings, GameSession.Game.toast.text.text);
		Assert.NotNull(tc.failedLoadSettingsPanel);

		Global good = new Global(SystemLanguage.English) { controlsInverse = true };
		// ParseGlobalToString output is written as is, so it is already in the stored form.
		File.WriteAllText(MainFile, Global.ParseGlobalToString(good));
		// Two frames let the destroyed panel actually disappear before the lookup by name.
		GameSession.Do("click TryLoadAgainButton", "frames 2");
		Assert.Null(GameObject.Find("FailedLoadSettingsPanel(Clone)"));
		Assert.True(tc.PlayButton.gameObject.activeSelf);
		Assert.True(GameSession.Game.global.controlsInverse);

		// This start breaks only the main file; creating new settings must then remove the panel
		// and write a main file that parses.
		GameSession.Start(prepare: dir => File.WriteAllText(dir + "s.ser", "x"));
		GameSession.Do("click CreateNewSettingsButton", "frames 2");
		Assert.Null(GameObject.Find("FailedLoadSettingsPanel(Clone)"));
		Assert.True(GameSession.Game.ToolCanvas.SettingsButton.gameObject.activeSelf);
		Assert.NotNull(Global.ParseSaveString(File.ReadAllText(MainFile)));
	}
}
