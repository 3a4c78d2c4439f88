using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.ComponentModel.Design.Serialization;

namespace Wisej.Web
{
	/// <summary>
	/// Represents the controls contained in a <see cref="TableLayoutPanel"/> panel.
	/// </summary>
	[ListBindable(false)]
	[DesignerSerializer("Wisej.Design.TableLayoutControlCollectionCodeDomSerializer, Wisej.Framework.Design, Version=3.0.0.0, Culture=neutral, PublicKeyToken=17bef35e11b84171", "System.ComponentModel.Design.Serialization.CodeDomSerializer, System.Design, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")]
	public class TableLayoutControlCollection : Control.ControlCollection
	{
		TableLayoutPanel _container;

		/// <summary>
		/// Creates a new instance of the TableLayoutControlCollection class.
		/// </summary>
		public TableLayoutControlCollection(TableLayoutPanel container)
				: base(container)
		{
			_container = container;
		}

		/// <summary>
		/// Gets the TableLayoutPanel that hosts the controls.
		/// </summary>
		public TableLayoutPanel Container { get { return _container; } }

		/// <summary>
		/// Adds a control and specifies where to add it to the collection.
		/// </summary>
		public virtual void Add(Control control, int column, int row)
		{
			// The control is added first because SetColumn and SetRow apply to a control already
			// in the panel. A failure in Add means no cell is assigned.
			base.Add(control);
			_container.SetColumn(control, column);
			_container.SetRow(control, row);
		}
	}
}
