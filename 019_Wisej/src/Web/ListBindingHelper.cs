using System;
using System.ComponentModel;

namespace Wisej.Web {
	/// <summary>
	/// <see cref="System.Windows.Forms.ListBindingHelper"/> implementation.
	/// </summary>
	public static class ListBindingHelper {

		/// <summary>
		/// Gets the data source it the specified object is a <see cref="BindingSource"/>.
		/// </summary>
		/// <returns></returns>
		public static object GetList(object list) {
			// Pure pass-through. Results and exceptions are exactly those of the WinForms
			// ListBindingHelper.
			return System.Windows.Forms.ListBindingHelper.GetList(list);
		}

		/// <summary>
		/// Gets the data source from the data source and data member specified.
		/// </summary>
		/// <returns></returns>
		public static object GetList(object dataSource, string dataMember) {
			// The data member is resolved by WinForms against dataSource.
			return System.Windows.Forms.ListBindingHelper.GetList(dataSource, dataMember);
		}

		/// <summary>
		/// Gets item properties.
		/// </summary>
		/// <returns></returns>
		public static PropertyDescriptorCollection GetListItemProperties(object list) {
			// Pass-through. The overloads differ only in how the list is located.
			return System.Windows.Forms.ListBindingHelper.GetListItemProperties(list);
		}

		/// <summary>
		/// Gets item properties.
		/// </summary>
		/// <returns></returns>
		public static PropertyDescriptorCollection GetListItemProperties(object list, PropertyDescriptor[] listAccessors) {
			return System.Windows.Forms.ListBindingHelper.GetListItemProperties(list, listAccessors);
		}

		/// <summary>
		/// Gets item properties.
		/// </summary>
		/// <returns></returns>
		public static PropertyDescriptorCollection GetListItemProperties(object dataSource, string dataMember, PropertyDescriptor[] listAccessors) {
			return System.Windows.Forms.ListBindingHelper.GetListItemProperties(dataSource, dataMember, listAccessors);
		}

		/// <summary>
		/// Gets the item type.
		/// </summary>
		/// <returns></returns>
		public static Type GetListItemType(object list) {
			// Pass-through. Returns the item type WinForms infers for the list.
			return System.Windows.Forms.ListBindingHelper.GetListItemType(list);
		}

		/// <summary>
		/// Gets the item type.
		/// </summary>
		/// <returns></returns>
		public static Type GetListItemType(object dataSource, string dataMember) {
			return System.Windows.Forms.ListBindingHelper.GetListItemType(dataSource, dataMember);
		}

		/// <summary>
		/// Gets the list name.
		/// </summary>
		/// <returns></returns>
		public static string GetListName(object list, PropertyDescriptor[] listAccessors) {
			// Pass-through. The name comes from WinForms for the given accessors.
			return System.Windows.Forms.ListBindingHelper.GetListName(list, listAccessors);
		}

	}
}
