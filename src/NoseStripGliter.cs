/*
 * Blinks the sprite once the object has been left in place. StripGliter samples the position every
 * 0.5 s until six samples in total match the previous one, and plays a one-off sound if music is
 * on. It then toggles visibility until the object moves, ending visible.
 */
using UnityEngine;
using System.Collections;

public class NoseStripGliter : MonoBehaviour
{
	private UISprite mUISprite;
	private float noStopTime = 0;
	private Vector3 mLastePos;
	private int mStopCount = 0;
	
	private bool mShouldGliter = true;
	

	// Use this for initialization
	void Start ()
	{
		mUISprite = transform.GetComponent<UISprite>();
		if(mUISprite != null)
		{
			StartCoroutine(StripGliter ());
		}
		// This is set after StartCoroutine, whose first check already ran against Vector3.zero, so
		// away from the origin the first sample counts as a move.
		mLastePos = transform.position; 
	}
	
	// Update is called once per frame
	void Update ()
	{
		
	}
	
	IEnumerator StripGliter()
	{
		while(mStopCount < 6)
		{
			if(transform.position == mLastePos)
			{
				mStopCount++;
			}
			else
			{
				mLastePos = transform.position;
			}
			
			yield return new WaitForSeconds(0.5f);
		}
		
		
		if (TallenorCommon.GlobalCommon.TallenorGlobalDefs.Settings_MusicIsOn) {
			
			AudioSource tAS = transform.GetComponent<AudioSource> ();
			if (tAS != null) {
				AudioClip tAC = tAS.clip;
				tAS.clip = Resources.Load ("1.01") as AudioClip;
				transform.GetComponent<AudioSource> ().Play ();
				while (transform.GetComponent<AudioSource> ().isPlaying) {
					yield return new WaitForEndOfFrame ();
				}
				tAS.clip = tAC;
			}
		}
		
		while(mShouldGliter)
		{
			mUISprite.enabled = !mUISprite.enabled;
			
			if(mLastePos != transform.position)
			{
				mUISprite.enabled = true;
				mShouldGliter = false;
			}
			
			if(mUISprite.enabled)
			{
				yield return new WaitForSeconds(0.8f);
			}
			else
			{
				yield return new WaitForSeconds(0.5f);
			}
		}
	}
}
