using System;
using System.ComponentModel;
using System.Drawing;
using Wisej.Core;

namespace Wisej.Web {
	/// <summary>
	/// Represents the formatting and style information applied to individual cells within a <see cref="DataGridView"/> control.
	/// </summary>
	/// <remarks>
	/// Only the values that have been set are stored; an unset value is inherited from the style
	/// of the row, the column and the grid (see the Merge* methods).
	/// </remarks>
	[ApiCategory("Lists & Grids/DataGridView")]
	public class DataGridViewCellStyle : ICloneable, IHasPropertyStore {

		private static readonly int _alignmentKey = PropertyStore.NewKey;
		private static readonly int _backColorKey = PropertyStore.NewKey;
		private static readonly int _foreColorKey = PropertyStore.NewKey;
		private static readonly int _fontKey = PropertyStore.NewKey;
		private static readonly int _formatKey = PropertyStore.NewKey;
		private static readonly int _formatProviderKey = PropertyStore.NewKey;
		private static readonly int _nullValueKey = PropertyStore.NewKey;
		private static readonly int _dataSourceNullValueKey = PropertyStore.NewKey;
		private static readonly int _paddingKey = PropertyStore.NewKey;
		private static readonly int _wrapModeKey = PropertyStore.NewKey;
		private static readonly int _tagKey = PropertyStore.NewKey;
		private static readonly int _cssClassKey = PropertyStore.NewKey;
		private static readonly int _cssStyleKey = PropertyStore.NewKey;
		private static readonly int _backgroundImageKey = PropertyStore.NewKey;
		private static readonly int _backgroundImageSourceKey = PropertyStore.NewKey;
		private static readonly int _backgroundImageAlignKey = PropertyStore.NewKey;
		private static readonly int _backgroundImageLayoutKey = PropertyStore.NewKey;

		// the band, cell or grid that is notified when a value changes.
		private object _owner;

