using System;
using System.Reflection;

namespace Wisej.Core
{
	/// <summary>
	/// Indicates that an assembly uses embedded resources through the Wisej.Core.Resources class.
	/// </summary>
	/// <example>
	/// <code lang="C#"><![CDATA[
	/// [assembly:WisejResources("xyz*.*, abc.*, texture.*")]
	/// [assembly:WisejResources("xyz*.*, abc.*, texture.*", "Sounds")]
	/// ]]></code>
	/// </example>
	[AttributeUsage(AttributeTargets.Assembly)]
	public class WisejResourcesAttribute : Attribute
	{
		/// <overloads>
		/// Constructors for the <see cref="WisejResourcesAttribute"/> class.
		/// </overloads>
		/// <summary>
		/// Constructor.
		/// </summary>
		/// <remarks>
		/// The default constructor leaves the exclude list empty.
		/// </remarks>
		public WisejResourcesAttribute()
		{
		}

		/// <summary>
		/// Constructor that allows to exclude resources.
		/// </summary>
		/// <param name="ExcludeList">
		///	A comma-separated list of resources to be excluded.
		/// </param>
		/// <example>
		/// <code lang="C#"><![CDATA[
		/// [assembly:WisejResources("xyz*.*, abc.*, texture.*")]
		/// ]]></code>
		/// </example>
		public WisejResourcesAttribute(String ExcludeList = null)
		{
			this.ExcludeList = ExcludeList;
		}

		/// <summary>
		/// Constructor that allows to exclude resources and select a root folder name
		/// for the resources.
		/// </summary>
		/// <param name="ExcludeList">
		///	A comma-separated list of resources to be excluded.
		/// </param>
		/// <param name="RootName">
		/// The root folder name for the resources.
		/// </param>
		/// <example>
		///	<code lang="C#"><![CDATA[
		///	[assembly:WisejResources("xyz*.*, abc.*, texture.*", "Sounds")]
		///	]]></code>
		/// </example>
		public WisejResourcesAttribute(String ExcludeList = null, String RootName = null)
		{
			this.RootName = RootName;
			this.ExcludeList = ExcludeList;
		}

		/// <summary>
		/// Starts empty rather than null so the default constructor leaves a usable value without
		/// running the setter.
		/// </summary>
		String _excludeList = String.Empty;
		public String ExcludeList
		{
			get => _excludeList;
			private set
			{
				// A null list becomes empty, which the steps below turn into ",".
				value = value ?? String.Empty;
				// All spaces are removed, so "xyz*.*, abc.*" becomes "xyz*.*,abc.*"; names
				// containing spaces cannot be matched as written.
				value = value.Replace(" ", "");
				// The list is wrapped in commas, giving ",xyz*.*,abc.*,", so every entry,
				// including the first and last, is bounded by commas on both sides.
				if (!value.StartsWith(","))
				{
					value = "," + value;
				}
				if (!value.EndsWith(","))
				{
					value = value + ",";
				}
				_excludeList = value;
			}
		}

		public String RootName { get; private set; }

		public static WisejResourcesAttribute GetAttribute(Assembly assembly)
		{
			var assemblyAttributes =
				assembly.GetCustomAttributes(typeof(WisejResourcesAttribute), inherit: false);

			// A null or empty result means the assembly carries no marker.
			if (assemblyAttributes == null || assemblyAttributes.Length == 0)
			{
				return null;
			}

			// AttributeUsage leaves AllowMultiple false, so at most one instance is expected and
			// the first is taken.
			var attribute = (WisejResourcesAttribute)assemblyAttributes[0];
			return attribute;
		}

		internal static bool HasResources(Assembly assembly)
		{
			var attribute = WisejResourcesAttribute.GetAttribute(assembly);
			return attribute != null;
		}
	}
}
