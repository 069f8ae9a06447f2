namespace TallenorCommon.GlobalCommon {

    /// <summary>
    /// One thing a store product gives; games say what obtaining it does.
    /// </summary>
    public abstract class TallenorStoreProductItemContentBaseData {

        public abstract bool IsObtained();

        public abstract void Obtain(bool pIsPurchasedNew);
    }
}
