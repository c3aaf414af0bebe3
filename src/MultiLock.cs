/*
 * Counts as locked while any key is held; each member takes a private mutex around the key set,
 * and GetLockNames returns a snapshot of the keys as strings.
 */
namespace Bellanor.Core
{
	using System.Collections.Generic;

	/// <summary>
	/// Simple locking mechanism that recognizes locks from
	/// multiple sources so that it can be unlocked when all sources agree
	/// </summary>
	public sealed class MultiLock
	{
		private readonly HashSet<object> locks;
		private readonly object mutex;

		public MultiLock()
		{
			mutex = new object();
			locks = new HashSet<object>();
		}

		public bool IsLocked
		{
			get
			{
				lock(mutex)
				{
					return locks.Count > 0;
				}
			}
		}

		/// <summary>
		/// Returns false, changing nothing, when the key is already held, so one key counts once
		/// however often it locks.
		/// </summary>
		public bool Lock(object key)
		{
			var succeeded = false;

			lock (mutex)
			{
				if (!locks.Contains(key))
				{
					locks.Add(key);
					succeeded = true;
				}
			}

			return succeeded;
		}

		/// <summary>
		/// Returns true only when this call removed the last key; unlocking an unknown key logs an
		/// error and returns false.
		/// </summary>
		public bool Unlock(object key)
		{
			var nowUnlocked = false;

			lock (mutex)
			{
				if (locks.Contains(key))
				{
					locks.Remove(key);

					nowUnlocked = locks.Count <= 0;
				}
				else
				{
					KoLogger.LogError(string.Format("Unable to remove lock `{0}` since it's not in the lock list", key));
				}
			}

			return nowUnlocked;
		}

		public List<string> GetLockNames()
		{
			List<string> result = null;

			lock (mutex)
			{
				result = new List<string>(locks.Count);

				foreach (var item in locks)
				{
					result.Add(item.ToString());
				}
			}

			return result;
		}
	}
}
