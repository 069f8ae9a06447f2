/*
 * Runs a one-off prompt flow. Start reads a stored preference to decide whether to show a preview
 * popup; if it is not shown, the object finishes at once. The preview's buttons can close it, open
 * the app link, or chain into a feedback popup, and every path ends in destroyRetaus, which calls
 * onRetausProcessFinished and destroys this object. The two IsShowing flags are set by each
 * popup's appear and disappear events, gate every button handler, and hold back the feedback popup
 * until the preview is gone.
 */
using TallenorCommon.GlobalCommon;
using UnityEngine;
using System.Collections;

public class GameRetaus : MonoBehaviour
{
	public delegate void OnRetausProcessFinished();
	public OnRetausProcessFinished onRetausProcessFinished;

	public GameObject previewPopupObjectPrefab;
	public GameObject feedbackPopupObjectPrefab;

	bool mRetausPopupIsShowing;
	bool mFeedBackPopupIsShowing;
	GameMainController mMainController;
	TallenorUITransitionPlayer mPreviewPopup, mFeedBackPopup;
	GameObject previewPopupObj, feedbackPopupObj;

	/// <summary>
	/// True means the popup should show on the next start. It is stored inverted: a saved 0 means
	/// show and a saved 1 means skip.
	/// </summary>
	bool mIsShowPopupLater = true;

