/*
 * Runs a one-shot store purchase or restore as a coroutine, then calls onProcessFinished and
 * destroys its own game object. A purchase shows a preview popup first only when the plugin
 * manager reports a StoreKit prompt, a prefab is set and the product names a preview texture;
 * otherwise it purchases directly. The popup path waits until no other screen popup is showing,
 * builds the popup under the screen root and wires its buttons and the screen mask. It then waits
 * until the popup's disappear event clears mPreviewPopupIsShowing. mIsProcessing is set around
 * each plugin call and makes the button, press and outside-click handlers ignore input while it is
 * set.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using TallenorCommon.GlobalCommon;

[AddComponentMenu("Game/Common/StoreProduct Purchase")]
public class GameStoreProductPurchase : MonoBehaviour {

    public delegate void OnProcessFinished();
    public OnProcessFinished onProcessFinished;

    public GameObject previewPopupObjectPrefab;

    #region Private Fields

    // Preview popup
    private TallenorUITransitionPlayer mPreviewPopup;
    private bool mPreviewPopupIsShowing = false;

    // Purchase processing
    private bool mIsProcessing = false;

    // Others
    private GameMainController mMainController;
    private GamePluginManager mPluginManager;
    private TallenorStoreProductItemData mProductItemData;

	#endregion

    #region Purchase Processing

    /// <summary>
    /// References are fetched here, not in Start, so this method or ProcessRestore must run before
    /// any handler uses mMainController or mPluginManager.
    /// </summary>
    public IEnumerator ProcessPreviewPurchase(TallenorStoreProductItemData pProductData)
    {
        // Get references
        mMainController = GameMainController.SharedController;
        mPluginManager = GamePluginManager.ShareManager;

        // Set current product item
        mProductItemData = pProductData;

        // Wait for end of frame
        yield return new WaitForEndOfFrame();

        // Show preview prompt popup if store kit and StoreKit database is availble ( iOS )
        if (mPluginManager.StoreKitShouldShowPrompt && 
            previewPopupObjectPrefab != null &&
            !string.IsNullOrEmpty(mProductItemData.UIPreviewTexture) )
        {
            // Get data
            Texture2D previewTexture = Resources.Load(mProductItemData.UIPreviewTexture, typeof(Texture2D)) as Texture2D;
            string previewTitle = Localization.Get(mProductItemData.Title);
         
            // Wait for current popup closed
            while (mMainController.ScreenPopupIsShowing)
            {
                yield return new WaitForEndOfFrame();
            }
            // Set popup is showing
            mMainController.ScreenPopupIsShowing = true;

            // Create
            GameObject previewPopupObj = TallenorGlobalDefs.AddChild(mMainController.ScreenRootTrans.gameObject, previewPopupObjectPrefab);
            mPreviewPopup = previewPopupObj.GetComponent<TallenorUITransitionPlayer>();
            mPreviewPopup.onUIAppeared += OnPreviewPopupAppeared;
            mPreviewPopup.onUIDisappeared += OnPreviewPopupDisappeared;

            // Set content
            GameUIPopupStoreProductContent previewContent = mPreviewPopup.GetComponentInChildren<GameUIPopupStoreProductContent>();
            previewContent.ContentTexture = previewTexture;
            previewContent.ContentTitle = previewTitle;

            // Set events
            mMainController.MainScreenMask.onMaskClicked += OnPopupOutsideClicked;
            // Click sounds are enabled only when music is on, and the setting is read once when
            // the popup is built.
            bool soundOn = mMainController.MusicIsOn;
          	GameUISpriteIDButton[] buttons = mPreviewPopup.GetComponentsInChildren<GameUISpriteIDButton>();
            foreach (GameUISpriteIDButton button in buttons)
            {
                button.onWidgetClicked += OnPreviewPopupButtonClicked;
                button.onWidgetPressed += OnPreviewPopupButtonPressed;

                UIPlaySound buttonSound = button.GetComponent<UIPlaySound>();
                if (buttonSound != null)
                {
                    buttonSound.enabled = soundOn;
                }
            }

            // Set mask button flag
            mMainController.MainScreenMask.ColliderEnabled = true;

            // Fade mask color to black alpha
            mMainController.ScreenFadeMask(new Color(0, 0, 0, 0.75f), 0.3f);

            // Set flag
            mPreviewPopupIsShowing = true;

            // Play Appear anim
            mPreviewPopup.Appear();

            // Wait for preview popup showing
            while (mPreviewPopupIsShowing)
            {
                yield return new WaitForEndOfFrame();
            }

            // Clean up events
            mMainController.MainScreenMask.onMaskClicked -= OnPopupOutsideClicked;
            mPreviewPopup.onUIAppeared -= OnPreviewPopupAppeared;
            mPreviewPopup.onUIDisappeared -= OnPreviewPopupDisappeared;
            foreach (GameUISpriteIDButton button in buttons)
            {
                button.onWidgetClicked -= OnPreviewPopupButtonClicked;
                button.onWidgetPressed -= OnPreviewPopupButtonPressed;
            }

            // Release texture to save memory
            previewContent.ContentTexture = null;

            // Remove preview popup
            Destroy(previewPopupObj);

            // Free resource
            mMainController.ScreenPopupIsShowing = false;
            // The texture came from Resources, so it is unloaded only after the popup content's
            // reference to it is cleared and the popup is destroyed.
            Resources.UnloadAsset(previewTexture);
        }
        else
        {
            // Purchase product directly
            yield return StartCoroutine(PurchaseProduct());
        }

        // Calling process finished callback
        if (onProcessFinished != null)
        {
            onProcessFinished();
        }

        // Self destroy
        Destroy(this.gameObject);
    }
    #endregion

    #region Ui Events

    private void OnPreviewPopupAppeared(TallenorUITransitionPlayer pPanel)
    {
    }

    private void OnPreviewPopupDisappeared(TallenorUITransitionPlayer pPanel)
    {
        mPreviewPopupIsShowing = false;
    }

    /// <summary>
    /// Ignored unless the popup is showing and no purchase is running; only the Store_Preview_Buy
    /// id starts a purchase, and other ids do nothing.
    /// </summary>
    private void OnPreviewPopupButtonClicked(TallenorUIWidget<TallenorUISpriteButtonData> pButton)
    {
        // Check state
        if (mPreviewPopupIsShowing == false)
        {
            return;
        }

        // Check is processing
        if (mIsProcessing)
        {
            return;
        }

        // Check id
        GameUISpriteIDButton button = (GameUISpriteIDButton)pButton;

        switch (button.buttonId)
        {
            case GameButtonId.Store_Preview_Buy:
                StartCoroutine(PurchaseProduct());
                break;
        }

    }

    private void OnPreviewPopupButtonPressed(TallenorUIWidget<TallenorUISpriteButtonData> pButton, bool pIsDown)
    {
        // Check state
        if (!mPreviewPopupIsShowing)
        {
            return;
        }

        // Check is processing
        if (mIsProcessing)
        {
            return;
        }

        pButton.Pressed = pIsDown;
    }

    private void OnPopupOutsideClicked()
    {
        // Check state
        if (mPreviewPopupIsShowing == false)
        {
            return;
        }

        // Check is processing
        if (mIsProcessing)
        {
            return;
        }

        // Play out anim
        mPreviewPopup.Disappear();
        mMainController.MainScreenMask.ColliderEnabled = false;

        // Fade mask color to clear
        mMainController.ScreenFadeMask(Color.clear, 0.3f);
    }

    /// <summary>
    /// mIsProcessing stays true for the whole store request, which blocks all popup input.
    /// </summary>
    private IEnumerator PurchaseProduct()
    {
        // Set flag
        mIsProcessing = true;

        // Request storekit to purchase
        yield return StartCoroutine(mPluginManager.StoreKitPurchaseProduct(mProductItemData.BundleId));

        // Set flag
        mIsProcessing = false;
    }
	#endregion

    #region Process restore

    /// <summary>
    /// Runs a store restore with the same closing steps as a purchase: the finished callback, then
    /// self-destroy.
    /// </summary>
    public IEnumerator ProcessRestore()
    {
        // Get references
        mMainController = GameMainController.SharedController;
        mPluginManager = GamePluginManager.ShareManager;

        // Wait for end of frame
        yield return new WaitForEndOfFrame();

        // Restore
        mIsProcessing = true;
        yield return StartCoroutine(mPluginManager.StoreKitRestore());
        mIsProcessing = false;

        // Calling process finished callback
        if (onProcessFinished != null)
        {
            onProcessFinished();
        }

        // Self destroy
        Destroy(this.gameObject);
    }
    #endregion

    #region Process Events

    /// <summary>
    /// A back action acts like a tap outside the popup and passes through the same showing and
    /// processing checks.
    /// </summary>
    public void ProcessBackEvent()
    {
        OnPopupOutsideClicked();
    }

    #endregion
}
