/*
 * Shows an invitation popup as a coroutine, waits until it is hidden, then adds the invitation
 * times, reports the chosen button and destroys its own object. PresentInvitation runs the whole
 * life cycle. The click handlers set mClickGameButtonId and start ClosePopupByTipPosion, which
 * plays the panel's disappear animation while sliding it toward the tip point. Only one screen
 * popup runs at a time, because PresentInvitation waits on and then claims the main controller's
 * ScreenPopupIsShowing flag.
 */
using UnityEngine;
using System.Collections;
using TallenorCommon.GlobalCommon;

[RequireComponent(typeof(AudioSource))]
[AddComponentMenu("Game/Common/Invitation Present")]
public class GameInvitationPresent : MonoBehaviour
{
	public enum FinishedState
	{
		None = 0,
		Closed,
		EnterScene,
	}
	
	public GameObject popupObjectPrefab;
	public AudioClip popupSound;
	public GameObject tipObjectPrefab;
	public AudioClip tipSound;
	
		
	private TallenorUITransitionPlayer mPopupPanel;
	
		
	private bool mPopupIsShowing;
	
	
	private Vector3 mTipPos;
	private FinishedState mFinishedState;
	/// <summary>
	/// Button id passed to the close callback. Close maps to None, and if no listed button is
	/// clicked the field keeps its default value.
	/// </summary>
	private GameButtonId mClickGameButtonId;
	
	//--------------------------------------------
	//
	//	init object properties
	//
	//--------------------------------------------
	private GameMainController mMainController;
	private GameData mData;
	private GameUISpriteIDButton mCloseButton;
	
	public IEnumerator PresentInvitation(int pPresentTimes, Vector3 pTipPos, System.Action<GameButtonId> pOnPresentPopupClosed, PopupMessageTypes pMessageType = PopupMessageTypes.None)
	{
		mMainController = GameMainController.SharedController;
		mData = GameData.SharedData;
		
		var screenRootTtrans = mMainController.ScreenRootTrans;
		// pTipPos is treated as an offset from the root's world position and converted into the
		// screen root's local space, so a zero offset maps to the root's own position.
		mTipPos = screenRootTtrans.InverseTransformPoint(pTipPos + screenRootTtrans.root.position);
		mPopupPanel = null;
		mFinishedState = FinishedState.None;
		
		yield return new WaitForEndOfFrame();
		
		// With zero or fewer times no popup is shown, but the times are still added and the
		// callback still runs.
		if (pPresentTimes > 0)
		{
			// Waits for any other popup to finish, then claims the shared flag, which is released
			// only after this popup is destroyed.
			while ((mMainController.ScreenPopupIsShowing))
			{	
				yield return new WaitForEndOfFrame ();
			}
			mMainController.ScreenPopupIsShowing = true;
			
			GameObject popupObj = TallenorGlobalDefs.AddChild(screenRootTtrans.gameObject, popupObjectPrefab);
			mPopupPanel = popupObj.GetComponent<TallenorUITransitionPlayer>();
			// Keeps the tip at the panel's depth, so the closing slide moves the panel only in x
			// and y.
			mTipPos.z = mPopupPanel.transform.localPosition.z;
			
			foreach (var button in mPopupPanel.GetComponentsInChildren<GameUISpriteIDButton>())
			{
				button.onWidgetClicked += OnSpriteButtonClicked;
				button.onWidgetPressed += OnSpriteButtonPressed;
				if (button.buttonId == GameButtonId.Invitation_Close)
				{
					mCloseButton = button;
				}
			}
			
			var controller = popupObj.GetComponentInChildren<GameUiInvitationAutoController>();
			controller.PopupMessageType = pMessageType;
			
			// Turns on the mask collider and fades to half-transparent black over 0.3 s; both are
			// undone once the panel is hidden.
			mMainController.MainScreenMask.ColliderEnabled = true;
			mMainController.ScreenFadeMask(new Color(0f, 0f, 0f, 0.5f), 0.3f);
		
			mPopupPanel.Appear();
			
			if(mMainController.MusicIsOn)
			{
				GetComponent<AudioSource>().PlayOneShot(popupSound);
			}

			// The panel becomes hidden only after a button click has started
			// ClosePopupByTipPosion, so the coroutine waits here until then.
			while (!mPopupPanel.IsHided)
			{	
				yield return new WaitForEndOfFrame ();
			}

			mMainController.MainScreenMask.ColliderEnabled = false;
			mMainController.ScreenFadeMask(Color.clear, 0.3f);
			// Cleared before Destroy so the close coroutine's null check ends its loop.
			mPopupPanel = null;
			Destroy (popupObj);
			
			mMainController.ScreenPopupIsShowing = false;
		}
		
		mData.InvitationAddRemainingTimes(pPresentTimes);
		
		if(pOnPresentPopupClosed != null)
		{
			pOnPresentPopupClosed(mClickGameButtonId);	
		}
		
		Destroy (gameObject);
	}
	
