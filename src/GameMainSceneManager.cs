using UnityEngine;
using System.Collections;

/// <summary>
/// Class for handling logics of the Main menu scene
/// </summary>
[AddComponentMenu("Game/Global/Scene Manager - Main")]
public class GameMainSceneManager : GameSceneManagerBase
{
	/// <summary>
	/// Play status of the Main menu scene
	/// </summary>
	private enum PlayStatus
	{
		/// <summary>
		/// Invalid status
		/// </summary>
		None,
		
		/// <summary>
		/// Status of the menu is ready to play
		/// </summary>
		Play,
		
		/// <summary>
		/// Status to verifying passing the parental gate
		/// </summary>
		VerifyParentalGate,
	}
	
	/// <summary>
	/// Resource name of the background texture
	/// </summary>
	public string backgroundResourceName = "cover_page_bg";
	
	/// <summary>
	/// Current play status
	/// </summary>
	private PlayStatus mPlayStatus;
	
	/// <summary>
	/// Audio clip for playing when switching to the next scene
	/// </summary>
	public AudioClip startAudio;

	/// <summary>
	/// The music switch butotn
	/// </summary>
	private GameUISwitchSpriteIDButton mMusicButton;

	private TallenorCommon.GlobalCommon.TallenorUITransitionPlayer mStartButtonTransPlayer;
	
	protected override void InitSceneElementTypes()
	{
		base.InitSceneElementTypes();
		// Adds UI to the element types set by the base, keeping the ones the base already owns.
		mOwnedSceneElementTypes |= TallenorCommon.SceneManagement.TallenorSceneManagerBase.SceneElementType.UI;
	}
	
	protected override void InitUI()
	{
		base.InitUI();
		
		//Set background image size
		Transform background = GameObject.Find("BackGround").transform;
		if(background != null)
		{
			// The texture is picked to match the device; if none loads, the background keeps its
			// current texture.
			Texture backgroundTexture = TallenorCommon.GlobalCommon.TallenorPlatformSpecialSettings.LoadResourceMatchDevice<Texture>(backgroundResourceName);
			if(backgroundTexture != null)
			{
				background.GetComponent<UITexture>().mainTexture = backgroundTexture;
				// Resets the UV rect so the whole texture shows before it is sized.
				background.GetComponent<UITexture>().uvRect = new Rect(0, 0, 1, 1);
				// Fixed 1366 by 768 widget size, whatever the texture's own size.
				background.GetComponent<UITexture>().SetDimensions(1366, 768);
			}
		}
		
		// Assumes exactly one switch button under the UI root; the first found becomes the music
		// button.
		mMusicButton = mUiRootTrans.GetComponentInChildren<GameUISwitchSpriteIDButton>();
		mMusicButton.onWidgetClicked += OnSwitchSpriteButtonClicked;
		mMusicButton.onWidgetPressed += OnSwitchSpriteButtonPressed;
		
		// Move music Button position relative to ParentalGate display
		if(GamePluginManager.ShareManager.IsParentalGateEnabled)
		{
			Vector3 newPos = mMusicButton.transform.localPosition;
			// Pulls the button toward the centre by a twentieth, keeping its side; an x of 400
			// becomes 380, and -400 becomes -380.
			float xDelta = Mathf.Abs(newPos.x) * 19 / 20;
			if(newPos.x > 0)
			{
				newPos.x = xDelta;
			}
			else
			{
				newPos.x = -xDelta;
			}
			mMusicButton.transform.localPosition = newPos;
		}

		//Initialize UI buttons spacial configs
		GameUISpriteIDButton[] buttons = mUiRootTrans.GetComponentsInChildren<GameUISpriteIDButton>();
		// Contest and music buttons are always nudged inward, whether or not the parental gate is
		// on.
		foreach(GameUISpriteIDButton button in buttons)
		{
			switch(button.buttonId)
			{
			case GameButtonId.Main_MoreGame:
			case GameButtonId.Main_Facebook:
				{
					button.gameObject.SetActive(false);
					// continue skips event hookup, so hidden More Game and Facebook buttons never
					// get click handlers.
					continue;
				}
				
			case GameButtonId.Main_Contest:
			case GameButtonId.Common_Music:				
				Vector3 newPos = button.transform.localPosition;
				float xDelta = Mathf.Abs(newPos.x) * 19 / 20;
				if(newPos.x > 0)
				{
					newPos.x = xDelta;
				}
				else
				{
					newPos.x = -xDelta;
				}
				button.transform.localPosition = newPos;
				break;
			}
			
			if(button.buttonId == GameButtonId.Main_Start)
			{
				mStartButtonTransPlayer = button.GetComponent<TallenorCommon.GlobalCommon.TallenorUITransitionPlayer>();
				if(mStartButtonTransPlayer != null)
				{
					// The start button is hidden here so that PlayStart can show it with its
					// appear transition.
					mStartButtonTransPlayer.gameObject.SetActive(false);
				}
			}

			button.onWidgetClicked += OnSpriteButtonClicked;
			button.onWidgetPressed += OnSpriteButtonPressed;
		}
		
		// Hide the scene character in main menu
		TallenorCommon.DressOrganization.TallenorDressController.SharedController.StopCharacterIdleAnimation(true);
		// The character is hidden after its idle animation is stopped; PlayStart does not bring it
		// back.
		GameMainController.SharedController.SceneCharacterRootTrans.gameObject.SetActive(false);
	}
	
