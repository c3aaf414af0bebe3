using Bellanor.Core;
using System;
using System.Collections.Generic;

namespace Bellanor.Core.Math
{
    /// <summary>
    /// Compares and hashes enum values through their 32-bit integer view, without boxing.
    /// </summary>
    public class ZeroAllocEnumComparer<TEnum> : IComparer<TEnum>, IEqualityComparer<TEnum> where TEnum : IConvertible, IFormattable, IComparable
    {
        public int Compare(TEnum lhs, TEnum rhs)
        {
            // Ordering follows the signed underlying integer, not the declaration order or the
            // name.
            return GetHashCode(lhs).CompareTo(GetHashCode(rhs));
        }

        public int GetHashCode(TEnum enumValue)
        {
            // The enum's bits are read in place as an int. This assumes an underlying type no
            // wider than 32 bits.
            return System.Runtime.CompilerServices.Unsafe.As<TEnum, int>(ref enumValue);
        }

        public bool Equals(TEnum lhs, TEnum rhs)
        {
            return Compare(lhs, rhs) == 0;
        }
    }
}
