using System;
using System.Collections;
using System.IO;
using TallenorCommon.GlobalCommon;
using UnityEngine;

/// <summary>
/// The game's bridge to the platform: the back key, the store over Unibill, alerts and the parental gate, links,
/// the photo album, sharing and the device cameras. The platform here is the editor on a desktop: it has no native
/// alert, parental gate, web view or social sheet, so those report and return at once; the photo album is a
/// folder and mail goes to the desktop's mail handler.
/// </summary>
public class GamePluginManager : MonoBehaviour
{
	private static GamePluginManager mShareManager;

	/// <summary>The store page of the game, set on the start scene's object; empty where none is known.</summary>
	public string appLinkUrl = string.Empty;

	public static GamePluginManager ShareManager {
		get {
			if (!mShareManager) {
				GameObject tObject = new GameObject("GamePluginManager");
				DontDestroyOnLoad(tObject);
				mShareManager = tObject.AddComponent<GamePluginManager>();
			}
			return mShareManager;
		}
	}

	void Awake ()
	{
		if (mShareManager && mShareManager != this) {
			Destroy(this);
			return;
		}
		mShareManager = this;
		DontDestroyOnLoad(gameObject);
	}

	#region Lifecycle
	public void Init ()
	{
		StoreProductInfoIsUpdated = false;
		WorkProcessResult = 0;
		IsSavingToAlbum = false;

		BackWebCamDeviceName = string.Empty;
		ForeWebCamDeviceName = string.Empty;
		foreach (WebCamDevice tDevice in WebCamTexture.devices) {
			if (tDevice.isFrontFacing) {
				ForeWebCamDeviceName = tDevice.name;
			} else {
				BackWebCamDeviceName = tDevice.name;
			}
		}
	}

	public void Clean ()
	{
		StopAllCoroutines();
	}

	/// <summary>The desktop has no local notifications; nothing is scheduled.</summary>
	public void InitLocalNotifications (bool pRecordVersionChanged)
	{
		Debug.Log("Local notifications are not available on this platform.");
	}

	public void CleanLocalNotifications ()
	{
		Debug.Log("Local notifications are not available on this platform.");
	}

	/// <summary>The back key is Escape; true in the one frame it goes down.</summary>
	public bool BackKeyIsTouched {
		get { return Input.GetKeyDown(KeyCode.Escape); }
	}

	public bool ShouldCleanAssetsAfterSceneExited {
		get { return TallenorPlatformSpecialSettings.IsLowEndDevice; }
	}

	public bool MapSceneAllowGesture {
		get { return true; }
	}

	public float ScreenshotScaleRatio {
		get { return 1f; }
	}
	#endregion

	#region Store
	/// <summary>1 when the last purchase or restore completed, 0 otherwise.</summary>
	public int WorkProcessResult { get; private set; }

	public bool StoreProductInfoIsUpdated { get; private set; }

	public bool StoreKitCanRestore {
		get { return true; }
	}

	/// <summary>Prompts belong to the iOS store kit; there is none here.</summary>
	public bool StoreKitShouldShowPrompt {
		get { return false; }
	}

	/// <summary>No store answers with prices here, so the products keep none and the labels show none.</summary>
	public IEnumerator StoreKitUpdateProductInfos ()
	{
		yield return new WaitForEndOfFrame();
		StoreProductInfoIsUpdated = true;
	}

	/// <summary>The current group's id of the product, or an empty string where it is not sold.</summary>
	public string StoreProductBundleIdentifier (GameStoreProductId pProductId)
	{
		string tBundleId = StoreProductBundleIdentifierForUserGroup(pProductId, GameData.SharedData.Group, false);
		return tBundleId == null ? string.Empty : tBundleId;
	}

	/// <summary>
	/// The product's id in the store for a user group, or null where the product has no id. Group B sells under
	/// ids of its own; the Default group's are the ids bought before groups existed. Listing or not, the id is the same.
	/// </summary>
	public string StoreProductBundleIdentifierForUserGroup (GameStoreProductId pProductId, UserGroup pGroup, bool pIsListing)
	{
		string tName = null;
		switch (pProductId) {
		case GameStoreProductId.Unlock_All:
			tName = "unlock_all";
			break;
		case GameStoreProductId.SceneLimitation_Dance:
			tName = "unlock_dance";
			break;
		case GameStoreProductId.SceneLimitation_Spa:
			tName = "unlock_spa";
			break;
		case GameStoreProductId.SceneLimitation_Photo:
			tName = "unlock_photo";
			break;
		case GameStoreProductId.Dresses:
			tName = "unlock_dresses";
			break;
		case GameStoreProductId.RemoveAds:
			tName = "remove_ads";
			break;
		}
		if (tName == null) {
			return null;
		}
		return pGroup == UserGroup.B ? tName + "_b" : tName;
	}

