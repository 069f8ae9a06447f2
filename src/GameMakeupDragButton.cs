/*
 * Turns a makeup tool icon into a drag-and-drop item that follows the touch while pressed or
 * dragged and snaps back on release. Start records the drag sprite's rotation, scale, atlas and
 * parent, and a coroutine records its local position two frames later as the return point.
 * Pressing swaps in the pressed atlas, tilts and scales the sprite, and places it at the touch
 * point; releasing restores all of these. Press, drag start, move and end are re-raised as events,
 * all but drag start gated by AllowDrag. The select highlight is hidden on press and shown again
 * after a completed drag.
 */
using UnityEngine;
using System.Collections;
using System;

public class GameMakeupDragButton : UIDragDropItem 
{
	/// <summary>
	/// The select target.
	/// </summary>
	public UISprite selectTarget;
	
	/// <summary>
	/// This target follows the touch while dragging this item.
	/// </summary>
	public UISprite dragTarget;

    /// <summary>
    /// makeup tool make up face activi point
    /// </summary>
    public Transform makeupPoint;

    public UIAtlas pressedAtlas;

	public bool usePressedAtlas = true;
	public float dragScale = 1f;
	public event Action<GameObject> onDragStart;
	public event Action<GameObject> onDragUpdate;
	public event Action<GameObject> onDragEnd;
	public event Action<GameObject, bool> onPress;
	public bool AllowDrag { get; set; }
	
	private Vector3 mOriginRotation;
	private Vector3 mOriginPosition;
	private Vector3 mOriginScale;
	private UIAtlas mOriginAtlas;
	private Camera mUICamera;
	private Transform mResetParentTrans;
	
	private bool mSelected = true;

	protected override void Start() 
	{
		base.Start();
		if(this.dragTarget == null)
		{
			// Falls back to this object's own UISprite when no drag target is assigned.
			this.dragTarget	= base.GetComponent<UISprite>();
		}
		// Pointing mTrans at the drag target makes the drag-drop start code below record and
		// reparent that sprite.
		this.mTrans = this.dragTarget.transform;
		mOriginRotation = dragTarget.transform.localRotation.eulerAngles;
		mOriginScale    = dragTarget.transform.localScale;
		mOriginAtlas = dragTarget.atlas;
        mResetParentTrans = mTrans.parent;

		// mSelected starts true, so this set differs and schedules hiding the select highlight at
		// the end of the first frame.
		Selected = false;

		mUICamera = dragTarget.gameObject.GetComponentInParent<Camera>();
		StartCoroutine(GetOriginPosition());
	}
	
	private IEnumerator GetOriginPosition()
	{
		// The resting local position is read only after two end-of-frame waits; a release before
		// then restores the sprite to the field's default zero vector.
		yield return new WaitForEndOfFrame();
		yield return new WaitForEndOfFrame();
        
		mOriginPosition = dragTarget.transform.localPosition;
		if (!usePressedAtlas)
		{
			// Without the pressed atlas, the drag sprite takes this object's own sprite name
			// instead.
			dragTarget.spriteName = transform.GetComponent<UISprite>().spriteName;
		}
	}

    protected void OnPress(bool isPressed)
	{
		base.OnPress(isPressed);
		// With dragging disallowed, neither the press event nor any visual change happens, though
		// the base handler has already run.
		if (!AllowDrag) return;
		if (onPress != null)
		{
			onPress(gameObject, isPressed);
		}
		
		if (isPressed)
		{
			if (usePressedAtlas)
			{
				dragTarget.atlas = pressedAtlas;
				dragTarget.MakePixelPerfect();
			}
			selectTarget.gameObject.SetActive(false);
			mSelected = false;
			dragTarget.transform.localRotation = Quaternion.Euler(new Vector3(0, 0, 45));
			// The scale is multiplied while held: a dragScale of 1.5 on an original scale of 1
			// gives 1.5 until release.
			dragTarget.transform.localScale	   = mOriginScale * dragScale;
			Vector3 tClickPos = UICamera.currentTouch.pos;
            // Converts the touch's screen position through the UI camera, then moves the sprite 50
            // local units along its own tilted Y axis, offsetting it from the touch point.
            dragTarget.transform.position = mUICamera.ScreenToWorldPoint(tClickPos);
            dragTarget.transform.position = dragTarget.transform.TransformPoint(0, 50, 0);

		}
		else
		{
			if (usePressedAtlas)
			{
				dragTarget.atlas = mOriginAtlas;
				dragTarget.MakePixelPerfect();
			}
			dragTarget.transform.localRotation = Quaternion.Euler(mOriginRotation);
			dragTarget.transform.localScale	   = mOriginScale;
			dragTarget.transform.localPosition = mOriginPosition;
		}
	}

	protected override void Update()
	{
		base.Update();
	}
	
	protected override void StartDragging ()
	{
		// Unlike the other events, drag start is raised even when AllowDrag is false, before the
		// base drag begins.
		if (onDragStart != null)
		{
			onDragStart(gameObject);
		}

		if (!AllowDrag) return;
		base.StartDragging();



	}
	
	protected override void OnDragDropStart()
	{
		// Turns off the button or, failing that, the 3D or 2D collider, records the touch and
		// enclosing containers, and reparents to the drag-drop root when one exists.
		if (mDragScrollView != null) mDragScrollView.enabled = false;

		if (mButton != null)
		{
			mButton.isEnabled = false;
		}
		else if (mCollider != null)
		{
			mCollider.enabled = false;
		}
		else if (mCollider2D != null)
		{
			mCollider2D.enabled = false;
		}
		mTouchID = UICamera.currentTouchID;
		mParent = mTrans.parent;
		mRoot = NGUITools.FindInParents<UIRoot>(mParent);
		mGrid = NGUITools.FindInParents<UIGrid>(mParent);
		mTable = NGUITools.FindInParents<UITable>(mParent);

		if (UIDragDropRoot.root != null) mTrans.parent = UIDragDropRoot.root;

		mTrans.gameObject.SetActive(false);
		mTrans.gameObject.SetActive(true);
	}
	
	protected override void OnDragDropMove(Vector2 delta)
	{
		// The sprite follows the touch on every move, even with AllowDrag false; only the update
		// event is gated.
		Vector3 tClickPos = UICamera.currentTouch.pos;
        dragTarget.transform.position = mUICamera.ScreenToWorldPoint(tClickPos);
        dragTarget.transform.position = dragTarget.transform.TransformPoint(0, 50, 0);


		if (!AllowDrag) return;
		if (onDragUpdate != null)
		{
			onDragUpdate(gameObject);
		}
	}
	
	protected override void OnDragDropEnd()
    {
        base.OnDragDropEnd();

		if (!AllowDrag) return;

		
		if (onDragEnd != null)
		{
			onDragEnd(gameObject);
		}

		// Only a drag ending with AllowDrag true shows the select highlight again.
		Selected = true;
	}
	
	public bool Selected
	{
		set
		{
			// Equal values are ignored, so repeated sets queue no extra coroutines.
			if (mSelected == value) return;
			mSelected = value;
			StartCoroutine(UpdateActiveState());
		}
	}
	
	private IEnumerator UpdateActiveState()
	{
		// The highlight change waits until the end of the frame, after that frame's press
		// handling.
		yield return new WaitForEndOfFrame();
		selectTarget.gameObject.SetActive(mSelected);
	}
}
