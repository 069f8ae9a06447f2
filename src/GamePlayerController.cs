using UnityEngine;

/// <summary>
/// Tags a scene object with its player type; it has no behaviour of its own.
/// </summary>
public class GamePlayerController : MonoBehaviour {

	public GamePlayerTypes playerType;

	void Start () {
	
	}

	// Update is called once per frame
	void Update () {
	
	}
}
