/*
 * Runs the groom-selection scene, plus a helper class that tracks dressed slot info and the icon
 * items offered for each UI dress category. InitContent loads every groom in GameData as a prefab
 * under its own auto-yawing root and lines them up, each with a capsule collider and a hidden
 * click effect. Dragging a groom turns it around its Y axis, and on release it springs back.
 * Tapping a groom locks all groom colliders, shows that groom's effect and plays a random
 * invitation animation. Only after the animation does it store the choice in GameData and enter
 * the Wedding scene. The back key and the map button both lead to the Map scene.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using TallenorCommon.GlobalCommon;
using TallenorCommon.DressOrganization;
using TallenorCommon.SceneManagement;

/// <summary>
/// Tracks, for one dressing step, which slots are already dressed and which icon items each UI
/// category offers, so later items can be checked for compatibility.
/// </summary>
internal class GameDressUICategoryStepData
{
	/// <summary>
	/// Starts with an empty slot record: mask code zero and a 32-entry layer mask array, all zeros.
	/// </summary>
	public GameDressUICategoryStepData ()
	{
		LastStepDressedSlotInfo = new TallenorDressSlotItemInfo ();
		LastStepDressedSlotInfo.slotMaskCode = 0;
		LastStepDressedSlotInfo.slotLayerMaskCodes = new byte[32];
		AvailableIconItemDatas = new Dictionary<TallenorUIDressCategoryData, List<TallenorDressIconCategoryItemData>> ();
	}
	
	private TallenorDressSlotItemInfo LastStepDressedSlotInfo { get; set; }
	private Dictionary<TallenorUIDressCategoryData, List<TallenorDressIconCategoryItemData>> AvailableIconItemDatas { get; set; }

	/// <summary>
	/// Ignores a null category or a null or empty list, so no key ever maps to an empty list. For a
	/// category already present, the new list replaces the old one instead of being merged with it.
	/// </summary>
	public void AddAvailableIconItemDatas (TallenorUIDressCategoryData pUICategoryData, List<TallenorDressIconCategoryItemData> pIconItemDatas)
	{
		if (pUICategoryData == null) {
			
			return;
		}
		
		if (pIconItemDatas == null || pIconItemDatas.Count <= 0) {
			
			return;
		}
		
		if (AvailableIconItemDatas.ContainsKey (pUICategoryData)) {
			
			AvailableIconItemDatas [pUICategoryData] = pIconItemDatas;
		} else {
			
			AvailableIconItemDatas.Add (pUICategoryData, pIconItemDatas);
		}
	}
	
	/// <summary>
	/// Returns null when the category was never added with a non-empty list.
	/// </summary>
	public List<TallenorDressIconCategoryItemData> GetAvailableIconItemDatas (TallenorUIDressCategoryData pUICategoryData)
	{
		if (!AvailableIconItemDatas.ContainsKey (pUICategoryData)) {
			
			return null;
		}
		
		return AvailableIconItemDatas [pUICategoryData];
	}
	
	/// <summary>
	/// Returns null rather than an empty list when nothing has been added. Otherwise it returns a
	/// new list copied from the keys, so callers can change it without touching the dictionary.
	/// </summary>
	public List<TallenorUIDressCategoryData> AvailableUICategoryDatas {
		get {
			
			if (!HasAvailableIconItemData) {
				
				return null;
			} else {
				
				return new List<TallenorUIDressCategoryData> (AvailableIconItemDatas.Keys);
			}
		}
	}
	
	public bool HasAvailableIconItemData {
		get { return AvailableIconItemDatas.Count > 0; }
	}
	
	/// <summary>
	/// Folds another slot record into the accumulated one, which the two compatibility checks below
	/// then test against.
	/// </summary>
	public void AddDressedSlotInfo (TallenorDressSlotItemInfo pOtherSlotInfo)
	{
		LastStepDressedSlotInfo.AddSlotItemInfo (pOtherSlotInfo);
	}
	
	public bool IsCompatibleWithCategoryData (TallenorDressCategoryItemPackData pCategoryData)
	{
		return LastStepDressedSlotInfo.IsCompatible (pCategoryData.LinkedSlotItemInfo);
	}
	
	public bool IsCompatibleWithIconItemData (TallenorDressIconCategoryItemData pItemData)
	{
		return LastStepDressedSlotInfo.IsCompatible (pItemData.linkedSlotItemInfo);
	}

	/// <summary>
	/// With no categories added, returns the accumulated slot record. Otherwise it ignores that
	/// record and builds the result from the dress controller's current slot info for each added
	/// category. The first category's result is the object the later ones are added into.
	/// </summary>
	public TallenorDressSlotItemInfo DressedSlotInfo {
		get {
			
			if (AvailableIconItemDatas.Count <= 0) {
				
				return LastStepDressedSlotInfo;
			}
			
			TallenorDressSlotItemInfo tDressedSlotInfo = null;
			
			TallenorDressController tTallenorDressController = TallenorDressController.SharedController;
			foreach (TallenorUIDressCategoryData tTallenorUIDressCategoryData in AvailableIconItemDatas.Keys) {
				
				TallenorDressSlotItemInfo tDressedUICategorySlotInfo = tTallenorDressController.CollectDressedUICategorySlotInfo (tTallenorUIDressCategoryData);
				if (tDressedSlotInfo == null) {
					
					tDressedSlotInfo = tDressedUICategorySlotInfo;
				} else {
					
					tDressedSlotInfo.AddSlotItemInfo (tDressedUICategorySlotInfo);
				}
			}
			
			return tDressedSlotInfo;
		}
	}
}

public class GameGroomDressSceneManager : GameSceneManagerBase
{
	/// <summary>
	/// Shared game data and dress controller, fetched in Init.
	/// </summary>
	private GameData mData;
	private TallenorDressController mDressController;

    /// <summary>
    /// Resource name for the background texture; InitBackground logs an error when it is empty but
    /// still goes on to build the background.
    /// </summary>
    public string backgroundResourceName;
	private UITexture mBackground;
	private Transform mBackgroundTrans;
    private UITexture mLeftBgTexture;
    private UITexture mRightBgTexture;

	/// <summary>
	/// Groom definitions keyed by type; the order of their keys sets each groom's index for layout,
	/// colliders and click effects.
	/// </summary>
	private Dictionary<GroomDreesType, GroomData> mGroomDatas;

	public GameObject groomClickEffect;

	/// <summary>
	/// The groom picked by a tap; it is written back to GameData only when LeaveScene finishes.
	/// </summary>
	private GroomDreesType mTempGroomDress;
	private GameObject mMapBtn;

	private Vector3[] mGroomInitAngle = new Vector3[4];           //新郎初始角度
	private float mGroomInitEuler = 7.5f;
	private List<Transform> mRoleContents;
	private List<Transform> mRoleNames;
	private List<Transform> mClickEffect;
	/// <summary>
	/// Filled by index in InitContent, one collider per groom; a tap disables every slot so no
	/// second groom can be picked.
	/// </summary>
	private CapsuleCollider[] mGroomCapsuleCollider = new CapsuleCollider[4];
	/// <summary>
	/// Remembers whether the shared character was active before this scene hid it, so CleanContent
	/// can restore that state.
	/// </summary>
	private bool mCharacterTransActive;
	/// <summary>
	/// The groom transform being dragged, or null when a drag did not start on a groom.
	/// </summary>
	private Transform mCurrentGroomDress;
	/// <summary>
	/// World euler angles of the dragged groom at drag start; the spring-back rotation returns to
	/// this value.
	/// </summary>
	private Vector3 mCurrentGroomDressR = Vector3.zero;

	public override ITallenorSceneManagerController MainController {
		set { 
            base.MainController = value; 
		}
	}
	
	protected override void Init ()
	{
		base.Init ();
		
		mDressController = TallenorDressController.SharedController;
		
		mData = GameData.SharedData;
	}
	
	protected override void InitSceneElementTypes ()
	{
		base.InitSceneElementTypes ();
		
		// Adds UI, Content and Background to the scene elements the base manager builds and cleans
		// for this scene.
		mOwnedSceneElementTypes |= TallenorSceneManagerBase.SceneElementType.UI |
			TallenorSceneManagerBase.SceneElementType.Content |
				TallenorSceneManagerBase.SceneElementType.Background;
	}
	
	protected override void InitBackgroundDistance ()
	{
		base.InitBackgroundDistance ();

    }

	protected override void InitBackground ()
	{

        if (string.IsNullOrEmpty(this.backgroundResourceName))
        {

            Debug.LogError("Background image is not set!!!");
        }

        base.InitBackground ();
		
		mBackground = GenerateBackgroundUiTexture (
			new Vector3 (1, 1, 1), 
			0, 
			null,
			backgroundResourceName
		);
		
		// Fits the new background texture's UV rect.
		TallenorGlobalDefs.NormalizeUITextureUVRect (mBackground, false);
    }

	/// <summary>
	/// Destroys the main background plus the left and right textures if they exist and nulls each
	/// field, before the base cleanup runs.
	/// </summary>
	protected override void CleanBackground ()
	{
		
		if (mBackground != null) {
			
			Object.Destroy (mBackground.gameObject);
			mBackground = null;
		}

        if (mLeftBgTexture != null)
        {

            Object.Destroy(mLeftBgTexture.gameObject);
            mLeftBgTexture = null;
        }

        if (mRightBgTexture != null)
        {

            Object.Destroy(mRightBgTexture.gameObject);
            mRightBgTexture = null;
        }

        base.CleanBackground ();
	}

	protected override void InitUI ()
	{
		base.InitUI ();
		mUiRootTrans.gameObject.name = "UI Root (2D) - GroomDress";

		// Reads the music setting once; each button's click sound is turned on or off to match it.
		bool tSoundPlayEnable = mMainController.MusicIsOn;
		
		foreach (GameUISpriteIDButton tButton in mUiRootTrans.GetComponentsInChildren<GameUISpriteIDButton> ()) {
			
			tButton.onWidgetClicked += OnSpriteButtonClicked;
			tButton.onWidgetPressed += OnSpriteButtonPressed;

			UIPlaySound tBtnSound = tButton.GetComponent<UIPlaySound> ();
			if (tBtnSound != null) {
				tBtnSound.enabled = tSoundPlayEnable;
			}
		}
		// Kept so LeaveScene can hide the map button once a groom has been picked.
		mMapBtn = GameObject.Find ("UI - Sprite Button (Id) - map");
	}
	
	protected override void CleanUI ()
	{
		CleanUIRootTextures ();

		base.CleanUI ();
	}
	
	protected override void InitContent ()
	{
		base.InitContent ();
		
		//隐藏相应角色 以及 取消点击操作
		mCharacterTransActive = mCharacterTrans.gameObject.activeSelf;
		mCharacterTrans.gameObject.SetActive (false);
		
		// Everything below indexes grooms by their position in this dictionary's key order.
		mGroomDatas = mData.GetGroomDatas ();
		
		mRoleContents = new List<Transform> ();

        mTempGroomDress = mData.CurrentGroomDress;
        
        List<GroomDreesType> tGroomTypeList = new List<GroomDreesType>(this.mGroomDatas.Keys);
        for (int i = 0; i < this.mGroomDatas.Count; i++)
        {

            string tPerfabName = this.mGroomDatas[tGroomTypeList[i]].groomPerfab;
            // Each groom gets its own root object carrying the WindowAutoYaw component.
            // OnDragStart later reaches it through the model's parent and disables it while that
            // groom is dragged.
            GameObject tContentRoot = AddDynamicChildObject<Transform>(
				mContentRootTrans.gameObject, 
				null
				).gameObject;
			tContentRoot.name = "GroomRoot";
			WindowAutoYaw tWindowAutoYaw = tContentRoot.gameObject.AddComponent<WindowAutoYaw>();
			tWindowAutoYaw.yawAmount = 30;
            tWindowAutoYaw.xawAmount = 4;
            tWindowAutoYaw.useDisable = false;

            Transform tContentTrans = this.AddDynamicChildObject<Transform> (
                tContentRoot,
                Resources.Load(tPerfabName) as GameObject
            );

            ChangeSkinColor(tContentRoot, this.mGroomDatas[tGroomTypeList[i]].groomSkinColor);
            // The tag is how taps and drags recognise a groom. It has to match an entry in
            // GroomTagNames, and one of the groom0 to groom3 cases in OnDragStart.
            tContentTrans.tag = this.mGroomDatas[tGroomTypeList[i]].groomObjectTag;

            // 通过角色tag添加点击事件
            CapsuleCollider tGroomCapsuleCollider = tContentTrans.gameObject.AddComponent<CapsuleCollider>();
            tGroomCapsuleCollider.center = new Vector3(0, 0.35f, 0);
            tGroomCapsuleCollider.radius = 0.15f;
            tGroomCapsuleCollider.height = 0.9f;
            mGroomCapsuleCollider[i] = tGroomCapsuleCollider;

            SetSkinnedMeshRendererMainTextureColor(tContentTrans, "body", this.mGroomDatas[tGroomTypeList[i]].groomSkinColor);
            SetSkinnedMeshRendererMainTextureColor(tContentTrans, "head", this.mGroomDatas[tGroomTypeList[i]].groomSkinColor);
            //生成点击效果
            Transform tGroomClickEffect = AddDynamicChildObject<Transform>(
                mContentRootTrans.gameObject,
                groomClickEffect
            );
            if (this.mClickEffect == null)
            {
                this.mClickEffect = new List<Transform>();
            }
            this.mClickEffect.Add(tGroomClickEffect);
            tGroomClickEffect.gameObject.SetActive(false);

            //调整位置和数值
            float tPosX = 0.48f - i * 0.32f;
            float tPosXClickEffect = 0.71f - i * 0.48f;
            tContentRoot.transform.position = new Vector3(tPosX, -0.1f, -0.25f);
            tGroomClickEffect.transform.position = new Vector3(tPosXClickEffect, -0.16f, -1f);
            tGroomClickEffect.transform.localScale = Vector3.one * 2;
            
            //添加到列表
            this.mRoleContents.Add(tContentRoot.transform);

            //执行入场动画
            Animation tCharacterAnimation = tContentRoot.GetComponentInChildren<Animation>();
            if (tCharacterAnimation != null)
            {
                // Every groom starts with the same entry animation named in GameData.
                tCharacterAnimation.Play(mData.gGroomInitAnim.AnimName);
            }
        }
		
	}
	
	protected override void CleanContent ()
	{
		// Puts the shared character back to the active state saved in InitContent.
		mCharacterTrans.gameObject.SetActive (mCharacterTransActive);

		foreach (Transform tContentTrans in mRoleContents) {
			Destroy (tContentTrans.gameObject);
		}

		// Asset unloading and the GC pass run after the groom objects are destroyed, so the
		// released groom prefabs and textures can be freed.
		Resources.UnloadUnusedAssets ();

		mRoleContents.Clear ();
		mRoleContents = null;


		base.CleanContent ();

		System.GC.Collect ();
	}
	
	protected override void PlayStart ()
	{
		base.PlayStart ();
		//播放背景音乐
		GameMainController.SharedController.PlayBgMusic (mData.BgMusicResourceName (GameBgMusicType.PhotoAndRole), true);
	}
	
	protected override void PlayUpdate ()
	{
		base.PlayUpdate ();
	}
	
	protected override void PlayEnd ()
	{
		base.PlayEnd ();
	}

	/// <summary>
	/// When the base class does not consume the back event, it always leads to the Map scene and
	/// reports the event as handled.
	/// </summary>
	public override bool ProcessBackEvent ()
	{
		if (base.ProcessBackEvent ()) {
			
			return true;
		}

        //第一次锁住
        if (this.mData.isFristLockGroomScene && this.mData.isFristOpenInvitation)
        {
            this.mData.FirstFromCover = true;
            this.mData.isFristLockGroomScene = false;
            PlayerPrefs.SetInt("isFristLockGroomScene", 0);
        }

		PSDKAnimationScene("Wedding_Ceremony_Click_Map_" + GameMainController.SharedController.CurSceneName);

        EnterGameScene(GameSceneId.Map);

        return true;
	}

	/// <summary>
	/// Handles the map and confirm buttons here; any other button id falls through to the base
	/// class.
	/// </summary>
	protected override bool ProcessButtonClick (IGameUIButtonIdentifier pButton)
	{
		bool tProcessStatus = true;
		
		switch (pButton.ButtonId) {
			
		case GameButtonId.Common_Map:
            //第一次锁住
            if (this.mData.isFristLockGroomScene && this.mData.isFristOpenInvitation)
            {
                this.mData.FirstFromCover = true;
                this.mData.isFristLockGroomScene = false;
                PlayerPrefs.SetInt("isFristLockGroomScene", 0);
            }

			PSDKAnimationScene("Wedding_Ceremony_Click_Map_"+GameMainController.SharedController.CurSceneName);
			
            EnterGameScene (GameSceneId.Map);
            break;

		
		case GameButtonId.Role_Confirm:
			EnterGameScene(GameSceneId.Wedding);
			break;
			
		default:
			tProcessStatus = false;
			break;
		}
		
		if (!tProcessStatus) {
			
			tProcessStatus = base.ProcessButtonClick (pButton);
		}
		
		return tProcessStatus;
	}
	
	protected override void InitSceneGestureTypes ()
	{
		base.InitSceneGestureTypes ();
		
		// Lets the scene receive taps, used to pick a groom, and drags, used to turn one.
		mValidGestureTypes |= TallenorGestureType.Tap |
			TallenorGestureType.Drag;
	}
	
	protected override void InitSceneGestureMaps ()
	{
		base.InitSceneGestureMaps ();
		
		// Registers Pinch against TwoFingerDrag and Swipe against Drag in the base manager's
		// inferiority map.
		mInferiorityGestureMaps.Add (TallenorGestureType.Pinch, new TallenorGestureType[] {
			TallenorGestureType.TwoFingerDrag,
		});
		
		mInferiorityGestureMaps.Add (TallenorGestureType.Swipe, new TallenorGestureType[] {
			TallenorGestureType.Drag,
		});
	}
	
	protected override bool ProcessSceneTapAfterBase (TapGesture pTapGesture)
	{
		if (base.ProcessSceneTapAfterBase (pTapGesture)) {
			
			return true;
		}
		
		// Casts a ray from the tap position and takes the first collider hit.
		Ray tRay = mMainCamera.ScreenPointToRay (pTapGesture.StartPosition);

		RaycastHit tClickRaycastHit;
		if (Physics.Raycast (tRay, out tClickRaycastHit)) {

            string tHitTag = tClickRaycastHit.transform.tag;
            // The matching index in GroomTagNames is cast straight to GroomDreesType and also
            // picks the click effect. So the tag list, the enum values and the groom dictionary's
            // key order must all line up.
            for (int i = 0; i < mData.GroomTagNames.Length; i++)
            {

                if (mData.GroomTagNames[i] == tHitTag)
                {
                    if (this.mMainController.MusicIsOn)
                        NGUITools.PlaySound(Resources.Load("1.01", typeof(AudioClip)) as AudioClip);

                    // Disables every groom collider, so later taps and drags cannot pick or turn
                    // another groom while LeaveScene runs.
                    for (int j = 0; j < mGroomCapsuleCollider.Length; j++)
                    {
                        mGroomCapsuleCollider[j].enabled = false;//关闭新青年碰撞器
                    }

                    SetGroomEffect(i);
                    mTempGroomDress = (GroomDreesType)i;
                    StartCoroutine(LeaveScene(tClickRaycastHit.transform.GetComponentInChildren<Animation>()));
                    break;
                }

            }

		}
		// Returns false even when a groom was picked, so callers see the tap as unhandled.
		return false;
	}
	
	/// <summary>
	/// After the base class, every drag phase is reported as handled, whether or not it hit a
	/// groom.
	/// </summary>
	protected override bool ProcessSceneDragAfterBase (DragGesture pDragGesture)
	{
		if (base.ProcessSceneDragAfterBase (pDragGesture)) {

			return true;
		}
		
		switch (pDragGesture.Phase) {
			
		case ContinuousGesturePhase.Started:

			Ray tRay = mMainCamera.ScreenPointToRay (pDragGesture.StartPosition);
			
			RaycastHit tRaycastHit;
			if (Physics.Raycast (tRay, out tRaycastHit)) {
				
				OnDragStart (tRaycastHit.transform);
			}
			break;
			
		case ContinuousGesturePhase.Updated:
			if (mCurrentGroomDress != null) {
				// Turns the groom by the opposite of the horizontal finger movement. For example,
				// a 20-unit rightward move takes a Y angle of 0 to -20.
				float tEulerY = mCurrentGroomDress.localEulerAngles.y;
				tEulerY -= pDragGesture.DeltaMove.x;
				mCurrentGroomDress.localEulerAngles = new Vector3(0, tEulerY, 0);
			}

			break;
		case ContinuousGesturePhase.Ended:
			
			if (mCurrentGroomDress != null) {
				// Springs the groom back only when the drag began on one.
				StartCoroutine(PlayerAutoToInitAngle());
			}
			break;
		}
		return true;
	}	

	/// <summary>
	/// Accepts only the four groom tags. Any other hit clears the drag target, so the Updated and
	/// Ended phases do nothing.
	/// </summary>
	void OnDragStart(Transform pTransform)
	{
		mCurrentGroomDress = pTransform;
		switch (pTransform.tag) {

            case "groom0":
            case "groom1":
            case "groom2":
            case "groom3":

			pTransform.parent.GetComponent<WindowAutoYaw> ().enabled = false;
			mCurrentGroomDressR = pTransform.eulerAngles;
			break;

		default:
			mCurrentGroomDress = null;
			break;
		}
	}

	/// <summary>
	/// Copies the drag state into locals and clears the fields first, so a new drag can begin
	/// without disturbing this spring-back.
	/// </summary>
	IEnumerator PlayerAutoToInitAngle()
	{
		float tTime = 1.0f;
		float tPassTime = 0f;
        Transform tCurrentGroomDress = mCurrentGroomDress;
		mCurrentGroomDress = null;
		Vector3 tCurrentGroomDressR = mCurrentGroomDressR;
		mCurrentGroomDressR = Vector3.zero;

		//关闭碰撞器
		tCurrentGroomDress.GetComponentInChildren<CapsuleCollider> ().enabled = false;
		iTween.RotateTo (tCurrentGroomDress.gameObject, tCurrentGroomDressR, tTime);
		// Counts frame time until one second has passed, matching the rotation's duration, before
		// turning the collider back on.
		while (tPassTime < tTime) {
			yield return new WaitForEndOfFrame ();
			tPassTime += Time.deltaTime;
		}

		//恢复碰撞器
		tCurrentGroomDress.GetComponentInChildren<CapsuleCollider> ().enabled = true;
		
    }

	/// <summary>
	/// Tints the first skinned mesh under the body and head children of the groom root with the
	/// skin color; a missing child is skipped.
	/// </summary>
	void ChangeSkinColor (GameObject pGameObject, Color pColor)
	{
		Transform tGroomBodyTrans = pGameObject.transform.FindChild ("body");
		if (tGroomBodyTrans != null) {
			tGroomBodyTrans.GetComponentInChildren<SkinnedMeshRenderer> ().material.color = pColor;
		}
		
		Transform tGroomHeadTrans = pGameObject.transform.FindChild ("head");
		if (tGroomHeadTrans != null) {
			tGroomHeadTrans.GetComponentInChildren<SkinnedMeshRenderer> ().material.color = pColor;
		}
	}
	
	/// <summary>
	/// Shows only the effect at the given index and hides the rest; an index outside the list hides
	/// them all.
	/// </summary>
	void SetGroomEffect (int pIndex)
	{
		for (int i = 0; i < mClickEffect.Count; i++) {
			if (pIndex == i) {
				//开启特效
				mClickEffect [i].gameObject.SetActive (true);
			} else {
				//关闭特效
				mClickEffect [i].gameObject.SetActive (false);
			}
		}
	}
	
	/// <summary>
	/// Runs after a groom is tapped: it hides the map button, then waits for the scene transition
	/// to finish so the animation is not cut short.
	/// </summary>
	IEnumerator LeaveScene (Animation pAnim)
	{
		if (mMapBtn != null) {
			mMapBtn.SetActive (false);
		}
		while (!GameMainController.SharedController.SceneSwitchTransitionFinished) {
			yield return new WaitForEndOfFrame ();
		}

        TallenorRoleIdleAnimData[] tTallenorRoleIdleAnimData = mData.mCharacterGroomInvitationAnimDatas;

        //从邀请函动画池里随机取得一个动画播放
        int tInvitationAnimCount = tTallenorRoleIdleAnimData.Length;
        // The integer Random.Range excludes its upper bound, so with three invitation animations
        // the index is 0, 1 or 2.
        int tAnimIndex = Random.Range(0, tInvitationAnimCount);

        pAnim.Play(tTallenorRoleIdleAnimData[tAnimIndex].AnimName);

        AnimationClip tAnimClip = pAnim.GetClip(tTallenorRoleIdleAnimData[tAnimIndex].AnimName);

        //等待到动画完成
        yield return new WaitForSeconds(tAnimClip.length);

		PSDKAnimationScene("Wedding_Ceremony_Select_groom");
		
		// The picked groom is written to GameData only here. If the scene is left before this
		// point, the stored groom stays unchanged.
		mData.CurrentGroomDress = mTempGroomDress;
		EnterGameScene (GameSceneId.Wedding);
	}

}
