/*
 * Decides which dress icon buttons are locked behind a rewarded ad and whether each one shows the
 * get-free prompt. Both public methods use CalculateLock with the same row rule.
 * SetItemAvailability sets one button. UpdateItemsAvailability walks every button under a grid and
 * plays an unlock effect on any button that turns from locked to unlocked. Network state and ad
 * readiness are read again for each button.
 */
using System;
using System.Collections.Generic;
using TallenorCommon.GlobalCommon;
using UnityEngine;


public class GPHelper
{
    public static bool CalculateLock(int itemCount, bool alreadyUnlocked, int index, int row)
    {
        // An item locks only while fewer than two items are unlocked and this item isn't one of
        // them; among those, an odd index plus row locks. With zigzag, row is i / 2, so i = 0 to 3
        // gives sums 0, 1, 3 and 4: unlocked, locked, locked, unlocked.
        return (itemCount < 2 && !alreadyUnlocked && ((index + row) % 2 == 1));
    }

    public static void SetItemAvailability(GameUIDressIconSpriteButton item, int i, List<string> unlockedItems, bool zigzag = false)
    {
        int row = zigzag ? i / 2 : 0;

        bool isOffline = Application.internetReachability == NetworkReachability.NotReachable;
        bool isReady = TallenorAdRewardController.SharedController.IsAdReady();

        bool lockItem = CalculateLock(
            unlockedItems.Count,
            unlockedItems.Contains(item.ItemData.itemInfo.name),
            i, row);

        item.Locked = lockItem;
        item.IsGetFreeShowed = (!isOffline && isReady && lockItem);
    }

    public static void UpdateItemsAvailability(UIGrid grid, List<string> unlockedItems, GameObject unlockEffectPrefab, bool zigzag = false)
    {
        if (grid == null)
            return;

        GameUIDressIconSpriteButton[] items = grid.GetComponentsInChildren<GameUIDressIconSpriteButton>();

        for (int i = 0; i < items.Length; i++)
        {
			bool oldLocked = items[i].Locked;
			
            int row = zigzag ? i / 2 : 0;

            bool isOffline = Application.internetReachability == NetworkReachability.NotReachable;
            bool isReady = TallenorAdRewardController.SharedController.IsAdReady();

            bool locked = CalculateLock(
                unlockedItems.Count,
                unlockedItems.Contains(items[i].ItemData.itemInfo.name),
                i, row);

            items[i].Locked = locked;
            items[i].IsGetFreeShowed = (!isOffline && isReady && locked);
			
			// The effect plays only on a change from locked to unlocked, and the prefab is
			// assigned only to a controller added here.
			if(oldLocked && !items[i].Locked)
			{
                GameUnlockItemController unlockController = items[i].GetComponent<GameUnlockItemController>();
                if (unlockController == null)
                {
                    unlockController = items[i].gameObject.AddComponent<GameUnlockItemController>();
					unlockController.unlockEffectObjectPrefab = unlockEffectPrefab;
				}
				unlockController.ShowRewardAdsUnlockItem(null);
			}
        }
    }
}
