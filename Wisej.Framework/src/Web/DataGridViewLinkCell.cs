using System.ComponentModel;
using System.Drawing;
using Wisej.Base;
using Wisej.Core;
namespace Wisej.Web {

	/// <summary>
	/// Specialized DataGridViewCell type that hosts a link button cell.
	/// </summary>
	[ApiCategory("Lists & Grids/DataGridView")]
	public class DataGridViewLinkCell : DataGridViewCell {
		static int _linkBehaviorKey = PropertyStore.NewKey;
		static int _linkColorKey = PropertyStore.NewKey;
		static int _UseColumnTextForLinkValue = PropertyStore.NewKey;

		/// <summary>
		/// Gets the <see cref="System.Type"/> of the value in the cell.
		/// </summary>
		public override System.Type ValueType {
			get {
				// Falls back to object when no value type is set, so any value can be held.
				return base.ValueType ?? typeof(object);
			}
		}

		/// <summary>
		/// Returns the owner as a link column, if possible.
		/// </summary>
		private DataGridViewLinkColumn Column {
			get {
				return OwningColumn as DataGridViewLinkColumn;
			}
		}

		/// <summary>
		/// Value indicating the behavior of the link in the DataGridViewLinkCell.</summary> 
		/// <returns>One of the <see cref="Wisej.Web.LinkBehavior"/> values. The default is <see cref="Wisej.Web.LinkBehavior">LinkBehavior.SystemDefault</see></returns>
		[DefaultValue(LinkBehavior.SystemDefault)]
		public LinkBehavior LinkBehavior {
			get {
				// Each property falls back to the owning link column and, outside a link column,
				// to the same default that SetProperty treats as unset.
				return this.GetProperty(
				   _linkBehaviorKey,
				   () => Column != null ? Column.LinkBehavior : LinkBehavior.SystemDefault);
			}
			set {
				this.SetProperty(
					_linkBehaviorKey,
					value,
					LinkBehavior.SystemDefault);
			}
		}

		/// <summary>
		/// Gets or sets a <see cref="System.Drawing.Color">Color</see> value to be used when rendering cell values in column.</summary> 
		public Color LinkColor {
			get {
				return this.GetProperty(
				   _linkColorKey,
				   () => Column != null ? Column.LinkColor : Color.Empty);
			}
			set {
				this.SetProperty(
					_linkColorKey,
					value,
					Color.Empty);
			}
		}

		/// <summary>
		/// Use the column's Text property to override the cell's value.
		/// </summary> 
		[DefaultValue(false)]
		public bool UseColumnTextForLinkValue {
			get {
				return this.GetProperty(
					_UseColumnTextForLinkValue,
					() => Column != null ? Column.UseColumnTextForLinkValue : false);
			}
			set {
				this.SetProperty(
					_UseColumnTextForLinkValue,
					value,
					false);
			}
		}

		/// <inheritdoc />
		[Browsable(false), EditorBrowsable(EditorBrowsableState.Advanced)]
		public override string CellRenderer {
			get {
				return "LinkCell";
			}
		}

		/// <inheritdoc />
		[EditorBrowsable(EditorBrowsableState.Advanced)]
		protected internal override object GetCellDataValue(ref DataGridViewCellStyle cellStyle, bool includeVisualProperties) {
			// When UseColumnTextForLinkValue is set, the column's Text replaces the cell value;
			// Column is null when the cell is not in a link column.
			var value = this.UseColumnTextForLinkValue ? Column.Text : GetValue();
			cellStyle = cellStyle ?? GetInheritedStyle(includeVisualProperties);
			var text = GetFormattedValue(value, ref cellStyle, null, null) as string;

			// create a DynamicObject that represents how the DataGridViewLinkCell
			// control should be rendered on the client.
			dynamic cellInfo = new DynamicObject();
			// A null or empty formatted value is sent as null; otherwise the text is escaped
			// according to the column's AllowHtml setting.
			cellInfo.text = string.IsNullOrEmpty(text) ? null : TextUtils.EscapeTextInternal(text, this.OwningColumn.AllowHtml, false, true);

			var properties = ((IHasPropertyStore)this).Properties;
			// Color and behavior are written only for values stored on this cell; values taken
			// from the column are sent once in the column's OnWebRender.
			if (properties != null && !properties.IsEmpty) {
				properties.Render<Color>(cellInfo, "color", _linkColorKey);

				// render the LinkBehavior if it specified a value (other than SystemDefault).
				properties.Render<LinkBehavior>(cellInfo, "behavior", _linkBehaviorKey);
			}

			return cellInfo;
		}
	}
}
