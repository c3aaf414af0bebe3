namespace Bellanor.Core {
	using System;

	/// <summary>
	/// Grants import flags on a class to the listed calling types, or to every caller when none is
	/// listed, e.g. [ImportPermissions(ImportFlags.CreateInstances, typeof(KoAnalytics))].
	/// </summary>
	[AttributeUsage (AttributeTargets.Class, AllowMultiple = false, Inherited = true)]
	public class ImportPermissionsAttribute : Attribute {
		public readonly ImportFlags flags;
		private readonly Type[] callingTypes;

		public ImportPermissionsAttribute (ImportFlags flags, params Type[] callingTypes)
		{
			this.flags = flags;
			this.callingTypes = callingTypes ?? new Type[0];
		}

		public bool CanBeUsedByType (Type callingType)
		{
			return callingTypes.Length == 0 || Array.IndexOf (callingTypes, callingType) >= 0;
		}

		/// <summary>
		/// True when the type's first (possibly inherited) ImportPermissionsAttribute lets the
		/// calling type use it, holds every asked flag and does not blacklist the type.
		/// </summary>
		public static bool CanSystemImportClass (Type callingType, Type type, ImportFlags flags)
		{
			ImportFlags granted = KoActivatorImporter.GetImportFlags (callingType, type);

			return (granted & flags) == flags && (granted & ImportFlags.BlacklistType) == 0;
		}
	}
}
