/*
 * Extension helpers for collections: they build a dictionary from a list, shuffle a list in place
 * with random swaps, turn strings into HashedString values, filter sequences through IRestriction
 * objects, and tear collections down. The filters and ToHash are lazy iterators, so no CanUseItem
 * call or conversion runs until the result is enumerated. An inclusive filter keeps an item if any
 * restriction accepts it; an exclusive filter keeps it only if every restriction does. The
 * SafeDispose overloads dispose IDisposable elements, clear the collection where they can, and set
 * the caller's variable to null; the Queue and HashSet overloads pass the work on to the general
 * ones.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Bellanor.Core.Math;

namespace Bellanor.Core
{
	public static class CollectionExtensions
	{


		/// <summary>
		/// Dictionary.Add throws on a repeated key, so two items that map to the same key make this
		/// fail partway through the list.
		/// </summary>
		public static Dictionary<TKey, TValue> ToDictionary<TKey, TValue>( this IList<TValue> list, Func<TValue, TKey> valueToKeyFunctor )
		{
			var result = new Dictionary<TKey, TValue>();

			for( int i = 0; i < list.Count; i++ )
			{
				var item = list[i];
				result.Add( valueToKeyFunctor( item ), item );
			}

			return result;
		}

		public static void Shuffle( this IList list, int? shuffles = null )
		{
			// Lists with 0 or 1 items are left unchanged.
			if( list.Count > 1 )
			{
				// When shuffles is null, the swap count is drawn between twice and four times the
				// count; for 5 items, Range is called with 10 and 20.
				int shufflesCount = shuffles ?? KoRandomizer.Range( list.Count * 2, list.Count * 4 );

				while( shufflesCount > 0 )
				{
					int index1 = KoRandomizer.Range( 0, list.Count ), index2 = KoRandomizer.Range( 0, list.Count );

					// A draw that gives the same index twice, or an index past the end, is skipped
					// without lowering shufflesCount, so the loop only ends after that many real
					// swaps.
					if( index1 == index2 || index1 >= list.Count || index2 >= list.Count )
						continue;

					var val = list[index1];
					list[index1] = list[index2];
					list[index2] = val;

					--shufflesCount;
				}
			}
		}


		/// <summary>
		/// Each string is converted only when the result is enumerated.
		/// </summary>
		public static IEnumerable<HashedString> ToHash( this IEnumerable<string> strings )
		{
			foreach( var str in strings )
				yield return (HashedString)str;
		}

		/// <summary>
		/// With no restrictions the for loop never runs, so nothing is yielded.
		/// </summary>
		public static IEnumerable<T> FilterInclusively<T>( this ICollection<T> input, params IRestriction<T>[] restrictions )
		{
			using( var enumerator = input.GetEnumerator() )
			{
				while( enumerator.MoveNext() )
				{
					for( int i = 0; i < restrictions.Length; i++ )
						if( restrictions[i].CanUseItem( enumerator.Current ) )
						{
							yield return enumerator.Current;

							// Leaving at the first accepting restriction yields the item once and
							// skips the remaining CanUseItem calls.
							break;
						}
				}
			}
		}

		public static IEnumerable<T> FilterInclusively<T>( this ICollection<T> input, IList<IRestriction<T>> restrictions )
		{
			using( var enumerator = input.GetEnumerator() )
			{
				while( enumerator.MoveNext() )
				{
					for( int i = 0; i < restrictions.Count; i++ )
						if( restrictions[i].CanUseItem( enumerator.Current ) )
						{
							yield return enumerator.Current;

							break;
						}
				}
			}
		}

		public static IEnumerable<T> FilterInclusively<T>( this IEnumerable<T> input, params IRestriction<T>[] restrictions )
		{
			using( var enumerator = input.GetEnumerator() )
			{
				while( enumerator.MoveNext() )
				{
					for( int i = 0; i < restrictions.Length; i++ )
						if( restrictions[i].CanUseItem( enumerator.Current ) )
						{
							yield return enumerator.Current;

							break;
						}
				}
			}
		}

		public static IEnumerable<T> FilterInclusively<T>( this IEnumerable<T> input, IList<IRestriction<T>> restrictions )
		{
			using( var enumerator = input.GetEnumerator() )
			{
				while( enumerator.MoveNext() )
				{
					for( int i = 0; i < restrictions.Count; i++ )
						if( restrictions[i].CanUseItem( enumerator.Current ) )
						{
							yield return enumerator.Current;

							break;
						}
				}
			}
		}

		/// <summary>
		/// With no restrictions, success stays true and every item is yielded.
		/// </summary>
		public static IEnumerable<T> FilterExclusively<T>( this ICollection<T> input, params IRestriction<T>[] restrictions )
		{
			using( var enumerator = input.GetEnumerator() )
			{
				while( enumerator.MoveNext() )
				{
					bool success = true;

					// The &= operator does not short-circuit, so every restriction is asked about
					// every item, even after one has rejected it.
					for( int i = 0; i < restrictions.Length; i++ )
						success &= restrictions[i].CanUseItem( enumerator.Current );

					if( !success )
						continue;

					yield return enumerator.Current;
				}
			}
		}

		public static IEnumerable<T> FilterExclusively<T>( this ICollection<T> input, IList<IRestriction<T>> restrictions )
		{
			using( var enumerator = input.GetEnumerator() )
			{
				while( enumerator.MoveNext() )
				{
					bool success = true;

					for( int i = 0; i < restrictions.Count; i++ )
						success &= restrictions[i].CanUseItem( enumerator.Current );

					if( !success )
						continue;

					yield return enumerator.Current;
				}
			}
		}

		public static IEnumerable<T> FilterExclusively<T>( this IEnumerable<T> input, params IRestriction<T>[] restrictions )
		{
			using( var enumerator = input.GetEnumerator() )
			{
				while( enumerator.MoveNext() )
				{
					bool success = true;

					for( int i = 0; i < restrictions.Length; i++ )
						success &= restrictions[i].CanUseItem( enumerator.Current );

					if( !success )
						continue;

					yield return enumerator.Current;
				}
			}
		}

		public static IEnumerable<T> FilterExclusively<T>( this IEnumerable<T> input, IList<IRestriction<T>> restrictions )
		{
			using( var enumerator = input.GetEnumerator() )
			{
				while( enumerator.MoveNext() )
				{
					bool success = true;

					for( int i = 0; i < restrictions.Count; i++ )
						success &= restrictions[i].CanUseItem( enumerator.Current );

					if( !success )
						continue;

					yield return enumerator.Current;
				}
			}
		}


		public static void SafeDispose<T>( ref T collection ) where T : class, ICollection
		{
			if( collection != null )
			{
				// Items, or a dictionary's values, are disposed before the collection is cleared, so
				// they are still reachable while they are disposed.
				foreach( var item in collection is IDictionary ? (collection as IDictionary).Values : collection )
					(item as IDisposable)?.Dispose();

				// Only IList and IDictionary are cleared; other collections keep their items, but
				// the reference is still set to null.
				if( collection is IList )
					(collection as IList).Clear();
				else if( collection is IDictionary )
					(collection as IDictionary).Clear();

				collection = null;
			}
		}

		public static void SafeDispose<T>( ref ICollection<T> collection )
		{
			if( collection != null )
			{
				// The cast to IEnumerable gives both branches of the conditional a common type.
				foreach( var item in collection is IDictionary ? (collection as IDictionary).Values : (IEnumerable)collection )
					(item as IDisposable)?.Dispose();

				if( collection is IList )
					(collection as IList).Clear();
				else if( collection is IDictionary )
					(collection as IDictionary).Clear();

				collection = null;
			}
		}

		public static void SafeDispose<T>( ref Queue<T> queue )
		{
			if( queue != null )
			{
				ICollection collection = queue;
				// A Queue is neither IList nor IDictionary, so this call disposes its items but
				// leaves them in place; the Clear below removes them.
				SafeDispose<ICollection>( ref collection );

				queue.Clear();
				queue = null;
			}
		}

		public static void SafeDispose<T>( ref HashSet<T> hashSet )
		{
			if( hashSet != null )
			{
				ICollection<T> collection = hashSet;
				// For the same reason, the HashSet is cleared here rather than in the general
				// overload.
				SafeDispose<T>( ref collection );

				hashSet.Clear();
				hashSet = null;
			}
		}
	}
}
