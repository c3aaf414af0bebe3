/*
 * Tests KoAnalytics, a static hub whose state survives between tests, so the constructor calls
 * Shutdown before each one. The destination types below differ only in their ImportPermissions
 * grants and show which of them KoAnalytics creates by itself. The tests then check four things:
 * calls reach every registered destination, how individual results combine into isSuccessful, how
 * a preprocessor can edit or skip a destination, and what history is cached under the debug flags.
 */
using System.Collections.Generic;
using System.Linq;
using Bellanor.Core;
using Bellanor.Core.Analytics;
using Bellanor.Core.Store;
using Newtonsoft.Json;
using Xunit;

namespace Bellanor.Core.Tests
{
    /// <summary>
    /// Records every call; used as the game's own destination.
    /// </summary>
    public class RecordingDestination : IAnalyticDestination
    {
        /// <summary>
        /// Holds event names, attribute names and product ids in call order, so two destinations
        /// can be compared as whole sequences.
        /// </summary>
        public readonly List<string> calls = new List<string>();
        public readonly List<Dictionary<string, object>> payloads = new List<Dictionary<string, object>>();
        /// <summary>
        /// Returned from every call; tests change it to steer the combined success result.
        /// </summary>
        public AnalyticResult result = AnalyticResult.Successful;
        /// <summary>
        /// Read by ProviderID, so it is the name CustomEventToProvider, the preprocessor and each
        /// response's destinationID refer to.
        /// </summary>
        public string id = "recording";

        public string ProviderID { get { return id; } }

        public AnalyticResult LogCustomEvent(string eventName, Dictionary<string, object> eventData)
        {
            calls.Add(eventName);
            payloads.Add(eventData);
            return result;
        }

        public AnalyticResult SetProfileAttribute(UserAttributes attribute, object value)
        {
            calls.Add(attribute.ToString());
            return result;
        }

        public AnalyticResult SetCustomProfileAttribute(string attribute, object value)
        {
            calls.Add(attribute);
            return result;
        }

        public AnalyticResult LogRevenueTransaction(KoRevenueEvent purchaseEvent)
        {
            calls.Add(purchaseEvent.productMasterID);
            return result;
        }
    }

    /// <summary>
    /// Grants CreateInstances to KoAnalytics as caller, so this is the type KoAnalytics
    /// instantiates by itself.
    /// </summary>
    [ImportPermissions(ImportFlags.CreateInstances, typeof(KoAnalytics))]
    public class SelfRegisteredDestination : RecordingDestination
    {
        public SelfRegisteredDestination() { id = "self"; }
    }

    /// <summary>
    /// The grant names only KoEvents, so CanBeUsedByType(KoAnalytics) is false and KoAnalytics does
    /// not create this type.
    /// </summary>
    [ImportPermissions(ImportFlags.CreateInstances, typeof(KoEvents))]
    public class OtherCallerDestination : RecordingDestination
    {
    }

    /// <summary>
    /// Holds CreateInstances, but BlacklistType makes CanSystemImportClass false, so it is never
    /// created.
    /// </summary>
    [ImportPermissions(ImportFlags.CreateInstances | ImportFlags.BlacklistType, typeof(KoAnalytics))]
    public class BlacklistedDestination : RecordingDestination
    {
    }

    public class AnalyticsTests
    {
        /// <summary>
        /// xUnit builds a new instance for every test, so this Shutdown clears destinations,
        /// history and debugFlags before each one.
        /// </summary>
        public AnalyticsTests()
        {
            KoAnalytics.Shutdown();
        }

        [Fact]
        public void DestinationsRegisterThemselvesByAttribute()
        {
            // The attribute check asks this activator for the granted flags, so the expected list
            // below depends on it being the default.
            Assert.IsType<KoActivatorImporter>(KoInstanceImporter.defaultActivator);

            var types = KoAnalytics.AnalyticDestinations.Select(d => d.GetType()).ToList();

            // Of the four attributed or plain recording types, only SelfRegisteredDestination is
            // expected, and it is present again right after Shutdown.
            Assert.Equal(new[] { typeof(SelfRegisteredDestination) }, types);
        }

