using UnityEngine;

/// <summary>
/// Structure for configuring data of a game scene's manager
/// </summary>
class GameSceneData
{
	/// <summary>
	/// Identifier of a game scene
	/// </summary>
	public GameSceneId sceneId;
	
	/// <summary>
	/// Manager name of the game scene in Resources folder
	/// </summary>
	public string managerNameInResources;
	
	/// <summary>
	/// Flag that checks whether the game scene is additive
	/// </summary>
	public bool isAdditive;
	
	/// <summary>
	/// Game scene data object constructor method
	/// </summary>
	public GameSceneData(GameSceneId pSceneId, string pManagerName, bool pIsAdditive = false)
	{
		// Only stores the arguments; isAdditive stays false unless the caller passes true.
		sceneId = pSceneId;
		// The name is kept as given, so it must match the manager's path under a Resources folder.
		managerNameInResources = pManagerName;
		isAdditive = pIsAdditive;
	}
}
