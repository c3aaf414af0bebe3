/*
 * Tests KoLogger's static events. Each test starts and ends with cleared listeners and stack
 * traces off. One list collects info, warning and error entries in call order, and the tests
 * compare category, message, type and rich payload. Exceptions arrive on their own event. With
 * useStackTraces on, entries are expected to name the calling type, file, line and frames.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using Bellanor.Core;
using Xunit;

namespace Bellanor.Core.Tests
{
    public static class LogHelper
    {
        /// <summary>
        /// Without inlining, Go keeps its own stack frame, so the logger sees LogHelper as the
        /// caller.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void Go()
        {
            KoLogger.Log("Gameplay", "from helper");
        }
    }

    public class LoggerTests : IDisposable
    {
        private readonly List<KoLogger.LogEntry> entries = new List<KoLogger.LogEntry>();

        /// <summary>
        /// All three events feed one list, keeping the entries' overall order across log types.
        /// </summary>
        public LoggerTests()
        {
            KoLogger.ClearListeners();
            KoLogger.onLog += entries.Add;
            KoLogger.onLogWarning += entries.Add;
            KoLogger.onLogError += entries.Add;
        }

        public void Dispose()
        {
            KoLogger.ClearListeners();
            KoLogger.useStackTraces = false;
        }

        [Fact]
        public void EntriesCarryTypeCategoryMessageAndRichPayload()
        {
            var exceptions = new List<Exception>();
            KoLogger.onLogException += exceptions.Add;

            KoLogger.Log("plain");
            KoLogger.LogWarning("UI", "warn");
            // A null category is expected to show as "Uncategorized".
            KoLogger.LogError(null, "error");
            KoLogger.LogRich("tag", "Store", "rich", 42);
            KoLogger.LogWarningRich("tag", "Store", "rich warn");
            KoLogger.LogErrorRich("tag", "Store", "rich error");
            // Debug output is recorded because this is not a production build, as asserted below.
            KoLogger.Debug("Time", "debug");
            // The exception reaches onLogException only, so seven entries are expected, not eight.
            KoLogger.LogException(new InvalidOperationException());

            Assert.False(BellanorConstants.isProductionBuild);
            Assert.Equal(
                new[] { "Uncategorized:plain", "UI:warn", "Uncategorized:error", "Store:rich", "Store:rich warn", "Store:rich error", "Time:debug" },
                entries.ConvertAll(e => e.category + ":" + e.message));
            Assert.Equal(
                new[] { KoLogger.LogType.Info, KoLogger.LogType.Warning, KoLogger.LogType.Error },
                new[] { entries[0].logType, entries[1].logType, entries[2].logType });
            Assert.Equal(new HashedString("tag"), entries[3].richLogTag);
            Assert.Equal(42, entries[3].richLogPayload);
            Assert.Single(exceptions);
            // With stack traces off, no calling type is filled in.
            Assert.Null(entries[0].callingType);
        }

        [Fact]
        public void StackTraceNamesEachFramesOwnType()
        {
            KoLogger.useStackTraces = true;

            LogHelper.Go();

            KoLogger.LogEntry entry = entries[0];
            string[] frames = entry.stackTrace.Split('\n');
            Assert.Equal(typeof(LogHelper), entry.callingType);
            Assert.EndsWith("LoggerTests.cs", entry.file);
            // 14 is the position of the KoLogger.Log call within this file, so adding or removing
            // lines above it changes the expected value.
            Assert.Equal(14, entry.line);
            // Each frame line is written as "Type:Method (at ", and the first frame is the logging
            // caller.
            Assert.StartsWith("LogHelper:Go (at ", frames[0]);
            Assert.StartsWith("LoggerTests:StackTraceNamesEachFramesOwnType (at ", frames[1]);
        }
    }
}