	private void OnPopupOutsideClicked()
	{
		if(mPopupPanel == null)	
			return;
		
		// Closing starts only once the panel reports IsShowed.
		if(!mPopupPanel.IsShowed)
			return;

		StartCoroutine(ClosePopupByTipPosion());
	}
	
	private void OnSpriteButtonClicked(TallenorUIWidget<TallenorUISpriteButtonData> pButton)
	{
		GameUISpriteIDButton button = (GameUISpriteIDButton)pButton;
		Debug.LogWarning(button.buttonId);

		// The id is stored before the IsShowed check, so a click that does not close the panel
		// still replaces the id passed to the callback. Ids not listed here are ignored.
		switch (button.buttonId)
		{
			case GameButtonId.Invitation_Close:
				mClickGameButtonId = GameButtonId.None;
				OnPopupOutsideClicked();
				break;
			case GameButtonId.Invitation_Makeup:
				mClickGameButtonId = GameButtonId.Invitation_Makeup;
				OnPopupOutsideClicked();
				break;
			case GameButtonId.Invitation_Dressup:
				mClickGameButtonId = GameButtonId.Invitation_Dressup;
				OnPopupOutsideClicked();
				break;
			case GameButtonId.Invitation_Photo:
				mClickGameButtonId = GameButtonId.Invitation_Photo;
				OnPopupOutsideClicked();
				break;
			case GameButtonId.Invitation_SPA:
				mClickGameButtonId = GameButtonId.Invitation_SPA;
				OnPopupOutsideClicked();
				break;
			case GameButtonId.Invitation_Stage:
				mClickGameButtonId = GameButtonId.Invitation_Stage;
				OnPopupOutsideClicked();
				break;
			case GameButtonId.Invitation_Home:
				mClickGameButtonId = GameButtonId.Invitation_Home;
				OnPopupOutsideClicked();
				break;
			default:
				break;
		}

	}
	
	private void OnSpriteButtonPressed(TallenorUIWidget<TallenorUISpriteButtonData> pButton, bool pIsDown)
	{
		pButton.Pressed = pIsDown;
	}

	
	
	/// <summary>
	/// Treats the back key as the Close button. Before the popup is built, mCloseButton is null
	/// and the back key is ignored.
	/// </summary>
	public void ProcessBackEvent()
	{
		if (mCloseButton != null)
			OnSpriteButtonClicked(mCloseButton);
	}

	private IEnumerator ClosePopupByTipPosion()
	{
		if (mPopupPanel == null)
		yield break;
		
		mPopupPanel.Disappear();
		
		AnimationClip clip = mPopupPanel.GetComponent<Animation>().GetClip(mPopupPanel.disappearAnimationClip);
		// Without the disappear clip the panel still disappears but does not slide.
		if (clip == null)
		yield break;
		
		Transform panelTrans = mPopupPanel.transform;
		Vector3 startPos = panelTrans.localPosition;
		
		while ( !mPopupPanel.IsHided)
		{
			yield return new WaitForEndOfFrame();
			// PresentInvitation clears the panel once it is hidden, which can happen between
			// frames.
			if (mPopupPanel == null)
			yield break;

			// The shrinking scale is the blend factor: scale 1 keeps startPos, 0.5 gives the
			// midpoint and 0 lands on mTipPos, so the popup collapses into the tip.
			panelTrans.localPosition = Vector3.Lerp (mTipPos, startPos, panelTrans.localScale.x);
		}
		
		yield return null;
	}
}
