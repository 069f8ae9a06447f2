using UnityEngine;

public class ToggleSprite : MonoBehaviour {

	public string normal;

	public string selected;

    private UISprite uiSprite;

	// Use this for initialization
	void Start () {
        uiSprite = GetComponent<UISprite>();
	}

	// Update is called once per frame
	void Update () {
	}

	/// <summary>
	/// Usable only after Start has cached the UISprite. The getter is true only while the sprite
	/// name equals selected.
	/// </summary>
	public bool IsSelected
	{
		set 
		{
			if(value){
				uiSprite.spriteName = selected ;
			}else{
				uiSprite.spriteName = normal ;
			}
		}
		
		get
		{
			return uiSprite.spriteName == selected;
		}
	}
}
