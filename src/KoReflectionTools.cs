namespace Bellanor.Core {
	using System;
	using System.Collections.Generic;
	using System.Reflection;

	public static class KoReflectionTools {
		/// <summary>
		/// Every type of every assembly loaded in the current AppDomain that the filter accepts (a
		/// null filter accepts all). An assembly whose types cannot all be loaded gives those that
		/// can.
		/// </summary>
		public static List<Type> GetAllLoadedTypes (Func<Type, bool> filter)
		{
			List<Type> result = new List<Type> ();

			foreach (Assembly assembly in AppDomain.CurrentDomain.GetAssemblies ()) {
				Type[] types;
				try {
					types = assembly.GetTypes ();
				} catch (ReflectionTypeLoadException e) {
					types = e.Types;
				}

				foreach (Type type in types) {
					if (type != null && (filter == null || filter (type)))
						result.Add (type);
				}
			}

			return result;
		}
	}
}
