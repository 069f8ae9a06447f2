/*
 * Shows a modal lock overlay over a scene and waits until the player picks the map, completes a
 * purchase, presses back, or the remaining-time countdown runs out; then it reports the recorded
 * button id and destroys itself. Start launches ShowLockMask, which waits for the shared popup
 * slot, builds the overlay from the prefab, wires its buttons and dims the screen. It then opens
 * ShowMiniStore or ShowMiniStoreSecond according to mSelfLockMaskType, and button clicks can
 * reopen them later. Each finishing path records mClickedButtonId and clears
 * mSceneLockMaskIsProcessing; the coroutine waits on that flag before tearing down.
 */
using UnityEngine;

using System.Collections;

using TallenorCommon.GlobalCommon;



public class GameSceneLockMask : MonoBehaviour
{
	/// <summary>
	/// Receives the id recorded by whichever path ended the mask: Common_Map for the map button,
	/// back or countdown expiry, and Store_Mini_BuySucceed after a successful purchase.
	/// </summary>
	public delegate void OnSceneLockMaskProcessFinished ( GameButtonId pButtonId );
	
	
	public OnSceneLockMaskProcessFinished		onSceneLockMaskProcessFinished;
	
	
	public GameObject	lockMaskObjectPrefab;
	
	
	public bool SceneLockMaskIsProcessing
	{
		get { return mSceneLockMaskIsProcessing; }
	}
	
	/// <summary>
	/// Set true once the overlay is built and cleared by a finishing path; the click and press
	/// handlers ignore input while it is false.
	/// </summary>
	private bool				mSceneLockMaskIsProcessing;
	
	
	private GameMainController	mMainController;
	
	private GameButtonId		mClickedButtonId;
	
	
	private GameObject			mLockMasktObj;
	
	
	private GameStoreController	mStoreController;
	
	/// <summary>
	/// Set true when ShowLockMask starts and cleared when a store coroutine ends; while it is true,
	/// clicks and back events cannot close the mask.
	/// </summary>
	private bool				mIsProcessingStore;
	
	private bool				mShowLockMaskAgain		= true;
	
	
	/// <summary>
	/// Decides which store coroutine opens automatically and which one the unlock and left-time
	/// buttons reopen.
	/// </summary>
	public GameSceneLockMaskType	mSelfLockMaskType	= GameSceneLockMaskType.ShowLockFirst;
	
	/// <summary>
	/// Only the setter is public. The owning scene sets it so the overlay can pick the store
	/// product and decide whether the countdown button is shown.
	/// </summary>
	public GameSceneId				OwenerSceneId
	{
		private get;
		set;
	}
	
	
	
	
	private void Start ()
	{
		mMainController					= GameMainController.SharedController;
		mStoreController				= GameStoreController.SharedController;
		
		mClickedButtonId				= GameButtonId.None;
		mSceneLockMaskIsProcessing		= false;
		
		StartCoroutine( ShowLockMask() );
	}
	
	
	
