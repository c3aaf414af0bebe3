/*
 * Names a discount group and lists its currency codes.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace Bellanor.Core.Store {
	public class KoIAPDiscountGroup {
		public string id;
		public List<HashedString> currencyCodes;

		/// <summary>
		/// Marked as an error so that code cannot call it, and it leaves currencyCodes null.
		/// </summary>
		[System.Obsolete("For use by Json.NET and Activator only", true)]
		public KoIAPDiscountGroup () {
			
		}

		public KoIAPDiscountGroup (string id) {
			this.id = id;
			this.currencyCodes = new List<HashedString>();
		}
	}
}
