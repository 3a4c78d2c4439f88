/*
 * Lets a profile property be edited by name: ConvertFrom finds the typed name among the known
 * profiles, ConvertTo writes the name back, and the drop-down lists the same profiles. Parsing and
 * the drop-down both go through GetProfiles, so they agree on which names exist.
 */
using System;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using Wisej.Core;

namespace Wisej.Design
{
	/// <summary>
	/// Converts a <see cref="ClientProfile"/> to and from its name; the names are the profiles of the
	/// project, given by the designer's <see cref="ResponsiveProfileService"/>.
	/// </summary>
	public class ResponsiveClientProfileConverter : TypeConverter
	{
		public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
		{
			return sourceType == typeof(string) || base.CanConvertFrom(context, sourceType);
		}

		public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
		{
			if (value is string name)
			{
				name = name.Trim();
				// Blank text means no profile, null, not the default one.
				if (name.Length == 0)
					return null;

				// Case and surrounding spaces are ignored: " phone " finds a profile named
				// "Phone"; the first match wins and the default profile comes first.
				var profile = GetProfiles(context).FirstOrDefault(p => string.Equals(p.Name, name, StringComparison.OrdinalIgnoreCase));
				if (profile == null)
					throw new ArgumentException(string.Format("Profile '{0}' not found.", name));

				return profile;
			}
			return base.ConvertFrom(context, culture, value);
		}

		public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
		{
			if (destinationType == typeof(string))
			{
				// Null becomes empty text, which ConvertFrom turns back into null.
				if (value == null)
					return string.Empty;
				if (value is ClientProfile profile)
					return profile.Name ?? string.Empty;
			}
			return base.ConvertTo(context, culture, value, destinationType);
		}

		public override bool GetStandardValuesSupported(ITypeDescriptorContext context)
		{
			return true;
		}

		public override bool GetStandardValuesExclusive(ITypeDescriptorContext context)
		{
			// Only the listed profiles can be picked; the list is built again on each call.
			return true;
		}

		public override StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
		{
			return new StandardValuesCollection(GetProfiles(context));
		}

		/// <summary>
		/// The default profile followed by the project's profiles.
		/// </summary>
		private static ClientProfile[] GetProfiles(ITypeDescriptorContext context)
		{
			var service = context?.GetService(typeof(ResponsiveProfileService)) as ResponsiveProfileService;
			// Without the service only the default profile is offered.
			var profiles = service?.Profiles ?? new ClientProfile[0];
			// A project profile named like the default is dropped, so the default appears once.
			return new[] { ClientProfile.Default }
				.Concat(profiles.Where(p => !string.Equals(p.Name, ClientProfile.Default.Name, StringComparison.OrdinalIgnoreCase)))
				.ToArray();
		}
	}
}
