namespace Wisej.Web
{
    /// <summary>
    /// Cell type for property values; adds nothing beyond DataGridViewCell.
    /// </summary>
    internal class PropertyGridValueCell : DataGridViewCell
    {
        public PropertyGridValueCell()
        {
        }
    }
}
