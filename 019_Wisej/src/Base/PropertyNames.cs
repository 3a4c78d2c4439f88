/*
 * Copies eight property-name strings out of a Windows Forms layout type, found by reflection, into
 * static fields the first time this class is touched. After that, other code reads them as plain
 * fields with no further reflection.
 */
using System.Reflection;
using Wisej.Core;

namespace Wisej.Base
{
	internal static class PropertyNames
	{
		public static readonly string Parent;
		public static readonly string Bounds;
		public static readonly string Visible;
		public static readonly string AutoSize;
		public static readonly string CheckAlign;
		public static readonly string RightToLeft;
		public static readonly string MaximumSize;
		public static readonly string MinimumSize;

		/// <summary>
		/// Initializes static members of the PropertyNames class.
		/// </summary>
		static PropertyNames()
		{
            // GetType looks the type up by its full name within the assembly that defines
            // LayoutEngine, and returns null if no type of that name exists there.
            var type = typeof(System.Windows.Forms.Layout.LayoutEngine).Assembly.GetType("System.Windows.Forms.Layout.PropertyNames");

            // Each reader delegate is invoked with no arguments and its result is cast to string.
            // Any exception here escapes the static constructor, so every later access to this
            // class fails with a TypeInitializationException.
            Parent = (string)LambdaUtils.GetFieldReader(type, "Parent").DynamicInvoke();
            Bounds = (string)LambdaUtils.GetFieldReader(type, "Bounds").DynamicInvoke();
            Visible = (string)LambdaUtils.GetFieldReader(type, "Visible").DynamicInvoke();
            AutoSize = (string)LambdaUtils.GetFieldReader(type, "AutoSize").DynamicInvoke();
            CheckAlign = (string)LambdaUtils.GetFieldReader(type, "CheckAlign").DynamicInvoke();
            RightToLeft = (string)LambdaUtils.GetFieldReader(type, "RightToLeft").DynamicInvoke();
            MaximumSize = (string)LambdaUtils.GetFieldReader(type, "MaximumSize").DynamicInvoke();
            MinimumSize = (string)LambdaUtils.GetFieldReader(type, "MinimumSize").DynamicInvoke();
		}
	}
}
