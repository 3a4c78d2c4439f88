namespace Wisej.Web
{
    public partial class PropertyGrid
    {
    /// <summary>
    /// Column type for property names (the rest of the class is in PropertyGrid.cs).
    /// </summary>
    internal partial class PropertyGridNameColumn : DataGridViewColumn
    {
        public PropertyGridNameColumn()
        {
        }
    }
    }
}
