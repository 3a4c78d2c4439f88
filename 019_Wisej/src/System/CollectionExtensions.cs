using System.Collections.Generic;
using System.Linq;

namespace System {
	public static class CollectionExtensions {

		/// <summary>
		/// Flatten a tree into a list with lambdas.
		/// </summary>
		/// <typeparam name="T"></typeparam>
		/// <param name="e"></param>
		/// <param name="f"></param>
		/// <returns></returns>
		public static IEnumerable<T> Flatten<T>(this IEnumerable<T> e, Func<T, IEnumerable<T>> f) {
			// Pre-order depth first: each item comes before its descendants. f must return a
			// non-null sequence, which is empty for leaves.
			foreach (T item in e) {
				yield return item;
				var children = f(item).Flatten(f);
				if (Enumerable.Count(children) > 0) {
					foreach (var child in children) {
						yield return child;
					}
				}
			}
		}
	}
}
