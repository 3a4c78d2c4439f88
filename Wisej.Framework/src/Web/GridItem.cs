using System;
using System.ComponentModel;

namespace Wisej.Web
{
	/// <summary>
	/// Represents a row in a <see cref="PropertyGrid"/>: a property of the selected object, or a
	/// category heading that groups properties.
	/// </summary>
	[ApiCategory("Lists & Grids/PropertyGrid")]
	public class GridItem
	{
		private PropertyGrid _owner;

		internal GridItem(PropertyGrid owner, GridItem parent, string label, object component, PropertyDescriptor propertyDescriptor)
		{
			this._owner = owner;
			this.Parent = parent;
			this.Label = label;
			this.Component = component;
			this.PropertyDescriptor = propertyDescriptor;
		}

		/// <summary>
		/// Gets the text of the item: the display name of the property or the name of the category.
		/// </summary>
		public string Label { get; private set; }

		/// <summary>
		/// Gets the descriptor of the property, or null for a category.
		/// </summary>
		public PropertyDescriptor PropertyDescriptor { get; private set; }

		/// <summary>
		/// Gets the category item that contains this item, or null.
		/// </summary>
		public GridItem Parent { get; private set; }

		/// <summary>
		/// Gets the object the property belongs to.
		/// </summary>
		internal object Component { get; private set; }

		/// <summary>
		/// Gets the current value of the property, or null for a category.
		/// </summary>
		public object Value
		{
			get
			{
				if (this.PropertyDescriptor == null || this.Component == null)
					return null;

				return this.PropertyDescriptor.GetValue(this.Component);
			}
		}

		/// <summary>
		/// Gets the row of the <see cref="PropertyGrid"/> that displays the item.
		/// </summary>
		internal PropertyGrid.PropertyGridDataRow Row { get; set; }

		/// <summary>
		/// Makes this item the selected item of the <see cref="PropertyGrid"/>.
		/// </summary>
		/// <returns>true if the item was selected.</returns>
		public bool Select()
		{
			if (this._owner == null)
				return false;

			this._owner.SelectedGridItem = this;
			return this._owner.SelectedGridItem == this;
		}

		public override string ToString()
		{
			return this.Label;
		}
	}
}
