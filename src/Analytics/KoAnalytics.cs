using System;
using System.Collections.Generic;
using System.Text;

using Bellanor.Core.Store;

namespace Bellanor.Core.Analytics
{
    /// <summary>
    /// Static hub that fans analytics calls out to every registered IAnalyticDestination and
    /// returns one KoAnalyticResults holding a response per destination reached.
    /// </summary>
    public static class KoAnalytics
    {
        /// <summary>
        /// Bit flags, so combine them. Nothing is recorded unless CollectRequests or CollectResults
        /// is set, and LogHistory and CacheHistory decide where a recorded entry goes.
        /// </summary>
        [Flags]
        public enum DebugFlags
        {
            /// <summary>
            /// Collect requests made to the all the Analytics destinations
            /// </summary>
            CollectRequests = (1 << 0),

            /// <summary>
            /// Collect results returned by the Analytics destinations
            /// </summary>
            CollectResults = (1 << 1),

            /// <summary>
            /// Log the request/result history all analytics requests made through the KoAnalytics API
            /// </summary>
            LogHistory = (1 << 2),

            /// <summary>
            /// Cache the request/result history of all analytics requests made through the KoAnalytics API
            /// </summary>
            CacheHistory = (1 << 3),
        }

        /// <summary>
        /// The flags to change debugging behavior. These are ignored
        /// in production builds
        /// </summary>
        public static DebugFlags debugFlags = (DebugFlags)0;

        /// <summary>
        /// A struct that is used to record requests/results made to analytics
        /// services via the KoAnalytics API
        /// </summary>
        public struct HistoricalEntry
        {
            public Guid guid;
            public string apiRequest;
            public string requestTarget;
            public string requestBody;
            public KoAnalyticResults results;

            /// <summary>
            /// Each entry gets a fresh Guid at creation, whether or not it is later stored.
            /// </summary>
            internal static HistoricalEntry Create()
            {
                return new HistoricalEntry() { guid = Guid.NewGuid(), };
            }
        }

        public const string RICH_LOG_ANALYTICS_RESULT = "KoAnalyticsResult";

        // variables ////////////////////////

        private static List<IAnalyticDestination> m_analyticDestinations = null;
        /// <summary>
        /// Only CollectHistoricalEntry adds entries and it never removes any, so with CacheHistory
        /// set the list grows until Shutdown clears it.
        /// </summary>
        private static LinkedList<HistoricalEntry> m_history = new LinkedList<HistoricalEntry>();

        // events ///////////////////////////

        /// <summary>
        /// Called when new results are added to the list of historical entires
        /// </summary>
        public static event Action onHistoryUpdated;

        /// <summary>
        /// Called before KoAnalytics sends a custom event to a destination or set of
        /// destinations, notifying them of the event about to be sent and their payload
        /// (a read-write set of key-value pairs). If the method subscribed to this event
        /// returns false, the event should not be sent.
        /// </summary>
        public static event CustomEventPreprocessor onPreprocessCustomEvent;

        // public methods ///////////////////

        /// <summary>
        /// A read-only collection of historical analytics entires. This is only
        /// populated if the history flag is set via debugFlags and KoAnalytics is
        /// not running in a production build
        /// </summary>
        public static IEnumerable<HistoricalEntry> history
        {
            // Returns the live list rather than a copy, so entries added later show up during an
            // enumeration already in progress.
            get { return m_history; }
        }

