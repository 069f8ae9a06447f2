/*
 * Moves a root transform by an offset in viewport units, measured from where the root sat when it
 * was assigned, so content can shift aside and come back. Update acts only when evadedOffset
 * changes. It adds the offset to the origin's viewport point and converts that back to world space
 * at the origin's depth.
 */
using TallenorCommon.GlobalCommon;
using UnityEngine;

[AddComponentMenu("Game/Common/Scene Content Auto-Evade")]
public class GameSceneContentAutoEvade : MonoBehaviour
{
	public Transform evadedRootTrans;
	/// <summary>
	/// An axis that is not enabled keeps the root's current world coordinate and ignores the
	/// offset.
	/// </summary>
	public bool evadedHorizontally;
	public bool evadedVertically;
	
	Vector3 mEvadedRootOriginPos;
	Vector3 mEvadedRootOriginViewportPoint;
	Camera mEvadedRootInCamera;
	
	public Vector2 evadedOffset = Vector2.zero;
	Vector2 mLastOffset = Vector2.zero;

	// Use this for initialization
	void Start () {
		if (evadedRootTrans == null)
		{
			EvadedRootTrans = transform;
		}
		else if (mEvadedRootInCamera == null)
		{
			// A root assigned in the inspector is recorded here, as the setter would.
			EvadedRootTrans = evadedRootTrans;
		}
	}

	public Transform EvadedRootTrans
	{
		set
		{
			evadedRootTrans = value;
			if (evadedRootTrans != null)
			{
				mEvadedRootOriginPos = evadedRootTrans.position;
				// The camera that renders the root's layer; the origin's viewport point is taken
				// through it once, at assignment.
				mEvadedRootInCamera = NGUITools.FindCameraForLayer(evadedRootTrans.gameObject.layer);
				mEvadedRootOriginViewportPoint = mEvadedRootInCamera.WorldToViewportPoint(mEvadedRootOriginPos);
			}
		}
	}

	void Update()
	{
		if (evadedRootTrans == null)
		{
			return;
		}
		
		if (evadedOffset == mLastOffset)
		{
			return;
		}
		
		// For example, an origin at viewport (0.5, 0.5) with offset (0.1, 0) maps to (0.6, 0.5).
		Vector3 evadedRootNewViewportPoint = mEvadedRootOriginViewportPoint + (Vector3)evadedOffset;
		Vector3 evadedRootNewPos = TallenorGlobalDefs.GetWorldPosFromViewport(mEvadedRootInCamera, evadedRootNewViewportPoint, mEvadedRootOriginPos.z);
		
		if (evadedHorizontally)
		{
			// A zero offset restores the exact stored coordinate, so it does not depend on the
			// viewport conversion returning to the origin.
			if (evadedOffset.x == 0f)
			{
				evadedRootNewPos.x = mEvadedRootOriginPos.x;
			}
		} else
		{
			evadedRootNewPos.x = evadedRootTrans.position.x;
		}
		
		if (evadedVertically)
		{
			if (evadedOffset.y == 0f)
			{
				evadedRootNewPos.y = mEvadedRootOriginPos.y;
			}
		} else
		{
			evadedRootNewPos.y = evadedRootTrans.position.y;
		}
		
		evadedRootTrans.position = evadedRootNewPos;
		
		mLastOffset = evadedOffset;
	}
}
