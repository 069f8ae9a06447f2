/*
 * Passes NGUI presses on this object to OnPress subscribers, first showing selectSprite on each
 * release; ResetSelectStatus hides it again.
 */
using UnityEngine;

public class GameMakeupCleanerController : MonoBehaviour
{
	public GameObject selectSprite;
	
	public event System.Action<GameObject, bool> OnPress;

	// Use this for initialization
	void Start ()
	{
		UIEventListener.Get(this.gameObject).onPress = OnSelfPressed;
	}

	void OnSelfPressed(GameObject pObj, bool pIsPress)
	{
		if(!pIsPress)
		{
			selectSprite.SetActive(true);
		}
		if(OnPress != null)
		{
			OnPress(pObj, pIsPress);
		}
	}
	
	
	
	public void ResetSelectStatus()
	{
		selectSprite.SetActive(false);
	}
}
