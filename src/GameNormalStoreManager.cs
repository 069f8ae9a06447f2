using UnityEngine;
using TallenorCommon.GlobalCommon;

/// <summary>
/// Game normal store manager.
/// </summary>
public class GameNormalStoreManager : GameStoreManagerBase {
#if	UNITY_EDITOR || (UNITY_ANDROID && DEVELOPMENT_BUILD)
	private	bool	mStoreDebugMode = true;
#else
	private	bool	mStoreDebugMode;
#endif
	private	UILabel	mGodDebugLabel;

	/// <summary>
	/// Inits the U.
	/// </summary>
	protected override void InitUI () {
		base.InitUI ();
		mStoreObject.transform.localPosition	= new Vector3(0, 15, 0);
		
		GameUISpriteIDButton[] tButtons	= mStoreObject.GetComponentsInChildren<GameUISpriteIDButton>();
		foreach(GameUISpriteIDButton tB in tButtons) {
			if(tB.buttonId == GameButtonId.Store_Restore) {
				if(!GamePluginManager.ShareManager.StoreKitCanRestore) {
					tB.gameObject.SetActive(false);
				}
			}
			else if(tB.buttonId == GameButtonId.Store_GodMode) {
				mGodDebugLabel	= tB.GetComponentInChildren<UILabel>();
				mGodDebugLabel.text	= GameData.SharedData.isGodOpen ? "Reset" : "GOD";
				tB.gameObject.SetActive(mStoreDebugMode);
			}
		}
	}

	/// <summary>
	/// Inits the store product items.
	/// </summary>
	protected override void InitStoreProductItems () {
		base.InitStoreProductItems ();

		GameUIStoreProductSpriteButton[]	tButtons	= mStoreObject.GetComponentsInChildren<GameUIStoreProductSpriteButton>();
		foreach(GameUIStoreProductSpriteButton tB in tButtons) {
			UpdateProductButtonData(tB);
			if(tB.storeProductId == GameStoreProductId.RemoveAds) {
				if(!mStoreDebugMode && !GamePluginManager.ShareManager.StoreKitCanRestore) {
					Vector3	tPos	= tB.transform.localPosition;
					tB.transform.localPosition	= new Vector3(0, tPos.y, tPos.z);
				}
			}
		}
	}

	/// <summary>
	/// Processs the button click.
	/// </summary>
	/// <returns><c>true</c>, if button click was processed, <c>false</c> otherwise.</returns>
	/// <param name="pButton">P button.</param>
	protected override bool ProcessButtonClick(IGameUIButtonIdentifier pButton) {
		bool	tProcessed	= true;
		switch(pButton.ButtonId) {
		case GameButtonId.Store_Restore:
			if(mGameStoreProductPurchase != null) {
				break;
			}
			GameObject tStoreProcessObject	= Instantiate(storeProductPurchaseObjectPrefab) as GameObject;
			if(tStoreProcessObject != null) {
				mGameStoreProductPurchase	= tStoreProcessObject.GetComponent<GameStoreProductPurchase>();
				mGameStoreProductPurchase.onProcessFinished	+= OnStoreProductProcessFinished;
				mPlayStatus	= PlayStatus.StoreRestore;
				StartCoroutine(mGameStoreProductPurchase.ProcessRestore());

				string tItemName = "Restore";
				PSDKStoreNameClicks(tItemName);
			}

			break;
		case GameButtonId.Store_GodMode:
			if(!mStoreDebugMode) {
				break;
			}
			if(!GameData.SharedData.isGodOpen) {
				mPlayStatus = PlayStatus.StorePreview;

				string tProductId	= GamePluginManager.ShareManager.StoreProductBundleIdentifier(GameStoreProductId.Unlock_All);
				GameData.SharedData.PurchaseStoreProduct(tProductId, true);
				ProductProcessEvent(GameStoreController.EventState.BuySuccessful);
				mPlayStatus	= PlayStatus.StorePlay;
				GameData.SharedData.isGodOpen	= true;
			}
			else {
				mPlayStatus = PlayStatus.StorePreview;

				PlayerPrefs.DeleteAll();
				mPlayStatus	= PlayStatus.StorePlay;
				for(int i=0; i<20; i++)
					NGUIDebug.Log("Reset Data !! Restart Game !!");
			}
			mGodDebugLabel.text	= GameData.SharedData.isGodOpen ? "Reset" : "GOD";
			break;
		default:
			tProcessed	= false;
			break;
		}

		if(!tProcessed) {
			tProcessed	= base.ProcessButtonClick(pButton);
		}

		return tProcessed;
	}

	/// <summary>
	/// Raises the store product has unlocked event.
	/// </summary>
	protected override void OnStoreProductHasUnlocked () {
		base.OnStoreProductHasUnlocked ();
	}
}
