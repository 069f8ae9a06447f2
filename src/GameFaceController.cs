/*
 * Drives face customisation for the dressed character through a per-frame state machine, and
 * applies face morph values. One persistent instance is kept. External code sets ChangeFaceStatus
 * to UpDate. Update then picks the current face type and asks the shared dress controller to
 * prepare that player's design items, or a hair_006 item. It waits in WaitLoadAssets until they
 * are ready, swaps the style models and pushes skin colour and morph percentages onto the face,
 * eyelash and eyecolor renderers. SetTypeMegaMorph and SetMegaMorph apply preset values one
 * feature group at a time.
 */
using UnityEngine;
using System.Collections.Generic;

using TallenorCommon.DressOrganization;

/// <summary>
/// 负责换脸的游戏脚本
/// </summary>
public class GameFaceController : MonoBehaviour
{
    /// <summary>
    /// Cached in Start, but Update's refresh pass and the public methods fetch the shared instances
    /// again before use, so those calls don't depend on Start having run.
    /// </summary>
    TallenorDressController mDressController;
    GameData mData;
    /// <summary>
    /// Set by the first instance to wake; any later instance removes itself in Awake.
    /// </summary>
    private static GameFaceController mSharedController = null;

    /// <summary>
    /// 可选模式
    /// </summary>
    public enum PlayStatus : int
    {
        Idle,//闲置（不刷新）
        UpDate,
        WaitLoadAssets
    }

    /// <summary>
    /// 换脸状态
    /// </summary>
    PlayStatus mPlayStatus;
    /// <summary>
    /// Writing UpDate starts one refresh pass; the state returns to Idle by itself when the pass
    /// ends.
    /// </summary>
    public PlayStatus ChangeFaceStatus { get { return mPlayStatus; } set { mPlayStatus = value; } }

    /// <summary>
    /// 换脸类型
    /// </summary>
    GamePlayerTypes mFaceType;

    /// <summary>
    ///  DontDestroyOnGame模型 单例帮助
    /// </summary>
    void Awake()
    {
        // A second instance destroys this component and returns before DontDestroyOnLoad, so only
        // the first instance keeps the shared reference.
        if (mSharedController != null)
        {
            Destroy(this);
            return;
        }
        DontDestroyOnLoad(this);
        mSharedController = this;
    }

    /// <summary>
    /// 获取设置脸模型类
    /// </summary>
    public static GameFaceController SharedController { get { return mSharedController; } }

    /// <summary>
    /// 初始化设置
    /// </summary>
    void Start()
    {
        mDressController = TallenorDressController.SharedController;
        mData = GameData.SharedData;
    }

    /// <summary>
    /// 状态
    /// </summary>
    void Update()
    {
        switch (mPlayStatus)
        {
            case PlayStatus.Idle:
                break;

            case PlayStatus.UpDate:
                {
                    mDressController = TallenorDressController.SharedController;
                    mData = GameData.SharedData;

                    // A NULL current type falls back to Face1, so a refresh always has a concrete
                    // face to load.
                    GamePlayerTypes tPlayerTypes = mData.CurrentPlayerType;

                    if (tPlayerTypes == GamePlayerTypes.NULL)
                    {
                        tPlayerTypes = GamePlayerTypes.Face1;
                    }

                    // mFaceType holds the last face queued and starts at the enum's default value.
                    // Only a change queues the full design set; for example, switching from Face1
                    // to another type reloads all of that player's designDresses.
                    if (mFaceType != tPlayerTypes)
                    {
                        // 更新脸型
                        mFaceType = tPlayerTypes; 
                        mDressController.PrepareDesignStyleItems(mData.CurrentPlayerDatas(tPlayerTypes).designDresses);

                        mPlayStatus = PlayStatus.WaitLoadAssets;
                    }
                    else if (HasHair006())
                    {
                        // With the face unchanged, an active hair_006 object in the scene
                        // re-queues just that hair item under the hair category, then waits for it
                        // to load.
                        Dictionary<string, string> itemHash = new Dictionary<string, string>();
                        itemHash.Add("hair", "hair_006");
                        mDressController.PrepareDesignStyleItems(itemHash);
                        mPlayStatus = PlayStatus.WaitLoadAssets;
                    }
                    else
                    {
                        // Nothing to load, so the pass ends without touching models or morphs.
                        mPlayStatus = PlayStatus.Idle;
                    }
                }
                break;

            // 需要等待资源加载结束 
            case PlayStatus.WaitLoadAssets:
                {
                    // Stays in this state and retries on every frame until every queued item
                    // reports ready.
                    if (!mDressController.AllWillAddedStyleItemsIsReady)
                        return;

                    // 仅替换款式模型，不包含材质贴图和品牌形象等资源更新
                    mDressController.UpdateStyleItems(false, false, true);
                    // Morphs are applied after the style models are swapped, so they land on the
                    // newly dressed renderers. The hair-only pass reapplies the values of the
                    // unchanged face type.
                    SetDesignMegaMorph(mData.CurrentPlayerDatas(mFaceType));

                    mPlayStatus = PlayStatus.Idle;
                }
                break;
        }
    }

