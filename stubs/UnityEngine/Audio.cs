// Stand-in for Unity's engine: AudioClip, AudioSource and AudioListener (play state and time are kept; no sound output).
using System;

namespace UnityEngine
{
	public enum AudioRolloffMode { Logarithmic, Linear, Custom }

	public class AudioClip : Object
	{
		public float length { get; internal set; }
		public int samples { get; internal set; }
		public int frequency { get; internal set; } = 44100;
		public int channels { get; internal set; } = 2;
		public bool isReadyToPlay { get { return true; } }
		public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool _3D, bool stream)
		{
			return new AudioClip { name = name, samples = lengthSamples, channels = channels, frequency = frequency, length = frequency > 0 ? (float)lengthSamples / frequency : 0f };
		}
	}

	public class AudioSource : Behaviour
	{
		float startedAt, pausedTime;
		bool playing, paused;
		public AudioClip clip { get; set; }
		public float volume { get; set; } = 1f;
		public float pitch { get; set; } = 1f;
		public bool loop { get; set; }
		public bool mute { get; set; }
		public bool playOnAwake { get; set; } = true;
		public bool ignoreListenerVolume { get; set; }
		public bool ignoreListenerPause { get; set; }
		public int priority { get; set; } = 128;
		public float panLevel { get; set; } = 1f;
		public float minDistance { get; set; } = 1f;
		public float maxDistance { get; set; } = 500f;
		public AudioRolloffMode rolloffMode { get; set; }

		// A clip of unknown length (placeholder) plays until stopped.
		public bool isPlaying
		{
			get
			{
				if (!playing || paused) return false;
				if (!loop && clip != null && clip.length > 0f && Time.realtimeSinceStartup - startedAt >= clip.length / Math.Max(0.01f, Math.Abs(pitch))) playing = false;
				return playing;
			}
		}
		public float time
		{
			get { if (!playing) return 0f; float t = paused ? pausedTime : (Time.realtimeSinceStartup - startedAt) * pitch; return clip != null && clip.length > 0f && loop ? t % clip.length : t; }
			set { startedAt = Time.realtimeSinceStartup - value; pausedTime = value; }
		}
		public void Play() { playing = true; paused = false; startedAt = Time.realtimeSinceStartup; }
		public void Play(ulong delay) { Play(); }
		public void PlayDelayed(float delay) { Play(); startedAt += delay; }
		public void PlayOneShot(AudioClip c) { }
		public void PlayOneShot(AudioClip c, float volumeScale) { }
		public void Stop() { playing = false; paused = false; }
		public void Pause() { if (playing && !paused) { pausedTime = Time.realtimeSinceStartup - startedAt; paused = true; } }
		public void UnPause() { if (paused) { startedAt = Time.realtimeSinceStartup - pausedTime; paused = false; } }
		public static void PlayClipAtPoint(AudioClip clip, Vector3 position) { }
		public static void PlayClipAtPoint(AudioClip clip, Vector3 position, float volume) { }
	}

	public class AudioListener : Behaviour
	{
		public static float volume { get; set; } = 1f;
		public static bool pause { get; set; }
	}
}
