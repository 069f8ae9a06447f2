/*
 * Renders the main scene camera into a watermarked texture, saves it as a PNG at the controller's
 * screenshot path, and plays a capture sound and a flash. It then shows a preview popup with share
 * buttons until the player closes it. Start runs CaptureScreenshot, the one coroutine that drives
 * this sequence and destroys the component's GameObject at its end. The popup waits for and claims
 * the same ScreenPopupIsShowing slot that other popups use. Clicks, presses and outside clicks are
 * ignored while mContentIsShareing is true. The popup's disappear callback clears
 * mPreviewPopupIsShowing, which lets the coroutine tear down.
 */
using UnityEngine;

using System.Collections;
using System.IO;

using TallenorCommon.GlobalCommon;



/// <summary>
/// Animation holds the ScreenshotCapture_Flash clip and AudioSource plays captureSound, so both
/// components are required.
/// </summary>
[AddComponentMenu( "Game/Common/Screenshot Capture" )]
[RequireComponent ( typeof ( Animation ), typeof ( AudioSource ) )]

public class GameScreenshotCapture : MonoBehaviour
{
	/// <summary>
	/// Raised after the popup is gone and the screenshot texture destroyed, just before this
	/// GameObject is destroyed.
	/// </summary>
	public delegate void OnScreenshotProcessFinished ();
	
	
	public OnScreenshotProcessFinished		onScreenshotProcessFinished;
	
	
	public AudioClip						captureSound;
	
	public Texture2D						flashTexture;
	/// <summary>
	/// Localization key; its translated value names the watermark resource to load.
	/// </summary>
	public string							watermarkTextureName		= "texture_photo_watermark_logo";
	public Color							flashColor					= Color.white;
	
	private bool							mFlashIsShowing;
	
	
	public GameObject						previewPopupObjectPrefab;
	private TallenorUITransitionPlayer			mPreviewPopup;
	/// <summary>
	/// Polled by CaptureScreenshot. Clearing it, either in the disappear callback or in OnGUI once
	/// isAppear is set, lets the sequence tear the popup down.
	/// </summary>
	public bool								mPreviewPopupIsShowing;
	/// <summary>
	/// True while ShareContentByButton runs; popup input is ignored, and back cancels the share
	/// instead of closing the popup.
	/// </summary>
	private bool							mContentIsShareing;
	
	/// <summary>
	/// While true, the sequence pauses after the texture is rendered and before the PNG is written.
	/// </summary>
	public bool								delayShotCapture;
	
	private GameMainController				mMainController;
	private GamePluginManager				mPluginManager;
	/// <summary>
	/// Set by SavePhotoTip; from then on OnGUI clears mPreviewPopupIsShowing on every GUI pass.
	/// </summary>
	private bool							isAppear						= false;
	/// <summary>
	/// Reset in Start; when set through IsSaveToAlbum, the disappear callback saves the PNG to the
	/// photo album.
	/// </summary>
	private bool							mNeedSaveToAlbum;
	
	
	
	private void Start ()
	{
		mPluginManager						= GamePluginManager.ShareManager;
		mMainController						= GameMainController.SharedController;
		
		mNeedSaveToAlbum					= false;

		StartCoroutine( CaptureScreenshot() );
	}
	
	
	
	/// <summary>
	/// Covers the whole screen with flashTexture tinted by flashColor while the flash is on.
	/// </summary>
	private void OnGUI ()
	{
		// Draw flash texture.
		if ( mFlashIsShowing )
		{
			GUI.color						= flashColor;
			GUI.DrawTexture ( new Rect( 0f, 0f, Screen.width, Screen.height ), flashTexture );
		}
		if (isAppear) {
			mPreviewPopupIsShowing			= false;	
		}
	}
	
	
	
