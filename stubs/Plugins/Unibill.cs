// Stand-in for the Unibill in-app billing plug-in (not here). Nothing is bought here: the catalogue holds only the
// items a test's own RecordPurchase call put in, every other id has no purchase count, and a purchase attempt ends
// as failed unless the store already has that item on record. EngineLoop.Reset clears what was recorded.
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

    /// <summary>Raised when a purchase attempt fails; here every attempt on an item with no purchase on record.</summary>
    public static event Action<PurchasableItem> OnPurchaseFailed;

    /// <summary>Raised when a purchase attempt completes: only for an item the store has a purchase on record for.</summary>
    public static event Action<PurchasableItem> OnPurchaseComplete;

    /// <summary>Raised when restoring ends; the purchase counts then hold what the store has on record.</summary>
    public static event Action<bool> OnTransactionsRestored;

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

    /// <summary>There is no store to pay here: the attempt fails at once, unless the item already has a purchase on
    /// record, which the store completes as owned.</summary>
    public static void InitiatePurchase(string pId)
    {
        PurchasableItem tItem = sItems.Find(tEntry => tEntry.Id == pId) ?? new PurchasableItem(pId, pId);
        Action<PurchasableItem> tHandler = GetPurchaseCount(pId) > 0 ? OnPurchaseComplete : OnPurchaseFailed;
        if (tHandler != null) {
            tHandler(tItem);
        }
    }

    /// <summary>Restoring asks the store for what it has on record, which is what was recorded here.</summary>
    public static void RestoreTransactions()
    {
        if (OnTransactionsRestored != null) {
            OnTransactionsRestored(true);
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
