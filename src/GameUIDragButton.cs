/*
 * Lets a button be pressed and its prop image dragged around the screen, then animates the prop
 * back. Pressing swaps the visible sprites, disables the button's collider and records the prop's
 * start position. Drag updates move the prop to the clamped touch point through the UI camera.
 * Ending a drag runs a coroutine that tweens the prop home and restores sprites and collider.
 * mAllowDrag gates each drag callback, mIsDraging links press, drag and reset, and the two status
 * enums decide which sprite stays visible.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// UI拖拽按钮
/// </summary>
public class GameUIDragButton : MonoBehaviour
{
    public ButtonStaticTypes buttonStaticStatus = ButtonStaticTypes.PropHidden;
    public ButtonMoveTypes buttonMoveStatus = ButtonMoveTypes.UiHidden;
    public UISprite uiButtonAtlas;
    public UISprite propButtonAtlas;
    public GameObject propPoint;

    private string iconSelectedSpriteName;
    private SpaItemPropModel mButtonData;
    private Camera mUICamera;
    public enum ButtonStaticTypes
    {
        PropHidden = 0,
        PropShow,
    }

    //按钮移动状态
    public enum ButtonMoveTypes
    {
        UiHidden = 0,
        UiShow,
    }

    //道具图片缩放系数
    public float propLocalScale = 1.0f;
    public bool pixelSnap = true;        // Whether target will be pixel-snapped

    /// <summary>
    /// Local position of the prop sprite at press time; the reset tween returns the prop here.
    /// </summary>
    private Vector3 mPropOriginPos;

    private bool mAllowDrag = true;
    private bool mDragIsBreaked;
    private bool mIsDraging;

    public bool isCuke;

    public bool isNoseStrip;

    private void Start()
    {
        Init();
    }

    protected virtual void Init()
    {

        if (mUICamera == null)
        {
            // GetComponentInParent also checks this object itself, and a camera assigned through
            // ObjectCamera before Start is kept.
            mUICamera = gameObject.GetComponentInParent<Camera>();
        }

        SwitchUiSprite(false);
    }

    /// <summary>
    /// 按下或松开按钮
    /// </summary>
    public virtual void OnPressItem(GameObject go, bool isPressed)
    {
        if (isPressed)
        {
            SwitchUiSprite(true);

            // The collider stays off through the press or drag, and is re-enabled only by a plain
            // release or by the end of the reset coroutine.
            gameObject.GetComponent<Collider>().enabled = false;

            mPropOriginPos = propButtonAtlas.transform.localPosition;

            // Scale is multiplied here and divided back on a release without a drag; with
            // propLocalScale 1.5, a scale of 1.0 becomes 1.5 and then 1.0 again.
            propButtonAtlas.transform.localScale *= propLocalScale;
        }
        else
        {
            // While a drag is active the release does nothing here, because ResetDragIconPosition
            // restores sprites and collider instead.
            if (!IsDragingItem)
            {
                SwitchUiSprite(false);

                gameObject.GetComponent<Collider>().enabled = true;

                propButtonAtlas.transform.localScale /= propLocalScale;
            }
        }                                           
    }

    // Drag has started
    public virtual void OnDragItemStart(GameObject go)
    {
        if (!mAllowDrag)
        {
            return;
        }

        mIsDraging = true;
        mDragIsBreaked = false;        
    }

    /// <summary>
    /// 拖拽过程
    /// </summary>
    public virtual void OnDragItemUpdate(GameObject go, Vector2 delta)
    {
        if (!mAllowDrag)
        {
            return;
        }

        if (!mIsDraging)
        {
            return;
        }

        // The touch position is clamped to the allowed screen rectangle, turned into a world point
        // by the UI camera and set as the prop's world position.
        Vector3 tMousePosition = UICamera.currentTouch.pos;
        Vector2 tGetTouch = new Vector2(tMousePosition.x, tMousePosition.y);
        Vector3 tFinalPosition = LimitRange(tGetTouch);
        Vector3 tPosition = mUICamera.ScreenToWorldPoint(tFinalPosition);          
        propButtonAtlas.transform.position = tPosition;        
    }

    /// <summary>
    /// 拖拽结束
    /// </summary>
    public virtual void OnDragItemEnd(GameObject go)
    {
        if (!mAllowDrag)
        {
            return;
        }
      
        StartCoroutine(ResetDragIconPosition());
    }

    /// <summary>
    /// 道具数据
    /// </summary>
    public SpaItemPropModel ItemData
    {
        get
        {
            return mButtonData;
        }

        set
        {
            mButtonData = value;
                        
            // Assigning data sets both sprite names, sizes each sprite to its pixel size and
            // returns the sprites to their idle visibility.
            uiButtonAtlas.spriteName = mButtonData.textureUI;
            uiButtonAtlas.MakePixelPerfect();

            propButtonAtlas.spriteName = mButtonData.textureProp;
            propButtonAtlas.MakePixelPerfect();
            SwitchUiSprite(false);
        }
    }
        
    /// <summary>
    /// The object camera.  
    /// </summary>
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

    /// <summary>
    /// 允许拖拽
    /// </summary>
    public bool AllowDragItem
    {
        get
        {
            return mAllowDrag;
        }
        set
        {
            mAllowDrag = value;
        }
    }

    /// <summary>
    /// 正在拖拽
    /// </summary>
    public bool IsDragingItem
    {
        get
        {
            return mIsDraging;
        }
    }

    /// <summary>
    /// 拖拽中断
    /// </summary>
    public bool DragIsBreaked
    {
        get
        {
            return mDragIsBreaked;
        }
        set
        {
            mDragIsBreaked = value;
            // Setting true calls StopDrag, which clears mIsDraging, so later drag updates are
            // ignored until a new drag starts.
            if (mDragIsBreaked)
            {
                StopDrag();
            }
        }
    }

    /// <summary>
    /// 刷新拖拽图标位置
    /// </summary>
    public void UpdateDragIconPosition(Vector3 pLocalPosition)
    {
        uiButtonAtlas.transform.localPosition = pLocalPosition;
    }

    /// <summary>
    /// 重置拖拽图标位置
    /// </summary>
    private IEnumerator ResetDragIconPosition()
    {
        // Waiting for the end of the frame keeps mIsDraging true for any release handled in the
        // same frame, so OnPressItem skips its own restore.
        yield return new WaitForEndOfFrame ();

        mIsDraging = false;
        mDragIsBreaked = false;

        if (isCuke)
        {
            propButtonAtlas.enabled = false;
        }

        iTween.MoveTo(propButtonAtlas.gameObject, iTween.Hash("position", mPropOriginPos, "islocal", true, "time", 0.3f));
        // Waits for the 0.3 second tween to finish before restoring sprites and collider.
        yield return new WaitForSeconds(0.3f);

        // isEnd lets a nose strip button keep its UI icon hidden once the drag is over.
        SwitchUiSprite(false,true);
        gameObject.GetComponent<Collider>().enabled = true;

        propButtonAtlas.MakePixelPerfect();
          
    }

    /// <summary>
    /// 停止拖拽
    /// </summary>
    private void StopDrag()
    {
        if (!mAllowDrag)
        {
            return;
        }

        mIsDraging = false;
        UpdateDragIconPosition(mPropOriginPos);
    }

    /// <summary>
    /// 防止拖拽超过限定范围
    /// </summary>
    private Vector2 LimitRange(Vector2 pCurrentPosition)
    {
        // Keeps the touch within 10% to 80% of the screen width and 5% to 95% of its height; on a
        // 1000x500 screen, (950, 10) becomes (800, 25).
        pCurrentPosition.x = Mathf.Clamp(pCurrentPosition.x, Screen.width * 0.1f, Screen.width * 0.8f);
        pCurrentPosition.y = Mathf.Clamp(pCurrentPosition.y, Screen.height * 0.05f, Screen.height * 0.95f);
        
        return pCurrentPosition;
    }

    /// <summary>
    /// 切换ui按钮图片的状态
    /// </summary>
    private void SwitchUiSprite(bool pStatus,bool isEnd = false)
    {
        if (pStatus)
        {
            // Active state: the prop always shows, and the UI icon hides only when
            // buttonMoveStatus is UiHidden.
            if (buttonMoveStatus == ButtonMoveTypes.UiHidden)
            {
                uiButtonAtlas.enabled = false;
            }
            propButtonAtlas.enabled = true;
        }
        else
        {
            // Idle state: the UI icon shows, and the prop hides only when buttonStaticStatus is
            // PropHidden.
            if (buttonStaticStatus == ButtonStaticTypes.PropHidden)
            {
                propButtonAtlas.enabled = false;
            }
            uiButtonAtlas.enabled = true;
            if (isEnd && isNoseStrip)
            {
                uiButtonAtlas.enabled = false;
            }
        }
    }

}
