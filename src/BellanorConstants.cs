namespace Bellanor.Core
{
    public static class BellanorConstants
    {
        /// <summary>
        /// True only when the library is compiled with BELLANOR_PRODUCTION defined.
        /// </summary>
#if BELLANOR_PRODUCTION
        public static readonly bool isProductionBuild = true;
#else
        public static readonly bool isProductionBuild = false;
#endif
    }
}
