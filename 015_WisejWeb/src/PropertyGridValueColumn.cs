namespace Wisej.Web
{
    /// <summary>
    /// Column type for property values; adds nothing beyond DataGridViewColumn.
    /// </summary>
    internal class PropertyGridValueColumn : DataGridViewColumn
    {
        public PropertyGridValueColumn()
        {
        }
    }
}
