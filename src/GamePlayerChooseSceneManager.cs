/*
 * Runs a Unity scene where the player picks one of several character models, which the tap and
 * drag gestures act on. InitContent builds one role per player model in a row, and the CreateRoles
 * coroutine dresses them one at a time through the shared dress controller before pointing that
 * controller back at the main character. InitUI runs after the roles exist, because it fills one
 * name label per role by index. A tap on a role highlights its name, plays a pose clip and then
 * leaves for the Map scene, saving the choice, while a drag spins a role that then eases back to
 * its start angle. Confirming a different character first clears make-up and some accessory
 * categories from the main character before the new type is stored.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Collections;
using TallenorCommon.GlobalCommon;
using TallenorCommon.SceneManagement;

public class GamePlayerChooseSceneManager : GameSceneManagerBase
{
	private GameData mData;
	private TallenorCommon.DressOrganization.TallenorDressController mDressController;
	public string backgroundResourceName = string.Empty;
	private UITexture mBackground;
	private Transform mBackgroundTrans;
	private UITexture mLeftBgTexture;
	private UITexture mRightBgTexture;
	public GameObject roleContentPrefab;
	public GameObject roleCharacterPrefab;
	/// <summary>
	/// Parallel arrays indexed like mPlayerContents: slot i holds the animation wrapper and idle
	/// player of the role built at index i in InitContent.
	/// </summary>
	private TallenorAnimationFlowRole[] mAnimFlowRoles;
	private TallenorRoleIdleAnimationPlayer[] mCharacterAnimPlayers;
	private List<Transform> mPlayerContents;
	private List<Transform> mPlayerNames;
	/// <summary>
	/// Filled per role in InitContent; SetCapsuleCollider toggles them together so roles can't be
	/// picked while a selection animation runs.
	/// </summary>
	private CapsuleCollider[] mCapsuleColliders;
	//Btn
	private GameObject mMapBtn;
	private GamePlayerTypes mSelectedFaceType;
	//设置是否离场
	private bool mLeavingScene = false;
	/// <summary>
	/// Role being dragged, or null when no drag is active; PlayerAutoToInitAngle clears it at drag
	/// end so a new drag can start.
	/// </summary>
	private Transform mCurrentDragPlayer = null;
	/// <summary>
	/// World Euler angles captured at drag start; the role rotates back to this once the drag ends.
	/// </summary>
	private Vector3 mCurrentPlayerInitAngle = Vector3.zero;
	public override ITallenorSceneManagerController MainController
	{
		set
		{
			base.MainController = value;
			if (mGameMainController != null)
			{
				// Both arrays get four slots when a controller is assigned; InitContent writes one
				// slot per player type found in the player models.
				mAnimFlowRoles = new TallenorAnimationFlowRole[4];
				mCharacterAnimPlayers = new TallenorRoleIdleAnimationPlayer[4];
			}
		}
	}
	private enum PlayStatus
	{
		None = 0,
		DressPlay,
	}
	protected override void Init ()
	{
		base.Init ();
		mDressController = TallenorCommon.DressOrganization.TallenorDressController.SharedController;
		mData = GameData.SharedData;
	}
	protected override void InitSceneElementTypes()
	{
		base.InitSceneElementTypes();
		// Adds UI, content and background to the element types this scene owns, on top of whatever
		// the base sets.
		mOwnedSceneElementTypes |= (SceneElementType.UI | SceneElementType.Content | SceneElementType.Background);
	}
	protected override void InitBackgroundDistance ()
	{
		base.InitBackgroundDistance ();
	}
	protected override void InitBackground ()
	{
		if (string.IsNullOrEmpty (backgroundResourceName)) {
			Debug.LogError ("Background image is not set!!!");
		}
		base.InitBackground ();
		// The background texture is built even when the resource name is empty; the error above is
		// only logged.
		mBackground = GenerateBackgroundUiTexture (new Vector3 (1, 1, 1), 0, null, backgroundResourceName);
		TallenorGlobalDefs.NormalizeUITextureUVRect (mBackground, false);
	}
	protected override void CleanBackground ()
	{
		if (mBackground != null) {
			GameObject.Destroy (mBackground.gameObject);
			mBackground = null;
		}
		
		if (null != mLeftBgTexture) {
			GameObject.Destroy (mLeftBgTexture.gameObject);
			mLeftBgTexture = null;
		}
		
		if (null != mRightBgTexture) {
			GameObject.Destroy (mRightBgTexture.gameObject);
			mRightBgTexture = null;
		}
		base.CleanBackground ();
	}
	protected override void InitContent ()
	{
		base.InitContent ();
		var DictPlayerModels = mData.PlayerModels;
		var tPlayerTypes = new List<GamePlayerTypes> (DictPlayerModels.Keys);
		mPlayerContents = new List<Transform> ();
		mCapsuleColliders = new CapsuleCollider[tPlayerTypes.Count];
		// One role per key of the player models, in key enumeration order; that order also fixes
		// index i in every parallel list and array.
		for (int i = 0; i < tPlayerTypes.Count; i ++) {
			var tRole = AddDynamicChildObject<Transform> (mContentRootTrans.gameObject, roleContentPrefab).gameObject;
			// Roles are spaced 0.32 apart from right to left: i = 0 gives x = 0.48, i = 1 gives
			// 0.16, i = 2 gives -0.16 and i = 3 gives -0.48.
			float x = 0.48f - i * 0.32f;
			tRole.transform.position = new Vector3 (x,-0.02f, -0.35f);
			tRole.name = DictPlayerModels[tPlayerTypes[i]].playerName;
			var tCharacter = AddDynamicChildObject<Transform> (tRole, roleCharacterPrefab).gameObject;
			// The player type is stored on the character, so CreateRoles and tap/drag handling can
			// read it back from the scene objects.
			tCharacter.AddComponent <GamePlayerController>().playerType = tPlayerTypes[i];
			mAnimFlowRoles[i] = new TallenorAnimationFlowRole (tCharacter, mData.CharacterRootBoneName);
			mCharacterAnimPlayers[i] = tCharacter.AddComponent<TallenorRoleIdleAnimationPlayer> ();
			mCharacterAnimPlayers[i].UpdateAnimationDatas(mData.CharacterPlayerChoosePlayerData, false, false);
			mPlayerContents.Add(tRole.transform);
			mCapsuleColliders[i] = tRole.GetComponentInChildren<CapsuleCollider> ();
		}  
		// Cleared here and set again at the end of CreateRoles, so other code can tell when every
		// role has finished dressing.
		mGameMainController.CopyDressStartPrepared = false;
		StartCoroutine (CreateRoles ());
	}
	
	private IEnumerator CreateRoles ()
	{
		for (int i = 0; i < mPlayerContents.Count; i ++) {
			// The dress controller works on one character at a time, so each role is set as its
			// target before its dresses are prepared and applied.
			mDressController.SetDressCharacter (mAnimFlowRoles[i].RoleObject.transform, mData.CharacterRootBoneName);
			GamePlayerTypes tPlayerType = mPlayerContents[i].GetComponentInChildren<GamePlayerController>().playerType;
			GamePlayerDataModel tPlayerDataModel = mData.CurrentPlayerDatas (tPlayerType);
			mDressController.PrepareDesignStyleItems (tPlayerDataModel.designDresses);
			TallenorSceneObjectShadow shadowObj =  mPlayerContents[i].GetComponentInChildren<TallenorSceneObjectShadow>();
			shadowObj.gameObject.SetActive(false);
			// Waits frame by frame until every prepared style item is ready; applying them earlier
			// would dress the role with missing items.
			while (!mDressController.AllWillAddedStyleItemsIsReady) {
				yield return new WaitForEndOfFrame ();
			}
			mDressController.UpdateStyleItems (false, false, true);
			GameFaceController.SharedController.SetDesignMegaMorph (tPlayerDataModel, mPlayerContents[i].GetComponentInChildren<TallenorRoleIdleAnimationPlayer>().transform);
			yield return new WaitForEndOfFrame ();
		}
		mGameMainController.CopyDressStartPrepared = true;
		// After the loop, the dress controller is pointed back at the main character, which is
		// then shown and placed at x = 2.
		mDressController.SetDressCharacter (mCharacterTrans, mData.CharacterRootBoneName);
		mCharacterRootTrans.gameObject.SetActive(true);
		mCharacterTrans.gameObject.SetActive(true);
		mCharacterRootTrans.position = new Vector3 (2f,0,0);
	}
	protected override void CleanContent ()
	{
		foreach (Transform tRole in mPlayerContents) {
			if (tRole != null) {
				// Each role's dressed character is released from the dress controller before its
				// object is destroyed.
				mDressController.CleanDressCharacter(tRole.GetComponentInChildren<TallenorRoleIdleAnimationPlayer>().transform);
				GameObject.Destroy (tRole.gameObject);
			}
		}
		mPlayerContents.Clear();
		CleanUIRootTextures();
		base.CleanContent ();
		// Forces a managed garbage collection after the role objects and UI textures are released.
		System.GC.Collect();
	}
	protected override void InitUI ()
	{
		base.InitUI ();
		mUiRootTrans.gameObject.name = "UI Root (2D) - PlayerChoose";
		var tMusicOn = mMainController.MusicIsOn;
		var tUiButtons = mUiRootTrans.GetComponentsInChildren<GameUISpriteIDButton> ();
		foreach (var tButtonWidget in tUiButtons) {
			tButtonWidget.onWidgetClicked += OnSpriteButtonClicked;
			tButtonWidget.onWidgetPressed += OnSpriteButtonPressed;
			//背景音乐播放间隔问题暴露
			UIPlaySound tUIPlaySound = tButtonWidget.GetComponent<UIPlaySound>();
			if (tUIPlaySound != null)
			{
				// A button's click sound follows the music setting read once at UI init; later
				// changes to the setting do not reach these components.
				tUIPlaySound.enabled = tMusicOn;
			}
		}
		//新娘显示
		mPlayerNames = new List<Transform>();
		GameObject tRoleNamesObject = GameObject.FindGameObjectWithTag("RoleNames");
		// Names are read from Values in enumeration order and matched by index to roles built from
		// Keys, so label i is meant to name role i.
		List<GamePlayerDataModel> names = new List<GamePlayerDataModel>(mData.PlayerModels.Values);
		for (int i = 0; i < mPlayerContents.Count; i++)
		{
			// Labels are found by name under the object tagged RoleNames, e.g. "RoleName0" for the
			// first role, "RoleName1" for the second.
			Transform tran = tRoleNamesObject.transform.Find("RoleName"+i);
			tran.GetComponentInChildren<UILabel>().text =  names[i].playerName;
			mPlayerNames.Add(tran);
		}
		mMapBtn = GameObject.Find("UI - Sprite Button (Id) - map");
	}
	protected override void CleanUI ()
	{
		base.CleanUI ();
	}
	protected override void PlayStart ()
	{
		base.PlayStart ();
		//背景音乐
		GameMainController.SharedController.PlayBgMusic(GameData.SharedData.BgMusicResourceName(GameBgMusicType.PhotoAndRole), true);
		mSelectedFaceType = mData.CurrentPlayerType;
		// With no stored type, the selection defaults to Face1, so confirming without a tap still
		// has a value.
		if (mSelectedFaceType == GamePlayerTypes.None)
		{
			mSelectedFaceType = GamePlayerTypes.Face1;
		}
	}
	protected override void PlayUpdate ()
	{
		base.PlayUpdate ();
	}
	protected override void PlayEnd ()
	{
		base.PlayEnd ();
	}
	public override bool ProcessBackEvent ()
	{
		// Before moving to Map, the same first-open flag handling as in LeaveScene runs,
		// persisting each cleared flag as 0 in PlayerPrefs.
		if(base.ProcessBackEvent())
		{
			return true;
		}
		//判断第一次打开，不一样的场景
		if (mData.isFristOpenGame)
		{
			mData.isFristOpenGame = false;
			PlayerPrefs.SetInt("isFristOpenGame", 0);
		}
		else if(mData.isFristLockGroomScene && mData.isFristOpenInvitation)
		{
			mData.FirstFromCover = true;
			mData.isFristLockGroomScene = false;
			PlayerPrefs.SetInt("isFristLockGroomScene", 0);
		}
		EnterGameScene(GameSceneId.Map);
		return true;
	}
	protected override bool ProcessButtonClick (IGameUIButtonIdentifier pButton)
	{
		bool tProcessed = true;
		// Map leaves without saving the selection; Confirm leaves and saves it; any other id is
		// passed on to the base class.
		switch (pButton.ButtonId) {
		case GameButtonId.Common_Map:
			StartCoroutine(LeaveScene(false));
			break;
		case GameButtonId.Role_Confirm:
			StartCoroutine(LeaveScene(true));
			break;
		default:
			tProcessed = false;
			break;
		}
		if (!tProcessed) {
			tProcessed = base.ProcessButtonClick (pButton);
		}
		return tProcessed;
	}
	/// <summary>
	/// Scans the dressed items and returns the first renderer whose item category matches
	/// categoryName, ignoring case; returns null for an empty name or when nothing matches.
	/// </summary>
	private SkinnedMeshRenderer FindCurDressedStyleMeshRenderer (string categoryName)
	{
		if (string.IsNullOrEmpty (categoryName)) {
			return null;
		}
		var tDictStyleLinkRenderer = mDressController.mDressedSytleItemLinkedRenderers;
		foreach (var tKvp in tDictStyleLinkRenderer) {
			var tMeshRenderer = tKvp.Value;
			if (tMeshRenderer != null) {
				var tStyleCategoryItemData = mDressController.GetDressStyleCategoryItemData (tMeshRenderer.gameObject);
				if (tStyleCategoryItemData != null
				    && tStyleCategoryItemData.StyleItemInfo.category.Equals (categoryName, StringComparison.OrdinalIgnoreCase)) {
					return tMeshRenderer;
				}
			}
		}
		return null;
	}
	protected override void InitSceneGestureTypes ()
	{
		base.InitSceneGestureTypes ();
		mValidGestureTypes |= (TallenorGestureType.Tap | TallenorGestureType.Drag);
	}
	protected override void InitSceneGestureMaps ()
	{
		base.InitSceneGestureMaps ();
		// Adds map entries that tie Pinch to TwoFingerDrag and Swipe to Drag, in the base class's
		// inferiority gesture map.
		mInferiorityGestureMaps.Add (TallenorGestureType.Pinch, new TallenorGestureType[] {
			TallenorGestureType.TwoFingerDrag });
		mInferiorityGestureMaps.Add (TallenorGestureType.Swipe, new TallenorGestureType[] {
			TallenorGestureType.Drag});
	}
	protected override bool ProcessSceneTapAfterBase (TapGesture pTapGesture)
	{
		if (base.ProcessSceneTapAfterBase (pTapGesture)) {
			return true;
		}
		GameObject pObj = TallenorGlobalDefs.PickObject(mMainCamera, pTapGesture.Position, mMainCamera.cullingMask); 
		// Only a picked object with a CapsuleCollider on itself or a parent counts as a role; the
		// method returns true whether or not one was hit.
		if (pObj != null && pObj.transform.GetComponentInParent<CapsuleCollider>() != null)
		{
			GamePlayerController tData = pObj.GetComponentInChildren<GamePlayerController>();
			//点击音效
			if(mMainController.MusicIsOn)
			{
				NGUITools.PlaySound(Resources.Load("1.01", typeof(AudioClip)) as AudioClip);
			}
			StartCoroutine (SetPlayer (tData));
		}
		return true;
	}
	private IEnumerator SetPlayer (GamePlayerController pRoleData)
	{
		//点击的人物改变表情
		Transform tTrans = (pRoleData != null) ? pRoleData.transform.GetComponentInParent<CapsuleCollider> ().transform : null;
		if (tTrans == null) {
			yield break;
		}
		if (pRoleData != null) {
			//点击的人物表情变开心
			for (int i = 0; i < mPlayerContents.Count; i++)
			{
				if (mPlayerContents[i] == tTrans)
				{
					mPlayerNames[i].GetComponent<ToggleSprite>().IsSelected = true;
					// Index i is cast to the player type i + 1, so the first role selects type
					// value 1.
					mSelectedFaceType = (GamePlayerTypes)(i+1);
					// Colliders go off before the pose plays, so no further tap or drag can pick a
					// role while the scene prepares to leave.
					SetCapsuleCollider(false);
					StartCoroutine(PalyOperationAnimThenLevelScene(mCharacterAnimPlayers[i].transform));
				}
				else
				{
					mPlayerNames[i].GetComponent<ToggleSprite>().IsSelected = false;
				}
			}
		}
	}
	protected override bool ProcessSceneDragAfterBase(DragGesture pDragGesture)
	{
		if (base.ProcessSceneDragAfterBase(pDragGesture))
		{
			return true;
		}
		switch (pDragGesture.Phase)
		{
			case ContinuousGesturePhase.Started:
				// A drag that starts on a collider records that object's role, if it has one; with
				// no hit the previous drag target is kept.
				Ray ray =  mMainCamera.ScreenPointToRay((Vector3)(pDragGesture.StartPosition));
				RaycastHit tHit;
				if (Physics.Raycast(ray, out tHit))
				{
					RecordPlayerInitInfos(tHit.transform);
				}
				break;

			case ContinuousGesturePhase.Updated:
				if (mCurrentDragPlayer != null)
				{
					float tOffset = mCurrentDragPlayer.localEulerAngles.y;
					// Horizontal movement turns the role about its local Y axis: a DeltaMove.x of
					// 10 lowers the yaw by 10 degrees.
					tOffset -= pDragGesture.DeltaMove.x;
	                mCurrentDragPlayer.localEulerAngles = new Vector3(0, tOffset,0);
				}
				break;

			case ContinuousGesturePhase.Ended:
				if (mCurrentDragPlayer != null)
				{
					StartCoroutine(PlayerAutoToInitAngle());
				}
				break;
		}
		return true;
	}
	private IEnumerator LeaveScene(bool pSaveSelected)
	{
		if (mLeavingScene)
		{
			yield break;
		}
		mLeavingScene = true;
		// Cleanup runs only when confirming a type other than the stored one; re-confirming the
		// current character skips straight to the flag handling.
		if (pSaveSelected
		    && mData.CurrentPlayerType != mSelectedFaceType) {
			//清理换新娘后的Level3贴图
			var tMegaMorph = mCharacterTrans.GetComponentInChildren<MegaMorph>();
			if (tMegaMorph != null)
			{
				var tMorphRenderer = tMegaMorph.GetComponent<SkinnedMeshRenderer>();
				if (tMorphRenderer != null)
				{
					// The third detail texture on the morph mesh material is cleared so it does
					// not stay on the newly chosen character.
					var tDetailTex = tMorphRenderer.material.GetTexture("_DetailTex3");
					if (tDetailTex != null)
					{
						tMorphRenderer.material.SetTexture("_DetailTex3", null);
					}
				}	
			}
			//清理化妆资料
			mData.lastMakeupPainting = null;
			mData.makeupMakeOptionResult = null;
			mData.makeupDressOptionResult = null;
			// SetMakeupTarget runs before ResetAll and Clean so they act on the main character's
			// morph mesh; without one there is no make-up on the character to reset.
			if (tMegaMorph != null)
			{
				// SetMakeupTarget runs first so ResetAll and Clean act on this morph mesh.
				GameMakeupController.SharedController.SetMakeupTarget(tMegaMorph.transform);
				GameMakeupController.SharedController.ResetAll();
				GameMakeupController.SharedController.Clean();
			}
			//清除服装
			List<String> tDelCategoty = new List<String>();
			//不同美女需要清理的饰品
			tDelCategoty.Add ("jewelry");
			tDelCategoty.Add ("gloves");
			tDelCategoty.Add ("veil");
			tDelCategoty.Add ("bouquet");
			tDelCategoty.Add ("painting");
			//换美女后要换服饰,清理部分为某些 服饰单独添加所以
			var tCurrStyleItemDatas = TallenorCommon.DressOrganization.TallenorDressController.SharedController.currentStyleItemDatas;
			if (tCurrStyleItemDatas != null) {
				foreach (var tKvp in tCurrStyleItemDatas) {
					var tCurCategoty = tKvp.Value.StyleItemInfo.category;
					// Only style items in these five categories are queued for removal; other worn
					// items stay on the character.
					if (tDelCategoty.Contains(tCurCategoty))
					{
						mDressController.PrepareRemoveStyleItem (tKvp.Key,tKvp.Value);
						
					}
				}
			}
			// Waits until the dress controller reports the queued changes ready before applying
			// them; only then are assets cleaned and the new type stored.
			while (!mDressController.AllWillAddedStyleItemsIsReady) {
				yield return new WaitForEndOfFrame ();
			}
			mDressController.UpdateStyleItems (false, false, false);
			mGameMainController.RequestCleanAssets ();
			mData.CurrentPlayerType = mSelectedFaceType;
			mData.IsSelectedBride = true;
		}	
		if (mData.isFristOpenGame)
		{
			mData.isFristOpenGame = false;
			PlayerPrefs.SetInt("isFristOpenGame", 0);
		}else if(mData.isFristLockGroomScene && mData.isFristOpenInvitation)
		{
			mData.FirstFromCover = true;
			mData.isFristLockGroomScene = false;
			PlayerPrefs.SetInt("isFristLockGroomScene", 0);
		}
		EnterGameScene(GameSceneId.Map);
	}
	
	//过渡
	private IEnumerator PalyOperationAnimThenLevelScene(Transform pTrans)
	{
		while (!mGameMainController.SceneSwitchTransitionFinished)
		{
			yield return new WaitForEndOfFrame();
		}
		//播放点击动画
		TallenorRoleIdleAnimData pRoleIdleAnimData = mData.mCharacterPlayerChoosePoseAnimDatas[UnityEngine.Random.Range(0, 2)];
		TallenorRoleIdleAnimationPlayer tCharacterAnimationPlayer = pTrans.GetComponentInChildren<TallenorRoleIdleAnimationPlayer>();
		//关闭角色的原动画
		tCharacterAnimationPlayer.enabled = false;
		if (mMapBtn!= null)
		{
			mMapBtn.SetActive(false);
		}
		AnimationClip anim = pTrans.GetComponent<Animation>().GetClip(pRoleIdleAnimData.AnimName);
		pTrans.GetComponent<Animation>().Play(pRoleIdleAnimData.AnimName);
		//播放点击音乐动画
		if (TallenorGlobalDefs.Settings_MusicIsOn)
		{
			PlayAudio(pRoleIdleAnimData.AnimAudioData);
		}
		// Waits the clip's length plus 0.1 s, e.g. 2.1 s for a 2 s clip, before idle resumes and
		// LeaveScene(true) stores the choice.
		yield return new WaitForSeconds(anim.length + 0.1f);
		//开启角色的动画
		tCharacterAnimationPlayer.enabled = true;
		//退出角色界面
		StartCoroutine (LeaveScene(true));
	}
	
	void SetCapsuleCollider(bool pStatus)
	{
		for (int i = 0; i < mCapsuleColliders.Length; i ++)
		{
			mCapsuleColliders[i].enabled = pStatus;
		}
	}
	
	void RecordPlayerInitInfos(Transform pTransform)
	{
		var tRole = pTransform.GetComponentInChildren<GamePlayerController>();
		if (tRole != null)
		{
			mCurrentDragPlayer = tRole.transform;
			// Only Face1 to Face4 become drag targets, each recording its current world angles;
			// any other type clears the target.
			switch (tRole.playerType)
			{
				case GamePlayerTypes.Face1:
					mCurrentPlayerInitAngle = tRole.transform.eulerAngles;
					break;
				case GamePlayerTypes.Face2:
					mCurrentPlayerInitAngle = tRole.transform.eulerAngles;
					break;
				case GamePlayerTypes.Face3:
					mCurrentPlayerInitAngle = tRole.transform.eulerAngles;
					break;
				case GamePlayerTypes.Face4:
					mCurrentPlayerInitAngle = tRole.transform.eulerAngles;
					break;
				default:
					mCurrentDragPlayer = null;
					break;
			}
		}
	}
	
	IEnumerator PlayerAutoToInitAngle()
	{
		float tTime = 1f;
		float tPassTime = 0f;
		// The drag fields are copied and cleared at once, so a new drag can begin while this role
		// is still rotating back.
		Transform tCurrentPlayerTrans = mCurrentDragPlayer;
		mCurrentDragPlayer = null;
		Vector3 tCurrentPlayerInitAngle = mCurrentPlayerInitAngle;
		mCurrentPlayerInitAngle = Vector3.zero;
		CapsuleCollider tCurrentCapsuleCollider = tCurrentPlayerTrans.GetComponentInParent<CapsuleCollider>();
		// The role's collider is off for the one-second rotation, so it can't be dragged or tapped
		// mid-return.
		tCurrentCapsuleCollider.enabled = false;
		//rotate
		iTween.RotateTo(tCurrentPlayerTrans.gameObject, tCurrentPlayerInitAngle, tTime);
		// Time is summed from Time.deltaTime each frame until it reaches the iTween duration, and
		// the collider is then turned back on.
		while (tPassTime < tTime)
		{
			yield return new WaitForEndOfFrame ();
			tPassTime += Time.deltaTime;
		}
		tCurrentCapsuleCollider.enabled = true;
	}
}
