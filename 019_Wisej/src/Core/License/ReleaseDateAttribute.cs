using System;
using System.Globalization;
using System.Linq;
using System.Reflection;

namespace Wisej.Core.License
{
	/// <summary>
	/// Applies a release date to a DLL.
	/// </summary>
	[AttributeUsage(AttributeTargets.Assembly, AllowMultiple = false)]
	internal class ReleaseDateAttribute : Attribute
	{
		/// <summary>
		/// Creates a new instance of the ReleaseDateAttribute.
		/// </summary>
		/// <param name="date">The assembly release date.</param>
		public ReleaseDateAttribute(string date)
		{
			// A null date gives MinValue, which makes every expiration date pass the release
			// check.
			this.Value = date == null ? DateTime.MinValue : DateTime.Parse(date, CultureInfo.InvariantCulture);
		}

		/// <summary>
		/// Gets the assembly release date.
		/// </summary>
		public DateTime Value { get; private set; }

		internal static DateTime Get(Assembly assembly)
		{
			if (assembly == null)
				throw new ArgumentNullException("assembly");

			var rda = assembly.GetCustomAttributes<ReleaseDateAttribute>().FirstOrDefault();
			if (rda != null)
				return rda.Value;

			// With no attribute the release date is MaxValue, so any paid license fails the
			// release date check and goes to the server.
			return DateTime.MaxValue;
		}
	}
}
