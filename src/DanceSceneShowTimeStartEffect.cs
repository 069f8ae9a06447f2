using UnityEngine;

/// <summary>
/// Has no behaviour; PlayEffects is empty.
/// </summary>
public class DanceSceneShowTimeStartEffect : MonoBehaviour
{


	// Use this for initialization
	void Start ()
	{		
	}
	
	// Update is called once per frame
	void Update ()
	{
	
	}
	
	private void PlayEffects ()
	{
	}
}
