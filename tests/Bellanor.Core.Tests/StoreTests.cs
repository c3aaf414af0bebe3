/*
 * Tests the store types: Cost amounts and operators, string- and enum-keyed wallets with their
 * change events, purchase item merging, per-store IAP IDs, purchase result codes and the revenue
 * purchase context. RoundTrip sends a value through a saving context into a dictionary and back
 * out through a loading context, so the JSON checks follow the same path as game saves;
 * UtilityTests reuses it. Two tests work with static state, KoEvents and
 * KoStoreUtility.currentStoreName, and set it before use.
 */
using System.Collections.Generic;
using System.Linq;
using Bellanor.Core;
using Bellanor.Core.Serialization;
using Bellanor.Core.Store;
using Xunit;

namespace Bellanor.Core.Tests
{
    /// <summary>
    /// Currency keys for the enum wallet test; the expected enumeration order is Gold then Gems.
    /// </summary>
    public enum Coin
    {
        Gold,
        Gems,
    }

    public class StoreTests
    {
        /// <summary>
        /// Sends a value through the same JSON save and load path as game data, under one key in a
        /// fresh dictionary.
        /// </summary>
        internal static T RoundTrip<T>(T value)
        {
            var data = new Dictionary<string, string>();
            new KoSavingContext(data).SaveObject("key", value);
            return new KoLoadingContext(data).LoadObject<T>("key");
        }

        [Fact]
        public void CostAmountsKindsAndArithmetic()
        {
            var cost = new Cost();
            cost["gold"] = 150;
            cost["gems"] = 2.5;
            var cheap = new Cost();
            cheap["gold"] = 100;

            Assert.Equal(150, cost["gold"]);
            // Reading a currency that was never set gives 0 rather than throwing.
            Assert.Equal(0, cost["wood"]);
            // Kind follows from the contents: amounts make it VirtualCurrency, and an empty cost
            // is Free.
            Assert.Equal(Cost.Kind.VirtualCurrency, cost.kind);
            Assert.Equal(Cost.Kind.Free, new Cost().kind);
            Assert.True(new Cost().IsFree());
            // A product ID given to the constructor makes the cost an IAP even with an ad campaign
            // set; an ad campaign alone makes it Ad.
            Assert.Equal(Cost.Kind.IAP, new Cost("gems_pack") { adCampaign = "c" }.kind);
            Assert.Equal(Cost.Kind.Ad, new Cost { adCampaign = "c" }.kind);
            // cost holds 150 gold and 2.5 gems against cheap's 100 gold and no gems, so it is
            // larger by every comparison operator.
            Assert.True(cost > cheap && cost >= cheap && cheap < cost && cheap <= cost);
            Assert.False(cheap > cost);
            // Operators work per currency: 150 + 100 = 250, 150 - 100 = 50, 2.5 * 2 = 5 gems, 150
            // / 2 = 75, and scalar multiplication works from either side, 2 * 150 = 300.
            Assert.Equal(250, (cost + cheap)["gold"]);
            Assert.Equal(50, (cost - cheap)["gold"]);
            Assert.Equal(5, (cost * 2)["gems"]);
            Assert.Equal(300, (2 * cost)["gold"]);
            Assert.Equal(75, (cost / 2)["gold"]);
            // The copy constructor yields a cost that == finds equal to the original, so equality
            // compares amounts.
            Assert.True(new Cost(cost) == cost);
            Assert.True(cost != cheap);
        }

        [Fact]
        public void CostIsMaskedInMemoryAndSurvivesJson()
        {
            var cost = new Cost();
            cost["gold"] = 150;

            string json = KoTextTools.jsonSerializer.Serialize(cost, false);
            Cost back = RoundTrip(cost);

            // The plain 150.0 never appears in the JSON, yet the gold key does and the round trip
            // restores 150, so the stored amount is masked and unmasked on load.
            Assert.DoesNotContain("\"gold\":150.0", json);
            Assert.Contains("\"gold\":", json);
            Assert.Equal(cost, back);
            Assert.Equal(150, back["gold"]);
        }

