/*
 * Gives the framework's layout property names by copying each value from the toolkit's
 * System.Windows.Forms.Layout.PropertyNames when this class is initialized. Because these are
 * static readonly fields and not constants, callers read the toolkit's values at run time instead
 * of having them compiled in.
 */
using System.Windows.Forms.Layout;

namespace Wisej.Base
{
	/// <summary>
	/// Shared layout property names, taken from System.Windows.Forms.Layout.PropertyNames so both
	/// sides use the same strings.
	/// </summary>
	internal static class PropertyNames
	{
		/// <summary>
		/// Text, Appearance and BorderStyle are also taken from the shared layout names.
		/// </summary>
		public static readonly string Text = System.Windows.Forms.Layout.PropertyNames.Text;
		/// <summary>
		/// A name added here needs a member of the same name in the toolkit's PropertyNames, or the
		/// class will not compile.
		/// </summary>
		public static readonly string Size = System.Windows.Forms.Layout.PropertyNames.Size;
		public static readonly string Image = System.Windows.Forms.Layout.PropertyNames.Image;
		public static readonly string Parent = System.Windows.Forms.Layout.PropertyNames.Parent;
		public static readonly string Bounds = System.Windows.Forms.Layout.PropertyNames.Bounds;
		public static readonly string Visible = System.Windows.Forms.Layout.PropertyNames.Visible;
		public static readonly string AutoSize = System.Windows.Forms.Layout.PropertyNames.AutoSize;
		public static readonly string Appearance = System.Windows.Forms.Layout.PropertyNames.Appearance;
		public static readonly string CheckAlign = System.Windows.Forms.Layout.PropertyNames.CheckAlign;
		public static readonly string BorderStyle = System.Windows.Forms.Layout.PropertyNames.BorderStyle;
		public static readonly string TextAlign = System.Windows.Forms.Layout.PropertyNames.TextAlign;

		/// <summary>
		/// The order of these fields does not matter, because each initializer reads only the
		/// toolkit's class and never another field of this one.
		/// </summary>
		public static readonly string RightToLeft = System.Windows.Forms.Layout.PropertyNames.RightToLeft;
		public static readonly string MaximumSize = System.Windows.Forms.Layout.PropertyNames.MaximumSize;
		public static readonly string MinimumSize = System.Windows.Forms.Layout.PropertyNames.MinimumSize;
		public static readonly string PreferredSize = System.Windows.Forms.Layout.PropertyNames.PreferredSize;
		public static readonly string DisplayRectangle = System.Windows.Forms.Layout.PropertyNames.DisplayRectangle;
		public static readonly string TextImageRelation = System.Windows.Forms.Layout.PropertyNames.TextImageRelation;
	}
}
