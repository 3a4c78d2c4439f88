using System.Drawing;
using System.Linq;
using System.Reflection;

namespace System.Windows.Forms.Layout
{
	/// <summary>
	/// Reaches the layout engines of System.Windows.Forms where the toolkit keeps them internal:
	/// both the .NET Framework and Mono keep each shared engine in a static field named Instance
	/// and measure through a non-public GetPreferredSize(container, proposedSize).
	/// </summary>
	internal static class ToolkitLayout
	{
		internal static LayoutEngine GetInstance(string typeName)
		{
			var type = typeof(LayoutEngine).Assembly.GetType(typeName, true);
			var field = type.GetField("Instance", BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic);
			return (LayoutEngine)field.GetValue(null);
		}

		private static MethodInfo _getPreferredSize;

		internal static Size GetPreferredSize(LayoutEngine layout, object container, Size proposedSize)
		{
			if (_getPreferredSize == null)
				_getPreferredSize = typeof(LayoutEngine).GetMethods(BindingFlags.Instance | BindingFlags.NonPublic)
					.First(m => m.Name == "GetPreferredSize" && m.GetParameters().Length == 2);

			return (Size)_getPreferredSize.Invoke(layout, new object[] { container, proposedSize });
		}
	}
}
