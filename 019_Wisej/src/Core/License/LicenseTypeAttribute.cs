using System;
using System.Linq;
using System.Reflection;

namespace Wisej.Core.License
{
	/// <summary>
	/// Applies a license type to an assembly.
	/// </summary>
	[AttributeUsage(AttributeTargets.Assembly, AllowMultiple = false)]
	internal class LicenseTypeAttribute : Attribute
	{
		/// <summary>
		/// Creates a new instance of the LicenseTypeAttribute.
		/// </summary>
		/// <param name="licenseType">The license type for this assembly.</param>
		public LicenseTypeAttribute(LicenseType licenseType)
		{
			this.Value = licenseType;
		}

		/// <summary>
		/// Gets the assembly license type.
		/// </summary>
		public LicenseType Value { get; private set; }

		internal static LicenseType Get(Assembly assembly)
		{
			if (assembly == null)
				throw new ArgumentNullException("assembly");

			var lta = assembly.GetCustomAttributes<LicenseTypeAttribute>().FirstOrDefault();
			if (lta != null)
				return lta.Value;

			// Invalid makes Save and Read throw, and Step 4 never flags Invalid as a wrong
			// product.
			return LicenseType.Invalid;
		}
	}
}
