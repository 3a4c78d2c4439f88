using System.Configuration;
using System.Web.UI.Design;
using System.Web.Configuration;
using System.Web.UI;

namespace Wisej.Core {
	/// <summary>
	/// Reads the WisejConfiguration section in web.config.
	/// </summary>
	internal static class WisejConfiguration {
		private static string _licenseKey;

		public static string LicenseKey {
			get {
				// Once the key is set through the property, the configuration is no longer read;
				// until then it is read again on every access.
				if (_licenseKey == null)
					return GetValue("Wisej.LicenseKey", "");
				else
					return _licenseKey;
			}
			set {
				_licenseKey = value;
			}
		}

		public static string DefaultTheme {
			get {
				return GetValue("Wisej.DefaultTheme", "Blue-1");
			}
		}

		private static bool? debugMode;
		public static bool DebugMode {
			get {
				if (debugMode == null) {
					var compilation = WebConfigurationManager.GetSection("system.web/compilation") as System.Web.Configuration.CompilationSection;
					// The compilation debug flag is read once and cached; a missing section means
					// false.
					debugMode = compilation == null ? false : compilation.Debug;
				}
				return debugMode.Value;
			}
			internal set {
				debugMode = value;
			}
		}

		static WisejConfiguration() {
			ProjectPath = string.Empty;
		}

		/// <summary>
		/// Gets whether the code is running under VisualStudio.
		/// </summary>
		internal static bool DesignMode { get; set; }

		/// <summary>
		/// Gets the absolute path to the project.
		/// </summary>
		internal static string ProjectPath { get; set; }

		/// <summary>
		/// Gets the assembly name.
		/// </summary>
		internal static string AssemblyName { get; set; }

		/// <summary>
		/// Gets the default namespace of the assembly (as defined in the project properties).
		/// </summary>
		internal static string DefaultNamespace { get; set; }

		internal static string LocalHost { get; set; }

		internal static IWebApplication WebApplication { get; set; }

		private static string GetValue(string name, string defaultValue = "") {
			string value = null;

			// When a design-time web application is present its web.config is opened directly
			// instead of the running application's settings.
			if (WebApplication != null) {
				var config = WebApplication.OpenWebConfiguration(true);
				if (config != null) {
					var setting = config.AppSettings.Settings[name];
					value = setting != null ? setting.Value : null;
				}
			}
			else {
				value = WebConfigurationManager.AppSettings[name];
			}


			// An empty setting is treated like a missing one and gets the default.
			if (string.IsNullOrEmpty(value))
				value = defaultValue;

			return value;
		}
	}
}
