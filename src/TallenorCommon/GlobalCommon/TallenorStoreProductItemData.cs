using UnityEngine;
using System.Security.Cryptography;
using System.Text;

namespace TallenorCommon.GlobalCommon {

    /// <summary>
    /// A store product: its bundle id, title key, preview texture and contents (its button data is
    /// not kept). A
    /// purchase is recorded in PlayerPrefs under the product's key, made of the prefix the game
    /// passes and the bundle id, with a check word made from both, and gives the contents. Price and
    /// CurrencySymbol are set from the store's product information.
    /// </summary>
    public class TallenorStoreProductItemData {
        private string mPrefix;
        private string mBundleId;
        private string mTitle;
        private string mUIPreviewTexture;
        private TallenorStoreProductItemContentBaseData[] mContents;
        private bool mIsPurchased;

        public TallenorStoreProductItemData(string pPrefix, string pBundleId, string pTitle, TallenorUIWidgetData pUIData, string pUIPreviewTexture, TallenorStoreProductItemContentBaseData[] pContents) {
            mPrefix = pPrefix;
            mBundleId = pBundleId;
            mTitle = pTitle;
            mUIPreviewTexture = pUIPreviewTexture;
            mContents = pContents;
            Price = string.Empty;
            CurrencySymbol = string.Empty;
        }

        public string BundleId {
            get {
                return mBundleId;
            }
        }

        public string Title {
            get {
                return mTitle;
            }
        }

        public string UIPreviewTexture {
            get {
                return mUIPreviewTexture;
            }
        }

        public string Price { get; set; }

        public string CurrencySymbol { get; set; }

        /// <summary>
        /// True when every content is obtained, by this purchase or otherwise.
        /// </summary>
        public bool IsContentsObtained {
            get {
                if (mContents != null) {
                    foreach (TallenorStoreProductItemContentBaseData tContent in mContents) {
                        if (!tContent.IsObtained()) {
                            return false;
                        }
                    }
                }
                return true;
            }
        }

        public bool IsPurchased() {
            return mIsPurchased;
        }

        /// <summary>
        /// Records the purchase and gives every content; isNew tells the contents it was just bought.
        /// </summary>
        public void Purchase(bool isNew = true) {
            mIsPurchased = true;
            PlayerPrefs.SetString(RecordKey, RecordCheckWord);

            if (mContents != null) {
                foreach (TallenorStoreProductItemContentBaseData tContent in mContents) {
                    tContent.Obtain(isNew);
                }
            }
        }

        /// <summary>
        /// Reads the purchase record; a record that passes its check gives the contents again.
        /// </summary>
        public void LoadPurchaseStatus() {
            mIsPurchased = (PlayerPrefs.GetString(RecordKey, string.Empty) == RecordCheckWord);

            if (mIsPurchased && mContents != null) {
                foreach (TallenorStoreProductItemContentBaseData tContent in mContents) {
                    tContent.Obtain(false);
                }
            }
        }

        private string RecordKey {
            get {
                return mPrefix + "_product_" + mBundleId;
            }
        }

        private string RecordCheckWord {
            get {
                using (SHA1 tSha = SHA1.Create()) {
                    byte[] tHash = tSha.ComputeHash(Encoding.UTF8.GetBytes(mPrefix + "|" + mBundleId + "|purchased"));
                    return System.BitConverter.ToString(tHash).Replace("-", string.Empty);
                }
            }
        }
    }
}
