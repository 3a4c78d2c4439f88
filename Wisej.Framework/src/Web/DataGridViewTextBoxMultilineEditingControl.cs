namespace Wisej.Web;

/// <summary>
/// A multi-line editor used on text box cells.
/// </summary>
public class DataGridViewTextBoxMultilineEditingControl : DataGridViewTextBoxEditingControl {

	/// <summary>
	/// Initializes a new instance of the <see cref="DataGridViewTextBoxMultilineEditingControl"/> class.
	/// </summary>
	public DataGridViewTextBoxMultilineEditingControl() {
		// Set in the constructor, so this editor, which EditType picks for wrapping cells, is
		// multiline before any cell is applied.
		this.Multiline = true;
	}
}