        /// <summary>
        /// The list of all analytic destinations currently registered with the system.
        /// This list is populated automatically the first time it is accessed (or you can
        /// add destinations via the RegisterDestination method).
        /// </summary>
        /// <value>The analytic destinations.</value>
        public static IList<IAnalyticDestination> AnalyticDestinations
        {
            get
            {
                // Lazy first-time setup. The list is created even when no activator exists, so a
                // later activator is never consulted until Shutdown resets the field to null.
                if (m_analyticDestinations == null)
                {
                    m_analyticDestinations = new List<IAnalyticDestination>();

                    //NOTE: Without a default activator we just hold off on importing our defaults
                    if (KoInstanceImporter.defaultActivator != null)
                    {
                        List<IAnalyticDestination> destinations = KoInstanceImporter.defaultActivator.ImportAll<IAnalyticDestination>(typeof(KoAnalytics));
                        for (int i = 0; i < destinations.Count; ++i)
                        {
                            IAnalyticDestination destination = destinations[i];
                            // Skips null and duplicate instances returned by the importer so no
                            // destination receives an event twice.
                            if (destination != null && !m_analyticDestinations.Contains(destination))
                            {
                                m_analyticDestinations.Add(destination);
                                KoLogger.Log("Analytics", string.Format("[KoAnalytics] Automatically registered `{0}` analytic destination", destination.GetType().Name));
                            }
                        }
                    }
                    else
                    {
                        KoLogger.LogError("Analytics", "KoAnalytics] Unable to import IAnalyticDestinations. No default ActivatorImporter was provided");
                    }
                }
                // Callers get a read-only wrapper. New destinations go only through
                // RegisterDestination, which writes to the backing field.
                return m_analyticDestinations.AsReadOnly();
            }
        }

        /// <summary>
        /// If you don't use self-registration for your IAnalyticDestinations (e.g.
        /// use the [KoActivator] attribute), then you can manually add them to KoAnalytics
        /// via this method instead.
        /// </summary>
        /// <param name="destination">The IAnalyticDestination to register</param>
        public static void RegisterDestination(IAnalyticDestination destination)
        {
            // Reading AnalyticDestinations first forces the lazy import, so m_analyticDestinations
            // is non-null by the time Add runs.
            if (destination != null && AnalyticDestinations != null && !AnalyticDestinations.Contains(destination))
            {
                m_analyticDestinations.Add(destination);
                KoLogger.Log("Analytics", string.Format("[KoAnalytics] Manually registered `{0}` analytic destination", destination.GetType().Name));
            }
        }

        /// <summary>
        /// Sends a custom event to specified providerID (even if it is not
        /// enabled or supported). This is useful when you have a critical event
        /// that you want recorded on a certain provider regardless of if it is
        /// considered event on that provides list of supported or enabled events
        /// </summary>
        /// <param name="providerID">Provider ID.</param>
        /// <param name="eventName">Event name.</param>
        /// <param name="eventData">Event data.</param>
        public static KoAnalyticResults CustomEventToProvider(
            string providerID,
            string eventName,
            Dictionary<string, object> eventData = null
        )
        {
            KoAnalyticResults results = new KoAnalyticResults();
            HistoricalEntry historicalEntry = HistoricalEntry.Create();

            // Every destination whose ProviderID matches is sent the event;
            // ShouldSendEventToProvider is not consulted here.
            for (int i = 0; i < AnalyticDestinations.Count; ++i)
            {
                IAnalyticDestination analyticProvider = AnalyticDestinations[i];
                // Each destination gets its own copy of eventData, so a preprocessor changing one
                // payload does not affect the next destination or the caller's dictionary.
                Dictionary<string, object> payload = (eventData != null ? new Dictionary<string, object>(eventData) : new Dictionary<string, object>());
                if (analyticProvider != null && analyticProvider.ProviderID == providerID)
                {
                    // A false return from the preprocessor records Skipped instead of sending the
                    // event.
                    if (PreprocessCustomEvent(providerID, eventName, ref payload))
                    {
                        // The preprocessor may set the payload to null through its ref parameter,
                        // so null is replaced with an empty dictionary here.
                        AnalyticResult result = analyticProvider.LogCustomEvent(eventName, payload != null ? payload : new Dictionary<string, object>());
                        results.AddResult(analyticProvider.ProviderID, result);
                    }
                    else
                    {
                        results.AddResult(analyticProvider.ProviderID, AnalyticResult.Skipped);
                    }
                }
            }

            // History records the caller's original eventData, not the payload after
            // preprocessing.
            if (ShouldCollectHistory())
            {
                if ((debugFlags & DebugFlags.CollectRequests) != 0)
                {
                    historicalEntry.requestTarget = eventName;
                    historicalEntry.requestBody = KoTextTools.jsonSerializer.Serialize(eventData != null ? eventData : new Dictionary<string, object>(), true);
                }

                if ((debugFlags & DebugFlags.CollectResults) != 0)
                {
                    historicalEntry.results = results;
                }

                historicalEntry.apiRequest = "CustomEventToProvider";

                CollectHistoricalEntry(historicalEntry);
            }

            return results;
        }

