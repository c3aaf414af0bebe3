/*
 * In-app purchase store contract: it starts and restores purchases, reports completion through
 * settable callback properties, and translates product IDs between master IDs and store IDs.
 * Purchases can be started by master ID or by a KoRevenuePurchaseContext.
 */
namespace Bellanor.Core.Store
{
    public delegate void IAPPurchaseCompletedCallback(string productMasterID, KoPurchaseResult result);
    public delegate void IAPPurchasesRestoredCallback(bool successful);

    public interface IIAPStore
    {
        IAPPurchaseCompletedCallback onProductPurchaseCompleted
        {
            get;
            set;
        }

        IAPPurchasesRestoredCallback onPurchasesRestored
        {
            get;
            set;
        }

        bool isInitialized
        {
            get;
        }

        void RestorePurchases(IAPPurchasesRestoredCallback callback);

        void StartPurchase(KoRevenuePurchaseContext revenuePurchaseContext);

        void StartPurchase(string                    productMasterID);
        /// <summary>
        /// Marked with the SDK deprecation attribute, unlike the two overloads above.
        /// </summary>
        [ObsoleteInSdkVersion("3.0.0")]
        void StartPurchase(string                    productMasterID, IAPPurchaseCompletedCallback callback);
        int  AcknowledgePurchases();

        string MasterIDToStoreID(string productMasterID);
        string StoreIDToMasterID(string productStoreID);

        string AnyStoreIDToMasterID(string productStoreID);
        string GetProductCost(string productMasterID);

        /// <summary>
        /// Converts between a translated master ID and its unmodified form, in opposite directions.
        /// </summary>
        string GetUnmodifiedMasterID(string translatedMasterID);
        string GetModifiedMasterProductID(string    productMasterID);

        KoIAPDefinition GetIAPDefinition(string masterID);
    }
}
