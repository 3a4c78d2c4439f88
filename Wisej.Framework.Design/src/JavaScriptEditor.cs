namespace Wisej.Design
{
    /// <summary>
    /// Code editor with JavaScript highlighting instead of CSS, chosen only by overriding
    /// IsJavaScriptEditor.
    /// </summary>
    public class JavaScriptEditor : CodeEditor
    {
        /// <summary>
        /// Gets a value indicating whether the editor must use the Javacript syntax highlighting or CSS syntace highlighting.
        /// </summary>
        protected override bool IsJavaScriptEditor => true;

        public JavaScriptEditor()
        { }
    }
}
