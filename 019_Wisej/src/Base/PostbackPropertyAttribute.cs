/*
 * Marks a property as allowed or explicitly refused for postback, and checks a property descriptor
 * for that mark.
 */
using System;
using System.ComponentModel;

namespace Wisej.Base {
	[AttributeUsage(AttributeTargets.Property, Inherited = false, AllowMultiple = false)]
	public class PostbackPropertyAttribute : Attribute {
		public PostbackPropertyAttribute() {
			this.Allow = true;
		}

		public PostbackPropertyAttribute(bool allow) {
			this.Allow = allow;
		}

		public bool Allow {
			get;
			private set;
		}

		static public bool IsPostbackProperty(PropertyDescriptor property) {
			PostbackPropertyAttribute att = (PostbackPropertyAttribute)property.Attributes[typeof(PostbackPropertyAttribute)];
			// A missing attribute or one built with false both yield false.
			return att?.Allow == true;
		}
	}
}
