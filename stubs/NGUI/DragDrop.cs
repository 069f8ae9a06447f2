// Stand-in for NGUI's drag and drop (UIDragDropItem, UIDragDropRoot): an item dragged by a touch lifts out of its
// parent (under UIDragDropRoot.root if there is one) with its collider or button off, follows the touch, and on
// release goes back under its parent with its collider or button on again. Subclasses change each step through the
// virtual methods.
using UnityEngine;

public class UIDragDropItem : MonoBehaviour
{
    protected Transform mTrans;
    protected Transform mParent;
    protected Collider mCollider;
    protected Collider2D mCollider2D;
    protected UIButton mButton;
    protected UIRoot mRoot;
    protected UIGrid mGrid;
    protected UITable mTable;
    protected UIDragScrollView mDragScrollView;
    protected int mTouchID = int.MinValue;
    private bool mDragging;

    protected virtual void Start()
    {
        mTrans = transform;
        mCollider = GetComponent<Collider>();
        mCollider2D = GetComponent<Collider2D>();
        mButton = GetComponent<UIButton>();
        mDragScrollView = GetComponent<UIDragScrollView>();
    }

    protected virtual void Update()
    {
    }

    /// <summary>A press alone moves nothing; the drag starts with the touch's first move.</summary>
    protected void OnPress(bool pIsPressed)
    {
    }

    protected void OnDragStart()
    {
        if (enabled && !mDragging) {
            StartDragging();
        }
    }

    protected void OnDrag(Vector2 pDelta)
    {
        if (enabled && mDragging) {
            OnDragDropMove(pDelta);
        }
    }

    /// <summary>Puts the item back under its parent with its collider or button on, then ends the drag.</summary>
    protected void OnDragEnd()
    {
        if (!mDragging) {
            return;
        }
        mDragging = false;
        mTouchID = int.MinValue;
        if (mButton != null) {
            mButton.isEnabled = true;
        } else if (mCollider != null) {
            mCollider.enabled = true;
        } else if (mCollider2D != null) {
            mCollider2D.enabled = true;
        }
        if (mDragScrollView != null) {
            mDragScrollView.enabled = true;
        }
        if (mParent != null) {
            mTrans.parent = mParent;
        }
        OnDragDropEnd();
    }

    protected virtual void StartDragging()
    {
        if (!mDragging) {
            mDragging = true;
            OnDragDropStart();
        }
    }

    /// <summary>Turns the item's collider or button off and lifts it under UIDragDropRoot.root.</summary>
    protected virtual void OnDragDropStart()
    {
        if (mDragScrollView != null) {
            mDragScrollView.enabled = false;
        }
        if (mButton != null) {
            mButton.isEnabled = false;
        } else if (mCollider != null) {
            mCollider.enabled = false;
        } else if (mCollider2D != null) {
            mCollider2D.enabled = false;
        }
        mTouchID = UICamera.currentTouchID;
        mParent = mTrans.parent;
        mRoot = NGUITools.FindInParents<UIRoot>(mParent);
        mGrid = NGUITools.FindInParents<UIGrid>(mParent);
        mTable = NGUITools.FindInParents<UITable>(mParent);
        if (UIDragDropRoot.root != null) {
            mTrans.parent = UIDragDropRoot.root;
        }
    }

    /// <summary>Moves the item with the touch: by the world distance the touch moved through the camera that draws
    /// it, or by the delta in local units when no camera draws it.</summary>
    protected virtual void OnDragDropMove(Vector2 pDelta)
    {
        Camera tCamera = NGUITools.FindCameraForLayer(mTrans.gameObject.layer);
        if (tCamera == null) {
            mTrans.localPosition += (Vector3)pDelta;
            return;
        }
        Vector3 tNow = UICamera.currentTouch.pos;
        tNow.z = tCamera.WorldToScreenPoint(mTrans.position).z;
        Vector3 tBefore = tNow - (Vector3)pDelta;
        mTrans.position += tCamera.ScreenToWorldPoint(tNow) - tCamera.ScreenToWorldPoint(tBefore);
    }

    protected virtual void OnDragDropEnd()
    {
    }
}

/// <summary>The transform dragged items are lifted under while they are dragged.</summary>
public class UIDragDropRoot : MonoBehaviour
{
    public static Transform root;

    private void OnEnable()
    {
        root = transform;
    }

    private void OnDisable()
    {
        if (root == transform) {
            root = null;
        }
    }
}
