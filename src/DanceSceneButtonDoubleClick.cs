/*
 * A paired dance prompt: init looks up two button children and a flash strip, setButtonPosition
 * places both buttons and stretches the flash between them, and each button is graded on its own
 * press by the x scale of its ClickEffects child. Each button has an in-progress flag, set when
 * its press is accepted, and a done flag, set once its one-second score effect ends. The pair
 * destroys itself when both done flags are set. onButtonShowEnd reports 0 for each button not yet
 * engaged and destroys the pair a second later; if both are engaged, it only sets
 * mDanceEffectOver.
 */
using UnityEngine;
using System.Collections;

public class DanceSceneButtonDoubleClick : DanceSceneButton
{
	private GameObject mDanceButton1;
	private GameObject mDanceButton2;
	/// <summary>
	/// This is the button being scored. showClickEffects reads it to pick index 0 or 1 of the score
	/// arrays and to choose which flags to update after its wait.
	/// </summary>
	private GameObject mCurClickButton;
	private GameObject mFlash;
	private float mFlashWidth;
	
	private bool mDanceButton1Pressed = false;
	private bool mDanceButton2Pressed = false;
	
	private GameObject mBtnScoreObj;
	
	/// <summary>
	/// In-progress flags: set when a press is accepted or when onButtonShowEnd marks the button
	/// missed.
	/// </summary>
	private bool isButton1Clicked = false;
	private bool isButton2Clicked = false;
	/// <summary>
	/// Done flags: set after a score effect finishes; once both are true the pair is destroyed.
	/// </summary>
	private bool button1Clicked = false;
	private bool button2Clicked = false;
	
	bool mDanceEffectOver = false;
	
	/// <summary>
	/// Each score array is indexed 0 for button 1 and 1 for button 2, so each needs at least two
	/// entries.
	/// </summary>
	public GameObject[] mScorePerfect;
	public GameObject[] mScoreGood;
	public GameObject[] mScoreCool;
	public GameObject[] mScoreMiss;
	
	// Use this for initialization
	void Start ()
	{
	}
	
	// Update is called once per frame
	void Update ()
	{
		
	}
	
	public void init ()
	{
		// Child lookups by exact name; init must run before setButtonPosition, which uses these
		// references.
		mDanceButton1 = this.transform.FindChild ("UI - Sprite Button - Dance - DoubleClick1").gameObject;
		mDanceButton2 = this.transform.FindChild ("UI - Sprite Button - Dance - DoubleClick2").gameObject;
		mFlash = this.transform.FindChild ("Obj - flash").gameObject;
		mFlashWidth = mFlash.GetComponentInChildren<UITexture> ().width;
		
		UIEventListener.Get (mDanceButton1).onPress = onButton1Press;
		UIEventListener.Get (mDanceButton2).onPress = onButton2Press;
	}
	
	public void setButtonPosition (TallenorCommon.EmbeddedAdvertising.TallenorDanceTwoButtonClickData pButtonData,bool canClick = true)
	{
		Vector3 tPos1 = new Vector3 (pButtonData.Button1PosX, pButtonData.Button1PosY, mDanceButton1.transform.localPosition.z);
		mDanceButton1.transform.localPosition = tPos1;
		Vector3 tPos2 = new Vector3 (pButtonData.Button2PosX, pButtonData.Button2PosY, mDanceButton2.transform.localPosition.z);
		mDanceButton2.transform.localPosition = tPos2;
		
		Vector2 tVec1 = new Vector2 (mDanceButton1.transform.localPosition.x, mDanceButton1.transform.localPosition.y);
		Vector2 tVec2 = new Vector2 (mDanceButton2.transform.localPosition.x, mDanceButton2.transform.localPosition.y);
		
		// Flash geometry, e.g. buttons at (0,0) and (100,100): the distance is about 141.4 and the
		// slope is 1. Atan gives 0.785 radians, which times 57.29578 is 45 degrees. The flash sits
		// at the midpoint (50,50), and with a 100-wide texture its x scale becomes 1.414.
		float tDis = Mathf.Sqrt (Mathf.Abs (tVec1.x - tVec2.x) * Mathf.Abs (tVec1.x - tVec2.x) 
                        + Mathf.Abs (tVec1.y - tVec2.y) * Mathf.Abs (tVec1.y - tVec2.y));
		// Equal x values divide by zero; a nonzero rise then gives an infinite slope, which Atan
		// turns into plus or minus 90 degrees for a vertical flash.
		float slope = (tVec2.y - tVec1.y) / (tVec2.x - tVec1.x);
		float tDegrees = 57.29578f * (Mathf.Atan (slope) );
		mFlash.transform.localPosition = new Vector3 ((tVec1.x + tVec2.x) / 2.0f, (tVec1.y + tVec2.y) / 2.0f, mFlash.transform.localPosition.z);
		// Rotate adds to the flash's current rotation rather than setting it, so the angle assumes
		// the flash starts unrotated.
		mFlash.transform.Rotate (new Vector3 (0.0f, 0.0f, tDegrees));
		mFlash.transform.localScale = new Vector3 (tDis / mFlashWidth, mFlash.transform.localScale.y, mFlash.transform.localScale.z);
		
		mIsCanClick = canClick;
		// Inert pair: both buttons get the miss sprite and zero-size colliders; onButtonShowEnd
		// then sends one 0 per button and destroys the pair at once.
		if (!mIsCanClick) {
			UISprite tSprite = mDanceButton1.GetComponent<UISprite> ();
			tSprite.spriteName = "click_btn/miss_btn";
			mDanceButton1.GetComponent<BoxCollider> ().size = new Vector3 (0, 0, 0);

			UISprite tSprite1 = mDanceButton2.GetComponent<UISprite> ();
			tSprite1.spriteName = "click_btn/miss_btn";
			mDanceButton2.GetComponent<BoxCollider> ().size = new Vector3 (0, 0, 0);
		}
	}
	
