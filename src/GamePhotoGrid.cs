using UnityEngine;

public class GamePhotoGrid : MonoBehaviour
{
	public UISprite mShadowLeft;
	public UISprite mShadowRight;
	public UISprite mShadowTop;
	public UISprite mShadowBottom;
	
	public UISprite mLineLeft;
	public UISprite mLineRight;
	public UISprite mLineTop;
	public UISprite mLineBottom;

	// Use this for initialization
	void Start ()
	{
		UIRoot tRoot = NGUITools.FindInParents<UIRoot>(gameObject);
		// Converts screen pixels to NGUI virtual units with manualHeight as the height. At
		// 1920x1080 with manualHeight 720, the width is 1920*720/1080 = 1280. Integer division
		// truncates.
		mShadowTop.width = Screen.width * tRoot.manualHeight/ Screen.height;
		mShadowBottom.width = Screen.width * tRoot.manualHeight / Screen.height;
		// Screen.height cancels out here, so this is simply manualHeight.
		mShadowLeft.height = Screen.height * tRoot.manualHeight / Screen.height;
		mShadowRight.height = Screen.height * tRoot.manualHeight / Screen.height;
		
		mLineTop.width = Screen.width * tRoot.manualHeight/ Screen.height;
		mLineBottom.width = Screen.width * tRoot.manualHeight / Screen.height;
		mLineLeft.height = Screen.height * tRoot.manualHeight / Screen.height;
		mLineRight.height = Screen.height * tRoot.manualHeight / Screen.height;


		// Places the grid lines at one sixth of the virtual width or height from the centre:
		// 1280/6 = 213 in the example above. The values are in virtual units, so they go into the
		// local positions.
		Vector3 tLocalPos = mLineLeft.transform.localPosition;
		tLocalPos.x =  - (Screen.width * tRoot.manualHeight / Screen.height ) / 6;
		mLineLeft.transform.localPosition = tLocalPos;
		
		tLocalPos = mLineRight.transform.localPosition;
		tLocalPos.x = (Screen.width * tRoot.manualHeight / Screen.height) / 6;
		mLineRight.transform.localPosition = tLocalPos;
		
		tLocalPos = mLineTop.transform.localPosition;
		tLocalPos.y = -(Screen.height * tRoot.manualHeight / Screen.height) / 6;
		mLineTop.transform.localPosition = tLocalPos;
		
		tLocalPos = mLineBottom.transform.localPosition;
		tLocalPos.y = (Screen.height * tRoot.manualHeight / Screen.height) / 6;
		mLineBottom.transform.localPosition = tLocalPos;
	}
	
	// Update is called once per frame
	void Update ()
	{
	}
}
