/*
 * Comparison kinds plus a delegate type for comparing two values of the same type.
 */
using System;

namespace Bellanor.Core.Math
{
    public enum MathOperator
    {
        GreaterThanEqual,
        GreaterThan,
        LessThanEqual,
        LessThan,
        Equal
    }

    public delegate bool ValueComparator<T>(T lhs, T rhs);
}
