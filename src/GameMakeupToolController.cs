/*
 * A makeup tool dragged through NGUI's UIDragDropItem: while pressed or dragged it follows the
 * touch, shifted by TargetButtonRecord's offset and angle, and on release it returns to a fixed
 * rest pose. Press and drag phases are also raised as events. The targetShieldTrans collider is on
 * only between OnDragDropStart and OnDragDropEnd.
 */
using UnityEngine;

public class GameMakeupToolController : UIDragDropItem
{	
	public event System.Action<GameMakeupToolController> onDragStart;
	public event System.Action<GameMakeupToolController> onDragUpdate;
	public event System.Action<GameMakeupToolController> onDragEnd; 
	public event System.Action<GameMakeupToolController, bool> onPress;
	
	
	private UISprite selfUISprite;
	public Transform targetShieldTrans;
	
	private Camera mUICamera;
	
    public MakeupStepType targetMakeupStepType{get;set;}
	
	public UISprite SelfUISprite{
		get
		{
			return selfUISprite;
		}
	}
	
	public GameUIButtonRecordScript TargetButtonRecord{get;set;}
	
	// Use this for initialization
	protected override void Start ()
	{
		// Replaces base Start without calling it, setting mTrans, mCollider and mRoot itself.
		mTrans = transform;
		mCollider = GetComponent<Collider>();
		mRoot = NGUITools.FindInParents<UIRoot>(mParent);
		
		
		selfUISprite = GetComponent<UISprite>();
		
		mUICamera = GetComponentInParent<Camera>();
		
		
		BoxCollider shieldCollider = targetShieldTrans.GetComponent<BoxCollider>();
		shieldCollider.size = new Vector3(180, 250, 0);
	}
	
	
	protected void OnPress(bool isPressed)
	{
		if(isPressed)
		{
			// TargetButtonRecord must be set before the first press; its angle is used here and
			// its offset in SetTransPosition.
			mTrans.localEulerAngles = TargetButtonRecord.targetLocalEulr;
			SetTransPosition();
		}
		else
		{
			mTrans.localPosition = new Vector3(-480, 130, 0);
			mTrans.localEulerAngles = Vector3.zero;
		}
		
		if(onPress != null)
		{
			onPress(this, isPressed);
		}		
	}
	
	protected override void StartDragging()
	{
		if(onDragStart != null)
		{
			onDragStart(this);
		}
		
		base.StartDragging();
	}
	
	protected override void OnDragDropStart()
	{
		targetShieldTrans.GetComponent<Collider>().enabled = true;
		base.OnDragDropStart();
	}
	
	protected override void OnDragDropMove(Vector2 delta)
	{
		SetTransPosition();

		if(onDragUpdate != null)
		{
			onDragUpdate(this);
		}
	}
	
	protected override void OnDragDropEnd()
	{
		mCollider.enabled = true;
		targetShieldTrans.GetComponent<Collider>().enabled = false;
		base.OnDragDropEnd();
		
		if(onDragEnd != null)
		{
			onDragEnd(this);
		}
	}
	
	private void SetTransPosition()
	{
		Vector3 worldPosition = mUICamera.ScreenToWorldPoint((Vector3)UICamera.currentTouch.pos);
		
		mTrans.position = worldPosition;
		// TransformPoint applies targetOffSetPos in the tool's own rotated and scaled space, so
		// the offset turns with the angle set on press.
		mTrans.position = mTrans.TransformPoint(TargetButtonRecord.targetOffSetPos);
	}

	public void ResetSelfStatus()
	{
		gameObject.transform.localPosition = Vector3.up * 130;
        selfUISprite.atlas = null;
	}
}
