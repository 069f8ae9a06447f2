/*
 * Attached to a UI slider, this edits the dressed character's look; index selects hair colour,
 * skin colour, or a face/eye morph pair. Start finds the renderers of the currently dressed items
 * through TallenorDressController, remembers their material colours and registers ValueChange on
 * the slider's onChange. For the two colour modes it also caches this sprite's atlas texture and
 * sprite rectangle. ValueChange clamps the slider value to 0.05–0.95, then either samples the
 * sprite's image at that horizontal fraction or drives a pair of MegaMorph channels with it.
 */
using UnityEngine;
using System.Collections.Generic;

using TallenorCommon.DressOrganization;

public class GameChangeFace : MonoBehaviour {

    public int index = 0; // 0 = hair, 1 = skin color, 2-N = face parts morphs

    /// <summary>
    /// Morph on the face mesh; cases 2–10 each drive a channel pair on it.
    /// </summary>
    private MegaMorph mMegaMorph = null;
    private MegaMorph mEyelashMorph = null;
    private MegaMorph mEyelashRMorph = null;
    private MegaMorph mEyecolorMorph = null;
    private MegaMorph mEyecolorRMorph = null;

    private Transform mPlayer = null;
    
    private SkinnedMeshRenderer mHairSkinRenderer;
    /// <summary>
    /// Only r, g and b are overwritten when recolouring, so each material keeps its original alpha.
    /// </summary>
    private Color mHairColor;

    private SkinnedMeshRenderer mFaceSkinRenderer;
    private Color mFaceColor;

    private SkinnedMeshRenderer mBodySkinRenderer;
    private Color mBodyColor;

    /// <summary>
    /// Sampled with GetPixel, which needs the atlas texture to be readable.
    /// </summary>
    private Texture2D mTexture = null;
    private UISpriteData mUiSpriteData = null;

    private TallenorDressController mDressController = null;
    private GameData mData = null;

    #region  *** 播cocoChild .内容时，调色的相关数据 ***
    /// <summary>
    /// Found by tag in Start and tinted to preview the chosen colour.
    /// </summary>
    private UISprite mFaceSliderSprite = null; 
    private UISprite mHairSliderSprite = null;
    #endregion

    private GameMainController mGameMainController = null;

    void Start()
    {
        mGameMainController = GameMainController.SharedController;
        mDressController = TallenorDressController.SharedController;

        // get Hair's mesh renderer and its original color
        mHairSkinRenderer = FindCurDressedStyleMeshRenderer("hair");
        if (mHairSkinRenderer != null)
        {
            mHairColor = mHairSkinRenderer.material.color;
        }
        
        // get Face's mesh renderer and its original color
        mFaceSkinRenderer = FindCurDressedStyleMeshRenderer("face");
        if (mFaceSkinRenderer != null)
        {
            mFaceColor = mFaceSkinRenderer.material.color;
            mMegaMorph = mFaceSkinRenderer.gameObject.GetComponent<MegaMorph>();
        }
        
        // get Body's mesh renderer and its original color
        mBodySkinRenderer = FindCurDressedStyleMeshRenderer("body");
        if (mBodySkinRenderer != null)
        {
            mBodyColor = mBodySkinRenderer.material.color;
        }

        // get Eye Parts mega morphs
        SkinnedMeshRenderer eyelashRenderer = FindCurDressedStyleMeshRenderer("eyelash");

        if (eyelashRenderer != null)
        {
            mEyelashMorph = eyelashRenderer.gameObject.GetComponent<MegaMorph>();
        }
        SkinnedMeshRenderer eyecolorRenderer = FindCurDressedStyleMeshRenderer("eyecolor");

        if (eyecolorRenderer != null)            
        {
            mEyecolorMorph = eyecolorRenderer.gameObject.GetComponent<MegaMorph>();
        }
        
        UIProgressBar uiBar = GetComponent<UIProgressBar>();
        // NGUI sets UIProgressBar.current during this callback, which ValueChange reads.
        EventDelegate.Add(uiBar.onChange, ValueChange);
        mData = GameData.SharedData;

        #region 找到cocoChild人物的肤色和头发颜色以及颜料上面的颜色
        GameObject FaceSliderObj = GameObject.FindWithTag("FaceSliderColor");
        if (FaceSliderObj != null)
        {
            mFaceSliderSprite = FaceSliderObj.GetComponent<UISprite>();
        }
        GameObject HairSliderObj = GameObject.FindWithTag("HairSliderColor");
        if (HairSliderObj != null)
        {
            mHairSliderSprite = HairSliderObj.GetComponent<UISprite>();
        }
        #endregion

        // Only the colour modes sample the atlas, so only they cache it.
        if (index == 0 || index == 1)
        {
            GameObject go = transform.gameObject;
            UISprite sprite = go.GetComponent<UISprite>();
            mTexture = (Texture2D)sprite.atlas.texture;
            mUiSpriteData = sprite.GetAtlasSprite();
        }
    }

