/*
 * Runs one store popup from start to end; subclasses specialise it by setting up buttons and
 * handling extra actions. Start launches ShowStore, which builds the store UI under the screen
 * root, calls InitUI and then InitStoreProductItems, and plays the appear transition. It then
 * waits for the disappear transition to finish, cleans up, reports the last recorded EventState
 * through onStoreEvent and destroys itself. mPlayStatus gates input: clicks and presses are
 * handled only in StorePlay, which is set when the UI appears and again after each purchase or
 * restore finishes. Purchases run in a spawned GameStoreProductPurchase, whose completion callback
 * turns the result into an EventState and raises onStoreEvent.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using TallenorCommon.GlobalCommon;

/// <summary>
/// Game store manager base.
/// </summary>
public abstract class GameStoreManagerBase : MonoBehaviour {
	/// <summary>
	/// Receives purchase results while the store is open and the final state when the UI closes;
	/// the controller subscribes right after spawning the manager.
	/// </summary>
	public	delegate	void	OnStoreEvent(GameStoreController.EventState pState);
	public	OnStoreEvent				onStoreEvent;
	public	event		Action<string>	onStoreProductButtonClickEvent;
	public	event		Action<GameStoreController.EventState>	onStoreProcessButtonClickEvent;

	public	string			uiStoreUIAtlasResourceName;
	public	GameObject		uiStoreObjectPrefab;

	public	GameObject		storeProductPurchaseObjectPrefab;

	/// <summary>
	/// StorePlay accepts input; StorePreview blocks it while a purchase runs; StoreRestore marks a
	/// running restore so that the finish handler reports Restored.
	/// </summary>
	protected	enum PlayStatus : int {
		None,
		StorePlay,
		StorePreview,
		StoreRestore
	}
	protected	PlayStatus					mPlayStatus;

	protected	UIAtlas						mStoreUIAtlas;
	protected	GameMainController			mMainController;
	protected	GameObject					mStoreObject;
	/// <summary>
	/// True from the start of ShowStore until the disappear transition ends; the controller polls
	/// it through StoreIsProcessing.
	/// </summary>
	private		bool						mStoreIsProcessing;
	protected	TallenorUITransitionPlayer		mStoreTransition;
	protected	List<GameUIStoreProductSpriteButton>	mProductButtons;
	/// <summary>
	/// The last outcome, sent to onStoreEvent when the UI closes; Close, back and StartDisappear
	/// set it to Closed before the disappear starts.
	/// </summary>
	protected	GameStoreController.EventState		mEventState;

	/// <summary>
	/// Non-null while a purchase or restore object is running; new purchase requests are refused
	/// until the finish handler clears it.
	/// </summary>
	protected	GameStoreProductPurchase	mGameStoreProductPurchase;
	/// <summary>
	/// The product being bought, or null during a restore; the finish handler tells the two cases
	/// apart by this field.
	/// </summary>
	protected	TallenorStoreProductItemData	mCurProductItemData;


	/// <summary>
	/// Start this instance.
	/// </summary>
	void Start () {
		mMainController		= GameMainController.SharedController;
		mStoreIsProcessing	= false;
		mEventState		= GameStoreController.EventState.None;

		StartCoroutine(ShowStore());
	}
	
	/// <summary>
	/// Update this instance.
	/// </summary>
	void Update () {
	}

	/// <summary>
	/// Shows the store.
	/// </summary>
	/// <returns>The store.</returns>
	private	IEnumerator	ShowStore () {
		// Waits until the end of the frame before building anything; the flag check that follows
		// stops a second run from building a second UI.
		yield return	new WaitForEndOfFrame();
		if(mStoreIsProcessing) {
			yield break;
		}

		mStoreIsProcessing	= true;

		if(mStoreObject != null) {
			Destroy(mStoreObject);
		}

		// The atlas is loaded by name in the version that matches the device, and the UI prefab is
		// added as a child of the screen root.
		mStoreUIAtlas	= TallenorPlatformSpecialSettings.LoadResourceMatchDevice<UIAtlas>(uiStoreUIAtlasResourceName);
		mStoreObject	= mMainController.ScreenRootTrans.gameObject.AddChild(uiStoreObjectPrefab);
		mStoreTransition	= mStoreObject.GetComponent<TallenorUITransitionPlayer>();
		mStoreTransition.onUIAppeared		+= OnPreviewPopupAppeared;
		mStoreTransition.onUIDisappeared	+= OnPreviewPopupDisappeared;

		// InitUI runs before InitStoreProductItems. The base InitStoreProductItems creates
		// mProductButtons, so overrides must call it before UpdateProductButtonData adds buttons
		// to the list.
		InitUI();
		InitStoreProductItems();
		mStoreTransition.Appear();
		
		// OnPreviewPopupDisappeared clears the flag when any disappear transition completes,
		// whether it came from Close, back or StartDisappear.
		while(mStoreIsProcessing) {
			yield return	new WaitForEndOfFrame();
		}

		// Handlers are removed before the UI is destroyed; only then is the final state reported,
		// and after that this object destroys itself.
		mStoreTransition.onUIAppeared		-= OnPreviewPopupAppeared;
		mStoreTransition.onUIDisappeared	-= OnPreviewPopupDisappeared;

		CleanUI();
		Destroy(mStoreObject);

		if(onStoreEvent != null) {
			onStoreEvent(mEventState);
		}
		mPlayStatus	= PlayStatus.None;
		Destroy(gameObject);
	}

	/// <summary>
	/// Inits the U.
	/// </summary>
	protected	virtual	void	InitUI () {
		// Every ID button under the store UI sends its clicks and presses to the handlers below,
		// and its click sound follows the music setting.
		GameUISpriteIDButton[]	tButtons	= mStoreObject.GetComponentsInChildren<GameUISpriteIDButton>();
		foreach(GameUISpriteIDButton tB in tButtons) {
			tB.onWidgetClicked	+= OnPreviewPopupButtonClicked;
			tB.onWidgetPressed	+= OnPreviewPopupButtonPressed;

			UIPlaySound	playSoundComponent	= tB.gameObject.GetComponent<UIPlaySound>();
			if(playSoundComponent != null) {
				playSoundComponent.enabled	= mMainController.MusicIsOn;
			}
		}
	}

	/// <summary>
	/// Cleans the U.
	/// </summary>
	protected	virtual	void	CleanUI () {
		// Removes the handlers InitUI added; it runs before the UI object is destroyed.
		GameUISpriteIDButton[]	tButtons	= mStoreObject.GetComponentsInChildren<GameUISpriteIDButton>();
		foreach(GameUISpriteIDButton tB in tButtons) {
			tB.onWidgetClicked	-= OnPreviewPopupButtonClicked;
			tB.onWidgetPressed	-= OnPreviewPopupButtonPressed;
		}
	}

	/// <summary>
	/// Inits the store product items.
	/// </summary>
	protected	virtual	void	InitStoreProductItems () {
		// Starts a new empty list every time; subclasses fill it through UpdateProductButtonData.
		mProductButtons	= new List<GameUIStoreProductSpriteButton>();
	}

	/// <summary>
	/// Raises the preview popup appeared event.
	/// </summary>
	/// <param name="pPanel">P panel.</param>
	private	void	OnPreviewPopupAppeared(TallenorUITransitionPlayer pPanel) {
		// Input is accepted only after the appear transition has finished.
		mPlayStatus	= PlayStatus.StorePlay;
	}
	
	/// <summary>
	/// Raises the preview popup disappeared event.
	/// </summary>
	/// <param name="pPanel">P panel.</param>
	private	void	OnPreviewPopupDisappeared(TallenorUITransitionPlayer pPanel) {
		mStoreIsProcessing	= false;
	}
	
	/// <summary>
	/// Raises the preview popup button clicked event.
	/// </summary>
	/// <param name="pButton">Button.</param>
	private	void	OnPreviewPopupButtonClicked(TallenorUIWidget<TallenorUISpriteButtonData> pItem) {
		// Ignores clicks during the appear transition, while a purchase runs, and after the UI has
		// closed.
		if(mPlayStatus != PlayStatus.StorePlay) {
			return;
		}

		// Only buttons that carry a button id are dispatched.
		if(pItem is IGameUIButtonIdentifier) {
			ProcessButtonClick(pItem as IGameUIButtonIdentifier);
		}
	}
	
	/// <summary>
	/// Raises the preview popup button pressed event.
	/// </summary>
	/// <param name="pButton">Button.</param>
	/// <param name="pIsDown">If set to <c>true</c> p is down.</param>
	private	void	OnPreviewPopupButtonPressed(TallenorUIWidget<TallenorUISpriteButtonData> pItem, bool pIsDown) {
		if(mPlayStatus != PlayStatus.StorePlay) {
			return;
		}

		pItem.Pressed	= pIsDown;
	}

	/// <summary>
	/// Processs the button click.
	/// </summary>
	/// <returns><c>true</c>, if button click was processed, <c>false</c> otherwise.</returns>
	/// <param name="pButton">P button.</param>
	protected	virtual	bool	ProcessButtonClick(IGameUIButtonIdentifier pButton) {
		// Handles only Close; subclasses handle their own ids first and fall back to this method
		// for the rest.
		bool	tProcessed	= true;
		switch(pButton.ButtonId) {
		case GameButtonId.Store_Close:
			PSDKStoreNameClicks("Close");
			mEventState	= GameStoreController.EventState.Closed;
			mStoreTransition.Disappear();
			break;
		default:
			tProcessed	= false;
			break;
		}

		// Listeners hear only about handled clicks and receive the state at that moment, for
		// example Closed after Close.
		if(tProcessed && onStoreProcessButtonClickEvent != null) {
			onStoreProcessButtonClickEvent(mEventState);
		}

		return	tProcessed;
	}
	
	/// <summary>
	/// Raises the store product button clicked event.
	/// </summary>
	/// <param name="pButton">P button.</param>
	protected	void	OnStoreProductButtonClicked(TallenorUIWidget<TallenorUISpriteButtonData> pButton) {
		if(mPlayStatus != PlayStatus.StorePlay) {
			return;
		}
		GameUIStoreProductSpriteButton	tButton	= pButton as GameUIStoreProductSpriteButton;

		if(onStoreProductButtonClickEvent != null) {
			// Listeners receive the button object's name in lower case.
			onStoreProductButtonClickEvent(pButton.gameObject.name.ToLower());
		}
		PSDKStoreNameClicks(tButton.storeProductId.ToString());

		// A product that is already owned starts no purchase. If the store plugin asks for a
		// prompt, an info prompt is shown first; either way OnStoreProductHasUnlocked then
		// refreshes the labels.
		if(tButton.StoreProductData.IsContentsObtained) {
			if(GamePluginManager.ShareManager.StoreKitShouldShowPrompt) {
				// Must show prompt
				StartCoroutine(GamePluginManager.ShareManager.AlertViewShow(Localization.Get("txt_prompt_title_info"),
				                                                        Localization.Get("txt_prompt_info_store_unlocked"),
				                                                        Localization.Get("txt_prompt_button_ok"),
				                                                        null,
				                                                        (bool pResult) => {
																			OnStoreProductHasUnlocked();
																		}));
			}
			else {
				OnStoreProductHasUnlocked();
			}

			return;
		}

		// Only one purchase or restore runs at a time.
		if(mGameStoreProductPurchase != null) {
			return;
		}
		if(mCurProductItemData != null) {
			return;
		}
		GameObject	tStoreProcessObject	= Instantiate(storeProductPurchaseObjectPrefab) as GameObject;
		if(tStoreProcessObject != null) {
			mGameStoreProductPurchase					= tStoreProcessObject.GetComponent<GameStoreProductPurchase>();
			mGameStoreProductPurchase.onProcessFinished	+= OnStoreProductProcessFinished;
			mCurProductItemData	= tButton.StoreProductData;
			// Input stays blocked until OnStoreProductProcessFinished sets StorePlay again.
			mPlayStatus	= PlayStatus.StorePreview;
			StartCoroutine(mGameStoreProductPurchase.ProcessPreviewPurchase(tButton.StoreProductData));
		}
	}
	
	/// <summary>
	/// Raises the store product button pressed event.
	/// </summary>
	/// <param name="pButton">P button.</param>
	/// <param name="pIsDown">If set to <c>true</c> p is down.</param>
	protected	void	OnStoreProductButtonPressed(TallenorUIWidget<TallenorUISpriteButtonData> pButton, bool pIsDown) {
		if(mPlayStatus != PlayStatus.StorePlay) {
			return;
		}

		pButton.Pressed	= pIsDown;
	}

	/// <summary>
	/// Raises the store product process finished event.
	/// </summary>
	protected	virtual	void	OnStoreProductProcessFinished () {
		// After a product purchase the state is BuySuccessful if its contents are now obtained and
		// BuyFailed otherwise. With no product and StoreRestore it is Restored; in every other
		// case it is None.
		if(mCurProductItemData != null) {
			mEventState	= mCurProductItemData.IsContentsObtained ? GameStoreController.EventState.BuySuccessful : GameStoreController.EventState.BuyFailed;
		}
		else if(mPlayStatus == PlayStatus.StoreRestore) {
			mEventState	= GameStoreController.EventState.Restored;
		}
		else {
			mEventState	= GameStoreController.EventState.None;
		}
		// Clearing both fields allows the next purchase request.
		mGameStoreProductPurchase	= null;
		mCurProductItemData			= null;
		GameMainController.SharedController.RequestCleanAssets();

		mPlayStatus	= PlayStatus.StorePlay;
		// The state is sent at once while the UI stays open; it is also sent again when the UI
		// later closes, unless a later action changes it first.
		ProductProcessEvent(mEventState);
	}

	/// <summary>
	/// Products the process event.
	/// </summary>
	/// <param name="pState">P state.</param>
	protected void	ProductProcessEvent(GameStoreController.EventState pState) {
		// Prices are refreshed before listeners are told, so they see the updated labels.
		UpdateStoreProductItemPriceLabels();
		if(onStoreEvent != null) {
			onStoreEvent(pState);
		}
	}

	/// <summary>
	/// Raises the store product has unlocked event.
	/// </summary>
	protected	virtual	void	OnStoreProductHasUnlocked () {
		// Also returns input to StorePlay after the prompt.
		UpdateStoreProductItemPriceLabels();
		mPlayStatus	= PlayStatus.StorePlay;
	}

	public	bool	StoreIsProcessing	{
		get	{
			return	mStoreIsProcessing;
		}
	}

	/// <summary>
	/// Processes the back event.
	/// </summary>
	public	void	ProcessBackEvent () {
		// Does nothing once the disappear transition has finished.
		if(mStoreIsProcessing) {
			mEventState	= GameStoreController.EventState.Closed;
			mStoreTransition.Disappear();
		}
	}

	/// <summary>
	/// Updates the store product item price labels.
	/// </summary>
	public	void	UpdateStoreProductItemPriceLabels () {
		// The list is null until InitStoreProductItems runs.
		if(mProductButtons == null) {
			return;
		}

		foreach(GameUIStoreProductSpriteButton tButton in mProductButtons) {
			tButton.UpdatePriceLabel();
		}
	}

	/// <summary>
	/// Starts the disappear.
	/// </summary>
	public	void	StartDisappear () {
		// Unlike ProcessBackEvent, this starts the disappear transition without checking
		// mStoreIsProcessing.
		mEventState	= GameStoreController.EventState.Closed;
		mStoreTransition.Disappear();
	}

	/// <summary>
	/// Updates the product button data.
	/// </summary>
	/// <param name="button">Button.</param>
	protected	void	UpdateProductButtonData(GameUIStoreProductSpriteButton button) {
		// Finds the product data whose bundle id matches the one for this user group, taking the
		// first match. If nothing matches, the error is logged and the button is left unwired and
		// out of mProductButtons, so it neither reacts to clicks nor gets price updates.
		List<TallenorStoreProductItemData>	tStoreProductDatas	= GameData.SharedData.StoreProductDatas;
		GameStoreProductId				tProductID			= button.storeProductId;

		string							tBundleID			= GamePluginManager.ShareManager.StoreProductBundleIdentifierForUserGroup(tProductID, GameData.SharedData.Group, true);
		TallenorStoreProductItemData		tProductData		= null;
		foreach(TallenorStoreProductItemData tData in tStoreProductDatas) {
			if(tBundleID == tData.BundleId) {
				tProductData	= tData;
				break;
			}
		}
		if(tProductData == null) {
			Debug.LogError("Find StoreProduct Failed : " + tProductID);
			return;
		}
		button.StoreProductData	= tProductData;

		button.onWidgetClicked	+= OnStoreProductButtonClicked;
		button.onWidgetPressed	+= OnStoreProductButtonPressed;

		UIPlaySound	playSoundComponent	= button.GetComponent<UIPlaySound>();
		if(playSoundComponent != null) {
			playSoundComponent.enabled	= mMainController.MusicIsOn;
		}

		mProductButtons.Add(button);
	}

	/// <summary>
	/// Track device's purchases clicks
	/// </summary>
	/// <param name="pItemName">clickItemName</param>
	protected	void	PSDKStoreNameClicks(string pItemName)
	{
		// The event name is MainStore, or the scene name plus _MiniStore when the controller's
		// current manager is a mini store. For example, the scene Level gives Level_MiniStore,
		// with Clicks set to the item name. Nothing is counted when the scene name is empty.
		string tSceneName = GameMainController.SharedController.CurSceneName;
		string tItemName = "MainStore";

		GameStoreManagerBase tStoreManager = GameStoreController.SharedController.StoreManager;
		if (tStoreManager is GameMiniStoreManager)
			tItemName = tSceneName + "_MiniStore";

		if (!string.IsNullOrEmpty(tSceneName)) {
			Dictionary <string,string> tEventParams = new Dictionary<string, string>();
			tEventParams.Add("Clicks",pItemName);
			TallenorAdRewardController.SharedController.ActivitiesNumberCount(tItemName, tEventParams);
		}
	}
}
