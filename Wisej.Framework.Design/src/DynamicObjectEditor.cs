namespace Wisej.Design
{
    /// <summary>
    /// Code editor for dynamic objects (a widget's Options): the value is edited as formatted JSON
    /// and parsed back, chosen only by overriding IsDynamicObjectEditor.
    /// </summary>
    public class DynamicObjectEditor : CodeEditor
    {
        protected override bool IsDynamicObjectEditor => true;
    }
}
