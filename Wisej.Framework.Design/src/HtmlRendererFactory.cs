/*
 * Decides how the designer creates IWebBrowserRenderer instances: the static constructor first
 * tries to load a plugin assembly from the location DesignerUtils reads, and falls back to
 * WebBrowserRendererFactory when no plugin delegate is set.
 */
using System;
using System.Reflection;

using System.Diagnostics;

namespace Wisej.Design
{
	internal static class HtmlRendererFactory
	{
		static internal Func<IWebBrowserRenderer> CreateRenderer;

		static HtmlRendererFactory()
		{
			LoadExternalRenderer();
			// The ?? keeps a delegate installed by LoadExternalRenderer; it is null only when
			// loading failed or found nothing.
			CreateRenderer = CreateRenderer ?? CreateRendererImpl;
		}

		static private IWebBrowserRenderer CreateRendererImpl()
		{
			return WebBrowserRendererFactory.CreateInstance();
		}

		private static void LoadExternalRenderer()
		{
			try
			{
				var file = DesignerUtils.ReadRendererPluginLocation();
				if(!string.IsNullOrEmpty(file))
				{
					var assembly = Assembly.LoadFrom(file);
					if(assembly != null)
					{
						var type = assembly.GetType("Wisej.Design.HtmlRendererFactory");
						if(type != null)
						{
							var method = type.GetMethod("CreateRenderer", BindingFlags.Static | BindingFlags.Public);
							if(method != null)
							{
								Func<IWebBrowserRenderer> CreateExternalRenderer = () =>
								{
									IWebBrowserRenderer renderer = null;
									try
									{
										renderer = (IWebBrowserRenderer)method.Invoke(null, null);
									}
									catch(Exception ex)
									{
										Trace.TraceError(ex.GetBaseException().Message);
									}
									// A null from the plugin, including after an exception,
									// switches CreateRenderer to the default for good, so the
									// plugin is not called again.
									if(renderer == null)
									{
										// revert to the default renderer.
										renderer = CreateRendererImpl();
										CreateRenderer = () => CreateRendererImpl();
									}
									return renderer;
								};
								CreateRenderer = CreateExternalRenderer;
							}
						}
					}
				}
			}
			catch(Exception ex)
			{
				Trace.TraceError(ex.GetBaseException().Message);
			}
		}
	}
}
