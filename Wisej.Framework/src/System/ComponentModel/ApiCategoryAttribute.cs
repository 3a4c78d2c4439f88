using System.ComponentModel;
using System.Linq.Expressions;

namespace System.ComponentModel
{

	/// <summary>
	/// Specifies the API category of a component or property.
	/// </summary>
	[EditorBrowsable(EditorBrowsableState.Never)]
	[AttributeUsage(AttributeTargets.All, Inherited = false, AllowMultiple = true)]
	public class ApiCategoryAttribute : CategoryAttribute
	{
		/// <summary>
		/// The category goes to CategoryAttribute unchanged. Inherited is false, so derived types
		/// do not pick it up.
		/// </summary>
		public ApiCategoryAttribute(string category) : base(category)
		{

		}

		/// <summary>
		/// Gets or sets the name of the type the categorized member is listed under.
		/// </summary>
		public string Context { get; set; }

	}
}
