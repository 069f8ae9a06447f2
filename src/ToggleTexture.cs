/*
 * Switches the renderer's main texture between normal and selected and shows lightTrans only while
 * selected. IsSelected reports whether the current texture is the selected one.
 */
using UnityEngine;

public class ToggleTexture : MonoBehaviour {

	public Texture normal;

	public Texture selected;

	public Transform lightTrans;

	// Use this for initialization
	void Start () {
	}

	// Update is called once per frame
	void Update () {
	}

	public bool IsSelected
	{
		set 
		{
			if(value){
				lightTrans.gameObject.SetActive( true );
				GetComponent<Renderer>().material.mainTexture = selected;
			}else{
				lightTrans.gameObject.SetActive( false );
				GetComponent<Renderer>().material.mainTexture = normal;
			}
		}
		
		get
		{
			return GetComponent<Renderer>().material.mainTexture == selected;
		}
	}
}