    /// <summary>
    /// 根据类别名称找到当前某个类别的款式渲染器
    /// </summary>
    /// <param name="categoryName">Category name.</param>
    private SkinnedMeshRenderer FindCurDressedStyleMeshRenderer(string categoryName)
    {
        // Null or empty names match nothing.
        if (string.IsNullOrEmpty(categoryName))
        {
            return null;
        }

        // Returns the first dressed renderer, in dictionary enumeration order, whose item data
        // category equals the name, ignoring case. Null renderers and renderers without item data
        // are skipped, and no match gives null.
        foreach (KeyValuePair<string, SkinnedMeshRenderer> pair in mDressController.mDressedSytleItemLinkedRenderers)
        {
            SkinnedMeshRenderer targetRenderer = pair.Value;
            if (targetRenderer != null)
            {
                TallenorDressStyleCategoryItemData itemData = mDressController.GetDressStyleCategoryItemData(targetRenderer.gameObject);
                if (itemData != null && itemData.StyleItemInfo.category.Equals(categoryName, System.StringComparison.OrdinalIgnoreCase))
                {
                    return targetRenderer;
                }
            }
        }
        return null;
    }

    /// <summary>
    /// 脸部信息
    /// </summary>
    public void SetDesignMegaMorph(GamePlayerDataModel pSelectFaceModes, Transform pTrans = null)
    {
        // Each of the four renderers is first taken from the dressed items. When pTrans is given,
        // it is replaced by a named child of pTrans, so the values can go onto another character
        // hierarchy. Every renderer must resolve, since its material and MegaMorph are read
        // directly.
        mDressController = TallenorDressController.SharedController;
        mData = GameData.SharedData;

        SkinnedMeshRenderer tBody = FindCurDressedStyleMeshRenderer("body");
        if (pTrans != null)
        {
            tBody = pTrans.FindChild("character_body").GetComponentInChildren<SkinnedMeshRenderer>();
        }

        Color tBodyColor = tBody.material.color;

        SkinnedMeshRenderer tHead = FindCurDressedStyleMeshRenderer("face");
        if (pTrans != null)
        {
            tHead = pTrans.FindChild("character_face").GetComponentInChildren<SkinnedMeshRenderer>();
        }

        Color tHeadColor = tHead.material.color;
        MegaMorph tHeadMorph = tHead.gameObject.GetComponent<MegaMorph>();

        SkinnedMeshRenderer tEyeLash = FindCurDressedStyleMeshRenderer("eyelash");
        if (pTrans != null)
        {
            tEyeLash = pTrans.FindChild("eyelash_01_eyelash").GetComponentInChildren<SkinnedMeshRenderer>();
        }

        MegaMorph tEyeLashMorph = tEyeLash.gameObject.GetComponent<MegaMorph>();

        SkinnedMeshRenderer tEyeColor = FindCurDressedStyleMeshRenderer("eyecolor");
        if (pTrans != null)
        {
            tEyeColor = pTrans.FindChild("eyecolor_01_eyecolor").GetComponentInChildren<SkinnedMeshRenderer>();
        }

        MegaMorph tEyeColorMorph = tEyeColor.gameObject.GetComponent<MegaMorph>();

        // Body and head receive the same colour converted from skinColor.
        tBody.material.color = mData.ChangeColorToColor(pSelectFaceModes.skinColor);
        tHead.material.color = mData.ChangeColorToColor(pSelectFaceModes.skinColor);
        // 脸部信息
        tHeadMorph.SetPercent(0, pSelectFaceModes.lianda);
        // Head channels 0 to 17 each take one data field, in the order written here. SetMegaMorph
        // writes the same channel numbers, so the two methods must stay aligned.
        tHeadMorph.SetPercent(1, pSelectFaceModes.lianxiao);
        tHeadMorph.SetPercent(2, pSelectFaceModes.yanshang);
        tHeadMorph.SetPercent(3, pSelectFaceModes.yanxia);
        tHeadMorph.SetPercent(4, pSelectFaceModes.yankuan);
        tHeadMorph.SetPercent(5, pSelectFaceModes.yanzhai);
        tHeadMorph.SetPercent(6, pSelectFaceModes.bizishang);
        tHeadMorph.SetPercent(7, pSelectFaceModes.bizixia);
        tHeadMorph.SetPercent(8, pSelectFaceModes.bizikuan);
        tHeadMorph.SetPercent(9, pSelectFaceModes.bizizhai);
        tHeadMorph.SetPercent(10, pSelectFaceModes.bizigao);
        tHeadMorph.SetPercent(11, pSelectFaceModes.bizidi);
        tHeadMorph.SetPercent(12, pSelectFaceModes.zuibahou);
        tHeadMorph.SetPercent(13, pSelectFaceModes.zuibabao);
        tHeadMorph.SetPercent(14, pSelectFaceModes.zuibakuan);
        tHeadMorph.SetPercent(15, pSelectFaceModes.zuibazhai);
        tHeadMorph.SetPercent(16, pSelectFaceModes.xiabachang);
        tHeadMorph.SetPercent(17, pSelectFaceModes.xiabaduan);

        // Eyelash and eyecolor channels 0 to 3 repeat the four eye fields written to head channels
        // 2 to 5, keeping those meshes in step with the eye shape.
        tEyeLashMorph.SetPercent(0, pSelectFaceModes.yanshang);
        tEyeLashMorph.SetPercent(1, pSelectFaceModes.yanxia);
        tEyeLashMorph.SetPercent(2, pSelectFaceModes.yankuan);
        tEyeLashMorph.SetPercent(3, pSelectFaceModes.yanzhai);

        tEyeColorMorph.SetPercent(0, pSelectFaceModes.yanshang);
        tEyeColorMorph.SetPercent(1, pSelectFaceModes.yanxia);
        tEyeColorMorph.SetPercent(2, pSelectFaceModes.yankuan);
        tEyeColorMorph.SetPercent(3, pSelectFaceModes.yanzhai);
    }

