namespace Wisej.Web
{
    public partial class PropertyGrid
    {
    /// <summary>
    /// Cell type for property values (the rest of the class is in PropertyGrid.cs).
    /// </summary>
    internal partial class PropertyGridValueCell : DataGridViewCell
    {
        public PropertyGridValueCell()
        {
        }
    }
    }
}
