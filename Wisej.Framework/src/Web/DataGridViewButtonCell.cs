using Wisej.Base;
using System;
using System.ComponentModel;

namespace Wisej.Web;

/// <summary>Represents a button cell in a <see cref="T:Wisej.Web.DataGridView" /> control.</summary>
[ApiCategory("Lists & Grids/DataGridView")]
public class DataGridViewButtonCell : DataGridViewCell
{
    /// <summary>
    /// Key for the cell's own override in the property store; until it is set, the value comes from
    /// the owning column.
    /// </summary>
    private static int _useColumnTextForButtonValueKey = PropertyStore.NewKey;

    /// <summary>Gets the type of the cell's underlying value.</summary>
    /// <returns>A <see cref="T:System.Type" /> representing the type of the cell's underlying value.</returns>
    public override Type ValueType => base.ValueType ?? typeof(object);

    private DataGridViewButtonColumn Column => OwningColumn as DataGridViewButtonColumn;

    /// <summary>Gets or sets a value indicating whether the button's label text is derived from the cell's value or from the column's Text property.</summary>
    /// <returns>true if the button's label does not display the value of the cell; false if the button's label is derived from the cell's value. The default is false.</returns>
    [DefaultValue(false)]
    public bool UseColumnTextForButtonValue
    {
        get
        {
            // With no owning button column, for example a template or a cell in another column
            // type, the default is false.
            return this.GetProperty(_useColumnTextForButtonValueKey, () =>
            {
                return Column != null ? Column.UseColumnTextForButtonValue : false;
            });
        }
        set
        {
            // Storing false is treated as the default, so setting false can reveal the column's
            // value again instead of pinning it.
            this.SetProperty(_useColumnTextForButtonValueKey, value, false);
        }
    }

    /// <summary>Gets the identifier for the tag pool.</summary>
    /// <returns>The identifier for the tag pool.</returns>
    [Browsable(false)]
    [EditorBrowsable(EditorBrowsableState.Advanced)]
    public override string CellRenderer => "ButtonCell";

    /// <summary>Retrieves the data of interest to the clients of the cell.</summary>
    /// <returns>An <see cref="T:System.Object" /> containing the data of interest to the clients of the cell.</returns>
    /// <param name="cellStyle">A <see cref="T:Wisej.Web.DataGridViewCellStyle" /> to use when constructing the rendered data.</param>
    /// <param name="includeVisualProperties">true to include visual properties in the data; otherwise, false.</param>
    [EditorBrowsable(EditorBrowsableState.Advanced)]
    protected internal override object GetCellDataValue(ref DataGridViewCellStyle cellStyle, bool includeVisualProperties)
    {
        // The value is the cell's text, or the column text
        // when UseColumnTextForButtonValue is true.
        var value = UseColumnTextForButtonValue ? this.Column?.Text : this.GetValue();

        // Format the cell according to the cellStyle parent (row, column, ...).
        cellStyle = cellStyle ?? GetInheritedStyle(includeVisualProperties);
        // Formats with the inherited style; a result that is not a string becomes null and the
        // cell then sends no text.
        var text = GetFormattedValue(value, ref cellStyle, null, null) as string;

        // Escape the text.
        if (!string.IsNullOrEmpty(text))
            return TextUtils.EscapeTextInternal(text, OwningColumn.AllowHtml, false, true);
        else
            return null;
    }

    /// <summary>Initializes a new instance of the <see cref="T:Wisej.Web.DataGridViewButtonCell" /> class.</summary>
    public DataGridViewButtonCell()
    {
    }
}
