/*
 * A single dance tap target: Init hooks the press handler, SetButtonPosition places the button and
 * can make it inert, and then either a press or onButtonShowEnd settles its result. A press grades
 * timing by the x scale of the ClickEffects child, reports the grade through sendOnceScore, shows
 * the matching score object and destroys the button one second later. If onButtonShowEnd comes
 * first, the button reports 0 and plays the miss effect. isClicked stops the two paths from both
 * scoring.
 */
using UnityEngine;
using System.Collections;

public class DanceSceneButtonClick : DanceSceneButton
{
	/// <summary>
	/// Set as soon as either effect coroutine starts, so later presses and onButtonShowEnd are
	/// ignored during the one-second effect.
	/// </summary>
	private bool isClicked = false;
	/// <summary>
	/// Grade 3 shows mScorePerfect, 2 shows mScoreCool, 1 shows mScoreGood, and any other value
	/// shows mScoreMiss.
	/// </summary>
	public GameObject mScorePerfect;
	public GameObject mScoreGood;
	public GameObject mScoreCool;
	public GameObject mScoreMiss;

	// Use this for initialization
	void Start ()
	{
	}
	
	// Update is called once per frame
	void Update ()
	{
	
	}
	
	public void Init ()
	{
		UIEventListener.Get (this.gameObject).onPress = OnButtonPress;
	}

	public void SetButtonPosition (TallenorCommon.EmbeddedAdvertising.TallenorDanceOneButtonClickData pButtonData, bool canClick = true)
	{
		Vector3 tPos = new Vector3 (pButtonData.ButtonPosX, pButtonData.ButtonPosY, this.transform.localPosition.z);
		this.transform.localPosition = tPos;
		// An inert button gets a zero-size collider so it can't be hit, and onButtonShowEnd later
		// reports 0 and destroys it at once.
		mIsCanClick = canClick;
		if (!mIsCanClick) {
			gameObject.GetComponent<BoxCollider> ().size = new Vector3 (0, 0, 0);
			UISprite tSprite = this.GetComponent<UISprite> ();
			tSprite.spriteName = "click_btn/miss_btn";
		}
	}
	
	void onButtonShowEnd ()
	{
		if (!mIsCanClick) {
			mOnceScore = 0;
			sendOnceScore (mOnceScore);
			Destroy (this.gameObject);
			return;
		}

		if (!isClicked) {
			isClicked = true;
			mOnceScore = 0;
			sendOnceScore (mOnceScore);
			gameObject.GetComponent<BoxCollider> ().size = new Vector3 (0, 0, 0);
			StartCoroutine (ShowMissEffect ());
		}
	}
	
	IEnumerator ShowMissEffect ()
	{
		foreach (UISprite tSprite in transform.GetComponentsInChildren<UISprite> ()) {
			tSprite.spriteName = string.Empty;
		}
		mScoreMiss.SetActive (true);
		mScoreMiss.GetComponent<Animation> ().Play ("Dance_UI_Cool_Effect");
		yield return new WaitForSeconds (1.0f);

		Destroy (this.gameObject);
	}

	void OnButtonPress (GameObject pObj, bool pPressed)
	{
		if (!mIsCanClick) {
			return;
		}
		
		if (pObj != this.gameObject || !pPressed) {
			return;
		}
		if (isClicked) {
			return;
		}
		gameObject.GetComponent<BoxCollider> ().size = new Vector3 (0, 0, 0);
		
		GameObject tScoreObj = transform.FindChild ("ClickEffects").gameObject;
		// Grade from the ClickEffects x scale: 1.2 gives 1, 0.8 gives 2, 0.5 gives 3, exactly 0.3
		// or 0.25 give 2, 0.1 gives 1, and only a negative scale gives 0.
		if (tScoreObj.transform.localScale.x >= 1.0f) {
			mOnceScore = 1;
		} else if (tScoreObj.transform.localScale.x >= 0.7f) {
			mOnceScore = 2;
		} else if (tScoreObj.transform.localScale.x > 0.3f) {
			mOnceScore = 3;
		} else if (tScoreObj.transform.localScale.x >= 0.2f) {
			mOnceScore = 2;
		} else if (tScoreObj.transform.localScale.x >= 0f) {
			mOnceScore = 1;
		} else {
			mOnceScore = 0;
		}
		
		sendOnceScore (mOnceScore);
		StartCoroutine (ShowClickEffects ());
	}
	
	IEnumerator ShowClickEffects ()
	{
		isClicked = true;
		foreach (UISprite tSprite in transform.GetComponentsInChildren<UISprite> ()) {
			tSprite.spriteName = string.Empty;
		}
		if (mOnceScore == 3) {
			mScorePerfect.SetActive (true);
			mScorePerfect.GetComponent<Animation> ().Play ("Dance_UI_Cool_Effect");
		} else if (mOnceScore == 2) {
			mScoreCool.SetActive (true);
			mScoreCool.GetComponent<Animation> ().Play ("Dance_UI_Cool_Effect");
		} else if (mOnceScore == 1) {
			mScoreGood.SetActive (true);
			mScoreGood.GetComponent<Animation> ().Play ("Dance_UI_Cool_Effect");
		} else {
			mScoreMiss.SetActive (true);
			mScoreMiss.GetComponent<Animation> ().Play ("Dance_UI_Cool_Effect");
		}
		
		foreach (ParticleSystem tParticle in GetComponentsInChildren<ParticleSystem> ()) {
			tParticle.Play ();
		}
		yield return new WaitForSeconds (1.0f);
		isClicked = false;
		Destroy (this.gameObject);
	}
}
