using System.Collections.Generic;
using Newtonsoft.Json;
using Bellanor.Core.Math;

namespace Bellanor.Core.Store
{
		public sealed class Cost
		{
				private const long _dran = 375222992458777173L;

				private long dran
				{
						get { return _dran ^ _salt; }
				}

				[JsonProperty]private long _salt;
				[JsonProperty]private Dictionary<string, double> _currencies;

				[JsonIgnore]
				public Dictionary<string, double> Currencies
				{
						get {
								// Returns a fresh dictionary of plain amounts, so changing it does
								// not change this cost.
								Dictionary<string, double> c = new Dictionary<string,double> ();
								foreach (var kvp in _currencies) {
										c [kvp.Key] = KoMathTools.Obfuscate (kvp.Value, dran);
								}
								return c;
						}
						private set {
								// Goes through the indexer so each amount is stored with this
								// instance's key, and empty keys are skipped.
								foreach (var kvp in value) {
										this [kvp.Key] = kvp.Value;
								}
						}
				}

				public string iapID;
				public string adCampaign;

				public enum Kind
				{
						Free,
						VirtualCurrency,
						IAP,
						Ad
				}

				[JsonIgnore]
				public Kind kind
				{
						// IAP wins over Ad, and Ad over VirtualCurrency, so iapID "x" with
						// adCampaign "y" gives IAP. The result is Free only when there is no ID,
						// no campaign and every amount is zero.
						get {
								Kind k = Kind.Free;

								if (!string.IsNullOrEmpty (iapID)) {
										k = Kind.IAP;
								} else if (!string.IsNullOrEmpty (adCampaign)) {
										k = Kind.Ad;
								} else if (!IsFree ()) {
										k = Kind.VirtualCurrency;
								}

								return k;
						}
				}

				static System.Random randomizer = new System.Random ();

				public Cost ()
				{
						// Fills the float64 field of DataUnion64 with a random double and takes
						// its sint64 field as the salt.
						DataUnion64 salt = default (DataUnion64);
						salt.float64 = randomizer.NextDouble ();
						_salt = salt.sint64;

						_currencies = new Dictionary<string,double> ();
				}

				public Cost (Cost other) : this ()
				{
						this.iapID = other.iapID;
						this.adCampaign = other.adCampaign;

						// The this() call has already given the copy its own salt, and this setter
						// re-stores each plain amount under that salt.
						this.Currencies = other.Currencies;
				}

				public Cost (string iapMasterID)
						: this ()
				{
						this.iapID = iapMasterID;
				}

				[JsonIgnore]
				public double this [string key] {
						get {
								double value = 0;
								// A missing key reads as 0, which the operators rely on when one
								// side lacks a currency.
								if (_currencies.TryGetValue (key, out value)) {
									value = KoMathTools.Obfuscate (value, dran);
								} else {
										value = 0;
								}
								return value;
						}
						set {
								// Null or empty keys are ignored on write.
								if (!string.IsNullOrEmpty (key)) {
										_currencies [key] = KoMathTools.Obfuscate (value, dran);
								}
						}
				}

				public bool IsFree ()
				{
						bool isFree = true;

						// The starting true is replaced here. For example, no iapID with {gold:0}
						// is free, but {gold:5} is not.
						isFree = string.IsNullOrEmpty (this.iapID);
						foreach (var c in this.Currencies.Values) {
								isFree &= c == 0;
						}

						return isFree;
				}

				public override bool Equals (object obj)
				{
						if (obj is Cost) {
								return this == (Cost)obj;
						}

						return base.Equals (obj);
				}

				public override int GetHashCode ()
				{
						return Currencies.GetHashCode ();
				}

				public override string ToString ()
				{
						return Currencies.ToString ();
				}

				public static bool operator == (Cost lhs, Cost rhs)
				{
						if ((object)lhs == null) {
								if ((object)rhs == null) {
										return true;
								} else {
										return false;
								}
						} else {
								if ((object)rhs == null) {
										return false;
								}
						}
			
						// Compares the counts, then each rhs amount with lhs, and ignores iapID
						// and adCampaign. A missing lhs key reads 0, so {gold:0} equals {gems:0}.
						bool equalCosts = lhs.Currencies.Count == rhs.Currencies.Count;
			
						foreach (var c in rhs.Currencies) {
								if (equalCosts)
										equalCosts = lhs [c.Key] == c.Value;
						}
			
						return equalCosts;
				}

				public static bool operator != (Cost lhs, Cost rhs)
				{
						return !(lhs == rhs);
				}

				public static bool operator > (Cost lhs, Cost rhs)
				{
						bool isGreater = true;

						// Only rhs currencies are checked and lhs-only ones are ignored, so an
						// empty rhs gives true. For example, {gold:10,gems:1} > {gold:5} is true.
						foreach (var c in rhs.Currencies) {
								if (isGreater)
										isGreater = lhs [c.Key] > c.Value;
						}

						return isGreater;	
				}

				public static bool operator < (Cost lhs, Cost rhs)
				{
						bool isLess = true;
			
						foreach (var c in rhs.Currencies) {
								if (isLess)
										isLess = lhs [c.Key] < c.Value;
						}
			
						return isLess;
				}

				public static bool operator >= (Cost lhs, Cost rhs)
				{
						bool isGreater = true;

						foreach (var c in rhs.Currencies) {
								if (isGreater)
										isGreater = lhs [c.Key] >= c.Value;
						}

						return isGreater;
				}

				public static bool operator <= (Cost lhs, Cost rhs)
				{
						bool isLess = true;

						foreach (var c in rhs.Currencies) {
								if (isLess)
										isLess = lhs [c.Key] <= c.Value;
						}

						return isLess;
				}

				public static Cost operator + (Cost lhs, Cost rhs)
				{
						// Starts from a copy of lhs, keeping its iapID and adCampaign. For
						// example, {gold:3}+{gold:2,gems:1} gives {gold:5,gems:1}.
						Cost cost = new Cost (lhs);
						foreach (var c in rhs.Currencies) {
								cost [c.Key] = cost [c.Key] + c.Value;
						}
						return cost;
				}

				public static Cost operator - (Cost lhs, Cost rhs)
				{
						// Amounts may go negative: {gold:3}-{gold:5} leaves gold at -2.
						Cost cost = new Cost (lhs);
						foreach (var c in rhs.Currencies) {
								cost [c.Key] = cost [c.Key] - c.Value;
							
						}
						return cost;
				}

				public static Cost operator * (Cost lhs, double scalar)
				{
						// Only amounts are carried over, so iapID and adCampaign stay empty. For
						// example, {gold:4}*1.5 gives gold 6.
						Cost cost = new Cost ();
						foreach (var c in lhs.Currencies) {
								cost [c.Key] = c.Value * scalar;
						}
						return cost;
				}

				public static Cost operator * (double scalar, Cost rhs)
				{
						Cost cost = new Cost ();
						foreach (var c in rhs.Currencies) {
								cost [c.Key] = c.Value * scalar;
						}
						return cost;
				}

				public static Cost operator / (Cost lhs, double scalar)
				{
						// This is double division: a zero scalar yields infinity, or NaN for a
						// zero amount.
						Cost cost = new Cost ();
						foreach (var c in lhs.Currencies) {
								cost [c.Key] = c.Value / scalar;
						}
						return cost;
				}
		}
}
