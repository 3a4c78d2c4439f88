namespace Wisej.ThemeBuilder.Properties
{
	/// <summary>
	/// Strongly-typed access to the strings and images in Resources.resx.
	/// </summary>
	internal class Resources
	{
		private static global::System.Resources.ResourceManager resourceMan;

		internal static global::System.Resources.ResourceManager ResourceManager
		{
			get
			{
				if (resourceMan == null)
					resourceMan = new global::System.Resources.ResourceManager("Wisej.ThemeBuilder.Properties.Resources", typeof(Resources).Assembly);
				return resourceMan;
			}
		}

		internal static global::System.Globalization.CultureInfo Culture { get; set; }

		internal static string Select_Theme_File => ResourceManager.GetString("Select_Theme_File", Culture);

		internal static string Choose_New_Theme_File => ResourceManager.GetString("Choose_New_Theme_File", Culture);

		internal static string Select_Font_File => ResourceManager.GetString("Select_Font_File", Culture);

		internal static string Choose_Image_File => ResourceManager.GetString("Choose_Image_File", Culture);

		internal static global::System.Drawing.Bitmap stylesheet => (global::System.Drawing.Bitmap)ResourceManager.GetObject("stylesheet", Culture);

		internal static global::System.Drawing.Bitmap edge => (global::System.Drawing.Bitmap)ResourceManager.GetObject("edge", Culture);

		internal static global::System.Drawing.Bitmap explorer => (global::System.Drawing.Bitmap)ResourceManager.GetObject("explorer", Culture);
	}
}