	/// <summary>
	/// Runs the full sequence: render and watermark, optional delay, write PNG, flash, wait for the
	/// popup slot, show the preview with filtered buttons, wait for it to close, then release
	/// everything and notify the listener.
	/// </summary>
	private IEnumerator CaptureScreenshot ()
	{
		yield return new WaitForEndOfFrame();
		
		// Scales the capture size by the plugin ratio; for example, a 2048×1536 screen at ratio
		// 0.5 gives a 1024×768 texture, and the int casts drop fractions.
		float ratio										= mPluginManager.ScreenshotScaleRatio;
		Texture2D screenshot							= CaptureScreen( mMainController.SceneMainCamera, (int) ( Screen.width * ratio ), (int) ( Screen.height * ratio ) );
		
		while ( delayShotCapture )		// Delaying screenshot capture.
		{
			yield return new WaitForEndOfFrame();
		}
		
		// The file on disk is what album saving and sharing read later, so it is written before
		// the popup appears.
		byte[] bytes									= screenshot.EncodeToPNG();
		File.WriteAllBytes( mMainController.ScreenshotPath, bytes );
		Debug.Log ( "GameScreenshotCapture->CaptureScreenshot: save screenshot to " + mMainController.ScreenshotPath );
		
		
		/*******************************screenshot flash*******************************/
		if( mMainController.MusicIsOn )
		{
			GetComponent<AudioSource>().PlayOneShot ( captureSound );
		}
		
		// The flash stays on for exactly the length of the animation clip.
		mFlashIsShowing									= true;

		AnimationClip clip = GetComponent<Animation>().GetClip( "ScreenshotCapture_Flash" );
		GetComponent<Animation>().Play ( clip.name );

		yield return new WaitForSeconds( clip.length );

		mFlashIsShowing									= false;
		/*******************************end screenshot flash*******************************/
		
		
		/*******************************preview popup*******************************/
		while ( mMainController.ScreenPopupIsShowing )
		{
			yield return new WaitForEndOfFrame();
		}
		
		// The slot is released only after the popup object has been destroyed.
		mMainController.ScreenPopupIsShowing			= true;
		
		// Builds the popup under the screen root and puts the screenshot texture into its photo
		// content.
		GameObject previewPopupObj						= TallenorGlobalDefs.AddChild( mMainController.ScreenRootTrans.gameObject, previewPopupObjectPrefab );
		mPreviewPopup									= previewPopupObj.GetComponent<TallenorUITransitionPlayer>();
		mPreviewPopup.onUIAppeared						+= OnPreviewPopupAppeared;
		mPreviewPopup.onUIDisappeared					+= OnPreviewPopupDisappeared;

		GameUIPopupPhotoContent previewPhotoContent		= mPreviewPopup.GetComponentInChildren<GameUIPopupPhotoContent>();
		previewPhotoContent.TextureContent				= screenshot;
		
		// Tapping the dimmed mask outside the popup closes it, just like the close button.
		mMainController.MainScreenMask.onMaskClicked	+= OnPopupOutsideClicked;
		
		// Hide different popup button depending on different devices and settings, because of the popup container uses UIGrid, all enabled buttons will be reordered and shifted dynamically.
		UIGrid grid										= previewPopupObj.GetComponentInChildren<UIGrid>();
		// Facebook stays only when social sharing is available and IsGFWCustomized is false; Sina
		// Weibo stays only when social sharing is available and IsGFWCustomized is true. Other
		// buttons are left enabled.
		bool socialAvailable							= mPluginManager.IsSocialAvailable;
		bool gfwCustomized								= mPluginManager.IsGFWCustomized;
		bool soundOn									= mMainController.MusicIsOn;
		int buttonCount									= 0;

		GameUISpriteIDButton[] buttons					= mPreviewPopup.GetComponentsInChildren<GameUISpriteIDButton>();
		foreach( GameUISpriteIDButton button in buttons )
		{
			switch ( button.buttonId )
			{
			case GameButtonId.Share_Facebook:
				if ( ( !socialAvailable ) || ( gfwCustomized ) )
				{
					button.gameObject.SetActive( false );
					// continue skips counting and wiring for a hidden button, so it does not
					// affect the grid offset.
					continue;
				}
				break;
			case GameButtonId.Share_SinaWeibo:
				if ( ( !socialAvailable ) || ( !gfwCustomized ) )
				{
					button.gameObject.SetActive( false );
					continue;
				}
				break;
			case GameButtonId.Share_Btn:
				break;
			default:
				break;
			}
			
			buttonCount++;
			button.onWidgetClicked						+= OnPreviewPopupButtonClicked;
			button.onWidgetPressed						+= OnPreviewPopupButtonPressed;
			
			UIPlaySound buttonSound						= button.GetComponent<UIPlaySound>();
			if( buttonSound != null )
			{
				buttonSound.enabled							= soundOn;
			}
		}
		if( grid != null )
		{
			Vector3 gridPos								= grid.transform.localPosition;
			// Centers the visible buttons; for example, 3 buttons with cellWidth 100 give x =
			// -(3-1)*100/2 = -100.
			gridPos.x									= -(buttonCount-1) * grid.cellWidth / 2;
			grid.transform.localPosition				= gridPos;
		}
		
		// Enables the mask collider so outside clicks reach OnPopupOutsideClicked, and fades the
		// screen to 75% black over 0.3 seconds.
		mMainController.MainScreenMask.ColliderEnabled	= true;
		mMainController.ScreenFadeMask( new Color( 0f, 0f, 0f, 0.75f ), 0.3f );
		
		// Set before Appear so the handlers accept input immediately; the wait below ends when the
		// disappear callback clears it.
		mPreviewPopupIsShowing							= true;
		mPreviewPopup.Appear();
		while ( mPreviewPopupIsShowing )
		{
			yield return new WaitForEndOfFrame();
		}
		
		// Unhooks the mask, the popup and every button before the popup object is destroyed.
		mMainController.MainScreenMask.onMaskClicked	-= OnPopupOutsideClicked;
		
		mPreviewPopup.onUIAppeared						-= OnPreviewPopupAppeared;
		mPreviewPopup.onUIDisappeared					-= OnPreviewPopupDisappeared;
		
		foreach( GameUISpriteIDButton button in buttons )
		{
			button.onWidgetClicked						-= OnPreviewPopupButtonClicked;
			button.onWidgetPressed						-= OnPreviewPopupButtonPressed;
		}
		
		Destroy( previewPopupObj );
		
		mMainController.ScreenPopupIsShowing			= false;
		/********************************************************************************/
		
		
		Destroy( screenshot );

		// The texture is gone at this point, but the PNG file stays on disk.
		if( onScreenshotProcessFinished != null )
		{
			onScreenshotProcessFinished();
		}
		
		// Remove self automatically.
		Destroy( gameObject );
	}

