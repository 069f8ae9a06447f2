/*
 * Copies the sprite name of the nearest parent GameUIMakeUpDragButton onto this object's UISprite
 * at Start, and copies it again on the first change it sees later.
 */
using UnityEngine;

public class GameUiMakeupModifyUIScrpit : MonoBehaviour {
    UISprite mParentUISprite;
    UISprite mUISprite;
    // Use this for initialization
    void Start () {
  
        GameUIMakeUpDragButton tDragButton = transform.GetComponentInParent<GameUIMakeUpDragButton>();

        mParentUISprite = tDragButton.gameObject.GetComponent<UISprite>();

        mUISprite = transform.GetComponent<UISprite>();
        mUISprite.spriteName = mParentUISprite.spriteName;

    }
	
	void Update () {
        if (mUISprite.spriteName != mParentUISprite.spriteName)
        {
            mUISprite.spriteName = mParentUISprite.spriteName;
            // After that first copy this component turns itself off, so later changes on the
            // parent are not followed.
            this.transform.GetComponent<GameUiMakeupModifyUIScrpit>().enabled = false;
        }
	}
}
