/*
 * Drives a colour slider that tints the currently selected dress item on the character. Init finds
 * the tagged slider, reads its palette sprite and hooks slider, drag and panel events. Setting
 * ItemData records the item's original material colour once per item name. UpdateDressColorSlider
 * then loads the category's palette and restores that item's saved slider position. Each later
 * slider change saves the position per item name and either restores the recorded default colour
 * or samples a palette pixel, which ChangeCurrentItemColor writes into the dressed renderer's
 * materials.
 */
using System.Collections.Generic;
using TallenorCommon.DressOrganization;
using TallenorCommon.GlobalCommon;
using UnityEngine;

public class GameDressColorController
{
    public GameDressColorController() { }

    /// <summary>
    /// Starts false so the first onChange after Init only resets the thumb and applies no colour.
    /// </summary>
    bool mColorSliderInitFinished;

    private GameObject mColorSlider;

    /// <summary>
    /// Atlas texture and sprite rectangle of the current palette, replaced whenever
    /// UpdateDressColorSlider switches palettes.
    /// </summary>
    Texture2D mTexture;
    UISpriteData mUISpriteData;

    private Transform mSliderBlock;
    private Transform mDefalutSliderBlock;

    /// <summary>
    /// Last thumb state applied by UpdateSliderBlock; it starts false, so a first request for the
    /// non-default thumb changes nothing.
    /// </summary>
    bool mCurDefaultSliderBlock;

    // 会被保存的数据
    private SkinnedMeshRenderer mSkinnedMeshRenderer;
    private TallenorDressIconCategoryItemData mItemData;

    // 会被保存的数据
    private Dictionary<string, Color> mStyleItemDefaultColor;
    private Dictionary<string, float> mStyleItemColorSliderValue;

    private TallenorUITransitionPlayer mUiColorSliderTransition;

    #region Singleton

    /// <summary>
    /// Created lazily on first access; Init must run before the other members, because the
    /// dictionaries are only created there.
    /// </summary>
    private static GameDressColorController mColorController = null;

    public static GameDressColorController SharedController
    {
        get
        {
            if (mColorController == null)
            {
                mColorController = new GameDressColorController();
            }

            return (mColorController);
        }
    }

    #endregion

    /// <summary>
    /// Must be called once after the dress scene is loaded, since it looks the slider up by tag and
    /// subscribes to its events.
    /// </summary>
    public void Init()
    {
        mColorSliderInitFinished = false;

        // 获得颜色滑动条
        mColorSlider = GameObject.FindWithTag("DressColorSlider");
        if (mColorSlider == null)
        {
            Debug.LogWarning("Can't find ColorSlider in Dress Scene.");
        }

        // 初始化颜色调色板的图片
        UISprite tPaletteSprite = mColorSlider.GetComponent<UISprite>();
        mTexture = (Texture2D)tPaletteSprite.atlas.texture;
        mUISpriteData = tPaletteSprite.GetAtlasSprite();

        // 初始化颜色Slider的数据回调
        UIProgressBar tProgressBar = mColorSlider.GetComponent<UIProgressBar>();
        // Setting the value here can fire onChange, which ValueChange takes as its one-time
        // initial call.
        tProgressBar.value = 0;
        EventDelegate.Add(tProgressBar.onChange, ValueChange);

        tProgressBar.onDragFinished += SliderDragFinished;

        // 获得滑块块
        mSliderBlock = mColorSlider.transform.Find("Thumb");
        mDefalutSliderBlock = mColorSlider.transform.Find("Thumb-Default");

        // Both maps are keyed by item name: original material colours, and last slider positions.
        mStyleItemDefaultColor = new Dictionary<string, Color>();
        mStyleItemColorSliderValue = new Dictionary<string, float>();

        mUiColorSliderTransition = TallenorGlobalDefs.FindInParents<TallenorUITransitionPlayer>(mColorSlider);
        mUiColorSliderTransition.onUIAppeared += OnColorSliderPanelAppeared;
        mUiColorSliderTransition.onUIDisappeared += OnColorSliderPanelDisappeared;

        mColorSlider.GetComponentInChildren<UIPlaySound>().enabled = TallenorGlobalDefs.Settings_MusicIsOn;
    }

    #region 颜色Slider接口
    public TallenorDressIconCategoryItemData ItemData
    {
        get { return (mItemData); }
        // Clearing the cached renderer forces UpdateSkinnedMeshRenderer to look it up again for
        // the new item.
        set
        {
            mSkinnedMeshRenderer = null;
            mItemData = value;

            string tItemName = mItemData.itemInfo.name;

            // 保存Item原始颜色
            if (!mStyleItemDefaultColor.ContainsKey(tItemName))
            {
                UpdateSkinnedMeshRenderer();

                if (mSkinnedMeshRenderer != null)
                {
                    mStyleItemDefaultColor.Add(tItemName, mSkinnedMeshRenderer.material.color);
                }
            }
        }
    }

