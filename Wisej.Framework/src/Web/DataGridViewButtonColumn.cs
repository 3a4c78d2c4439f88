using Wisej.Base;
using System;
using System.ComponentModel;
using System.Drawing;

namespace Wisej.Web;

/// <summary>Represents a column of <see cref="T:Wisej.Web.DataGridViewButtonCell" /> cells in a <see cref="T:Wisej.Web.DataGridView" /> control.</summary>
[ApiCategory("Lists & Grids/DataGridView")]
[ToolboxBitmap(typeof(System.Windows.Forms.Control), "Button.bmp")]
public class DataGridViewButtonColumn : DataGridViewColumn
{
    /// <summary>
    /// Key for the shared label text; unset or empty text reads as an empty string.
    /// </summary>
    private static int _textKey = PropertyStore.NewKey;

    /// <summary>Initializes a new instance of the <see cref="T:Wisej.Web.DataGridViewButtonColumn" /> class.</summary>
    public DataGridViewButtonColumn() : this(new DataGridViewButtonCell())
    {
    }

    /// <summary>Initializes a new instance of the <see cref="T:Wisej.Web.DataGridViewButtonColumn" /> class with the specified cell template.</summary>
    /// <param name="cellTemplate">The <see cref="T:Wisej.Web.DataGridViewButtonCell" /> that serves as a design-time template used to create subsequent cells, either explicitly or implicitly, in this column.</param>
    /// <exception cref="T:System.Exception">The specified cell template is already in use on a different <see cref="T:Wisej.Web.DataGridViewButtonColumn" /> than the one being created :or more <see cref="T:Wisej.Web.DataGridViewCell" /> objects are bound to this column.
    /// -or-
    /// The specified cell template is null.
    /// -or-
    /// You are attempting to set the cell template to a value of type <see cref="T:Wisej.Web.DataGridViewButtonCell" /> or derived from <see cref="T:Wisej.Web.DataGridViewButtonColumn" /> and the <see cref="T:Wisej.Web.DataGridViewButtonColumn" /> is managed by a <see cref="T:Wisej.Web.DataGridView" />.</exception>
    public DataGridViewButtonColumn(DataGridViewButtonCell cellTemplate) : base(cellTemplate)
    {
    }

    /// <summary>Gets or sets a value indicating whether the button's label text is derived from the cell's value or from the column's Text property.</summary>
    /// <returns>true if the button's label does not display the value of the cell; false if the button's label is derived from the cell's value. The default is false.</returns>
    [DefaultValue(false)]
    [SRCategory("CatAppearance")]
    [SRDescription("DataGridView_ButtonColumnUseColumnTextForButtonValueDescr")]
    public bool UseColumnTextForButtonValue
    {
        get
        {
            // The column holds no flag of its own: it reads and writes the template cell. Template
            // cells without their own override fall back to the column, which then reads the
            // template again.
            return this.ButtonCellTemplate.UseColumnTextForButtonValue;
        }
        set
        {
            this.ButtonCellTemplate.UseColumnTextForButtonValue = value;
        }
    }

    /// <summary>Gets or sets the cell template that is used as a model to create new cells for a <see cref="T:Wisej.Web.DataGridViewButtonColumn" />.</summary>
    /// <returns>A <see cref="T:Wisej.Web.DataGridViewButtonCell" /> that represents the template from which all cells in this column are cloned.</returns>
    /// <exception cref="T:System.Exception">You are attempting to set this property but this type is the template of another <see cref="T:Wisej.Web.DataGridViewColumn" /> and there are cells bound to that column.
    /// -or-
    /// You are attempting to set this property to a value of type other than <see cref="T:Wisej.Web.DataGridViewButtonCell" />.</exception>
    [Browsable(false)]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public override DataGridViewCell CellTemplate
    {
        get
        {
            return base.CellTemplate;
        }
        set
        {
            // A null template is rejected up front so ButtonCellTemplate and
            // UseColumnTextForButtonValue can cast without checking.
            if (value == null)
            {
                throw new InvalidOperationException(SR.GetString("DataGridViewColumn_CellTemplateRequired"));
            }
            // Only button cells are accepted, keeping the cast in ButtonCellTemplate valid for
            // every template this setter stores.
            if (!(value is DataGridViewButtonCell))
            {
                throw new InvalidCastException(SR.GetString("DataGridViewTypeColumn_WrongCellTemplateType", "Wisej.Web.DataGridViewButtonCell"));
            }
            base.CellTemplate = value;
        }
    }

    private DataGridViewButtonCell ButtonCellTemplate
    {
        get
        {
            // Guards base templates that bypassed the override setter; without it the cast below
            // would silently yield null.
            if (this.CellTemplate == null)
            {
                throw new InvalidOperationException(SR.GetString("DataGridViewColumn_CellTemplateRequired"));
            }
            return (DataGridViewButtonCell)this.CellTemplate;
        }
    }

    /// <summary>
    /// Gets or sets the text displayed on the button cells in the column.
    /// </summary>
    [DefaultValue("")]
    [SRCategory("CatAppearance")]
    [SRDescription("DataGridView_ButtonColumnTextDescr")]
    public string Text
    {
        get
        {
            return this.GetProperty<string>(_textKey, string.Empty);
        }
        set
        {
            // Setting an empty string clears the stored entry, so Text reads back as empty rather
            // than null.
            this.SetProperty(_textKey, value, string.Empty);
        }
    }
}