	// Use this for initialization
	void Start ()
	{
		mMainController = GameMainController.SharedController;
		// A missing key reads as 0, so the popup shows until OnPreviewPopupDisappeared has saved a
		// 1.
		mIsShowPopupLater = PlayerPrefs.GetInt("isShowPopupLater") == 0;
		Debug.LogWarning("mIsShowPopupLater :" + mIsShowPopupLater);
		// The first version check forces the popup whatever was stored, and the flag is cleared so
		// this happens only once.
		if (GameData.SharedData.IsFristCheckNewVersion) 
		{
			mIsShowPopupLater = true;
			GameData.SharedData.IsFristCheckNewVersion = false;
		}
		if (mIsShowPopupLater)
		{
			showRetausPopup();
		} else 
		{
			StartCoroutine(destroyRetaus());
		}
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	/// <summary>
	/// If a popup is still marked as showing, this waits one end of frame, not until the popup is
	/// gone, and then notifies and destroys itself.
	/// </summary>
	IEnumerator destroyRetaus()
	{
		if (mRetausPopupIsShowing || mFeedBackPopupIsShowing)
		{
			yield return new WaitForEndOfFrame();
		}
		if (onRetausProcessFinished != null)
		{
			onRetausProcessFinished();
		}
		Destroy(gameObject);
	}	

	private void showRetausPopup()
	{
		// The popup is built under the main controller's screen root. The appear and disappear
		// events drive the IsShowing flag, and the button events drive the choices.
		previewPopupObj = TallenorGlobalDefs.AddChild(mMainController.ScreenRootTrans.gameObject, previewPopupObjectPrefab);
		mPreviewPopup = previewPopupObj.GetComponent<TallenorUITransitionPlayer>();
		mPreviewPopup.onUIAppeared += OnPreviewPopupAppeared;
		mPreviewPopup.onUIDisappeared += OnPreviewPopupDisappeared;
		
		GameUISpriteIDButton[] buttons = mPreviewPopup.GetComponentsInChildren<GameUISpriteIDButton>();
		foreach (GameUISpriteIDButton button in buttons)
		{
			button.onWidgetClicked += OnPreviewPopupButtonClicked;
			button.onWidgetPressed += OnPreviewPopupButtonPressed;
			
			UIPlaySound buttonSound = button.GetComponent<UIPlaySound>();
			if (buttonSound != null)
			{
				// Button click sounds follow the main controller's music setting.
				buttonSound.enabled = mMainController.MusicIsOn;
			}
		}
		
		GameUISwitchSpriteIDButton[] switchButtons = mPreviewPopup.GetComponentsInChildren<GameUISwitchSpriteIDButton>();
		foreach (GameUISwitchSpriteIDButton switchButton in switchButtons)
		{
			switchButton.onWidgetClicked += OnPreviewPopupSwitchButtonClicked;
			switchButton.onWidgetPressed += OnPreviewPopupSwitchButtonPressed;
			
			UIPlaySound buttonSound = switchButton.GetComponent<UIPlaySound>();
			if (buttonSound != null)
			{
				buttonSound.enabled = mMainController.MusicIsOn;
			}
		}
		
		// The mask's collider is turned on and the screen fades to black at 0.75 alpha over 0.3
		// seconds behind the popup; HideRetausPopup undoes both.
		mMainController.MainScreenMask.ColliderEnabled = true;
		mMainController.ScreenFadeMask(new Color(0f, 0f, 0f, 0.75f), 0.3f);
		
		mPreviewPopup.Appear();		
	}	
	/// <summary>
	/// Runs from the disappear event, so the exit transition has finished before the popup object
	/// is destroyed.
	/// </summary>
	private void HideRetausPopup()
	{
		mPreviewPopup.onUIAppeared -= OnPreviewPopupAppeared;
		mPreviewPopup.onUIDisappeared -= OnPreviewPopupDisappeared;
		
		GameUISpriteIDButton[] buttons = mPreviewPopup.GetComponentsInChildren<GameUISpriteIDButton>();
		foreach (GameUISpriteIDButton button in buttons)
		{
			button.onWidgetClicked -= OnPreviewPopupButtonClicked;
			button.onWidgetPressed -= OnPreviewPopupButtonPressed;
		}
		
		mMainController.MainScreenMask.ColliderEnabled = false;
		mMainController.ScreenFadeMask(Color.clear, 0.3f);
		Destroy(previewPopupObj);
	}	
	void OnPreviewPopupAppeared(TallenorUITransitionPlayer pPanel)
	{
		mRetausPopupIsShowing = true;
	}
	
	void OnPreviewPopupDisappeared(TallenorUITransitionPlayer pPanel)
	{
		HideRetausPopup();
		Debug.LogWarning("SetInt :" + mIsShowPopupLater);
		// For example, if the switch left mIsShowPopupLater true, 0 is saved and the next Start
		// reads true again. Feedback and the app link set it false, so 1 is saved.
		PlayerPrefs.SetInt("isShowPopupLater",mIsShowPopupLater?0:1);
		PlayerPrefs.Save();
		mRetausPopupIsShowing = false;
	}

	private void OnPreviewPopupSwitchButtonClicked(TallenorUIWidget<TallenorUISwitchSpriteButtonData> pItem)
	{
		// The flag only becomes true once the appear transition ends, so input during the entrance
		// is ignored.
		if (!mRetausPopupIsShowing)
		{
			return;
		}
		
		GameUISwitchSpriteIDButton tButton = (GameUISwitchSpriteIDButton)pItem;
		switch (tButton.buttonId)
		{
			case GameButtonId.Gutaus_Point:
				// The switch is flipped, and its isOn state after the flip becomes the choice of
				// whether to show the popup next time.
				tButton.IsOn = !tButton.isOn;
				mIsShowPopupLater = tButton.isOn;
				break;
		}
	}
	
	private void OnPreviewPopupSwitchButtonPressed(TallenorUIWidget<TallenorUISwitchSpriteButtonData> pItem, bool pIsDown)
	{
		if (!mRetausPopupIsShowing)
		{
			return;
		}
		
		pItem.Pressed = pIsDown;
	}
	
	private void OnPreviewPopupButtonClicked(TallenorUIWidget<TallenorUISpriteButtonData> pItem)
	{
		if (!mRetausPopupIsShowing)
		{
			return;
		}		
		
		GameUISpriteIDButton tButton = (GameUISpriteIDButton)pItem;
		switch (tButton.buttonId) 
		{
			// Close keeps mIsShowPopupLater as the switch left it.
			case GameButtonId.Gutaus_Close:
			{
				mPreviewPopup.Disappear();
				StartCoroutine(destroyRetaus());
				break;
			}
			case GameButtonId.Gutaus_FeedBack:
			{
				mIsShowPopupLater = false;
				mPreviewPopup.Disappear();
				StartCoroutine(showFeedBackPopup());
				break;
			}
			// Opens the share manager's app link, then ends the flow.
			case GameButtonId.Gutaus_GoGutaus:
			{
				mIsShowPopupLater = false;
				mPreviewPopup.Disappear();
				Application.OpenURL(GamePluginManager.ShareManager.appLinkUrl);
				StartCoroutine(destroyRetaus());
				break;
			}
		}
	}
	
	private void OnPreviewPopupButtonPressed(TallenorUIWidget<TallenorUISpriteButtonData> pItem, bool pIsDown)
	{
		if (!mRetausPopupIsShowing)
		{
			return;
		}
		
		pItem.Pressed = pIsDown;
	}	
	IEnumerator showFeedBackPopup()
	{
		// The loop waits until the preview's disappear handler has run. That handler clears the
		// mask, so the mask must be set for this popup afterwards, and the two popups never
		// overlap.
		while(mRetausPopupIsShowing)
		{
			yield return new WaitForEndOfFrame();
		}
		feedbackPopupObj = TallenorGlobalDefs.AddChild(mMainController.ScreenRootTrans.gameObject, feedbackPopupObjectPrefab);
		mFeedBackPopup = feedbackPopupObj.GetComponent<TallenorUITransitionPlayer>();
		mFeedBackPopup.onUIAppeared += OnFeedBackPopupAppeared;
		mFeedBackPopup.onUIDisappeared += OnFeedBackPopupDisappeared;
		
		GameUISpriteIDButton[] buttons = mFeedBackPopup.GetComponentsInChildren<GameUISpriteIDButton>();
		foreach (GameUISpriteIDButton button in buttons)
		{
			button.onWidgetClicked += OnFeedBackPopupButtonClicked;
			button.onWidgetPressed += OnFeedBackPopupButtonPressed;
			
			UIPlaySound buttonSound = button.GetComponent<UIPlaySound>();
			if (buttonSound != null)
			{
				buttonSound.enabled = mMainController.MusicIsOn;
			}
		}
		
		mMainController.MainScreenMask.ColliderEnabled = true;
		mMainController.ScreenFadeMask(new Color(0f, 0f, 0f, 0.75f), 0.3f);
		
		mFeedBackPopup.Appear();		
	}

	private void hideFeedBackPopup()
	{
		mFeedBackPopup.onUIAppeared -= OnFeedBackPopupAppeared;
		mFeedBackPopup.onUIDisappeared -= OnFeedBackPopupDisappeared;
		
		GameUISpriteIDButton[] buttons = mFeedBackPopup.GetComponentsInChildren<GameUISpriteIDButton>();
		foreach (GameUISpriteIDButton button in buttons)
		{
			button.onWidgetClicked -= OnFeedBackPopupButtonClicked;
			button.onWidgetPressed -= OnFeedBackPopupButtonPressed;
		}
		
		mMainController.MainScreenMask.ColliderEnabled = false;
		mMainController.ScreenFadeMask(Color.clear, 0.3f);
		Destroy(feedbackPopupObj);
	}	

	void OnFeedBackPopupAppeared(TallenorUITransitionPlayer pPanel)
	{
		mFeedBackPopupIsShowing = true;
	}
	
	void OnFeedBackPopupDisappeared(TallenorUITransitionPlayer pPanel)
	{
		// Unhooks and destroys the feedback popup. The flow was already ended when its close was
		// requested.
		hideFeedBackPopup();
		mFeedBackPopupIsShowing = false;
	}
	
	private void OnFeedBackPopupButtonClicked(TallenorUIWidget<TallenorUISpriteButtonData> pItem)
	{
		if (!mFeedBackPopupIsShowing)
		{
			return;
		}
		
		GameUISpriteIDButton tButton = (GameUISpriteIDButton)pItem;
		switch (tButton.buttonId) 
		{
			// Closing the feedback popup ends the whole flow.
			case GameButtonId.FeedBack_Close:
			{
				mFeedBackPopup.Disappear();
				StartCoroutine(destroyRetaus());
				break;
			}
		}
	}
	
	private void OnFeedBackPopupButtonPressed(TallenorUIWidget<TallenorUISpriteButtonData> pItem, bool pIsDown)
	{
		if (!mFeedBackPopupIsShowing)
		{
			return;
		}
		
		pItem.Pressed = pIsDown;
	}	
	/// <summary>
	/// Closes whichever popup has finished appearing and ends the flow. While neither flag is set,
	/// such as during an entrance, it does nothing.
	/// </summary>
	public void ProcessBackEvent()
	{
		if (mRetausPopupIsShowing)
		{
			mPreviewPopup.Disappear();
			StartCoroutine(destroyRetaus());
		} else if (mFeedBackPopupIsShowing)
		{
			mFeedBackPopup.Disappear();
			StartCoroutine(destroyRetaus());
		}
	}
}
