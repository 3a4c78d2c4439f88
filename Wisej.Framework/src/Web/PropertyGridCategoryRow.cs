namespace Wisej.Web
{
    public partial class PropertyGrid
    {
    /// <summary>
    /// Row type for property categories (the rest of the class is in PropertyGrid.cs).
    /// </summary>
    internal partial class PropertyGridCategoryRow : PropertyGridDataRow
    {
        public PropertyGridCategoryRow()
        {
        }
    }
    }
}
