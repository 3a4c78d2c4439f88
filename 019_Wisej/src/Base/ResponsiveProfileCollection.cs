using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Reflection;

namespace Wisej.Base {

	/// <summary>
	/// Represents a list of <see cref="ResponsiveProfile"/> elements.
	/// </summary>
	[Serializable()]
	[Editor("Wisej.Core.Design.ResponsiveProfileCollectionEditor, Wisej.Core.Design", typeof(System.Drawing.Design.UITypeEditor))]
	public class ResponsiveProfileCollection : List<ResponsiveProfile>, System.Collections.IList {

		Dictionary<string, object> defaultValues;
		Dictionary<string, bool> defaultSerialize;
		PropertyDescriptorCollection _properties;

		internal ControlBase Control { get; private set; }

		/// <summary>
		/// Initializes a new instance of the <see cref="ResponsiveProfileCollection"/> class with the owner <see cref="ControlBase"/>.
		/// </summary>
		/// <param name="control">The owner <see cref="ControlBase"/>.</param>
		public ResponsiveProfileCollection(ControlBase control)
			: base() {

			if (control == null)
				throw new ArgumentNullException("control");

			this.Control = control;
		}

		#region IList implementation

		/// <summary>
		/// Gets or sets the element with the given name.
		/// </summary>
		/// <param name="name">The name of the responsive profile.</param>
		public new ResponsiveProfile this[string name] {
			// Returns the first profile with a matching name, or null when none matches.
			get {
				foreach (var item in this) {
					if (item.Name == name)
						return item;
				}
				return null;
			}
		}

		/// <summary>
		/// Get or create an instance of the profile with the given name.
		/// </summary>
		/// <param name="name">The name of the profile.</param>
		/// <returns>The new or existing <see cref="ResponsiveProfile"/> instance.</returns>
		public ResponsiveProfile Create(string name) {

			// Create never adds a second profile with an existing name.
			var rp = this[name];
			if (rp == null) {
				rp = new ResponsiveProfile(this, name);
				base.Add(rp);
			}

			return rp;
		}

		/// <summary>
		/// Returns true if the collection contains the profile with the given name.
		/// </summary>
		/// <param name="name">The name of the profile.</param>
		public bool Contains(string name) {
			foreach (var item in this) {
				if (item.Name == name)
					return true;
			}
			return false;
		}

		/// <summary>
		/// Returns true if the collection contains the given element.
		/// </summary>
		/// <param name="item">The instance of the profile.</param>
		public new bool Contains(ResponsiveProfile item) {
			return Contains(item.Name);
		}

		/// <summary>
		/// Adds a <see cref="ResponsiveProfile"/> to the collection.
		/// </summary>
		/// <param name="item">The profile to add.</param>
		public new void Add(ResponsiveProfile item) {
			// Each add path sets the owner first so the profile is bound to this collection's
			// control before it is listed.
			item.Owner = this;
			base.Add(item);
		}

		/// <summary>
		/// Adds a range of objects to the collection.
		/// </summary>
		/// <param name="collection">The collection to add.</param>
		public new void AddRange(IEnumerable<ResponsiveProfile> collection) {

			foreach (var item in collection) {
				// The collection is enumerated twice, once here and once by the base AddRange, so
				// it must yield the same items both times.
				item.Owner = this;
			}

			base.AddRange(collection);
		}

		/// <summary>
		/// Inserts an element into the collection at the specified index.
		/// </summary>
		/// <param name="index">The index where the item is to be inserted.</param>
		/// <param name="item">The element to add.</param>
		public new void Insert(int index, ResponsiveProfile item) {
			item.Owner = this;
			base.Insert(index, item);
		}

		/// <summary>
		/// Removes from the collection the profile with the given name. Does nothing if the profile is not present in the collection.
		/// </summary>
		/// <param name="name">The name of the profile to remove from the collection.</param>
		public void Remove(string name) {
			var index = this.FindIndex(o => o.Name == name);
			if (index > -1)
				this.RemoveAt(index);
		}

		/// <summary>
		/// Inserts the elements of a collection into the collection at the specified index.
		/// </summary>
		/// <param name="index">The start index.</param>
		/// <param name="collection">The collection to insert.</param>
		public new void InsertRange(int index, IEnumerable<ResponsiveProfile> collection) {

			foreach (var item in collection) {
				item.Owner = this;
			}

			base.InsertRange(index, collection);
		}

		#endregion

		internal PropertyDescriptorCollection Properties {
			get {
				if (_properties == null)
					LoadProperties(TypeDescriptor.GetProperties(Control));
				return _properties;
			}
		}

