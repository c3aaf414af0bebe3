/*
 * Record of one revenue event carrying product IDs, receipt data, localized store metadata and
 * prices as decimal.
 */
using System;

namespace Bellanor.Core.Store
{
    public struct KoRevenueEvent
    {
        public string    productMasterID;
        public string    unmodifiedProductMasterID;
        public string    productStoreID;
        public string    rawReceiptSource;
        public string    transactionID;
        public string    discountGroupID;          
        public Kind kind;
        /// <summary>
        /// Nullable, so a missing purchase date stays null rather than becoming DateTime.MinValue.
        /// </summary>
        public Nullable<DateTime> purchaseDate;
        public decimal   referencePrice;
        public decimal   metaLocalizedPrice;
        public string    metaLocalizedPriceString;
        public string    metaLocalizedTitle;
        public string    metaLocalizedDescription;
        public string    metaISOCurrencyCode;
        public string    receiptPayload;
        public string    androidReceiptJson;
        public string    androidReceiptSignature;

        /// <summary>
        /// Unknown is zero, so a default-built event is neither purchase nor restore.
        /// </summary>
        public enum Kind
        {
            Unknown,
            Purchase,
            Restore,
        }
    }
}
