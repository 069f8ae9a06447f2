// Stand-in for NGUI's input (UICamera, UIEventListener). There is no touch screen here: the stand-in-only calls
// UICamera.Press, UICamera.Click and UICamera.Drag touch an object as a finger would, setting currentTouch and
// sending the NGUI messages (OnPress, OnDragStart, OnDrag, OnDragEnd, OnClick) to it with SendMessage; a
// UIEventListener on the object turns those messages into its delegates.
using UnityEngine;

public class UICamera : MonoBehaviour
{
    public class MouseOrTouch
    {
        /// <summary>Screen position of the touch, in pixels.</summary>
        public Vector2 pos;
        /// <summary>Movement of the touch since the last message, in pixels.</summary>
        public Vector2 delta;
    }

    /// <summary>The touch being handled (the last one once handlers have run).</summary>
    public static MouseOrTouch currentTouch = new MouseOrTouch();
    public static int currentTouchID = -1;

    public bool allowMultiTouch = true;

    private static GameObject sPressed;
    private static bool sDragged;

    /// <summary>Stand-in only: puts a finger down on (true) or lifts it from (false) the object, at the object's
    /// screen position through the camera that draws its layer. Lifting sends OnDragEnd if the finger dragged, then
    /// OnPress(false), then OnClick if it did not.</summary>
    public static void Press(GameObject pTarget, bool pPressed)
    {
        currentTouchID = 0;
        currentTouch.delta = Vector2.zero;
        if (pPressed) {
            sPressed = pTarget;
            sDragged = false;
            Camera tCamera = NGUITools.FindCameraForLayer(pTarget.layer);
            if (tCamera != null) {
                MoveTouch(tCamera.WorldToScreenPoint(pTarget.transform.position));
            }
            Notify(pTarget, "OnPress", true);
            return;
        }
        bool tWasPressed = sPressed == pTarget;
        bool tDragged = sDragged;
        sPressed = null;
        sDragged = false;
        if (tWasPressed && tDragged) {
            Notify(pTarget, "OnDragEnd", null);
        }
        Notify(pTarget, "OnPress", false);
        if (tWasPressed && !tDragged) {
            Notify(pTarget, "OnClick", null);
        }
    }

    /// <summary>Stand-in only: presses and lifts the finger on the object.</summary>
    public static void Click(GameObject pTarget)
    {
        Press(pTarget, true);
        Press(pTarget, false);
    }

    /// <summary>Stand-in only: moves the finger on the object by the delta in pixels, pressing it first if it is not
    /// pressed; the first move sends OnDragStart, each move OnDrag(delta). Press(target, false) ends the drag.</summary>
    public static void Drag(GameObject pTarget, Vector2 pDelta)
    {
        if (sPressed != pTarget) {
            Press(pTarget, true);
        }
        currentTouchID = 0;
        MoveTouch(currentTouch.pos + pDelta);
        currentTouch.delta = pDelta;
        if (!sDragged) {
            sDragged = true;
            Notify(pTarget, "OnDragStart", null);
        }
        Notify(pTarget, "OnDrag", pDelta);
    }

    private static void MoveTouch(Vector2 pPos)
    {
        currentTouch.pos = pPos;
        Input.mousePosition = new Vector3(pPos.x, pPos.y, 0f);
    }

    private static void Notify(GameObject pTarget, string pMessage, object pValue)
    {
        if (pTarget != null) {
            pTarget.SendMessage(pMessage, pValue, SendMessageOptions.DontRequireReceiver);
        }
    }
}

/// <summary>Turns the NGUI messages its object receives into delegate calls.</summary>
public class UIEventListener : MonoBehaviour
{
    public delegate void VoidDelegate(GameObject go);
    public delegate void BoolDelegate(GameObject go, bool state);
    public delegate void VectorDelegate(GameObject go, Vector2 delta);

    public VoidDelegate onClick;
    public BoolDelegate onPress;
    public VoidDelegate onDragStart;
    public VectorDelegate onDrag;
    public VoidDelegate onDragEnd;

    /// <summary>The object's listener, added if it has none.</summary>
    public static UIEventListener Get(GameObject pGo)
    {
        UIEventListener tListener = pGo.GetComponent<UIEventListener>();
        if (tListener == null) {
            tListener = pGo.AddComponent<UIEventListener>();
        }
        return tListener;
    }

    private void OnClick()
    {
        if (onClick != null) {
            onClick(gameObject);
        }
    }

    private void OnPress(bool pPressed)
    {
        if (onPress != null) {
            onPress(gameObject, pPressed);
        }
    }

    private void OnDragStart()
    {
        if (onDragStart != null) {
            onDragStart(gameObject);
        }
    }

    private void OnDrag(Vector2 pDelta)
    {
        if (onDrag != null) {
            onDrag(gameObject, pDelta);
        }
    }

    private void OnDragEnd()
    {
        if (onDragEnd != null) {
            onDragEnd(gameObject);
        }
    }
}