	private IEnumerator CaptureScreenWP8 (Camera pCamera, int pWidth, int pHeight)
	{
				Application.CaptureScreenshot(Application.temporaryCachePath+"/tempScreenshot.png");
				
				Texture2D screenshotTexture					= new Texture2D( pWidth, pHeight, TextureFormat.RGB24, false );
				WWW www										= new WWW( "file://" + Application.persistentDataPath + "/tempScreenshot.png" );
				yield return www;

				if ( string.IsNullOrEmpty( www.error ) )
				{
						screenshotTexture						= www.texture;
				}
				
				// Add watermark in the bottom-right corner of the screenshot.
				Texture2D watermarkTexture					= TallenorPlatformSpecialSettings.LoadResourceMatchDevice<Texture2D>( Localization.Get( watermarkTextureName ) );
				if ( ( watermarkTexture != null ) && ( ( watermarkTexture.width * 2 ) <= ( screenshotTexture.width ) ) && ( ( watermarkTexture.height * 2 ) <= ( screenshotTexture.height ) ) )
				{
						int watermarkWidth							= watermarkTexture.width;
						int watermarkHeight							= watermarkTexture.height;
						int watermarkX								= screenshotTexture.width - watermarkWidth - ( screenshotTexture.width / 64 );
						int watermarkY								= ( screenshotTexture.height / 64 );
				
						Color[] watermarkPixels						= watermarkTexture.GetPixels ( 0, 0, watermarkWidth, watermarkHeight );
						Color[] updatePixels						= screenshotTexture.GetPixels ( watermarkX, watermarkY, watermarkWidth, watermarkHeight );
				
						for( int i = 0; i < updatePixels.Length; i++ )
						{
								float alpah								= watermarkPixels[i].a;
								float bottomAlpah						= 1f - alpah;
								updatePixels[i].r						= ( watermarkPixels[i].r * alpah ) + ( updatePixels[i].r * bottomAlpah );
								updatePixels[i].g						= ( watermarkPixels[i].g * alpah ) + ( updatePixels[i].g * bottomAlpah );
								updatePixels[i].b						= ( watermarkPixels[i].b * alpah ) + ( updatePixels[i].b * bottomAlpah );
								updatePixels[i].a						= alpah + ( updatePixels[i].a * bottomAlpah );
						}
				
						screenshotTexture.SetPixels( watermarkX, watermarkY, watermarkWidth, watermarkHeight, updatePixels );
				}
				Resources.UnloadAsset( watermarkTexture );
		
				screenshotTexture.Apply();
		}
	
