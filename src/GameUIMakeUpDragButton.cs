/*
 * Provides press and drag handlers that move a prop icon with the touch; the class receives no
 * input itself. Init records the icon's original local position, scale and rotation and finds the
 * UI camera above it. OnPressItem puts the icon at its target scale and rotation under the touch
 * and restores it on release. OnDragItemUpdate keeps it under the touch within a screen range, and
 * OnDragItemEnd eases it back to its origin, then fires onDragEndFinished once. Setting
 * DragIsBreaked to true stops the drag and returns the icon at once.
 */
using UnityEngine;
using System.Collections;
/// <summary>
/// 各部位物品可拖拽按钮绑定 (上调阶段概念)，此类为逻辑控制类，不做UI绑定
/// </summary>
public class GameUIMakeUpDragButton : MonoBehaviour 
{	
	/// <summary>
	///  按钮选中适配器
	/// </summary>
	public UISprite propIcon;
	

	
	/// <summary>
	/// 按钮所代表 施加点 指示
	/// </summary>
	public GameObject pointObj;
	public Vector3 mOriginPos;
    // 缩放时效果
    public Vector3 mOriginLocalScale;
	public Vector3 targetLocalScale;
    // 单物品拖动时旋转效果
    public Vector3 mOriginLocalRotation;
	public Vector3 targetLocalRotation;
	private SpaItemPropModel mButtonData;
	private Camera mUICamera;
    private Vector3 mIconOriginPosition;
    private bool mIsDraging;
    private bool mDragIsBreaked;
    /// <summary>
    /// The delegate void.
    /// </summary>
    public delegate void VoidDelegate();
	public VoidDelegate onDragEndFinished;
    public enum PropPressStatus:int
    {
        None,
        /// <summary>
        /// 隐藏
        /// </summary>
        Hidden,
    }
	public PropPressStatus PropStatus;
	Vector2 mDragPositionOffset;
	public Vector3 vecOffset;
	private bool mAllowDrag = true;
	
	void Start () 
	{
        Init();
	}
	
	void Update()
	{

	}
	
	protected  virtual void Init()
	{
		if(mUICamera == null)
		{
			// Searches this object and its parents only if ObjectCamera has not already set a
			// camera.
			mUICamera		= gameObject.GetComponentInParent<Camera>();
        }
		if(propIcon != null)
		{
            mOriginLocalRotation = propIcon.transform.localEulerAngles;
            mOriginLocalScale = propIcon.transform.localScale;
            mOriginPos = propIcon.transform.localPosition;
            // A Hidden status hides the icon from the start; this class never reactivates it.
            if (PropStatus == PropPressStatus.Hidden)
            {
                propIcon.gameObject.SetActive(false);
            }

		}

	}
	
	public virtual void OnPressItem(GameObject go, bool isPressed)
	{
		if (isPressed)
        {
            // The offset is reset on each press and added to the touch during drag updates; within
            // this class it stays zero.
            mDragPositionOffset = Vector2.zero;
            propIcon.transform.localScale = targetLocalScale;
            propIcon.transform.localEulerAngles	= targetLocalRotation;
            // Uses a world position, so the icon jumps under the touch regardless of its original
            // local position until release.
            propIcon.transform.position = mUICamera.ScreenToWorldPoint(UICamera.currentTouch.pos);
        }
		else
		{
            propIcon.transform.localScale = mOriginLocalScale;
            propIcon.transform.localEulerAngles = mOriginLocalRotation;
			propIcon.transform.localPosition = mOriginPos;
		}
	}
	

	public virtual void OnDragItemStart(GameObject go)
	{
		// When dragging is disallowed the drag never starts, so updates also do nothing.
		if (!mAllowDrag) return;
		mIsDraging = true;
        mDragIsBreaked = false;
	}
	
