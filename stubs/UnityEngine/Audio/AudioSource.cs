// Stand-in for Unity's AudioSource and AudioClip (engine not available here): play state over real time, no sound.
namespace UnityEngine
{
	public sealed class AudioSource : Behaviour
	{
		bool playing;
		float start, oneShotEnd;
		public AudioClip clip { get; set; }
		public float volume { get; set; } = 1f;
		public float pitch { get; set; } = 1f;
		public bool loop { get; set; }
		// A clip that does not loop ends after its length (at the source's pitch).
		public bool isPlaying
		{
			get
			{
				if (!isActiveAndEnabled || (playing && !loop && (clip == null || (Time.unscaledTime - start) * Mathf.Abs(pitch) >= clip.length))) playing = false;
				return playing || (isActiveAndEnabled && Time.unscaledTime < oneShotEnd);
			}
		}
		public void Play() { playing = clip != null && isActiveAndEnabled; start = Time.unscaledTime; }
		public void Stop() { playing = false; oneShotEnd = 0f; }
		public void PlayOneShot(AudioClip clip)
		{
			if (clip != null && isActiveAndEnabled && pitch != 0f) oneShotEnd = Mathf.Max(oneShotEnd, Time.unscaledTime + clip.length / Mathf.Abs(pitch));
		}
	}

	public sealed class AudioClip : Object
	{
		int samples = 44100, frequency = 44100;
		AudioClip() { }
		public float length { get { return samples / (float)frequency; } }
		public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
		{
			return new AudioClip { name = name, samples = lengthSamples, frequency = frequency };
		}
	}
}
