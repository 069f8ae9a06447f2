/*
 * Checks that a product bought under one prefix gives its contents on purchase and again on load,
 * that its button shows the price and then "Unlocked", and that other prefixes see no purchase.
 */
using System.Collections.Generic;
using TallenorCommon.GlobalCommon;
using UnityEngine;
using Xunit;

public class StoreProductTests : World
{
    /// <summary>
    /// Logs each Obtain call's flag, so the asserts can tell a new purchase (true) from contents
    /// given back on load (false); any call at all counts as obtained.
    /// </summary>
    private class Content : TallenorStoreProductItemContentBaseData
    {
        public readonly List<bool> Obtained = new List<bool>();

        public override bool IsObtained() { return Obtained.Count > 0; }
        public override void Obtain(bool pIsPurchasedNew) { Obtained.Add(pIsPurchasedNew); }
    }

    /// <summary>
    /// Every product built here has the same product id and differs only by prefix, so the saved
    /// records below are told apart by the prefix alone.
    /// </summary>
    private static TallenorStoreProductItemData Product(string pPrefix, Content pContent)
    {
        return new TallenorStoreProductItemData(pPrefix, "com.game.unlockall", "txt_store_product_title_01",
            new TallenorUISpriteButtonData(string.Empty, string.Empty), string.Empty, new TallenorStoreProductItemContentBaseData[] { pContent });
    }

    [Fact]
    public void APurchaseIsRecordedUnderTheGamesPrefixGivesItsContentsAndShowsOnTheButton()
    {
        Content tContent = new Content();
        TallenorStoreProductItemData tProduct = Product("device-1", tContent);
        GameObject tButtonObject = new GameObject("product");
        tButtonObject.AddComponent<UISprite>();
        GameUIStoreProductSpriteButton tButton = tButtonObject.AddComponent<GameUIStoreProductSpriteButton>();
        tButton.priceLabel = new GameObject("price").AddComponent<UILabel>();
        tProduct.Price = "0.99";
        tProduct.CurrencySymbol = "$";
        tButton.StoreProductData = tProduct;
        // Setting StoreProductData fills the price label at once, with the currency symbol before
        // the price.
        Assert.Equal("$0.99", tButton.priceLabel.text);
        Assert.False(tProduct.IsPurchased());

        tProduct.Purchase(isNew: true);
        tButton.UpdatePriceLabel();
        Assert.True(tProduct.IsPurchased());
        Assert.Equal(new[] { true }, tContent.Obtained);
        Assert.Equal("Unlocked", tButton.priceLabel.text);

        // Loading the records again gives the contents of a recorded purchase, not new.
        Content tLoadedContent = new Content();
        TallenorStoreProductItemData tLoaded = Product("device-1", tLoadedContent);
        tLoaded.LoadPurchaseStatus();
        Assert.True(tLoaded.IsPurchased());
        // A fresh product under the same prefix finds the saved purchase and calls Obtain just
        // once, with false.
        Assert.Equal(new[] { false }, tLoadedContent.Obtained);

        // A record made under another prefix, or none, is no purchase.
        Content tOtherContent = new Content();
        TallenorStoreProductItemData tOther = Product("device-2", tOtherContent);
        tOther.LoadPurchaseStatus();
        Assert.False(tOther.IsPurchased());
        Assert.False(tOther.IsContentsObtained);
        Assert.Empty(tOtherContent.Obtained);
    }
}
