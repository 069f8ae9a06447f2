using System.Collections;
using System.Collections.Generic;
using TallenorCommon.GlobalCommon;
using UnityEngine;

/// <summary>
/// The Photo scene's background: a carousel of preset images (chosen with the buttons or a swipe, panned by a
/// drag), a picture picked from the photo album, or the live picture of a device camera (back or front, each
/// drawn with its shader). The scene manager drives the modes and the turns between them.
/// </summary>
public class GamePhotoSceneBgController : MonoBehaviour
{
	public enum BackgroundMode
	{
		Non,
		ImageMode,
		CameraMode,
		ModeSwitch
	}

	public GameObject sceneBackgroundObjectPrefab;
	public Transform mBackgroundRootTrans;
	public Shader backCameraShader;
	public Shader frontCameraShader;

	/// <summary>
	/// The preset background images, texture resource names in carousel order.
	/// </summary>
	public string[] backgroundImageNames = new string[0];

	private LinkedList<TallenorAssetRefData> mImageDatas;
	private SceneImageBackground mImageBackground;
	private UITexture mCameraBackground;
	private WebCamTexture mWebCamTexture;
	private bool mUseFrontCamera;
	private bool mIsDraggingImage;

	public BackgroundMode CurrBackgroundMode { get; set; }

	public bool AlbumPictureIsProcessing { get; set; }

	public bool CameraIsSwitching { get; private set; }

	public Transform CurrImageBackgroundTrans {
		get { return mImageBackground == null ? null : mImageBackground.UiBackground.transform; }
	}

	public Transform CurrCameraBackgroundTrans {
		get { return mCameraBackground == null ? null : mCameraBackground.transform; }
	}

	/// <summary>
	/// True once the shown image has its texture; with no image to show there is nothing to wait for.
	/// </summary>
	public bool BackgroundImageIsUpdated {
		get { return mImageBackground == null || mImageBackground.BackgroundIsUpdated; }
	}

	public bool CanSwitchCamera {
		get {
			GamePluginManager tPluginManager = GamePluginManager.ShareManager;
			return !string.IsNullOrEmpty(tPluginManager.BackWebCamDeviceName) && !string.IsNullOrEmpty(tPluginManager.ForeWebCamDeviceName);
		}
	}

	#region Images
	/// <summary>
	/// Loads the first image into a hidden background, so it is ready when the scene shows it.
	/// </summary>
	public void InitFirstImageBackground ()
	{
		if (mImageDatas == null) {
			mImageDatas = new LinkedList<TallenorAssetRefData>();
			foreach (string tImageName in backgroundImageNames) {
				mImageDatas.AddLast(new TallenorTextureRefData(tImageName));
			}
		}
		if (mImageBackground != null || mImageDatas.First == null) {
			return;
		}

		UITexture tUiTexture = AddBackgroundTexture("Background - Image");
		tUiTexture.gameObject.SetActive(false);
		mImageBackground = new SceneImageBackground(this, tUiTexture, mImageDatas.First);
	}

	public void InitPreloadedImageBackground ()
	{
		if (mImageBackground != null) {
			mImageBackground.UiBackground.gameObject.SetActive(true);
		}
	}

	public void CleanPreloadedImageBackground ()
	{
		if (mImageBackground != null) {
			mImageBackground.UiBackground.gameObject.SetActive(false);
		}
	}

	public void CleanImageBackground ()
	{
		if (mImageBackground == null) {
			return;
		}
		mImageBackground.CleanBackground();
		Destroy(mImageBackground.UiBackground.gameObject);
		mImageBackground = null;
	}

	/// <summary>
	/// The next or the previous image; the carousel goes round.
	/// </summary>
	public void SelectNextImage (bool pNext)
	{
		if (mImageBackground == null || mImageBackground.LinkedAssetDataNode == null) {
			return;
		}
		LinkedListNode<TallenorAssetRefData> tNode = mImageBackground.LinkedAssetDataNode;
		tNode = pNext ? (tNode.Next ?? mImageDatas.First) : (tNode.Previous ?? mImageDatas.Last);
		mImageBackground.SwitchLinkedAssetDataNode(tNode);
	}

	/// <summary>
	/// Shows a picture picked from the album, kept in the carousel after the current image. Nothing picked
	/// leaves the background as it is.
	/// </summary>
	public void SetImage (TallenorTextureRefData pTextureData)
	{
		if (pTextureData == null || mImageBackground == null) {
			return;
		}
		LinkedListNode<TallenorAssetRefData> tNode = mImageBackground.LinkedAssetDataNode == null ? mImageDatas.AddLast(pTextureData)
			: mImageDatas.AddAfter(mImageBackground.LinkedAssetDataNode, pTextureData);
		mImageBackground.SwitchLinkedAssetDataNode(tNode);
	}

	public void OnGestureStartDrag ()
	{
		mIsDraggingImage = (CurrBackgroundMode == BackgroundMode.ImageMode && mImageBackground != null);
	}

