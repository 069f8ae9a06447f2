using UnityEngine;

/// <summary>
/// Immutable audio request: a clip name, a delay and an optional clip type, all fixed at
/// construction.
/// </summary>
public class GameSceneSimpleAudioData
{
	private string targetAudioName;
	private float targetAudioDelay;
	private GameAudioClipType targetAudioType;
	
	/// <summary>
	/// Initializes a new instance of the <see cref="GameSceneSimpleAudioData"/> class.
	/// </summary>
	/// <param name='pTargetAudioName'>
	/// P target audio name.
	/// </param>
	/// <param name='pTargetAudioDelay'>
	/// P target audio delay.
	/// </param>
	public GameSceneSimpleAudioData (string pTargetAudioName, float pTargetAudioDelay = 0)
	{
		targetAudioName = pTargetAudioName;
		// Delay defaults to 0 when omitted.
		targetAudioDelay = pTargetAudioDelay;
	}
	
	/// <summary>
	/// Initializes a new instance of the <see cref="GameSceneSimpleAudioData"/> class.
	/// </summary>
	/// <param name='pTargetAudioType'>
	/// P target audio type.
	/// </param>
	/// <param name='pTargetAudioName'>
	/// P target audio name.
	/// </param>
	/// <param name='pTargetAudioDelay'>
	/// P target audio delay.
	/// </param>
	public GameSceneSimpleAudioData (GameAudioClipType pTargetAudioType, string pTargetAudioName, float pTargetAudioDelay = 0)
	{
		targetAudioType = pTargetAudioType;
		targetAudioName = pTargetAudioName;
		targetAudioDelay = pTargetAudioDelay;
	}
	
	public string TargetAudioName {
		get {
			return targetAudioName;
		}
	}
	
	public float TargetAudioDelay {
		get {
			return targetAudioDelay;
		}
	}
	
	public GameAudioClipType TargetAudioType {
		get {
			return targetAudioType;
		}
	}
}
