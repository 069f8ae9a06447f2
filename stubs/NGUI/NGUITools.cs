// Stand-in for NGUI's helpers (NGUITools, NGUIMath, NGUIDebug): the camera that draws a layer, component lookups
// up the hierarchy, UI sounds at the UI volume, and the bounds of a widget tree.
using UnityEngine;

public static class NGUITools
{
    /// <summary>The volume of UI sounds; 0 silences them.</summary>
    public static float soundVolume = 1f;

    /// <summary>The camera that draws the layer: a UI camera first, then any enabled camera, or null.</summary>
    public static Camera FindCameraForLayer(int pLayer)
    {
        int tMask = 1 << pLayer;
        Camera tFound = null;
        foreach (Camera tCamera in Camera.allCameras) {
            if ((tCamera.cullingMask & tMask) != 0) {
                if (tCamera.GetComponent<UICamera>() != null) {
                    return tCamera;
                }
                if (tFound == null) {
                    tFound = tCamera;
                }
            }
        }
        return tFound;
    }

    public static T FindInParents<T>(GameObject pGo) where T : Component
    {
        return pGo == null ? null : FindInParents<T>(pGo.transform);
    }

    /// <summary>The component on the transform's object or its nearest ancestor that has one.</summary>
    public static T FindInParents<T>(Transform pTrans) where T : Component
    {
        for (Transform tTrans = pTrans; tTrans != null; tTrans = tTrans.parent) {
            T tComponent = tTrans.GetComponent<T>();
            if (tComponent != null) {
                return tComponent;
            }
        }
        return null;
    }

    /// <summary>Plays the clip once at the UI volume from the scene's listener (or main camera); null when silent.</summary>
    public static AudioSource PlaySound(AudioClip pClip, float pVolume = 1f)
    {
        float tVolume = pVolume * soundVolume;
        if (pClip == null || tVolume < 0.01f) {
            return null;
        }
        Component tHost = Object.FindObjectOfType<AudioListener>();
        if (tHost == null) {
            tHost = Camera.main;
        }
        if (tHost == null) {
            return null;
        }
        AudioSource tSource = tHost.GetComponent<AudioSource>();
        if (tSource == null) {
            tSource = tHost.gameObject.AddComponent<AudioSource>();
        }
        tSource.PlayOneShot(pClip, tVolume);
        return tSource;
    }
}

public static class NGUIMath
{
    /// <summary>World bounds of the active widgets under the transform, from their sizes and world corners; an empty
    /// box at the transform when it has none.</summary>
    public static Bounds CalculateAbsoluteWidgetBounds(Transform pTrans)
    {
        Bounds tBounds = new Bounds(pTrans.position, Vector3.zero);
        bool tFirst = true;
        foreach (UIWidget tWidget in pTrans.GetComponentsInChildren<UIWidget>()) {
            if (!tWidget.enabled) {
                continue;
            }
            foreach (Vector3 tCorner in tWidget.WorldCorners()) {
                if (tFirst) {
                    tBounds = new Bounds(tCorner, Vector3.zero);
                    tFirst = false;
                } else {
                    tBounds.Encapsulate(tCorner);
                }
            }
        }
        return tBounds;
    }
}

public static class NGUIDebug
{
    public static void Log(params object[] pObjects)
    {
        Debug.Log(string.Join(", ", pObjects));
    }
}
