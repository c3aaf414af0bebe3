namespace Bellanor.Core {
	using System;
	using System.Collections.Generic;
	/// <summary>
	/// A tool for importing / creating instances.
	/// </summary>
	public abstract class KoInstanceImporter {

		/// <summary>
		/// The default activator to use.
		/// </summary>
		public static KoInstanceImporter defaultActivator = new KoActivatorImporter ();
		
		/// <summary>
		/// Returns one new instance per type the calling type may create; an empty list when none
		/// qualify.
		/// </summary>
		public abstract List<T> ImportAll<T> (Type callingType);
	}
}
