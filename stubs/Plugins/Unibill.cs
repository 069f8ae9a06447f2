// Stand-in for the Unibill in-app billing plug-in (not here). Nothing is bought here: the catalogue holds only the
// items a test's own RecordPurchase call put in, every other id has no purchase count, and a purchase attempt ends
// as failed. EngineLoop.Reset clears what was recorded.
using System;
using System.Collections.Generic;

public class PurchasableItem
{
    public string Id { get; private set; }
    public string LocalId { get; private set; }

    internal PurchasableItem(string pId, string pLocalId)
    {
        Id = pId;
        LocalId = pLocalId;
    }
}

public static class Unibiller
{
    private static readonly List<PurchasableItem> sItems = new List<PurchasableItem>();
    private static readonly Dictionary<string, int> sPurchaseCounts = new Dictionary<string, int>();

    /// <summary>Raised when a purchase attempt ends; here every attempt fails.</summary>
    public static event Action<PurchasableItem> OnPurchaseFailed;

    public static PurchasableItem[] AllPurchasableItems {
        get { return sItems.ToArray(); }
    }

    public static int GetPurchaseCount(string pId)
    {
        int tCount;
        return sPurchaseCounts.TryGetValue(pId, out tCount) ? tCount : 0;
    }

    public static int GetPurchaseCount(PurchasableItem pItem)
    {
        return GetPurchaseCount(pItem.Id);
    }

    /// <summary>There is no store here: the attempt ends as failed at once.</summary>
    public static void InitiatePurchase(string pId)
    {
        if (OnPurchaseFailed != null) {
            OnPurchaseFailed(sItems.Find(tItem => tItem.Id == pId) ?? new PurchasableItem(pId, pId));
        }
    }

    /// <summary>Stand-in only, for a test's own call: records one purchase of the item (store id, the game's id).</summary>
    public static void RecordPurchase(string pId, string pLocalId)
    {
        if (sItems.Find(tItem => tItem.Id == pId) == null) {
            sItems.Add(new PurchasableItem(pId, pLocalId));
        }
        sPurchaseCounts[pId] = GetPurchaseCount(pId) + 1;
    }

    internal static void ResetState()
    {
        sItems.Clear();
        sPurchaseCounts.Clear();
    }
}
