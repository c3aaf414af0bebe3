/*
 * Tests KoEvents, a static hub that is reset before each test. Handlers are keyed by a Listener
 * and receive parameters from query strings, named pairs or positions. The tests check one-time
 * handlers, removal by listener and the history kept while supportsEventHistory is on. They also
 * cover how EventParamsInfo converts parsed parameters and that a throwing handler is logged.
 */
using System.Collections.Generic;
using System.Linq;
using Bellanor.Core;
using Xunit;

namespace Bellanor.Core.Tests
{
    public class Listener : IEventListener
    {
    }

    public class EventsTests
    {
        /// <summary>
        /// Handlers and history are static, so both are cleared before each test.
        /// </summary>
        public EventsTests()
        {
            KoEvents.Shutdown();
            KoEvents.ClearEventHistory();
        }

        [Fact]
        public void ListenersReceiveDispatchedParameters()
        {
            var listener = new Listener();
            var got = new List<object>();
            int plain = 0, once = 0;
            KoEvents.RegisterEventListener("score", listener, epi => got.Add(epi.GetParameter<int>("points")));
            KoEvents.RegisterEventListener("score", listener, () => plain++);
            // A one-time handler runs on the first "score" dispatch only, which leaves once at 1
            // and plain at 2.
            KoEvents.RegisterOneTimeEvent("score", listener, () => once++);
            // History is recorded only while this flag is on, so the flag is set here and turned
            // off again after the last dispatch.
            KoEvents.supportsEventHistory = true;

            KoEvents.DispatchEvent("score?points=10");
            KoEvents.DispatchEventWithNamedParameters("score", "points", 20);
            KoEvents.RegisterEventListener("hit", listener, epi => got.Add(epi.GetParameter<string>(1)));
            // Positional parameters: index 1 is "boss".
            KoEvents.DispatchEvent("hit", 1, "boss");
            // Removes every handler of this listener, so the points=30 dispatch adds nothing, yet
            // it still enters history.
            KoEvents.RemoveListener(listener);
            KoEvents.DispatchEvent("score?points=30");
            KoEvents.supportsEventHistory = false;

            Assert.Equal(new object[] { 10, 20, "boss" }, got);
            Assert.Equal(2, plain);
            Assert.Equal(1, once);
            Assert.Equal(new[] { "score", "score", "hit", "score" }, KoEvents.GetEventHistory().Select(e => e.formattedEventName));
            // The reversed history starts with the newest entry, whose unformatted name keeps its
            // query part.
            Assert.Equal("score?points=30", KoEvents.GetEventHistoryReversed().First().unformattedEventName);
        }

        [Fact]
        public void ParsedParametersAreReadDirectlyAsJsonByConversionOrFallback()
        {
            // The four key/value pieces, including the valueless "flag", give an
            // UnnamedParameterCount of 4.
            EventParamsInfo epi = EventParamsInfo.ParseEventString("open?id=3&ids=[1,2]&bad=abc&flag");

            Assert.Equal("open", epi.formattedEventName);
            Assert.Equal(4, epi.UnnamedParameterCount);
            Assert.Equal("3", epi.GetParameter<string>("id"));
            // The raw text "3" converts to int; "[1,2]" is read as JSON; "abc" cannot convert, so
            // the supplied default 7 is returned.
            Assert.Equal(3, epi.GetParameter<int>("id"));
            Assert.Equal(new[] { 1, 2 }, epi.GetParameter<int[]>("ids"));
            Assert.Equal(7, epi.GetParameter("bad", 7));
            Assert.Equal(7, epi.GetParameter("missing", 7));
            // A positional long 5 converts to the requested int.
            Assert.Equal(5, new EventParamsInfo("x", new object[] { 5L }).GetParameter<int>(0));
            // Enumerating yields nothing when the value is built from positional parameters alone.
            Assert.Empty(new EventParamsInfo("x", new object[] { 5L }));
        }

        [Fact]
        public void HandlerExceptionIsLoggedAndOneTimeHandlerStillDropped()
        {
            var listener = new Listener();
            var logged = new List<System.Exception>();
            KoLogger.onLogException += logged.Add;
            int once = 0;
            // The throwing handler is registered first; the one-time handler never increments
            // once.
            KoEvents.RegisterEventListener("boom", listener, () => { throw new System.InvalidOperationException(); });
            KoEvents.RegisterOneTimeEvent("boom", listener, () => once++);

            KoEvents.DispatchEvent("boom");
            KoEvents.DispatchEvent("boom");
            // Clears the static logger subscriptions so logged.Add does not leak into other tests.
            KoLogger.ClearListeners();

            // One logged exception per dispatch shows the throwing handler ran both times.
            Assert.Equal(2, logged.Count);
            Assert.Equal(0, once);
        }
    }
}
