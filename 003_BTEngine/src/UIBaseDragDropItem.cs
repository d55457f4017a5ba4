/*
 * Moves an NGUI widget by drag and drop, with optional axis or press-and-hold limits. Press and
 * drag events lead to StartDragging and then OnDragDropStart, which lifts the item under
 * UIMyDragDropRoot.root. OnDragDropMove shifts it, and StopDragging calls OnDragDropRelease, which
 * places it in a container, returns it to its old parent or destroys it. mTouchID ties each drag
 * to one touch, and mDragging stops a second start or a second release.
 */
using UnityEngine;

/// <summary>
/// Drag & drop starts and ends with these functions.
/// IMPORTANT: OnDragStart requires a collider on the game object to work.
/// </summary>

public class UIBaseDragDropItem : MonoBehaviour
{
	public enum Restriction
	{
		None,
		Horizontal,
		Vertical,
		PressAndHold,
	}

	public bool cloneOnDrag = false;
	public Restriction restriction = Restriction.None;

	/// <summary>
	/// Seconds, on RealTime's clock, that a press must last before a PressAndHold drag begins; no
	/// other restriction reads it.
	/// </summary>
	[HideInInspector] public float pressAndHoldDelay = 1f;

	protected Transform mTrans;
	protected Transform mParent;
	protected Collider mCollider;
	protected Collider2D mCollider2D;
	protected UIButton mButton;
	protected UIRoot mRoot;
	protected UIGrid mGrid;
	protected UITable mTable;
	protected float mDragStartTime = 0f;
	protected UIDragScrollView mDragScrollView;

	/// <summary>
	/// int.MinValue means no touch owns a drag. OnDragStart refuses to start while any other value
	/// is stored, and a release without cloneOnDrag resets it.
	/// </summary>
	protected int mTouchID = int.MinValue;
	protected bool mPressed = false;
	public bool mDragging = false;
	public bool mNeedOwnerRotate = false;

	public bool isUIObj = false;

	/// <summary>
	/// Initialize components.
	/// </summary>

	public virtual void Start ()
	{
		mTrans = transform;
		mCollider = GetComponent<Collider>();
		mCollider2D = GetComponent<Collider2D>();
		mButton = GetComponent<UIButton>();
		mDragScrollView = GetComponent<UIDragScrollView>();
	}

	protected void OnPress (bool isPressed)
	{
		if (isPressed)
		{
			// Stores the moment the hold expires rather than the press time, so Update only
			// compares it with the clock each frame.
			mDragStartTime = RealTime.time + pressAndHoldDelay;
			mPressed = true;
		}
		else
		{
			mPressed = false;
            OnPressEndDragging();
		}
	}

	protected virtual void Update()
	{
		// Press-and-hold drags start only here, because OnDragStart returns for that restriction.
		// Example: a press at 10.0 with the 1 second delay that is still held at 11.02 starts
		// dragging on that frame.
		if (restriction == Restriction.PressAndHold && mPressed && !mDragging && mDragStartTime < RealTime.time)
		{
			StartDragging();
		}
	}

	protected void OnDragStart ()
	{
		if (!enabled || mTouchID != int.MinValue) return;

		if (restriction != Restriction.None)
		{
			if (restriction == Restriction.Horizontal)
			{
				Vector2 totalDelta = UICamera.currentTouch.totalDelta;
				// Horizontal refuses drags that moved more vertically than sideways, such as a
				// total delta of (3, 5).
				if (Mathf.Abs(totalDelta.x) < Mathf.Abs(totalDelta.y)) return;
			}
			else if (restriction == Restriction.Vertical)
			{
				Vector2 totalDelta = UICamera.currentTouch.totalDelta;
				// Angle in degrees between the drag and the vertical axis. A delta of (10, 0)
				// gives 90 and is refused, while (1, 10) gives about 5.7 and drags.
				float f2 = Mathf.Atan2(Mathf.Abs(totalDelta.x), Mathf.Abs(totalDelta.y)) * 57.29578f;
				if (f2 > 85)
				{
					return;
				}
			}
			else if (restriction == Restriction.PressAndHold)
			{
				return;
			}
		}
		StartDragging();
	}

    protected void OnPressEndDragging()
    {
        //消息分发
        EventDispatcher.Dispatch(-891, (Object)this);
    }

	protected virtual void StartDragging()
	{
		if (!mDragging)
		{
			if (cloneOnDrag)
			{
                EventDispatcher.Dispatch(-990, (Object)this);
			}
			else
			{
				mDragging = true;
				OnDragDropStart();
			}
		}
	}

	protected void OnDrag (Vector2 delta)
	{
		if (mNeedOwnerRotate && !mDragging)
		{
			// When the owner is turned instead of dragged, the click is cancelled so the swipe
			// does not also count as a tap. Each pixel of horizontal drag turns it half a degree
			// about Y.
			UICamera.currentTouch.clickNotification = UICamera.ClickNotification.None;
			if (mTrans != null)
				mTrans.localRotation = Quaternion.Euler(0f, 0.5f*-delta.x*1, 0f) * mTrans.localRotation;
			else
				transform.localRotation = Quaternion.Euler(0f, 0.5f*-delta.x*1, 0f) * transform.localRotation;
		}
		if (!mDragging) return;
		if (!enabled || mTouchID != UICamera.currentTouchID) return;
		// Delta arrives in screen pixels; scaling by the root's pixel size adjustment converts it
		// to the UI's local units.
		OnDragDropMove(delta * mRoot.pixelSizeAdjustment);
	}

