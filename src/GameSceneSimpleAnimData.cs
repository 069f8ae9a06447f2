using UnityEngine;

/// <summary>
/// Immutable pair of an animation name and an optional audio name, set once in the constructor.
/// </summary>
public class GameSceneSimpleAnimData
{
	private string targetAnimName;
	private string targetAudioName;
	
	/// <summary>
	/// Initializes a new instance of the <see cref="GameSceneSimpleAnimData"/> class.
	/// </summary>
	/// <param name='pTargetAnimName'>
	/// P target animation name.
	/// </param>
	/// <param name='pTargetAudionName'>
	/// P target audion name.
	/// </param>
	public GameSceneSimpleAnimData (string pTargetAnimName, string pTargetAudionName = "")
	{
		targetAnimName = pTargetAnimName;
		// Audio name defaults to an empty string, not null, when the caller gives none.
		targetAudioName = pTargetAudionName;
	}
	
	public string TargetAnimName {
		get {
			return targetAnimName;
		}
	}
	
	public string TargetAudionName {
		get {
			return targetAudioName;
		}
	}
}
