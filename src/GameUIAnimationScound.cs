/*
 * Plays a named sound from Resources when a tween calls playAniSound, replacing and unloading any
 * clip already on the AudioSource; clean only unloads the current clip. Playback starts only while
 * the main controller reports music on.
 */
using UnityEngine;

/// <summary>
/// 给tween动画添加音效
/// </summary>
public class GameUIAnimationScound : MonoBehaviour 
{	
	void Start () 
	{
	
	}
	
	void Update()
	{
	
	}
	
	/// <summary>
	/// 绑定在tween上的动画回调参数playAniSound
	/// </summary>
	/// <param name="pCurAudioName">P current audio name.</param>
	private void playAniSound(string pCurAudioName)
	{
		// Unloading first means this component holds at most one loaded clip; if the new name
		// fails to load, the source is left with no clip.
		if(this.GetComponent<AudioSource>().clip != null)
		{
			Resources.UnloadAsset(GetComponent<AudioSource>().clip);
         	GetComponent<AudioSource>().clip = null;
		}
		
		AudioClip tCurClip = Resources.Load(pCurAudioName, typeof(AudioClip)) as AudioClip;
		if(tCurClip	!= null)
		{
			GetComponent<AudioSource>().clip	= tCurClip;
			if(GameMainController.SharedController.MusicIsOn)
			{
				GetComponent<AudioSource>().Play();
			}
		}
		if(GameMainController.SharedController.MusicIsOn)
		{
			GetComponent<AudioSource>().Play();
		}
	}
	
	private void clean()
	{
		if(this.GetComponent<AudioSource>().clip != null)
		{
			Resources.UnloadAsset(GetComponent<AudioSource>().clip);
         	GetComponent<AudioSource>().clip = null;
		}
	}
}
