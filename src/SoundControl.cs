using UnityEngine;

// Index must the same as HeroKey index 
// eg heroKey = [ Hero01 , Hero02 ] 
// HeroSelectSFX = [HERO01StartVO, HERO02StartVO]
public class SoundControl : MonoBehaviour
{
	public const string RESOURCE_HERO_VO_DIR = "Sound/VO/StartStage";
    public const string KEY_START_VO_SOUND = "StartVO";

    public const string RESOURCE_HERO_VICTORY_DIR = "Sound/VO/Victory";
    public const string KEY_WIN_SOUND = "Victory";
    public const string KEY_LOSE_SOUND = "Lose";

	public const string RESOURCE_SUMMON_SFX_DIR = "Sound/VO/SummonSfx";

	public enum CommonSFX
	{
		Unlock,
		Message,
		Warning,
		PopupClose,
		Button01,
		Button02,    
	}
	
	public enum SelectMenuSFX
	{
		UseItem,
        Charge,
	}
	
	public enum LobbySFX
	{
		Ambience,
	}
	
    public enum GachaSFX
	{
		Click1,    
		Click2,    
		Move,    
		GachaPlay, 
	}

	public enum HeroSelectSFX
	{
		HERO01StartVO,    
		HERO02StartVO,    
		HERO03StartVO,    		   
	}

	public enum InGameSFX
	{
		Victory,
		Fail,
		Summon,
		PickCoin,
		PickMP,
		PickGem,
		PickItem,
		Heal,
		MPLevelUp,
	}
	
	public enum ScienceLabSFX
	{
		Popup,
		Cancel,
		Research,
		Exp,
	}

	public enum UpgradeSFX
	{
		PurchaseSuccess = 0,
		UnlockItem,
	}

    [SerializeField]
	private AudioClip[] CommonSFXList;	  
	
	[SerializeField]
	private AudioClip[] SFXList;

    [SerializeField]
    private AudioClip bgmSound;
	public AudioClip BgmSound 
	{ 
		get
		{
			return bgmSound;
		}
		
		set
		{
			bgmSound = value;		
		}
	}

	/**
	 * Sometime, we will meet the condition which the game loss the audio listener when back to some scene.
	 * If we check that when the audio listener back to exist, the system will display the log that the scene
	 * don't have the audio listener.
	 * To avoid this condition, we use that item to confirm the scene, which without the audio listener,
	 * will not display that log.
	 */
	[SerializeField]
	private bool checkAudioListener = false;

	[SerializeField]
	private bool automaticalPlayBGM = false;
	 
	// Use this for initialization
	public void Start () 
	{
        Manager.Audio.ReloadSoundVolume();

		if(checkAudioListener)
		{
            Debug.Log("--- Check audio listener in " + Manager.SceneManager.CurrentScene);
			AudioListener[] objects = Object.FindObjectsOfType(typeof(AudioListener)) as AudioListener[];
			foreach (AudioListener o in objects)
			{
				Debug.Log(o.name);
            }
		}
		
		if(bgmSound != null && automaticalPlayBGM)
		{	
			Manager.Audio.PlayBackgroundMusic(bgmSound);
		}
		
		// Registers this scene's instance with the audio manager; the last Start to run wins.
		Manager.Audio.SoundControl = this;
	}
	
	public void OnEnable()
	{
		// Also restarts BGM on re-enable; on first load both OnEnable and Start request it.
		if(bgmSound != null && automaticalPlayBGM)
		{
			Manager.Audio.PlayBackgroundMusic(bgmSound);
		}
	}
	
	public void OnDisable()
	{
	}
	
	public void PlayBGMWithVolume(float volume)
	{
		Manager.Audio.PlayBackgroundMusic(bgmSound, volume);	
	}
	
	public void PlayCommonSFX(CommonSFX sfx)
	{
		// Out-of-range enum values are ignored when the clip array is shorter than the enum.
		if(CommonSFXList.Length > ((int)sfx))
		{
			PlaySFX(CommonSFXList[((int)sfx)], false);
		}
	}

    public void PlayCommonSFX(CommonSFX sfx, float volume)
    {
        if (CommonSFXList.Length > ((int)sfx))
        {
            PlaySFX(CommonSFXList[((int)sfx)], false, volume);
        }
    }

	public AudioSource PlaySFX(int sfx)
	{
		return PlaySFX(sfx, false);
	}
	
	public AudioSource PlaySFX(int sfx, bool loop)
	{
		if(SFXList.Length > sfx)
		{
			return PlaySFX(SFXList[sfx], loop);
		}
		
		return null;	
	}
    
    public AudioSource PlaySFX(int sfx, float volume)
    {
        if (SFXList.Length > sfx)
        {
            return PlaySFX(SFXList[sfx], false, volume);
        }

        return null;
	}
	
	/// <summary>
	/// Playback exceptions are logged with the scene and clip name and turn into a null return
	/// instead of propagating.
	/// </summary>
	private AudioSource PlaySFX(AudioClip clip, bool loop)
	{
		try
		{
			return Manager.Audio.Play(clip, loop);
		}
		catch(System.Exception ex)
		{
            Debug.Log("** EXCEPTION " + ex.Message + "\n" + 
				Manager.SceneManager.CurrentScene + " Fail to play SFX : " + clip.name);
		}
		
		return null;
	}

    private AudioSource PlaySFX(AudioClip clip, bool loop, float volume)
    {
        try
        {
            return Manager.Audio.Play(clip, loop, Vector3.zero, volume);
        }
        catch (System.Exception ex)
        {
            Debug.Log("** EXCEPTION " + ex.Message + "\n" +
                Manager.SceneManager.CurrentScene + " Fail to play SFX : " + clip.name);
        }

        return null;
    }
}
