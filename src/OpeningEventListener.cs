/*
 * Runs the opening sequence, a TweenPosition scroll whose target is recomputed every frame. The
 * skip button or Escape jumps the scroller to that target and reveals the next button. Next, or
 * the responses to the popups, save profile flags and load the gameplay scene. After each use,
 * Escape is ignored for half a second.
 */
using UnityEngine;
using System.Collections;

public class OpeningEventListener : MonoBehaviour {

	[SerializeField]
	private UIButtonEventDispatcher nextButton;
	[SerializeField]
	private UIButtonEventDispatcher skipButton;
	
	[SerializeField]
	private TweenPosition openingScroller;
    [SerializeField]
    private UIPanel clippedPanel;

    private bool isPaused;
	private bool canSkip;
    private bool canUseBackButton = true;
	[SerializeField]
	private float openingHeight = 2080;

    // Use this for initialization
    void Start()
    {
    }

    void Update() {
        OnUpdate();
    }
	
	public void OnEnable() {
		if (nextButton != null) {
			nextButton.ClickHandler += OnClickNext;
		}
		if (skipButton != null) {
			// Skip listens for a press, while next listens for a click.
			skipButton.PressHandler += OnClickSkip;
		}
	}

	void StartScroll() {
		// The target y is openingHeight × the scroller's y scale − twice this object's y. Example:
		// 2080 × 1 − 2 × 100 = 1880.
		openingScroller.to = new Vector3(openingScroller.transform.localPosition.x, openingHeight * openingScroller.transform.localScale.y - transform.localPosition.y*2, 0);
		openingScroller.enabled = true;
	}

    void OnUpdate() {
        // Escape is acted on only when no popup used the back press and the half-second block from
        // the last use has ended.
        if (InputControl.TryKeyDown(KeyCode.Escape) && canUseBackButton && !Manager.PopupManager.HandleBackButtonDown()) {
            SkipAnimation();

            StartCoroutine(BlockBackButton(0.5f));
        }
		openingScroller.to = new Vector3(openingScroller.transform.localPosition.x, openingHeight * openingScroller.transform.localScale.y - transform.localPosition.y * 2, 0);

    }

    private IEnumerator BlockBackButton(float second) {
        canUseBackButton = false;
        yield return new WaitForSeconds(second);
        canUseBackButton = true;
    }

	public void EnableSkip() {
		canSkip = true;
	}

	public void DisableSkip() {
		canSkip = false;
	}
	
	public void OnClickNext(GameObject sender) {
        LoadTutorialScene();

	}
	
	public void OnClickSkip(GameObject sender) {
        SkipAnimation();
    }

    public void SkipAnimation() {
        // Nothing happens until EnableSkip is called. A skip sets isPaused, which StartTutorial
        // reads.
        if (canSkip) {
            isPaused = true;
            openingScroller.enabled = false;
            openingScroller.transform.localPosition = openingScroller.to;
            nextButton.gameObject.SetActive(true);
        }
    }

    public void HandleSelectUILayoutPopup(PopupResponse response) {
        switch (response) {
            case PopupResponse.Confirm:
                // Confirm picks the right-hand phone layout and cancel the left-hand one; any
                // other response loads nothing.
                Manager.UserProfileManager.LayoutSetting = UILayout.PhoneRight;
                LoadTutorialScene();
                break;
            case PopupResponse.Cancel:
                Manager.UserProfileManager.LayoutSetting = UILayout.PhoneLeft;
                LoadTutorialScene();
                break;

        }
    }

    public void LoadTutorialScene() {
        Manager.UserProfileManager.GetSelectedProfile().GameMode = GamePlayMode.PVE;
        // The opening is marked as watched and the profile saved before the gameplay scene loads.
        Manager.UserProfileManager.isWatchedOpening = true;
        Manager.UserProfileManager.GetSelectedProfile().SaveUserProfile();
        Manager.SceneManager.LoadSceneWithLoadingScreen(Scene.PlayGame);
    }

	public void StartTutorial(PopupResponse response) {
		switch (response) {
			case PopupResponse.Confirm:
                LoadTutorialScene();
				break;

			case PopupResponse.Cancel:
				// A cancel after a skip only clears the pause and stays on the opening; otherwise
				// cancel also starts the tutorial.
				if (isPaused) {
					isPaused = false;
				} else {
                    LoadTutorialScene();
				}
				break;
		}
	}
}