	protected override void CleanUI()
	{
		if(mUiRootTrans != null)
		{
			// Unhooks the same handlers InitUI added, so none fire after the scene is cleaned.
			mMusicButton.onWidgetClicked -= OnSwitchSpriteButtonClicked;
			mMusicButton.onWidgetPressed -= OnSwitchSpriteButtonPressed;

			GameUISpriteIDButton[] buttons = mUiRootTrans.GetComponentsInChildren<GameUISpriteIDButton>();
			foreach(GameUISpriteIDButton button in buttons)
			{
				button.onWidgetClicked -= OnSpriteButtonClicked;
				button.onWidgetPressed -= OnSpriteButtonPressed;
			}
		}
		
		base.CleanUI();
	}
	
	/// <summary>
	/// Switchs the scene's sound configuration
	/// </summary>
	/// <remarks>
	/// Override this method to handle setting music config switch button state
	/// </remarks>
	public override void SwitchSceneSound(bool pEnabled)
	{
		base.SwitchSceneSound(pEnabled);
		
		mMusicButton.IsOn = pEnabled;
		// The button's own click sound plays only while scene sound is off.
		mMusicButton.GetComponent<UIPlaySound>().enabled = !pEnabled;
	}
	
	protected override void PlayStart()
	{
		base.PlayStart();
		
		// Set first, since touch input and the back key are only handled in Play status.
		mPlayStatus = PlayStatus.Play;
		
		//Play bg music
		GameMainController.SharedController.PlayBgMusic(GameData.SharedData.BgMusicResourceName(GameBgMusicType.CoverAndMap), true);

		//Active more app view
		GamePluginManager.ShareManager.ShowMoreApps(true);

		//Display app shelf
		mGameMainController.ShowOrHideAppShelf(true);

		if(mStartButtonTransPlayer != null)
		{
			mStartButtonTransPlayer.gameObject.SetActive(true);
			mStartButtonTransPlayer.Appear();
		}
	}
	
	protected override void PlayEnd()
	{
		// Leaving Play status here blocks further UI touches and the back-key quit.
		mPlayStatus = PlayStatus.None;
		mGameMainController.ShowOrHideAppShelf(false);
		
		//Play audio to start game if able
		if(mMainController.MusicIsOn && startAudio != null && GetComponent<AudioSource>() != null)
		{
			// The start sound plays only when music is on and both the clip and an AudioSource
			// exist.
			GetComponent<AudioSource>().PlayOneShot(startAudio);
		}

		base.PlayEnd();
	}

	/// <summary>
	/// Process back event
	/// </summary>
	/// <returns>Whether the event has been handled</returns>
	public override bool ProcessBackEvent()
	{
		//Check and process back event in game scene manager base
		if(base.ProcessBackEvent())
		{
			return true;
		}
		//Process back event
		else if(mPlayStatus == PlayStatus.Play)
		{
			// Back only quits the app when the menu is idle in Play status and the base did not
			// handle it.
			Application.Quit();
			return true;
		}
		else
		{
			return false;
		}
	}
	
	/// <summary>
	/// Called when clicked the specific type button
	/// </summary>
	protected override bool ProcessButtonClick(IGameUIButtonIdentifier pButton)
	{
		bool isProcessed = true;
		
		//Process click event for specific type button
		switch(pButton.ButtonId)
		{
		case GameButtonId.Main_Start:
	        GameMainController.SharedController.WillSwitchNextScene(GameSceneId.Map);
	        TallenorAdRewardController.SharedController.ActivitiesNumberCount("Cover_Page", new System.Collections.Generic.Dictionary<string, string> {
				{ "Clicks", "Play" }
			});
			PlayEnd();
			break;
			
		case GameButtonId.Main_Contest:
			GamePluginManager.ShareManager.WebViewShowContest();
			break;
			
		case GameButtonId.Main_ForParents:
			// The analytics count is sent at once, before the gate has been passed.
			StartCoroutine(VerifyParentalGateAndProcessAction(GamePluginManager.ShareManager.ShowForParents));
			TallenorAdRewardController.SharedController.ActivitiesNumberCount("Cover_Page", new System.Collections.Generic.Dictionary<string, string> {
				{ "Clicks", "For_Parents" }
			});
			break;

		case GameButtonId.Main_Facebook:
			break;
			
		default:
			isProcessed = false;
			break;
		}

		if(!isProcessed)
		{
			isProcessed = base.ProcessButtonClick(pButton);
		}
		
		return isProcessed;
	}
	
	/// <summary>
	/// Coroutines to verify passing parental gate and process action
	/// </summary>
	private IEnumerator VerifyParentalGateAndProcessAction(System.Action pAction)
	{
		if(pAction == null)
		{
			yield break;
		}
		
		// Blocks UI touches and back-key quit while the gate is showing.
		mPlayStatus = PlayStatus.VerifyParentalGate;
		// With the gate disabled the action runs at once with no prompt.
		bool isVerifyed = !GamePluginManager.ShareManager.IsParentalGateEnabled;
		if(!isVerifyed)
		{
			yield return StartCoroutine(GamePluginManager.ShareManager.ShowParentalGate((bool pIsverified) => {
				isVerifyed = pIsverified;
			}));
		}
		
		if(isVerifyed)
		{
			pAction();
		}
		// Play is restored whether the gate passed or failed.
		mPlayStatus = PlayStatus.Play;
	}
	
	protected override bool AllowUITouch
	{
		get 
		{
			// Any status other than Play blocks touches before the base rules are checked.
			if(mPlayStatus != PlayStatus.Play)
			{
				return false;
			}
			
			return base.AllowUITouch;
		}
	}
}
