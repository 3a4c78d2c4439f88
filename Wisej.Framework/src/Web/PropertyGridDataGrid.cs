namespace Wisej.Web
{
    public partial class PropertyGrid
    {
    /// <summary>
    /// Grid type for the property grid (the rest of the class is in PropertyGrid.cs).
    /// </summary>
    internal partial class PropertyGridDataGrid : DataGridView
    {
        public PropertyGridDataGrid()
        {
        }
    }
    }
}
