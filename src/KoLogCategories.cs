/*
 * Central set of log category names, so subsystems tag their log output with consistent strings.
 */
namespace Bellanor.Core
{
    public static class KoLogCategories
    {
        /// <summary>
        /// Internal, so only code in the same assembly can tag messages with the library's own
        /// category.
        /// </summary>
        internal const string CATEGORY_BELLANOR          = "Bellanor";
        /// <summary>
        /// Being const, these values are copied into calling assemblies at compile time; changing
        /// one needs those callers rebuilt before they see the new string.
        /// </summary>
        public const string CATEGORY_GAMEPLAY           = "Gameplay";
        public const string CATEGORY_TUTORIAL           = "Tutorial";
        public const string CATEGORY_UI                 = "UI";
        public const string CATEGORY_SOCIAL             = "Social";
        public const string CATEGORY_SIDELOADING        = "Sideloading";
        /// <summary>
        /// Several values contain spaces, so code that splits or matches categories must not treat
        /// them as single words.
        /// </summary>
        public const string CATEGORY_BUILD_PIPELINE     = "Build Pipeline";
        public const string CATEGORY_ANALYTICS          = "Analytics";
        public const string CATEGORY_LIVE_OPS           = "LiveOps";
        public const string CATEGORY_ADVERSTISEMENT	    = "Advertisement";
        public const string CATEGORY_SERIALIZATION      = "Serialization";
        public const string CATEGORY_STORE              = "Store";
        public const string CATEGORY_GACHAPON           = "Gachapon";
        public const string CATEGORY_TIME               = "Time";
        public const string CATEGORY_ASSET_BUNDLES      = "Asset Bundles";
        public const string CATEGORY_ASSET_LOADING      = "Asset Loading";
        public const string CATEGORY_SERVICE_PLAYFAB    = "PlayFab";
        public const string CATEGORY_SERVICE_FACEBOOK   = "Facebook";
        public const string CATEGORY_SERVICE_GOOGLE     = "Google";
        public const string CATEGORY_SERVICE_FIREBASE   = "Firebase";
        public const string CATEGORY_SEQUENCE		    = "Sequence";
        public const string CATEGORY_INSTALLER          = "Installer";
        public const string CATEGORY_STEAM              = "Steam";
    }
}