    void Update()
    {

    }

    /// <summary>
    /// 这个函数用来对人物八大方面进行的设置
    /// </summary>
    void ValueChange()
    {
        float ratio = UIProgressBar.current.value;
        // Clamping keeps samples away from the sprite's edges and caps morph values at 90; both
        // 0.05 and 0.95 give (95-50)*2.
        ratio = Mathf.Clamp(ratio, 0.05f, 0.95f);

        switch (index)
        { 
            case 0:// hair change first!
                if (mHairSkinRenderer == null)
                    {
                        // Retried here in case the hair item was not dressed yet when Start ran.
                        mHairSkinRenderer = FindCurDressedStyleMeshRenderer("hair");                        
                        if (mHairSkinRenderer != null)
                        {
                            mHairColor = mHairSkinRenderer.material.color;
                        }
                    }

                mGameMainController.RoleHairColorValue = ratio;
                // Column is the sprite's x plus the fraction of its width; row is flipped from the
                // atlas's top-down y to texture rows, at the sprite's vertical middle. Example:
                // x=100, width=200, ratio 0.5 gives column 200; texture height 512, y=40, height
                // 20 gives row 512-(40+10)=462.
                int posX = (int)(mUiSpriteData.x + mUiSpriteData.width * ratio);
                int posY = (int)(mTexture.height - (mUiSpriteData.y + mUiSpriteData.height * 0.5));
                Color tempColor = mTexture.GetPixel(posX, posY);
                // Hair is recoloured only when no Suit item is dressed, but the slider value is
                // stored either way.
                if (FindCurDressedStyleMeshRenderer(mData.GetCategoryName(GameDressSubCategory.Suit)) == null)
                {
                    mHairColor.r = tempColor.r;
                    mHairColor.g = tempColor.g;
                    mHairColor.b = tempColor.b;
                    if (mHairSkinRenderer != null)
                    {
                        mHairSkinRenderer.material.color = mHairColor;
                    }
                    tempColor.a = 1f;
                    // Opaque alpha is forced for the preview sprite only.
                    mHairSliderSprite.color = tempColor;
                }

                break;
            case 1:// skin color change second!
                #region 肤色+身体颜色 -- 播放cocoChild+头发颜料颜色

                #region 将body的颜色和face的色彩设置为中间值 调用picker算法 然后设置slider和skincolor
                if (ratio == 0.5f)
                {//如果调节值是0.5f 则将身体和脸部和头发颜料的颜色设置一致  第一次进去进来也会调用   
                    // At exactly 0.5 the colour is copied from the face material rather than
                    // sampled, so the stored skin colour follows the current face.
                    mFaceSliderSprite.color = mFaceSkinRenderer.material.color;
                    mData.CurrentPlayerSkinColor = mFaceSkinRenderer.material.color;
                }
                else
                {//调色板的算法  
                    posX = (int)(mUiSpriteData.x + mUiSpriteData.width * ratio);
                    posY = (int)(mTexture.height - (mUiSpriteData.y + mUiSpriteData.height * 0.5));
                    tempColor = mTexture.GetPixel(posX, posY);

                    mFaceColor.r = tempColor.r;
                    mFaceColor.g = tempColor.g;
                    mFaceColor.b = tempColor.b;
                    mFaceSkinRenderer.material.color = mFaceColor;

                    mBodyColor.r = tempColor.r;
                    mBodyColor.g = tempColor.g;
                    mBodyColor.b = tempColor.b;
                    mBodySkinRenderer.material.color = mBodyColor;

                    mFaceSliderSprite.color = mFaceColor;
                    mData.CurrentPlayerSkinColor = mFaceColor;
                }
                #endregion

                #endregion

                break;
            case 2:
                MegaManager(mMegaMorph, ratio, 0);
                break;
            case 3:
                MegaManager(mMegaMorph, ratio, 2);
                // The eye colour and eyelash morphs get the same value as the face pair so those
                // meshes change in step with it.
                MegaManager(mEyecolorMorph, ratio, 0);
                MegaManager(mEyelashMorph, ratio, 0);
                break;
            case 4:
                MegaManager(mMegaMorph, ratio, 4);
                MegaManager(mEyecolorMorph, ratio, 2);
                MegaManager(mEyelashMorph, ratio, 2);
                break;
            case 5:
                MegaManager(mMegaMorph, ratio, 6);
                break;
            case 6:
                MegaManager(mMegaMorph, ratio, 8);
                break;
            case 7:
                MegaManager(mMegaMorph, ratio, 10);
                break;
            case 8:
                MegaManager(mMegaMorph, ratio, 12);
                break;
            case 9:
                MegaManager(mMegaMorph, ratio, 14);
                break;
            case 10:
                MegaManager(mMegaMorph, ratio, 16);
                break;
        }
    }