    /// <summary>
    /// 设置五官面具
    /// </summary>
    public void SetTypeMegaMorph(RoleTypes pTypes, int pIndex)
    {
        // 设置面部种类
        switch (pTypes)
        {
            // Each group expands to its item types, all read at the same pIndex. BiZi sets head
            // channels 6 to 11 through three items, and Yan also moves the eyelash and eyecolor
            // morphs.
            case RoleTypes.BiZi:
                SetMegaMorph(RoleItemTypes.BiZiGaoDi, pIndex);
                SetMegaMorph(RoleItemTypes.BiZiKuanZhai, pIndex);
                SetMegaMorph(RoleItemTypes.BiZiShangXia, pIndex);
                break;
            case RoleTypes.Lian:
                SetMegaMorph(RoleItemTypes.LianDaXiao, pIndex);
                break;
            case RoleTypes.XiaBa:
                SetMegaMorph(RoleItemTypes.XiaBaChangDuan, pIndex);
                break;
            case RoleTypes.Yan:
                SetMegaMorph(RoleItemTypes.YanKuanZhai, pIndex);
                SetMegaMorph(RoleItemTypes.YanShangXia, pIndex);
                break;
            case RoleTypes.Zui:
                SetMegaMorph(RoleItemTypes.ZuiHouBao, pIndex);
                SetMegaMorph(RoleItemTypes.ZuiKuanZhai, pIndex);
                break;
            default:
                // Unknown groups only log and change nothing.
                Debug.LogError("undifined");
                break;
        }
    }

