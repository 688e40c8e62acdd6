// Stand-in for Unity's engine: AudioClip, AudioSource and AudioListener (a source plays until stopped or its clip
// ends; no sound output).
using System;

namespace UnityEngine
{
	public class AudioClip : Object
	{
		// Placeholder clips (Resources) have length 0: they play until stopped.
		public float length { get; internal set; }
		public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool _3D, bool stream)
		{
			return new AudioClip { name = name, length = frequency > 0 ? (float)lengthSamples / frequency : 0f };
		}
	}

	public class AudioSource : Behaviour
	{
		float startedAt;
		bool playing;
		public AudioClip clip { get; set; }
		public float volume { get; set; } = 1f;
		public float pitch { get; set; } = 1f;
		public bool loop { get; set; }

		public bool isPlaying
		{
			get
			{
				if (playing && !loop && clip != null && clip.length > 0f && (Time.realtimeSinceStartup - startedAt) * Math.Abs(pitch) >= clip.length) playing = false;
				return playing;
			}
		}
		public void Play() { playing = true; startedAt = Time.realtimeSinceStartup; }
		public void Stop() { playing = false; }
	}

	public class AudioListener : Behaviour
	{
		public static float volume { get; set; } = 1f;
		public static bool pause { get; set; }
	}
}
