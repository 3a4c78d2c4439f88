/*
 * Marks an assembly with the license type it runs under; Get reads that mark and falls back to
 * Server when the assembly carries none.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Reflection;

namespace Wisej.License
{
	[Browsable(false)]
	[EditorBrowsable(EditorBrowsableState.Never)]
	[AttributeUsage(AttributeTargets.Assembly, AllowMultiple = false)]
	public class LicenseTypeAttribute : Attribute
	{
		public LicenseTypeAttribute(LicenseType licenseType)
		{
			this.Value = licenseType;
		}
				
		public LicenseType Value { get; private set; }

		internal static LicenseType Get(Assembly assembly)
		{
			if (assembly == null)
				throw new ArgumentNullException("assembly");

			// AllowMultiple is false, so the assembly has at most one such attribute and
			// FirstOrDefault takes it.
			var attribute = assembly.GetCustomAttributes<LicenseTypeAttribute>()
				.FirstOrDefault();

			if (attribute == null)
				return LicenseType.Server;

			return attribute.Value;
		}
	}
}