        /// <summary>
        /// Sends a custom event to all supported IAnalyticDestinations for the
        /// implementing games (e.g. animal_clicked with the id of the animal that was
        /// clicked OR screen_viewed with the name of the screen that was viewed).
        /// Read the KoAnalyticsAPI spreadsheet for a list of all supported events.
        /// </summary>
        /// <param name="eventName">The name of the event</param>
        /// <param name="eventData">Any extra data associated with the event as a Dictionary
        /// of key value pairs</param>
        public static KoAnalyticResults CustomEvent(string eventName, Dictionary<string, object> eventData)
        {
            KoAnalyticResults results = new KoAnalyticResults();
            HistoricalEntry historicalEntry = HistoricalEntry.Create();

            for (int i = 0; i < AnalyticDestinations.Count; ++i)
            {
                IAnalyticDestination analyticProvider = AnalyticDestinations[i];
                Dictionary<string, object> payload = (eventData != null ? new Dictionary<string, object>(eventData) : new Dictionary<string, object>());
                // ShouldSendEventToProvider always returns true, so currently every non-null
                // destination is sent the event.
                if (analyticProvider != null && ShouldSendEventToProvider(analyticProvider.ProviderID, eventName))
                {
                    if (PreprocessCustomEvent(analyticProvider.ProviderID, eventName, ref payload))
                    {
                        // Unlike CustomEventToProvider, a payload the preprocessor set to null is
                        // passed on unchanged.
                        results.AddResult(analyticProvider.ProviderID, analyticProvider.LogCustomEvent(eventName, payload));
                    }
                    else
                    {
                        results.AddResult(analyticProvider.ProviderID, AnalyticResult.Skipped);
                    }
                }
            }

            if (ShouldCollectHistory())
            {
                if ((debugFlags & DebugFlags.CollectRequests) != 0)
                {
                    historicalEntry.requestTarget = eventName;
                    historicalEntry.requestBody = KoTextTools.jsonSerializer.Serialize((eventData != null ? eventData : new Dictionary<string, object>()), true);
                }

                if ((debugFlags & DebugFlags.CollectResults) != 0)
                {
                    historicalEntry.results = results;
                }

                historicalEntry.apiRequest = "CustomEvent";

                CollectHistoricalEntry(historicalEntry);
            }

            return results;
        }

        /// <summary>
        /// Sets a profile attribute for all IAnalyticDestinations, using one of
        /// the predefined `UserAttributes` enum values.
        /// </summary>
        /// <param name="attribute">The user attribute to set</param>
        /// <param name="value">The value of the user attribute (should be one of:
        /// bool, double, long, DateTime, string, dictionary (string keys, object values),
        /// or an array of any of those types</param>
        public static KoAnalyticResults SetProfileAttribute(UserAttributes attribute, object value)
        {
            KoAnalyticResults results = new KoAnalyticResults();
            HistoricalEntry historicalEntry = HistoricalEntry.Create();

            for (int i = 0; i < AnalyticDestinations.Count; ++i)
            {
                // No null check or preprocessing here, unlike the custom event paths; a null
                // destination in the list would throw.
                results.AddResult(AnalyticDestinations[i].ProviderID, AnalyticDestinations[i].SetProfileAttribute(attribute, value));
            }

            if (ShouldCollectHistory())
            {
                if ((debugFlags & DebugFlags.CollectRequests) != 0)
                {
                    historicalEntry.requestTarget = attribute.ToString();
                    historicalEntry.requestBody = KoTextTools.jsonSerializer.Serialize(value, true);
                }

                if ((debugFlags & DebugFlags.CollectResults) != 0)
                {
                    historicalEntry.results = results;
                }

                historicalEntry.apiRequest = "SetProfileAttribute";

                CollectHistoricalEntry(historicalEntry);
            }

            return results;
        }

