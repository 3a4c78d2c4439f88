using System;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using Wisej.Core;

namespace Wisej.Web
{
	/// <summary>
	/// Represents a cell in a <see cref="DataGridView" /> that contains an image as its value.
	/// </summary>
	public class DataGridViewImageCell : DataGridViewCell
	{
		/// <summary>
		/// A single static converter is shared by all image cells.
		/// </summary>
		static TypeConverter _cellImageConverter = new ImageCellConverter();

		/// <summary>
		///  Initializes a new instance of the <see cref="DataGridViewImageCell" /> class.
		/// </summary>
		public DataGridViewImageCell ()
		{
		}

		/// <summary>
		/// Gets or sets the data type of the values in the cell.
		/// </summary>
		public override Type ValueType
		{
			get
			{
				var valueType = base.ValueType;

				if (valueType == null)
				{
					// With no declared type, the reported type follows the current value, so
					// string values such as paths or URLs are handled as text.
					if (!(this.Value is Image))
						return typeof(string);

					valueType = typeof(Image);
				}

				return valueType;
			}

			set
			{
				base.ValueType = value;
			}
		}

		[Browsable(false)]
		public override Type FormattedValueType
		{
			get
			{
				if(!(this.Value is Image))
					return typeof(string);

				return typeof(Image);
			}
		}

		/// <summary>
		///  Gets the type converter of the cell's value.
		/// </summary>
		/// <returns>The type converter of the cell's value. This will always be the <see cref="DataGridViewImageCell.ImageCellConverter" />.</returns>
		protected override TypeConverter ValueTypeConverter
		{
			get { return _cellImageConverter; }
		}

		DataGridViewImageColumn Column
		{
			get { return OwningColumn as DataGridViewImageColumn; }
		}

		// ImageLayoutKey
		//
		private static int _imageLayoutKey = PropertyStore.NewKey;

		/// <summary>
		/// Gets or sets the scaling mode of the cells.
		/// </summary>
		/// <returns>The <see cref="DataGridViewImageCellLayout" /> that determines the scaling to be used with the image in the cell.</returns>
		public DataGridViewImageCellLayout ImageLayout
		{
			get { return this.GetProperty(_imageLayoutKey, () => { return this.Column != null ? this.Column.CellImageLayout : DataGridViewImageCellLayout.NotSet; }); }
			set
			{
				if (this.SetProperty<DataGridViewImageCellLayout>(_imageLayoutKey, value, DataGridViewImageCellLayout.NotSet))
				{
					if (this.DataGridView != null)
						this.DataGridView.OnCellStyleChanged(this);
				}
			}
		}

		// ImageAlignmentKey
		//
		private static int _imageAlignmentKey = PropertyStore.NewKey;

		/// <summary>
		/// Gets or sets the alignment of the cell image.
		/// </summary>
		/// <returns>One of the System.Windows.Forms.DataGridViewContentAlignment values.</returns>
		public DataGridViewContentAlignment ImageAlignment
		{
			get { return this.GetProperty(_imageAlignmentKey, () => { return this.Column != null ? this.Column.CellImageAlignment : DataGridViewContentAlignment.NotSet; }); }
			set
			{
				if (this.SetProperty(_imageAlignmentKey, value, DataGridViewContentAlignment.NotSet))
				{
					if (this.DataGridView != null)
						this.DataGridView.OnCellStyleChanged(this);
				}
			}
		}

		/// <summary>
		/// Gets the name of the cell client renderer.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Advanced)]
		[Browsable(false)]
		public override string CellRenderer
		{
			get { return "ImageCell"; }
		}

		/// <summary>
		/// Gets the filename of the image mapped to the <see cref="DataGridViewImageCell" />.
		/// </summary>
		/// <param name="cellStyle">Represents the style from the <see cref="DataGridViewCellStyle" />.</param>
		/// <param name="includeVisualProperties">True to include properties.</param>
		/// <returns>The value of the cell</returns>
		[EditorBrowsable(EditorBrowsableState.Advanced)]
		protected internal override object GetCellDataValue(ref DataGridViewCellStyle cellStyle, bool includeVisualProperties)
		{
			object value = this.GetValue();

			// A null cell value falls back to the column's CellImageSource first, then to
			// CellImage.
			if (value == null)
			{
				var column = this.Column;
				if (column != null)
				{
					value = column.CellImageSource;
					if (value == null)
						value = column.CellImage;
				}
			}

			cellStyle = cellStyle ?? this.GetInheritedStyle(includeVisualProperties);
			value = this.GetFormattedValue(value,
								   ref cellStyle,
								   null,
								   null);
			if(value == null)
				return null;

			var val = value;
			// Image objects are sent to the client as base64 text; string values pass through
			// as-is.
			if(val is Image)
				val = ResourceManager.GetImageBase64((Image)val);

			var values = ((IHasPropertyStore)this).Properties;
			// Layout and alignment are rendered only when stored on this cell and set to something
			// other than NotSet.
			if (values != null && !values.IsEmpty)
			{
				dynamic o = new DynamicObject(3);
				o.source = val;
				values.Render<DataGridViewImageCellLayout>((object)o, "layout", _imageLayoutKey, (layout) => { return layout != DataGridViewImageCellLayout.NotSet; });
				values.Render<DataGridViewContentAlignment>((object)o, "alignment", _imageAlignmentKey, (alignment) => { return alignment != DataGridViewContentAlignment.NotSet; });

				return o;
			}

			dynamic data = new DynamicObject();
			data.source = val;

			return data;
		}

		/// <summary>
		///  Represents the type converter used to convert an image value of the cell into the value
		///  of another format, or convert another format to a image value.
		/// </summary>
		class ImageCellConverter : TypeConverter
		{
			public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
			{
				// Accepts strings and images in addition to whatever the base converter handles.
				return sourceType == typeof(string) || sourceType == typeof(Image) || base.CanConvertFrom(context, sourceType);
			}

			public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
			{
				if (destinationType == typeof(string))
				{
					// Strings are returned unchanged and images become base64; all other
					// combinations go to the base converter.
					if (value is string)
						return value;

					if (value is Image)
						return ResourceManager.GetImageBase64((Image)value);
				}

				return base.ConvertTo(context, culture, value, destinationType); ;
			}
		}
	}
}
