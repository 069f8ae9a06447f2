/*
 * Shows a dress category as a button whose content sprite and frame sprite share one atlas.
 * Assigning ItemData copies the four sprite names from the category's UI data, shows the content
 * sprite with the normal frame, and resizes both to pixel size when pixelSnap is set. Selected
 * maps straight onto the base button's Pressed state.
 */
using UnityEngine;

using TallenorCommon.DressOrganization;

[AddComponentMenu("Game/UI/Dress Item - (Button) Category")]
public class GameUIDressCategoryFrameSpriteButton : TallenorCommon.GlobalCommon.TallenorUIFrameSpriteButton, ITallenorUIDressCategoryWidget
{
	private TallenorUIDressCategoryData mUICategoryData = null;
	
	public UIAtlas ItemUiAtlas 
	{
		get
		{
			// Returns the content sprite's atlas, or the frame's atlas when the content sprite has
			// none.
			return (this.target.atlas ?? this.frameTarget.atlas);
		}
		set
		{
			if (this.target.atlas != value)
			{
				this.target.atlas = value;
			}
			if (this.frameTarget.atlas != value)
			{
				this.frameTarget.atlas = value;
			}
		}
	}
	
	public TallenorUIDressCategoryData ItemData 
	{
		get
		{
			return mUICategoryData;
		}
		set
		{
			this.mUICategoryData = value;
			// The new value is read immediately, and its UI data is cast to frame-sprite button
			// data.
			TallenorCommon.GlobalCommon.TallenorUIFrameSpriteButtonData tButtonData = (TallenorCommon.GlobalCommon.TallenorUIFrameSpriteButtonData) mUICategoryData.UIItemData;
			
			this.contentData.sprite	= tButtonData.sprite;
			this.contentData.frameNormalSprite	= tButtonData.frameNormalSprite;
			this.contentData.frameSelectedSprite	= tButtonData.frameSelectedSprite;
			this.contentData.spriteSelectedName	= tButtonData.spriteSelectedName;
			
			this.target.spriteName	=	this.contentData.sprite;
			this.frameTarget.spriteName	=	this.contentData.frameNormalSprite;
			if (this.pixelSnap)
			{
				this.target.MakePixelPerfect();
				this.frameTarget.MakePixelPerfect();
			}
		}
	}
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
	
}