	/// <summary>
	/// Renders the camera once into a temporary render texture of the requested size and reads it
	/// into an RGB24 texture. It detaches and frees the render texture, then blends the watermark
	/// in. The caller owns the returned texture and destroys it.
	/// </summary>
	private Texture2D CaptureScreen ( Camera pCamera, int pWidth, int pHeight )
	{
		Texture2D screenshotTexture						= new Texture2D( pWidth, pHeight, TextureFormat.RGB24, false );
		RenderTexture texture							= new RenderTexture( pWidth, pHeight, 24 );
		
		pCamera.targetTexture							= texture;
		pCamera.Render();
		
		// ReadPixels copies from the active render texture, so the texture is made active first
		// and reset to null afterwards.
		RenderTexture.active							= texture;
		screenshotTexture.ReadPixels( new Rect( 0f, 0f, pWidth, pHeight ), 0, 0 );
		
		pCamera.targetTexture							= null;
		RenderTexture.active							= null;
		texture.Release();
		Destroy( texture );
		
		// Add watermark in the bottom-right corner of the screenshot.
		Texture2D watermarkTexture						= TallenorPlatformSpecialSettings.LoadResourceMatchDevice<Texture2D>( Localization.Get( watermarkTextureName ) );
		// The watermark is applied only when it fits within half the screenshot in both
		// dimensions.
		if ( ( watermarkTexture != null ) && ( ( watermarkTexture.width * 2 ) <= ( screenshotTexture.width ) ) && ( ( watermarkTexture.height * 2 ) <= ( screenshotTexture.height ) ) )
		{
			int watermarkWidth							= watermarkTexture.width;
			int watermarkHeight							= watermarkTexture.height;
			// The margin is 1/64 of each dimension, counted from the bottom-left texture origin.
			// For example, a 1024×768 shot with a 128×64 watermark gives x = 1024-128-16 = 880 and
			// y = 768/64 = 12, which is the bottom-right corner.
			int watermarkX								= screenshotTexture.width - watermarkWidth - ( screenshotTexture.width / 64 );
			int watermarkY								= ( screenshotTexture.height / 64 );
			
			Color[] watermarkPixels						= watermarkTexture.GetPixels ( 0, 0, watermarkWidth, watermarkHeight );
			Color[] updatePixels						= screenshotTexture.GetPixels ( watermarkX, watermarkY, watermarkWidth, watermarkHeight );
			
			for( int i = 0; i < updatePixels.Length; i++ )
			{
				// Source-over blend on matching rectangles: a watermark pixel with alpha 0.25
				// contributes 25% of its colour and keeps 75% of the screenshot pixel, and the
				// result alpha is a + dst·(1-a).
				float alpah								= watermarkPixels[i].a;
				float bottomAlpah						= 1f - alpah;
				updatePixels[i].r						= ( watermarkPixels[i].r * alpah ) + ( updatePixels[i].r * bottomAlpah );
				updatePixels[i].g						= ( watermarkPixels[i].g * alpah ) + ( updatePixels[i].g * bottomAlpah );
				updatePixels[i].b						= ( watermarkPixels[i].b * alpah ) + ( updatePixels[i].b * bottomAlpah );
				updatePixels[i].a						= alpah + ( updatePixels[i].a * bottomAlpah );
			}
			
			screenshotTexture.SetPixels( watermarkX, watermarkY, watermarkWidth, watermarkHeight, updatePixels );
		}
		Resources.UnloadAsset( watermarkTexture );
		
		// Apply uploads the modified pixels; without it the watermark would not appear in the
		// texture the popup shows.
		screenshotTexture.Apply();
		
		return screenshotTexture;
	}
	
	
	