    /// <summary>
    /// 设置单个种类
    /// </summary>
    public void SetMegaMorph(RoleItemTypes pTypes, int pIndex)
    {
        mDressController = TallenorDressController.SharedController;
        mData = GameData.SharedData;
        // Only row 0 is read: column 0 and column 1 go to a pair of channels chosen by the item
        // type.
        float[, ] tValue = mData.GetRoleValue(pTypes, pIndex);

        // All three morphs are looked up for every type, so face, eyelash and eyecolor renderers
        // must be dressed even when only head channels change.
        SkinnedMeshRenderer tHead = FindCurDressedStyleMeshRenderer("face");
        MegaMorph tHeadMorph = tHead.gameObject.GetComponent<MegaMorph>();

        SkinnedMeshRenderer tEyeLash = FindCurDressedStyleMeshRenderer("eyelash");
        MegaMorph tEyeLashMorph = tEyeLash.gameObject.GetComponent<MegaMorph>();

        SkinnedMeshRenderer tEyeColor = FindCurDressedStyleMeshRenderer("eyecolor");
        MegaMorph tEyeColorMorph = tEyeColor.gameObject.GetComponent<MegaMorph>();

        switch (pTypes)
        {
            // 鼻子高低
            case RoleItemTypes.BiZiGaoDi:
                {
                    tHeadMorph.SetPercent(10, tValue[0, 0]);
                    tHeadMorph.SetPercent(11, tValue[0, 1]);
                }
                break;
            // 鼻子宽窄
            case RoleItemTypes.BiZiKuanZhai:
                {
                    tHeadMorph.SetPercent(8, tValue[0, 0]);
                    tHeadMorph.SetPercent(9, tValue[0, 1]);
                }
                break;
            // 鼻子上下
            case RoleItemTypes.BiZiShangXia:
                {
                    tHeadMorph.SetPercent(6, tValue[0, 0]);
                    tHeadMorph.SetPercent(7, tValue[0, 1]);
                }
                break;
            // 脸大小
            case RoleItemTypes.LianDaXiao:
                {
                    // Here column 0 goes to channel 1 and column 1 to channel 0, the reverse of
                    // the other cases. SetDesignMegaMorph fills channel 0 from lianda and channel
                    // 1 from lianxiao.
                    tHeadMorph.SetPercent(1, tValue[0, 0]);
                    tHeadMorph.SetPercent(0, tValue[0, 1]);
                }
                break;
            // 下巴长短
            case RoleItemTypes.XiaBaChangDuan:
                {
                    tHeadMorph.SetPercent(16, tValue[0, 0]);
                    tHeadMorph.SetPercent(17, tValue[0, 1]);
                }
                break;
            // 眼睛宽窄
            case RoleItemTypes.YanKuanZhai:
                {
                    // Eye width writes head channels 4 and 5 plus eyelash and eyecolor channels 2
                    // and 3. For example, values 0.4 and 0 set head 4 to 0.4 and head 5 to 0, and
                    // likewise for both eye meshes.
                    tHeadMorph.SetPercent(4, tValue[0, 0]);
                    tHeadMorph.SetPercent(5, tValue[0, 1]);
                    tEyeLashMorph.SetPercent(2, tValue[0, 0]);
                    tEyeLashMorph.SetPercent(3, tValue[0, 1]);

                    tEyeColorMorph.SetPercent(2, tValue[0, 0]);
                    tEyeColorMorph.SetPercent(3, tValue[0, 1]);
                }
                break;
            // 眼睛上下
            case RoleItemTypes.YanShangXia:
                {
                    // Same pairing for eye height: head channels 2 and 3, eye mesh channels 0 and
                    // 1.
                    tHeadMorph.SetPercent(2, tValue[0, 0]);
                    tHeadMorph.SetPercent(3, tValue[0, 1]);
                    tEyeLashMorph.SetPercent(0, tValue[0, 0]);
                    tEyeLashMorph.SetPercent(1, tValue[0, 1]);

                    tEyeColorMorph.SetPercent(0, tValue[0, 0]);
                    tEyeColorMorph.SetPercent(1, tValue[0, 1]);
                }
                break;
            // 嘴巴厚薄
            case RoleItemTypes.ZuiHouBao:
                {
                    tHeadMorph.SetPercent(12, tValue[0, 0]);
                    tHeadMorph.SetPercent(13, tValue[0, 1]);
                }
                break;
            // 嘴巴宽窄
            case RoleItemTypes.ZuiKuanZhai:
                {
                    tHeadMorph.SetPercent(14, tValue[0, 0]);
                    tHeadMorph.SetPercent(15, tValue[0, 1]);
                }
                break;
            default:
                // Unlisted item types log an error and leave all channels unchanged.
                Debug.LogError("undifined");
                break;
        }
    }

    /// <summary>
    /// 检查场景中是否存在 hair_006 款式
    /// </summary>
    private bool HasHair006()
    {
        // GameObject.Find matches the exact name and returns only active objects, so an inactive
        // hair item counts as absent.
        GameObject hairGo = GameObject.Find("asset_hair_001_item_006");
        if (hairGo != null)
        {
            return true;
        }
        return false;
    }
}
