using System;
using System.Drawing;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using System.Reflection;
using System.Security.Permissions;
using System.ComponentModel.Design;
using System.Linq;
using EnvDTE;
using Microsoft.VisualStudio.Shell.Interop;

namespace Wisej.Design {
	/// <summary>
	/// Utility class to access the visual studio shell.
	/// </summary>
	internal static class VisualStudioUtils {

		private static Type treeViewColors;
		private static Type serviceProvider;
		private static Type environmentColors;
		private static MethodInfo vsColorThemeGetThemedColor;
		private static MethodInfo imageThemingUtilitiesGetThemedBitmap;

		/// <summary>
		/// Static constructor.
		/// </summary>
		static VisualStudioUtils() {
			// Runs once per AppDomain; if no shell assembly is loaded yet, every lookup below
			// stays null for the rest of the process.
			LoadVisualStudioShellAssemblies();
		}

		/// <summary>
		/// Gets an environment color.
		/// </summary>
		internal static object GetEnvironmentColor(string name) {
			// Null means the shell type was not found, so callers must handle a null result as
			// well as a missing property.
			if (environmentColors == null)
				return null;

			// The color is read from a public static property looked up by name through
			// reflection.
			var color = environmentColors.GetProperty(name);
			if (color != null)
				return color.GetValue(null);
			return null;
		}

		/// <summary>
		/// Gets a treeView color.
		/// </summary>
		internal static object GetTreeViewColor(string name) {
			if (treeViewColors == null)
				return null;

			var color = treeViewColors.GetProperty(name);
			if (color != null)
				return color.GetValue(null);
			return null;
		}

		internal static Color GetThemedColor(this object key) {
			// Color.Empty stands for "no theme available" as well as for a null key.
			if (vsColorThemeGetThemedColor == null || key == null) {
				return Color.Empty;
			}
			return (Color)vsColorThemeGetThemedColor.Invoke(null, new object[] { key });
		}

		internal static Image GetThemedBitmap(Bitmap image, Color backgroundColor) {
			// Without the shell method the image comes back unthemed, as the same instance that
			// was passed in.
			if (imageThemingUtilitiesGetThemedBitmap != null) {
				return (Image)imageThemingUtilitiesGetThemedBitmap.Invoke(null, new object[] { image, backgroundColor });
			}
			return image;
		}

		/// <summary>
		/// Uses the renderer registered under this style name by the IDE, or a default professional
		/// renderer when there is none.
		/// </summary>
		internal static ToolStripRenderer GetToolStripProfessionalRenderer(IUIService uiSvc, string name) {
			if (uiSvc != null) {
				var renderer = uiSvc.Styles[name] as ToolStripRenderer;
				if (renderer != null)
					return renderer;
			}

			return new ToolStripProfessionalRenderer();
		}

		/// <summary>
		/// Renders the tool strip like the IDE's tool windows.
		/// </summary>
		internal static void UpdateToolStripUI(this ToolStrip toolStrip, IUIService uiSvc) {
			toolStrip.Renderer = GetToolStripProfessionalRenderer(uiSvc, "VsToolWindowRenderer");
		}

		/// <summary>
		/// Gets the themed background color of the toolbox and property grid, or Color.Empty outside the IDE.
		/// </summary>
		internal static Color GetVisualStudioToolboxBackgroundColor() {
			return GetThemedColor(GetEnvironmentColor("ToolboxBackgroundColorKey"));
		}

		/// <summary>
		/// Gets the themed background color of the IDE's dialogs, or Color.Empty outside the IDE.
		/// </summary>
		internal static Color GetVisualStudioDialogColor() {
			return GetThemedColor(GetEnvironmentColor("SystemButtonFaceColorKey"));
		}

		/// <summary>
		/// Gets the IVsHierarchy service for the specified project.
		/// </summary>
		internal static IVsHierarchy GetIVsHierarchy(IServiceProvider provider, global::EnvDTE.Project project) {
			IVsHierarchy hierarchy = null;

			if (provider == null)
				throw new ArgumentNullException("provider");
			if (project == null)
				throw new ArgumentNullException("project");

			var solution = (IVsSolution)provider.GetService(typeof(IVsSolution));
			if (solution == null)
				return null;
			// The hierarchy stays null when the solution does not know the project's unique name;
			// the HRESULT is ignored.
			solution.GetProjectOfUniqueName(project.UniqueName, out hierarchy);
			
			return hierarchy;
		}

		/// <summary>
		/// Loads the shortcuts to the Visual Studio shell assemblies.
		/// </summary>
		private static void LoadVisualStudioShellAssemblies() {

			// lets see if any of the Visual Studio assemblies are loaded already in this AppDomain.
			try {

                var assemblies = AppDomain.CurrentDomain.GetAssemblies();
                // Picks the first assembly whose name is "Microsoft.VisualStudio.Shell." followed
                // by a numeric suffix, such as "Microsoft.VisualStudio.Shell.15.0", so the code
                // binds to whichever shell version is loaded without referencing it.
                Assembly assembly = assemblies.FirstOrDefault(a => {
                    var name = a.GetName().Name;

                    // vs2012 = 11, vs2013 = 12, vs2015 = 14, vs2017 = 15
                    if (name.StartsWith("Microsoft.VisualStudio.Shell.")) {
                        name = name.Substring("Microsoft.VisualStudio.Shell.".Length);
                        float version = 0;
                        if (float.TryParse(name, out version))
                            return true;
                    }
                    return false;
                });

                // create the shortcuts to the VS Shell assemblies.
                if (assembly != null) {
					var vsColorTheme = assembly.GetType("Microsoft.VisualStudio.PlatformUI.VSColorTheme");
					if(vsColorTheme != null) {
						vsColorThemeGetThemedColor = vsColorTheme.GetMethod("GetThemedColor", BindingFlags.Static | BindingFlags.Public);
					}

					var imageThemingUtilities = assembly.GetType("Microsoft.VisualStudio.PlatformUI.ImageThemingUtilities");
					if (imageThemingUtilities != null) {
						// The exact signature (Bitmap, Color) is requested so an overload with
						// other parameters cannot be picked by mistake.
						imageThemingUtilitiesGetThemedBitmap = imageThemingUtilities.GetMethod("GetThemedBitmap", BindingFlags.Static | BindingFlags.Public, null, new Type[] { typeof(Bitmap), typeof(Color) }, null);
					}

					serviceProvider = assembly.GetType("Microsoft.VisualStudio.Shell.ServiceProvider");
					treeViewColors = assembly.GetType("Microsoft.VisualStudio.PlatformUI.TreeViewColors");
					environmentColors = assembly.GetType("Microsoft.VisualStudio.PlatformUI.EnvironmentColors");
				}
			} catch { }
		}
	}
}
