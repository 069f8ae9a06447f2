/*
 * Spins the object around the world origin and feeds its WeaponTrail with samples at fixed
 * 0.003-second substeps, so the trail stays smooth between frames. Start binds and starts the
 * trail if none is assigned. Update then rotates the object, splits the frame time into substeps
 * using the carried mTempTime, and calls UpdateTrail last.
 */
using UnityEngine;

public class GameObjectTrailController : MonoBehaviour
{
    public WeaponTrail targetWeaponTrail; 
    public float mDeltaTime = 0.033f;
    public float roatateSpeed = 5f;
    void  Start()
    {
        if (targetWeaponTrail == null)
        {
            targetWeaponTrail = transform.GetComponent<WeaponTrail>();
            targetWeaponTrail.SetTime(2.1f, 0.20f, 1f);
            targetWeaponTrail.StartTrail(0.20f, 1f);
        }
        mRecordPos = targetWeaponTrail.transform.position;
    }
    private Vector3 mRecordPos;
    void Update()
    {
        // The angle is in degrees per frame and is not scaled by frame time, so the spin speed
        // follows the frame rate.
        transform.RotateAround(Vector3.zero, Vector3.down, roatateSpeed);
        float movedSqrDistance = Vector3.SqrMagnitude(targetWeaponTrail.transform.position - mRecordPos);
        mRecordPos = targetWeaponTrail.transform.position;
        // Frame time (already scaled by timeScale) is capped at 0.066 s, so one frame adds at most 22
        // substeps.
        mDeltaTime =    Mathf.Clamp(Time.deltaTime, 0f, 0.066f);

        if (mDeltaTime > 0f)
        {
            // With mDeltaTime 0.016 and mTempTime 0, the loop takes six steps (0.003 up to 0.018),
            // and each sample is stamped inside the elapsed frame interval.
            while (mTempTime < mDeltaTime)
            {
                mTempTime += 0.003f;
                if (targetWeaponTrail.timeUse > 0)
                {
                    targetWeaponTrail.Itterate(Time.time - mDeltaTime + mTempTime);
                }
                else
                {
                    targetWeaponTrail.ClearTrail();
                }
            }
            // Keeps the overshoot (0.002 in that example), so the next frame's samples continue
            // the same 0.003 grid.
            mTempTime -= mDeltaTime;
        }

        if (targetWeaponTrail.timeUse > 0)
        {
            targetWeaponTrail.UpdateTrail(Time.time, mDeltaTime);
        }
    }
    private float mTempTime;
}
