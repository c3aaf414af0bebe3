/*
 * Runs one walk through the library from a console. A log handler prints every entry. A custom
 * event goes to KoAnalytics, which reaches ConsoleDestination through that class's attribute
 * rather than by explicit registration. A wallet is charged a price, saved into a string
 * dictionary and loaded back. Finally an event string with a query part is dispatched to a handler
 * registered for a Shop.
 */
using System;
using System.Collections.Generic;
using Bellanor.Core;
using Bellanor.Core.Analytics;
using Bellanor.Core.Serialization;
using Bellanor.Core.Store;

namespace Bellanor.Example
{
    /// <summary>
    /// The game's analytics backend; it registers itself with KoAnalytics through its attribute.
    /// </summary>
    [ImportPermissions(ImportFlags.CreateInstances, typeof(KoAnalytics))]
    public class ConsoleDestination : IAnalyticDestination
    {
        /// <summary>
        /// The id that the analytics results use to name this destination.
        /// </summary>
        public string ProviderID { get { return "console"; } }

        /// <summary>
        /// Only logs the event name and the number of values, so eventData must not be null here.
        /// </summary>
        public AnalyticResult LogCustomEvent(string eventName, Dictionary<string, object> eventData)
        {
            Console.WriteLine("  console destination got `{0}` with {1} value(s)", eventName, eventData.Count);
            return AnalyticResult.Successful;
        }

        /// <summary>
        /// These three return NotSupported; the tests' SuccessRules expect KoAnalytics to still
        /// count NotSupported as success.
        /// </summary>
        public AnalyticResult SetProfileAttribute(UserAttributes attribute, object value) { return AnalyticResult.NotSupported; }
        public AnalyticResult SetCustomProfileAttribute(string attribute, object value) { return AnalyticResult.NotSupported; }
        public AnalyticResult LogRevenueTransaction(KoRevenueEvent purchaseEvent) { return AnalyticResult.NotSupported; }
    }

    public class Shop : IEventListener
    {
    }

    public static class Program
    {
        public static void Main()
        {
            // Subscribed first, so library log output produced by the later calls reaches the
            // console.
            KoLogger.onLog += entry => Console.WriteLine("[{0}] {1}", entry.category, entry.message);

            KoAnalyticResults results = KoAnalytics.CustomEvent("level_up", new Dictionary<string, object> { { "level", 2 } });
            Console.WriteLine("custom event successful: {0}", results.isSuccessful);

            var wallet = new KoWallet<string>();
            wallet.ImposeAddPositiveCurrency("gold", 100);
            var price = new Cost();
            price["gold"] = 30;
            // Passes the negated price, -30, as the amount to add to the 100 gold.
            wallet.ImposeAddNegativeCurrency("gold", -price["gold"]);
            Console.WriteLine("gold after paying {0}: {1}", price["gold"], wallet["gold"]);

            var save = new Dictionary<string, string>();
            new KoSavingContext(save).SaveObject("wallet", wallet);
            // Reads from the same dictionary the saving context filled under the "wallet" key.
            KoWallet<string> loaded = new KoLoadingContext(save).LoadObject<KoWallet<string>>("wallet");
            Console.WriteLine("gold read back: {0}", loaded["gold"]);

            // The new Shop is only the key the handler is kept under; the handler reads the named
            // parameter "tab".
            KoEvents.RegisterEventListener("open_shop", new Shop(), epi => Console.WriteLine("shop opened on tab: {0}", epi.GetParameter<string>("tab")));
            // The text after '?' becomes named parameters, so the handler receives tab = "gems".
            KoEvents.DispatchEvent("open_shop?tab=gems");
        }
    }
}
