namespace Wisej.Web
{
    public partial class PropertyGrid
    {
    /// <summary>
    /// Row type for property values (the rest of the class is in PropertyGrid.cs).
    /// </summary>
    internal partial class PropertyGridValueRow : PropertyGridDataRow
    {
        public PropertyGridValueRow()
        {
        }
    }
    }
}
