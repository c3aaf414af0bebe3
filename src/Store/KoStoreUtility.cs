/*
 * Store name constants in Platform:Store form, and the settable currentStoreName that
 * KoIAPDefinition lookups use when no store is given.
 */
using Newtonsoft.Json;

namespace Bellanor.Core.Store {
	public static class KoStoreUtility {
		public const string IOS_APPSTORE = "iOS:AppStore";
		public const string ANDROID_GOOGLEPLAY = "Android:GooglePlay";
		public const string WEB_KONGREGATE = "Web:Kongregate";
		public const string DESKTOP_STEAM = "Desktop:Steam";

		public static string currentStoreName;
	}
}
