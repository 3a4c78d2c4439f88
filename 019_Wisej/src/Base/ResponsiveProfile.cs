/*
 * Keeps one responsive profile's property overrides in a dictionary keyed by property name, and in
 * design mode presents the owning collection's responsive properties as its own, so that
 * property-grid edits land in that dictionary instead of on the control. A value equal to the
 * default saved by the control's ResponsiveProfiles collection is removed rather than stored,
 * which leaves only real overrides. SetValue reads the default through Control, so Owner (and with
 * it Control) must be set first. Serialization writes Name and the non-null values, and only when
 * at least one non-null value exists.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Reflection;
using System.Runtime.Serialization;
using System.Security;
using System.Windows.Forms;

namespace Wisej.Base {

	/// <summary>
	/// Represents a responsive design profile.
	/// </summary>
	[Serializable()]
	public class ResponsiveProfile : ICustomTypeDescriptor, ISerializable {

		/// <summary>
		/// Created on first use through Values. HasValues and GetObjectData read the field directly
		/// so they don't allocate it.
		/// </summary>
		Dictionary<string, object> values;
		/// <summary>
		/// Stays null unless the control was sited in design mode when Control was assigned,
		/// because only then is LoadProperties called.
		/// </summary>
		PropertyDescriptorCollection properties;
		ResponsiveProfileCollection _owner;
		ControlBase _control;

		internal ResponsiveProfileCollection Owner {
			get {
				return _owner;
			}
			set {
				if (value == null)
					throw new ArgumentNullException("value");

				// Assigning the same collection again does nothing. A different collection also
				// switches Control to that collection's control.
				if (_owner != value) {
					_owner = value;
					this.Control = value.Control;
				}
			}
		}

		private ControlBase Control {
			get {
				return _control;
			}
			set {
				if (_control != value) {
					_control = value;

					// Descriptors are built only for a control sited in design mode.
					if (value.Site != null &&
						value.Site.DesignMode) {
						this.LoadProperties();
					}
				}
			}
		}

		string _name = "";

		/// <summary>
		/// Initializes a new instance of the <see cref="ResponsiveProfile"/> class.
		/// </summary>
		/// <param name="owner">The owner <see cref="ResponsiveProfileCollection"/>.</param>
		/// <param name="name">The name of the profile.</param>
		public ResponsiveProfile(ResponsiveProfileCollection owner, string name) {

			if (owner == null)
				throw new ArgumentNullException("owner");
			if (string.IsNullOrEmpty(name))
				throw new ArgumentNullException("name");

			this.Name = name;
			this.Owner = owner;
			this.Control = owner.Control;
		}

		/// <summary>
		/// Wraps each responsive property of the owner collection, except Name, so the grid shows
		/// it as browsable under Behavior with a null default. It is also hidden from designer code
		/// serialization, while reads and writes go to this profile.
		/// </summary>
		void LoadProperties() {

			var properties = new List<PropertyDescriptor>();

			foreach (PropertyDescriptor property in this.Owner.Properties) {

				if (property.Name == "Name")
					continue;

				var attributes = new List<Attribute>();
				attributes.Add(System.ComponentModel.BrowsableAttribute.Yes);
				attributes.Add(System.ComponentModel.CategoryAttribute.Behavior);
				attributes.Add(new System.ComponentModel.DefaultValueAttribute(null));
				attributes.Add(System.ComponentModel.DesignerSerializationVisibilityAttribute.Hidden);

				properties.Add(new ReflectedPropertyDescriptor(this, property, attributes.ToArray()));
			}

			this.properties = new PropertyDescriptorCollection(properties.ToArray());
		}

		/// <summary>
		/// Gets or sets the profile name.
		/// </summary>
		public string Name {
			get {
				return _name;
			}
			set {
				_name = value;
			}
		}

		// the collection of property names and values
		internal Dictionary<string, object> Values {
			get {
				if (values == null)
					values = new Dictionary<string, object>();
				return values;
			}
		}

		/// <summary>
		/// A missing name yields null, so null means the property is not overridden.
		/// </summary>
		internal object GetValue(string name) {
			object v = null;
			Values.TryGetValue(name, out v);
			return v;
		}


		internal void SetValue(string name, object value) {

			// A null value gets a null default, so it always removes the entry. For example, with
			// a saved default of 100, setting 100 removes the key, while setting 120 stores 120.
			var defaultValue = (value == null ? null : this.Control.ResponsiveProfiles.GetDefaultValue(name));
			if (object.Equals(value, defaultValue))
				Values.Remove(name);
			else
				Values[name] = value;
		}

		/// <summary>
		/// True only if at least one entry holds a non-null value. An empty or absent dictionary
		/// gives false.
		/// </summary>
		internal bool HasValues() {

			var hasValues = false;

			if (this.values != null && this.values.Count > 0) {
				foreach (var value in this.values) {
					if (value.Value != null) {
						hasValues = true;
						break;
					}
				}
			}

			return hasValues;
		}
		/// <summary>
		/// Returns the profile name.
		/// </summary>
		public override string ToString() {
			return this.Name;
		}

		#region ICustomTypeDescriptor overrides.

		AttributeCollection ICustomTypeDescriptor.GetAttributes() {
			// Passing noCustomTypeDesc keeps TypeDescriptor from calling back into this
			// implementation, which would otherwise recurse.
			return TypeDescriptor.GetAttributes(this, noCustomTypeDesc: true);
		}

		string ICustomTypeDescriptor.GetClassName() {
			return TypeDescriptor.GetClassName(this, noCustomTypeDesc: true);
		}

		string ICustomTypeDescriptor.GetComponentName() {
			return TypeDescriptor.GetComponentName(this, noCustomTypeDesc: true);
		}

		TypeConverter ICustomTypeDescriptor.GetConverter() {
			return TypeDescriptor.GetConverter(this, noCustomTypeDesc: true);
		}

		EventDescriptor ICustomTypeDescriptor.GetDefaultEvent() {
			return TypeDescriptor.GetDefaultEvent(this, noCustomTypeDesc: true);
		}

		PropertyDescriptor ICustomTypeDescriptor.GetDefaultProperty() {
			return TypeDescriptor.GetDefaultProperty(this, noCustomTypeDesc: true);
		}

		object ICustomTypeDescriptor.GetEditor(Type editorBaseType) {
			return TypeDescriptor.GetEditor(this, editorBaseType, noCustomTypeDesc: true);
		}

		EventDescriptorCollection ICustomTypeDescriptor.GetEvents(Attribute[] attributes) {
			return TypeDescriptor.GetEvents(this, attributes, noCustomTypeDesc: true);
		}

		EventDescriptorCollection ICustomTypeDescriptor.GetEvents() {
			return TypeDescriptor.GetEvents(this, noCustomTypeDesc: true);
		}

		PropertyDescriptorCollection ICustomTypeDescriptor.GetProperties(Attribute[] attributes) {
			// The attribute filter is ignored, and the design-time set is returned as is.
			return this.properties;
		}

		PropertyDescriptorCollection ICustomTypeDescriptor.GetProperties() {
			return this.properties;
		}

		object ICustomTypeDescriptor.GetPropertyOwner(PropertyDescriptor prop) {
			return this;
		}

		#endregion

		/// <summary>
		/// Takes its metadata, type and read-only flag from the original control property, but
		/// keeps the value in the owner profile and ignores the component argument.
		/// </summary>
		internal class ReflectedPropertyDescriptor : PropertyDescriptor {

			ResponsiveProfile owner;
			PropertyDescriptor original;

			public ReflectedPropertyDescriptor(ResponsiveProfile owner, PropertyDescriptor original, Attribute[] attributes)
				: base(original, attributes) {
				this.owner = owner;
				this.original = original;
			}

			/// <summary>
			/// A reset is offered only while the profile holds an override.
			/// </summary>
			public override bool CanResetValue(object component) {
				var value = owner.GetValue(Name);
				return (value != null);
			}

			public override Type ComponentType {
				get {
					return this.original.ComponentType;
				}
			}

			public override object GetValue(object component) {
				return owner.GetValue(Name);
			}

			public override bool IsReadOnly {
				get {
					return this.original.IsReadOnly;
				}
			}

			public override Type PropertyType {
				get {
					return this.original.PropertyType;
				}
			}

			public override void ResetValue(object component) {
				// Passing null makes the profile drop the entry.
				owner.SetValue(Name, null);
			}

			public override void SetValue(object component, object value) {
				owner.SetValue(Name, value);
			}

			public override bool ShouldSerializeValue(object component) {

				if (owner != null) {
					var value = owner.GetValue(this.Name);
					// Compares with the control's live value using the object != operator, so the
					// two values are compared by reference.
					return (value != null &&
						value != this.original.GetValue(this.owner.Control));
				}

				return false;
			}
		}

		#region ISerializable interface

		/// <summary>
		/// Initializes a new instance of the <see cref="ResponsiveProfile"/> class from serialized data.
		/// </summary>
		/// <param name="info">The serialization info object.</param>
		/// <param name="context">The streaming context.</param>
		public ResponsiveProfile(SerializationInfo info, StreamingContext context) {
			// Name is taken from its entry, and every other non-null entry becomes an override.
			// Owner and Control stay unset until the collection's Add or Insert assigns Owner.
			var enm = info.GetEnumerator();
			while (enm.MoveNext()) {
				var entry = enm.Current;
				if (entry.Name == "Name") {
					this.Name = (string)entry.Value;
					continue;
				}
				else if (entry.Value != null) {
					this.Values[entry.Name] = entry.Value;
				}
			}
		}

		/// <summary>
		/// Serializes the current object.
		/// </summary>
		/// <param name="info">The serialization info object.</param>
		/// <param name="context">The streaming context.</param>
		[SecurityCritical]
		void ISerializable.GetObjectData(SerializationInfo info, StreamingContext context) {

			// A profile with no non-null values writes nothing, not even its Name.
			if (this.HasValues()) {
				info.AddValue("Name", this.Name);
				foreach (var p in this.Values) {
					if (p.Value != null) {
						info.AddValue(p.Key, p.Value);
					}
				}
			}
		}

		#endregion
	}
}
