/*
 * Static facade over the Windows Forms ListBindingHelper: every method hands its arguments
 * unchanged to the same-named Windows Forms method and returns its result, so null handling,
 * exceptions and resolution of data members are exactly those of that class.
 */
namespace Wisej.Web
{
	using System;
	using System.ComponentModel;
	using System.Windows.Forms;

	[ApiCategory("Data Binding")]
	public static class ListBindingHelper
	{
		/// <summary>
		/// Resolves a data source to its underlying list, for example the list behind an
		/// IListSource.
		/// </summary>
		public static object GetList(object list)
		{
			return System.Windows.Forms.ListBindingHelper.GetList(list);
		}
		public static object GetList(object dataSource, string dataMember)
		{
			return System.Windows.Forms.ListBindingHelper.GetList(dataSource, dataMember);
		}
		public static PropertyDescriptorCollection GetListItemProperties(object list)
		{
			return System.Windows.Forms.ListBindingHelper.GetListItemProperties(list);
		}
		/// <summary>
		/// The overloads taking listAccessors describe the items reached by following those
		/// property descriptors.
		/// </summary>
		public static PropertyDescriptorCollection GetListItemProperties(object list, PropertyDescriptor[] listAccessors)
		{
			return System.Windows.Forms.ListBindingHelper.GetListItemProperties(list, listAccessors);
		}
		public static PropertyDescriptorCollection GetListItemProperties(object dataSource, string dataMember, PropertyDescriptor[] listAccessors)
		{
			return System.Windows.Forms.ListBindingHelper.GetListItemProperties(dataSource, dataMember, listAccessors);
		}
		public static Type GetListItemType(object list)
		{
			return System.Windows.Forms.ListBindingHelper.GetListItemType(list);
		}
		public static Type GetListItemType(object dataSource, string dataMember)
		{
			return System.Windows.Forms.ListBindingHelper.GetListItemType(dataSource, dataMember);
		}
		public static string GetListName(object list, PropertyDescriptor[] listAccessors)
		{
			return System.Windows.Forms.ListBindingHelper.GetListName(list, listAccessors);
		}
	}

}
