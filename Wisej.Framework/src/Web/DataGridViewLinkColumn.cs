using System;
using System.ComponentModel;
using System.Drawing;
using Wisej.Base;
using Wisej.Core;

namespace Wisej.Web {
	/// <summary>
	/// Specialized DataGridViewColumn type that hosts link buttons in its cells.
	/// </summary>
	[ApiCategory("Lists & Grids/DataGridView")]
	[ToolboxBitmap(typeof(System.Windows.Forms.Control), "LinkLabel.bmp")]
	public class DataGridViewLinkColumn : DataGridViewColumn {
		static int _textKey = PropertyStore.NewKey;

		/// <summary>
		/// Initializes a new instance of the <see cref="DataGridViewLinkColumn"/> class.
		/// </summary>
		public DataGridViewLinkColumn()
			: this(new DataGridViewLinkCell()) { }

		/// <summary>
		/// Initializes a new instance of the <see cref="DataGridViewLinkColumn"/> class
		/// using the specified cell type.
		/// </summary>
		/// <param name="cellTemplate">
		/// A <see cref="DataGridViewLinkCell"/> that represents the cell type used as a template by this column.
		/// </param>
		public DataGridViewLinkColumn(DataGridViewLinkCell cellTemplate)
			: base(cellTemplate) { }

		/// <inheritdoc />
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public override DataGridViewCell CellTemplate {
			get {
				return base.CellTemplate;
			}
			set {
				if (value == null) {
					throw new InvalidOperationException(SR.GetString("DataGridViewColumn_CellTemplateRequired"));
				}

				// The given value must be a DataGridViewLinkCell.
				if (!(value is DataGridViewLinkCell)) {
					throw new InvalidCastException(SR.GetString("DataGridViewTypeColumn_WrongCellTemplateType", "Wisej.Web.DataGridViewLinkCell"));
				}
				// Call base CellTemplate property to do the real work.
				base.CellTemplate = value;
			}
		}

		/// <summary>
		/// Gets the <see cref="DataGridViewLinkCell"/> represented by this 
		/// <see cref="DataGridViewColumn"/> object.
		/// </summary>
		/// <value>The link-button cell.</value>
		/// <exception cref="InvalidOperationException">The CellTemplate property
		/// is a null reference.</exception>
		private DataGridViewLinkCell LinkCellTemplate {
			get {
				if (CellTemplate == null) {
					throw new InvalidOperationException(SR.GetString("DataGridViewColumn_CellTemplateRequired"));
				}
				return (DataGridViewLinkCell)CellTemplate;
			}
		}

		/// <summary>
		/// Gets or sets a value indicating the behavior of the links in the cells of this column.
		/// </summary>
		[DefaultValue(LinkBehavior.SystemDefault)]
		[SRCategory("CatBehavior")]
		[SRDescription("DataGridView_LinkColumnLinkBehaviorDescr")]
		public LinkBehavior LinkBehavior {
			get {
				return LinkCellTemplate.LinkBehavior;
			}
			set {
				LinkCellTemplate.LinkBehavior = value;
			}
		}

		/// <summary>
		/// Gets or sets a <see cref="System.Drawing.Color">Color</see> value to be used when rendering cell values in column.
		/// </summary>
		[DefaultValue(typeof(Color), "")]
		[SRCategory("CatAppearance")]
		[SRDescription("DataGridView_LinkColumnLinkColorDescr")]
		public Color LinkColor {
			get {
				return LinkCellTemplate.LinkColor;
			}
			set {
				LinkCellTemplate.LinkColor = value;
			}
		}

		/// <summary>
		/// Use the column's Text property to override the cell's value.
		/// </summary>
		[DefaultValue(false)]
		public bool UseColumnTextForLinkValue {
			get {
				return LinkCellTemplate.UseColumnTextForLinkValue;
			}
			set {
				LinkCellTemplate.UseColumnTextForLinkValue = value;
			}
		}

		/// <summary>
		/// Gets or sets the text to be displayed by this column's cells.
		/// </summary>
		[DefaultValue(null)]
		[SRCategory("CatAppearance")]
		[SRDescription("DataGridView_LinkColumnTextDescr")]
		public string Text {
			get {
				// Reads as an empty string when unset, and storing an empty string counts as
				// unset.
				return this.GetProperty(_textKey, string.Empty);
			}
			set {
				this.SetProperty(_textKey, value, string.Empty);
			}
		}

		/// <inheritdoc />
		protected override void OnWebRender(dynamic config) {
			base.OnWebRender((object)config);

			// add custom config properties for the DataGridViewLinkColumn control.
			var color = this.LinkColor;
			var behavior = this.LinkBehavior;
			// Only non-default color and behavior are sent; with both at their defaults
			// config.data is left untouched.
			if (behavior != LinkBehavior.SystemDefault || !color.IsEmpty) {
				dynamic data = new DynamicObject(2);
				if (!this.LinkColor.IsEmpty)
					data.color = color;

				if (behavior != LinkBehavior.SystemDefault)
					data.behavior = this.LinkBehavior;

				config.data = data;
			}
		}
	}
}
