using System;
using System.ComponentModel;
using System.Drawing;
using System.Runtime.CompilerServices;
using Wisej.Core;

namespace Wisej.Web {
	
	/// <summary>
	/// Specialized DataGridViewCell type that hosts an image.
	/// </summary>
	[ApiCategory("Lists & Grids/DataGridView")]
	public class DataGridViewImageCell : DataGridViewCell {

		/// <summary>
		/// One converter instance is shared by every image cell, since it holds no per-cell state.
		/// </summary>
		static TypeConverter _cellImageConverter = new ImageCellConverter();
		/// <summary>
		/// Keys are allocated once per type, so every image cell stores its own layout and
		/// alignment under the same slots.
		/// </summary>
		static int _imageLayoutKey = PropertyStore.NewKey;
		static int _imageAlignmentKey = PropertyStore.NewKey;

		/// <summary>
		/// A private type converter to convert DataGridViewImageCells to and from other data types.
		/// </summary>
		class ImageCellConverter : TypeConverter {

			public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType) {
				return (sourceType == typeof(string)) || (sourceType == typeof(Image)) || base.CanConvertFrom(context, sourceType);
			}

			/// <summary>
			/// Strings pass through unchanged and images become base64 text; any other value or
			/// target type falls back to the base converter.
			/// </summary>
			public override object ConvertTo(ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value, Type destinationType) {
				if (destinationType == typeof(string)) {
					if (value is string) {
						return value;
					}
					if (value is Image) {
						return ResourceManager.GetImageBase64((Image)value);
					}
				}
				return base.ConvertTo(context, culture, value, destinationType);
			}
		}


		/// <summary>
		/// Gets the <see cref="Type"/> of the value in the cell.
		/// 
		/// Note: Even though the value sent to the web client is only the image source,
		/// this property returns the type of Image rather than the type of the shared value in 
		/// the cell itself.
		/// This is done in order to inform client side cell renderer/editor unless otherwise 
		/// specified by the user, that they should handle a raw Image (or byte[]) value
		/// rather than the Uri source it sends to the client. 
		/// </summary>
		public override Type ValueType {
			get {
				var type = base.ValueType;
				// Only when no explicit value type is set is the type inferred from the current
				// value, so an Image or byte[] value reports Image and anything else, including
				// null, reports string.
				if (type == null) {
					object cellValue = Value;
					if (cellValue is Image || cellValue is byte[])
						return typeof(Image);
					else
						return typeof(string);
				}

				return type;
			}
		}

		/// <summary>
		/// Gets the cell's type of formatted value.
		/// Base value is Image or String
		/// </summary>
		[Browsable(false)]
		public override Type FormattedValueType {
			get {
				// Unlike ValueType this never consults the base type, so it always reflects the
				// value currently stored in the cell.
				var snapshotModelValue = Value;
				if (snapshotModelValue is Image || snapshotModelValue is byte[])
					return typeof(Image);
				else
					return typeof(string);
			}
		}

		/// <summary>
		/// When overridden in a derived class, gets a <see cref="TypeConverter"/> used to format the value shown in the cell when the cell is in edit mode.
		/// Common to all DataGridViewImageCell's.
		/// </summary>
		protected override TypeConverter ValueTypeConverter {
			get {
				return _cellImageConverter;
			}
		}

		/// <summary>
		/// Returns the owner as an image column, if possible.
		/// </summary>
		private DataGridViewImageColumn Column {
			get {
				return this.OwningColumn as DataGridViewImageColumn;
			}
		}


		/// <summary>
		/// Gets or sets the image layout.
		/// </summary>
		public DataGridViewImageCellLayout ImageLayout {
			get {
				return this.GetProperty(
					_imageLayoutKey,
					delegate () {
						// With no cell-level value the column's setting is used; a cell outside an
						// image column reports NotSet.
						return this.Column != null ? this.Column.CellImageLayout : DataGridViewImageCellLayout.NotSet;
					});
			}
			set {
				// SetProperty is given NotSet as the default, and the grid is notified only when
				// the stored value changed and the cell belongs to a grid.
				if (this.SetProperty(_imageLayoutKey, value, DataGridViewImageCellLayout.NotSet) && this.DataGridView != null) {
					// Notify grid of the property change so it can invalidate the cell.
					this.DataGridView.OnCellStyleChanged(this);
				}
			}
		}

		/// <summary>
		/// Gets or sets the image alignment.
		/// </summary>
		public DataGridViewContentAlignment ImageAlignment {
			get {
				return this.GetProperty(
					_imageAlignmentKey,
					delegate () {
						// Falls back the same way as ImageLayout: the column's alignment, or
						// NotSet when not in an image column.
						return this.Column != null ? this.Column.CellImageAlignment : DataGridViewContentAlignment.NotSet;
					});
			}
			set {
				if (this.SetProperty(_imageAlignmentKey, value, DataGridViewContentAlignment.NotSet) && this.DataGridView != null) {
					// Notify grid of the property change so it can invalidate the cell.
					this.DataGridView.OnCellStyleChanged(this);
				}
			}
		}

		/// <inheritdoc />
		[Browsable(false), EditorBrowsable(EditorBrowsableState.Advanced)]
		public override string CellRenderer {
			get {
				return "ImageCell";
			}
		}


		/// <inheritdoc />
		[EditorBrowsable(EditorBrowsableState.Advanced)]
		protected internal override object GetCellDataValue(ref DataGridViewCellStyle cellStyle, bool includeVisualProperties) {
			// A null cell value falls back to the column's image source first, then to its image,
			// so a source string wins when both are set.
			var value = GetValue();

			// Get value Image or source URI from parent column.
			if (value is null) {
				var column = this.Column;
				if (column != null) {
					value = column.CellImageSource;
					if (value == null)
						value = column.CellImage;
				}
			}

			// Filling cellStyle here also hands the resolved style back to the caller through the
			// ref parameter.
			if (cellStyle == null)
				cellStyle = GetInheritedStyle(includeVisualProperties);

			// Format the value using the formatting conventions of the cell's effective style.
			value = GetFormattedValue(value, ref cellStyle, null, null);
			// A value still null after formatting sends nothing to the client.
			if (value == null)
				return null;

			var snapshotCellValue = value;
			// Images are sent as base64 text; string sources are sent as they are.
			if (snapshotCellValue is Image)
				snapshotCellValue = ResourceManager.GetImageBase64((Image)snapshotCellValue);

			var properties = ((IHasPropertyStore)this).Properties;
			// Layout and alignment are written only when this cell stores its own values, and
			// NotSet is skipped, so cells without overrides use the column settings sent in
			// OnWebRender.
			if (properties != null && !properties.IsEmpty) {
				dynamic cellInfo = new DynamicObject(3);
				cellInfo.source = snapshotCellValue;
				properties.Render<DataGridViewImageCellLayout>((object)cellInfo, "layout", _imageLayoutKey, o => o != DataGridViewImageCellLayout.NotSet);
				properties.Render<DataGridViewContentAlignment>((object)cellInfo, "alignment", _imageAlignmentKey, o => o != DataGridViewContentAlignment.NotSet);
				return cellInfo;
			}

			dynamic ci = new DynamicObject();
			ci.source = snapshotCellValue;
			return ci;
		}
	}
}
