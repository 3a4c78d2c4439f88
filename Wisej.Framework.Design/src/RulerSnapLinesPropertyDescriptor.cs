using System;
using System.ComponentModel;
using System.Drawing;
using System.Linq;

namespace Wisej.Design
{
	/// <summary>
	/// Provides an implementation of the <see cref="T:PropertyDescriptor"/> class.
	/// </summary>
	class RulerSnapLinesPropertyDescriptor : PropertyDescriptor
	{
		/// <summary>
		/// Set to true on the first Point[] assignment, so the update notification is sent only
		/// once for each descriptor instance.
		/// </summary>
		private bool firstTime;
		private DocumentDesigner designer;

		/// <summary>
		/// Initializes a new instance of the <see cref="T:RulerSnapLinesPropertyDescriptor"/> class.
		/// </summary>
		/// <param name="designer">The document designer that initialized this property descriptor.</param>
		/// <param name="name">The name of the property.</param>
		/// <param name="attributes">The attributes of the property.</param>
		public RulerSnapLinesPropertyDescriptor(DocumentDesigner designer, string name, Attribute[] attributes) : base(name, attributes)
		{
			this.designer = designer;
		}

		/// <summary>
		/// Not implemented.
		/// </summary>
		/// <param name="component">The component to test for reset capability.</param>
		/// <returns>false.</returns>
		public override bool CanResetValue(object component)
		{
			return false;
		}

		/// <summary>
		/// Gets the component type used to extend the property.
		/// </summary>
		/// <value>The type <see cref="T:DocumentDesigner"/>.</value>
		public override Type ComponentType
		{
			get { return typeof(DocumentDesigner); }
		}

		/// <summary>
		/// Returns whether this property is read-only.
		/// </summary>
		/// <value><c>false</c></value>
		public override bool IsReadOnly
		{
			get { return false; }
		}

		/// <summary>
		/// Gets the type of the property.
		/// </summary>
		/// <value>An instance of type Point[]</value>
		public override Type PropertyType
		{
			get { return typeof(Point[]); }
		}

		/// <summary>
		/// Not implemented.
		/// </summary>
		/// <param name="component">The <see cref="T:System.Object"/> that needs to be reset.</param>
		public override void ResetValue(object component)
		{
		}

		/// <summary>
		/// Gets the value of the property.
		/// </summary>
		/// <param name="component">The component with the property.</param>
		/// <returns>The formatted value of the property.</returns>
		public override object GetValue(object component)
		{
			// An empty list yields null, so no value is written; this matches
			// ShouldSerializeValue.
			var list = designer.RulerSnapLines;
			if (list == null ||
				list.Length == 0)
				return null;

			var converter = TypeDescriptor.GetConverter(typeof(Point));
			// The invariant culture keeps the format fixed between machines, e.g. two points give
			// "10, 0;0, 40".
			return string.Join(";", list.Select(l => converter.ConvertToInvariantString(l)));
		}

		/// <summary>
		/// Sets the value of the property.
		/// </summary>
		/// <param name="component">The component to be changed.</param>
		/// <param name="value">The new value of the property.</param>
		public override void SetValue(object component, object value)
		{
			// Point[] values come from the designer and string values from loaded form data; each
			// kind is handled in its own branch.
			if (value is Point[])
			{
				// Setting the lines on the designer does not change the surface layout, so the
				// first assignment also notifies the designer.
				this.designer.RulerSnapLines = value as Point[];

				// force a resizing after reading this property otherwise it's too late
				if (!firstTime)
				{
					firstTime = true;
					designer.NotifyRulerSnapLinesUpdated();
				}
			}

			var values = value as string;
			if (values != null)
			{
				// This reverses GetValue: each ";" separated part is parsed with the invariant
				// converter. An empty or malformed part throws.
				var stringValues = values.Split(';');
				var converter = TypeDescriptor.GetConverter(typeof(Point));

				this.designer.RulerSnapLines = stringValues.Select(l => (Point)converter.ConvertFromInvariantString(l)).ToArray();
			}
		}

		/// <summary>
		/// Determines a value indicating whether the value of this property needs to be persisted.
		/// </summary>
		/// <param name="component">The component to test for persistence.</param>
		/// <returns>
		/// true if the property should be persisted; otherwise, false.
		/// </returns>
		public override bool ShouldSerializeValue(object component)
		{
			var list = this.designer.RulerSnapLines;
			return list != null &&
				list.Length != 0;
		}
	}
}
