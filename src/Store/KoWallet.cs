/*
 * Keeps currency amounts per key, storing each double XORed with a random per-wallet long rather
 * than as plain bits. The indexer encodes on write and decodes on read, and enumeration and the
 * impose methods go through it. When dispatchesEvents is set, each write raises CURRENCY_UPDATED
 * with the change in value.
 */
using System.Collections;
using System.Collections.Generic;
using Newtonsoft.Json;
using Bellanor.Core.Math;

namespace Bellanor.Core.Store {
	[JsonObject(MemberSerialization.OptIn)]
	public class KoWallet<TLookup> : IWallet<TLookup>, IEnumerable<KeyValuePair<TLookup, double>> {
		public const string CURRENCY_CHANGE_IMPOSE_FAILED = "currencyChangeImposeFailed";
		public const string CURRENCY_UPDATED = "currencyUpdated";

		[JsonProperty]
		private long __v3j;

		[JsonProperty]
		private Dictionary<TLookup, DataUnion64> __currencies;

		[JsonProperty]
		public bool dispatchesEvents;
		
		private bool __canSendEvents;

		public KoWallet () {
			this.__currencies = new Dictionary<TLookup, DataUnion64>();
			this.__v3j = KoRandomizer.NextLong();
			this.__canSendEvents = true;
		}

		/// <summary>
		/// Events are held off while copying. The copy gets its own key from this(), so the amounts
		/// are re-encoded, not copied bit for bit.
		/// </summary>
		public KoWallet (KoWallet<TLookup> otherWallet) : this() {
			this.__canSendEvents = false;
			this.dispatchesEvents = otherWallet.dispatchesEvents;
			foreach (KeyValuePair<TLookup, double> kvp in otherWallet) {
				this[kvp.Key] = kvp.Value;
			}
			this.__canSendEvents = true;
		}
		
		IEnumerator IEnumerable.GetEnumerator () {
			foreach (KeyValuePair<TLookup, DataUnion64> kvp in this.__currencies) {
				yield return new KeyValuePair<TLookup, double>(kvp.Key, this[kvp.Key]);
			}
		}
		
		public IEnumerator<KeyValuePair<TLookup, double>> GetEnumerator () {
			foreach (KeyValuePair<TLookup, DataUnion64> kvp in this.__currencies) {
				yield return new KeyValuePair<TLookup, double>(kvp.Key, this[kvp.Key]);
			}
		}

		[JsonIgnore]
		public double this[TLookup key] {
			get {
				double result = 0;
				DataUnion64 data;
				if (this.__currencies.TryGetValue(key, out data)) {
					// Undoes the setter's XOR on a copy of the stored struct. A key that is absent
					// reads as 0 and is not added.
					data.sint64 ^= this.__v3j;
					result = data.float64;
				}
				return result;
			}

			set {
				double oldValue = this[key];

				DataUnion64 data;
				data = default(DataUnion64);
				data.float64 = value;
				data.sint64 ^= this.__v3j;
				this.__currencies[key] = data;

				if (this.__canSendEvents && this.dispatchesEvents) {
						// Sends the difference, so going from 10 to 15 reports 5.
						KoEvents.DispatchEvent(CURRENCY_UPDATED, this, key, this[key] - oldValue);
				}
			}
		}
		
		public bool ContainsCurrency (TLookup key) {
			// True for any key that has been written, even when its value is 0. Reading a key that
			// was never written also gives 0, so only this method tells the two apart.
			return this.__currencies.ContainsKey(key);
		}

		public bool ImposeAddPositiveCurrency (TLookup key, double amount) {
			bool result = false;
			// Zero passes both impose methods, while NaN fails both comparisons and is rejected.
			if (amount >= 0) {
				this[key] = this[key] + amount;
				result = true;
			} else {
				// Sent whether or not dispatchesEvents is set.
				KoEvents.DispatchEvent(CURRENCY_CHANGE_IMPOSE_FAILED, amount, "Can not add negative currency during impose event");
			}
			return result;
		}

		public bool ImposeAddNegativeCurrency (TLookup key, double amount) {
			bool result = false;
			if (amount <= 0) {
				this[key] = this[key] + amount;
				result = true;
			} else {
				KoEvents.DispatchEvent(CURRENCY_CHANGE_IMPOSE_FAILED, amount, "Can not add positive currency during impose event");
			}
			return result;
		}
	}
}
