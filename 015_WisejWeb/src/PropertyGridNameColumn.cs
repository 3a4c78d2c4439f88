namespace Wisej.Web
{
    /// <summary>
    /// Column type for property names; adds nothing beyond DataGridViewColumn.
    /// </summary>
    internal class PropertyGridNameColumn : DataGridViewColumn
    {
        public PropertyGridNameColumn()
        {
        }
    }
}
