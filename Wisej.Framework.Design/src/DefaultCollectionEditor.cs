using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing.Design;
using System.Linq;
using Wisej.Core.Design;

namespace Wisej.Design
{
	using Wisej.Web;
	/// <summary>
	/// Generic collection editor.
	/// </summary>
	internal class DefaultCollectionEditor : CollectionEditor
	{
		/// <summary>
		/// Class constructor.
		/// </summary>
		public DefaultCollectionEditor()
			: base(typeof(IList))
		{
		}

		/// <summary>
		/// Resolves the type of the collection item using the generic IList interface of the list.
		/// </summary>
		/// <returns></returns>
		/// <exception cref="System.Exception">Invalid context.</exception>
		/// <exception cref="Exception">Invalid collection type.</exception>
		protected override Type CreateCollectionItemType()
		{
			// The item type can only be found from the property the editor was opened for, so it
			// fails when there is no context.
			var listType = Context?.PropertyDescriptor?.PropertyType;
			if (listType == null)
				throw new Exception("Invalid context.");

			var interfaces = listType.GetInterfaces();
			foreach (var i in interfaces)
			{
				// Matches by name prefix and takes the first generic argument, so the first
				// implemented interface whose name starts with "IList" decides the item type.
				if (i.IsGenericType && i.Name.StartsWith("IList"))
				{
					var itemType = i.GetGenericArguments()[0];
					return itemType;
				}
			}

			throw new Exception("Invalid collection type.");
		}

		/// <summary>
		/// Get a list of the new collection item types that the user can add to the collection.
		/// This implementation returns all the browsable public types available for the collection item type.
		/// </summary>
		protected override Type[] CreateNewItemTypes()
		{
			// Without the type discovery service, only the base editor's default types are
			// offered.
			var td = Context?.GetService(typeof(ITypeDiscoveryService)) as ITypeDiscoveryService;
			if (td == null)
				return base.CreateNewItemTypes();

			var result = new List<Type>();
			var emptyTypes = new Type[] { };

			foreach (Type type in td.GetTypes(this.CollectionItemType, excludeGlobalTypes: false))
			{
				// A type is offered only if it is public, not nested and has a parameterless
				// constructor, because the editor must create new items without arguments.
				if (type.IsPublic &&
					!type.IsNested &&
					type.GetConstructor(emptyTypes) != null) // Skip internal classes.
				{
					var browsables = type.GetCustomAttributes(typeof(BrowsableAttribute), true);
					// A type without a Browsable attribute counts as browsable; only an explicit
					// Browsable(false) hides it.
					if (browsables == null || browsables.Length == 0 || ((BrowsableAttribute)browsables[0]).Browsable)
						result.Add(type);
				}
			}

			// Sorted by name so the add list has a stable order.
			var resultarray = result.OrderBy((t) => t.Name).ToArray();
			return resultarray;
		}
	}
}
