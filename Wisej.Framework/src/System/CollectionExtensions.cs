using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

namespace System
{
	/// <summary>
	/// Provides extension methods for collections of objects.
	/// </summary>
	[EditorBrowsable(EditorBrowsableState.Advanced)]
	public static class CollectionExtensions
	{
		/// <summary>
		/// Expands a tree of objects to an enumeration.
		/// </summary>
		/// <typeparam name="T">The type of the element in the collection.</typeparam>
		/// <param name="e">(this) The collection to flatten.</param>
		/// <param name="f">for each element returns a function that selects the child collection.</param>
		/// <returns>An enumeration of all elements.</returns>
		public static IEnumerable<T> Flatten<T>(this IEnumerable<T> e, Func<T, IEnumerable<T>> f)
		{
			// Count() enumerates the sequence once here and again in the loop, so a sequence that
			// can't be re-read is walked twice.
			if (e is not null && e.Count() > 0)
			{
				foreach (T item in e)
				{
					yield return item;

					// Recursion gives a depth-first pre-order: each parent comes just before its
					// whole subtree. For example, A with children B and C yields A, B, C.
					IEnumerable<T> items = f(item).Flatten(f);
					// The selector may return null or an empty collection for leaves; nothing more
					// is yielded for them.
					if (items is not null && items.Count() > 0)
					{
						foreach (T i in items)
						{
							yield return i;
						}
					}
				}
			}
		}

		/// <summary>
		/// Expands a tree of objects to an enumeration.
		/// </summary>
		/// <typeparam name="T">The type of the element in the collection.</typeparam>
		/// <param name="e">(this) The collection to flatten.</param>
		/// <param name="parentLast">Instructs to return the parent element of each collection after its children.</param>
		/// <param name="f">for each element returns a function that selects the child collection.</param>
		/// <returns>An enumeration of all elements.</returns>
		public static IEnumerable<T> Flatten<T>(this IEnumerable<T> e, bool parentLast, Func<T, IEnumerable<T>> f)
		{
			if (e is not null && e.Count() > 0)
			{
				foreach (T item in e)
				{
					if (parentLast == false)
						yield return item;

					// Unlike the other overload, items is used without a null check; Flatten is an
					// iterator, so it never returns null.
					IEnumerable<T> items = f(item).Flatten(parentLast, f);
					if (items.Count() > 0)
					{
						foreach (T i in items)
						{
							yield return i;
						}
					}

					// With parentLast, each parent follows its subtree, which gives post-order.
					// For example, A with children B and C yields B, C, A.
					if (parentLast)
						yield return item;
				}
			}
		}
	}
}
