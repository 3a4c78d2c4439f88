using System;
using System.ComponentModel;
using System.Drawing;
using Wisej.Base;
using Wisej.Core;

namespace Wisej.Web {
	/// <summary>
	/// Specialized DataGridViewColumn type that hosts DataGridViewImageCell cells.
	/// </summary>
	[ApiCategory("Lists & Grids/DataGridView")]
	[ToolboxBitmap(typeof(System.Windows.Forms.Control), "PictureBox.bmp")]
	public class DataGridViewImageColumn : DataGridViewColumn {

		/// <summary>
		/// Initializes a new instance of the <see cref="DataGridViewImageColumn"/> class.
		/// </summary>
		public DataGridViewImageColumn()
			: this(new DataGridViewImageCell()) { }

		/// <summary>
		/// Initializes a new instance of the <see cref="DataGridViewImageColumn"/> class
		/// using the specified cell type.
		/// </summary>
		/// <param name="cellTemplate">
		/// A <see cref="DataGridViewImageCell"/> that represents the cell type used as a template by this column.
		/// </param>
		public DataGridViewImageColumn(DataGridViewImageCell cellTemplate)
			: base(cellTemplate) { 
		}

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

				// The given value must be a DataGridViewImageCell.
				if (!(value is DataGridViewImageCell)) {
					throw new InvalidCastException(SR.GetString("DataGridViewTypeColumn_WrongCellTemplateType", "Wisej.Web.DataGridViewImageCell"));
				}

				// Call base CellTemplate property to do the real work.
				base.CellTemplate = value;
			}
		}

		/// <summary>
		/// Gets the <see cref="DataGridViewImageCell"/> represented by this <see cref="DataGridViewColumn"/>.
		/// </summary>
		/// <value>The DataGridViewImageCell represented by the column.</value>
		/// <exception cref="InvalidOperationException">The CellTemplate property
		/// is a null reference.</exception>
		private DataGridViewImageCell ImageCellTemplate {
			get {
				// Every Cell* property below reads or writes the template, so a null template
				// makes them throw instead of failing later.
				if (CellTemplate == null) {
					throw new InvalidOperationException(SR.GetString("DataGridViewColumn_CellTemplateRequired"));
				}
				return (DataGridViewImageCell)CellTemplate;
			}
		}

		/// <summary>
		/// Gets or sets a value indicating how the image is laid out in the cells of the column.
		/// </summary>
		[DefaultValue(DataGridViewImageCellLayout.NotSet)]
		[SRCategory("CatAppearance")]
		[SRDescription("DataGridView_ImageColumnCellImageLayoutDescr")]
		public virtual DataGridViewImageCellLayout CellImageLayout {
			get {
				// Layout and alignment live on the template cell; cells that set no value of their
				// own fall back to the column, which reads them back from here.
				return this.ImageCellTemplate.ImageLayout;
			}
			set {
				this.ImageCellTemplate.ImageLayout = value;
			}
		}

		/// <summary>
		/// Gets or sets the alignment of images in the cells of the dataGridViewColumn.
		/// </summary>
		[DefaultValue(DataGridViewContentAlignment.NotSet)]
		[SRCategory("CatAppearance")]
		[SRDescription("DataGridView_ImageColumnCellImageAlignmentDescr")]
		public virtual DataGridViewContentAlignment CellImageAlignment {
			get {
				return this.ImageCellTemplate.ImageAlignment;
			}
			set {
				this.ImageCellTemplate.ImageAlignment = value;
			}
		}

		/// <summary>
		/// Gets or sets the image of cells in the dataGridViewColumn.
		/// </summary>
		[DefaultValue(null)]
		[SRCategory("CatAppearance")]
		[SRDescription("DataGridView_ImageColumnCellImageDescr")]
		public virtual Image CellImage {
			get {
				// Image and source share the template's single Value, so setting one replaces the
				// other; each getter returns null when the stored value is of the other type.
				return this.ImageCellTemplate.Value as Image;
			}
			set {
				this.ImageCellTemplate.Value = value;
			}
		}

		/// <summary>
		/// Gets or sets the image source of cells in the dataGridViewColumn.
		/// </summary>
		[DefaultValue(null)]
		[SRCategory("CatAppearance")]
		[SRDescription("DataGridView_ImageColumnCellImageSourceDescr")]
		[TypeConverter("Wisej.Design.ImageSourceConverter, Wisej.Framework.Design, Version=3.0.0.0, Culture=neutral, PublicKeyToken=17bef35e11b84171")]
		[Editor("Wisej.Design.ImageSourceEditor, Wisej.Framework.Design, Version=3.0.0.0, Culture=neutral, PublicKeyToken=17bef35e11b84171", "System.Drawing.Design.UITypeEditor, System.Drawing, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")]
		public virtual string CellImageSource {
			get {
				return this.ImageCellTemplate.Value as string;
			}
			set {
				this.ImageCellTemplate.Value = value;
			}
		}

		/// <inheritdoc />
		protected override void OnWebRender(dynamic config) {
			base.OnWebRender((object)config);

			// Only non-NotSet settings are sent, and config.data is left untouched when both are
			// NotSet.
			var spacing = this.CellImageLayout;
			var alignment = this.CellImageAlignment;
			if (spacing != DataGridViewImageCellLayout.NotSet || alignment != DataGridViewContentAlignment.NotSet) {
				dynamic data = new DynamicObject();
				if (spacing != DataGridViewImageCellLayout.NotSet)
					data.layout = spacing;

				if (alignment != DataGridViewContentAlignment.NotSet)
					data.alignment = alignment;

				config.data = data;
			}
		}
	}
}
