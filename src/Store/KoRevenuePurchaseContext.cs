/*
 * Carries a product's original master ID, and the analytics origin and reason, through an in-app
 * purchase. The constructor points onInAppPurchaseIDFinalized at a handler that copies the master
 * ID from the event into productMasterID. Dispose sets that delegate to null, so it must be
 * null-checked before it is invoked. onInAppPurchaseCompleted is left for callers to set, and
 * Dispose does not clear it.
 */
using System;
using Bellanor.Core.LiveOps;

namespace Bellanor.Core.Store {
	public class KoRevenuePurchaseContext : IDisposable {
		public delegate void RevenueEventDelegate (KoRevenueEvent revenueEvent);
		public delegate void RevenueEventWithResultDelegate (KoRevenueEvent revenueEvent, KoPurchaseResult purchaseResult);

		public readonly string unmodifiedProductMasterID;
		public string productMasterID { get; internal set; }
		public readonly string analyticsOrigin;
		public readonly string analyticsReason;
		public RevenueEventDelegate onInAppPurchaseIDFinalized;
		public RevenueEventWithResultDelegate onInAppPurchaseCompleted;

		public KoRevenuePurchaseContext (string unmodifiedProductMasterID, string analyticsOrigin = "Unknown", string analyticsReason = "Unknown") {
			this.unmodifiedProductMasterID = unmodifiedProductMasterID;
			this.analyticsOrigin = analyticsOrigin;
			this.analyticsReason = analyticsReason;

			this.onInAppPurchaseIDFinalized = OnInAppPurchaseIDFinalized;
		}

		public void Dispose () {
			this.onInAppPurchaseIDFinalized = null;
		}

		private void OnInAppPurchaseIDFinalized (KoRevenueEvent revenueEvent) {
			this.productMasterID = revenueEvent.productMasterID;
		}
	}
}