    /// <summary>
    /// 根据当前选中的dress物件，刷新颜色Slider的状态（是否显示等）
    /// </summary>
    /// <returns>Get the Data to Update Color Slider</returns>
    public bool UpdateDressColorSlider()
    {
        if (mItemData == null)
        {
            return (false);
        }

        UIProgressBar tProgressBar = mColorSlider.GetComponent<UIProgressBar>();
        if (tProgressBar == null)
        {
            return (false);
        }

        // 恢复默认的滑动进度
        float curSliderValue = 0;
        if (mStyleItemColorSliderValue.ContainsKey(mItemData.itemInfo.name))
        {
            curSliderValue = mStyleItemColorSliderValue[mItemData.itemInfo.name];
        }

        // 颜色图被修改
        string tCategoryName = ((TallenorDressStyleCategoryItemData)(mItemData)).StyleItemInfo.category;
        string tPaletteName = GameData.SharedData.GetDressColorSliderPalette(tCategoryName);

        if (!string.IsNullOrEmpty(tPaletteName))
        {
            UISprite tSprite = mColorSlider.GetComponent<UISprite>();
            tSprite.spriteName = tPaletteName;
            mTexture = (Texture2D)tSprite.atlas.texture;
            mUISpriteData = tSprite.GetAtlasSprite();
        }
        else
        {
            Debug.LogError("Get the Palette for [ " + mItemData.itemInfo.name + " ] Failed.");
            return (false);
        }

        // The value is set once the item's palette is in place, so a change samples that palette.
        // 当mItemData为null时，没有改变Slider的value。由于值没有变化，不会触发ValueChang()，这样的过程说明mItemData的值已经设置过颜色
        // 变化时，再判断当前选中回来的颜色是否是默认的
        tProgressBar.value = curSliderValue;
        // Setting the value above may run ValueChange, which marks a drag in progress; this clears
        // it because no user drag happened.
        IsSlideringBlock = false;

        UpdateSliderBlock(IsDefaultSliderColor(curSliderValue));
        return (true);
    }

    /// <summary>
    /// Prunes saved slider positions for items that are no longer in the dress controller's
    /// renderer map; recorded default colours are kept.
    /// </summary>
    public void RemoveUnusedStyleItemColors()
    {
        // 保存所有带颜色信息的Item
        List<string> tStyleItemKeys = new List<string>();

        // 要先将key值复制出来，在tStyleItemKeys循环中删除mStyleItemColorSliderValue中的值，将会出现System.InvalidOperationException: Collection was modified;
        tStyleItemKeys.AddRange(mStyleItemColorSliderValue.Keys);

        foreach (string tCurStyleItemName in tStyleItemKeys)
        {
            if (!TallenorDressController.SharedController.mDressedSytleItemLinkedRenderers.ContainsKey(tCurStyleItemName))
            {
                mStyleItemColorSliderValue.Remove(tCurStyleItemName);
            }
        }
    }

    public void ShowColorSlider(bool pShow)
    {
        if (mColorSlider == null)
        {
            return;
        }

        // Clearing the item on hide makes ValueChange ignore any slider changes while the panel is
        // hidden.
        if (!pShow)
        {
            mSkinnedMeshRenderer = null;
            mItemData = null;
        }

        if (pShow)
        {
            mUiColorSliderTransition.Appear();
        }
        else
        {
            mUiColorSliderTransition.Disappear();
        }
    }

    // 是否正在滑动Slider里的滑块
    public bool IsSlideringBlock { get; private set; }


    private void SliderDragFinished()
    {
        IsSlideringBlock = false;
    }

