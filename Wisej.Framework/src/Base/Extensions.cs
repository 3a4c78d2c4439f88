using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing;
using System.Web.UI.Design;
using Wisej.Core;
using Wisej.Core.Design;
using Wisej.Design;
using Wisej.Web;

namespace Wisej.Base
{
    /// <summary>
    /// Extension helpers that work both at design time and at run time. Design-time services are
    /// resolved through the nearest control that has a site.
    /// </summary>
    internal static class Extensions
    {
		/// <summary>
		/// The reflection results for the designer's SelectionManager are cached in static fields
		/// and shared by every call.
		/// </summary>
		private static Delegate _refresh;
		private static Type _selectionManagerType;
		/// <summary>
		/// Once the SelectionManager type has failed to load, this flag stops any further
		/// Type.GetType attempts.
		/// </summary>
		private static bool _selectionManagerNotFound;

		/// <summary>
		/// Returns the design host.
		/// 
		/// If the component is not on the winform host designer, it will try to find the
		/// containing control like TableLayouPanel or FlowLayoutPanel that owns the DesignerHost.
		/// </summary>
		/// <param name="component"></param>
		/// <returns></returns>
		internal static IDesignerHost GetDesignerHost(this IComponent component)
		{
			if (component == null)
				return null;

			// get the first clients component or skip to it's parent
			// if null or not a "control site".
			Control htmlControl = component as Control;

			// A control nested in a container may have no site of its own, so walk up the parents
			// until one has a site.
			for (; htmlControl != null; htmlControl = htmlControl.Parent)
				if (htmlControl.Site != null)
					break;

			// Only a site in design mode yields a host, so at run time this always returns null.
			if (htmlControl != null && htmlControl.Site != null && htmlControl.Site.DesignMode)
				return (IDesignerHost)htmlControl.Site.GetService(typeof(IDesignerHost));

			return null;
		}

		/// <summary>
		/// Returns the physical path to the web application project.
		/// </summary>
		internal static string GetProjectPath(this IComponent component) {

			var designer = GetDesignerHost(component);
			if (designer != null) {

				// When the designer exposes no web application service, fall back to the
				// configured project path.
				var webApp = (IWebApplication)designer.GetService(typeof(IWebApplication));
				if (webApp != null)
					return webApp.RootProjectItem.PhysicalPath;

				return WisejConfiguration.ProjectPath;
			}

			// Outside a designer there is no project path, so an empty string is returned rather
			// than null.
			return string.Empty;
		}

		/// <summary>
		/// Returns the active theme for the current context.
		/// </summary>
		/// <remarks>
		/// Use this call to get the active theme when cross-environment calls are not allowed,
		/// like for example for code running in the design environment.
		/// </remarks>
		internal static Wisej.Core.ClientTheme GetTheme(this IComponent component)
		{
			// return the WinForms theme when running in design mode.
			ClientTheme theme = null;
			var mixin = component as IWisejControl;
			// A component that is not an IWisejControl is handled as in design mode, so the
			// designer's rendering service is tried first.
			if (mixin == null || mixin.DesignMode)
			{
				var host = component.GetDesignerHost();
				if (host != null)
				{
					var service = (IHtmlRenderingService)host.GetService(typeof(IHtmlRenderingService));
					if (service != null)
						theme = service.Theme;
				}
			}

			// Falls back to the application theme when there is no host, no rendering service or
			// no theme from it.
			return theme ?? Wisej.Web.Application.Theme;
		}

		/// <summary>
		/// Returns the active platform for the current context.
		/// </summary>
		/// <remarks>
		/// Use this call to get the active platform when cross-environment calls are not allowed,
		/// like for example for code running in the design environment or in services.
		/// </remarks>
		internal static ClientPlatform GetPlatform(this IWisejControl control)
		{
			// Without an application platform, as in the designer, a platform is built from the
			// control's type.
			return Application.Platform ?? new ClientPlatform(control.GetType());
		}

		/// <summary>
		/// Returns the URL for the resource using the hash code of the image as a cache key.
		/// 
		/// Use it in the get part of image properties for a seamless support of the runtime and design environments.
		/// </summary>
		/// <param name="component">The owner of the resource.</param>
		/// <param name="image">The resource.</param>
		/// <param name="name">The resource type.</param>
		/// <param name="dispose"></param>
		/// <returns></returns>
		internal static string GetImageUrl(this IWisejComponent component, Image image, string name, string version = null, bool dispose = false)
		{
			string result = "";

			if (component.DesignMode)
			{
				// In design mode, an image is embedded as base64 only when the component really
				// has a property called name; otherwise an empty string is returned.
				if (System.ComponentModel.TypeDescriptor.GetProperties(component)[name] != null)
				{
					// generate a base64 image for the designer.
					if (image != null)
						result = ResourceManager.GetImageBase64(image);
				}
			}
			else
			{
				// generate a URL for this image.
				if (version == null)
					version = result.GetHashCode().ToString("X8") + "-" + DateTime.Now.Ticks.ToString("X16");

				// When no version is passed, the ticks part makes each call return a different
				// URL.
				result = ResourceManager.GetComponentResourceUrl(component.Id, name, version, dispose);
			}

			return result;
		}

		/// <summary>
		/// Refreshes the selection frame in the designer to force applying bounds changes.
		/// </summary>
		/// <param name="control"></param>
		[Obsolete("Moved to Wisej.Design.DesignerUtils, kept here for compatibility.")]
		internal static void RefreshDesignerSelection(this ControlBase control)
		{
			// Refreshing the selection is best-effort, so any failure is swallowed.
			try
			{
				var service = control.Site;
				if (service == null)
					return;

				// The type and its Refresh invoker are resolved once; later calls reuse _refresh.
				if (_refresh == null)
				{
					if (_selectionManagerNotFound)
						return;

					_selectionManagerType = Type.GetType("System.Windows.Forms.Design.Behavior.SelectionManager, System.Design, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a", false);
					if (_selectionManagerType == null)
					{
						_selectionManagerNotFound = true;
						return;
					}

					_refresh = LambdaUtils.GetActionInvoker(_selectionManagerType, "Refresh");
				}

				// The selection manager is a service of the control's site; without it there is no
				// selection to refresh.
				var refresh = service.GetService(_selectionManagerType);
				if (refresh == null)
					return;

				_refresh.DynamicInvoke(refresh);
			}
			catch
			{ }
		}
	}
}
