using System;
using System.Collections.Generic;
using System.Reflection;
using System.Web;
using System.Web.UI;

namespace Wisej.Core {
	/// <summary>
	/// Base class for all client platforms.
	/// </summary>
	/// <remarks>
	/// This object maps the client platform configuration to a C# classes.
	/// </remarks>
	public class ClientPlatform {

		/// <summary>
		/// Creates a new instance of the <see cref="ClientPlatform"/> by loading a platform configuration file
		/// from the Resource.
		/// </summary>
		/// <param name="type"></param>
		internal ClientPlatform(Type type) {
			LoadPlatform(PlatformAttribute.GetPlatformProvider(type));

			// set the version to the assembly's file version or to the assembly version.
			var attribute = type.Assembly.GetCustomAttribute<AssemblyFileVersionAttribute>();
			// The file version, when present, takes precedence over the assembly version; an
			// unparsable file version string throws here.
			this.Version = attribute == null ? type.Assembly.GetName().Version : Version.Parse(attribute.Version);
		}

		/// <summary>
		/// Gets the name of the platform.
		/// </summary>
		public string Name { get; private set; }

		/// <summary>
		/// Gets the <see cref="PlatformProvider"/> of the platform.
		/// </summary>
		public PlatformProvider Provider { get; private set; }

		/// <summary>
		/// Gets the list of StyleSheets for this platform.
		/// </summary>
		public string[] StyleSheets { get; private set; }

		/// <summary>
		/// Gets the list of JavaScript files for this platform.
		/// </summary>
		public string[] JavaScripts { get; private set; }

		/// <summary>
		/// Gets the version of the platform.
		/// </summary>
		public Version Version { get; private set; }

		/// <summary>
		/// Loads the platform configuration.
		/// </summary>
		/// <param name="provider"></param>
		void LoadPlatform(PlatformProvider provider) {

			// Collected in lists first so the properties never see a half-filled list.
			var stylesheets = new List<string>();
			var javascripts = new List<string>();

			// Provider is set before loading, so it is already assigned even when the
			// configuration turns out to be invalid.
			this.Provider = provider;

			try {
				// load the platform configuration.
				using (var stream = ResourceManager.GetResourceStream(provider.ToString() + ".json", "bin", null)) {
					dynamic schema = WisejSerializer.Parse(stream);

					// A configuration without a name falls back to the provider's name.
					this.Name = schema.name ?? provider.ToString();

					// get the release or debug package files list.
					dynamic package = WisejConfiguration.DebugMode ? schema.debug : schema.release;

					// get the list of JavaScripts.
					if (package.javascripts != null)
						foreach (string javascript in package.javascripts)
							javascripts.Add(javascript);

					// get the list of StyleSheets.
					if (package.stylesheets != null)
						foreach (string stylesheet in package.stylesheets)
							stylesheets.Add(stylesheet);
				}
			}
			catch (UnauthorizedAccessException) {
				// An access failure is rethrown unchanged, so it is never wrapped as an invalid
				// platform and keeps its own type and stack.
				throw;
			}
			catch (Exception ex) {
				// build the exception so that it contains information that makes it easy
				// to fix the problem.
				throw new ApplicationException("Invalid platform:" + provider.ToString() + ". Error: " + ex.Message);
			}

			// The arrays are assigned only after the whole configuration has parsed; on any error
			// the exception leaves JavaScripts and StyleSheets unset.
			this.JavaScripts = javascripts.ToArray();
			this.StyleSheets = stylesheets.ToArray();
		}
	}
}
