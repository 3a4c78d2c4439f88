namespace Wisej.Base {
	
	using System;
	using System.Collections.Generic;
	using System.Reflection;
	using System.Resources;

	/// <summary>
	/// Provides a common interface for accessing resources and use common code
	/// between .Net framework and Wisej.Net resources.
	/// </summary>
	public static class SR {
		static List<ResourceManager> resources;

		static SR() {
			resources = new List<ResourceManager>();
			// Order sets lookup priority: the first manager returning a non-empty string wins.
			AddResourceManager("Wisej.Web.Design.Resources", "Wisej.Web.Design");
			AddResourceManager("Wisej.Core.Design.Resources", "Wisej.Core.Design");
			AddResourceManager("Wisej.Web.Resources", "Wisej.Web");
			AddResourceManager("Wisej.Core.Resources", "Wisej.Core");
			AddResourceManager("System.Windows.Forms", "System.Windows.Forms");
			AddResourceManager("System.Design", "System.Design");
		}

		private static void AddResourceManager(string baseName, string assemblyName) {
			try {
				// Assemblies that are not present are skipped and any load error is swallowed, so
				// the list may hold fewer managers.
				var asm = Assembly.LoadWithPartialName(assemblyName);
				if (asm != null) {
					var rm = new ResourceManager(baseName, asm);
					resources.Add(rm);
				}
			}
			catch { }
		}

		/// <summary>
		/// Returns the value of the specified string resource.
		/// </summary>
		/// <param name="name">The name of the resource to get.</param>
		public static string GetString(string name) {

			foreach (var rm in resources) {
				try {
					var resource = rm.GetString(name);
					if (!string.IsNullOrEmpty(resource))
						return resource;
				}
				catch { }
			}

			// When no manager has the key, the key itself is returned as the text.
			return name;
		}

		/// <summary>
		/// Returns the formatted value of the specified string resource.
		/// </summary>
		/// <param name="name">The name of the resource to get.</param>
		/// <param name="args">The arguments to be passed to the <see cref="String.Format(string, object[])"/> method.</param>
		public static string GetString(string name, params object[] args) {
			string resource = GetString(name);

			if (args == null || args.Length == 0)
				return resource;

			for (int a = 0; a < args.Length; a++) {
				string strArg = args[a] as string;
				// String arguments over 1024 characters are cut to 1021 plus three dots, keeping
				// them at 1024; the caller's array is modified in place.
				if (strArg != null && strArg.Length > 1024)
					args[a] = strArg.Substring(0, 1021) + "...";
			}
			return string.Format(resource, args);
		}
	}
}
