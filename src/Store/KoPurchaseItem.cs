/*
 * Describes a purchasable item: its ID, tags, cost, rewards and purchase settings. Two items with
 * the same ID can be merged into a new item. A copy constructor makes another item that shares the
 * source's Rewards and Tags lists.
 */
using System.Collections.Generic;
using System;

namespace Bellanor.Core.Store {
	public class KoPurchaseItem : IMergable<KoPurchaseItem> {
		public virtual string ID { get; set; }
		public virtual List<string> Tags { get; set; }

		public KoPurchaseRewardBehaviour RewardBehaviour { get; set; }
		public double Scope { get; set; }
		public virtual string PurchaseType { get; set; }
		public virtual string AnalyticsContext { get; set; }
		public virtual List<KoReward> Rewards { get; set; }
		public virtual Cost UnmodifiedCost { get; set; }
		
		public bool IsMergableWith(KoPurchaseItem rhs) {
			// Only the IDs are compared, so two items whose IDs are both null count as mergable.
			return rhs != null && rhs.ID == ID;
		}

		/// <summary>
		/// Returns null for null rhs or a mismatched ID. For each field rhs wins when set
		/// (non-empty, not Regular, nonzero, not free, non-empty list), else this value is kept; Tags are
		/// the union with this item's tags first.
		/// </summary>
		public KoPurchaseItem MergeWith (KoPurchaseItem rhs) {
			KoPurchaseItem result = null;
			if (rhs != null) {
				if (rhs.ID == this.ID) {
					// The constructor gives result an empty Tags list and a fresh Cost and
					// Rewards, which the lines below overwrite or fill.
					result = new KoPurchaseItem();
					result.ID = string.IsNullOrEmpty(rhs.ID) ? this.ID : rhs.ID;
					result.PurchaseType = string.IsNullOrEmpty(rhs.PurchaseType) ? this.PurchaseType : rhs.PurchaseType;
					result.AnalyticsContext = string.IsNullOrEmpty(rhs.AnalyticsContext) ? this.AnalyticsContext : rhs.AnalyticsContext;
					result.RewardBehaviour = rhs.RewardBehaviour != KoPurchaseRewardBehaviour.Regular ? rhs.RewardBehaviour : this.RewardBehaviour;
					// Zero counts as unset, so rhs cannot lower a nonzero Scope to zero:
					// this.Scope 5 and rhs.Scope 0 give 5.
					result.Scope = rhs.Scope != 0 ? rhs.Scope : this.Scope;
					result.UnmodifiedCost = rhs.UnmodifiedCost != null && !rhs.UnmodifiedCost.IsFree() ? rhs.UnmodifiedCost : this.UnmodifiedCost;
					result.Rewards = rhs.Rewards != null && rhs.Rewards.Count > 0 ? rhs.Rewards : this.Rewards;
					// Duplicates already in this item's tags are kept, and only the rhs tags are
					// checked against what has been added.
					result.Tags.AddRange(Tags);
					rhs.Tags.ForEach(tag => {
						if (!result.Tags.Contains(tag)) {
							result.Tags.Add(tag);
						}
					});
				} else {
					KoLogger.LogError(string.Format("Unable to merge purchase items because the ID \"{0}\" does not match \"{1}\"", rhs.ID, this.ID));
				}
			}
			return result;
		}

		public virtual string FirstItem {
			get {
				return Rewards.Count > 0 ? Rewards[0].Item : null;
			}
		}

		public virtual int FirstQuantity {
			get {
				// The first reward's Quantity cast to int, or 0 when there are no rewards.
				return Rewards.Count > 0 ? (int)Rewards[0].Quantity : 0;
			}
		}

		public KoPurchaseItem () {
			this.UnmodifiedCost = new Cost();
			this.Rewards = new List<KoReward>();
			this.RewardBehaviour = KoPurchaseRewardBehaviour.Regular;
			this.Tags = new List<string>();
		}
		
		public KoPurchaseItem (KoPurchaseItem other) : this() {
			this.ID = other.ID;
			this.PurchaseType = other.PurchaseType;
			this.AnalyticsContext = other.AnalyticsContext;
			// Rewards and Tags are assigned, not copied, so adding to either list on the copy also
			// changes the source item.
			this.Rewards = other.Rewards;
			this.UnmodifiedCost = other.UnmodifiedCost;
			this.RewardBehaviour = other.RewardBehaviour;
			this.Scope = other.Scope;
			this.Tags = other.Tags;
		}
	}
}