        [Fact]
        public void CallsFanOutToEveryDestination()
        {
            var game = new RecordingDestination();
            KoAnalytics.RegisterDestination(game);
            // The self-registered destination is expected to come ahead of the one the test
            // registered.
            var self = (RecordingDestination)KoAnalytics.AnalyticDestinations[0];

            Assert.True(KoAnalytics.CustomEvent("level_up", new Dictionary<string, object> { { "level", 3 } }).isSuccessful);
            Assert.True(KoAnalytics.SetProfileAttribute(UserAttributes.Age, 30).isSuccessful);
            Assert.True(KoAnalytics.SetCustomProfileAttribute("str:id", "p1").isSuccessful);
            var revenue = KoAnalytics.LogRevenueTransaction(new KoRevenueEvent { productMasterID = "gems" });

            // One response per destination: the self-registered one and the test's own.
            Assert.Equal(2, revenue.responses.Count);
            Assert.Equal(new[] { "level_up", "Age", "str:id", "gems" }, game.calls);
            Assert.Equal(game.calls, self.calls);
            // The stored payload is the caller's dictionary, so the boxed int 3 reads back as int.
            Assert.Equal(3, game.payloads[0]["level"]);
        }

        [Fact]
        public void SuccessRules()
        {
            var game = new RecordingDestination { result = AnalyticResult.NotSupported };
            KoAnalytics.RegisterDestination(game);

            // NotSupported counts as success, unlike NoConnection below.
            Assert.True(KoAnalytics.CustomEvent("a", null).isSuccessful);
            // Only the destination whose ProviderID is "recording" is called; an unknown provider
            // gives no response and an unsuccessful result.
            Assert.Single(KoAnalytics.CustomEventToProvider("recording", "a").responses);
            Assert.False(KoAnalytics.CustomEventToProvider("nobody", "a").isSuccessful);

            game.result = AnalyticResult.NoConnection;
            Assert.False(KoAnalytics.CustomEvent("a", null).isSuccessful);
        }

        [Fact]
        public void PreprocessorEditsOrSkips()
        {
            var game = new RecordingDestination();
            KoAnalytics.RegisterDestination(game);
            // The handler writes into data although null was passed to CustomEvent, so the test
            // relies on a dictionary being supplied per call; returning false skips that
            // destination.
            KoAnalytics.onPreprocessCustomEvent += (string provider, string name, ref Dictionary<string, object> data) =>
            {
                data["edited"] = true;
                return provider != "self";
            };

            KoAnalyticResults results = KoAnalytics.CustomEvent("a", null);

            // One Skipped response is enough to make the combined result unsuccessful.
            Assert.False(results.isSuccessful);
            Assert.Equal(AnalyticResult.Skipped, results.responses.Single(r => r.destinationID == "self").result);
            Assert.Equal(true, game.payloads.Single()["edited"]);
        }

        [Fact]
        public void HistoryIsCachedWithRequestBodyUntilShutdown()
        {
            var game = new RecordingDestination();
            KoAnalytics.RegisterDestination(game);
            // All three flags are set so the cached entry carries both the request body and the
            // results.
            KoAnalytics.debugFlags = KoAnalytics.DebugFlags.CollectRequests | KoAnalytics.DebugFlags.CollectResults | KoAnalytics.DebugFlags.CacheHistory;
            int updates = 0;
            KoAnalytics.onHistoryUpdated += () => updates++;

            KoAnalytics.CustomEvent("level_up", new Dictionary<string, object> { { "level", 3 } });

            KoAnalytics.HistoricalEntry entry = KoAnalytics.history.Single();
            Assert.Equal(1, updates);
            Assert.Equal("CustomEvent", entry.apiRequest);
            Assert.Equal("level_up", entry.requestTarget);
            // Json.NET reads the whole number back as long, hence 3L.
            Assert.Equal(3L, JsonConvert.DeserializeObject<Dictionary<string, object>>(entry.requestBody)["level"]);
            // A newline shows the body was serialized with indented formatting.
            Assert.Contains("\n", entry.requestBody);
            Assert.True(entry.results.isSuccessful);

            // Shutdown is expected to empty history, zero debugFlags and drop registered
            // destinations.
            KoAnalytics.Shutdown();

            Assert.Empty(KoAnalytics.history);
            Assert.Equal((KoAnalytics.DebugFlags)0, KoAnalytics.debugFlags);
            Assert.DoesNotContain(game, KoAnalytics.AnalyticDestinations);
        }
    }
}