        /// <summary>
        /// Sets a custom profile attribute (e.g. `str:id`) for all
        /// IAnalyticDestinations.
        /// </summary>
        /// <param name="attribute">The user attribute to set</param>
        /// <param name="value">The value of the user attribute (should be one of:
        /// bool, double, long, DateTime, string, dictionary (string keys, object values),
        /// or an array of any of those types</param>
        public static KoAnalyticResults SetCustomProfileAttribute(string attribute, object value)
        {
            KoAnalyticResults results = new KoAnalyticResults();
            HistoricalEntry historicalEntry = HistoricalEntry.Create();

            for (int i = 0; i < AnalyticDestinations.Count; ++i)
            {
                results.AddResult(AnalyticDestinations[i].ProviderID, AnalyticDestinations[i].SetCustomProfileAttribute(attribute, value));
            }

            if (ShouldCollectHistory())
            {
                if ((debugFlags & DebugFlags.CollectRequests) != 0)
                {
                    historicalEntry.requestTarget = attribute;
                    historicalEntry.requestBody = KoTextTools.jsonSerializer.Serialize(value, true);
                }

                if ((debugFlags & DebugFlags.CollectResults) != 0)
                {
                    historicalEntry.results = results;
                }

                historicalEntry.apiRequest = "SetCustomProfileAttribute";

                CollectHistoricalEntry(historicalEntry);
            }

            return results;
        }

        /// <summary>
        /// Logs a revenue transaction via all supported IAnalyticDestinations.
        /// One of the built-in element's of Bellanor's revenue/store system feature,
        /// this method can be invoked manually for methods that don't involve Bellanor
        /// directly and the game level systems would like to handle things themselves
        /// (store, invite-only giveaway of premium currency, reward for runtime usage of
        /// a game feature, etc)
        /// </summary>
        /// <param name="purchaseEvent">Purchase event.</param>
        public static KoAnalyticResults LogRevenueTransaction(KoRevenueEvent purchaseEvent)
        {
            KoAnalyticResults results = new KoAnalyticResults();
            HistoricalEntry historicalEntry = HistoricalEntry.Create();

            for (int i = 0; i < AnalyticDestinations.Count; ++i)
            {
                results.AddResult(AnalyticDestinations[i].ProviderID, AnalyticDestinations[i].LogRevenueTransaction(purchaseEvent));
            }

            if (ShouldCollectHistory())
            {
                if ((debugFlags & DebugFlags.CollectRequests) != 0)
                {
                    // purchaseEvent is dereferenced here only when requests are collected;
                    // destinations received it earlier unchecked.
                    historicalEntry.requestTarget = purchaseEvent.unmodifiedProductMasterID;
                    historicalEntry.requestBody = KoTextTools.jsonSerializer.Serialize(purchaseEvent, true);
                }

                if ((debugFlags & DebugFlags.CollectResults) != 0)
                {
                    historicalEntry.results = results;
                }

                historicalEntry.apiRequest = "LogRevenueTransaction";

                CollectHistoricalEntry(historicalEntry);
            }

            return results;
        }

        /// <summary>
        /// Whether or not an event should be sent within custom logic before calling the CustomEvent method
        /// </summary>
        /// <returns><c>true</c> if should send event to provider; otherwise, <c>false</c>.</returns>
        /// <param name="providerID">Provider ID.</param>
        /// <param name="eventID">Event ID.</param>
        public static bool ShouldSendEventToProvider(string providerID, string eventID)
        {
            return true;
        }

