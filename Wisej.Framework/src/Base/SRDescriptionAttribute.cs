using System;
using System.ComponentModel;

namespace Wisej.Base;

/// <summary>
/// Specifies a description for a property or event. Use SRDescriptionAttribute instead of DescriptionAttribute.
/// </summary>
[AttributeUsage(AttributeTargets.All)]
[EditorBrowsable(EditorBrowsableState.Never)]
public class SRDescriptionAttribute : DescriptionAttribute
{
	private Type type;
	private string typeName;
	private bool replaced;

	/// <summary>
	/// Initializes a new instance of the SRDescriptionAttribute class.
	/// </summary>
	/// <param name="description">The description text.</param>
	public SRDescriptionAttribute(string description) : base(description)
	{
	}

	/// <summary>
	/// Initializes a new instance of the SRDescriptionAttribute class.
	/// </summary>
	/// <param name="description">The description text.</param>
	/// <param name="type">The type of the resources to retrieve the description from.</param>
	public SRDescriptionAttribute(string description, Type type) : base(description)
	{
		this.type = type;
	}

	/// <summary>
	/// Initializes a new instance of the SRDescriptionAttribute class.
	/// </summary>
	/// <param name="description">The description text.</param>
	/// <param name="type">The full name of the type of the resources to retrieve the description from.</param>
	public SRDescriptionAttribute(string description, string type) : base(description)
	{
		this.typeName = type;
	}

	/// <summary>
	/// Gets the value stored in this attribute.
	/// </summary>
	public override string Description
	{
		get
		{
			// load this on demand when the value is accessed first 
			// to give the chance to the SR class to attach itself
			// to the requested type defined by the resource manager.
			if (!replaced)
			{
				if (!string.IsNullOrEmpty(this.typeName))
				{
					// An unresolvable type name gives null and the lookup uses the shared tables
					// only.
					this.type = Type.GetType(this.typeName, false);
				}

				replaced = true;
				// The text passed to the constructor is the resource key, replaced by the
				// localized text or kept when none is found.
				DescriptionValue = SR.GetString(this.type, base.Description);
			}
			return base.Description;
		}
	}
}
