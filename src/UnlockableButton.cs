using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Shows one of two overlay sprites on a button. Group B users with no store purchase see it
/// locked, with either a lock icon or a "get free" icon depending on whether a rewarded ad is
/// available. Other users start unlocked with both sprites hidden. It also logs rewarded-video
/// impression and click events keyed by scene and itemId.
/// </summary>
public class UnlockableButton : MonoBehaviour
{
    public UISprite lockTarget = null;
    public UISprite getFreeTarget = null;
    public string itemId = null;
    /// <summary>
    /// When true, Start returns early for group B non-purchasers. It then skips the network and ad
    /// check and never calls UpdateLockFlag, so the sprites keep their current active state until
    /// Locked or UpdateLockFlag is used.
    /// </summary>
    public bool SkipStart = false;

    private bool mIsLocked = false;
    private bool mShowGetFree = false;

    private GameUnlockItemController unlockController = null;
    public GameObject unlockEffectPrefab;

    public bool Locked
    {
        get { return this.mIsLocked; }
        set
        {
            // The setter always refreshes the sprites, so assigning the same value again still
            // re-checks ad readiness and can log another impression.
            this.mIsLocked = value;
            UpdateLockFlag();
        }
    }
    
    public bool IsGetFreeShowed
    {
        get { return mShowGetFree; }
        // Setting this does not touch the sprites; call UpdateLockFlag or assign Locked afterwards
        // for it to take effect.
        set { mShowGetFree = value; }
    }

    void Awake()
    {
        // For group B, Awake only sets flags and the controller, and Start applies them to the
        // sprites. For other groups the sprites are hidden here directly.
        if(GameData.SharedData.Group == UserGroup.B)
        {
            if(GameData.SharedData.HasAnyStorePurchase())
            {
                this.mIsLocked = false;
                mShowGetFree = false;
            }
            else
            {
                // An existing controller on the object is reused as is; only a newly added one
                // receives unlockEffectPrefab.
                this.unlockController = this.GetComponent<GameUnlockItemController>();
                if (this.unlockController == null)
                {
                    this.unlockController = this.gameObject.AddComponent<GameUnlockItemController>();
                    this.unlockController.unlockEffectObjectPrefab = this.unlockEffectPrefab;
                }
                this.mIsLocked = true;
                // Get-free starts as true and is narrowed in Start once network and ad readiness
                // are known.
                this.mShowGetFree = true;
            }
        }
        else
        {
            this.mIsLocked = false;

            if(this.lockTarget != null)
            {
                this.lockTarget.gameObject.SetActive(false);
            }

            if(this.getFreeTarget != null)
            {
                this.getFreeTarget.gameObject.SetActive(false);
            }
        }
    }

    void Start()
    {

        if(GameData.SharedData.Group == UserGroup.B)
        {
            if(GameData.SharedData.HasAnyStorePurchase())
            {
                this.mIsLocked = false;
                UpdateLockFlag();
            }
            else
            {
                if (this.SkipStart) {
                    return;
                }

                // Get-free needs both conditions. For example, with no network and an ad ready,
                // mShowGetFree is false and the lock icon shows.
                bool bIsNetOK = Application.internetReachability != NetworkReachability.NotReachable;
                bool bRVReady =  TallenorAdRewardController.SharedController.IsAdReady();

                this.mIsLocked = true;
                mShowGetFree = (bIsNetOK && bRVReady);
                this.UpdateLockFlag();
            }
        }
    }

    public GameUnlockItemController GetController()
    {
        return this.unlockController;
    }

    public void UpdateLockFlag()
    {
        if (this.mIsLocked)
        {
            // For group B, mShowGetFree is kept as set by Awake, Start or IsGetFreeShowed. For
            // other groups it is recomputed from ad readiness alone on each call, without a
            // network check.
            if(GameData.SharedData.Group != UserGroup.B)
            {
                mShowGetFree = TallenorAdRewardController.SharedController.IsAdReady();
            }

            if(mShowGetFree)
            {
                if(this.lockTarget != null)
                {
                    this.lockTarget.gameObject.SetActive(false);
                }

                if(this.getFreeTarget != null)
                {
                    this.getFreeTarget.gameObject.SetActive(true);
                }
                
                // An impression is logged on every call that ends with get-free shown, not just
                // the first.
                PSDKRewardedVideosAvailableImpression();
            }
            else
            {
                if(this.lockTarget != null)
                {
                    this.lockTarget.gameObject.SetActive(true);
                }

                if(this.getFreeTarget != null)
                {
                    this.getFreeTarget.gameObject.SetActive(false);
                }
            }
        }
        else
        {
            // This is cleared so that IsGetFreeShowed reads false whenever the button is unlocked.
            mShowGetFree = false;
            
            if(this.lockTarget != null)
            {
                this.lockTarget.gameObject.SetActive(false);
            }

            if(this.getFreeTarget != null)
            {
                this.getFreeTarget.gameObject.SetActive(false);
            }
        }
    }

    public void ShowRV()
    {
        // This only sends the click event; nothing in this method starts a video.
        PSDKRewardedVideosVideoClicked();
    }

    private void PSDKRewardedVideosAvailableImpression()
    {
        // The event is sent only when the current scene id maps to a non-empty name and itemId is
        // non-empty. For example, scene "Menu" with item "hat" sends "Menu_hat" under
        // Video_Available_Impression.
        string strSceneName = string.Empty;
        
        GameSceneId curSceneId = GameMainController.SharedController.CurSceneId;
        if(GameData.SharedData.mSceneName.ContainsKey(curSceneId))
        {
            strSceneName = GameData.SharedData.mSceneName[curSceneId];
        }

        string strItemName = string.Empty;
        
        if(!string.IsNullOrEmpty(itemId))
        {
            strItemName = itemId;
        }
        
        if(!string.IsNullOrEmpty(strSceneName) && !string.IsNullOrEmpty(strItemName))
        {
            string strValue = strSceneName + "_" + strItemName;
            Dictionary<string, string> eventParams = new Dictionary<string, string>();
            eventParams.Add("Video_Available_Impression", strValue);
            TallenorAdRewardController.SharedController.ActivitiesNumberCount("Rewarded_Videos", eventParams);
        }
    }
    
    /// <summary>
    /// This follows the same lookup and non-empty checks as the impression event, but uses the key
    /// Video_Clicked.
    /// </summary>
    private void PSDKRewardedVideosVideoClicked()
    {
        string strSceneName = string.Empty;
        
        GameSceneId curSceneId = GameMainController.SharedController.CurSceneId;
        if(GameData.SharedData.mSceneName.ContainsKey(curSceneId))
        {
            strSceneName = GameData.SharedData.mSceneName[curSceneId];
        }

        string strItemName = string.Empty;
        
        if(!string.IsNullOrEmpty(itemId))
        {
            strItemName = itemId;
        }
        
        if(!string.IsNullOrEmpty(strSceneName) && !string.IsNullOrEmpty(strItemName))
        {
            string strValue = strSceneName + "_" + strItemName;
            Dictionary<string, string> eventParams = new Dictionary<string, string>();
            eventParams.Add("Video_Clicked", strValue);
            TallenorAdRewardController.SharedController.ActivitiesNumberCount("Rewarded_Videos", eventParams);
        }
    }
}
