/*
 * Shows a chosen subset of gesture icons in a row and slides them into place. Gesture types are
 * paired with icon transforms by array index on first use. Each time the shown set changes, the
 * active icons are laid out left to right from the local origin, and each one is moved by its own
 * one-second coroutine.
 */
using System.Collections;
using System.Collections.Generic;
using TallenorCommon.SceneManagement;
using UnityEngine;

public class GameGesturePanel : MonoBehaviour
{
    public TallenorGestureType[] gestureTypes;

    public Transform[] gestureIconTranses;

    public float gestureIconSpacing = 110.0f;

    private Dictionary<TallenorGestureType, Transform> mGestureIconMaps;

    /// <summary>
    /// Hides every icon first, so only the types passed in stay visible; a null or empty array
    /// leaves all icons hidden and skips the relayout.
    /// </summary>
    public void ResetShowedGestureTypes(TallenorGestureType[] pGestureTypes)
    {
        foreach (Transform pTrans in gestureIconTranses)
        {
            pTrans.gameObject.SetActive(false);
        }

        if (pGestureTypes == null || pGestureTypes.Length <= 0)
        {
            return;
        }

        foreach (TallenorGestureType pGestureType in pGestureTypes)
        {
            if (GestureIconMaps.ContainsKey(pGestureType))
            {
                GestureIconMaps[pGestureType].gameObject.SetActive(true);
            }
        }

        ResetGestureIconPositions();
    }

    public void HideGestureIcon(TallenorGestureType pGestureType)
    {
        if (!GestureIconMaps.ContainsKey(pGestureType))
        {
            return;
        }

        // An icon that is unmapped or already hidden returns early, so the row is not laid out
        // again.
        if (!GestureIconMaps[pGestureType].gameObject.activeInHierarchy)
        {
            return;
        }

        GestureIconMaps[pGestureType].gameObject.SetActive(false);

        ResetGestureIconPositions();
    }

    private Dictionary<TallenorGestureType, Transform> GestureIconMaps
    {
        get
        {
            if (mGestureIconMaps == null)
            {
                // Only the shorter array's length is paired, e.g. 4 types and 3 icons give 3
                // pairs; a repeated type makes Dictionary.Add throw.
                int tPairCount = (gestureTypes.Length <= gestureIconTranses.Length) ? gestureTypes.Length : gestureIconTranses.Length;
                mGestureIconMaps = new Dictionary<TallenorGestureType, Transform>(tPairCount);
                for (int i = 0; i < tPairCount; i++)
                {
                    mGestureIconMaps.Add(gestureTypes[i], gestureIconTranses[i]);
                }
            }

            return mGestureIconMaps;
        }
    }

    private void ResetGestureIconPositions()
    {
        Vector3 pCurIconPos = Vector3.zero;
        // Active icons take slots in array order, e.g. with icons 0 and 2 active they go to x = 0
        // and x = 110 at the default spacing.
        foreach (Transform trans in gestureIconTranses)
        {
            if (!trans.gameObject.activeInHierarchy)
            {
                continue;
            }

            StartCoroutine(MoveGestureIcon(trans, pCurIconPos));
            pCurIconPos.x += gestureIconSpacing;
        }
    }

    private IEnumerator MoveGestureIcon(Transform pGestureIconTrans, Vector3 pPos)
    {
        float duration = 1.0f;
        float time = 0.0f;

        // The lerp factor grows with elapsed time, so the move ends within about a second; the
        // final line snaps the icon exactly onto the target.
        while (time < duration && pGestureIconTrans.localPosition != pPos)
        {
            yield return new WaitForEndOfFrame();
            time += Time.deltaTime;
            pGestureIconTrans.localPosition = Vector3.Lerp(pGestureIconTrans.localPosition, pPos, time / duration);
        }

        pGestureIconTrans.localPosition = pPos;
    }
}