	public virtual void OnDragItemUpdate(GameObject go, Vector2 delta)
	{
		if (!mAllowDrag) return;
        // Updates arriving before OnDragItemStart or after a stop are ignored.
        if (!mIsDraging) return;		
        Vector3 tCurrent = UICamera.currentTouch.pos;
        Vector2 tCurrentUpdate = new Vector2(tCurrent.x, tCurrent.y);
        // Clamps the touch before converting it: on a 1000x800 screen, a touch at (950, 790)
        // becomes (800, 760).
        Vector2 tLimit = LimitRange(tCurrentUpdate);
        Vector3 tPosition = mUICamera.ScreenToWorldPoint(mDragPositionOffset + tLimit);
        propIcon.transform.position = tPosition;
	}
	
	/// <summary>
	/// 拖拽结束
	/// </summary>
	public virtual void OnDragItemEnd(GameObject go)
    {
        if (!mAllowDrag) return;
        // The return is deferred to a coroutine, so mIsDraging stays true until the coroutine's
        // first end-of-frame.
        StartCoroutine(ResetDragIconPosition(go));
    }
	
	protected virtual void InitTarget()
	{

		UISprite[] tAllSprites = gameObject.GetComponentsInChildren<UISprite>();
	}
	
	/// <summary>
	/// The dragged icon, propIcon.
	/// </summary>
	public UISprite IconSprite
	{
		get
		{
			return propIcon;
		}
	}
	
	public UIAtlas ItemUiAtlas 
	{
		get
		{
			return IconSprite.atlas;
		}
		set
		{
			if (this.IconSprite != null && this.IconSprite.atlas != value)
			{
				this.IconSprite.atlas = value;
			}

		}
	}


	
	public SpaItemPropModel ItemData
	{
		get
		{
			return mButtonData;
		}
		set
		{
			mButtonData = value;
		}
	}
	
	public Camera ObjectCamera
	{
		get
		{
			return mUICamera;
		}
		set
		{
			mUICamera = value;
		}
	}
	
	public bool AllowDragItem
	{
		get
		{
			return this.mAllowDrag;
		}
		set
		{
			this.mAllowDrag = value;
		}
	}
	
	public bool IsDragingItem
	{
		get
		{
			return this.mIsDraging;
		}
	}
    
    public bool DragIsBreaked
	{
		get
		{
			return this.mDragIsBreaked;
		}
		set
		{
			this.mDragIsBreaked	= value;
			// Setting false only stores the flag. Setting true stops the drag at once, except when
			// dragging is disallowed: then the flag is stored and the icon does not move.
			if (this.mDragIsBreaked)
			{
				StopDrag();
			}
		}
	}
	
	public void UpdateDragIconPosition(Vector3 pLocalPosition)
	{
		IconSprite.transform.localPosition = pLocalPosition;
	}
	
    /// <summary>
    /// 拖拽结束后回弹到原位置
    /// </summary>
    private IEnumerator ResetDragIconPosition(GameObject pGo)
	{
		yield return new WaitForEndOfFrame();
        mIsDraging  = false;
        mDragIsBreaked = false;
        // iTween eases the icon to its origin over 0.1 seconds; the assignment after the same wait
        // makes it end exactly at the origin.
        iTween.MoveTo(propIcon.gameObject, iTween.Hash("position", mOriginPos, "islocal", true, "time", 0.1f));
        yield return new WaitForSeconds(0.1f);
        propIcon.transform.localPosition = mOriginPos;
		if (onDragEndFinished != null)
		{
			onDragEndFinished();
		}
		// The callback is cleared after it fires, so each one runs for a single drag end and must
		// be set again.
		onDragEndFinished = null;
	}
	
	private void StopDrag()
	{
		if (!mAllowDrag) return;
		mIsDraging	= false;
		UpdateDragIconPosition(mOriginPos);
	}
	
	private Vector2 LimitRange(Vector2 pCurrentPosition)
	{
		// The touch is kept within the left 80% of the screen's width and the bottom 95% of its
		// height.
		pCurrentPosition.x = Mathf.Clamp(pCurrentPosition.x, Screen.width * 0.0f,  Screen.width * 0.8f);
		pCurrentPosition.y = Mathf.Clamp(pCurrentPosition.y, Screen.height * 0.0f, Screen.height * 0.95f);
		return pCurrentPosition;
	}
}