		/// <summary>
		/// Initializes a new instance of the <see cref="DataGridViewCellStyle"/> class.
		/// </summary>
		public DataGridViewCellStyle() {
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="DataGridViewCellStyle"/> class
		/// using the property values of the specified <see cref="DataGridViewCellStyle"/>.
		/// </summary>
		/// <param name="dataGridViewCellStyle">The <see cref="DataGridViewCellStyle"/> used as a template.</param>
		public DataGridViewCellStyle(DataGridViewCellStyle dataGridViewCellStyle) {
			if (dataGridViewCellStyle == null)
				throw new ArgumentNullException(nameof(dataGridViewCellStyle));

			var source = ((IHasPropertyStore)dataGridViewCellStyle).Properties;
			if (source != null && !source.IsEmpty) {
				var properties = new PropertyStore();
				properties.Clone(source,
					_alignmentKey, _backColorKey, _foreColorKey, _fontKey, _formatKey, _formatProviderKey,
					_nullValueKey, _dataSourceNullValueKey, _paddingKey, _wrapModeKey, _tagKey, _cssClassKey,
					_cssStyleKey, _backgroundImageKey, _backgroundImageSourceKey, _backgroundImageAlignKey,
					_backgroundImageLayoutKey);
				((IHasPropertyStore)this).Properties = properties;
			}
		}

		internal DataGridViewCellStyle(object owner, DataGridViewCellStyleScopes scope) {
			_owner = owner;
			this.Scope = scope;
		}

		PropertyStore IHasPropertyStore.Properties { get; set; }

		#region Properties

		/// <summary>
		/// Gets or sets a value indicating the position of the cell content within a <see cref="DataGridView"/> cell.
		/// </summary>
		[DefaultValue(DataGridViewContentAlignment.NotSet)]
		public DataGridViewContentAlignment Alignment {
			get { return this.GetProperty(_alignmentKey, DataGridViewContentAlignment.NotSet); }
			set { SetValue(_alignmentKey, value, DataGridViewContentAlignment.NotSet); }
		}

		/// <summary>
		/// Gets or sets the background color of a <see cref="DataGridView"/> cell.
		/// </summary>
		public Color BackColor {
			get { return this.GetProperty(_backColorKey, Color.Empty); }
			set { SetValue(_backColorKey, value, Color.Empty); }
		}

		/// <summary>
		/// Gets or sets the foreground color of a <see cref="DataGridView"/> cell.
		/// </summary>
		public Color ForeColor {
			get { return this.GetProperty(_foreColorKey, Color.Empty); }
			set { SetValue(_foreColorKey, value, Color.Empty); }
		}

		/// <summary>
		/// Gets or sets the font applied to the textual content of a <see cref="DataGridView"/> cell.
		/// </summary>
		[DefaultValue(null)]
		public Font Font {
			get { return this.GetProperty<Font>(_fontKey, default(Font)); }
			set { SetValue(_fontKey, value, null); }
		}

		/// <summary>
		/// Gets or sets the format string applied to the textual content of a <see cref="DataGridView"/> cell.
		/// </summary>
		[DefaultValue("")]
		public string Format {
			get { return this.GetProperty(_formatKey, string.Empty); }
			set { SetValue(_formatKey, string.IsNullOrEmpty(value) ? null : value, null); }
		}

		/// <summary>
		/// Gets or sets the object used to provide culture-specific formatting of <see cref="DataGridView"/> cell values.
		/// When not set, the current culture is used.
		/// </summary>
		[Browsable(false)]
		public IFormatProvider FormatProvider {
			get { return this.GetProperty<IFormatProvider>(_formatProviderKey, default(IFormatProvider)); }
			set { SetValue(_formatProviderKey, value, null); }
		}

		/// <summary>
		/// Gets or sets the <see cref="DataGridView"/> cell display value corresponding to a cell value of <see cref="DBNull.Value"/> or null.
		/// </summary>
		[DefaultValue(null)]
		[TypeConverter(typeof(StringConverter))]
		public object NullValue {
			get { return this.GetProperty<object>(_nullValueKey, default(object)); }
			set { SetValue(_nullValueKey, value, null); }
		}

		/// <summary>
		/// Gets or sets the value saved to the data source when the user enters a null value into a cell.
		/// </summary>
		[Browsable(false)]
		public object DataSourceNullValue {
			get { return this.GetProperty<object>(_dataSourceNullValueKey, default(object)); }
			set { SetValue(_dataSourceNullValueKey, value, null); }
		}

		/// <summary>
		/// Gets or sets the space between the edge of a <see cref="DataGridView"/> cell and its content.
		/// </summary>
		public Padding Padding {
			get { return this.GetProperty(_paddingKey, Padding.Empty); }
			set { SetValue(_paddingKey, value, Padding.Empty); }
		}

		/// <summary>
		/// Gets or sets a value indicating whether textual content in a <see cref="DataGridView"/> cell is wrapped.
		/// </summary>
		[DefaultValue(DataGridViewTriState.NotSet)]
		public DataGridViewTriState WrapMode {
			get { return this.GetProperty(_wrapModeKey, DataGridViewTriState.NotSet); }
			set { SetValue(_wrapModeKey, value, DataGridViewTriState.NotSet); }
		}

		/// <summary>
		/// Gets or sets an object that contains additional data related to the <see cref="DataGridViewCellStyle"/>.
		/// </summary>
		[Browsable(false)]
		public object Tag {
			get { return this.GetProperty<object>(_tagKey, default(object)); }
			set { this.SetProperty(_tagKey, value, null); }
		}

		/// <summary>
		/// Gets or sets the CSS class names added to the cell element.
		/// </summary>
		[DefaultValue(null)]
		public string CssClass {
			get { return this.GetProperty<string>(_cssClassKey, default(string)); }
			set { SetValue(_cssClassKey, string.IsNullOrEmpty(value) ? null : value, null); }
		}

		/// <summary>
		/// Gets or sets the CSS style added to the cell element.
		/// </summary>
		[DefaultValue(null)]
		public string CssStyle {
			get { return this.GetProperty<string>(_cssStyleKey, default(string)); }
			set { SetValue(_cssStyleKey, string.IsNullOrEmpty(value) ? null : value, null); }
		}

		/// <summary>
		/// Gets or sets the background image displayed in the cell.
		/// </summary>
		[DefaultValue(null)]
		public Image BackgroundImage {
			get { return this.GetProperty<Image>(_backgroundImageKey, default(Image)); }
			set { SetValue(_backgroundImageKey, value, null); }
		}

		/// <summary>
		/// Gets or sets the source (url, file or resource) of the background image displayed in the cell.
		/// </summary>
		[DefaultValue(null)]
		public string BackgroundImageSource {
			get { return this.GetProperty<string>(_backgroundImageSourceKey, default(string)); }
			set { SetValue(_backgroundImageSourceKey, string.IsNullOrEmpty(value) ? null : value, null); }
		}

		/// <summary>
		/// Gets or sets the alignment of the background image in the cell.
		/// </summary>
		[DefaultValue(ContentAlignment.MiddleCenter)]
		public ContentAlignment BackgroundImageAlign {
			get { return this.GetProperty(_backgroundImageAlignKey, ContentAlignment.MiddleCenter); }
			set { SetValue(_backgroundImageAlignKey, value, ContentAlignment.MiddleCenter); }
		}

		/// <summary>
		/// Gets or sets the layout of the background image in the cell.
		/// </summary>
		[DefaultValue(ImageLayout.None)]
		public ImageLayout BackgroundImageLayout {
			get { return this.GetProperty(_backgroundImageLayoutKey, ImageLayout.None); }
			set { SetValue(_backgroundImageLayoutKey, value, ImageLayout.None); }
		}

		/// <summary>
		/// Returns true when no value has been set on the style.
		/// </summary>
		[Browsable(false)]
		public bool IsEmpty {
			get {
				var properties = ((IHasPropertyStore)this).Properties;
				return properties == null || properties.IsEmpty;
			}
		}

		/// <summary>
		/// Gets the owner of the style: a grid, a column, a row, a header or a cell.
		/// </summary>
		[Browsable(false)]
		public DataGridViewCellStyleScopes Scope { get; internal set; }

		#endregion

		#region Methods

		/// <summary>
		/// Creates an exact copy of this <see cref="DataGridViewCellStyle"/>; the copy has no owner.
		/// </summary>
		public virtual DataGridViewCellStyle Clone() {
			return new DataGridViewCellStyle(this);
		}

		object ICloneable.Clone() {
			return Clone();
		}

		internal bool ShouldSerializeBackColor() {
			return this.HasProperty(_backColorKey);
		}

		internal bool ShouldSerializeForeColor() {
			return this.HasProperty(_foreColorKey);
		}

		internal bool ShouldSerializeFont() {
			return this.HasProperty(_fontKey);
		}

		internal bool ShouldSerializeAlignment() {
			return this.HasProperty(_alignmentKey);
		}

		internal bool ShouldSerializePadding() {
			return this.HasProperty(_paddingKey);
		}

		/// <summary>
		/// Attaches the style to the band, cell or grid that uses it, so changes are pushed to the client.
		/// </summary>
		internal void SetOwner(object owner, DataGridViewCellStyleScopes scope) {
			_owner = owner;
			this.Scope = scope;
		}

		/// <summary>
		/// Renders the values set in the style using the same keys as the header cell styles.
		/// </summary>
		internal object Render() {
			dynamic style = new DynamicObject();

			if (ShouldSerializeForeColor())
				style.textColor = this.ForeColor;
			if (ShouldSerializeBackColor())
				style.backgroundColor = this.BackColor;
			if (ShouldSerializeFont())
				style.font = this.Font;
			if (ShouldSerializeAlignment())
				style.textAlign = this.Alignment;
			if (this.WrapMode != DataGridViewTriState.NotSet)
				style.wrap = this.WrapMode == DataGridViewTriState.True;
			if (ShouldSerializePadding())
				style.padding = this.Padding;
			if (this.CssClass != null)
				style.cssClass = this.CssClass;
			if (this.CssStyle != null)
				style.cssStyle = this.CssStyle;

			var image = this.BackgroundImage;
			var imageSource = this.BackgroundImageSource;
			if (image != null || imageSource != null) {
				// An Image object wins over the source and is embedded as base64.
				style.backgroundImages = new {
					alignment = this.BackgroundImageAlign,
					layout = this.BackgroundImageLayout,
					image = image != null ? ResourceManager.GetImageBase64(image) : imageSource
				};
			}

			return style;
		}

		/// <summary>
		/// Returns a string that represents the current <see cref="DataGridViewCellStyle"/>.
		/// </summary>
		public override string ToString() {
			return "DataGridViewCellStyle { Scope=" + this.Scope + ", Count=" + this.Count() + " }";
		}

		private void SetValue<T>(int key, T value, object defaultValue) {
			if (this.SetProperty(key, value, defaultValue))
				OnPropertyChanged();
		}

		// pushes the change to the owner of the style.
		private void OnPropertyChanged() {
			switch (_owner) {
				case DataGridViewColumn column:
					column.Update();
					break;

				case DataGridViewRow row:
					row.Update();
					break;

				case DataGridViewCell cell:
					cell.Update();
					break;

				case DataGridView grid:
					grid.OnDefaultCellStyleChanged(this);
					break;
			}
		}

		#endregion

		#region Merge

		/// <summary>
		/// Returns <paramref name="value"/> when set, otherwise the inherited <paramref name="parentValue"/>.
		/// </summary>
		internal static object MergeValue(object value, object parentValue) {
			return value ?? parentValue;
		}

		/// <summary>
		/// Returns <paramref name="value"/> when not empty, otherwise the inherited <paramref name="parentValue"/>.
		/// </summary>
		internal static Color MergeColor(Color value, Color parentValue) {
			return value.IsEmpty ? parentValue : value;
		}

		/// <summary>
		/// Returns <paramref name="value"/> when set, otherwise the inherited <paramref name="parentValue"/>.
		/// </summary>
		internal static DataGridViewContentAlignment MergeAlignment(DataGridViewContentAlignment value, DataGridViewContentAlignment parentValue) {
			return value == DataGridViewContentAlignment.NotSet ? parentValue : value;
		}

		/// <summary>
		/// Returns <paramref name="value"/> when set, otherwise the inherited <paramref name="parentValue"/>.
		/// </summary>
		internal static DataGridViewTriState MergeTriState(DataGridViewTriState value, DataGridViewTriState parentValue) {
			return value == DataGridViewTriState.NotSet ? parentValue : value;
		}

		/// <summary>
		/// Returns <paramref name="value"/> when not empty, otherwise the inherited <paramref name="parentValue"/>.
		/// </summary>
		internal static Padding MergePadding(Padding value, Padding parentValue) {
			return value == Padding.Empty ? parentValue : value;
		}

		/// <summary>
		/// Returns <paramref name="value"/> when not empty, otherwise the inherited <paramref name="parentValue"/>.
		/// </summary>
		internal static string MergeString(string value, string parentValue) {
			return string.IsNullOrEmpty(value) ? parentValue : value;
		}

		/// <summary>
		/// Returns <paramref name="value"/> when set, otherwise the inherited <paramref name="parentValue"/>.
		/// </summary>
		internal static IFormatProvider MergeFormatProvider(IFormatProvider value, IFormatProvider parentValue) {
			return value ?? parentValue;
		}

		/// <summary>
		/// Merges the unset values of <paramref name="style"/> with the values of <paramref name="parent"/>.
		/// </summary>
		internal static void Merge(DataGridViewCellStyle style, DataGridViewCellStyle parent, bool includeVisualProperties) {
			if (parent == null || parent.IsEmpty)
				return;

			// only the values the style doesn't set and the parent sets are copied.
			if (includeVisualProperties) {
				MergeKey(style, parent, _backColorKey);
				MergeKey(style, parent, _foreColorKey);
				MergeKey(style, parent, _fontKey);
				MergeKey(style, parent, _alignmentKey);
				MergeKey(style, parent, _wrapModeKey);
				MergeKey(style, parent, _paddingKey);
				MergeKey(style, parent, _cssClassKey);
				MergeKey(style, parent, _cssStyleKey);
			}
			MergeKey(style, parent, _nullValueKey);
			MergeKey(style, parent, _dataSourceNullValueKey);
			MergeKey(style, parent, _formatKey);
			MergeKey(style, parent, _formatProviderKey);
			MergeKey(style, parent, _tagKey);
		}

		private static void MergeKey(DataGridViewCellStyle style, DataGridViewCellStyle parent, int key) {
			if (!style.HasProperty(key) && parent.HasProperty(key))
				style.SetProperty(key, parent.GetProperty<object>(key, default(object)));
		}

		#endregion
	}
}
