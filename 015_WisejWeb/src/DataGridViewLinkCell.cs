using System;
using System.ComponentModel;
using System.Drawing;
using Wisej.Base;
using Wisej.Core;

namespace Wisej.Web
{
	/// <summary>
	/// Represents a cell in a <see cref="DataGridView" /> control that hosts contains an <see cref="Link" />.
	/// Defines the properties that configure how a <see cref="DataGridViewLinkCell" />
	///  is displayed and formatted.
	/// </summary>
	public class DataGridViewLinkCell : DataGridViewCell
	{
		/// <summary>
		/// Gets or sets the data type of the values in the cell.
		/// </summary>
		/// <returns>The data type of the values in the <see cref="DataGridViewLinkCell" />.</returns>
		public override Type ValueType
		{
			get { return base.ValueType ?? typeof(string); }
			set
			{
				base.ValueType = value;
			}
		}

		DataGridViewLinkColumn Column
		{
			get { return OwningColumn as DataGridViewLinkColumn; }
		}

		// LinkBehaviorKey
		//
		private static int _linkBehaviorKey = PropertyStore.NewKey;

		/// <summary>
		/// Gets or sets a value indicating when the link should display underlining, overriding the system default.
		/// </summary>
		[DefaultValue(LinkBehavior.SystemDefault)]
		public LinkBehavior LinkBehavior
		{
			get { return this.GetProperty(_linkBehaviorKey, () => { return this.Column != null ? this.Column.LinkBehavior : LinkBehavior.SystemDefault; }); }
			set { this.SetProperty(_linkBehaviorKey, value, LinkBehavior.SystemDefault); }
		}

		// LinkColorKey
		//
		private static int _linkColorKey = PropertyStore.NewKey;

		/// <summary>
		/// Gets or sets the color of the link the cell renders.
		/// </summary>
		public Color LinkColor
		{
			get { return this.GetProperty(_linkColorKey, () => { return this.Column != null ? this.Column.LinkColor : Color.Empty; }); }
			set { this.SetProperty(_linkColorKey, value, Color.Empty); }
		}

		// UseColumnTextForLinkValue
		//
		private static int _UseColumnTextForLinkValue = PropertyStore.NewKey;

		/// <summary>
		/// Gets or sets a value indicating if the column text will be used as the cell link text for all cells in the column.
		/// </summary>
		/// <returns>True if column text is used as the link text for all cells in the column; otherwise, false.</returns>
		[DefaultValue(false)]
		public bool UseColumnTextForLinkValue
		{
			get { return this.GetProperty(_UseColumnTextForLinkValue, () => { return this.Column != null ? this.Column.UseColumnTextForLinkValue : false; }); }
			set { this.SetProperty(_UseColumnTextForLinkValue, value, false); }
		}

		/// <summary>
		/// Gets the name of the cell client renderer.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Advanced)]
		[Browsable(false)]
		public override string CellRenderer
		{
			get { return "LinkCell"; }
		}

		/// <summary>
		/// Gets the cell is a value that the <see cref="DataGridView" /> can display or use in calculations.
		/// </summary>
		/// <param name="cellStyle">Represents the style from the <see cref="DataGridViewCellStyle" />.</param>
		/// <param name="includeVisualProperties">True to include properties.</param>
		/// <returns>The value of the cell</returns>
		[EditorBrowsable(EditorBrowsableState.Advanced)]
		protected internal override object GetCellDataValue(ref DataGridViewCellStyle cellStyle, bool includeVisualProperties)
		{
			// When UseColumnTextForLinkValue is true, every cell shows the column's Text instead
			// of its own value.
			object val = this.UseColumnTextForLinkValue ? this.Column.Text : this.GetValue();
			cellStyle = cellStyle ?? this.GetInheritedStyle(includeVisualProperties);

			var formattedValue =
			this.GetFormattedValue(val,
								   ref cellStyle,
								   null,
								   null) as string;

			dynamic s = new DynamicObject();
			// An empty or null formatted value is sent as null. Other text is escaped, and the
			// column's AllowHtml setting decides whether markup is kept.
			s.text = string.IsNullOrEmpty(formattedValue) ? null : TextUtils.EscapeTextInternal(formattedValue, this.OwningColumn.AllowHtml, false, true);

			var values = ((IHasPropertyStore)this).Properties;
			// Only properties stored on this cell are sent. Values inherited from the column are
			// left to the column's own rendering.
			if (values != null && !values.IsEmpty)
			{
				values.Render<Color>((object)s, "color", _linkColorKey);
				values.Render<LinkBehavior>((object)s, "behavior", _linkBehaviorKey);
			}

			return s;
		}
	}
}