	/// <summary>
	/// Drives the whole lifetime in order: wait for a free popup slot, build and wire the overlay,
	/// open the store, wait for a finishing path and an idle store, then undo every setup step and
	/// notify the listener.
	/// </summary>
	private IEnumerator ShowLockMask ()
	{
		mIsProcessingStore				= true;
		
		
		yield return new WaitForEndOfFrame();
		
		
		// ScreenPopupIsShowing is a single popup slot shared with other popups such as the
		// screenshot preview; it is polled each frame until free and then claimed.
		while( mMainController.ScreenPopupIsShowing )
		{
			yield return new WaitForEndOfFrame();
		}
		
		mMainController.ScreenPopupIsShowing		= true;

		mSceneLockMaskIsProcessing		= true;
		
		
		
		// Removes any overlay left from an earlier build so only one instance hangs under the
		// screen root.
		if( mLockMasktObj != null )
		{
			Destroy( mLockMasktObj );
		}
		
		
		mLockMasktObj					= TallenorGlobalDefs.AddChild( mMainController.ScreenRootTrans.gameObject, lockMaskObjectPrefab );

		// Add buttons actions.
		GameUISpriteIDButton reaminingTimeIDButton = null;
		// Every ID button gets the click and press handlers, and its click sound follows the music
		// setting; the left-time button is also remembered for the countdown logic below.
		GameUISpriteIDButton[] buttons			= mLockMasktObj.GetComponentsInChildren<GameUISpriteIDButton>();
		foreach( GameUISpriteIDButton button in buttons )
		{
			if( button.buttonId == GameButtonId.SceneLock_LeftTime )
			{
				reaminingTimeIDButton	= button;
			}
			
			button.onWidgetClicked			+= OnSpriteButtonClicked;
			button.onWidgetPressed			+= OnSpriteButtonPressed;
			
			UIPlaySound buttonSound			= button.GetComponent<UIPlaySound>();
			if( buttonSound != null )
			{
				buttonSound.enabled				= mMainController.MusicIsOn;
			}
		}

		// Process reaminingTimeIDButton.
		if( GameData.SharedData.isFristLockGroomScene )
		{
			if( reaminingTimeIDButton != null )
			{
				reaminingTimeIDButton.gameObject.SetActive( false );		// Not show when it is at the first time lock Groom Dress scene.
			}
		}
		else if( reaminingTimeIDButton != null )
		{
			if( OwenerSceneId == GameSceneId.GroomDress )	// Only show reaminingTimeIDButton when the scene is Groom Dress scene.
			{
				reaminingTimeIDButton.gameObject.SetActive( true );
				
				UILabel remainingTimeLabel 				= reaminingTimeIDButton.GetComponentInChildren<UILabel>();
				// When the countdown reaches zero it ends the mask with Common_Map.
				StartCoroutine( UpdateRemainingTimeLabel ( remainingTimeLabel ) );
			}
			else
			{
				reaminingTimeIDButton.gameObject.SetActive( false );
			}
		}

		// Turns on the main screen mask's collider, moves it to z 0.01 and fades it to
		// half-transparent black over 0.3 seconds; the saved position is restored during teardown.
		mMainController.MainScreenMask.ColliderEnabled	= true;

		Vector3 savedScreenMaskPos			= mMainController.MainScreenMask.transform.localPosition;
		mMainController.MainScreenMask.transform.localPosition	= new Vector3( 0f, 0f, 0.01f );
		mMainController.ScreenFadeMask( new Color( 0f, 0f, 0f, 0.5f ), 0.3f );
		
		switch( mSelfLockMaskType )
		{
		// ShowLockFirst shows the overlay for half a second before starting the purchase flow.
		case GameSceneLockMaskType.ShowLockFirst:
			yield return new WaitForSeconds(0.5f);	
			StartCoroutine( ShowMiniStore() );
			break;
		case GameSceneLockMaskType.ShowMiniStoreFirst:
			yield return new WaitForEndOfFrame();	// Preventing fast-click problem while the popup is showing.
			StartCoroutine( ShowMiniStoreSecond () );

			break;
		}
		
		
		// After a finishing path clears the flag, it still waits for the store controller to go
		// idle, so teardown never runs under an open store.
		while( mSceneLockMaskIsProcessing )
		{
			yield return new WaitForEndOfFrame();
		}
		
		
		while( mStoreController.StoreIsProcessing )
		{
			yield return new WaitForEndOfFrame();
		}
		
		
		// Teardown reverses setup: unhook handlers, fade out, free the popup slot, disable the
		// mask collider, restore its position and destroy the overlay.
		foreach( GameUISpriteIDButton button in buttons )
		{
			button.onWidgetClicked			-= OnSpriteButtonClicked;
			button.onWidgetPressed			-= OnSpriteButtonPressed;
		}
		mMainController.ScreenFadeMask( Color.clear, 0.3f );
		
		mMainController.ScreenPopupIsShowing		= false;
		
		mMainController.MainScreenMask.ColliderEnabled	= false;
		mMainController.MainScreenMask.transform.localPosition	= savedScreenMaskPos;

		Destroy( mLockMasktObj );
		
		if( onSceneLockMaskProcessFinished != null )
		{
			onSceneLockMaskProcessFinished( mClickedButtonId );
		}
		
		Destroy( gameObject );

		mClickedButtonId				= GameButtonId.None;
	}
	
	
	
