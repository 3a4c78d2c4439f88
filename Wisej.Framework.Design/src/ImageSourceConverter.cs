using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Design;
using Wisej.Core;
using Wisej.Core.Design;

namespace Wisej.Design
{
	/// <summary>
	/// Converter of the ImageSource properties: a text value, with the image names of the theme
	/// of the designer (or of the application) offered in the drop-down list.
	/// </summary>
	public class ImageSourceConverter : StringConverter
	{
		public override bool GetStandardValuesSupported(ITypeDescriptorContext context)
		{
			return true;
		}

		/// <summary>
		/// Any text is accepted: a theme image, a file, a URL or an embedded resource.
		/// </summary>
		public override bool GetStandardValuesExclusive(ITypeDescriptorContext context)
		{
			return false;
		}

		public override StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
		{
			var names = new List<string>();
			var images = GetTheme(context)?.Images as DynamicObject;
			if (images != null)
			{
				foreach (var member in images)
				{
					if (member.Name != "baseUrl")
						names.Add(member.Name);
				}
			}
			names.Sort();
			return new StandardValuesCollection(names);
		}

		private static ClientTheme GetTheme(ITypeDescriptorContext context)
		{
			var host = context?.GetService(typeof(IDesignerHost)) as IDesignerHost;
			var service = host?.GetService(typeof(IHtmlRenderingService)) as IHtmlRenderingService;
			return service?.Theme ?? Wisej.Web.Application.Theme;
		}
	}
}
