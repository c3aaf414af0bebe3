namespace Bellanor.Core.Math
{
    public static class KoMathTools
    {
        /// <summary>
        /// XORs the double's 64 bits with the key. The same call scrambles and unscrambles, so
        /// applying it twice gives the value back bit for bit.
        /// </summary>
        public static double Obfuscate(double value, long key)
        {
            DataUnion64 data = default(DataUnion64);
            data.float64 = value;
            data.sint64 ^= key;
            return data.float64;
        }
    }
}
