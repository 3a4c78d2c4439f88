using Wisej.Core.Design;

namespace Wisej.Base {
	using Core;
	using System;
	using System.Drawing;
	using System.Web;
	using System.Windows.Forms;
	using System.ComponentModel;
	using System.ComponentModel.Design;
	using System.Reflection;
	using System.Web.UI.Design;

	/// <summary>
	/// Contains internal framework extensions.
	/// </summary>
	internal static class Extensions {

		#region Design-time

		/// <summary>
		/// Returns the IDesignerHost for the given component.
		/// </summary>
		internal static IDesignerHost GetDesignerHost(this IComponent component) {

			if (component == null)
				return null;

			// A child control added at design time may have no site of its own, so walk up the
			// parents until one with a site is found.
			if (component is Control) {
				var control = (Control)component;
				while (control.Site == null && control.Parent != null)
					control = control.Parent;
				component = control;
			}

			// Only a site in design mode yields a designer host; at run time the result is always
			// null.
			if (component.Site != null && component.Site.DesignMode)
				return (IDesignerHost)component.Site.GetService(typeof(IDesignerHost));

			return null;
		}

		/// <summary>
		/// Returns the theme currenlty active.
		/// <para>In design-mode it is retrieved from the current <see cref="IHtmlRenderingService.Theme"/>.</para>
		/// </summary>
		internal static ClientTheme GetTheme(this IComponent component) {
			ClientTheme theme = null;

			var wisejControl = (component as IWisejControl);
			// Non-Wisej components are looked up in the designer as well, since they cannot report
			// design mode themselves.
			if (wisejControl == null || wisejControl.DesignMode) {

				var designer = GetDesignerHost(component);
				if (designer != null) {

					var hrs = (IHtmlRenderingService)designer.GetService(typeof(IHtmlRenderingService));
					if (hrs != null)
						theme = hrs.Theme;
				}
			}

			// Falls back to the application theme whenever the designer has none or the component
			// is not in design mode.
			return (theme ?? ApplicationBase.Theme);
		}

		#endregion

		/// <summary>
		/// Returns the currently connected platform or create a new one if there is no active session.
		/// </summary>
		internal static ClientPlatform GetPlatform(this IWisejControl control) {

			var platform = ApplicationBase.Platform;
			// With no active session there is no connected platform, so one is built from the
			// control type.
			if (platform == null)
				platform = new ClientPlatform(control.GetType());
			return platform;
		}

		internal static string GetImageUrl(this IWisejComponent component, Image image, string name, string version = null, bool dispose = false) {

			var url = "";
			if (component.DesignMode) {

				// Design mode only embeds the image when the component actually exposes a property
				// with this name and an image is given; otherwise the url stays empty.
				var searchDesignerContainer = (TypeDescriptor.GetProperties(component)[name] != null &&
					image != null);

				if (searchDesignerContainer) {
					// return the base64 data of the image when in design mode
					// otherwise the web application could be inaccessible.
					url = ResourceManager.GetImageBase64(image);
				}
			}
			else {

				if (version == null)
					version = url.GetHashCode().ToString("X8") + "-" + DateTime.Now.Ticks.ToString("X16");

				url = ResourceManager.GetComponentResourceUrl(component.Id, name, version, dispose);
			}

			return url;
		}

		static Delegate _refresh;
		static Type _selectionManagerType;
		static bool _selectionManagerNotFound;

		/// <summary>
		/// Refreshes the control in the designer selection border.
		/// </summary>
		/// <param name="control">The control to refresh.</param>
		internal static void RefreshDesignerSelection(this ControlBase control) {

			var site = control.Site;
			if (site == null)
				return;

			// The type lookup and invoker are resolved once and cached in static fields for all
			// later calls.
			if (_refresh == null) {

				// prevent this call to resolve the designer assembly for
				// the rest of the session.
				if (_selectionManagerNotFound)
					return;

				// The type is loaded by name with throwOnError false, so a missing designer
				// assembly yields null instead of an exception.
				_selectionManagerType = Type.GetType("System.Windows.Forms.Design.Behavior.SelectionManager, System.Design, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a", false);

				if (_selectionManagerType == null) {
					// Remembering the failure stops every later call from repeating the assembly
					// lookup.
					_selectionManagerNotFound = true;
					return;
				}

				_refresh = LambdaUtils.GetActionInvoker(_selectionManagerType, "Refresh");
			}

			// The selection manager exists only while a designer hosts the site; without it there
			// is nothing to refresh.
			var mgr = site.GetService(_selectionManagerType);
			if (mgr == null)
				return;

			_refresh.DynamicInvoke(mgr);
		}
	}
}
