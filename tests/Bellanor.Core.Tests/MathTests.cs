/*
 * Tests the math helpers. A KoCycledResultRandomizer placed in the shared KoRandomizer slot makes
 * a shuffle repeatable, and the slot is restored afterwards. KoCryptoRandomizer ranges stay in
 * bounds, ZeroAllocEnumComparer works on the underlying integer values, and EpsilonCompare
 * includes its bound.
 */
using System.Collections.Generic;
using Bellanor.Core;
using Bellanor.Core.Math;
using Xunit;

namespace Bellanor.Core.Tests
{
    public enum Signed
    {
        Low = -5,
        Zero = 0,
        High = 9,
    }

    public class MathTests
    {
        private static List<int> ShuffledWithCycle()
        {
            var list = new List<int> { 1, 2, 3, 4, 5 };
            list.Shuffle(3);
            return list;
        }

        [Fact]
        public void CycledRandomizerMakesShuffleRepeatable()
        {
            IRandomizer original = KoRandomizer.randomizer;
            try
            {
                Assert.IsType<KoCryptoRandomizer>(original);
                // Both randomizers cycle the same double values, so the two shuffles are expected
                // to match.
                KoRandomizer.randomizer = new KoCycledResultRandomizer { valueDouble = new List<double> { 0.1, 0.5, 0.9, 0.3 }, valueLong = new List<long> { 7, 8 } };
                List<int> first = ShuffledWithCycle();
                long firstLong = KoRandomizer.NextLong();
                KoRandomizer.randomizer = new KoCycledResultRandomizer { valueDouble = new List<double> { 0.1, 0.5, 0.9, 0.3 } };
                List<int> second = ShuffledWithCycle();

                Assert.Equal(first, second);
                Assert.NotEqual(new List<int> { 1, 2, 3, 4, 5 }, first);
                // The test expects 8, the second long in the cycle, from the first NextLong after
                // the shuffle.
                Assert.Equal(8, firstLong);
            }
            finally
            {
                // The randomizer is static and shared, so the original is put back even when an
                // assertion fails.
                KoRandomizer.randomizer = original;
            }
        }

        [Fact]
        public void RandomizerRangesStayInBounds()
        {
            var randomizer = new KoCryptoRandomizer();
            var seen = new HashSet<int>();
            for (int i = 0; i < 2000; i++)
            {
                // The int range excludes max, so -3..3 yields -3 to 2. Over 2000 draws all six
                // values are expected to appear.
                int value = randomizer.Range(-3, 3);
                Assert.InRange(value, -3, 2);
                seen.Add(value);
                Assert.InRange(randomizer.NextDouble(), 0.0, 1.0);
                Assert.InRange(randomizer.Range(2.0f, 4.0f), 2.0f, 4.0f);
            }

            Assert.Equal(6, seen.Count);
        }

        [Fact]
        public void EnumComparerUsesIntegerValues()
        {
            // Sorts by underlying value: -5, 0, 9. The hash is that value too, so Low hashes to
            // -5.
            var comparer = new ZeroAllocEnumComparer<Signed>();
            var sorted = new List<Signed> { Signed.High, Signed.Zero, Signed.Low };
            sorted.Sort(comparer);

            Assert.Equal(new[] { Signed.Low, Signed.Zero, Signed.High }, sorted);
            Assert.Equal(-5, comparer.GetHashCode(Signed.Low));
            Assert.True(comparer.Equals(Signed.High, (Signed)9));
            Assert.False(comparer.Equals(Signed.High, Signed.Zero));
        }

        [Fact]
        public void EpsilonCompareIncludesTheBound()
        {
            // |1.0 - 1.5| = 0.5 is not more than 0.5, so it passes; 0.6 fails.
            Assert.True(1.0.EpsilonCompare(1.5, 0.5));
            Assert.False(1.0.EpsilonCompare(1.6, 0.5));
            Assert.True(1f.EpsilonCompare(1.25f, 0.25f));
        }
    }
}
