using System;
using System.ComponentModel;
using System.Linq;
using Wisej.Web;

namespace Wisej.Base
{
	/// <summary>
	/// Marks a property as persisted when posting back from the browser to the server.
	/// </summary>
	/// <example>If you don't need to send a property to the client but you need to persist it to the server from the Get 
	/// you can prevent sending that property in the future posts to the server saving bandwidth.
	/// Equally, if you need to send a property back to the server use this attribute.
	/// </example>
	[ApiCategory("General")]
    [AttributeUsage(AttributeTargets.Property, AllowMultiple = false, Inherited = false)]
	public class PostbackPropertyAttribute : Attribute
	{

		/// <summary>
		/// Initializes a new instance of the PostbackPropertyAttribute class.
		/// </summary>
		public PostbackPropertyAttribute()
		{
			// With no argument, the marked property is posted back.
			Allow = true;
		}

		/// <summary>
		/// Initializes a new instance of the PostbackPropertyAttribute class.
		/// </summary>
		public PostbackPropertyAttribute(bool allow)
		{
			// Passing false makes IsPostbackProperty return false, exactly as if the attribute
			// were missing.
			Allow = allow;
		}

		/// <summary>
		/// Gets a value indicating whether the property will be preserved when posting to the server.
		/// </summary>
		public bool Allow { get; private set; }

		/// <summary>
		/// Returns a value indicating whether a property descriptor is marked as a postback type.
		/// </summary>
		public static bool IsPostbackProperty(PropertyDescriptor property)
		{
			// Looks the attribute up through the descriptor's attribute collection, so a null
			// property throws.
			var attr = (PostbackPropertyAttribute)property.Attributes[typeof(PostbackPropertyAttribute)];
			// True only when the attribute is present and Allow is set.
			return (attr != null && attr.Allow);
		}
	}
}
