namespace Wisej.Design {

	/// <summary>
	/// Our version of the Code Editor but for StyleSheet.
	/// </summary>
	public class StyleSheetEditor : CodeEditor {

		/// <summary>
		/// Marks this editor as a style sheet editor.
		/// </summary>
		protected override bool IsStyleSheetEditor {
			get {
				// The only difference from the plain code editor.
				return true;
			}
		}

	} // eof StyleSheetEditor
}