	protected void OnDragEnd ()
	{
		if (!enabled || mTouchID != UICamera.currentTouchID) return;
		StopDragging(UICamera.hoveredObject);
	}

	public void StopDragging(GameObject go)
	{
		if (mDragging)
		{
			mDragging = false;
			OnDragDropRelease(go);
		}
	}


	public virtual void OnDragDropStart ()
	{
		// Automatically disable the scroll view
		if (mDragScrollView != null) mDragScrollView.enabled = false;

		// Disable the button
		if (mButton != null) mButton.isEnabled = false;
		else if (mCollider != null) mCollider.enabled = false;
		else if (mCollider2D != null) mCollider2D.enabled = false;

		// Only this touch's later drag and end events are honoured.
		mTouchID = UICamera.currentTouchID;

		// Parent should be the panel for proper clipping
		mParent = mTrans.parent;
		mRoot = NGUITools.FindInParents<UIRoot>(mParent);
		mGrid = NGUITools.FindInParents<UIGrid>(mParent);
		mTable = NGUITools.FindInParents<UITable>(mParent);
		// Moving the item under the shared drag root lifts it out of its list for the drag, and
		// the grid and table found above are told to reposition and close the gap it left.
		if (UIMyDragDropRoot.root != null)
		{
			mTrans.parent = UIMyDragDropRoot.root;
			gameObject.layer = LayerMask.NameToLayer("tips");
		}

		// Required for scroll views to work as intended
		Vector3 pos = mTrans.localPosition;
		pos.z = 0f;
		mTrans.localPosition = pos;

		// Disable the spring movements and interpolation comoponents, if any
		TweenPosition tp = GetComponent<TweenPosition>();
		if (tp != null) tp.enabled = false;

		SpringPosition sp = GetComponent<SpringPosition>();
		if (sp != null) sp.enabled = false;

		NGUITools.MarkParentAsChanged(gameObject);
		if (mTable != null) mTable.repositionNow = true;
		if (mGrid != null) mGrid.repositionNow = true;
	}

	protected virtual void OnDragDropMove (Vector2 delta)
	{
		mTrans.localPosition += (Vector3)delta;
	}

	public virtual void OnDragDropRelease (GameObject surface)
	{
		if (!cloneOnDrag)
		{
			mTouchID = int.MinValue;
			if (mButton != null) mButton.isEnabled = true;
			else if (mCollider != null) mCollider.enabled = true;
			else if (mCollider2D != null) mCollider2D.enabled = true;

			// Dropping on anything under a UIDragDropContainer reparents the item there. Otherwise
			// it goes back to the parent it had when lifted, either as a UI widget or with a fixed
			// local offset and a scale of 250.
			UIDragDropContainer container = surface ? NGUITools.FindInParents<UIDragDropContainer>(surface) : null;
			if (container != null)
			{
				mTrans.parent = (container.reparentTarget != null) ? container.reparentTarget : container.transform;
				Vector3 pos = mTrans.localPosition;
				pos.z = 0f;
				mTrans.localPosition = pos;
			}
			else
			{
				bool uiTarget = isUIObj;
				if (uiTarget)
				{
					mTrans.parent = mParent;
					gameObject.layer = LayerMask.NameToLayer("UI");
					mTrans.localScale = Vector3.one;
				}
				else
				{
					mTrans.parent = mParent;
					mParent.GetComponent<CapsuleCollider>().enabled = false;
					mParent.GetComponent<CapsuleCollider>().enabled = true;
					gameObject.layer = LayerMask.NameToLayer("tips");
					mTrans.localPosition = new Vector3(0f, -52.4f, 0f);
					mTrans.localScale = new Vector3(250f, 250f, 250f);
				}
			}
			// Remembers the new parent so the next drag and the reposition calls below use it.
			mParent = mTrans.parent;
			mGrid = NGUITools.FindInParents<UIGrid>(mParent);
			mTable = NGUITools.FindInParents<UITable>(mParent);

			// Re-enable the drag scroll view script
			if (mDragScrollView != null) StartCoroutine(EnableDragScrollView());

			// Notify the widgets that the parent has been changed
			NGUITools.MarkParentAsChanged(gameObject);
			if (mTable != null) mTable.repositionNow = true;
			if (mGrid != null) mGrid.repositionNow = true;
			OnDragDropEnd();
		}
		else
		{
			NGUITools.Destroy(gameObject);
		}
	}

	protected virtual void OnDragDropEnd()
	{
	}


	protected System.Collections.IEnumerator EnableDragScrollView ()
	{
		yield return new WaitForEndOfFrame();
		if (mDragScrollView != null) mDragScrollView.enabled = true;
	}
}