    /// <summary>
    /// A clamped value of 0.5 leaves both channels unchanged. A raw slider value at or below 0.5
    /// drives channel pPercentId and zeroes its partner; above 0.5 it does the reverse. Example:
    /// 0.2 gives (80-50)*2=60 on pPercentId; 0.8 gives 60 on pPercentId+1.
    /// </summary>
    void MegaManager(MegaMorph pMega, float pBarValue, int pPercentId)
    {
        if (pBarValue != 0.5f)
        {
            if (UIProgressBar.current.value <= 0.5)
            {
                pMega.SetPercent(pPercentId, ((1f - pBarValue) * 100f - 50f) * 2f);
                pMega.SetPercent(pPercentId + 1, 0);
            }
            else
            {
                pMega.SetPercent(pPercentId + 1, (pBarValue * 100f - 50f) * 2f);
                pMega.SetPercent(pPercentId, 0);
            }
        }
    }

    /// <summary>
    /// 根据目录找到目录下当前穿戴的衣物的款式所对应的渲染器
    /// </summary>
    /// <param name="categoryName"></param>
    /// <returns></returns>
    private SkinnedMeshRenderer FindCurDressedStyleMeshRenderer(string categoryName)
    {
        // Returns the first dressed renderer, in dictionary order, whose item category matches
        // ignoring case. An empty name or no match gives null.
        if (string.IsNullOrEmpty(categoryName))
        {
            return null;
        }
        foreach (KeyValuePair<string, SkinnedMeshRenderer> kvp in mDressController.mDressedSytleItemLinkedRenderers)
        {
            SkinnedMeshRenderer itemRenderer = kvp.Value;
            if (itemRenderer != null)
            {
                TallenorDressStyleCategoryItemData itemData = mDressController.GetDressStyleCategoryItemData(itemRenderer.gameObject);
                if ((itemData != null) && (itemData.StyleItemInfo.category.Equals(categoryName, System.StringComparison.OrdinalIgnoreCase)))
                {
                    return itemRenderer;
                }
            }
        }
        return null;
    }
}
