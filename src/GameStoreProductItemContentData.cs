/*
 * Store product contents for dress model packs, releasing the invitation limit, scene access and
 * ad removal. Each content reads IsObtained from shared game or asset state, and Obtain changes
 * that state. The pack and scene contents count as obtained when they were built with a null
 * array.
 */
using TallenorCommon.DressOrganization;
using TallenorCommon.GlobalCommon;
using UnityEngine;

public class GameStoreProductItemContentDressModelPackData : TallenorStoreProductItemContentBaseData
{
	private string[] mModelPacks;
	
	public GameStoreProductItemContentDressModelPackData(params string[] pModelPacks)
	{
		mModelPacks = pModelPacks;
	}
	
	/// <summary>
	/// Returns true only when no listed pack is locked. An empty list, as from a call with no
	/// arguments, also returns true.
	/// </summary>
	public override bool IsObtained ()
	{
		if(mModelPacks != null)
		{
			TallenorDressAssetManager tallenorDressAssetManager = TallenorDressAssetManager.SharedManager;
            foreach(string curModelPack in mModelPacks)
            {
                if(tallenorDressAssetManager.DressModelPackIsLocked(curModelPack))
                {
                    return false;
                }
            }
		}
		return true;
	}
	
	public override void Obtain (bool pIsPurchasedNew)
	{
		// The whole pack array and the purchase flag go to the asset manager in a single call.
		TallenorDressAssetManager.SharedManager.UnlockDressModelPack(mModelPacks, pIsPurchasedNew);
	}
}

public class GameStoreProductItemContentInvitationLimitationData : TallenorStoreProductItemContentBaseData
{
	public GameStoreProductItemContentInvitationLimitationData()
	{
	}
	
	public override bool IsObtained ()
    {
		return GameData.SharedData.InvitationTimesLimitationIsReleased;
    }

	public override void Obtain (bool pIsPurchasedNew)
	{
		GameData.SharedData.InvitationReleaseRemainingTimesLimitation();
	}
}

public class GameStoreProductItemContentSceneLimitationData : TallenorStoreProductItemContentBaseData
{
	private GameSceneId[] mSceneIds;
	
	public GameStoreProductItemContentSceneLimitationData(params GameSceneId[] sceneIds)
	{
		mSceneIds = sceneIds;
	}
	
	/// <summary>
	/// Every listed scene must allow entry; a single blocked scene returns false.
	/// </summary>
	public override bool IsObtained ()
	{
		if(mSceneIds != null)
		{
			foreach(GameSceneId curSceneId in mSceneIds)
			{
				if(!GameData.SharedData.IsSceneReleasedAllowEnter(curSceneId))
				{
					return false;
				}
			}
		}
		return true;
	}
	
	public override void Obtain (bool pIsPurchasedNew)
	{
		// All ids are passed in one call with the flag set to true.
		GameData.SharedData.ReleaseSceneAllowEnter(mSceneIds, true);
	}
}

public class GameStoreProductItemContentRemoveAdsData : TallenorStoreProductItemContentBaseData
{
	public GameStoreProductItemContentRemoveAdsData()
	{
	}
	
	public override bool IsObtained ()
    {
		return GameData.SharedData.AdsIsRemoved;
    }

	public override void Obtain (bool pIsPurchasedNew)
	{
		GameData.SharedData.RemoveAds();
	}
}