	void onButtonShowEnd ()
	{
		if (!mIsCanClick) {
			mOnceScore = 0;
			sendOnceScore (mOnceScore);
			sendOnceScore (mOnceScore);
			Destroy (this.gameObject);
			return;
		}

		// Neither button was pressed: both report 0, both miss effects play, and the pair is
		// destroyed after one second. A button whose press effect has already finished counts as
		// pressed.
		if (!isButton1Clicked && !button1Clicked && !isButton2Clicked && !button2Clicked) {
			isButton1Clicked = true;
			isButton2Clicked = true;
			mOnceScore = 0;
			sendOnceScore (mOnceScore);
			sendOnceScore (mOnceScore);
			mDanceButton1.GetComponent<BoxCollider> ().size = new Vector3 (0, 0, 0);
			mDanceButton2.GetComponent<BoxCollider> ().size = new Vector3 (0, 0, 0);
			
			foreach (UISprite tSprite in transform.GetComponentsInChildren<UISprite> ()) {
				tSprite.spriteName = string.Empty;
			}
			mFlash.SetActive (false);
			
			foreach (GameObject tMissObj in mScoreMiss) {
				tMissObj.SetActive (true);
				tMissObj.GetComponent<Animation> ().Play ("Dance_UI_Cool_Effect");
			}
			StartCoroutine (showMissEffect ());
		} else if ((isButton1Clicked || button1Clicked) && !isButton2Clicked && !button2Clicked) {
			isButton2Clicked = true;
			mOnceScore = 0;
			sendOnceScore (mOnceScore);
			mDanceButton2.GetComponent<BoxCollider> ().size = new Vector3 (0, 0, 0);
			
			foreach (UISprite tSprite in mDanceButton2.transform.GetComponentsInChildren<UISprite> ()) {
				tSprite.spriteName = string.Empty;
			}
			mFlash.SetActive (false);
			mScoreMiss [1].SetActive (true);
			mScoreMiss [1].GetComponent<Animation> ().Play ("Dance_UI_Cool_Effect");
			StartCoroutine (showMissEffect ());
		} else if (!isButton1Clicked && !button1Clicked && (isButton2Clicked || button2Clicked)) {
			isButton1Clicked = true;
			mOnceScore = 0;
			sendOnceScore (mOnceScore);
			mDanceButton1.GetComponent<BoxCollider> ().size = new Vector3 (0, 0, 0);
			
			foreach (UISprite tSprite in mDanceButton1.transform.GetComponentsInChildren<UISprite> ()) {
				tSprite.spriteName = string.Empty;
			}
			mFlash.SetActive (false);
			mScoreMiss [0].SetActive (true);
			mScoreMiss [0].GetComponent<Animation> ().Play ("Dance_UI_Cool_Effect");
			StartCoroutine (showMissEffect ());
		} else {
			// Both buttons already engaged: nothing is scored and no destruction is scheduled
			// here.
			mDanceEffectOver = true;
		}
	}
	
	IEnumerator showMissEffect ()
	{
		yield return new WaitForSeconds (1.0f);
		
		Destroy (this.gameObject);
	}
	
	void onButton1Press (GameObject pObj, bool pPressed)
	{
		if (!mIsCanClick) {
			return;
		}
		
		if (button1Clicked) {
			return;
		}
		
		if (isButton1Clicked) {
			return;
		}
		
		if (mDanceEffectOver) {
			return;
		}
		// Only a press-down on button 1 itself gets through; releases and other objects are
		// ignored.
		if (pObj != mDanceButton1 || !pPressed) {
			return;
		}
		// The collider is shrunk and the in-progress flag set before scoring, so a second press on
		// this button can't be graded again.
		mDanceButton1.GetComponent<BoxCollider> ().size = new Vector3 (0, 0, 0);
		
		isButton1Clicked = true;
		
		mDanceButton1Pressed = pPressed;
		mCurClickButton = mDanceButton1;
		// The ClickEffects x scale is read right away by onButtonPress, so the grade reflects the
		// moment of the press.
		mBtnScoreObj = mDanceButton1.transform.FindChild ("ClickEffects").gameObject;
		
		onButtonPress ();
	}
	
