/*
 * Keeps a single persistent audio manager that switches music and ambience by moving AudioMixer
 * snapshots and starting or stopping AudioSources. setMusic and setAmbience choose a snapshot,
 * then queue PlayStopAudioSource coroutines. These share the audioSourcesPlaying set, so a later
 * request for a source overrides an earlier delayed one. Chapter-three music runs a coroutine
 * started by name: each time the current clip's length has passed, it plays a neighbouring clip of
 * the four. The parameterless setAmbience picks day or night from the sun script's current time.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Audio;


public class MusicManager : MonoBehaviour {

    public enum Ambience {
        None,
        Day,
        Night,
        OnlyWind,
    }

    public enum Music {
        Intro,
        GameChapterOneTwo,
        GameChapterThree,
    }

    //singleton
    public static MusicManager instance = null;
    
    //mixers
    public AudioMixer masterAudioMixer;
    /// <summary>
    /// Needs an exposed LowpassCutoffFreq parameter for setMusicLowpassed.
    /// </summary>
    public AudioMixer masterMusicMixer;

    //mixer snapshots
    public AudioMixerSnapshot audioSoundsNormal;
    public AudioMixerSnapshot audioSoundsMute;
    public AudioMixerSnapshot snapshotMusicOff;
    public AudioMixerSnapshot snapshotMusicIntro;
    public AudioMixerSnapshot snapshotMusicGame;
    public AudioMixerSnapshot snapshotAmbienceDay;
    public AudioMixerSnapshot snapshotAmbienceNight;

    //audio sources
    public AudioSource audioClick;
    public AudioSource audioTrigger;
    public AudioSource audiosourceMusicIntro;
    public AudioSource audiosourceGameMusic;
    public AudioSource audiosourceWind;
    public AudioSource audiosourceBirds;
    public AudioSource audiosourceCrickets;
    public AudioSource audioSourceSuccess;
    public AudioSource audioSourceFireworks;
    public AudioSource audioCountdown;

    //music audio clips
    [Header("Music audio clips")]
    public AudioClip MaximalismMusic;
    public AudioClip IntoTheFirePartOneMusic;
    public AudioClip IntoTheFirePartTwoMusic;
    public AudioClip IntoTheFirePartThreeMusic;
    public AudioClip IntoTheFirePartFourMusic;

    /// <summary>
    /// Volumes applied to audiosourceGameMusic when that chapter's music is selected.
    /// </summary>
    public float GameMusicVolumeChapterOneTwo = 0.55f;
    public float GameMusicVolumeChapterThree = 1.0f;

    /// <summary>
    /// setMusic compares this to detect the first entry into chapter three; the looping coroutine
    /// polls it to know when to end.
    /// </summary>
    public Music currentMusic;
    public Ambience currentAmbience;

    /// <summary>
    /// Index 0..3 of the chapter-three clip that is currently set; kept between setMusic calls.
    /// </summary>
    int musicClipThirdChapterIndex;

    //audio sources that are currently playing
    HashSet<AudioSource> audioSourcesPlaying = new HashSet<AudioSource>();

	/// <summary>
	/// The first instance becomes the singleton and a later one destroys its own object; the object
	/// is kept across scene loads.
	/// </summary>
	private void Awake()
	{
		if (instance == null)
		{
			instance = this;
		}
		else if (instance != this)
		{
			Destroy(gameObject);
		}
		DontDestroyOnLoad(gameObject);
	}

    public void setMusicLowpassed(bool enable) {
        // A 500 Hz cutoff muffles the music; 22000 Hz sits at the top of human hearing, so the
        // music passes effectively unfiltered.
        if (enable) {
            masterMusicMixer.SetFloat("LowpassCutoffFreq", 500.0f);
        }
        else {
            masterMusicMixer.SetFloat("LowpassCutoffFreq", 22000.0f);
        }
    }

    public void setMusicDisabled(float transitionTime) {
        snapshotMusicOff.TransitionTo(transitionTime);

        // The sources are stopped only after transitionTime, once the snapshot transition has had
        // that long to run.
        StartCoroutine(PlayStopAudioSource(audiosourceMusicIntro, false, transitionTime));
        StartCoroutine(PlayStopAudioSource(audiosourceGameMusic, false, transitionTime));
    }

    public void setMusic(Music music, float transitionTime) {

        //needed for handling the music of third chapter
        Music oldMusic = currentMusic;
        currentMusic = music;

        if (music == Music.Intro) {
            // Intro forces wind-only ambience with a short 0.1 s transition, starts the intro at
            // once and stops game music after the transition.
            setAmbience(Ambience.OnlyWind, 0.1f);
            snapshotMusicIntro.TransitionTo(transitionTime);

            StartCoroutine(PlayStopAudioSource(audiosourceMusicIntro, true, 0.0f));
            StartCoroutine(PlayStopAudioSource(audiosourceGameMusic, false, transitionTime));
        }
        else if (music == Music.GameChapterOneTwo || music == Music.GameChapterThree) {
            //chapter one or two and first tracks of chapter three
            if (music == Music.GameChapterOneTwo) {
                setAmbience();

                // Clip and volume are set before the source is started below.
                audiosourceGameMusic.volume = GameMusicVolumeChapterOneTwo;
                audiosourceGameMusic.clip = MaximalismMusic;

                // StopCoroutine with a name only stops coroutines started by that name, which is
                // why the loop below is also started by name.
                StopCoroutine("SetLoopingThirdChapterMusic");
            }
            else if (music == Music.GameChapterThree) {
                setAmbience(Ambience.OnlyWind, 0.1f);

                //if music is changed first time - we must choose clip randomly
                if (oldMusic != Music.GameChapterThree) {
                    // The int overload of Range excludes 3, so the first clip is one of the first
                    // three, never the fourth.
                    musicClipThirdChapterIndex = UnityEngine.Random.Range(0, 3);

                    SetThirdChapterClip(musicClipThirdChapterIndex);

                    audiosourceGameMusic.volume = GameMusicVolumeChapterThree;
                }
            }
            else {
                throw new System.NotImplementedException("Not implemented music: " + music);
            }

            snapshotMusicGame.TransitionTo(transitionTime);

            // PlayStopAudioSource only calls Play when the source isn't playing, so re-selecting
            // chapter three keeps the current clip running.
            StartCoroutine(PlayStopAudioSource(audiosourceGameMusic, true, 0.0f));
            StartCoroutine(PlayStopAudioSource(audiosourceMusicIntro, false, transitionTime));

            // The loop starts only on entering chapter three, so repeated GameChapterThree calls
            // do not stack loops.
            if (music == Music.GameChapterThree && oldMusic != Music.GameChapterThree) {
                StartCoroutine("SetLoopingThirdChapterMusic");
            }
        }
    }

    /// <summary>
    /// Maps 0..3 to the four chapter-three clips; any other index throws.
    /// </summary>
    public void SetThirdChapterClip(int index) {
        switch (index) {
            case 0:
                audiosourceGameMusic.clip = IntoTheFirePartOneMusic;
                break;
            case 1:
                audiosourceGameMusic.clip = IntoTheFirePartTwoMusic;
                break;
            case 2:
                audiosourceGameMusic.clip = IntoTheFirePartThreeMusic;
                break;
            case 3:
                audiosourceGameMusic.clip = IntoTheFirePartFourMusic;
                break;
            default:
                throw new System.NotImplementedException("Wrong music index: " + index);
        }
    }

    /// <summary>
    /// Polls once per frame using real time, which Time.timeScale does not affect. When the clip's
    /// length has passed, it steps the index by -1, 0 or +1 and restarts playback. It ends on the
    /// first frame currentMusic is no longer GameChapterThree.
    /// </summary>
    private IEnumerator SetLoopingThirdChapterMusic() {
        float clipLength = audiosourceGameMusic.clip.length;
        float timeBeganPlaying = Time.realtimeSinceStartup;

        bool continueCoroutine = true;

        while (continueCoroutine) {
            if (currentMusic != Music.GameChapterThree) {
                continueCoroutine = false;
                continue;
            }

            if (Time.realtimeSinceStartup - timeBeganPlaying >= clipLength) {
                //get another clip (that is from the rest pool, not the one that is playing now)
                //can be + 1, 0 or -1 of current clip index

                int minus = -1;
                if (musicClipThirdChapterIndex == 0) {
                    minus = 0;
                }

                int plus = 1;
                if (musicClipThirdChapterIndex == 3) {
                    plus = 0;
                }

                // The int Range excludes its upper bound, hence plus+1. Index 0 gives Range(0,2),
                // so 0 or 1. Index 2 gives Range(-1,2), so -1, 0 or 1. Index 3 gives Range(-1,1),
                // so -1 or 0.
                musicClipThirdChapterIndex += UnityEngine.Random.Range(minus, plus+1);
                musicClipThirdChapterIndex = Mathf.Clamp(musicClipThirdChapterIndex, 0, 3);

                SetThirdChapterClip(musicClipThirdChapterIndex);

                // Play restarts from the beginning even when the same clip was picked again.
                audiosourceGameMusic.Play();
                clipLength = audiosourceGameMusic.clip.length;
                timeBeganPlaying = Time.realtimeSinceStartup;
            }

            yield return null;
        }

    }

    public void setMusic(Music music) {
        setMusic(music, 1.0f);
    }

    /// <summary>
    /// Each branch runs only when the requested ambience differs from currentAmbience, so repeated
    /// calls don't restart transitions. Only Day and Night switch snapshots; None and OnlyWind only
    /// start or stop sources.
    /// </summary>
    public void setAmbience(Ambience ambience, float transitionTime) {
        if (ambience == Ambience.Day && currentAmbience != Ambience.Day) {
            snapshotAmbienceDay.TransitionTo(transitionTime);

            StartCoroutine(PlayStopAudioSource(audiosourceBirds, true, 0.0f));
            StartCoroutine(PlayStopAudioSource(audiosourceWind, true, 0.0f));
            StartCoroutine(PlayStopAudioSource(audiosourceCrickets, false, transitionTime));

            currentAmbience = Ambience.Day;
        }
        else if (ambience == Ambience.Night && currentAmbience != Ambience.Night) {
            snapshotAmbienceNight.TransitionTo(transitionTime);

            StartCoroutine(PlayStopAudioSource(audiosourceCrickets, true, 0.0f));
            StartCoroutine(PlayStopAudioSource(audiosourceWind, true, 0.0f));
            StartCoroutine(PlayStopAudioSource(audiosourceBirds, false, transitionTime));

            currentAmbience = Ambience.Night;
        }
        else if (ambience == Ambience.None && currentAmbience != Ambience.None) {
            StartCoroutine(PlayStopAudioSource(audiosourceCrickets, false, transitionTime));
            StartCoroutine(PlayStopAudioSource(audiosourceWind, false, transitionTime));
            StartCoroutine(PlayStopAudioSource(audiosourceBirds, false, transitionTime));

            currentAmbience = Ambience.None;
        }
        else if (ambience == Ambience.OnlyWind && currentAmbience != Ambience.OnlyWind) {
            StartCoroutine(PlayStopAudioSource(audiosourceCrickets, false, transitionTime));
            // Unlike in Day and Night, the wind here starts only after transitionTime.
            StartCoroutine(PlayStopAudioSource(audiosourceWind, true, transitionTime));
            StartCoroutine(PlayStopAudioSource(audiosourceBirds, false, transitionTime));

            currentAmbience = Ambience.OnlyWind;
        }
    }

    public void setAmbience(Ambience ambience) {
        setAmbience(ambience, 1.0f);
    }

    /// <summary>
    /// Updates the set at once but touches the source only after the delay, and only if the set
    /// still agrees. Example: a stop with a 1 s delay followed by a play of the same source removes
    /// and then re-adds it, so the stop coroutine wakes, finds the source in the set and leaves it
    /// playing.
    /// </summary>
    private IEnumerator PlayStopAudioSource(AudioSource audioSource, bool enabled, float delay) {
        if (enabled) {
            audioSourcesPlaying.Add(audioSource);
        }
        else {
            audioSourcesPlaying.Remove(audioSource);
        }

        float delayLeft = delay;
        while (delayLeft > 0.0f) {
            // Counts scaled frame time, so the delay stretches when Time.timeScale is lowered and
            // does not run down while it is 0.
            delayLeft -= Time.deltaTime;
            yield return null;
        }

        if (enabled) {
            if (audioSourcesPlaying.Contains(audioSource)) {
                if (!audioSource.isPlaying) {
                    audioSource.Play();
                }
            }
        }
        else {
            if (!audioSourcesPlaying.Contains(audioSource) && audioSource.isPlaying) {
                audioSource.Stop();
            }
        }
    }

    public void setSoundsEnabled(bool enabled) {
        if (enabled) {
            // Restores normal sounds within 0.01 s and re-evaluates day or night ambience; muting
            // leaves currentAmbience unchanged.
            audioSoundsNormal.TransitionTo(0.01f);

            setAmbience();
        }
        else {
            audioSoundsMute.TransitionTo(0.01f);
        }
    }

    public void setAmbience() {
        // Fraction of the day cycle; for example, curTime 30 of dayNightLength 120 gives 0.25.
        // Night wraps around the cycle's end: at or after duskTimeMid, or at or before
        // dawnTimeMid. Both cases use a 6 s transition.
        float timeNormalized = GameController.instance.sunScript.curTime/GameController.instance.sunScript.dayNightLength;
        if (timeNormalized >= GameController.instance.sunScript.duskTimeMid ||
            timeNormalized <= GameController.instance.sunScript.dawnTimeMid) {
            setAmbience(Ambience.Night, 6.0f);
        }
        else {
            setAmbience(Ambience.Day, 6.0f);
        }
    }
}
