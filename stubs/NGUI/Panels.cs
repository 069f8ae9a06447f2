// Stand-in for NGUI's panels and layout (UIPanel, UIRoot, UIGrid, UITable, UIScrollView, UIDragScrollView,
// SpringPanel): nothing is clipped or drawn, but a grid lays out its children, a scroll view and a spring move a
// panel's content while its clip window stays put, and a spring reports when it arrives.
using System.Collections.Generic;
using UnityEngine;

public class UIPanel : MonoBehaviour
{
    /// <summary>The clip window's offset from the panel's origin, in the panel's local units.</summary>
    public Vector2 clipOffset;
    /// <summary>The clip window: centre x, centre y, width, height.</summary>
    public Vector4 baseClipRegion;

    /// <summary>Moves the panel's content by the offset; the clip window stays where it was in the world.</summary>
    internal void MoveRelative(Vector3 pOffset)
    {
        transform.localPosition += pOffset;
        clipOffset -= (Vector2)pOffset;
    }
}

public class UIRoot : MonoBehaviour
{
    /// <summary>The virtual screen height the UI is laid out for.</summary>
    public int manualHeight = 720;
}

public class UIGrid : MonoBehaviour
{
    public enum Sorting
    {
        None,
        Alphabetic
    }

    public float cellWidth = 200f;
    public float cellHeight = 200f;
    /// <summary>Children per row; 0 puts all in one row.</summary>
    public int maxPerLine;
    public Sorting sorting = Sorting.None;
    /// <summary>Set to lay the children out again in the next update.</summary>
    public bool repositionNow;

    private void Start()
    {
        Reposition();
    }

    private void Update()
    {
        if (repositionNow) {
            repositionNow = false;
            Reposition();
        }
    }

    /// <summary>Places the active children in rows from the grid's origin, left to right, then downwards.</summary>
    public void Reposition()
    {
        List<Transform> tChildren = new List<Transform>();
        for (int i = 0; i < transform.childCount; i++) {
            Transform tChild = transform.GetChild(i);
            if (tChild.gameObject.activeSelf) {
                tChildren.Add(tChild);
            }
        }
        if (sorting == Sorting.Alphabetic) {
            tChildren.Sort((a, b) => string.CompareOrdinal(a.name, b.name));
        }
        int tX = 0;
        int tY = 0;
        foreach (Transform tChild in tChildren) {
            tChild.localPosition = new Vector3(cellWidth * tX, -cellHeight * tY, tChild.localPosition.z);
            if (++tX >= maxPerLine && maxPerLine > 0) {
                tX = 0;
                tY++;
            }
        }
    }
}

public class UITable : MonoBehaviour
{
}

public class UIScrollView : MonoBehaviour
{
    /// <summary>Scrolls the panel's content up by the given share of its clip height (down when negative).</summary>
    public void Scroll(float pDelta)
    {
        UIPanel tPanel = GetComponent<UIPanel>();
        if (tPanel != null) {
            tPanel.MoveRelative(new Vector3(0f, pDelta * tPanel.baseClipRegion.w, 0f));
        }
    }
}

public class UIDragScrollView : MonoBehaviour
{
}

/// <summary>Springs a panel to a local position over the frames, then calls onFinished.</summary>
public class SpringPanel : MonoBehaviour
{
    public delegate void OnFinished();

    public Vector3 target;
    public float strength = 10f;
    public OnFinished onFinished;

    public static SpringPanel Begin(GameObject pGo, Vector3 pPos, float pStrength)
    {
        SpringPanel tSpring = pGo.GetComponent<SpringPanel>();
        if (tSpring == null) {
            tSpring = pGo.AddComponent<SpringPanel>();
        }
        tSpring.target = pPos;
        tSpring.strength = pStrength;
        tSpring.enabled = true;
        return tSpring;
    }

    private void Update()
    {
        Vector3 tBefore = transform.localPosition;
        Vector3 tAfter = Vector3.Lerp(tBefore, target, 1f - Mathf.Exp(-strength * Time.unscaledDeltaTime));
        bool tArrived = (tAfter - target).sqrMagnitude < 0.01f;
        if (tArrived) {
            tAfter = target;
        }
        UIPanel tPanel = GetComponent<UIPanel>();
        if (tPanel != null) {
            tPanel.MoveRelative(tAfter - tBefore);
        } else {
            transform.localPosition = tAfter;
        }
        if (tArrived) {
            enabled = false;
            if (onFinished != null) {
                onFinished();
            }
        }
    }
}
