namespace Bellanor.Core.Math
{
    /// <summary>
    /// The library's shared source of random numbers. randomizer is cryptographic by default; set it
    /// to another IRandomizer (e.g. a KoCycledResultRandomizer) to make results repeatable.
    /// </summary>
    public static class KoRandomizer
    {
        public static IRandomizer randomizer = new KoCryptoRandomizer();

        public static int Range(int min, int max)
        {
            return randomizer.Range(min, max);
        }

        public static long NextLong()
        {
            return randomizer.NextLong();
        }
    }
}