	/// <summary>
	/// Ignored while a store flow runs or after the mask has finished. Map ends the mask with
	/// Common_Map; unlock and left-time reopen the store coroutine for the current mask type; any
	/// other id does nothing.
	/// </summary>
	private void OnSpriteButtonClicked ( TallenorUIWidget<TallenorUISpriteButtonData> pItem )
	{


		if( mStoreController.StoreIsProcessing || mIsProcessingStore)
		{
			return;
		}
		
		if( !mSceneLockMaskIsProcessing )
		{
			return;
		}
		
		GameUISpriteIDButton btn				= (GameUISpriteIDButton) pItem;
		
		switch ( btn.buttonId )
		{
		case GameButtonId.Common_Map:
			mClickedButtonId				= GameButtonId.Common_Map;
			mSceneLockMaskIsProcessing		= false;
			break;
		case GameButtonId.SceneLock_UnLock:
		case GameButtonId.SceneLock_LeftTime:
			Debug.LogWarning("aaaa");
			switch( mSelfLockMaskType )
			{
			case GameSceneLockMaskType.ShowLockFirst:
				StartCoroutine( ShowMiniStore() );
				break;
			case GameSceneLockMaskType.ShowMiniStoreFirst:
				StartCoroutine( ShowMiniStoreSecond() );
				break;
			}

			break;
		}
	}
	
	/// <summary>
	/// Picks a product from the owner scene and falls back to Unlock_All with a warning for scenes
	/// not listed. It hides the overlay, listens to store events and opens the controller's mini
	/// store, then polls until the store stops processing. After that it clears mIsProcessingStore,
	/// unsubscribes and shows the overlay again; a BuySuccessful event in the meantime ends the
	/// mask.
	/// </summary>
	protected IEnumerator ShowMiniStoreSecond ()
	{
		GameStoreProductId productId = GameStoreProductId.Unlock_All;
		
		if( OwenerSceneId == GameSceneId.Spa )
		{
			productId = GameStoreProductId.SceneLimitation_Spa;
		}
		else if( OwenerSceneId == GameSceneId.Photo )
		{
			productId = GameStoreProductId.SceneLimitation_Photo;
		}
		else if( OwenerSceneId == GameSceneId.GroomDress )
		{
			productId = GameStoreProductId.SceneLimitation_Dance;
		} else if( OwenerSceneId == GameSceneId.Role )
		{
			productId = GameStoreProductId.SceneLimitation_Home;
		} else if( OwenerSceneId == GameSceneId.Dance )
		{
			productId = GameStoreProductId.RemoveAds;
		}
		else
		{
			Debug.LogWarning ( "[SceneLock - MiniStore] Invalid Scene Id." );
		}
		
		
		mLockMasktObj.SetActive( false );
		
		mStoreController.onStoreEvent			+= OnStoreProcessFinished;
		StartCoroutine( mStoreController.UpdateProductInfosAndShowMiniStore( productId, false ) );

		while( mStoreController.StoreIsProcessing )
		{
			yield return new WaitForEndOfFrame();
		}
		mIsProcessingStore						= false;
		
		mStoreController.onStoreEvent			-= OnStoreProcessFinished;
		
		mLockMasktObj.SetActive( true );
	}

