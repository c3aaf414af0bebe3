/*
 * Tolerance checks for floats and doubles; a difference exactly equal to epsilon still counts as
 * equal, and any NaN operand yields false.
 */
namespace Bellanor.Core.Math
{
    public static class KoMathExtensions
    {
        public static bool EpsilonCompare(this float lhs, float rhs, float epsilon)
        {
            return System.Math.Abs(lhs - rhs) <= epsilon;
        }
        
        public static bool EpsilonCompare(this double lhs, double rhs, double epsilon)
        {
            return System.Math.Abs(lhs - rhs) <= epsilon;
        }
    }
}
