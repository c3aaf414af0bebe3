/*
 * Checks KoTimeWindow with and without a repeating period, always passing fixed dates offset from
 * Day0 as the current time, plus the null check and merging.
 */
using System;
using Bellanor.Core;
using Xunit;

namespace Bellanor.Core.Tests
{
    public class TimeWindowTests
    {
        private static readonly DateTime Day0 = new DateTime(2026, 1, 1);

        [Fact]
        public void PeriodicWindowOpensEveryPeriodForItsDuration()
        {
            // The window opens for 2 days every 7 from Day0, so on days 0-2, 7-9, 14-16 and so on,
            // until day 60.
            var window = new KoTimeWindow { isUsable = true, startDate = Day0, endDate = Day0.AddDays(60), period = 7, duration = 2 };

            // Day 16 lies in the cycle that starts on day 14; on day 15 that cycle ends on day 14
            // + 2 = 16, one day away.
            Assert.Equal(Day0.AddDays(14), window.GetCurrentPeriodStart(Day0.AddDays(16)));
            Assert.Equal(Day0.AddDays(16), window.GetCurrentPeriodEnd(Day0.AddDays(15)));
            Assert.Equal(TimeSpan.FromDays(1), window.TimeRemaining(Day0.AddDays(15)));
            Assert.True(window.IsActive(Day0.AddDays(15)));
            // Day 17 falls in the gap before day 21, and both the day before startDate and endDate
            // itself are outside the window.
            Assert.False(window.IsActive(Day0.AddDays(17)));
            Assert.False(window.IsActive(Day0.AddDays(-1)));
            Assert.False(window.IsActive(Day0.AddDays(60)));
        }

        [Fact]
        public void PlainWindowUsesItsDatesAndUsableFlag()
        {
            var window = new KoTimeWindow { id = "w", isUsable = true, startDate = Day0, endDate = Day0.AddDays(5) };

            Assert.True(window.IsActive(Day0.AddDays(3)));
            Assert.Equal(TimeSpan.FromDays(2), window.TimeRemaining(Day0.AddDays(3)));
            // A null window counts as active, a window is active on its own start date, and one
            // left unusable is not active.
            Assert.True(KoTimeWindow.IsNullOrActive(null));
            Assert.True(KoTimeWindow.IsNullOrActive(window, Day0));
            Assert.False(KoTimeWindow.IsNullOrActive(new KoTimeWindow { startDate = Day0 }, Day0.AddDays(1)));

            var update = new KoTimeWindow { id = "w", isUsable = false, endDate = Day0.AddDays(9) };
            // The merge takes the update's values even where they are null, so startDate becomes
            // null and isUsable false; only windows with the same id can merge.
            KoTimeWindow merged = window.MergeWith(update);

            Assert.True(window.IsMergableWith(update));
            Assert.False(window.IsMergableWith(new KoTimeWindow { id = "x" }));
            Assert.False(merged.isUsable);
            Assert.Null(merged.startDate);
            Assert.Equal(Day0.AddDays(9), merged.endDate);
        }
    }
}
