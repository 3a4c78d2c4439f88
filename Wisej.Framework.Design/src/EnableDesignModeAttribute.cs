using System;

namespace Wisej.Design
{
	/// <summary>
	/// Marks a property whose control the user designs in place inside its container.
	/// </summary>
	[AttributeUsage(AttributeTargets.Property)]
	public class EnableDesignModeAttribute : Attribute
	{
		/// <summary>
		/// Name of the inner control in the designer; the property name when empty.
		/// </summary>
		public string Name { get; set; }

		/// <summary>
		/// Any instance matches any other, so a property filter finds every marked property whatever its name.
		/// </summary>
		public override bool Match(object obj)
		{
			return obj is EnableDesignModeAttribute;
		}
	}
}
