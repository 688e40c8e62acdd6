using UnityEngine;

    /// <summary>
    /// Plays background music on a single shared looping source and sound effects on throwaway
    /// objects.
    /// </summary>
    public class AudioManager : MonoBehaviour {
        public const float DEFAULT_SFX_VOL = 0.8f;
        public const float DEFAULT_BGM_VOL = 0.5f;
        SoundControl soundControl;
        public SoundControl SoundControl {
            get { return soundControl; }
            set { soundControl = value; }
        }

        /// <summary>
        /// Static and on a DontDestroyOnLoad object, so the music keeps playing across scenes and
        /// every AudioManager shares it.
        /// </summary>
        static AudioSource backgroundMusic;

        /// <summary>
        /// Until Start runs ReloadSoundVolume, plays fall back to full volume.
        /// </summary>
        float currentBGMVolume = 1.0f;
        float currentSFXVolume = 1.0f;

        /// <summary>
        /// Play back ground music
        /// </summary>
        public void ResumeBackgroundMusic() {
            if (backgroundMusic != null)
                backgroundMusic.Play();
        }
        /// <summary>
        /// Stops the background music.
        /// </summary>
        public void StopBackgroundMusic() {
            if (backgroundMusic != null)
                backgroundMusic.Stop();
        }

        // Use this for initialization
        void Start() {
            ReloadSoundVolume();
        }

        public void ReloadSoundVolume() {
            currentBGMVolume = Manager.UserProfileManager.BackgroundMusicVolume;
            currentSFXVolume = Manager.UserProfileManager.SoundEffectVolume;
        }

        /// <summary>
        /// This method will play as long as once this method is called.
        /// </summary>
        /// <param name="clip"></param>
        public AudioSource PlayBackgroundMusic(AudioClip clip) {
            return PlayBackgroundMusic(clip, currentBGMVolume);
        }



        /// <summary>
        /// it will be playing in entire scene.
        /// </summary>
        /// <param name="clip">Clip.</param>
        public AudioSource PlayBackgroundMusic(AudioClip clip, bool loop) {
            return PlayBackgroundMusic(clip, currentBGMVolume, loop);
        }



        /// <summary>
        /// used to play back ground music --------------------------------------------------
        /// </summary>
        /// <param name="clip">Clip.</param>
        /// <param name="volume">Volume.</param>

        public AudioSource PlayBackgroundMusic(AudioClip clip, float volume) {
            return PlayBackgroundMusic(clip, volume, 1.0f, true);
        }

        /// <summary>
        /// it will be playing in entire scene.
        /// </summary>
        /// <param name="clip">Clip.</param>
        public AudioSource PlayBackgroundMusic(AudioClip clip, float volume, bool loop) {
            return PlayBackgroundMusic(clip, volume, 1.0f, loop);
        }

        /// <summary>
        /// it will be playing in entire scene.
        /// </summary>
        /// <param name="clip">Clip.</param>
        /// <param name="volume">Volume.</param>
        /// <param name="pitch">Pitch.</param>
        public AudioSource PlayBackgroundMusic(AudioClip clip, float volume, float pitch, bool loop) {
            if (backgroundMusic == null) {
                GameObject go = new GameObject("Background Music");
                DontDestroyOnLoad(go);
                backgroundMusic = go.AddComponent<AudioSource>();
                // Loop is also set here, because the change check below may skip the new source
                // when the clip and volume already match.
                backgroundMusic.loop = loop;
            }

            // Settings are applied only when the clip or volume changes. A call that changes only
            // pitch or loop is ignored.
            if (backgroundMusic.clip != clip || backgroundMusic.volume != volume) {
                backgroundMusic.clip = clip;
                backgroundMusic.loop = loop;
                backgroundMusic.volume = volume;
                backgroundMusic.pitch = pitch;
            }
            // A call with the clip that is already playing does not restart it.
            if (!backgroundMusic.isPlaying) {
                backgroundMusic.enabled = true;
                backgroundMusic.Play();
            }

            return backgroundMusic;
        }


        public AudioSource Play(AudioClip clip) {
            return Play(clip, false);
        }
        public AudioSource Play(AudioClip clip, bool loop) {
            return Play(clip, loop, Vector3.zero);
        }
        public AudioSource Play(AudioClip clip, bool loop, Vector3 position) {
            return Play(clip, loop, position, currentSFXVolume);
        }
        public AudioSource Play(AudioClip clip, bool loop, Vector3 position, float volume) {
            return Play(clip, loop, position, volume, 1.0f);
        }
        /// <summary>
        /// Each effect gets its own object. Non-looping ones are destroyed after clip.length
        /// seconds; looping ones must be destroyed by the caller.
        /// </summary>
        public AudioSource Play(AudioClip clip, bool loop, Vector3 position, float volume, float pitch) {
            // Create an empty game object
            GameObject go = new GameObject("Audio: " + clip.name);
            go.transform.position = position;

            // Create the source
            AudioSource source = go.AddComponent<AudioSource>();
            source.clip = clip;
            source.volume = volume;
            source.pitch = pitch;
            source.Play();
            if (loop) {
                // If we need to loop, enable it
                source.loop = loop;
            }
            else {
                // Destroy the object after it's done playing
                Destroy(go, clip.length);
            }

            return source;
        }
    }
