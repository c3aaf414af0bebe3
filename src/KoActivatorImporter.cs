namespace Bellanor.Core {
	using System;
	using System.Collections.Generic;
	using System.Reflection;

	/// <summary>
	/// Somewhat unsafely imports all relevant classes.
	/// </summary>
	public class KoActivatorImporter : KoInstanceImporter {
		/// <summary>
		/// Gets the import flags the given type grants
		/// a calling type.
		/// </summary>
		/// <returns>The flags of the type's import permissions if the calling type may use it; otherwise, no flags.</returns>
		/// <param name="callingType">Calling type.</param>
		/// <param name= "type">Type within the calling object.</param>
		internal static ImportFlags GetImportFlags (Type callingType,Type type)
		{
			// Inherited attributes count too; only the first ImportPermissionsAttribute found is
			// used.
			var attrs = type.GetCustomAttributes (typeof (ImportPermissionsAttribute), true);

			ImportPermissionsAttribute attr = null;
			
			if (attrs != null && attrs.Length > 0)
				attr = attrs [0] as ImportPermissionsAttribute;
			
			if (attr != null && attr.CanBeUsedByType (callingType)) {
				return attr.flags;
			} else
				return 0;
		}

		public List<T> CreateAndImportInstances<T> (Type callingType)
		{
			List<T> items = new List<T> ();
			
			var allTypes = KoReflectionTools.GetAllLoadedTypes(null);

			foreach (Type t in allTypes) {
				// Each matching type needs a public parameterless constructor, since
				// CreateInstance is called without arguments; otherwise it throws and the whole
				// import stops.
				if (ImportPermissionsAttribute.CanSystemImportClass(callingType,t,ImportFlags.CreateInstances)) {
					object o = Activator.CreateInstance(t);
					
					// The cast throws InvalidCastException when a permitted type is not a T, so
					// callers must only grant permission to types matching their T.
					items.Add((T)o);
				}
			}
			
			return items;
		}

		public override List<T> ImportAll<T>(Type callingType)
		{
			return CreateAndImportInstances<T> (callingType);
		}
	}
}
