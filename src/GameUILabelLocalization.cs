/*
 * Sets this object's UILabel once at start to the localized text for the key in mTextTitleStr.
 */
using UnityEngine;

public class GameUILabelLocalization : MonoBehaviour 
{
	public string mTextTitleStr;
	
	private UILabel mLabel;
	void Start () 
	{
		mLabel = gameObject.GetComponent<UILabel>();
		mLabel.text = Localization.Get(mTextTitleStr);
	}
	
	void Update() 
	{
	}
}
