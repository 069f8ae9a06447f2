using UnityEngine;

/// <summary>
/// Background music entry: a clip name and its playback volume, both fixed at construction.
/// </summary>
public class GameBgMusicContentInfo 
{
	private string mBgMusicName;
	private float mBgMusicVolum = 0.7f;  //背景音乐的音量，非特别郑重声明，默认不超过1(1对应0db)
	
	/// <summary>
	/// Initializes a new instance of the <see cref="GameBgMusicContentInfo"/> class.
	/// </summary>
	/// <param name='pBgMusicName'>
	/// P background music name.
	/// </param>
	/// <param name='pBgMusicVolum'>
	/// P background music volum.
	/// </param>
	public GameBgMusicContentInfo (string pBgMusicName, float pBgMusicVolum = 0.7f)
	{
		mBgMusicName = pBgMusicName;
		// The constructor always overwrites the 0.7 field initializer, so the parameter default is
		// the value that actually applies.
		mBgMusicVolum = pBgMusicVolum;
	}

	public string BgMusicName{
		get{
			return mBgMusicName;
		}
	}
	
	public float BgMusicVolum{
		get{
			return mBgMusicVolum;
		}
	}
}
