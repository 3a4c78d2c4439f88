namespace Wisej.Web
{
    /// <summary>
    /// Row type for property categories; adds nothing beyond DataGridViewRow.
    /// </summary>
    internal class PropertyGridCategoryRow : DataGridViewRow
    {
        public PropertyGridCategoryRow()
        {
        }
    }
}
