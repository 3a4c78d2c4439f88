using System;
using System.Collections;
using System.Collections.Generic;

namespace Wisej.Core
{
	/// <summary>
	/// Create SynchronizedList objects.
	/// </summary>
	internal static class SynchronizedListExtensions
	{
		/// <summary>
		/// Creates a new SynchronizedList of the specified TSource type.
		/// </summary>
		public static SynchronizedList<TSource> ToSynchronizedList<TSource>(this IEnumerable<TSource> source, object syncLock = null)
		{
			// An empty source is allowed and gives an empty list; only null is rejected.
			if (source == null)
				throw new ArgumentNullException("source");

			return new SynchronizedList<TSource>(-1, source, syncLock);
		}
	}

}