    /// <summary>
    /// Handles every onChange; it recolours only when an item is selected and the panel is shown.
    /// </summary>
    private void ValueChange()
    {
        if (!mColorSliderInitFinished)
        {
            // Disappear属性设置为false，会导致UI直接出来会激活两次，
            UpdateSliderBlock(true);
            mColorSliderInitFinished = true;
            return;
        }

        if (mItemData == null)
        {
            return;
        }

        if (!mUiColorSliderTransition.IsShowed)
        {
            return;
        }

        IsSlideringBlock = true;

        float curSliderValue = UIProgressBar.current.value;

        bool showDefaultSlider = IsDefaultSliderColor(curSliderValue);
        UpdateSliderBlock(showDefaultSlider);

        #region 根据滑动位置获得颜色值，填充到当前着装的颜色中

        // 保存Slider的位置
        if (mStyleItemColorSliderValue.ContainsKey(mItemData.itemInfo.name))
        {
            mStyleItemColorSliderValue[mItemData.itemInfo.name] = curSliderValue;
        }
        else
        {
            mStyleItemColorSliderValue.Add(mItemData.itemInfo.name, curSliderValue);
        }

        Color newItemColor;
        if (showDefaultSlider)
        {
            if (mItemData != null && mStyleItemDefaultColor.ContainsKey(mItemData.itemInfo.name))
            {
                newItemColor = mStyleItemDefaultColor[mItemData.itemInfo.name];
                // The restored default is applied with alpha 0, while palette picks below are
                // applied with alpha 1.
                newItemColor.a = 0;
            }
            else
            {
                Debug.LogWarning("Can't Find Default Color for item [ " + mItemData.itemInfo.name + " ].");
                return;
            }
        }
        else
        {
            // 调色板横着有点难处理，逆时针旋转90度
            // 如果修改调色板美术资源设置，记得处理
            int curTexX = (int)(mUISpriteData.x + mUISpriteData.paddingLeft + mUISpriteData.width * 0.5f);
            int curTexY = (int)(mTexture.height - (mUISpriteData.y + mUISpriteData.paddingTop + mUISpriteData.height * (1f - curSliderValue)));

            newItemColor = mTexture.GetPixel(curTexX, curTexY);
            newItemColor.a = 1;
        }

        ChangeCurrentItemColor(newItemColor);

        #endregion
    }

    /// <summary>
    /// Renderer lookup is lazy; if the item is not currently dressed, the colour is dropped with a
    /// warning.
    /// </summary>
    private void ChangeCurrentItemColor(Color pColor)
    {
        UpdateSkinnedMeshRenderer();

        if (mSkinnedMeshRenderer == null)
        {
            Debug.LogWarning("Can't find SkinnedMeshRenderer for ColorSlider");
            return;
        }

        string tCategoryName = ((TallenorDressStyleCategoryItemData)(mItemData)).StyleItemInfo.category;
        // 是否头发
        if (tCategoryName.Equals(GameData.SharedData.GetCategoryName(GameDressSubCategory.Hair)))
        {
            foreach (Material tMaterial in mSkinnedMeshRenderer.materials)
            {
                if (tMaterial.HasProperty("_Graycolor"))
                {
                    tMaterial.SetColor("_Graycolor", pColor);
                }
            }

            mSkinnedMeshRenderer.material.SetColor("_Graycolor", pColor);
        }
        else
        {
            // 因为ColoringBook这套前端shader的名称和其他的都不一样，暂时用以下方法替换颜色：  _Color  & _Discolor
            foreach (Material tMaterial in mSkinnedMeshRenderer.materials)
            {
                if (tMaterial.HasProperty("_Discolor"))
                {
                    tMaterial.SetColor("_Discolor", pColor);
                }
                else
                {
                    tMaterial.SetColor("_Color", pColor);
                }
            }
        }
    }

    /// <summary>
    /// Looks up only while nothing is cached, so a found renderer stays in use until ItemData is
    /// set again or the slider is hidden.
    /// </summary>
    private void UpdateSkinnedMeshRenderer()
    {
        if (mSkinnedMeshRenderer == null)
        {
            if (mItemData != null)
            {
                if (TallenorDressController.SharedController.mDressedSytleItemLinkedRenderers.ContainsKey(mItemData.itemInfo.name))
                {
                    mSkinnedMeshRenderer = TallenorDressController.SharedController.mDressedSytleItemLinkedRenderers[mItemData.itemInfo.name];
                }
            }
        }
    }

    private bool IsDefaultSliderColor(float pValue)
    {
        // Values up to 0.01 count as the original colour, e.g. 0.005 restores the default and 0.02
        // samples the palette.
        return (pValue <= 0.01f);
    }

    private void UpdateSliderBlock(bool pShowDefault)
    {
        // Skips redundant SetActive calls when the thumb state is unchanged.
        if (pShowDefault == mCurDefaultSliderBlock)
        {
            return;
        }
        mCurDefaultSliderBlock = pShowDefault;

        if (mSliderBlock != null && mDefalutSliderBlock != null)
        {
            mSliderBlock.gameObject.SetActive(!pShowDefault);
            mDefalutSliderBlock.gameObject.SetActive(pShowDefault);
        }
    }

    private void OnColorSliderPanelAppeared(TallenorUITransitionPlayer pPanel)
    {
    }

    private void OnColorSliderPanelDisappeared(TallenorUITransitionPlayer pPanel)
    {
    }
    #endregion
}
