/*
 * Stamps an assembly with a release date; Get returns it, or DateTime.MaxValue when the attribute
 * is absent.
 */
using System;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Reflection;

namespace Wisej.License
{
	[Browsable(false)]
	[EditorBrowsable(EditorBrowsableState.Never)]
	[AttributeUsage(AttributeTargets.Assembly, AllowMultiple = false)]
	public class ReleaseDateAttribute : Attribute
	{
		public ReleaseDateAttribute(string date)
		{
			// A null string yields DateTime.MinValue; other text is parsed with the invariant
			// culture, so its reading does not depend on the machine's locale, and text that
			// cannot be parsed throws a FormatException.
			this.Value = date == null ? DateTime.MinValue : DateTime.Parse(date, CultureInfo.InvariantCulture);
		}

		public DateTime Value { get; private set; }

		internal static DateTime Get(Assembly assembly)
		{
			if (assembly == null)
				throw new ArgumentNullException("assembly");

			var attribute = assembly.GetCustomAttributes<ReleaseDateAttribute>()
				.FirstOrDefault();
			if (attribute != null)
				return attribute.Value;

			return DateTime.MaxValue;
		}

	}
}
