/*
 * Checks how the spa's prop configuration loads. The first test reads the shipped config through
 * SpaPropManager and checks its trays, dirt layers, items and their modes. The second feeds small
 * inline XML documents straight to SpaPropModelKit to see how an inexact mode value and a short
 * position are handled. The two tests share no state.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using UnityEngine;
using Xunit;

public class SpaPropsTests : World
{
    [Fact]
    public void SpaTraysComeFromTheShippedConfigWithTheItemsTheSpaHandles()
    {
        SpaPropManager tManager = new SpaPropManager();
        // ToDictionary throws on a repeated category name, so a config that lists a tray twice
        // also fails here.
        Dictionary<string, SpaCategoryPropModel> tCategories = tManager.SpaCategoryPropModels().ToDictionary(c => c.category);

        // Every step of the spa's fixed order has a tray.
        foreach (string tName in new[] { "cleanser", "mask", "pimple", "nosestrip", "steam", "pouch", "concealer", "perfume" }) {
            // The category name is the failure message, so a missing tray is named in the test
            // output.
            Assert.True(tManager.CategoryItemNum(tName) > 0, tName);
        }

        // The dirt painted from initPaint lies on the layers the clean-ups erase (dust 7, scar 3, nose 2, wrinkle 4).
        Assert.Equal(new[] { 7, 3, 2, 4 }, new[] { "cleanser", "mask", "nosestrip", "steam" }.Select(n => tCategories[n].layer));
        Assert.All(new[] { "cleanser", "mask", "nosestrip", "steam", "pimple", "pouch", "concealer" },
            n => Assert.False(string.IsNullOrEmpty(tCategories[n].initPaint), n));

        // Pimple: the squeeze item then the cotton, both erasing, one pimple per stamp, each pointing back to its tray.
        List<SpaItemPropModel> tPimples = tCategories["pimple"].Items;
        Assert.Equal(new[] { "spa_01_pimple_01", "spa_01_pimple_02" }, tPimples.Select(i => i.name));
        Assert.All(tPimples, i => {
            Assert.True(i.erase);
            Assert.Equal(TallenorMakeupPattern.FillMode.BrushArea, i.mFillMode);
            // Assert.Same checks reference identity: each item must hold the very tray object it
            // was loaded under, not an equal copy.
            Assert.Same(tCategories["pimple"], i.mSpaCategoryPropModel);
        });

        // Mask: the first item paints (CleanMask erases with it); the cucumber is the update-mode item.
        List<SpaItemPropModel> tMasks = tCategories["mask"].Items;
        Assert.Equal(OperateMode.add, tMasks[0].operateMode);
        Assert.Equal(new Vector3(-80f, 0f, 0f), tMasks[0].texturePos);
        // Single throws unless exactly one item carries this name.
        Assert.Equal(OperateMode.update, tMasks.Single(i => i.name == "spa_01_mask_04").operateMode);
        Assert.Contains(tCategories["nosestrip"].Items, i => i.name == "spa_01_corneum_01");
        Assert.Equal("spa_01_pouch_01", tCategories["pouch"].Items[0].name);
    }

    [Fact]
    public void SpaItemModesMatchExactlyAndAShortPositionThrows()
    {
        XmlDocument tDoc = new XmlDocument();
        // The XML is built inline, so this test does not depend on the shipped config file.
        tDoc.LoadXml("<categorys><category name=\"steam\"><item name=\"a\" operateMode=\"Delete\" fillMode=\"BrushArea\"/></category></categorys>");
        List<SpaCategoryPropModel> tCategories = new List<SpaCategoryPropModel>();
        SpaPropModelKit.LoadSpaCategoryPropInfoDataFromXmlFile(tCategories, tDoc.SelectSingleNode("/categorys"));
        SpaItemPropModel tItem = tCategories[0].Items[0];
        // "Delete" matches no mode exactly, so the mode stays none and erase stays false, while
        // fillMode still parses.
        Assert.Equal(OperateMode.none, tItem.operateMode);
        Assert.False(tItem.erase);
        Assert.Equal(TallenorMakeupPattern.FillMode.BrushArea, tItem.mFillMode);
        // With no proppos attribute the position stays zero.
        Assert.Equal(Vector3.zero, tItem.texturePos);

        // proppos here has two comma-separated values where a Vector3 needs three, and the load
        // must throw IndexOutOfRangeException.
        tDoc.LoadXml("<categorys><category name=\"steam\"><item name=\"a\" proppos=\"1,2\"/></category></categorys>");
        Assert.Throws<IndexOutOfRangeException>(() =>
            SpaPropModelKit.LoadSpaCategoryPropInfoDataFromXmlFile(new List<SpaCategoryPropModel>(), tDoc.SelectSingleNode("/categorys")));
    }
}
