// Stand-in for Unity's engine: AudioClip, AudioSource and AudioListener (play state and time are kept; no sound output).
using System;

namespace UnityEngine
{
	public class AudioClip : Object
	{
		// Placeholder clips (Resources) have length 0: they play until stopped.
		public float length { get; internal set; }
		public int samples { get; internal set; }
		public int frequency { get; internal set; } = 44100;
		public int channels { get; internal set; } = 2;
		public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool _3D, bool stream)
		{
			return new AudioClip { name = name, samples = lengthSamples, channels = channels, frequency = frequency, length = frequency > 0 ? (float)lengthSamples / frequency : 0f };
		}
	}

	public class AudioSource : Behaviour
	{
		float startedAt, pausedAt;
		bool playing, paused;
		public AudioClip clip { get; set; }
		public float volume { get; set; } = 1f;
		public float pitch { get; set; } = 1f;
		public bool loop { get; set; }
		public bool playOnAwake { get; set; } = true;

		public bool isPlaying
		{
			get
			{
				if (!playing || paused) return false;
				if (!loop && clip != null && clip.length > 0f && (Time.realtimeSinceStartup - startedAt) * Math.Abs(pitch) >= clip.length) playing = false;
				return playing;
			}
		}
		public float time { get { return !playing ? 0f : ((paused ? pausedAt : Time.realtimeSinceStartup) - startedAt) * Math.Abs(pitch); } }
		public void Play() { playing = true; paused = false; startedAt = Time.realtimeSinceStartup; }
		public void Stop() { playing = false; paused = false; }
		public void Pause() { if (playing && !paused) { pausedAt = Time.realtimeSinceStartup; paused = true; } }
	}

	public class AudioListener : Behaviour
	{
		public static float volume { get; set; } = 1f;
		public static bool pause { get; set; }
	}
}
