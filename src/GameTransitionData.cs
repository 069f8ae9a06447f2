using UnityEngine;

/// <summary>
/// Structure for configuring data of a transition
/// </summary>
class GameTransitionData
{
	/// <summary>
	/// Transition name in Resources folder
	/// </summary>
	public string nameInResources;
	
	/// <summary>
	/// In animation name of the transition
	/// </summary>
	public string inAnimationName;
	
	/// <summary>
	/// Idle animation name of the transition
	/// </summary>
	public string idleAnimationName;
	
	/// <summary>
	/// Out animation name of the transition
	/// </summary>
	public string outAnimationName;
	
	/// <summary>
	/// Game transition data object constructor method
	/// </summary>
	public GameTransitionData(string pName, string pInAnim, string pIdleAnim, string pOutAnim)
	{
		// Stores the four names as given; none is checked here, so a wrong name only shows when it
		// is looked up.
		nameInResources = pName;
		inAnimationName = pInAnim;
		// The idle animation name sits between the in and out names, matching the argument order.
		idleAnimationName = pIdleAnim;
		outAnimationName = pOutAnim;
	}
}
