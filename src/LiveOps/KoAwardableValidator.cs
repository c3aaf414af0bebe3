/*
 * Holds a table of value rules, keyed by category and then by item, and checks rewards against it.
 * The editor methods build the table. Adding an item creates its category, and adding a dropdown
 * value creates its item as Dropdown. None of them replace an entry that already exists. IsValid
 * first requires the reward's category and item to be in the table, then checks the reward's Value
 * by the rule for that item. The table is the only state Json.NET writes.
 */
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;

namespace Bellanor.Core.LiveOps {
	public sealed class KoAwardableValidator {
		public enum ValidationType {
			Int,
			Double,
			String,
			Dropdown
		}

		private class ItemOptions {
			public Dictionary<string,ValueOptions> valueOptions = new Dictionary<string, ValueOptions>();
		}

		private class ValueOptions {
			public ValidationType valueType = ValidationType.String;
			public List<string> dropdownValues = new List<string>();
		}

		/// <summary>
		/// Maps each category name to its items, and each item name to its value rule.
		/// </summary>
		[JsonProperty]
		private Dictionary<string,ItemOptions> categoryOptions = new Dictionary<string, ItemOptions>();

		public ValidationType GetValueType (string category, string item) {
			// String is the fallback, and IsValid treats String as valid for any value. A missing
			// category or item also logs an error.
			ValidationType result = ValidationType.String;
			ItemOptions itemOptions = null;
			ValueOptions valueOptions = null;
			if (this.categoryOptions.TryGetValue(category, out itemOptions) && itemOptions.valueOptions.TryGetValue(item, out valueOptions)) {
				result = valueOptions.valueType;
			} else {
				KoLogger.LogError(string.Format("Could not find value type for (category: `{0}`, item: `{1}`)", category, item));
			}
			return result;
		}

		public IList<string> GetCategories () {
			// A read-only snapshot of the keys at call time, so categories added later are not in
			// it.
			return new List<string>(this.categoryOptions.Keys).AsReadOnly();
		}

		public IList<string> GetItems (string category) {
			// An unknown category gives null, not an empty list.
			IList<string> result = null;
			ItemOptions itemOptions = null;
			if (this.categoryOptions.TryGetValue(category, out itemOptions)) {
				result = new List<string>(itemOptions.valueOptions.Keys).AsReadOnly();
			}
			return result;
		}

		public IList<string> GetValues (string category, string item) {
			IList<string> result = null;
			ItemOptions itemOptions = null;
			ValueOptions valueOptions = null;
			if (this.categoryOptions.TryGetValue(category, out itemOptions) && itemOptions.valueOptions.TryGetValue(item, out valueOptions)) {
				// A read-only view over the live list, so values added later through
				// AddValueOption show up in it.
				result = valueOptions.dropdownValues.AsReadOnly();
			}
			return result;
		}

		public bool IsValid (KoReward awardable) {
			bool result = false;

			IList<string> categories = this.GetCategories();
			IList<string> items = this.GetItems(awardable.Category);

			// The category check short-circuits before items is used, and that matters because
			// GetItems returns null for an unknown category.
			if (categories.Contains(awardable.Category) && items.Contains(awardable.Item)) {
				ValidationType valueType = this.GetValueType(awardable.Category, awardable.Item);
				switch (valueType) {
					case ValidationType.String: {
						result = true;
						break;
					}
					
					case ValidationType.Int: {
						int value = 0;
						result = int.TryParse(awardable.Value, out value);
						break;
					}

					case ValidationType.Double: {
						double value = 0;
						// A string that parses to NaN is rejected, and "abc" fails to parse at
						// all.
						result = double.TryParse(awardable.Value, out value) && !double.IsNaN(value);
						break;
					}

					case ValidationType.Dropdown: {
						IList<string> values = this.GetValues(awardable.Category, awardable.Item);
						// An exact, case-sensitive match against the item's dropdown list.
						result = values.Contains(awardable.Value);
						break;
					}
				}
			}
			
			return result;
		}

		#region editor methods
		public void AddCategoryOption (string category) {
			if (!this.categoryOptions.ContainsKey(category)) {
				this.categoryOptions[category] = new ItemOptions();
			}
		}
				
		public void AddItemOption (string category, string item, ValidationType valueType) {
			this.AddCategoryOption(category);
			ItemOptions itemOptions = this.categoryOptions[category];
			if (!itemOptions.valueOptions.ContainsKey(item)) {
				itemOptions.valueOptions[item] = new ValueOptions {
					valueType = valueType
				};
			}
		}

		public void AddValueOption (string category, string item, string value) {
			// If the item already exists its type is kept, so values can be appended to a
			// non-Dropdown item without changing how it validates.
			this.AddItemOption(category, item, ValidationType.Dropdown);
			List<string> values = this.categoryOptions[category].valueOptions[item].dropdownValues;
			if (!values.Contains(value)) {
				values.Add(value);
			}
		}
		#endregion
	}
}
