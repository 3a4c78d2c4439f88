namespace Wisej.Web
{
    public partial class PropertyGrid
    {
    /// <summary>
    /// Column type for property values (the rest of the class is in PropertyGrid.cs).
    /// </summary>
    internal partial class PropertyGridValueColumn : DataGridViewColumn
    {
        public PropertyGridValueColumn()
        {
        }
    }
    }
}
