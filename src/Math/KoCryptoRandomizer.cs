/*
 * Produces Next from four cryptographic random bytes read as a signed Int32, so negatives occur;
 * other results come from RandomizerBase through Next.
 */
using System;
using System.Security.Cryptography;

namespace Bellanor.Core.Math
{
    public class KoCryptoRandomizer : RandomizerBase
    {
        private static RandomNumberGenerator generator;

        static KoCryptoRandomizer()
        {
            generator = RandomNumberGenerator.Create();
        }

        public override int Next()
        {
            byte[] bytes = new byte[4];
            generator.GetBytes(bytes);

            return BitConverter.ToInt32(bytes, 0);
        }
    }
}
