/*
 * Bundles the inputs of one purchase request: the item, a cost scalar, origin and reason strings,
 * and the shop item the request came from.
 */
using Bellanor.Core.LiveOps;

namespace Bellanor.Core.Store {
	public struct KoPurchaseInit {
		public double costScalar;
		public KoPurchaseItem purchaseItem;
		public IShopItem shopItem;
		public string purchaseOrigin;
		public string purchaseReason;

		public KoPurchaseInit (KoPurchaseItem purchaseItem, double costScalar, string purchaseOrigin, string purchaseReason, IShopItem shopItem) {
			this.costScalar = costScalar;
			this.purchaseItem = purchaseItem;
			this.purchaseOrigin = purchaseOrigin;
			this.purchaseReason = purchaseReason;
			this.shopItem = shopItem;
		}
	}
}
