namespace Wisej.Web
{
    /// <summary>
    /// Row type for property values; adds nothing beyond DataGridViewRow.
    /// </summary>
    internal class PropertyGridValueRow : DataGridViewRow
    {
        public PropertyGridValueRow()
        {
        }
    }
}
