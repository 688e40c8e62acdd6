using UnityEngine;

public class SelectHeroButton : MonoBehaviour
{
	public int summonIndex;
	
	public UserProfilePanel userProfilePanel;
	
	[SerializeField] private UISprite glow;
	public UISprite GlowImage
	{
		get
		{
			return glow; 
		}
		set
		{
			glow = value;
		}
	}

	// Use this for initialization
	public void Start()
	{

	}
	
	public void OnClick ()
	{
		// summonIndex 0 to 2 maps to "Hero01" to "Hero03".
		userProfilePanel.SetupUserProfile(summonIndex);
	}
}