	/// <summary>
	/// Pans the image by the horizontal step: the shown window of the texture moves the other way, and stops at
	/// the texture's edges.
	/// </summary>
	public void OnGestureDraging (Vector3 pStepX)
	{
		if (!mIsDraggingImage) {
			return;
		}
		UITexture tUiTexture = mImageBackground.UiBackground;
		Rect tRect = tUiTexture.uvRect;
		tRect.x = Mathf.Clamp(tRect.x - pStepX.x / tUiTexture.width * tRect.width, 0f, 1f - tRect.width);
		tUiTexture.uvRect = tRect;
	}

	public void OnGestureEndDrag ()
	{
		mIsDraggingImage = false;
	}

	/// <summary>
	/// A swipe to the left shows the next image, to the right the previous one.
	/// </summary>
	public void OnGestureSwip (Camera pCamera, SwipeGesture pSwipeGesture)
	{
		if (CurrBackgroundMode != BackgroundMode.ImageMode) {
			return;
		}
		switch (pSwipeGesture.Direction) {
		case FingerGestures.SwipeDirection.Left:
			SelectNextImage(true);
			break;
		case FingerGestures.SwipeDirection.Right:
			SelectNextImage(false);
			break;
		}
	}
	#endregion

	#region Camera
	public void InitCameraBackground ()
	{
		if (mCameraBackground == null) {
			mCameraBackground = AddBackgroundTexture("Background - Camera");
		}
	}

	public void CleanCameraBackground ()
	{
		if (mWebCamTexture != null) {
			mWebCamTexture.Stop();
			mWebCamTexture = null;
		}
		if (mCameraBackground != null) {
			Destroy(mCameraBackground.gameObject);
			mCameraBackground = null;
		}
	}

	/// <summary>
	/// Starts the back camera (the front one where there is no back one), or turns to the other camera: the
	/// picture turns edge-on, the device changes, and it turns back over the given seconds.
	/// </summary>
	public IEnumerator SwitchCamera (float pSeconds, bool pInitial)
	{
		if (CameraIsSwitching || mCameraBackground == null) {
			yield break;
		}
		CameraIsSwitching = true;

		GamePluginManager tPluginManager = GamePluginManager.ShareManager;
		Vector3 tEdgeOn = new Vector3(0f, 90f, 0f);
		if (pInitial) {
			mUseFrontCamera = string.IsNullOrEmpty(tPluginManager.BackWebCamDeviceName);
		} else {
			mUseFrontCamera = !mUseFrontCamera;
			yield return StartCoroutine(RotateBackground(mCameraBackground.transform, pSeconds * 0.5f, Vector3.zero, tEdgeOn));
		}

		if (mWebCamTexture != null) {
			mWebCamTexture.Stop();
		}
		mWebCamTexture = new WebCamTexture(mUseFrontCamera ? tPluginManager.ForeWebCamDeviceName : tPluginManager.BackWebCamDeviceName, Screen.width, Screen.height);
		mCameraBackground.mainTexture = mWebCamTexture;
		mCameraBackground.shader = mUseFrontCamera ? frontCameraShader : backCameraShader;
		mWebCamTexture.Play();

		if (!pInitial) {
			yield return StartCoroutine(RotateBackground(mCameraBackground.transform, pSeconds * 0.5f, tEdgeOn, Vector3.zero));
		}
		CameraIsSwitching = false;
	}

	/// <summary>
	/// Keeps the camera picture upright as the device reports its rotation and mirroring.
	/// </summary>
	public void UpdateCameraBackgroundTextureDirection ()
	{
		if (mWebCamTexture == null || mCameraBackground == null || CameraIsSwitching) {
			return;
		}
		mCameraBackground.transform.localEulerAngles = new Vector3(0f, 0f, -mWebCamTexture.videoRotationAngle);
		Vector3 tScale = mCameraBackground.transform.localScale;
		tScale.y = Mathf.Abs(tScale.y) * (mWebCamTexture.videoVerticallyMirrored ? -1f : 1f);
		mCameraBackground.transform.localScale = tScale;
	}
	#endregion

	/// <summary>
	/// Turns a background from one local rotation to another over the given seconds.
	/// </summary>
	public IEnumerator RotateBackground (Transform pTrans, float pSeconds, Vector3 pFromEuler, Vector3 pToEuler)
	{
		if (pTrans == null) {
			yield break;
		}
		float tTime = 0f;
		while (tTime < pSeconds) {
			pTrans.localEulerAngles = Vector3.Lerp(pFromEuler, pToEuler, tTime / pSeconds);
			yield return new WaitForEndOfFrame();
			tTime += Time.deltaTime;
		}
		pTrans.localEulerAngles = pToEuler;
	}

	private UITexture AddBackgroundTexture (string pName)
	{
		GameObject tObject = sceneBackgroundObjectPrefab != null ? TallenorGlobalDefs.AddChild(mBackgroundRootTrans.gameObject, pName, sceneBackgroundObjectPrefab)
			: TallenorGlobalDefs.AddChild(mBackgroundRootTrans.gameObject, pName);
		UITexture tUiTexture = tObject.GetComponent<UITexture>();
		if (tUiTexture == null) {
			tUiTexture = tObject.AddComponent<UITexture>();
		}
		return tUiTexture;
	}
}
