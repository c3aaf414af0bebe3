/*
 * Wraps the HashedString-keyed wallet so that currencies can be addressed by enum values, each
 * value becoming a HashedString of its ToString() name. The names are cached in a static
 * dictionary shared by every wallet with the same TEnum, so each enum value is converted once.
 * Enumeration turns the keys back into enum values with Enum.Parse.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Newtonsoft.Json;
using Bellanor.Core.Math;

namespace Bellanor.Core.Store {
	[JsonObject(MemberSerialization.OptIn)]
	public class KoEnumWallet<TEnum> : KoWallet<HashedString>, IWallet<TEnum>, IEnumerable<KeyValuePair<TEnum, double>> where TEnum : IConvertible, IFormattable, IComparable {
		private static Dictionary<TEnum, HashedString> enumNameLookup = new Dictionary<TEnum, HashedString>(new ZeroAllocEnumComparer<TEnum>());

		public double this[TEnum enumValue] {
			get {
				return this[GetEnumName(enumValue)];
			}

			set {
				this[GetEnumName(enumValue)] = value;
			}
		}

		public bool ContainsCurrency (TEnum enumValue) {
			return ContainsCurrency(GetEnumName(enumValue));
		}

		public bool ImposeAddPositiveCurrency (TEnum enumValue, double amount) {
			return ImposeAddPositiveCurrency(GetEnumName(enumValue), amount);
		}

		public bool ImposeAddNegativeCurrency (TEnum enumValue, double amount) {
			return ImposeAddNegativeCurrency(GetEnumName(enumValue), amount);
		}
		
		IEnumerator<KeyValuePair<TEnum, double>> IEnumerable<KeyValuePair<TEnum, double>>.GetEnumerator () {
			foreach (KeyValuePair<HashedString, double> kvp in this) {
				// Enum.Parse throws for a key whose text is not a TEnum name, such as a key set
				// directly through the HashedString indexer.
				yield return new KeyValuePair<TEnum, double>((TEnum)Enum.Parse(typeof(TEnum), kvp.Key.ToString()), kvp.Value);
			}
		}

		static HashedString GetEnumName(TEnum enumValue) {
			HashedString enumName = null;
			// A missing or null entry is created and stored, and later calls return that same
			// HashedString instance.
			if (!enumNameLookup.TryGetValue(enumValue, out enumName) || enumName == null) {
				enumName = enumNameLookup[enumValue] = new HashedString(enumValue.ToString());
			}
			return enumName;
		}
	}
}
