// Stand-in for Unity's AudioMixer and AudioMixerSnapshot (engine not available here): exposed parameters are recorded.
using System.Collections.Generic;

namespace UnityEngine.Audio
{
	public class AudioMixer : Object
	{
		Dictionary<string, float> values = new Dictionary<string, float>();
		Dictionary<string, AudioMixerSnapshot> snapshots = new Dictionary<string, AudioMixerSnapshot>();

		/// <summary>
		/// Takes any name and returns true; Unity returns false for an unexposed parameter.
		/// </summary>
		public bool SetFloat(string name, float value) { values[name] = value; return true; }
		public bool GetFloat(string name, out float value) { return values.TryGetValue(name, out value); }
		public AudioMixerSnapshot FindSnapshot(string name)
		{
			if (!snapshots.TryGetValue(name, out AudioMixerSnapshot s)) snapshots[name] = s = new AudioMixerSnapshot { name = name };
			return s;
		}
	}

	public class AudioMixerSnapshot : Object
	{
		internal AudioMixerSnapshot() { }
		public void TransitionTo(float timeToReach) { }
	}
}