        [Fact]
        public void WalletBalancesEventsAndJson()
        {
            var wallet = new KoWallet<string> { dispatchesEvents = true };
            var listener = new Listener();
            var updates = new List<double>();
            var failures = new List<double>();
            KoEvents.Shutdown();
            // Parameter 2 of an update event carries the change amount and parameter 0 of a
            // failure carries the rejected amount, as the expected lists show.
            KoEvents.RegisterEventListener(KoWallet<string>.CURRENCY_UPDATED, listener, epi => updates.Add(epi.GetParameter<double>(2)));
            KoEvents.RegisterEventListener(KoWallet<string>.CURRENCY_CHANGE_IMPOSE_FAILED, listener, epi => failures.Add(epi.GetParameter<double>(0)));

            // Setting a balance directly raises an update of 50; the two allowed changes then add
            // +30 and -20, for a balance of 60.
            wallet["gold"] = 50;
            Assert.True(wallet.ImposeAddPositiveCurrency("gold", 30));
            // Each Impose method accepts only amounts of its own sign: -5 to the positive one and
            // 5 to the negative one fail, leave the balance alone and raise failure events.
            Assert.False(wallet.ImposeAddPositiveCurrency("gold", -5));
            Assert.True(wallet.ImposeAddNegativeCurrency("gold", -20));
            Assert.False(wallet.ImposeAddNegativeCurrency("gold", 5));
            // Both the copy and the JSON round trip keep the 60 balance, and the round trip also
            // keeps dispatchesEvents; no gems entry appears because gems was never set.
            var copy = new KoWallet<string>(wallet);
            KoWallet<string> back = RoundTrip(wallet);
            KoEvents.Shutdown();

            Assert.Equal(60, wallet["gold"]);
            Assert.Equal(new double[] { 50, 30, -20 }, updates);
            Assert.Equal(new double[] { -5, 5 }, failures);
            Assert.Equal(60, copy["gold"]);
            Assert.Equal(60, back["gold"]);
            Assert.True(back.dispatchesEvents);
            Assert.False(back.ContainsCurrency("gems"));
        }

        [Fact]
        public void EnumWalletBalancesAndJson()
        {
            var wallet = new KoEnumWallet<Coin>();
            wallet[Coin.Gold] = 10;
            // Adding to a currency that was never set creates it, so Gems exists with 3.
            Assert.True(wallet.ImposeAddPositiveCurrency(Coin.Gems, 3));

            KoEnumWallet<Coin> back = RoundTrip(wallet);

            Assert.Equal(10, wallet[Coin.Gold]);
            Assert.True(wallet.ContainsCurrency(Coin.Gems));
            Assert.Equal(3, back[Coin.Gems]);
            // The cast selects the wallet's KeyValuePair enumeration; after the round trip both
            // entries are there, Gold then Gems.
            Assert.Equal(new[] { Coin.Gold, Coin.Gems }, ((IEnumerable<KeyValuePair<Coin, double>>)back).Select(kvp => kvp.Key));
        }

        [Fact]
        public void PurchaseItemsMerge()
        {
            var baseItem = new KoPurchaseItem { ID = "pack", PurchaseType = "iap", Scope = 2, Tags = new List<string> { "a", "b" } };
            baseItem.Rewards.Add(new KoReward { Item = "gold", Quantity = 100.7 });
            var patch = new KoPurchaseItem { ID = "pack", AnalyticsContext = "shop", RewardBehaviour = KoPurchaseRewardBehaviour.RepeatableByDate, Tags = new List<string> { "b", "c" } };

            // The patch fills fields the base leaves unset and the base keeps fields the patch
            // leaves unset: PurchaseType comes from the base, AnalyticsContext and RewardBehaviour
            // from the patch, and Scope stays 2.
            KoPurchaseItem merged = baseItem.MergeWith(patch);

            Assert.Equal("iap", merged.PurchaseType);
            Assert.Equal("shop", merged.AnalyticsContext);
            Assert.Equal(KoPurchaseRewardBehaviour.RepeatableByDate, merged.RewardBehaviour);
            // Tags are joined without duplicates, base first: {a, b} with {b, c} gives a, b, c.
            Assert.Equal(new[] { "a", "b", "c" }, merged.Tags);
            Assert.Equal(2, merged.Scope);
            Assert.Equal(2, new KoPurchaseItem(baseItem).Scope);
            Assert.Equal("gold", merged.FirstItem);
            // A quantity of 100.7 reads as 100, dropping the fraction rather than rounding up to
            // 101.
            Assert.Equal(100, merged.FirstQuantity);
            Assert.Null(new KoPurchaseItem().FirstItem);
            // Merging items with different IDs returns null instead of a merged item.
            Assert.Null(baseItem.MergeWith(new KoPurchaseItem { ID = "other" }));
        }