	void onButton2Press (GameObject pObj, bool pPressed)
	{
		if (!mIsCanClick) {
			return;
		}
		
		if (button2Clicked) {
			return;
		}
		
		if (isButton2Clicked) {
			return;
		}
		
		if (mDanceEffectOver) {
			return;
		}
		if (pObj != mDanceButton2 || !pPressed) {
			return;
		}
		mDanceButton2.GetComponent<BoxCollider> ().size = new Vector3 (0, 0, 0);
		
		isButton2Clicked = true;
		
		mDanceButton2Pressed = pPressed;
		mCurClickButton = mDanceButton2;
		mBtnScoreObj = mDanceButton2.transform.FindChild ("ClickEffects").gameObject;
		
		onButtonPress ();
	}
	
	void onButtonPress ()
	{
		// Same bands as the single button, except that exactly 0.3 counts as 3 here: e.g. 0.5
		// gives 3, 0.8 gives 2, 0.25 gives 2, 1.1 gives 1, and a negative scale gives 0.
		if (mBtnScoreObj.transform.localScale.x >= 1f) {
			mOnceScore = 1;
		} else if (mBtnScoreObj.transform.localScale.x >= 0.7f) {
			mOnceScore = 2;
		} else if (mBtnScoreObj.transform.localScale.x >= 0.3f) {
			mOnceScore = 3;
		} else if (mBtnScoreObj.transform.localScale.x >= 0.2f) {
			mOnceScore = 2;
		} else if (mBtnScoreObj.transform.localScale.x >= 0f) {
			mOnceScore = 1;
		} else {
			mOnceScore = 0;
		}
		
		sendOnceScore (mOnceScore);
		StartCoroutine (showClickEffects ());
	}
	
	IEnumerator showClickEffects ()
	{
		// Only the pressed button's sprites are cleared, but the shared flash is hidden as soon as
		// either button scores.
		foreach (UISprite tSprite in mCurClickButton.transform.GetComponentsInChildren<UISprite> ()) {
			tSprite.spriteName = string.Empty;
		}
		mFlash.SetActive (false);
		
		if (mOnceScore == 3) {
			if (mCurClickButton == mDanceButton1) {
				mScorePerfect [0].SetActive (true);
				mScorePerfect [0].GetComponent<Animation> ().Play ("Dance_UI_Cool_Effect");
			} else {
				mScorePerfect [1].SetActive (true);
				mScorePerfect [1].GetComponent<Animation> ().Play ("Dance_UI_Cool_Effect");
			}
		} else if (mOnceScore == 2) {
			if (mCurClickButton == mDanceButton1) {
				mScoreCool [0].SetActive (true);
				mScoreCool [0].GetComponent<Animation> ().Play ("Dance_UI_Cool_Effect");
			} else {
				mScoreCool [1].SetActive (true);
				mScoreCool [1].GetComponent<Animation> ().Play ("Dance_UI_Cool_Effect");
			}
		} else if (mOnceScore == 1) {
			if (mCurClickButton == mDanceButton1) {
				mScoreGood [0].SetActive (true);
				mScoreGood [0].GetComponent<Animation> ().Play ("Dance_UI_Cool_Effect");
			} else {
				mScoreGood [1].SetActive (true);
				mScoreGood [1].GetComponent<Animation> ().Play ("Dance_UI_Cool_Effect");
			}
		} else {
			if (mCurClickButton == mDanceButton1) {
				mScoreMiss [0].SetActive (true);
				mScoreMiss [0].GetComponent<Animation> ().Play ("Dance_UI_Cool_Effect");
			} else {
				mScoreMiss [1].SetActive (true);
				mScoreMiss [1].GetComponent<Animation> ().Play ("Dance_UI_Cool_Effect");
			}
		}
		foreach (ParticleSystem tParticle in mCurClickButton.transform.GetComponentsInChildren<ParticleSystem> ()) {
			tParticle.Play ();
		}
		yield return new WaitForSeconds (1.0f);

		if (isButton1Clicked && isButton2Clicked) {
			if (mCurClickButton == mDanceButton1) {
				isButton2Clicked = false;
				button2Clicked = true;
			} else {
				isButton1Clicked = false;
				button1Clicked = true;
			}
		} else {
			if (mCurClickButton == mDanceButton1) {
				isButton1Clicked = false;
				button1Clicked = true;
			} else {
				isButton2Clicked = false;
				button2Clicked = true;
			}
		}
		if (button1Clicked && button2Clicked) {
			Destroy (this.gameObject);
		}
	}
}
