/*
 * xUnit checks of MusicManager, driven through GameSession. After start the intro plays. A pack 3
 * level plays the countdown and one of three tracks at the chapter-three volume. Going back to the
 * menu brings the intro back, and a pack 1 level plays its single track at its own volume. Setting
 * the sun's clock checks for crickets at night and birds by day. The settings test moves the music
 * and sound controls and reads the mixer's exposed values in decibels through Mixer. After Restart
 * it expects the last values to come back, even though the mixer was set to 0 first.
 */
using UnityEngine;
using Xunit;

public class AudioTests
{
	static GameController G { get { return GameSession.Game; } }

	[Fact]
	public void MusicFollowsTheChapter()
	{
		GameSession.Start();
		MusicManager m = MusicManager.instance;
		Assert.Equal(MusicManager.Music.Intro, m.currentMusic);
		Assert.True(m.audiosourceMusicIntro.isPlaying);

		G.global.LUnB = true;
		G.global.bestTimesLevels["02-15"] = 10f;
		GameSession.StartLevel(3, 1);
		GameSession.Do("frames 5");
		Assert.True(m.audioCountdown.isPlaying);
		Assert.Equal(MusicManager.Music.GameChapterThree, m.currentMusic);
		Assert.Contains(m.audiosourceGameMusic.clip, new[] { m.IntoTheFirePartOneMusic, m.IntoTheFirePartTwoMusic, m.IntoTheFirePartThreeMusic });
		Assert.Equal(m.GameMusicVolumeChapterThree, m.audiosourceGameMusic.volume);
		Assert.True(m.audiosourceGameMusic.isPlaying);
		Assert.False(m.audiosourceMusicIntro.isPlaying);

		GameSession.Do("click BackButton", "click MenuButton", "frames 5");
		Assert.Equal(MusicManager.Music.Intro, m.currentMusic);
		Assert.True(m.audiosourceMusicIntro.isPlaying);
		GameSession.StartLevel(1, 1);
		GameSession.Do("frames 5");
		Assert.Equal(MusicManager.Music.GameChapterOneTwo, m.currentMusic);
		Assert.Same(m.MaximalismMusic, m.audiosourceGameMusic.clip);
		Assert.Equal(m.GameMusicVolumeChapterOneTwo, m.audiosourceGameMusic.volume);
		Assert.True(m.audiosourceGameMusic.isPlaying);
	}

	[Fact]
	public void AmbienceFollowsDayAndNight()
	{
		GameSession.Start();
		MusicManager m = MusicManager.instance;
		G.sunScript.curTime = 0.9f * G.sunScript.dayNightLength;
		GameSession.Do("frames 2");
		Assert.Equal(MusicManager.Ambience.Night, m.currentAmbience);
		Assert.True(m.audiosourceCrickets.isPlaying);
		G.sunScript.curTime = 0.5f * G.sunScript.dayNightLength;
		GameSession.Do("frames 2");
		Assert.Equal(MusicManager.Ambience.Day, m.currentAmbience);
		Assert.True(m.audiosourceBirds.isPlaying);
	}

	[Fact]
	public void VolumeSlidersAndOnOffButtonsSetTheMixerInDecibelsAndAreSaved()
	{
		GameSession.Start();
		MusicManager m = MusicManager.instance;
		Assert.False(m.audioClick.isPlaying);
		GameSession.Do("click SettingsButton", "frames 10");
		Assert.True(m.audioClick.isPlaying);
		SettingsPanelScript s = G.ToolCanvas.settingsPanelScript;
		GameSession.Do("set MusicVolumeSlider 0.5");
		// A slider value of 0.5 gives −12.04 dB, which is 20·log10(0.5²); the 0.25 set later gives
		// 20·log10(0.25²) = −24.08, as checked after the restart.
		Assert.Equal(-12.04f, Mixer("musicVol"), 2);
		Assert.Equal(L.on.ToUpper(), s.MusicButton.GetComponentInChildren<UnityEngine.UI.Text>().text);
		GameSession.Do("click SoundButton");
		Assert.Equal(-120f, Mixer("soundsVol"), 2);
		Assert.Equal(0f, s.soundsVolumeSlider.value);
		Assert.Equal(L.off.ToUpper(), s.SoundButton.GetComponentInChildren<UnityEngine.UI.Text>().text);
		// Switching sounds back on restores full volume, 0 dB with the slider at 1, not an earlier
		// level.
		GameSession.Do("click SoundButton");
		Assert.Equal(0f, Mixer("soundsVol"), 2);
		Assert.Equal(1f, s.soundsVolumeSlider.value);
		GameSession.Do("click MusicButton");
		Assert.Equal(-120f, Mixer("musicVol"), 2);
		// This ends with music on at 0.25 and sounds off, the values expected after the restart.
		GameSession.Do("click MusicButton", "set MusicVolumeSlider 0.25", "click SoundButton", "click BackButton");

		m.masterAudioMixer.SetFloat("musicVol", 0f);
		m.masterAudioMixer.SetFloat("soundsVol", 0f);
		GameSession.Restart();
		Assert.Equal(-24.08f, Mixer("musicVol"), 2);
		Assert.Equal(-120f, Mixer("soundsVol"), 2);
	}

	/// <summary>
	/// The test fails if the mixer has no exposed parameter of that name; otherwise the value in dB
	/// is returned.
	/// </summary>
	static float Mixer(string name)
	{
		Assert.True(MusicManager.instance.masterAudioMixer.GetFloat(name, out float v));
		return v;
	}
}
