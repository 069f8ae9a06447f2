/*
 * Displays one dress item icon with overlays for selection, lock, a rewarded-video unlock offer
 * and a "new" badge. Init fills any overlay not set in the inspector by matching child sprite
 * names, then reapplies the stored selected, locked and new flags. Assigning ItemData releases the
 * previous item's icon atlas and back-link, then acquires the new item's atlas and links the item
 * back to this button. A locked item shows the offer instead of the lock when a rewarded ad is
 * ready, counting an availability event; clicking while the offer shows counts a click event.
 */
using UnityEngine;
using System.Collections.Generic;

using TallenorCommon.DressOrganization;

public class GameUIDressIconSpriteButton : TallenorCommon.GlobalCommon.TallenorUISpriteButton, ITallenorUIDressIconWidget 
{
	public UISprite selectTarget;
	
	public UISprite unselectTarget;
	
	private bool mIsSelected = false;
	
	public UISprite lockTarget;

    public UISprite getFreeTarget;

	private bool mIsLocked	= false;
	
	public UISprite newTarget;
	
	public UISprite backgroundTarget;
	
	private bool mIsNew	= false;
	
	private TallenorDressIconCategoryItemData mItemData = null;
    private bool mShowGetFree = false;
	
	protected override void OnClick()
	{
		base.OnClick();
        // Only the analytics event is sent here; base.OnClick has already run.
        if (mShowGetFree)
        {
			PSDKRewardedVideosVideoClicked();
		}
	}
	
	public bool Locked
	{
		get
		{
			return this.mIsLocked;
		}
		set
		{
			// Setting the flag, even to its current value, rechecks ad readiness, so the offer
			// overlay can change.
			this.mIsLocked = value;
			
			UpdateLockFlag();
		}
	}
	
	public bool IsNew
	{
		get
		{
			return this.mIsNew;
		}
		set
		{
			this.mIsNew	= value;
			if (this.newTarget != null)
			{
				this.newTarget.gameObject.SetActive(value);
			}
		}
	}

    public bool IsGetFreeShowed
    {
        get
        {
            return mShowGetFree;
        }

        set
        {
            // Only stores the flag; the overlays change when UpdateLockFlag next runs.
            this.mShowGetFree = value;
        }
    }

    public override int Depth
    {
        get
        {
            return base.Depth;
        }
        set
        {
			// Overlays are layered around the icon: for Depth 10, select and unselect go to 9
			// behind it, lock and get-free to 12, and the new badge to 13 on top.
			base.Depth = value;
			if (this.selectTarget != null)
			{
				this.selectTarget.depth	= value - 1;
			}
			if (this.unselectTarget != null)
			{
				this.unselectTarget.depth	= value - 1;
			}
			if (this.lockTarget != null)
			{
				this.lockTarget.depth	= value + 2;
			}
            if (this.getFreeTarget != null)
            {
                this.getFreeTarget.depth = value + 2;
            }
            if (this.newTarget != null)
			{
				this.newTarget.depth	= value + 3;
			}
        }
    }

    public void UpdateLockFlag()
	{
		if(this.mIsLocked)
        {
            // Group B never refreshes the flag from ad readiness, so it keeps whatever was last
            // set through IsGetFreeShowed or an earlier unlock.
            if (GameData.SharedData.Group != UserGroup.B)
            {
                mShowGetFree = TallenorAdRewardController.SharedController.IsAdReady();
            }
            
		    if (mShowGetFree)
            {
                if (this.lockTarget != null)
		        {
			        this.lockTarget.gameObject.SetActive(false);
		        }
                if (this.getFreeTarget != null)
                {
                    this.getFreeTarget.gameObject.SetActive(true);
                }
                // The availability event is counted on every refresh that shows the offer.
                PSDKRewardedVideosAvailableImpression();
            }
            else
            {
				if (this.lockTarget != null)
		        {
			        this.lockTarget.gameObject.SetActive(true);
		        }
		        if (this.getFreeTarget != null)
		        {
		        this.getFreeTarget.gameObject.SetActive(false);
		        }
            }
        }
		else
		{
            // Unlocked items clear the offer flag, so later clicks send no event.
            mShowGetFree = false;
			if (this.lockTarget != null)
		    {
			    this.lockTarget.gameObject.SetActive(false);
		    }
            if (this.getFreeTarget != null)
            {
                this.getFreeTarget.gameObject.SetActive(false);
            }
        }
	}
	protected override void Init()
	{
		base.Init();
		if (this.selectTarget == null || this.unselectTarget == null || this.lockTarget == null || this.newTarget == null || this.getFreeTarget == null)
		{
            // Includes inactive children and skips the main icon sprite. Each sprite fills at most
            // one empty slot, tested in the order select, default, lock, new, getfree, background;
            // a child named "Unselect" matches "select" first. Background is searched only when
            // one of the other five is missing.
            foreach(UISprite rSprite in gameObject.GetComponentsInChildren<UISprite>(true))
            {
				if (rSprite == target)
				{
					continue;
				}
                // Lowercasing makes the name matching case-insensitive.
                System.String rSpriteName = rSprite.name.ToLower();
                if (this.selectTarget == null && rSpriteName.Contains("select"))
                {
                    selectTarget = rSprite;
                }else
                if(this.unselectTarget == null && rSpriteName.Contains("default"))
                 {
                    unselectTarget = rSprite;
                 }else
                 if(this.lockTarget == null && rSpriteName.Contains("lock"))
                 {
					lockTarget = rSprite;
                 }else
				 if(this.newTarget == null && rSpriteName.Contains("new"))
                 {
					newTarget = rSprite;
                 }else
                 if(this.getFreeTarget == null && rSpriteName.Contains("getfree"))
                 {
                    getFreeTarget = rSprite;
                 }else
                 if(this.backgroundTarget == null && rSpriteName.Contains("background"))
                 {
					backgroundTarget = rSprite;
                 }
            }
        }
        
		// Going through the properties applies the stored flags to the overlays just found.
		this.Selected	= this.mIsSelected;
		this.Locked		= this.mIsLocked;
		this.IsNew		= this.mIsNew;
	}