	#region Preview Popup Functions
	
	private void OnPreviewPopupAppeared ( TallenorUITransitionPlayer pPanel )
	{
	}
	
	/// <summary>
	/// Fires when the disappear transition completes. It optionally saves to the album, running
	/// that coroutine on the plugin manager so it outlives this object, then releases the waiting
	/// capture coroutine.
	/// </summary>
	private void OnPreviewPopupDisappeared ( TallenorUITransitionPlayer pPanel )
	{
		if ( IsSaveToAlbum ) {
			mPluginManager.IsSavingToAlbum = true;
			mPluginManager.StartCoroutine ( mPluginManager.PhotoAlbumSaveImage ( mMainController.ScreenshotPath ) );
		}
		
		mPreviewPopupIsShowing							= false;
	}

	public bool IsSaveToAlbum
	{
		get { return mNeedSaveToAlbum; }
		set { mNeedSaveToAlbum = value; }
	}

	/// <summary>
	/// Waits 1.5 seconds, then sets isAppear.
	/// </summary>
	private IEnumerator SavePhotoTip()
	{
		yield return new WaitForSeconds (1.5f);
		isAppear = true;
	}
	
	#endregion
	
	#region Sprite Button Functions
	
	/// <summary>
	/// Ignored while the popup is hidden or a share is running. Close takes the same path as an
	/// outside click; every other id starts a share.
	/// </summary>
	private void OnPreviewPopupButtonClicked ( TallenorUIWidget<TallenorUISpriteButtonData> pItem )
	{
		if( !mPreviewPopupIsShowing )
		{
			return;
		}
		
		if( mContentIsShareing )
		{
			return;
		}
		
		GameUISpriteIDButton btn						= (GameUISpriteIDButton) pItem;
		
		if( btn.buttonId == GameButtonId.Share_Closed )
		{
			OnPopupOutsideClicked();
		}
		else
		{
			StartCoroutine ( ShareContentByButton ( btn.buttonId ) );
		}
	}
	
	/// <summary>
	/// Press visuals are frozen while the popup is hidden or a share is running.
	/// </summary>
	private void OnPreviewPopupButtonPressed ( TallenorUIWidget<TallenorUISpriteButtonData> pItem, bool pIsDown )
	{
		if( !mPreviewPopupIsShowing )
		{
			return;
		}
		
		if( mContentIsShareing )
		{
			return;
		}
		
		pItem.Pressed									= pIsDown;
	}
	
	/// <summary>
	/// Starts the disappear transition and undoes the mask collider and fade.
	/// mPreviewPopupIsShowing stays true until the disappear callback fires, so the capture
	/// coroutine waits for the transition to finish.
	/// </summary>
	private void OnPopupOutsideClicked ()
	{
		if( !mPreviewPopupIsShowing )
		{
			return;
		}
		
		if( mContentIsShareing )
		{
			return;
		}
		
		mPreviewPopup.Disappear();

		mMainController.MainScreenMask.ColliderEnabled	= false;
		mMainController.ScreenFadeMask( Color.clear, 0.3f );
	}
	
	#endregion
	
	#region Share Functions
	
