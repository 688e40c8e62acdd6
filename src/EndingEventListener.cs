/*
 * Runs a scrolling ending screen. When enabled, it wires the next and skip buttons, sizes the
 * clipping panel to the UI root's height and sets the scroll tween's end point. That end point is
 * then recomputed every frame. Skipping works only after EnableSkip has set canSkip: the tween
 * stops, the scroller jumps to its end point and the next button appears. Escape also skips,
 * unless a popup handles it, and is then ignored for half a second through canUseBackButton.
 */
using System.Collections;
using UnityEngine;

// 【AboutCtrl 用】
public class EndingEventListener : MonoBehaviour
{
	[SerializeField]
	private UIButtonEventDispatcher nextButton;

	[SerializeField]
	private UIButtonEventDispatcher skipButton;

	[SerializeField]
	private TweenPosition scroller;

	[SerializeField]
	private UIPanel clippedPanel;

	/// <summary>
	/// スキップ不可フラグ
	/// </summary>
	private bool isPaused;
	/// <summary>
	/// Starts false, so skip requests from the button or Escape do nothing until EnableSkip is
	/// called; DisableSkip turns it back off.
	/// </summary>
	private bool canSkip;

	/// <summary>
	/// スクロールのスロー値
	/// </summary>
	[SerializeField]
	private float openingHeight = 2080f;
	/// <summary>
	/// Cleared for the length of BlockBackButton, so Escape presses within that half second are
	/// ignored.
	/// </summary>
	private bool canUseBackButton = true;

	#region method

	#region Unity method

	private void Start()
	{
	}

	private void Update()
	{
		OnUpdate();
	}

	/// <summary>
	/// Slow ストーリーを流すよ
	/// </summary>
	private void StartScroll()
	{
		scroller.GetComponent<TweenRotation>().enabled = true;
		// Target y is openingHeight times the scroller's local y scale, minus twice this object's
		// local y; e.g. height 2080, scale 1 and local y 100 give 2080 - 200 = 1880.
		scroller.to = new Vector3(scroller.transform.localPosition.x, (openingHeight * scroller.transform.localScale.y) - (transform.localPosition.y * 2), 0);
		scroller.enabled = true;
	}

	public void OnEnable()
	{
		if (nextButton != null)
		{
			nextButton.ClickHandler += OnClickNext;
		}

		if (skipButton != null)
		{
			skipButton.PressHandler += OnClickSkip;
		}
		UIRoot root = NGUITools.FindInParents<UIRoot>(gameObject);

		// マスクのサイズを調整
		Vector4 cr = clippedPanel.baseClipRegion;
		// Clip height becomes the root's manual height, and the centre moves down by half of it;
		// e.g. manualHeight 640 gives w = 640 and y = -320.
		cr.w = root.manualHeight;
		cr.y = (root.manualHeight / 2) * -1;
		clippedPanel.baseClipRegion = cr;

		scroller.to = new Vector3(scroller.transform.localPosition.x, (openingHeight * scroller.transform.localScale.y) - (transform.localPosition.y * 2), 0);
	}

	/// <summary>
	/// Updates this instance.
	/// </summary>
	private void OnUpdate()
	{
		// Because of short-circuiting, PopupManager is consulted only when Escape is down and the
		// back button isn't blocked; a false result lets the skip go ahead.
		if (InputControl.TryKeyDown(KeyCode.Escape) == true && canUseBackButton && !Manager.PopupManager.HandleBackButtonDown())
		{
			SkipAnimation();
			// The block starts even when canSkip is false and the skip changed nothing.
			StartCoroutine(BlockBackButton(0.5f));
		}

		// Recomputed each frame so the end point follows changes in the scroller's scale or this
		// object's position while the tween runs.
		scroller.to = new Vector3(scroller.transform.localPosition.x, (openingHeight * scroller.transform.localScale.y) - (transform.localPosition.y * 2), 0);
	}
	#endregion

	private IEnumerator BlockBackButton(float second)
	{
		canUseBackButton = false;

		yield return new WaitForSeconds(second);

		canUseBackButton = true;
	}

	#region public method

	public void EnableSkip()
	{
		this.canSkip = true;
	}

	public void DisableSkip()
	{
		this.canSkip = false;
	}

	public void OnClickNext(GameObject sender)
	{
		Manager.SceneManager.OnClickContinue();
	}

	/// <summary>
	/// スキップボタンクリック時に呼ばれるコールバック
	/// </summary>
	/// <param name="sender">Sender.</param>
	public void OnClickSkip(GameObject sender)
	{
		if (canSkip == true)
		{
			scroller.enabled = false;
		}
		SkipAnimation();
	}

	public void SkipAnimation()
	{
		if (canSkip == true)
		{
			isPaused = true;
			scroller.enabled = false;
			// Jumps to the same end point that OnUpdate keeps current.
			scroller.transform.localPosition = scroller.to;
			nextButton.gameObject.SetActive(true);
		}
	}

	#endregion

	#endregion


}
