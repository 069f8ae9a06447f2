/*
 * A framed icon button that shows one dress item and keeps a two-way link with that item's data.
 * Assigning ItemData first releases the previous item's atlas use, clears the icon and unlinks it,
 * then takes an atlas use for the new item, shows its icon and links the item back to this widget.
 */
using UnityEngine;
using TallenorCommon.DressOrganization;

public class GameUISkinIconFrameSpriteButton : TallenorCommon.GlobalCommon.TallenorUIFrameSpriteButton, ITallenorUIDressIconWidget {
    
    private TallenorDressIconCategoryItemData mItemData;

    public UIAtlas ItemUiAtlas
    {
        set
        {
            // The same atlas goes to both the icon and the frame; the getter falls back to the
            // frame's atlas when the icon has none.
            if (target.atlas != value)
            {
                target.atlas = value;
            }

            if (frameTarget.atlas != value)
            {
                frameTarget.atlas = value;
            }
        }
        get
        {
            return target.atlas ?? frameTarget.atlas;
        }
    }

    public TallenorDressIconCategoryItemData ItemData
    {
        set
        {
            // remove old data
            if (mItemData != null)
            {
                // The old item must be released before mItemData is overwritten, so that each
                // UseUiAtlas taken below is matched by an UnuseUiAtlas.
                if (mItemData.linkedIconPackBundleData != null)
                {
                    mItemData.linkedIconPackBundleData.UnuseUiAtlas(mItemData.itemInfo.iconInUiAtlas);
                    
                }

                // clear the sprite name
                target.atlas = null;
                target.spriteName = null;

                mItemData.linkedUiIconItem = null;
            }

            mItemData = value;

            // update the item setting
            if (mItemData != null)
            {
                if (mItemData.linkedIconPackBundleData != null)
                {
                    target.atlas = mItemData.linkedIconPackBundleData.UseUiAtlas(mItemData.itemInfo.iconInUiAtlas);
                }

                target.spriteName = mItemData.itemInfo.icon;
                target.MakePixelPerfect();

                // set UI reference
                mItemData.linkedUiIconItem = this;
            }
        }
        get
        {
            return mItemData;
        }
    }


    #region ITallenorUIDressIconWidget implementation

    /// <summary>
    /// Selection is stored as the button's pressed state.
    /// </summary>
    public bool Selected
    {
        get
        {
            return Pressed;
        }
        set
        {
            Pressed = value;
        }
    }

    public bool IsNew{
        get;
        set;
    }

    #endregion
}