	public TallenorDressIconCategoryItemData ItemData 
	{
		get
		{
			return mItemData;
		}
		set
		{
			// Releases the old item's atlas and clears its back-link before switching; reassigning
			// the same item releases and then re-acquires it.
			if (this.mItemData != null)
			{
				if (mItemData.linkedIconPackBundleData != null)
				{
					mItemData.linkedIconPackBundleData.UnuseUiAtlas(mItemData.itemInfo.iconInUiAtlas);
				}
				this.target.atlas	= null;
				this.target.spriteName = null;
				mItemData.linkedUiIconItem = null;
			}
			
			this.mItemData	= value;
			
			if (this.mItemData != null)
			{
				if (mItemData.linkedIconPackBundleData != null)
				{				
					// Without a linked icon bundle, the atlas is not set here and stays null if a
					// previous item was cleared above.
					this.target.atlas	= mItemData.linkedIconPackBundleData.UseUiAtlas(mItemData.itemInfo.iconInUiAtlas);
				}

				this.target.spriteName	= mItemData.itemInfo.icon;
				this.target.MakePixelPerfect();
				// The item keeps a link to this button until another item replaces it here.
				mItemData.linkedUiIconItem = this;
			}
		}
	}
	
	public bool Selected
	{
		get
		{
			return this.mIsSelected;
		}
		set
		{
			this.mIsSelected	= value;
			// Select and unselect overlays are always shown opposite each other.
			if (this.selectTarget != null)
			{
				this.selectTarget.gameObject.SetActive(value);
			}
			if (this.unselectTarget != null)
			{
				this.unselectTarget.gameObject.SetActive(!value);
			}
		}
	}
    // 视频组广告可以领取的曝光事件
    private void PSDKRewardedVideosAvailableImpression()
    {
        // The event value joins the current scene's name and this button's normal sprite name with
        // an underscore; a scene named "Salon" and sprite "dress_03" give "Salon_dress_03".
        // Nothing is sent if either part is empty.
        string eventValue = string.Empty;
        GameSceneId curGameId = GameMainController.SharedController.CurSceneId;
        if (GameData.SharedData.mSceneName.ContainsKey(curGameId))
        {
            eventValue = GameData.SharedData.mSceneName[curGameId];
        }
        string itemNameValue = string.Empty;
        if (!string.IsNullOrEmpty(contentData.normalSprite))
        {
            itemNameValue = contentData.normalSprite;
        }
        if (!string.IsNullOrEmpty(eventValue) && !string.IsNullOrEmpty(itemNameValue))
        {
            string eventHeadValue = eventValue + "_" + itemNameValue;
            Dictionary<string, string> tParamMaps = new Dictionary<string, string>();
            tParamMaps.Add("Video_Available_Impression", eventHeadValue);
            TallenorAdRewardController.SharedController.ActivitiesNumberCount("Rewarded_Videos", tParamMaps);
        }
    }
    // 统计视频被点击的事件。
    private void PSDKRewardedVideosVideoClicked()
    {
        // Builds the same scene-and-sprite value as the availability event, under the
        // Video_Clicked key.
        string eventValue = string.Empty;
        GameSceneId curGameId = GameMainController.SharedController.CurSceneId;
        if (GameData.SharedData.mSceneName.ContainsKey(curGameId))
        {
            eventValue = GameData.SharedData.mSceneName[curGameId];
        }
        string itemNameValue = string.Empty;
        if (!string.IsNullOrEmpty(contentData.normalSprite))
        {
            itemNameValue = contentData.normalSprite;
        }
        if (!string.IsNullOrEmpty(eventValue) && !string.IsNullOrEmpty(itemNameValue))
        {
            string eventHeadValue = eventValue + "_" + itemNameValue;
            Dictionary<string, string> tParamMaps = new Dictionary<string, string>();
            tParamMaps.Add("Video_Clicked", eventHeadValue);
            TallenorAdRewardController.SharedController.ActivitiesNumberCount("Rewarded_Videos", tParamMaps);
        }
    }
}
