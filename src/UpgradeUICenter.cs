/*
 * Snaps an NGUI scroll view so that one child of this object sits at the center of the panel's
 * clip region, animating the move with SpringPanel. The parameterless Recenter picks the nearest
 * active child, allowing for drag momentum. The other overloads center a given transform or spring
 * to a given position. The spring target is kept in springtowards, so subclasses can shift it and
 * replay it through moveSpringPanel.
 */
using UnityEngine;

public class UpgradeUICenter : MonoBehaviour
{
	public SpringPanel.OnFinished onFinished;

	public float springStrength = 8f;

	private UIScrollView mDrag;

	private GameObject mCenteredObject;

	private Transform closest;

	private double dtPosition;

	/// <summary>
	/// This is the panel local position the last spring headed for. Recenter fills it, and derived
	/// classes read and shift it.
	/// </summary>
	protected Vector3 springtowards;

	private void OnEnable()
	{
		this.Recenter();
	}

	private void OnDragFinished()
	{
		if (base.enabled)
		{
			this.Recenter();
		}
	}

	public GameObject centeredObject
	{
		get
		{
			return this.mCenteredObject;
		}
	}

	public virtual void Recenter()
	{
		// The scroll view is looked up once and cached; if there is none, the component disables
		// itself. Its drag-finished callbacks are pointed here, so each drag ends in a recenter.
		if (this.mDrag == null)
		{
			this.mDrag = NGUITools.FindInParents<UIScrollView>(base.gameObject);
			if (this.mDrag == null)
			{
				Debug.LogWarning(base.GetType() + " requires " + typeof(UIScrollView) + " on a parent object in order to work", this);
				base.enabled = false;
				return;
			}
			this.mDrag.onDragFinished = OnDragFinished;
			if (this.mDrag.horizontalScrollBar != null)
			{
				this.mDrag.horizontalScrollBar.onDragFinished = OnDragFinished;
			}
			if (this.mDrag.verticalScrollBar != null)
			{
				this.mDrag.verticalScrollBar.onDragFinished = OnDragFinished;
			}
		}
		if (!(this.mDrag.panel == null))
		{
			// Children are measured against the center of the clip region, converted into world
			// space.
			Vector4 baseClipRegion = this.mDrag.panel.baseClipRegion;
			Transform cachedTransform = this.mDrag.panel.cachedTransform;
			Vector3 localPosition = cachedTransform.localPosition;
			localPosition.x += baseClipRegion.x;
			localPosition.y += baseClipRegion.y;
			localPosition = cachedTransform.parent.TransformPoint(localPosition);
			// The reference point is moved back along the current momentum to aim for where the
			// drag would have coasted. The momentum is then cleared so that only the spring moves
			// the panel.
			Vector3 vector = localPosition - this.mDrag.currentMomentum * (this.mDrag.momentumAmount * 0.1f);
			this.mDrag.currentMomentum = Vector3.zero;
			float num = float.MaxValue;
			Transform transform = base.transform;
			int i = 0;
			int childCount = transform.childCount;
			while (i < childCount)
			{
				Transform child = transform.GetChild(i);
				if (child.gameObject.activeSelf)
				{
					float sqrMagnitude = Vector3.SqrMagnitude(child.position - vector);
					if (sqrMagnitude < num)
					{
						num = sqrMagnitude;
						this.closest = child;
					}
				}
				i++;
			}
			if (this.closest != null)
			{
				this.mCenteredObject = this.closest.gameObject;
				// The offset is computed in the panel's local space, and any axis the scroll view
				// does not move along is zeroed. Example: a child at local x 300 relative to the
				// center gives an offset of 300, so springtowards.x becomes panel x minus 300.
				Vector3 vector2 = cachedTransform.InverseTransformPoint(this.closest.position);
				Vector3 vector3 = cachedTransform.InverseTransformPoint(localPosition);
				Vector3 vector4 = vector2 - vector3;
				if (this.mDrag.customMovement.x == 0f)
				{
					vector4.x = 0f;
				}
				if (this.mDrag.customMovement.y == 0f)
				{
					vector4.y = 0f;
				}
				this.springtowards = cachedTransform.localPosition - vector4;
				SpringPanel.Begin(this.mDrag.gameObject, this.springtowards, this.springStrength).onFinished = onFinished;
			}
			else
			{
				this.mCenteredObject = null;
			}
		}
	}

	/// <summary>
	/// This centers a chosen transform the same way as above, but without momentum or the
	/// nearest-child search. It expects a UIScrollView to be found in the parents.
	/// </summary>
	public virtual void Recenter(Transform tf)
	{
		if (this.mDrag == null)
		{
			this.mDrag = NGUITools.FindInParents<UIScrollView>(base.gameObject);
		}
		Vector4 baseClipRegion = this.mDrag.panel.baseClipRegion;
		Transform cachedTransform = this.mDrag.panel.cachedTransform;
		Vector3 localPosition = cachedTransform.localPosition;
		localPosition.x += baseClipRegion.x;
		localPosition.y += baseClipRegion.y;
		localPosition = cachedTransform.parent.TransformPoint(localPosition);
		if (tf.gameObject != null)
		{
			this.mCenteredObject = tf.gameObject;
			Vector3 vector = cachedTransform.InverseTransformPoint(tf.position);
			Vector3 vector2 = cachedTransform.InverseTransformPoint(localPosition);
			Vector3 vector3 = vector - vector2;
			if (this.mDrag.customMovement.x == 0f)
			{
				vector3.x = 0f;
			}
			if (this.mDrag.customMovement.y == 0f)
			{
				vector3.y = 0f;
			}
			this.springtowards = cachedTransform.localPosition - vector3;
			SpringPanel.Begin(this.mDrag.gameObject, this.springtowards, this.springStrength).onFinished = onFinished;
			Debug.Log("---------------Centerrrrrr------------------");
		}
		else
		{
			this.mCenteredObject = null;
		}
	}

	/// <summary>
	/// This springs straight to v3 without computing an offset or updating springtowards. mDrag
	/// must already be cached by an earlier Recenter.
	/// </summary>
	public virtual void Recenter(Transform tf, Vector3 v3)
	{
		this.mCenteredObject = tf.gameObject;
		SpringPanel.Begin(this.mDrag.gameObject, v3, this.springStrength).onFinished = onFinished;
		Debug.Log("---------------Centerrrrrr------------------");
	}

	/// <summary>
	/// This centers tf using the scroll view's own transform and a fixed strength of 8. It does not
	/// set the onFinished callback or update springtowards.
	/// </summary>
	public virtual void RecenterClick(Transform tf)
	{
		this.mCenteredObject = tf.gameObject;
		Vector3 localPosition = this.mDrag.transform.worldToLocalMatrix.MultiplyPoint3x4(tf.position);
		SpringPanel.Begin(this.mDrag.gameObject, -localPosition, 8f);
	}

	/// <summary>
	/// This replays the stored target, so any change a subclass makes to springtowards takes
	/// effect.
	/// </summary>
	public void moveSpringPanel()
	{
		SpringPanel.Begin(this.mDrag.gameObject, this.springtowards, this.springStrength).onFinished = onFinished;
	}
}
