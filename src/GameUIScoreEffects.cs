/*
 * Shows a score as up to three digit sprites that pop in with a scale animation, and uses its own
 * active state to show, hide or report the effect. addScoreEffect splits the score into hundreds,
 * tens and ones, fills the digit objects from the left, and animates the ones digit plus each
 * higher digit whose lower neighbour reads 0.
 */
using UnityEngine;

public class GameUIScoreEffects : MonoBehaviour {

	public GameObject mFirstObj,mSecondObj,mThirdObj;
	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	// 是否有動畫顯示中
	public bool IsEffectShowing(){
        return gameObject.activeSelf;
	}

	public void showEffect(){
        gameObject.SetActive(true);
	}

	public void hideEffect(){
        gameObject.SetActive(false);
	}

	/// <summary>
	/// A score of 0 or below hides the effect, but a positive score does not activate this object
	/// itself, so a hidden effect needs showEffect to appear.
	/// </summary>
	public void addScoreEffect(int pScore){
		if (pScore <= 0) {
            gameObject.SetActive(false);
			return;
		}
		// 先整理出 pScore 是幾位數
		int pDigit1 = pScore / 100; // 百位
		int pDigit2 = (pScore / 10) % 10; //十位
		int pDigit3 = pScore % 10;  // 個位

		// 依照位數來判斷要顯示哪些分數
		// 顯示第三位
		if (pDigit1 == 0 && pDigit2 == 0) {
			mFirstObj.SetActive(true);
			mSecondObj.SetActive(false);
			mThirdObj.SetActive(false);
			
			mFirstObj.GetComponent<UISprite>().spriteName = pDigit3.ToString();

            // 強制設定物件大小為 1
            mFirstObj.transform.localScale = Vector3.one;

            // ScaleFrom animates from double size back to the current scale, so resetting the
            // scale to one first fixes where the pop ends.
            iTween.ScaleFrom(mFirstObj, iTween.Hash("scale", Vector3.one * 2f, "time", 0.2f,
                "easetype", iTween.EaseType.easeOutBack
            ));
		}
		// 顯示第二第三位
		else if(pDigit1 == 0){
			mFirstObj.SetActive(true);
			mSecondObj.SetActive(true);
			mThirdObj.SetActive(false);
			
			mFirstObj.GetComponent<UISprite>().spriteName = pDigit2.ToString();
			mSecondObj.GetComponent<UISprite>().spriteName = pDigit3.ToString();

            mFirstObj.transform.localScale = Vector3.one;
            mSecondObj.transform.localScale = Vector3.one;

            // 動畫
            iTween.ScaleFrom(mSecondObj, iTween.Hash("scale", Vector3.one * 2f, "time", 0.2f,
                "easetype", iTween.EaseType.easeOutBack
            ));

            // A ones digit of 0 means the tens digit has just rolled over, so 20 pops both the "2"
            // and the "0".
            if (pDigit3 == 0)
            {
                iTween.ScaleFrom(mFirstObj, iTween.Hash("scale", Vector3.one * 2f, "time", 0.2f,
                    "easetype", iTween.EaseType.easeOutBack
                ));
            }
		}
		// 顯示全部
		else {
			mFirstObj.SetActive(true);
			mSecondObj.SetActive(true);
			mThirdObj.SetActive(true);
			
			mFirstObj.GetComponent<UISprite>().spriteName = pDigit1.ToString();
			mSecondObj.GetComponent<UISprite>().spriteName = pDigit2.ToString();
			mThirdObj.GetComponent<UISprite>().spriteName = pDigit3.ToString();

            mFirstObj.transform.localScale = Vector3.one;
            mSecondObj.transform.localScale = Vector3.one;
            mThirdObj.transform.localScale = Vector3.one;

            // 動畫
            iTween.ScaleFrom(mThirdObj, iTween.Hash("scale", Vector3.one * 2f, "time", 0.2f,
                "easetype", iTween.EaseType.easeOutBack
            ));

            if(pDigit3 == 0){
                iTween.ScaleFrom(mSecondObj, iTween.Hash("scale", Vector3.one * 2f, "time", 0.2f,
                    "easetype", iTween.EaseType.easeOutBack
                ));
            }

            // This is checked apart from the tens test: for 305 the hundreds and ones digits pop
            // but the tens digit does not.
            if (pDigit2 == 0)
            {
                iTween.ScaleFrom(mFirstObj, iTween.Hash("scale", Vector3.one * 2f, "time", 0.2f,
                    "easetype", iTween.EaseType.easeOutBack
                ));
            }
		}
	}
}