        [Fact]
        public void IAPDefinitionLooksUpStoreIDs()
        {
            var definition = new KoIAPDefinition { masterID = "gems" };
            definition.storeSpecificIDs.Add(new KoIAPDefinition.IAPStoreID { storeName = KoStoreUtility.IOS_APPSTORE, iapID = "ios.gems", discountGroupID = "full" });
            definition.storeSpecificIDs.Add(new KoIAPDefinition.IAPStoreID { storeName = KoStoreUtility.IOS_APPSTORE, iapID = "ios.gems.sale", discountGroupID = "sale" });
            definition.storeSpecificIDs.Add(new KoIAPDefinition.IAPStoreID { storeName = KoStoreUtility.DESKTOP_STEAM, iapID = "steam.gems", discountGroupID = "full" });
            // Lookups that name no store use this static current store; it is set back to null at
            // the end of the test.
            KoStoreUtility.currentStoreName = KoStoreUtility.IOS_APPSTORE;

            // With iOS current, the "sale" group picks ios.gems.sale, while naming Steam picks its
            // "full" entry.
            Assert.Equal("ios.gems.sale", definition.GetStoreID("sale").iapID);
            Assert.Equal("steam.gems", definition.GetStoreID("full", KoStoreUtility.DESKTOP_STEAM).iapID);
            // A store and group with no entry give back a result whose iapID is null, so reading
            // iapID does not throw.
            Assert.Null(definition.GetStoreID("sale", KoStoreUtility.DESKTOP_STEAM).iapID);
            // GetStoreIDs counts only the current store's two entries, and the discount group
            // lookup only knows IDs of the current store, so steam.gems gives null.
            Assert.Equal(2, definition.GetStoreIDs().Count());
            Assert.Equal("sale", definition.GetDiscountGroupForStoreSpecificID("ios.gems.sale"));
            Assert.Null(definition.GetDiscountGroupForStoreSpecificID("steam.gems"));
            KoStoreUtility.currentStoreName = null;
        }

        [Fact]
        public void PurchaseResultNamesAndFamilies()
        {
            // Unknown codes such as 42 map to RESULT_UNKNOWN instead of failing.
            Assert.Equal("RESULT_NOT_ENOUGH_CURRENCY", PurchaseResultConstants.GetResultCodeName(1001));
            Assert.Equal("RESULT_UNKNOWN", PurchaseResultConstants.GetResultCodeName(42));
            // 1001 and 1104 fall in one result family while 2005 does not.
            Assert.True(PurchaseResultConstants.AreSameResultFamily(1001, 1104));
            Assert.False(PurchaseResultConstants.AreSameResultFamily(1001, 2005));
            // A default result counts as successful; code 2005 does not.
            Assert.True(new KoPurchaseResult().isSuccessful);
            Assert.False(new KoPurchaseResult { resultCode = 2005 }.isSuccessful);
        }

        [Fact]
        public void RevenueContextTakesTheFinalizedID()
        {
            // The constructor sets up onInAppPurchaseIDFinalized, which the test invokes directly
            // the way a finalized revenue event would.
            var context = new KoRevenuePurchaseContext("gems");

            context.onInAppPurchaseIDFinalized(new KoRevenueEvent { productMasterID = "gems_sale" });

            // The finalized ID replaces productMasterID while unmodifiedProductMasterID keeps the
            // ID given to the constructor; Dispose then clears the callback.
            Assert.Equal("gems", context.unmodifiedProductMasterID);
            Assert.Equal("gems_sale", context.productMasterID);
            context.Dispose();
            Assert.Null(context.onInAppPurchaseIDFinalized);
        }
    }
}
