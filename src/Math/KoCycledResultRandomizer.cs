/*
 * Deterministic randomizer that cycles through three public lists, each with its own index.
 * NextDouble and all Range overloads share the double list and its index, and Range scales each
 * entry between min and max.
 */
using System.Collections.Generic;

namespace Bellanor.Core.Math
{
    public class KoCycledResultRandomizer : IRandomizer
    {
        public List<int>    valueInt;
        public List<long>   valueLong;
        public List<double> valueDouble;

        private int indexDouble;
        private int indexLong;
        private int indexInt;

        /// <summary>
        /// Lists start as {1}, so Range returns max until they are changed; an empty list makes the
        /// modulo throw DivideByZeroException.
        /// </summary>
        public KoCycledResultRandomizer()
        {
            valueDouble = new List<double> {1};
            valueLong   = new List<long> {1};
            valueInt    = new List<int> {1};

            indexDouble = 0;
            indexLong   = 0;
            indexInt    = 0;
        }

        int IRandomizer.Next()
        {
            // The index advances before reading, so {5, 6, 7} yields 6, 7, 5.
            indexInt = (indexInt + 1) % valueInt.Count;

            return valueInt[indexInt];
        }

        long IRandomizer.NextLong()
        {
            indexLong = (indexLong + 1) % valueLong.Count;

            return valueLong[indexLong];
        }

        double IRandomizer.NextDouble()
        {
            indexDouble = (indexDouble + 1) % valueDouble.Count;

            return valueDouble[indexDouble];
        }

        double IRandomizer.Range(double min, double max)
        {
            indexDouble = (indexDouble + 1) % valueDouble.Count;

            return min + (max - min) * valueDouble[indexDouble];
        }

        float IRandomizer.Range(float min, float max)
        {
            indexDouble = (indexDouble + 1) % valueDouble.Count;

            return min + (max - min) * (float)valueDouble[indexDouble];
        }

        int IRandomizer.Range(int min, int max)
        {
            indexDouble = (indexDouble + 1) % valueDouble.Count;

            // Truncates toward zero: min 0, max 3 and entry 0.9 give 2.
            return (int)(min + (max - min) * valueDouble[indexDouble]);
        }
    }
}
