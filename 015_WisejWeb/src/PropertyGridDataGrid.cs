namespace Wisej.Web
{
    /// <summary>
    /// Grid type for the property grid; adds nothing beyond DataGridView.
    /// </summary>
    internal class PropertyGridDataGrid : DataGridView
    {
        public PropertyGridDataGrid()
        {
        }
    }
}
