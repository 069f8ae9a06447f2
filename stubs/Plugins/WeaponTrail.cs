// Stand-in for the weapon trail script (an asset-store trail renderer, not here): it keeps how long the trail lasts
// (timeUse, eased towards the length asked for); no trail is built or drawn.
using UnityEngine;

public class WeaponTrail : MonoBehaviour
{
    /// <summary>How many seconds the trail lasts now; 0 means no trail.</summary>
    public float timeUse;
    public float timeTarget;
    public float tweenSpeed = 1f;

    public void SetTime(float pTrailTime, float pTimeToTweenTo, float pTweenSpeed)
    {
        timeUse = pTrailTime;
        timeTarget = pTimeToTweenTo;
        tweenSpeed = pTweenSpeed;
    }

    public void StartTrail(float pTimeToTweenTo, float pFadeInTime)
    {
        timeTarget = pTimeToTweenTo;
        if (pFadeInTime > 0f) {
            tweenSpeed = 1f / pFadeInTime;
        }
    }

    public void Itterate(float pTime)
    {
    }

    /// <summary>Eases timeUse towards its target.</summary>
    public void UpdateTrail(float pCurrentTime, float pDeltaTime)
    {
        timeUse = Mathf.Lerp(timeUse, timeTarget, pDeltaTime * tweenSpeed);
    }

    public void ClearTrail()
    {
    }
}
