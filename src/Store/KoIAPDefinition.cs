/*
 * Describes one in-app product by a master ID and a list of per-store IDs, each tagged with a
 * store name and a discount group. Lookups filter that list by store, and use
 * KoStoreUtility.currentStoreName when no store is passed.
 */
using System.Collections.Generic;
using Newtonsoft.Json;
using System.Collections;

namespace Bellanor.Core.Store {
	public class KoIAPDefinition {
		public enum ProductType {
			Consumable,
			NonConsumable,
			Subscription
		}

		public struct IAPStoreID {
			public string storeName;
			public string iapID;
			public string discountGroupID;
		}

		public string masterID;
		public ProductType productType;
		public List<IAPStoreID> storeSpecificIDs = new List<IAPStoreID>();

		public IAPStoreID GetStoreID (string discountGroup, string storeName = null) {
			// With no match this default is returned, and its three strings are null. The first
			// matching entry wins.
			IAPStoreID result = new IAPStoreID();
			for (int i = 0; i < this.storeSpecificIDs.Count; ++i) {
				IAPStoreID storeInfo = this.storeSpecificIDs[i];
				if ((storeInfo.storeName == (storeName ?? KoStoreUtility.currentStoreName)) && (storeInfo.discountGroupID == discountGroup)) {
					result = storeInfo;
					break;
				}
			}
			return result;
		}

		public IEnumerable<IAPStoreID> GetStoreIDs (string storeName = null) {
			// Evaluated lazily, so the fallback store name is read during enumeration, not when
			// the method is called.
			for (int i = 0; i < this.storeSpecificIDs.Count; ++i) {
				IAPStoreID storeInfo = this.storeSpecificIDs[i];
				if (storeInfo.storeName == (storeName ?? KoStoreUtility.currentStoreName)) {
					yield return storeInfo;
				}
			}
		}

		public string GetDiscountGroupForStoreSpecificID (string storeSpecificID, string storeName = null) {
			// Stays null when no entry for that store has the given iapID.
			string result = null;
			for (int i = 0; i < this.storeSpecificIDs.Count; ++i) {
				IAPStoreID storeInfo = this.storeSpecificIDs[i];
				if ((storeInfo.storeName == (storeName ?? KoStoreUtility.currentStoreName)) && (storeInfo.iapID == storeSpecificID)) {
					result = storeInfo.discountGroupID;
					break;
				}
			}
			return result;
		}
	}
}
