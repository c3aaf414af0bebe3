/*
 * Keeps one static instance per concrete type: the base constructor records each new object in
 * instance, throws if a different one is already recorded, and registers it with
 * KoSingletonUtility. GetOrConstruct builds one on first use; Dump or Dispose clears the slot so
 * another may be constructed.
 */
namespace Bellanor.Core
{
	using System;

	public abstract class KoSingletonBase<TSelf> : IDisposable where TSelf : class, new()
	{
		public static TSelf instance;

		public static bool exists { get { return instance != null; } }

		protected KoSingletonBase()
		{
			if (KoSingletonBase<TSelf>.instance != null && KoSingletonBase<TSelf>.instance != this as TSelf)
			{
				throw new SingletonAlreadyExistsException(this.GetType());
			}

			KoSingletonBase<TSelf>.instance = this as TSelf;

			KoSingletonUtility.RegisterSingleton(this);
		}

		public static TSelf GetOrConstruct()
		{
			var theInstance = instance;

			if (theInstance == null)
			{
				// Construct and Set it
				theInstance = new TSelf();
				instance = theInstance;
			}

			return theInstance;
		}

		public static void Dump()
		{
			instance = null;
		}

		public virtual void Dispose()
		{
			Dump();
		}
	}
}
