/*
 * A store product button that fills its price and title labels from product data. Assigning
 * StoreProductData refreshes the labels at once, and Init finds the labels among the children by
 * name when they are not set in the inspector. The Depth override keeps the labels drawn one step
 * above the button.
 */
using UnityEngine;
using System;
using TallenorCommon.GlobalCommon;

public class GameUIStoreProductSpriteButton : TallenorCommon.GlobalCommon.TallenorUISpriteButton {

    public UILabel priceLabel;
    public UILabel titleLabel;
    public GameStoreProductId storeProductId;
    private TallenorStoreProductItemData mProductData;

    #region public properties

    /// <summary>
    /// Each assignment, including null, replaces the data; UpdatePriceLabel returns early on null
    /// and leaves the labels as they were.
    /// </summary>
    public TallenorStoreProductItemData StoreProductData
    {
        set
        {
            mProductData = value;
            UpdatePriceLabel();
        }
        get
        {
            return mProductData;
        }
    }

    // should be called every time when startProductdata update
    public void UpdatePriceLabel()
    {
        if (mProductData == null)
        {
            return;
        }

        // Without a price label the title is not updated either.
        if (priceLabel == null)
        {
            return;
        }

        // Price
        if (mProductData.IsContentsObtained)
        {
            priceLabel.text = Localization.Get("txt_store_product_unlocked");
        }
        else
        {
            // 如果沒有價錢則顯示空白
            if (String.IsNullOrEmpty(mProductData.Price))
            {
                priceLabel.text = string.Empty;
            }
            else
            {
                // The symbol and price are joined with no space, so "$" and "0.99" give "$0.99".
                priceLabel.text = mProductData.CurrencySymbol + mProductData.Price;
            }
        }
                
        // Title
        if(titleLabel != null){
            string tTitleStr = Localization.Get(mProductData.Title);

            // Only the derived product type carries an alternative title for content the player
            // already owns.
            if (mProductData.IsContentsObtained && ( mProductData is GameStoreProductItemData))
            {
                var tGameStoreProductItemData = (GameStoreProductItemData)mProductData;
                string tObtainedTitle = Localization.Get(tGameStoreProductItemData.obtainedTitle);
                
                // If the obtained title localizes to text, the price is hidden and the title is
                // centred at the button's origin. Setting the UILocalize key keeps the new text
                // when the language changes.
                if (!String.IsNullOrEmpty(tObtainedTitle))
                {
                    priceLabel.gameObject.SetActive(false);
                    titleLabel.GetComponent<UILocalize>().key = tGameStoreProductItemData.obtainedTitle;
                        
                    titleLabel.alignment = NGUIText.Alignment.Center;
                    titleLabel.transform.localPosition = Vector3.zero;
                    
                    tTitleStr = tObtainedTitle;
                    titleLabel.text = tTitleStr;
                    titleLabel.MakePixelPerfect();
                    
                }
            }
            
            // When the obtained-title branch did not run, this sets the plainly localized title.
            titleLabel.text = tTitleStr;
        }
    }
    #endregion
    
    #region override properties

    public override int Depth
    {
        set
        {
            base.Depth = value;
            if (priceLabel != null)
            {
                // Both labels sit one depth above the button so they draw over its sprite.
                priceLabel.depth = value+1;
            }
            if (titleLabel != null)
            {
                titleLabel.depth = value+1;
            }
        }
        get
        {
            return base.Depth;
        }
    }

    public UIAtlas UiAtlas
    {
        set
        {
            target.atlas = value;
        }
    }
    #endregion

    #region override methods

    protected override void Init()
    {
        base.Init();
        // The search runs only when priceLabel is unset, so a title label is searched for only in
        // that case.
        if (priceLabel == null )
        {
            UILabel[] tAllChildrenLabels = GetComponentsInChildren<UILabel>();
            foreach (UILabel tLabel in tAllChildrenLabels)
            {
                string tName = tLabel.name.ToLower();
                // Names are compared in lower case. Because of the else-if, a label whose name
                // contains both "price" and "title" can only become the price label.
                if (priceLabel == null && tName.Contains("price"))
                {
                    priceLabel = tLabel;
                }
                else if (titleLabel == null && tName.Contains("title"))
                {
                    titleLabel = tLabel;
                }
            }
        }
    }
    #endregion
}

/// <summary>
/// Product data with an extra localization key for the title shown once the contents are obtained.
/// </summary>
class GameStoreProductItemData : TallenorStoreProductItemData
{
    public string obtainedTitle;

    public GameStoreProductItemData(string pPrefix, string pBundleId, 
        string pTitle, TallenorUIWidgetData pUiData, string pUiPreviewTexture, 
        TallenorStoreProductItemContentBaseData[] pContents,
        string pObtainedTitle
    ) : base(pPrefix, pBundleId, pTitle, pUiData, pUiPreviewTexture, pContents){
        obtainedTitle = pObtainedTitle;
    }
}
