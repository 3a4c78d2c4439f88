using System.ComponentModel;
using Wisej.Web;

namespace Wisej.Design
{
    /// <summary>
    /// Editor for the ComponentTool collection.
    /// </summary>
    internal class ComponentToolCollectionEditor : CollectionEditorBase<Web.ComponentTool, ComponentToolCollection>
    {
    }
}
