// Stand-in for NGUI's UIFollowTarget (with this project's hooks): keeps a UI object over a 3D
// target by mapping the target through the game camera into the UI camera; children are hidden
// while the target is off screen.
using UnityEngine;

public class UIFollowTarget : MonoBehaviour
{
	public Transform target;
	public Camera gameCamera;
	public Camera uiCamera;
	public bool disableIfInvisible = true;

	protected Transform mTrans;
	protected bool mIsVisible = false;

	void Start ()
	{
		mTrans = transform;
		if (gameCamera == null) gameCamera = Camera.main;
		if (uiCamera == null && UICamera.currentCamera != null) uiCamera = UICamera.currentCamera;
		SetVisible(false);
	}

	void Update ()
	{
		if (target != null && gameCamera != null && uiCamera != null) UpdatePosititon();
	}

	/// <summary>
	/// Shows or hides the object's children.
	/// </summary>
	protected void SetVisible (bool val)
	{
		mIsVisible = val;
		if (mTrans == null) mTrans = transform;
		for (int i = 0; i < mTrans.childCount; ++i) mTrans.GetChild(i).gameObject.SetActive(val);
	}

	/// <summary>
	/// Called after each position update with the target's visibility.
	/// </summary>
	protected virtual void OnUpdate (bool isVisible) { }

	/// <summary>
	/// Moves the object over the target (whole units, z 0) when the target is in front of the game
	/// camera and, with disableIfInvisible, inside its view.
	/// </summary>
	public virtual void UpdatePosititon ()
	{
		if (mTrans == null) mTrans = transform;
		Vector3 pos = gameCamera.WorldToViewportPoint(target.position);
		bool isVisible = (gameCamera.isOrthoGraphic || pos.z > 0f) && (!disableIfInvisible ||
			(pos.x > 0f && pos.x < 1f && pos.y > 0f && pos.y < 1f));
		if (mIsVisible != isVisible) SetVisible(isVisible);

		if (isVisible)
		{
			mTrans.position = uiCamera.ViewportToWorldPoint(pos);
			pos = mTrans.localPosition;
			pos.x = Mathf.FloorToInt(pos.x);
			pos.y = Mathf.FloorToInt(pos.y);
			pos.z = 0f;
			mTrans.localPosition = pos;
		}
		OnUpdate(isVisible);
	}
}