	/// <summary>
	/// Holds mContentIsShareing for the whole share. Album saving runs directly, while mail,
	/// contest and the social services go through the parental gate. Share_Btn passes the PNG path
	/// to the share manager singleton without waiting, and unknown ids do nothing.
	/// </summary>
	private IEnumerator ShareContentByButton ( GameButtonId pButtonId )
	{
		mContentIsShareing								= true;
		
		switch ( pButtonId )
		{
		case GameButtonId.Share_PhotoAlbum:
			yield return StartCoroutine ( mPluginManager.PhotoAlbumSaveImage ( mMainController.ScreenshotPath ) );
			break;
		case GameButtonId.Share_Mail:
		case GameButtonId.Share_Contest:
		case GameButtonId.Share_Facebook:
		case GameButtonId.Share_SinaWeibo:
			yield return StartCoroutine ( VerifyParentalGateAndShareContentByButton ( pButtonId ) );
			break;
		case GameButtonId.Share_Btn:
			TTUSingleton<ShareManager>.Instance.ShareScreenShot(mMainController.ScreenshotPath, "subject", "text", "choose share method");
			break;
		default:
			break;
		}
		
		mContentIsShareing								= false;
	}
	
	/// <summary>
	/// Shares at once when the parental gate is disabled; otherwise the gate's callback decides.
	/// Each share uses localized title and body keys. An empty body becomes an empty string;
	/// otherwise the app link is appended, with an HTML line break added for mail. The contest
	/// share goes to a localized recipient address.
	/// </summary>
	private IEnumerator VerifyParentalGateAndShareContentByButton ( GameButtonId pButtonId )
	{
		bool isVerifyed									= !GamePluginManager.ShareManager.IsParentalGateEnabled;
		if ( !isVerifyed )
		{
			yield return StartCoroutine ( GamePluginManager.ShareManager.ShowParentalGate ( (pIsverified) => { isVerifyed = pIsverified; } ) );
		}
		
		if ( isVerifyed )
		{
			string shareContent							= null;
			switch ( pButtonId )
			{
			case GameButtonId.Share_Mail:
				shareContent							= Localization.Get( "txt_share_mail_content" );
				yield return StartCoroutine ( mPluginManager.ShareContentByMail ( mMainController.ScreenshotPath, Localization.Get( "txt_share_mail_title" ), string.IsNullOrEmpty ( shareContent ) ? string.Empty : shareContent + " " + mPluginManager.AppHyperlink + "<br>", true, null ) );
				break;
			case GameButtonId.Share_Contest:
				shareContent							= Localization.Get( "txt_share_contest_content" );
				yield return StartCoroutine ( mPluginManager.ShareContentByMail ( mMainController.ScreenshotPath, Localization.Get( "txt_share_contest_title" ), string.IsNullOrEmpty ( shareContent ) ? string.Empty : shareContent, true, Localization.Get( "txt_share_contest_toaddress" ) ) );
				break;
			case GameButtonId.Share_Facebook:
				shareContent							= Localization.Get( "txt_share_facebook_content" );
				yield return StartCoroutine ( mPluginManager.ShareContentByFacebook ( mMainController.ScreenshotPath, Localization.Get( "txt_share_facebook_title" ), string.IsNullOrEmpty ( shareContent ) ? string.Empty : shareContent + " " + mPluginManager.AppLink ) );
				break;
			case GameButtonId.Share_SinaWeibo:
				shareContent							= Localization.Get( "txt_share_sinaweibo_content" );
				yield return StartCoroutine ( mPluginManager.ShareContentBySinaWeibo ( mMainController.ScreenshotPath, Localization.Get( "txt_share_sinaweibo_title" ), string.IsNullOrEmpty ( shareContent ) ? string.Empty : shareContent + " " + mPluginManager.AppLink ) );
				break;
			default:
				break;
			}
		}
	}
	
	#endregion
	
	#region Back Button Functions
	
	/// <summary>
	/// During a share, back asks the plugin manager to cancel it; otherwise back closes the popup
	/// like an outside click.
	/// </summary>
	public void ProcessBackEvent ()
	{
		if( mContentIsShareing )
		{
			mPluginManager.ShareContentCancelledByUser();
			return;
		}
		
		OnPopupOutsideClicked();
	}
	
	#endregion
}
