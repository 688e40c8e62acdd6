using UnityEngine;

/// <summary>
/// Change on base class:
/// * follow target individually on X-axis and Y-axis (Add followX, followY)
/// * add offset from the target (Add offset)
/// * can't update position when character is not visible (OR statement on line 20), 
///   because otherwise the target validation (target must be either in layerMask, 
///   or child of the tag) will fail and need more adjustment on tag and layerMask.
///   Just free update the position.
/// </summary>
public class UIFollowTargetAdv : UIFollowTarget {
	
	public bool followX = true;
	public bool followY = true;
	public Vector3 offset = Vector3.zero;
	
    public override void UpdatePosititon ()
	{
		// mTrans is cached lazily because this may run before the base class sets it.
		if (!mTrans) mTrans = transform;
		
		Vector3 pos = gameCamera.WorldToViewportPoint(target.position + offset);
		// An orthographic camera ignores the depth check. With disableIfInvisible, the target must
		// be strictly inside the 0..1 viewport.
		bool isVisible = (gameCamera.isOrthoGraphic || pos.z > 0f) && (!disableIfInvisible
			|| (pos.x > 0f && pos.x < 1f && pos.y > 0f && pos.y < 1f));
		
		if (mIsVisible != isVisible)
			SetVisible(isVisible);
		
		if (isVisible)
		{
			// The UI camera positions the label in world space first. The local position is then
			// read back for rounding.
			Vector3 prevLocal = mTrans.localPosition;
			transform.position = uiCamera.ViewportToWorldPoint(pos);
			// A disabled axis keeps its previous local value instead of the followed one, so followX and
			// followY select which axes take the followed local position.
			pos.x = followX ? mTrans.localPosition.x : prevLocal.x;
			pos.y = followY ? mTrans.localPosition.y : prevLocal.y;
			pos.z = mTrans.localPosition.z;
			
			// Neat pixel perfect rounding
			
			pos.x = Mathf.FloorToInt(pos.x);
			// Flooring snaps the label to whole units to avoid sub-pixel blur.
			pos.y = Mathf.FloorToInt(pos.y);
			
			pos.z = 0f;
			
			mTrans.localPosition = pos;
		}
		
		OnUpdate(isVisible);
	}
	
}
