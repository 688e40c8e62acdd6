/*
 * Runs a tap-driven end-of-game screen. Start fills two localized labels, hides them and sets the
 * selected profile's IsGameEnded to false. Each tap on the dispatcher button, or each EndTween
 * call, advances tapCount. The first step stops the pan, snaps the view to the pan's end and fades
 * in the overlay and labels. The second step swaps the second label's text, and any later step
 * continues through SceneManager. Escape also continues, unless a popup handles it, and is then
 * blocked for half a second.
 */
using UnityEngine;
using System.Collections;

public class EndingPanel : MonoBehaviour
{
	/// <summary>
	/// Counts taps and EndTween calls; only 1 and 2 have their own step, and every later count
	/// continues the scene.
	/// </summary>
	private int tapCount;

	[SerializeField]
	private UILabel[] messageLabel = null;
	[SerializeField]
	private Transform panTransfrom = null;
	[SerializeField]
	private TweenPosition panScreen = null;

	[SerializeField]
	private UISprite fadeoutSprite = null;
	[SerializeField]
	private TweenAlpha[] fadeAlpha = null;

	[SerializeField]
	private UIButtonEventDispatcher buttonEventDispatchers = null;

	private bool canUseBackButton = true;

	#region method

	#region Unity method
	// Use this for initialization
	public void Start()
	{
		// When the array is set, it must hold at least two labels, since indexes 0 and 1 are used
		// directly.
		if (messageLabel != null)
		{
			Localization local = Localization.instance;
			messageLabel[0].text = local.Get("txt_EndGameTitle");
			messageLabel[1].text = local.Get("txt_EndGameMsg1");
			messageLabel[0].enabled = false;                             // 動きを付けるので、一旦非表示
			messageLabel[1].enabled = false;                             // 動きを付けるので、一旦非表示
		}

		// The selected profile's IsGameEnded is set to false as soon as this screen starts, before
		// any tap.
		Manager.UserProfileManager.GetSelectedProfile().IsGameEnded = false;
	}

	public void OnEnable()
	{
		if (buttonEventDispatchers != null)
		{
			buttonEventDispatchers.ClickHandler += HandleButtonClick;
		}
	}

	public void Update()
	{
		OnUpdate();
	}

	// Update is called once per frame
	public void OnUpdate()
	{
		if (InputControl.TryKeyDown(KeyCode.Escape) == true && canUseBackButton)
		{
			if (Manager.PopupManager.HandleBackButtonDown())
			{
			}
			else
			{
				Manager.SceneManager.OnClickContinue();

				StopCoroutine("BlockBackButton");
				StartCoroutine(BlockBackButton(0.5f));
			}
		}
	}

	private IEnumerator BlockBackButton(float second)
	{
		canUseBackButton = false;

		yield return new WaitForSeconds(second);

		canUseBackButton = true;
	}

	#endregion

	#region process

	private void HandleButtonClick(GameObject sender)
	{
		// Only clicks coming from the configured dispatcher's own object count as taps.
		if (sender == buttonEventDispatchers.gameObject)
		{
			ProcessTap();
		}
	}

	private void ProcessTap()
	{
		tapCount += 1;
		Debug.Log(tapCount);
		if (tapCount == 1)
		{
			panScreen.enabled = false;
			// Snaps the pan to its tween end point, so the first step finishes a pan that was
			// still moving.
			panTransfrom.localPosition = panScreen.to;

			// Tween MSGの色を付ける
			fadeAlpha[0].ResetToBeginning();
			fadeoutSprite.alpha = 0;
			fadeAlpha[0].from = 0;
			// The first fade tween stops at 0.3, while the tweens in the loop below go fully
			// opaque.
			fadeAlpha[0].to = 0.3f;
			fadeAlpha[0].delay = 0;
			fadeAlpha[0].duration = 0.5f;
			fadeAlpha[0].Play(true);
			for (var i = 1; i < fadeAlpha.Length; i++)
			{
				fadeAlpha[i].ResetToBeginning();
				fadeAlpha[i].from = 0;
				fadeAlpha[i].to = 1;
				fadeAlpha[i].delay = 0;
				fadeAlpha[i].duration = 0.5f;
				fadeAlpha[i].Play(true);
			}



			if (messageLabel != null)
			{
				messageLabel[0].enabled = true;
				// Enabled but transparent, so both labels start invisible at the moment the fades
				// begin.
				messageLabel[0].alpha = 0;                  // 動きを付けるので、一旦非表示
				messageLabel[1].enabled = true;
				messageLabel[1].alpha = 0;                  // 動きを付けるので、一旦非表示
			}

		}
		else if (tapCount == 2)
		{
			messageLabel[1].text = Localization.instance.Get("txt_EndGameMsg2");
		}
		else
		{
			Manager.SceneManager.OnClickContinue();
		}
	}

	public void EndTween()
	{
		Debug.Log("end pan");
		// Counts as a tap, so the pan's end and the player's taps advance one shared sequence;
		// e.g. if this fires first, the next tap becomes step 2.
		ProcessTap();
	}

	#endregion

	#endregion
}