		internal void LoadProperties(System.Collections.IDictionary properties) {

			// A null or empty dictionary leaves the cached properties untouched, so the Properties
			// getter tries again on next access.
			if (properties != null && properties.Count > 0) {

				var properties2 = new List<PropertyDescriptor>();
				foreach (PropertyDescriptor property in properties.Values)
					if (ResponsivePropertyAttribute.IsResponsiveProperty(property))
						properties2.Add(property);

				// Only properties marked with ResponsivePropertyAttribute are kept, in a read-only
				// collection.
				_properties = new PropertyDescriptorCollection(properties2.ToArray(), readOnly: true);
			}
		}

		internal void SaveDefaultValues() {

			var component = this.Control;
			// Control is dereferenced here before the null check below.
			var designMode = (Control.Site != null && Control.Site.DesignMode);

			if (component != null) {
				foreach (PropertyDescriptor property in Properties) {
					var value = property.GetValue(component);
					// Current control values become the defaults that profiles compare against and
					// that LoadDefaultProfile restores.
					DefaultValues[property.Name] = value;

					// this information is needed when saving the default profile to 
					// generate the right css. 
					if (designMode)
						DefaultSerialize[property.Name] = property.ShouldSerializeValue(component);
				}
			}
		}

		internal void LoadResponsiveProfile(string name) {

			var component = Control;
			if (component != null) {
				var rp = this[name];
				// Only non-null profile values are applied, so properties the profile does not set
				// keep their current values.
				if (rp != null && rp.HasValues()) {
					foreach (PropertyDescriptor property in Properties) {
						var value = rp.GetValue(property.Name);
						if (value != null) {
							property.SetValue(component, value);
						}
					}
				}
			}
		}

		internal void LoadDefaultProfile() {

			var component = Control;
			if (component != null) {
				foreach (PropertyDescriptor property in Properties) {
					// The indexer throws if SaveDefaultValues or SetDefaultValue has not stored
					// this property; null defaults are not applied.
					var value = DefaultValues[property.Name];
					if (value != null) {
						property.SetValue(component, value);
					}
				}
			}
		}

		Dictionary<string, object> DefaultValues {
			get {
				if (defaultValues == null)
					defaultValues = new Dictionary<string, object>();
				return defaultValues;
			}
		}

		Dictionary<string, bool> DefaultSerialize {
			get {
				if (defaultSerialize == null)
					defaultSerialize = new Dictionary<string, bool>();
				return defaultSerialize;
			}
		}

		/// <summary>
		/// Returns null when no default was saved, unlike DefaultValues which would throw.
		/// </summary>
		internal object GetDefaultValue(string name) {
			object value = null;
			if (this.defaultValues != null)
				this.defaultValues.TryGetValue(name, out value);
			return value;
		}

		internal bool GetDefaultSerialize(string name) {
			// Missing entries read as false, meaning not serialized.
			bool value = false;
			if (this.defaultSerialize != null)
				this.defaultSerialize.TryGetValue(name, out value);
			return value;
		}

		internal void SetDefaultValue(string name, object value, bool serialize) {
			DefaultValues[name] = value;
			DefaultSerialize[name] = serialize;
		}

		internal bool ShouldSerializeProfile(string name) {

			var rp = this[name];
			if (rp == null)
				return false;

			return rp.HasValues();
		}

		/// <summary>
		/// Adds the specified item to the collection.
		/// </summary>
		int System.Collections.IList.Add(object value) {
			this.Add((ResponsiveProfile)value);
			// Add always appends, so the new index is the last one.
			return this.Count - 1;
		}

		/// <summary>
		/// Removes all elements from the collection.
		/// </summary>
		void System.Collections.IList.Clear() {
			this.Clear();
		}

		/// <summary>
		/// Inserts an element into the collection at the specified index.
		/// </summary>
		void System.Collections.IList.Insert(int index, object value) {
			this.Insert(index, (ResponsiveProfile)value);
		}

		bool System.Collections.IList.IsFixedSize {
			get {
				return false;
			}
		}

		bool System.Collections.IList.IsReadOnly {
			get {
				return false;
			}
		}

		void System.Collections.IList.Remove(object value) {
			// Resolves to the generic List Remove, which matches by reference, not by name.
			this.Remove((ResponsiveProfile)value);
		}

		void System.Collections.IList.RemoveAt(int index) {
			this.RemoveAt(index);
		}

		bool System.Collections.IList.Contains(object value) {
			return this.Contains((ResponsiveProfile)value);
		}
	}
}