        /// <summary>
        /// Shuts down the whole KoAnalytics API, clearing any references
        /// that it has, its history, its event subscribers and its debug flags.
        /// After Shutdown, the AnalyticDestinations list is regenerated the next
        /// time it is accessed.
        /// </summary>
        public static void Shutdown()
        {
            // Setting the field back to null makes the next AnalyticDestinations access import
            // destinations again.
            CollectionExtensions.SafeDispose(ref m_analyticDestinations);
            m_history.Clear();

            onHistoryUpdated = null;
            onPreprocessCustomEvent = null;

            debugFlags = 0;

            KoLogger.Log("Analytics", "KoAnalytics shutdown");
        }

        // private methods //////////////////

        private static bool ShouldCollectHistory()
        {
            // A zero flag set disables collection. Production builds never collect, whatever the
            // flags say.
            return debugFlags != 0 && !BellanorConstants.isProductionBuild; //NOTE: We enforce the configurable DebugFlags off in production for security (e.g. transaction ids aren't leaked)
        }

        /// <summary>
        /// Logs and/or caches a finished entry. It is called only once ShouldCollectHistory is
        /// true, so it does not check the production build.
        /// </summary>
        private static void CollectHistoricalEntry(HistoricalEntry historicalEntry)
        {
            StringBuilder builder = new StringBuilder();
            if ((debugFlags & DebugFlags.CollectRequests) != 0 && (debugFlags & DebugFlags.LogHistory) != 0)
            {
                builder.AppendFormat(
                "Request:\n-API: {0}\n-Target: {1}\n-Body: {2}\n",
                historicalEntry.apiRequest,
                historicalEntry.requestTarget,
                historicalEntry.requestBody
                );
            }

            // results is only assigned when CollectResults is set, which is why this check is
            // repeated before reading it.
            if ((debugFlags & DebugFlags.CollectResults) != 0 && (debugFlags & DebugFlags.LogHistory) != 0)
            {
                builder.AppendFormat(
                "Results:\n-Overall successful: {0}\n",
                historicalEntry.results.isSuccessful
                );

                foreach (KoAnalyticResults.Response response in historicalEntry.results.responses)
                {
                    builder.AppendFormat(
                    "-{0}: {1}\n",
                    response.destinationID,
                    response.result
                    );
                }
            }

            // Cached even when LogHistory is off. The listener is notified after the entry is
            // appended.
            if ((debugFlags & DebugFlags.CacheHistory) != 0)
            {
                m_history.AddLast(historicalEntry);

                if (onHistoryUpdated != null)
                {
                    onHistoryUpdated();
                }
            }

            // Nothing is logged when LogHistory is off or neither collect flag is set.
            if (builder.Length > 0)
            {
                KoLogger.LogRich(
                    RICH_LOG_ANALYTICS_RESULT,
                    "Analytics",
                    builder.ToString(),
                    historicalEntry
                );
            }
        }

        /// <summary>
        /// A throwing subscriber is logged and the event is still sent. Data may hold whatever the
        /// subscriber assigned before it threw.
        /// </summary>
        private static bool PreprocessCustomEvent(string providerID, string eventName, ref Dictionary<string, object> data)
        {
            bool shouldSend = true;

            try
            {
                if (onPreprocessCustomEvent != null)
                {
                    // With several subscribers on the event, only the last subscriber's return
                    // value counts.
                    shouldSend = onPreprocessCustomEvent(providerID, eventName, ref data);
                }
            }
            catch (Exception e)
            {
                KoLogger.LogError("Analytics", string.Format("[KoAnalytics] An error occured while preprocessing the event \"{0}\" for destination \"{1}\"", eventName, providerID));
                KoLogger.LogException(e);
            }

            return shouldSend;
        }

        // data /////////////////////////////

        public delegate bool CustomEventPreprocessor(string providerID, string eventName, ref Dictionary<string, object> data);
    }
}
