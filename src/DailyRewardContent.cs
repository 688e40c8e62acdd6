using UnityEngine;

/// <summary>
/// Daily reward content.
/// Re-format content to Ninja's daily reward popup content.
/// </summary>
public class DailyRewardContent : MonoBehaviour
{
	#region CONST
	/// <summary>
	/// These sprite names are part of the public contract of this component.
	/// </summary>
	public const string KEY_IMAGE_AWARD				= "daily_bar_5";						// Image of award
	public const string KEY_IMAGE_AWARD_HIGHLIGHT	= "daily_bar_5_glow";					// Image when turn highlight
	private const float	DRAW_REWARD_Y				= -60;									// Award y
	private const float	DRAW_REWARD_COOKIE			= -10;									// Add award cookie
	private const float	DRAW_REWARD_GEMS			= -120;									// Award gems
	#endregion
	
	#region MEMBER
	/// <summary>
	/// The award image.
	/// </summary>
	[SerializeField]
	private UISprite	awardGlowImage;

	/// <summary>
	/// The award image.
	/// </summary>
	[SerializeField]
	private UISprite	gemsImage;
	
	/// <summary>
	/// The award gems.
	/// </summary>
	[SerializeField]
	private UILabel		awardGems;
	
	/// <summary>
	/// The award day.
	/// </summary>
	[SerializeField]
	private UILabel		awardDay;
	#endregion

	#region METHODS
	/// <summary>
	/// <para>Setups the content of the daily reward by using its definition that populates from csv.</para>
	/// <param name="giftDef">The reward definition.</param>
	/// <param name="highLight">If set to <c>true</c> highlight the content means it was received</param>			
	/// </summary>
	public void SetupContent (Definition giftDef, bool highLight)
	{
		// localization setting 
		Localization lc = Localization.instance;
		// The day label is filled from giftDef.Key through the localized "txt_Day" format string,
		// which is expected to contain {0}.
		awardDay.text = string.Format(lc.Get("txt_Day"), giftDef.Key);
		
		// Setup the gifts
		if (giftDef.AttributeMap.ContainsKey("Gems") &&
			int.Parse(giftDef.GetAttributeValue("Gems")) != 0)
		{
			gemsImage.spriteName = (string)giftDef.AttributeMap["Icon"];
			gemsImage.MakePixelPerfect();
			gemsImage.enabled = true;
			awardGems.enabled = true;
			awardGems.text = (string)giftDef.AttributeMap["Gems"];
		}
		else
		{
			gemsImage.enabled = false;
			awardGems.enabled = false;
		}

		// Dim the picture when not received
		if (!highLight)
		{
			// Rewards not yet received are drawn at half brightness. Only the gem icon is tinted,
			// not the labels.
			gemsImage.color = new Color(0.5f, 0.5f, 0.5f, 1.0f);
		}
		else
		{
			gemsImage.color = new Color(1f, 1f, 1f, 1.0f);
		}
	}
	#endregion
}
