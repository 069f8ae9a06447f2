/*
 * Keeps one persistent store controller that opens either the mini store or the full store as a
 * manager spawned from a prefab, then supervises it until it closes. The public coroutines first
 * decide whether to show anything: Group B users outside the Map scene get a direct Unlock_All
 * purchase instead. Otherwise ShowStore checks the store limit, masks the screen, spawns the
 * manager, bridges its events, waits on two flags and tears everything down. Manager events come
 * back through OnStoreProcessEvent, which can chain from the mini store into the full store and
 * passes each event on to onStoreEvent. ShowStore does not spawn a new manager while mStoreManager
 * is still set.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using TallenorCommon.GlobalCommon;

/// <summary>
/// Game store controller.
/// </summary>
public class GameStoreController : MonoBehaviour {
	/// <summary>
	/// Outcome codes a store manager sends to the controller, which passes them on to onStoreEvent
	/// listeners; purchase results are sent as they happen, and the last recorded value is sent
	/// again when the manager's UI closes.
	/// </summary>
	public enum EventState : int {
		None,
		Closed,			// Closed by UI
		EnterStore,
		BuySuccessful,	// Buy Success
		BuyFailed,		// Buy Failed
		Restored
	}

	public	delegate	void	OnStoreEvent(EventState pState);
	public	OnStoreEvent			onStoreEvent;
	public	event		Action<string>	onStoreProductButtonClickEvent;
	public	event		Action<EventState>	onStoreProcressButtonClickEvent;

	// Singleton
	private	static		GameStoreController	mSharedController	= null;
	/// <summary>
	/// Set by the first instance's Awake and null until then.
	/// </summary>
	public	static		GameStoreController	SharedController	{
		get {
			return mSharedController;
		}
	}

	/// <summary>
	/// Resource names loaded with Resources.Load in ShowStore; the gp prefab replaces the normal
	/// one for Group B users, and the mini and normal names also form the Source parameter in
	/// PSDKGotToStore.
	/// </summary>
	public	string		miniStoreObjectPrefabName	= "common_mini_store";
	public	string		normalStoreObjectPrefabName	= "common_normal_store";
	public	string		gpStoreObjectPrefabName		= "common_gp_store";

	private	GameMainController		mMainController;
	/// <summary>
	/// True while UpdateProductInfosAndShowMiniStore awaits ShowStore; OnStoreProcessEvent uses it
	/// to close the mini store after a successful purchase.
	/// </summary>
	private	bool					mMiniStoreIsProcessing;
	private	bool					mNormalStoreIsProcessing;
	private	GameStoreManagerBase	mStoreManager;
	/// <summary>
	/// Set once ShowStore has spawned a manager; the Closed or EnterStore events clear it, which
	/// releases ShowStore's first wait loop, and teardown clears it again.
	/// </summary>
	private	bool					mStoreIsProcessing;
	/// <summary>
	/// True only while the store-limit check runs; ProcessBackEvent swallows back presses during
	/// that time.
	/// </summary>
	private	bool					mIsUpdatingStoreProductInfo;
	/// <summary>
	/// Remembered so that the chained EnterStore call in OnStoreProcessEvent and the teardown in
	/// ShowStore both use the caller's choice.
	/// </summary>
	private	bool					mShouldCheckScenePopup;

	/// <summary>
	/// Raises the awake event.
	/// </summary>
	void Awake () {
		// A second instance removes only this component, so the first one stays the shared
		// controller.
		if(mSharedController != null) {
			Destroy(this);
			return;
		}

		DontDestroyOnLoad(this);
		mSharedController	= this;
	}

	/// <summary>
	/// Raises the start event.
	/// </summary>
	void Start () {
		mIsUpdatingStoreProductInfo	= false;
		mMainController				= GameMainController.SharedController;
	}

	/// <summary>
	/// Raises the update event.
	/// </summary>
	void Update () {
	}

	/// <summary>
	/// Updates the product infos and show mini store.
	/// </summary>
	/// <returns><c>true</c>, if product info and show mini store was updated, <c>false</c> otherwise.</returns>
	/// <param name="pProductId">P product identifier.</param>
	public IEnumerator UpdateProductInfosAndShowMiniStore (GameStoreProductId pProductId, bool pCheckScenePopup = true) {
		bool canDisplay = true;
		// Group B users outside the Map scene go straight to the Unlock_All purchase flow and see
		// no store.
		if(GameData.SharedData.Group == UserGroup.B && GameMainController.SharedController.CurSceneId != GameSceneId.Map) {
			GameStoreProductId storeProductId = GameStoreProductId.Unlock_All;
			yield return StartCoroutine(GamePluginManager.ShareManager.StoreKitPurchaseProduct(GamePluginManager.ShareManager.StoreProductBundleIdentifier(storeProductId)));
			canDisplay = false;
		}
		if(canDisplay) {
			mMiniStoreIsProcessing	= true;
			// The flag stays true for the whole store lifetime, so StoreIsProcessing reports a
			// store that is open, not only one that is being created.
			yield return StartCoroutine(ShowStore(false, pProductId, pCheckScenePopup));
			mMiniStoreIsProcessing	= false;
		}
		
	}

	/// <summary>
	/// Updates the product infos and enter store.
	/// </summary>
	/// <returns><c>true</c>, if product infos and enter store was updated, <c>false</c> otherwise.</returns>
	public IEnumerator UpdateProductInfosAndEnterStore (bool pCheckScenePopup = true) {
		bool canDisplay	= true;
		if(GameData.SharedData.Group == UserGroup.B && GameMainController.SharedController.CurSceneId != GameSceneId.Map) {
			GameStoreProductId	storeProductId	= GameStoreProductId.Unlock_All;
			yield return StartCoroutine(GamePluginManager.ShareManager.StoreKitPurchaseProduct(GamePluginManager.ShareManager.StoreProductBundleIdentifier(storeProductId)));
			canDisplay = false;
		}
		if(canDisplay) {
			mNormalStoreIsProcessing	= true;
			// The product id is used only by the mini store branch of ShowStore; Unlock_All just
			// fills the parameter here.
			yield return StartCoroutine(ShowStore(true, GameStoreProductId.Unlock_All, pCheckScenePopup));
			mNormalStoreIsProcessing	= false;
		}
	}

	/// <summary>
	/// Updates the store product item price labels.
	/// </summary>
	/// <returns></returns>
	public	void	UpdateStoreProductItemPriceLabels () {
		if(mStoreManager != null) {
			mStoreManager.UpdateStoreProductItemPriceLabels();
		}
	}

	public	bool	StoreProductInfoIsUpdating	{
		get	{
			return	mIsUpdatingStoreProductInfo;
		}
	}

	public	bool	StoreIsProcessing	{
		get	{
			return	(mMiniStoreIsProcessing || mNormalStoreIsProcessing);
		}
	}

	/// <summary>
	/// Starts the disappear store.
	/// </summary>
	public	void	StartDisappearStore () {
		if(mStoreManager != null) {
			mStoreManager.StartDisappear();
		}
	}

	/// <summary>
	/// Processes the back event.
	/// </summary>
	public	bool	ProcessBackEvent () {
		// Returns true when the back press is consumed. During the store-limit check it is ignored
		// outright; while a store is open it is forwarded to the manager, but only if that
		// manager's UI is still up.
		if(mIsUpdatingStoreProductInfo) {
			return	true;
		}
		
		if(mStoreIsProcessing) {
			if(mStoreManager != null && mStoreManager.StoreIsProcessing) {
				mStoreManager.ProcessBackEvent();
			}
			return	true;
		}

		return	false;
	}

	/// <summary>
	/// Gets the store manager.
	/// </summary>
	/// <value>The store manager.</value>
	public	GameStoreManagerBase	StoreManager	{
		get	{
			return	mStoreManager;
		}
	}

	/// <summary>
	/// Shows the store.
	/// </summary>
	/// <returns>The store.</returns>
	/// <param name="pNormalStore">If set to <c>true</c>, show normal store.</param>
	private	IEnumerator		ShowStore(bool pNormalStore, GameStoreProductId pProductId, bool pCheckScenePopup) {
		// Group B always gets the full store, even when the mini store was requested.
		if (GameData.SharedData.Group == UserGroup.B)
			pNormalStore = true;

		mShouldCheckScenePopup	= pCheckScenePopup;

		// Waits for the previous store's teardown to finish; this is what lets the EnterStore
		// chain open the full store only after the mini store is gone.
		while(mStoreManager != null) {
			yield return	new WaitForEndOfFrame();
		}
		
		mIsUpdatingStoreProductInfo	= true;
		bool	canEntered	= false;
		// The callback sets canEntered only when the limit check passes; if the check fails, the
		// coroutine ends without touching mStoreIsProcessing.
		yield return	StartCoroutine(GameGlobalDefs.CheckStoreLimit((bool pResult) => {
			if(pResult) {
				canEntered	= true;
			}
		}));
		mIsUpdatingStoreProductInfo	= false;
		if(canEntered) {
				// A request that passed the checks while another store is already open stops here.
				if(mStoreIsProcessing) {
					yield break;
				}
				
				mStoreIsProcessing	= true;

				// When asked to, waits for any screen popup to close and then masks the screen;
				// teardown removes the mask under the same condition.
				if(mShouldCheckScenePopup) {
					while(mMainController.ScreenPopupIsShowing) {
						yield return	new WaitForEndOfFrame();
					}

					mMainController.ShowScreenMask(true);
				}

				GameObject	storeManagerObject	= null;
				if(pNormalStore) {
					storeManagerObject	= Instantiate(Resources.Load (GameData.SharedData.Group == UserGroup.B ? gpStoreObjectPrefabName : normalStoreObjectPrefabName)) as GameObject;
					if(storeManagerObject != null) {
						GameNormalStoreManager	normalStoreManager	= storeManagerObject.GetComponent<GameNormalStoreManager>();
						normalStoreManager.onStoreEvent	+= OnStoreProcessEvent;
						mStoreManager	= normalStoreManager;
					}
				}
				else {
					storeManagerObject	= Instantiate(Resources.Load (miniStoreObjectPrefabName)) as GameObject;
					if(storeManagerObject != null) {
						GameMiniStoreManager	miniStoreManager	= storeManagerObject.GetComponent<GameMiniStoreManager>();
						miniStoreManager.SingleStoreProductId	= pProductId;
						miniStoreManager.onStoreEvent			+= OnStoreProcessEvent;
						mStoreManager	= miniStoreManager;
					}
				}

				// Outside subscribers to these controller events are attached to the manager for
				// its lifetime and detached before mStoreManager is cleared.
				if(onStoreProductButtonClickEvent != null) {
					mStoreManager.onStoreProductButtonClickEvent	+= onStoreProductButtonClickEvent;
				}
				
				if(onStoreProcressButtonClickEvent != null) {
					mStoreManager.onStoreProcessButtonClickEvent	+= onStoreProcressButtonClickEvent;
				}

				// Called after mStoreManager is set, so the name is not empty and the duration
				// timer really starts. Example: a mini store in a scene named Level gives
				// Level_MiniStore_duration_unlocked.
				string tStorePopupEventName = GetStorePopupEveneName();
				PSDKStorePopupDurationTime(tStorePopupEventName, true);

				// The first wait ends when OnStoreProcessEvent clears mStoreIsProcessing on Closed
				// or EnterStore; the second waits for the manager's own UI to finish disappearing.
				while(mStoreIsProcessing) {
					yield return	new WaitForEndOfFrame();
				}

				while(mStoreManager != null && mStoreManager.StoreIsProcessing) {
					yield return	new WaitForEndOfFrame();
				}

				PSDKStorePopupDurationTime(tStorePopupEventName, false);

				// The manager also destroys its own object at the end of its ShowStore.
				Destroy(storeManagerObject);

				if(mShouldCheckScenePopup) {
					mMainController.ShowScreenMask(false);
				}

				if(onStoreProductButtonClickEvent != null) {
					mStoreManager.onStoreProductButtonClickEvent	-= onStoreProductButtonClickEvent;
				}
				
				if(onStoreProcressButtonClickEvent != null) {
					mStoreManager.onStoreProcessButtonClickEvent	-= onStoreProcressButtonClickEvent;
				}

				// Clearing mStoreManager releases any ShowStore call waiting at its first loop.
				mStoreManager		= null;
				mStoreIsProcessing	= false;
		}
	}

	/// <summary>
	/// Raises the store process event event.
	/// </summary>
	/// <param name="pState">P state.</param>
	private	void	OnStoreProcessEvent(EventState pState) {
		// Reacts to a manager event, then forwards every event, handled here or not, to
		// onStoreEvent.
		switch(pState) {
		case EventState.EnterStore:
			// The mini store's request to open the full store. The new ShowStore waits until this
			// store's teardown clears mStoreManager, and it reuses the same scene-popup choice.
			StartCoroutine(UpdateProductInfosAndEnterStore(mShouldCheckScenePopup));
			mStoreIsProcessing	= false;
			break;
		case EventState.BuySuccessful:
			// A successful purchase made from the mini store closes it; the full store stays open
			// after a purchase.
			if(mMiniStoreIsProcessing) {
				StartDisappearStore();
			}
			break;
		case EventState.Closed:
			// Only Closed and EnterStore end ShowStore's first wait loop.
			mStoreIsProcessing	= false;
			break;
		case EventState.BuyFailed:
			break;
		}

		if(onStoreEvent != null) {
			onStoreEvent(pState);
		}
	}

	#region Analytics logic
	/// <summary>
	/// Track analytics event : store entered from the current scene
	/// </summary>
	private	void	PSDKGotToStore()
	{
		string tGotToStoreName;
		var	tCurSceneId	= mMainController.CurSceneId;
		// Counts an entry only for scenes that have a stored name. The source is that name
		// followed by the normal prefab name on the Map scene, or by the mini prefab name in any
		// other scene.
		if(GameData.SharedData.mSceneName.ContainsKey(tCurSceneId))
		{
			tGotToStoreName = GameData.SharedData.mSceneName[tCurSceneId];
			if(tCurSceneId == GameSceneId.Map)
			{
				// Normal store 
				tGotToStoreName += normalStoreObjectPrefabName;
			}
			else
			{
				// Mini store
				tGotToStoreName += miniStoreObjectPrefabName;
			}
			Dictionary <string,string> tEventParams = new Dictionary<string, string>();
			// Source
			tEventParams.Add("Source",tGotToStoreName);
			TallenorAdRewardController.SharedController.ActivitiesNumberCount("Got_to_Store", tEventParams);
		}
	}

	/// <summary>
	/// Track analytics event : store popup DurationTime
	/// </summary>
	/// <param name="pEvnetName">Evnet name</param>
	/// <param name="isTimeStart">whether start</param>
	private	void	PSDKStorePopupDurationTime(string pEvnetName, bool isTimeStart)
	{
		// An empty name, which GetStorePopupEveneName returns when no manager is set, skips
		// timing.
		if(string.IsNullOrEmpty(pEvnetName))
			return;
		
		if(isTimeStart){
			TallenorAdRewardController.SharedController.ActivitiesTimeCountNotWithPara(pEvnetName);
		}else{
			TallenorAdRewardController.SharedController.EndActivitiesTimeCountNotWithPara(pEvnetName);
		}
	}


	/// <summary>
	/// Builds the duration event name from the current manager: MainStore_duration_unlocked for the
	/// full store, or the scene name plus _MiniStore_duration_unlocked for the mini store. Returns
	/// an empty string when there is no manager.
	/// </summary>
	private	string	GetStorePopupEveneName()
	{
		string tEvent = "_duration_unlocked";
		string tSceneName = GameMainController.SharedController.CurSceneName;

		if(mStoreManager != null)
		{
			if (mStoreManager is GameMiniStoreManager)
				tEvent = tSceneName + "_MiniStore" + tEvent;
			else
				tEvent = "MainStore" + tEvent;
			
			return tEvent;
		}
		
		return string.Empty;
	}
	#endregion

}
