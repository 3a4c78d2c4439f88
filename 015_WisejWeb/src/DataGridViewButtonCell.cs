using System;
using System.ComponentModel;
using System.Windows.Forms;
using System.Windows.Forms.Design;

namespace Wisej.Web
{
    /// <summary>
    /// Represents a cell in the <see cref="DataGridViewButtonColumn">DataGridViewButtonColumn</see> control
    /// </summary>
    public class DataGridViewButtonCell : DataGridViewCell
    {
        /// <summary>
        /// Gets the value type of the cells in the button column.
        /// </summary>
        public override Type ValueType
        {
            get
            {
                // Cells without an explicit value type report string, matching a button caption.
                return (base.ValueType == null) ? typeof(string) : base.ValueType;
            }
            set
            {
                base.ValueType = value;
            }
        }

        private DataGridViewButtonColumn Column
        {
            get { return OwningColumn as DataGridViewButtonColumn; }
        }

        private static int _useColumnTextForButtonValueKey = PropertyStore.NewKey;
        /// <summary>
        /// Gets or sets a value indicating whether the contents
        /// of the column's Text property are used for the button's value.
        /// </summary>
        [DefaultValue(false)]
        public bool UseColumnTextForButtonValue
        {
            get
            {
                // Until set on this cell, the flag follows the owning button column, and is false
                // when the cell has no such column.
                return PropertyStoreExtensions.GetProperty<bool>(
                    this,
                    _useColumnTextForButtonValueKey,
                    () => (null != Column) && Column.UseColumnTextForButtonValue);
            }
            set
            {
                PropertyStoreExtensions.SetProperty<bool>(this, _useColumnTextForButtonValueKey, value, false);
            }
        }

        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Advanced)]
        public override string CellRenderer
        {
            get
            {
                return "ButtonCell";
            }
        }

        /// <summary>
        /// Gets the content of the cell as a formatted string.
        /// </summary>
        /// <param name="cellStyle">CellStyle</param>  
        /// <param name="includeVisualProperties">includes visual properties in the output.</param>  
        /// <returns>The content of the cell as a formatted string.</returns>
        [EditorBrowsable(EditorBrowsableState.Advanced)]
        protected internal override object GetCellDataValue(ref DataGridViewCellStyle cellStyle, bool includeVisualProperties)
        {
            // When the flag is on, the column's shared Text is used and the cell's own value is
            // ignored; a cell whose flag is set outside a button column gets no text.
            object value = UseColumnTextForButtonValue ? Column?.Text : GetValue();
            // A style passed in by the caller is kept; only a null one is replaced by the
            // inherited style, and the ref hands it back.
            cellStyle = cellStyle ?? GetInheritedStyle(includeVisualProperties);
            // A formatted value that is not a string is treated as no caption.
            string text = GetFormattedValue(value, ref cellStyle, null, null) as string;
            // An empty or null caption yields null rather than an empty string.
            if (!string.IsNullOrEmpty(text))
                return Wisej.Base.TextUtils.EscapeTextInternal(text, OwningColumn.AllowHtml, false, true);

            return null;
        }
    }
}