	/// <summary>
	/// Hides the overlay, runs the store-limit check, then buys the scene's product directly
	/// through the plugin manager rather than opening the mini store.
	/// </summary>
	protected IEnumerator ShowMiniStore ()
	{
		mLockMasktObj.SetActive( false );

		bool canEntered									= false;
		yield return StartCoroutine( GameGlobalDefs.CheckStoreLimit ( (pResult) => { if( pResult ) canEntered = true; } ) );

		GameStoreProductId productId = GameStoreProductId.Unlock_All;
		
		if( OwenerSceneId == GameSceneId.Spa )
		{
			productId = GameStoreProductId.SceneLimitation_Spa;
		}
		else if( OwenerSceneId == GameSceneId.Photo )
		{
			productId = GameStoreProductId.SceneLimitation_Photo;
		}
		else if( OwenerSceneId == GameSceneId.GroomDress )
		{
			productId = GameStoreProductId.SceneLimitation_Dance;
		} else if( OwenerSceneId == GameSceneId.Role )
		{
			productId = GameStoreProductId.SceneLimitation_Home;
		}
		else
		{
			Debug.LogWarning ( "[SceneLock - MiniStore] Invalid Scene Id." );
		}

		string pTargetProductBundleIdentfier = GamePluginManager.ShareManager.StoreProductBundleIdentifier ( productId );
		// An empty bundle identifier means there is nothing to buy, so the purchase is skipped.
		if (pTargetProductBundleIdentfier == string.Empty) {
			mIsProcessingStore = false;
			yield break;
		}
		
		yield return StartCoroutine( GamePluginManager.ShareManager.StoreKitPurchaseProduct ( pTargetProductBundleIdentfier ) );
		
		// Only a result of 1 counts as success and ends the mask through OnStoreProcessFinished;
		// any other value shows the overlay again so the player can retry or leave.
		if ( GamePluginManager.ShareManager.WorkProcessResult == 1 ) {
			OnStoreProcessFinished ( GameStoreController.EventState.BuySuccessful );
		}
		
		mLockMasktObj.SetActive( true );
		mIsProcessingStore						= false;
	}
	
	
	
	/// <summary>
	/// Press visuals update only while the mask is active.
	/// </summary>
	private void OnSpriteButtonPressed ( TallenorUIWidget<TallenorUISpriteButtonData> pItem, bool pIsDown )
	{
		if( !mSceneLockMaskIsProcessing )
		{
			return;
		}
		
		pItem.Pressed									= pIsDown;
	}
	
	/// <summary>
	/// Stops at once if the label is missing. Otherwise it rereads UnlockRemainingTimespan every
	/// second and writes it as hh:mm:ss; for example, 1 h 5 min 9 s shows 01:05:09. When the span
	/// is no longer positive, it hides the label and ends the mask as if the map button had been
	/// clicked.
	/// </summary>
	private IEnumerator UpdateRemainingTimeLabel ( UILabel pRemainingTimeLabel )
	{
		yield return new WaitForEndOfFrame();
		
		if( pRemainingTimeLabel == null )
		{
			yield break;
		}
		
		System.TimeSpan remainingTime		= GameData.SharedData.UnlockRemainingTimespan;
		while( remainingTime.TotalSeconds > 0 )
		{
			string timeText					= string.Format ( "{0:D2}:{1:D2}:{2:D2}", remainingTime.Hours, remainingTime.Minutes, remainingTime.Seconds );
			pRemainingTimeLabel.text		= timeText;
			
			yield return new WaitForSeconds ( 1f );
			
			remainingTime					= GameData.SharedData.UnlockRemainingTimespan;
		}
		
		pRemainingTimeLabel.gameObject.SetActive( false );
		
		mClickedButtonId					= GameButtonId.Common_Map;
		mSceneLockMaskIsProcessing			= false;
	}
	
	
	
	#region Store Functions
	
	/// <summary>
	/// ShowMiniStoreSecond reaches this through store events, and ShowMiniStore calls it directly.
	/// Only BuySuccessful changes state; entering, closing or a failed purchase leave the mask
	/// open.
	/// </summary>
	public void OnStoreProcessFinished ( GameStoreController.EventState pState )
	{
		switch ( pState )
		{
		case GameStoreController.EventState.EnterStore: 
			break;
		case GameStoreController.EventState.BuySuccessful:
			mClickedButtonId				= GameButtonId.Store_Mini_BuySucceed;
			mSceneLockMaskIsProcessing		= false;
			break;
		case GameStoreController.EventState.Closed:
		case GameStoreController.EventState.BuyFailed:
			break;
		}
	}
	
	#endregion
	
	#region Back Button Functions
	
	/// <summary>
	/// The store controller gets the back event first. If it consumes the event, or a store flow is
	/// still running, nothing else happens; otherwise the mask ends with Common_Map.
	/// </summary>
	public void ProcessBackEvent ()
	{
		if( mStoreController.ProcessBackEvent() )
		{
			return;
		}
		
		if( mIsProcessingStore )
		{
			return;
		}
		
		mClickedButtonId				= GameButtonId.Common_Map;
		mSceneLockMaskIsProcessing		= false;
	}
	
	#endregion
}
