using System.ComponentModel;
using System.Linq.Expressions;
using System.Reflection;

namespace System
{
	/// <summary>
	/// Specifies the Visual Studio Toolbox category for the controls in an assembly.
	/// </summary>
	/// <remarks>
	/// Apply this attribute to the Assembly to enable the IDE Toolbox interface for the custom controls.
	/// </remarks>
	[AttributeUsage(AttributeTargets.Assembly)]
	public class ToolboxCategoryAttribute : Attribute
	{
		/// <summary>
		/// Specifies the toolbox category name to display for the components and controls in the class library project.
		/// </summary>
		/// <param name="category"></param>
		public ToolboxCategoryAttribute(string category)
		{
			// The category is fixed at construction time. The private setter keeps it read-only
			// from outside.
			this.Category = category;
		}

		/// <summary>
		/// Gets the toolbox category name. 
		/// </summary>
		public string Category { get; private set; }

		/// <summary>
		/// Returns null when the assembly has no ToolboxCategoryAttribute. AttributeUsage allows at
		/// most one on an assembly.
		/// </summary>
		internal static string GetToolboxCategory(Reflection.Assembly assembly)
		{
			return assembly.GetCustomAttribute<ToolboxCategoryAttribute>()?.Category;
		}
	}
}
