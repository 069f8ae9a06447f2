/*
 * Runs the wedding ceremony scene. Init loads the level, then InitUI and InitContent hook up
 * buttons, tweens and tagged 3D objects, and CreateGroom spawns the groom and switches the status
 * to Play, which starts PlayScene. PlayScene plays six paired camera and character clips while the
 * main camera tracks a tagged anchor, and after the fifth clip it waits for the player to confirm
 * a ring. In parallel, PlayStart fills the ring grid; ring icons unlock through a rewarded ad or
 * the store, or dress the chosen ring onto the animated bride ring. The Clean methods restore the
 * camera and character and load the empty level.
 */
using TallenorCommon.DressOrganization;
using TallenorCommon.GlobalCommon;
using TallenorCommon.SceneManagement;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class GameWeddingSceneManager : GameSceneManagerBase
{
    /// <summary>
    /// Only Play drives behaviour: ChangePlayStatus starts PlayScene on it, and MoveCameraPos keeps
    /// running only while the status stays Play.
    /// </summary>
    enum PlayStatus
    {
        None,
        Init,
        Play,
        ShowRing
    }

    private GameData mData;

    private string WeddingLevelName = "Wedding";  

    private TallenorDressController mDressController;
    private PlayStatus mPlayStatus;  

    /// <summary>
    /// Holds the main camera's near clip plane as it was before InitContent lowered it to 0.01;
    /// CleanContent puts it back.
    /// </summary>
    private float mMainCameraInitNearClipPlane;

    // 新郎
    private Transform mGroomTrans;
    private Animation mGroomAnim;

    // UI
    private TweenPosition[] mTweenPositions;
    /// <summary>
    /// Prefab instantiated once under the ring grid for each ring item that has both icon fields.
    /// </summary>
    public GameObject BrideRingPerfeb;

    // 戒指
    private Animation BrideRingAnim;     // 新娘戒指动画
    private ParticleSystem mRingEffect;  // 戒指特效
    /// <summary>
    /// Given to each GameUnlockItemController created on a first ad unlock, and to GPHelper when
    /// group B availability is refreshed.
    /// </summary>
    public GameObject unlockEffectPrefab;   // 解锁戒指特效

    // 关联 2D 
    private UIPanel mRingUIPanel;

    // 关联 3D
    private GameObject mWedding3DSeceneRoot; //婚礼信息
    private Animation mCameraAnim;    //摄像机动画
    private GameObject mCameraPosObj; //摄像机位置
    private GameObject mCameraLookAtPosObj; //摄像机环绕的位置
    private Animation mCurtainAnim;   //幕布动画
    private Animation mGroomRingAnim; //新郎戒指动画
    private Animation mBrideRingAnim; //新娘戒指动画

    private TallenorCommon.GlobalCommon.TallenorRoleIdleAnimationPlayer mTallenorRoleIdleAnimationPlayer;
    /// <summary>
    /// Set by the Common_Next button; PlayScene polls it every frame after the fifth clip before it
    /// plays the ring clip.
    /// </summary>
    private bool isChoosedBrideRing;

    // Anim 
    private float[] mAnimStartTime = new float[] { 237f, 1028f, 1194f };  
    /// <summary>
    /// Suffixes that StartDesignAnim appends to "camera_part" and "wedding_part"; PlayScene uses
    /// them in order, index 0 through 5.
    /// </summary>
    private string[] AnimClipName = { "1", "2", "3", "4", "5", "6"};

    // play anim
    private bool mCurtainAnimPlayed;
    private bool mBrideRingAnimPlayed;

    /// <summary>
    /// Names of rings unlocked by rewarded ads during this scene; GPHelper reads them to decide
    /// group B availability.
    /// </summary>
    List<string> unlockedItems = new List<string>();
    #region implemented abstract methods of GameSceneManagerBase
    public override ITallenorSceneManagerController MainController
    {
        set
        {
            base.MainController = value;
        }
    }

    protected override void Init()
    {
        base.Init();

        mData = GameData.SharedData;
        mDressController = TallenorDressController.SharedController;

        // Loads the wedding level whose tagged objects InitContent looks up.
        Application.LoadLevel(WeddingLevelName);
    }

    protected override void Clean()
    {
        base.Clean();
    }
  
    
    protected override void InitSceneElementTypes()
    {
        base.InitSceneElementTypes();

        // Adds UI and Content to whatever element types the base already set, by OR-ing the flags.
        mOwnedSceneElementTypes |= (TallenorSceneManagerBase.SceneElementType.UI | TallenorSceneManagerBase.SceneElementType.Content);
    }

    protected override void InitUI()
    {
        base.InitUI();

        mUiRootTrans.gameObject.name = "UI Root (2D) - WeddingScene";

        // 按键
        GameUISpriteIDButton[] tBtnItems = mUiRootTrans.GetComponentsInChildren<GameUISpriteIDButton>();
        // Every sprite-ID button under the UI root sends clicks and presses to
        // OnSpriteButtonClicked and OnSpriteButtonPressed, and its click sound follows the music
        // setting.
        for (int i = 0; i < tBtnItems.Length; i++)
        {
            tBtnItems[i].onWidgetClicked += OnSpriteButtonClicked;
            tBtnItems[i].onWidgetPressed += OnSpriteButtonPressed;

            UIPlaySound tBtnSound = tBtnItems[i].GetComponent<UIPlaySound>();
            if (tBtnSound != null)
            {
                tBtnSound.enabled = TallenorGlobalDefs.Settings_MusicIsOn;
            }
        }

        // UI tweens
        mTweenPositions = mUiRootTrans.GetComponentsInChildren<TweenPosition>();
        // All tweens start in their reversed state; ShowRingPanel later plays this same array
        // forward and back again.
        for (int i = 0; i < mTweenPositions.Length; i++)
        {
            mTweenPositions[i].PlayReverse();
        }

        //ring  UIPanel
        mRingUIPanel = GameObject.FindWithTag("UIPanel_DressIcon").GetComponentInChildren<UIPanel>();

        // Auto-yaw on the character is turned off for the ceremony; CleanContent turns it back on.
        mCharacterRootTrans.GetComponentInChildren<WindowAutoYaw>().enabled = false;

        // Lets a successful store purchase refresh the ring locks; CleanUI removes this handler.
        mStoreController.onStoreEvent += OnMiniStoreFinished;
    }


    protected override void CleanUI()
    {
        CleanUIRootTextures();
        base.CleanUI();

        unlockEffectPrefab = null;
        mStoreController.onStoreEvent -= OnMiniStoreFinished;
    }


    protected override void InitContent()
    {
        base.InitContent();

        // The status stays Init until CreateGroom finishes, so MoveCameraPos cannot start before
        // the groom exists.
        mPlayStatus = PlayStatus.Init;
        isChoosedBrideRing = false;
        

        mCharacterRootTrans.gameObject.SetActive(true);
        mCharacterTrans.gameObject.SetActive(true);

        mWedding3DSeceneRoot = GameObject.Find("WeddingSceneRoot");

        // Each lookup expects its tagged object to exist in the loaded level; if one is missing,
        // the chained GetComponentInChildren call throws.
        mCameraAnim = GameObject.FindWithTag("weddingCameraAnim").GetComponentInChildren<Animation>();
        mCameraPosObj = GameObject.FindWithTag("weddingCamera");
        mCameraLookAtPosObj = GameObject.FindWithTag("weddingCameraTarget");
        mCurtainAnim = GameObject.FindWithTag("weddingCurtain").GetComponentInChildren<Animation>();
        mGroomRingAnim = GameObject.FindWithTag("weddingGroomRing").GetComponentInChildren<Animation>();
        mBrideRingAnim = GameObject.FindWithTag("weddingBrideRing").GetComponentInChildren<Animation>();
        mRingEffect = GameObject.Find("RingEffect").GetComponentInChildren<ParticleSystem>();
        mMainCameraInitNearClipPlane = mMainCamera.nearClipPlane;
        // A 0.01 near plane lets geometry this close to the camera render during the close shots.
        mMainCamera.nearClipPlane = 0.01f;

        mTallenorRoleIdleAnimationPlayer = mCharacterRootTrans.GetComponentInChildren<TallenorRoleIdleAnimationPlayer>();
        // The idle animation player is disabled while the wedding clips play directly on the
        // character's Animation, and re-enabled in CleanContent.
        mTallenorRoleIdleAnimationPlayer.enabled = false;

        // CreateGroom is what moves the status to Play and starts the ceremony.
        StartCoroutine(CreateGroom());
    }

    protected override void CleanContent()
    {
        mMainCamera.nearClipPlane = mMainCameraInitNearClipPlane;
        mCharacterRootTrans.GetComponentInChildren<WindowAutoYaw>().enabled = true;

        mCharacterTrans.gameObject.SetActive(false);
        mCharacterRootTrans.gameObject.SetActive(false);

        mTallenorRoleIdleAnimationPlayer.enabled = true;
        base.CleanContent();


        // Loading the empty level replaces the wedding level after the camera and character state
        // have been restored.
        Application.LoadLevel("Empty");
    }


    protected override void PlayStart()
    {
        base.PlayStart();

        GameMainController.SharedController.PlayBgMusic(GameData.SharedData.BgMusicResourceName(GameBgMusicType.Wedding_Ceremony), true);

        // The ring list loads alongside the ceremony coroutine, so it can be ready before
        // PlayScene shows the panel after the fifth clip.
        StartCoroutine(LoadBrideRing(mRingUIPanel));
    }
    
    protected override void PlayUpdate()
    {
        base.PlayUpdate();      
    }
    
    protected override void PlayEnd()
    {
        base.PlayEnd();
    }
    
    protected override bool ProcessButtonClick(IGameUIButtonIdentifier pButton)
    {
        bool tResult = true;

        // Each handled id leaves tResult true; any other id sets it false so the base handler gets
        // the click.
        switch (pButton.ButtonId)
        {
            case GameButtonId.Common_Next:
                {
                    // Confirms the ring choice, which releases PlayScene's wait loop.
                    PSDKAnimationScene("Wedding_Ceremony_Select_V_ring");
                    isChoosedBrideRing = true;
                    break;
                }
            case GameButtonId.Map_Dance:
                {
                    PSDKAnimationScene("Wedding_Ceremony_Click_Skip");
                    // Skip leaves the ceremony and goes straight to the dance scene.
                    EnterGameScene(GameSceneId.Dance);
                    break;
                }
            case GameButtonId.Common_Map:
                {

                    // Runs only when both first-time flags are set: it marks the cover flag,
                    // clears the groom-scene flag, and stores 0 under the same PlayerPrefs key so
                    // the cleared value survives a restart.
                    if (mData.isFristLockGroomScene && mData.isFristOpenInvitation)
                    {
                        mData.FirstFromCover = true;
                        mData.isFristLockGroomScene = false;
                        PlayerPrefs.SetInt("isFristLockGroomScene", 0);
                    }


                    PSDKAnimationScene("Wedding_Ceremony_Click_Map_" + GameMainController.SharedController.CurSceneName);
                    EnterGameScene(GameSceneId.Map);
                    break;
                }
            default:
                tResult = false;
                break;
        }

        if (!tResult)
            tResult = base.ProcessButtonClick(pButton);

        return tResult;
    }


    /// <summary>
    /// When the base does not handle back, this logs a map event, queues the map scene and ends
    /// play. Both branches return true, so back is always consumed here.
    /// </summary>
    public override bool ProcessBackEvent()
    {
        if (base.ProcessBackEvent())
            return true;

        PSDKAnimationScene("Wedding_Ceremony_Click_Map_" + GameMainController.SharedController.CurSceneName);
        mGameMainController.WillSwitchNextScene(GameSceneId.Map);
        PlayEnd();
        return true;
    }
    #endregion

    /// <summary>
    /// Stores the status and reacts only to Play, by starting PlayScene; CreateGroom sets the field
    /// first and then calls this, and the switch reads the stored value.
    /// </summary>
    private void ChangePlayStatus(PlayStatus pPlayStatus)
    {
        mPlayStatus = pPlayStatus;

        switch (mPlayStatus)
        {
            case PlayStatus.Play:
                {
                    StartCoroutine(PlayScene());
                    break;
                }            
        }
    }

    /// <summary>
    /// Each StartDesignAnim call returns its camera clip length, and the coroutine waits that long
    /// before the next part. For example, a 4.2 s camera_part1 means part 2 starts 4.2 s after part
    /// 1. Character clips are not used for timing.
    /// </summary>
    private IEnumerator PlayScene()
    {
        float tAnimClipLength;

        // The camera follower runs alongside every part for as long as the status stays Play.
        StartCoroutine(MoveCameraPos());

        tAnimClipLength = StartDesignAnim(AnimClipName[0]);
        // The curtain plays only with the first part.
        mCurtainAnim.Play();
        yield return new WaitForSeconds(tAnimClipLength);


        tAnimClipLength = StartDesignAnim(AnimClipName[1]);
        yield return new WaitForSeconds(tAnimClipLength);
        

        tAnimClipLength = StartDesignAnim(AnimClipName[2]);
        yield return new WaitForSeconds(tAnimClipLength);

        tAnimClipLength = StartDesignAnim(AnimClipName[3]);
        yield return new WaitForSeconds(tAnimClipLength);

        tAnimClipLength = StartDesignAnim(AnimClipName[4]);
        yield return new WaitForSeconds(tAnimClipLength);

        // After part 5 the UI tweens play forward, and the loop yields a frame at a time until
        // Common_Next sets isChoosedBrideRing; the tweens then reverse.
        ShowRingPanel(true);
        while (!isChoosedBrideRing)
        {
            yield return new WaitForEndOfFrame();
        }
        ShowRingPanel(false);


        tAnimClipLength = StartDesignAnim(AnimClipName[5]);
        // Both ring animations start with the sixth part, and the extra second after that clip
        // comes before the switch to Dance.
        mGroomRingAnim.Play();
        mBrideRingAnim.Play();
        yield return new WaitForSeconds(tAnimClipLength);

        yield return new WaitForSeconds(1.0f);

        EnterGameScene(GameSceneId.Dance);
    }

    /// <summary>
    /// Plays the same part on the groom, the bride character and the camera. For example, "3" plays
    /// "wedding_part3" on both figures and "camera_part3" on the camera, and the method returns
    /// that camera clip's length. Animation.Play stops other clips on the same layer, so the next
    /// part cuts off any longer character clip.
    /// </summary>
    private float StartDesignAnim(string pAnimName)
    {
        string tCameraAnimName = "camera_part" + pAnimName;
        string tWeddingAnimName = "wedding_part" + pAnimName;
        mGroomAnim.Play(tWeddingAnimName);
        mCharacterAnimationPlayer.GetComponent<Animation>().Play(tWeddingAnimName);
        mCameraAnim.Play(tCameraAnimName);
        return mCameraAnim[tCameraAnimName].clip.length;
    }

    /// <summary>
    /// At the end of every frame, copies the anchor's position to the main camera and aims it at
    /// the look-at object; the loop ends once the status leaves Play.
    /// </summary>
    private IEnumerator MoveCameraPos()
    {
        while (mPlayStatus == PlayStatus.Play)
        {
            mMainCamera.transform.position = mCameraPosObj.transform.position;
            mMainCamera.transform.LookAt(mCameraLookAtPosObj.transform.position);
            yield return new WaitForEndOfFrame();
        }
    }




    /// <summary>
    /// Uses the current groom dress to pick its GroomData (a missing key throws
    /// KeyNotFoundException), loads that prefab from Resources under the scene root, and tints head
    /// and body with the groom skin color. One frame later it sets the status to Play, which starts
    /// the ceremony.
    /// </summary>
    IEnumerator CreateGroom()
    {
        GroomDreesType tCurrentGroomDreesType = mData.CurrentGroomDress;
        
        Dictionary<GroomDreesType, GroomData> tCurrGroomDatas = mData.GetGroomDatas();
        GroomData tCurrentGroomData = tCurrGroomDatas[tCurrentGroomDreesType];

        mGroomTrans = AddDynamicChildObject<Transform>(mWedding3DSeceneRoot, Resources.Load(tCurrentGroomData.groomPerfab) as GameObject);
        SetSkinnedMeshRendererMainTextureColor(mGroomTrans, "head", tCurrentGroomData.groomSkinColor);
        SetSkinnedMeshRendererMainTextureColor(mGroomTrans, "body", tCurrentGroomData.groomSkinColor);
        mGroomAnim = mGroomTrans.GetComponentInChildren<Animation>();

        yield return new WaitForEndOfFrame();

        mPlayStatus = PlayStatus.Play;
        ChangePlayStatus(mPlayStatus);
    }

    /// <summary>
    /// Plays every TweenPosition found under the UI root, forward to show or in reverse to hide,
    /// not just the ring panel's tweens.
    /// </summary>
    private void ShowRingPanel(bool Show)
    {
        for (int i = 0; i < mTweenPositions.Length; i++)
        {
            if (Show)
            {
                mTweenPositions[i].PlayForward();
            }
            else
            {
                mTweenPositions[i].PlayReverse();
            }
        }  
    }


    /// <summary>
    /// Finds the ring category among the Dressup subcategories, waits until its icon atlases are
    /// ready, then adds a button for each item in each pack that has both icon fields. It yields a
    /// frame after every button it creates, repositions the grid once at the end, and then rebuilds
    /// the bride ring renderer from the prefab ring.
    /// </summary>
    IEnumerator LoadBrideRing(UIPanel pUIpanel)
    {   
        // 加载戒指列表

        UIGrid uiGrid = pUIpanel.GetComponentInChildren<UIGrid>();

        Dictionary<GameDressSubCategory, string> subUICategoryInfos = mData.DressUISubCategoryInfos(GameDressMainCategory.Dressup);

        TallenorUIDressCategoryData uiCategoryData = null;
        foreach (string uiCategory in subUICategoryInfos.Values)
        {
            if (uiCategory == mData.GetCategoryName(GameDressSubCategory.Ring))
            {
                uiCategoryData = TallenorDressAssetManager.SharedManager.DressUICategoryData(uiCategory);
                break;
            }
        }

        if (uiCategoryData == null)
        {
            Debug.LogError("undefined");
        }

        while (!mDressController.UiCategoryIconUiAtlasesIsReady(uiCategoryData))
        {
            yield return new WaitForEndOfFrame();
        }

        foreach (TallenorDressCategoryItemPackData categoryData in uiCategoryData.CategoryItemPackDatas)
        {
            // ringIndex restarts for each pack and also counts skipped items, so index 1 is always
            // the pack's first item; minus one, it gives GPHelper the item's zero-based position.
            int ringIndex = 0;
            foreach (TallenorDressIconCategoryItemData itemData in categoryData.ItemDatas.Values)
            {    
                ringIndex++;
                
                if (string.IsNullOrEmpty(itemData.itemInfo.icon) || string.IsNullOrEmpty(itemData.itemInfo.iconInUiAtlas))
                {
                    continue;
                }

                GameObject itemObj = TallenorGlobalDefs.AddChild(uiGrid.gameObject, BrideRingPerfeb);

                if (itemObj == null)
                    continue;//item icon is repeatable ,we need check

                GameUIDressIconSpriteButton item = itemObj.GetComponent<GameUIDressIconSpriteButton>();
                
                item.onWidgetClicked += OnDressIconItemClicked ;
                item.onWidgetPressed += OnDressIconItemPressed ;
                item.ItemData = itemData;
                // The object name gets a leading underscore when the item is not locked at this
                // point.
                item.name = (item.Locked ? string.Empty : "_") + itemData.itemInfo.name;
                item.selectTarget.spriteName = itemData.itemInfo.icon;
                item.selectTarget.MakePixelPerfect();

                // Selection follows whether the item is already dressed, and the first item of
                // each pack is then forced to selected.
                item.Selected = mDressController.StyleItemIsDressed(itemData.itemInfo.name);
                if (ringIndex == 1)
                {
                    item.Selected = true;
                }

                if (itemData is TallenorDressStyleCategoryItemData)
                {
                    TallenorDressStyleCategoryItemData styleItemData = (TallenorDressStyleCategoryItemData)itemData;
                    TallenorDressStyleItemInfo styleItemInfo = ((TallenorDressStyleCategoryItemData)itemData).StyleItemInfo;
                    // Group B: any past store purchase unlocks the ring; otherwise GPHelper
                    // decides from the position and the ad-unlocked names. Other groups: the ring
                    // is locked only while its model pack is locked and it has not been unlocked
                    // by a reward.
                    if (GameData.SharedData.Group == UserGroup.B)
                    {
                        if(GameData.SharedData.HasAnyStorePurchase())
                        {
                            item.Locked = false;
                        }
                        else
                        {
                            GPHelper.SetItemAvailability(item, ringIndex - 1, unlockedItems, false);
                        }
                    }
                    else
                    {
                        item.Locked =  TallenorDressAssetManager.SharedManager.DressModelPackIsLocked(styleItemInfo.modelPack) && !mDressController.DressItemIsRewardUnlocked(styleItemData.StyleItemInfo.modelItem);
                    }
                    
                }

                // One frame per created button, so the list fills in over several frames.
                yield return new WaitForEndOfFrame();
                if (item.getFreeTarget != null)
                {
                    item.getFreeTarget.SetDimensions(100, 25);
                }

                UIPlaySound tButtonSound = item.GetComponent<UIPlaySound>();
                if (tButtonSound != null)
                {
                    tButtonSound.enabled = TallenorGlobalDefs.Settings_MusicIsOn;
                }
            }
        }

        uiGrid.repositionNow = true;


        //1.reset skinedmeshrender
        ResetRingSkinedMeshRender();
    }

    #region 戒指列表icon的操作
    /// <summary>
    /// A locked icon never changes the selection: with the free option shown it runs the
    /// rewarded-ad unlock, otherwise it opens the dresses mini store. An unlocked icon becomes the
    /// only selected icon in the panel and dresses its ring.
    /// </summary>
    private void OnDressIconItemClicked(TallenorUIWidget<TallenorUISpriteButtonData> pItem)
    {        
        GameUIDressIconSpriteButton[] tIconItems = mRingUIPanel.GetComponentsInChildren<GameUIDressIconSpriteButton>();
        GameUIDressIconSpriteButton iconItem = (GameUIDressIconSpriteButton)pItem;

        if (iconItem.Locked)
        {
            if (iconItem.IsGetFreeShowed)
            {
                // The unlock controller is added on the first ad click and reused on later clicks.
                GameUnlockItemController unlockItemController = iconItem.GetComponent<GameUnlockItemController>();
                if (unlockItemController == null)
                {
                    unlockItemController = iconItem.gameObject.AddComponent<GameUnlockItemController>();
                    unlockItemController.unlockEffectObjectPrefab = unlockEffectPrefab;
                }

                // Whatever the ad result, every icon in the grid refreshes its lock flag. On
                // success the ring unlocks, its name is recorded for GPHelper, and it is
                // registered as reward-unlocked, so the lock rule in LoadBrideRing and
                // OnMiniStoreFinished treats it as open.
                StartCoroutine(unlockItemController.ShowRewardAdsUnlockItem(delegate(bool pResult)
                    {
                        var grid = iconItem.GetComponentInParent<UIGrid>();
                        if (grid != null)
                        {
                            var items = grid.GetComponentsInChildren<GameUIDressIconSpriteButton>();
                            foreach (var e in items)
                            {
                                e.UpdateLockFlag();
                            }
                        }
                        if (pResult)
                        {
                            iconItem.Locked = false;
                            unlockedItems.Add(iconItem.ItemData.itemInfo.name);

                            TallenorDressStyleCategoryItemData styleItemData = (TallenorDressStyleCategoryItemData)iconItem.ItemData;
                            mDressController.AddRewardUnlockDressItem(styleItemData.StyleItemInfo.modelItem);

                            if (GameData.SharedData.Group == UserGroup.B)
                            {
                                GPHelper.UpdateItemsAvailability(grid, unlockedItems, unlockEffectPrefab, false);
                            }
                        }
                    }));
            }
            else
            {
                StartCoroutine(mStoreController.UpdateProductInfosAndShowMiniStore(GameStoreProductId.Dresses, true));
            }
            return;
        }


        for (int i = 0; i < tIconItems.Length; i++)
        {
            if (tIconItems[i] == iconItem)
            {
                tIconItems[i].Selected = true;
            }
            else
            {
                tIconItems[i].Selected = false;
            }
        }
        StartCoroutine(CreateBrideRing(pItem));
        
    }

    private void OnDressIconItemPressed(TallenorUIWidget<TallenorUISpriteButtonData> pItem, bool pIsDown)
    {
    }

    /// <summary>
    /// After a successful purchase, recomputes the lock of every style icon with the model-pack and
    /// reward rule that LoadBrideRing uses for groups other than B; other store states are ignored.
    /// </summary>
    private void OnMiniStoreFinished(GameStoreController.EventState pState)
    {
        if (pState == GameStoreController.EventState.BuySuccessful)
        {
            var grid = mRingUIPanel.GetComponentInChildren<UIGrid>();
            if (grid != null)
            {
                var items = grid.GetComponentsInChildren<GameUIDressIconSpriteButton>();
                foreach (var iconItem in items)
                {
                    TallenorDressIconCategoryItemData itemData = iconItem.ItemData;
                    if (itemData is TallenorDressStyleCategoryItemData)
                    {
                        TallenorDressStyleCategoryItemData styleItemData = (TallenorDressStyleCategoryItemData)itemData;
                        TallenorDressStyleItemInfo styleItemInfo = ((TallenorDressStyleCategoryItemData)itemData).StyleItemInfo;
                        iconItem.Locked = TallenorDressAssetManager.SharedManager.DressModelPackIsLocked(styleItemInfo.modelPack) && !mDressController.DressItemIsRewardUnlocked(styleItemData.StyleItemInfo.modelItem);
                    }
                }
            }
        }
    }


    /// <summary>
    /// Queues the chosen style item on the dress controller, waits until all queued items are
    /// ready, and applies them. A frame later it hides the ring worn on the character, copies that
    /// ring's mesh and materials onto the bride ring used by the ceremony animation, and restarts
    /// the ring effect.
    /// </summary>
    IEnumerator CreateBrideRing(TallenorUIWidget<TallenorUISpriteButtonData> pItem)
    {     
       GameUIDressIconSpriteButton iconItem = (GameUIDressIconSpriteButton)pItem;
       TallenorDressStyleCategoryItemData styleItemData = (TallenorDressStyleCategoryItemData)iconItem.ItemData;
       mDressController.PrepareAddStyleItem(pItem.name, styleItemData);

       PSDKAnimationScene("Wedding_Ceremony_Select_ring_"+styleItemData.StyleItemInfo.icon);

        while (!mDressController.AllWillAddedStyleItemsIsReady)
        {
            yield return new WaitForEndOfFrame();
        }

        mDressController.UpdateStyleItems(true, false, false);

        yield return new WaitForEndOfFrame();


        // copy skinedmeshrender ramdom load to play perfeb
        SkinnedMeshRenderer tRingLoad = FindCurDressedStyleMeshRenderer(mData.GetCategoryName(GameDressSubCategory.Ring));
        tRingLoad.transform.gameObject.SetActive(false);

        //copy to texture perfeb
        SkinnedMeshRenderer tRingPerfeb = mBrideRingAnim.transform.GetComponentInChildren<SkinnedMeshRenderer>();
        tRingPerfeb.sharedMesh = tRingLoad.sharedMesh;

        // Reading materials gives instance copies, so the bride ring gets its own material
        // instances.
        tRingPerfeb.materials = tRingLoad.materials;

            if (mRingEffect != null)
            {
                // Stopping first makes the effect restart from the beginning on every selection,
                // even while it is still playing.
                if (mRingEffect.isPlaying)
                {
                    mRingEffect.Stop();
                }

                mRingEffect.Play();
            }
    }

    /// <summary>
    /// Rebuilds a "ring_new" child under the bride ring: any existing one is destroyed, and a new
    /// SkinnedMeshRenderer gets the prefab ring's mesh and shared materials, with bones remapped by
    /// name to transforms under the bride ring so it follows that rig.
    /// </summary>
    private void ResetRingSkinedMeshRender()
    {
        //copy to play perfeb
        SkinnedMeshRenderer tRingPerfeb = GameObject.Find("Pre_Ring_obj").GetComponentInChildren<SkinnedMeshRenderer>();

        if (mBrideRingAnim.transform.FindChild("ring_new") != null)
        {
            Destroy(mBrideRingAnim.transform.FindChild("ring_new").gameObject);
        }

        Transform trans = new GameObject("ring_new").transform;
        SkinnedMeshRenderer skinned = trans.gameObject.AddComponent<SkinnedMeshRenderer>();
        trans.parent = mBrideRingAnim.transform;
        // Matching the parent's layer keeps the ring visible to the same cameras, and the identity
        // local transform seats it exactly on its parent.
        trans.gameObject.layer = mBrideRingAnim.gameObject.layer;
        trans.localPosition = Vector3.zero;
        trans.localRotation = Quaternion.identity;
        trans.localScale = Vector3.one;


        Transform[] bones = mBrideRingAnim.transform.GetComponentsInChildren<Transform>();

        List<Transform> tTransforms = new List<Transform>();
        // Bones are matched by name in the prefab's bone order; every same-named transform under
        // the bride ring is appended, and null bones are skipped.
        foreach (var tBone in tRingPerfeb.bones)
        {
            foreach (var bone in bones)
            {
                if (tBone == null || bone == null || tBone.name != bone.name) continue;
                tTransforms.Add(bone);
            }
        }


        skinned.bones = tTransforms.ToArray();
        skinned.sharedMesh = tRingPerfeb.sharedMesh;
        skinned.sharedMaterials = tRingPerfeb.sharedMaterials;
        // Bounds are recomputed every frame, so the animated ring is not culled on stale bounds.
        skinned.updateWhenOffscreen = true;

    }

    /// <summary>
    /// Returns the first dressed renderer whose style category matches the name, ignoring case, or
    /// null when the name is empty or nothing matches.
    /// </summary>
    private SkinnedMeshRenderer FindCurDressedStyleMeshRenderer(string categoryName)
    {
        if (string.IsNullOrEmpty(categoryName))
        {
            return null;
        }

        foreach (var tItem in mDressController.mDressedSytleItemLinkedRenderers)
        {
            SkinnedMeshRenderer tSMR = tItem.Value;
            if (tSMR != null)
            {
                TallenorDressStyleCategoryItemData tStyleCategoryItemData = mDressController.GetDressStyleCategoryItemData(tSMR.gameObject);
                if (tStyleCategoryItemData != null && tStyleCategoryItemData.StyleItemInfo.category.Equals(categoryName, System.StringComparison.OrdinalIgnoreCase))
                {
                    return tSMR;
                }
            }
        }

        return null;
    }


  #endregion
}