	/// <summary>
	/// Buys through Unibill. A completed purchase is granted through GameData and the price labels are refreshed;
	/// a failed one leaves everything as it was.
	/// </summary>
	public IEnumerator StoreKitPurchaseProduct (string pBundleId)
	{
		WorkProcessResult = 0;
		bool tFinished = false;
		bool tSucceeded = false;
		Action<PurchasableItem> tOnComplete = (PurchasableItem pItem) => {
			tFinished = true;
			tSucceeded = true;
		};
		Action<PurchasableItem> tOnFailed = (PurchasableItem pItem) => {
			tFinished = true;
		};
		Unibiller.OnPurchaseComplete += tOnComplete;
		Unibiller.OnPurchaseFailed += tOnFailed;

		PurchasableItem tItem = Array.Find(Unibiller.AllPurchasableItems, x => x.LocalId == pBundleId);
		Unibiller.InitiatePurchase(tItem != null ? tItem.Id : pBundleId);
		while (!tFinished) {
			yield return new WaitForEndOfFrame();
		}

		Unibiller.OnPurchaseComplete -= tOnComplete;
		Unibiller.OnPurchaseFailed -= tOnFailed;

		if (tSucceeded) {
			GameData.SharedData.PurchaseStoreProduct(pBundleId);
			GameMainController.SharedController.UpdateStoreProductItemPriceLabels();
			WorkProcessResult = 1;
		}
	}

	/// <summary>Asks Unibill to restore, then grants what it has on record through GameData.</summary>
	public IEnumerator StoreKitRestore ()
	{
		WorkProcessResult = 0;
		bool tFinished = false;
		bool tSucceeded = false;
		Action<bool> tOnRestored = (bool pSucceeded) => {
			tFinished = true;
			tSucceeded = pSucceeded;
		};
		Unibiller.OnTransactionsRestored += tOnRestored;
		Unibiller.RestoreTransactions();
		while (!tFinished) {
			yield return new WaitForEndOfFrame();
		}
		Unibiller.OnTransactionsRestored -= tOnRestored;

		if (tSucceeded) {
			GameData.SharedData.RestorePurchases();
			WorkProcessResult = 1;
		}
	}
	#endregion

	#region Alerts, parental gate and pages
	/// <summary>There is no parental gate on this platform.</summary>
	public bool IsParentalGateEnabled {
		get { return false; }
	}

	public IEnumerator ShowParentalGate (Action<bool> pOnVerified)
	{
		yield return new WaitForEndOfFrame();
		pOnVerified(!IsParentalGateEnabled);
	}

	/// <summary>There is no native alert here: the alert is written to the log and closed with its first button.</summary>
	public IEnumerator AlertViewShow (string pTitle, string pMessage, string pOkButton, string pOtherButton = null, Action<bool> pOnClosed = null)
	{
		Debug.Log("Alert: " + pTitle + ": " + pMessage + " [" + pOkButton + "]");
		yield return new WaitForEndOfFrame();
		if (pOnClosed != null) {
			pOnClosed(true);
		}
	}

	public void ShowForParents ()
	{
		Debug.Log("The page for parents is not available on this platform.");
	}

	public void WebViewShowContest ()
	{
		Debug.Log("The contest page is not available on this platform.");
	}

	public void ShowMoreApps (bool pShow)
	{
		Debug.Log("More apps are not available on this platform.");
	}

	public string AppLink {
		get { return appLinkUrl; }
	}

	public string AppHyperlink {
		get { return string.IsNullOrEmpty(appLinkUrl) ? string.Empty : "<a href=\"" + appLinkUrl + "\">" + appLinkUrl + "</a>"; }
	}
	#endregion

	#region Photo album and sharing
	public bool IsSavingToAlbum { get; set; }

	private string PhotoAlbumPath {
		get { return Path.Combine(Application.persistentDataPath, "Photos"); }
	}

	/// <summary>The desktop's album is a folder: the image is copied into it under the time it was saved.</summary>
	public IEnumerator PhotoAlbumSaveImage (string pImagePath)
	{
		yield return new WaitForEndOfFrame();
		Directory.CreateDirectory(PhotoAlbumPath);
		File.Copy(pImagePath, Path.Combine(PhotoAlbumPath, DateTime.Now.ToString("yyyyMMdd-HHmmss-fff") + Path.GetExtension(pImagePath)), true);
		IsSavingToAlbum = false;
	}

	/// <summary>There is no picker here: nothing is picked, as when the user cancels.</summary>
	public IEnumerator PhotoAlbumPickImage (Vector2 pScreenPos, Action<TallenorTextureRefData> pOnPicked)
	{
		yield return new WaitForEndOfFrame();
		pOnPicked(null);
	}

	public bool IsSocialAvailable {
		get { return false; }
	}

	public bool IsGFWCustomized {
		get { return false; }
	}

	/// <summary>Opens the desktop's mail handler with the subject and text; an attachment can't go by a mail link.</summary>
	public IEnumerator ShareContentByMail (string pImagePath, string pSubject, string pContent, bool pIsHtml, string pToAddress)
	{
		Application.OpenURL("mailto:" + (pToAddress ?? string.Empty) + "?subject=" + Uri.EscapeDataString(pSubject ?? string.Empty) + "&body=" + Uri.EscapeDataString(pContent ?? string.Empty));
		yield return new WaitForEndOfFrame();
	}

	public IEnumerator ShareContentByFacebook (string pImagePath, string pTitle, string pContent)
	{
		Debug.Log("Sharing to Facebook is not available on this platform.");
		yield return new WaitForEndOfFrame();
	}

	public IEnumerator ShareContentBySinaWeibo (string pImagePath, string pTitle, string pContent)
	{
		Debug.Log("Sharing to Sina Weibo is not available on this platform.");
		yield return new WaitForEndOfFrame();
	}

	public void ShareContentCancelledByUser ()
	{
		Debug.Log("Share cancelled.");
	}
	#endregion

	#region Cameras
	public string BackWebCamDeviceName { get; private set; }

	public string ForeWebCamDeviceName { get; private set; }
	#endregion
}
