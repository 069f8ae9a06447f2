/*
 * Shows this sprite only while the panel has not reached val: with isLeft it hides at x >= val,
 * otherwise at x <= val. E.g. with isLeft, val 0 and x 10, the sprite is hidden.
 */
using UnityEngine;

public class NavManager : MonoBehaviour
{
	public UIPanel panel;
	public float val = 0;
	
	public bool isLeft = true;
	
	private UISprite mUISprite;

	// Use this for initialization
	void Start ()
	{
		mUISprite = transform.GetComponent<UISprite>();
	}
	
	// Update is called once per frame
	void Update ()
	{
		if(isLeft)
		{
			if(panel.transform.localPosition.x >= val)
			{
				mUISprite.enabled = false;
			}
			else
			{
				mUISprite.enabled = true;
			}
		}
		else
		{
			if(panel.transform.localPosition.x <= val)
			{
				mUISprite.enabled = false;
			}
			else
			{
				mUISprite.enabled = true;
			}
		}
		
	}
}
