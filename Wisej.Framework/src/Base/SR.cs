using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Reflection;
using System.Resources;
using Wisej.Core;
using ResourceManager = System.Resources.ResourceManager;

namespace Wisej.Base;

/// <summary>
/// Provides access to the managed and framework embedded resources with 
/// automatic support to the Wisej.Framework.Design assembly when compiled in Design Mode.
/// </summary>
[EditorBrowsable(EditorBrowsableState.Never)]
public static partial class SR
{
	/// <summary>
	/// Searched in insertion order; the first non-empty match wins.
	/// </summary>
	private static List<ResourceManager> resources;

	static SR()
	{
		resources = new List<ResourceManager>();
		AddResourceManager("Wisej.Resources", "Wisej.Framework, Version=3.0.0.0, Culture=neutral, PublicKeyToken=17bef35e11b84171");
		AddResourceManager("System.Windows.Forms.SR", "Wisej.Framework, Version=3.0.0.0, Culture=neutral, PublicKeyToken=17bef35e11b84171");
		AddResourceManager("System.Windows.Forms", "System.Windows.Forms, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b77a5c561934e089");
		// The design-time tables are registered only in design mode and come after the runtime
		// ones.
		if (WisejConfiguration.DesignMode)
		{
			AddResourceManager("System.Design", "System.Design, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a");
			AddResourceManager("Wisej.Design.Resources", "Wisej.Framework.Design, Version=3.0.0.0, Culture=neutral, PublicKeyToken=17bef35e11b84171");
		}
	}

	private static ResourceManager AddResourceManager(string baseName, string assemblyName)
	{
		if (string.IsNullOrEmpty(baseName) || string.IsNullOrEmpty(assemblyName))
			return null;

		lock (resources)
		{
			try
			{
				// Load failures are swallowed; a missing assembly just leaves its table out.
				var assembly = Assembly.LoadWithPartialName(assemblyName);
				if (assembly != null)
				{
					// check that the specified resources manager is actually
					// embedded with the assembly.
					var items = assembly.GetManifestResourceNames();
					// Only registered when the assembly embeds that table, so later lookups do not
					// probe missing resources.
					if (Array.IndexOf(items, baseName + ".resources") > -1)
					{
						var result = new ResourceManager(baseName, assembly);
						result.IgnoreCase = true;
						resources.Add(result);

						return result;
					}
				}
			}
			catch
			{
			}
		}
		return null;
	}

	private static ResourceManager AddResourceManager(Assembly assembly)
	{
		if (assembly == null)
			return null;

		lock (resources)
		{
			// The assembly's simple name doubles as the base name and as the key against
			// duplicates.
			var baseName = assembly.GetName().Name;
			foreach (var resourceManager in resources)
			{
				// Each assembly's manager is created once and then reused.
				if (resourceManager.BaseName == baseName)
					return resourceManager;
			}

			try
			{
				// Creation does not check the manifest, so lookups may throw; GetString catches
				// that.
				var result = new ResourceManager(baseName, assembly);
				result.IgnoreCase = true;
				resources.Add(result);

				return result;
			}
			catch
			{
			}
		}
		return null;
	}

	/// <summary>
	/// Returns a string with the specified name from the framework resources.
	/// </summary>
	public static string GetString(string name)
	{
		return GetString(null, name);
	}

	/// <summary>
	/// Returns a string with the specified name from the resources managed by the assembly of the specified type.
	/// </summary>
	public static string GetString(Type type, string name)
	{
		// The type's own assembly is searched first, then the shared tables.
		if (type != null)
		{
			var resourceManager = AddResourceManager(type.Assembly);
			if (resourceManager != null)
			{
				try
				{
					var text = resourceManager.GetString(name);
					// An empty string counts as not found and the search goes on.
					if (!string.IsNullOrEmpty(text))
						return text;
				}
				catch
				{
				}
			}
		}

		foreach (var resourceManager in resources)
		{
			try
			{
				var text = resourceManager.GetString(name);
				if (!string.IsNullOrEmpty(text))
					return text;
			}
			catch
			{
			}
		}

		// An unknown key comes back as itself, e.g. "Layout" with no entry returns "Layout".
		return name;
	}

	/// <summary>
	/// Returns the formatted string with the specified name with the provided parameter values from the framework resources.
	/// </summary>
	public static string GetString(string name, params object[] args)
	{
		return GetString(null, name, args);
	}

	/// <summary>
	/// Returns the formatted string with the specified name with the provided parameter values from the assembly corresponding 
	/// to the specified type or from framework resources, in that order.
	/// </summary>
	public static string GetString(Type type, string name, params object[] args)
	{
		var result = GetString(type, name);
		// Without arguments the text is returned unformatted, so braces in it need no escaping.
		if (args == null || args.Length == 0)
			return result;

		return string.Format(result, args);
	}
}
