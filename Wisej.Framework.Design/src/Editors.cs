/*
 * Provides design-time property editors and a color converter for Wisej controls. AnchorEditor
 * forwards anchor editing to the WinForms anchor editor and converts the value between the two
 * enum types on the way in and out. CodeEditor opens CodeEditorUI as a modal dialog. Strings are
 * edited as raw text, while other values are serialized by WisejSerializer, syntax-checked when OK
 * is clicked, and parsed back. ColorConverter turns theme colors into their names and into
 * Color.FromName code, and turns custom colors into Color.FromArgb calls. ColorEditor paints a
 * swatch resolved through the control's theme and edits the value in ColorEditorUI.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.ComponentModel.Design.Serialization;
using System.Drawing;
using System.Drawing.Design;
using System.Reflection;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using Wisej.Core;
using Wisej.Design.Controls;
using Wisej.TextEditor;

namespace Wisej.Design {
	/// <summary>
	/// Provides a UI type editor for accelerator keys.
	/// </summary>
	internal class AcceleratorsEditor : ArrayEditor {

		/// <summary>
		/// Initializes a new instance of the class.
		/// </summary>
		public AcceleratorsEditor() : base(typeof(Wisej.Web.Keys[])) {
		}
	}

	/// <summary>
	/// Provides a collection editor for the panels of an accordion.
	/// </summary>
	internal class AccordionPanelCollectionEditor : CollectionEditorBase<Wisej.Web.AccordionPanel, Wisej.Web.Accordion.PanelCollection> {

		/// <summary>
		/// Initializes a new instance of the class.
		/// </summary>
		public AccordionPanelCollectionEditor() {
		}
	}

	/// <summary>
	/// Provides a UI type editor for the anchor styles of a control.
	/// </summary>
	public class AnchorEditor : UITypeEditor {
        
        /// <summary>
        /// The WinForms anchor editor that shows the actual picker; it is created once in the
        /// constructor and reused for every edit.
        /// </summary>
        UITypeEditor editor;

		#region Public methods

		/// <summary>
		/// Initializes a new instance of the class.
		/// </summary>
		public AnchorEditor() : base() {
        
            editor = new System.Windows.Forms.Design.AnchorEditor();
        }

		public override UITypeEditorEditStyle GetEditStyle(
			ITypeDescriptorContext context) {

            return UITypeEditorEditStyle.DropDown;
		}

		/// <summary>
		/// The value is cast to the WinForms enum before the wrapped editor sees it and back to the
		/// Wisej enum afterwards; a null value skips both casts.
		/// </summary>
		public override object EditValue(ITypeDescriptorContext context,
			IServiceProvider provider, object value) {

            if (value != null)
                value = (System.Windows.Forms.AnchorStyles)value;

            value = editor.EditValue(provider, value);

            if (value != null)
                value = (Wisej.Web.AnchorStyles)value;


            return value;
		}
		#endregion
	}

	/// <summary>
	/// Provides a UI type editor for Object[] properties.
	/// </summary>
	public abstract class ArrayEditor : System.ComponentModel.Design.ArrayEditor {

		/// <summary>
		/// Initializes a new instance of the class.
		/// </summary>
		public ArrayEditor(Type type) : base(type) {
		}
	}

	/// <summary>
	/// Shows a modal code dialog for text, JavaScript and serialized object properties.
	/// </summary>
	public class CodeEditor : UITypeEditor {
		public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context) {
			return UITypeEditorEditStyle.Modal;
		}

		protected virtual bool IsStyleSheetEditor => false;

		protected virtual bool IsJavaScriptEditor => false;

		/// <summary>
		/// When true, the serialize/parse path is used even for null or string values.
		/// </summary>
		protected virtual bool IsDynamicObjectEditor => false;

		/// <summary>
		/// Without both a provider and a context, or without an editor service, the value comes
		/// back unchanged.
		/// </summary>
		public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value) {
			if (provider != null && context != null) {

				var editorService = (IWindowsFormsEditorService)provider.GetService(typeof(IWindowsFormsEditorService));
				var uiService = (IUIService)provider.GetService(typeof(IUIService));

				if (editorService != null) {
					using (var form = new CodeEditorUI()) {
						// Uses the host's "DialogFont" style when present, otherwise the form
						// keeps its own font.
						if (uiService != null)
							form.Font = (Font)uiService.Styles["DialogFont"] ?? form.Font;

						// Dynamic objects, and any value that is not a string, are edited as
						// JavaScript text and parsed back on OK; strings pass through unchanged.
						bool textPropertyEditor = !IsDynamicObjectEditor && (value == null || value is string);
						if (textPropertyEditor) {
							form.Value = (string)value;
							// SyntaxCheck tells buttonOK_Click whether it must parse the text
							// before the dialog may close.
							form.SyntaxCheck = false;
						} else {
							form.SyntaxCheck = true;
							// Formatted output is readable in the dialog; on OK the form reparses
							// it and writes it back in compact form, and the text is then parsed
							// again here.
							form.Value = WisejSerializer.Serialize(value, WisejSerializerOptions.Formatted);
						}
						// Cancel or any result other than OK leaves the original value untouched.
						if (editorService.ShowDialog(form) == DialogResult.OK) {
							if (textPropertyEditor) {
								value = form.Value;
							} else {
								value = WisejSerializer.Parse(form.Value);
							}
						}
					}
				}
			}
			return value;
		}
	}

	/// <summary>
	/// Editing dialog with a JavaScript edit box and a toolbar for clipboard, undo, search,
	/// auto-indent and zoom.
	/// </summary>
	internal class CodeEditorUI : Form {
		private System.ComponentModel.IContainer components;
		private Button buttonCancel;
		private Button buttonOK;
		private Wisej.TextEditor.EditBox editor;
		private ToolStripWithoutBorder toolStrip;
		private System.Windows.Forms.ToolStripButton cut;
		private System.Windows.Forms.ToolStripButton copy;
		private System.Windows.Forms.ToolStripButton paste;
		private System.Windows.Forms.ToolStripSeparator toolStripSeparator1;
		private System.Windows.Forms.ToolStripButton undo;
		private System.Windows.Forms.ToolStripButton redo;
		private System.Windows.Forms.ToolStripSeparator toolStripSeparator2;
		private System.Windows.Forms.ToolStripButton search;
		private System.Windows.Forms.ToolStripButton replace;
		private System.Windows.Forms.ToolStripSeparator toolStripSeparator3;
		private System.Windows.Forms.ToolStripComboBox zoom;
		private System.Windows.Forms.ToolStripButton format;

		public CodeEditorUI() {
			this.InitializeComponent();
			// Matches the combo box to the editor's initial Zoom of 100.
			this.zoom.Text = "100%";
		}

		protected override void OnLoad(EventArgs e) {
			base.OnLoad(e);
			// Window bounds are restored on load and saved on closing, so the dialog reopens where
			// the user left it.
			DesignerUtils.RestoreDialogBounds(this);
		}

		protected override void OnClosing(CancelEventArgs e) {
			base.OnClosing(e);
			DesignerUtils.SaveDialogBounds(this);
		}

		/// <summary>
		/// Escape is swallowed while the text has unsaved changes, so the cancel button cannot
		/// discard edits by accident; with no changes it closes the dialog as usual.
		/// </summary>
		protected override bool ProcessDialogKey(Keys keyData) {
			if(keyData == Keys.Escape && this.editor.IsChanged)
				return true;
			return base.ProcessDialogKey(keyData);
		}

		public string Value {
			get => editor.Text;
			// Buttons are refreshed after new text is assigned, because undo and selection state
			// may change.
			set {
				editor.Text = value;
				this.UpdateButtons();
			}
		}

		public bool SyntaxCheck { get; internal set; }

		/// <summary>
		/// Cut, copy and format need a non-empty selection, and paste needs text on the clipboard.
		/// This runs on load, on Value set, on undo/redo changes and on delayed selection changes.
		/// </summary>
		void UpdateButtons() {
			this.undo.Enabled = this.editor.UndoEnabled;
			this.redo.Enabled = this.editor.RedoEnabled;
			this.cut.Enabled = this.editor.SelectionLength > 0;
			this.paste.Enabled = Wisej.Web.Clipboard.ContainsText();
			this.copy.Enabled = this.editor.SelectionLength > 0;
			this.format.Enabled = this.editor.SelectionLength > 0;
		}

		private void CodeEditorUI_Load(object sender, EventArgs e) {
			this.UpdateButtons();
		}

		private void cut_Click(object sender, EventArgs e) {
			this.editor.Cut();
		}

		private void copy_Click(object sender, EventArgs e) {
			this.editor.Copy();
		}

		private void paste_Click(object sender, EventArgs e) {
			this.editor.Paste();
		}

		private void undo_Click(object sender, EventArgs e) {
			this.editor.Undo();
		}

		private void redo_Click(object sender, EventArgs e) {
			this.editor.Redo();
		}

		private void replace_Click(object sender, EventArgs e) {
			this.editor.ShowReplaceDialog(this.editor.SelectedText);
		}

		private void search_Click(object sender, EventArgs e) {
			this.editor.ShowFindDialog(this.editor.SelectedText);
		}

		private void zoom_SelectedIndexChanged(object sender, EventArgs e) {
			// Zoom items are percentages such as "150%": the "%" is removed and 150 is passed to
			// the editor.
			int newValue = int.Parse(this.zoom.Text.Replace("%", ""));
			this.editor.Zoom = newValue;
		}

		private void editor_UndoRedoStateChanged(object sender, EventArgs e) {
			this.UpdateButtons();
		}

		private void editor_SelectionChangedDelayed(object sender, EventArgs e) {
			this.UpdateButtons();
		}

		private void format_Click(object sender, EventArgs e) {
			this.editor.DoAutoIndent();
		}

		/// <summary>
		/// When SyntaxCheck is set, parsing the text is the validation step. The text is replaced
		/// with its compact re-serialization before the form closes with the OK result taken from
		/// the button.
		/// </summary>
		private void buttonOK_Click(object sender, EventArgs e) {
			try {
				if (this.SyntaxCheck) {
					var value = WisejSerializer.Parse(this.editor.Text);
					this.editor.Text = WisejSerializer.Serialize(value, WisejSerializerOptions.None);
				}
				this.Close();
			} catch(Exception ex) {
				// Abort makes CodeEditorUI_FormClosing cancel the close, so the dialog stays open
				// with the text intact after the error is shown.
				this.DialogResult = DialogResult.Abort;
				MessageBox.Show(ex.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
			}
		}

		/// <summary>
		/// Keeps the dialog open after a failed syntax check.
		/// </summary>
		private void CodeEditorUI_FormClosing(object sender, FormClosingEventArgs e) {
			if (this.DialogResult == DialogResult.Abort)
				e.Cancel = true;
		}

		private void buttonCancel_Click(object sender, EventArgs e) {
			this.Close();
		}

		protected override void Dispose(bool disposing) {
			if (disposing && (this.components != null)) {
				this.components.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// Builds the layout. Texts, sizes and zoom choices come from the form's resources, and
		/// AcceptButton and CancelButton map Enter and Escape to OK and Cancel.
		/// </summary>
		private void InitializeComponent() {
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(CodeEditorUI));
			this.buttonCancel = new System.Windows.Forms.Button();
			this.buttonOK = new System.Windows.Forms.Button();
			this.editor = new Wisej.TextEditor.EditBox();
			this.toolStrip = new Wisej.Design.Controls.ToolStripWithoutBorder();
			this.cut = new System.Windows.Forms.ToolStripButton();
			this.copy = new System.Windows.Forms.ToolStripButton();
			this.paste = new System.Windows.Forms.ToolStripButton();
			this.format = new System.Windows.Forms.ToolStripButton();
			this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
			this.undo = new System.Windows.Forms.ToolStripButton();
			this.redo = new System.Windows.Forms.ToolStripButton();
			this.toolStripSeparator2 = new System.Windows.Forms.ToolStripSeparator();
			this.search = new System.Windows.Forms.ToolStripButton();
			this.replace = new System.Windows.Forms.ToolStripButton();
			this.toolStripSeparator3 = new System.Windows.Forms.ToolStripSeparator();
			this.zoom = new System.Windows.Forms.ToolStripComboBox();
			((System.ComponentModel.ISupportInitialize)(this.editor)).BeginInit();
			this.toolStrip.SuspendLayout();
			this.SuspendLayout();
			// 
			// buttonCancel
			// 
			resources.ApplyResources(this.buttonCancel, "buttonCancel");
			this.buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.buttonCancel.Name = "buttonCancel";
			this.buttonCancel.UseVisualStyleBackColor = true;
			this.buttonCancel.Click += new System.EventHandler(this.buttonCancel_Click);
			// 
			// buttonOK
			// 
			resources.ApplyResources(this.buttonOK, "buttonOK");
			this.buttonOK.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.buttonOK.Name = "buttonOK";
			this.buttonOK.UseVisualStyleBackColor = true;
			this.buttonOK.Click += new System.EventHandler(this.buttonOK_Click);
			// 
			// editor
			// 
			resources.ApplyResources(this.editor, "editor");
			this.editor.AutoCompleteBracketsList = new char[] {
        '(',
        ')',
        '{',
        '}',
        '[',
        ']',
        '"',
        '"',
        '\'',
        '\''};
			this.editor.AutoIndentCharsPatterns = "\r\n^\\s*[\\w\\.]+(\\s\\w+)?\\s*(?<range>=)\\s*(?<range>[^;]+);\r\n";
			this.editor.BackBrush = null;
			this.editor.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.editor.BracketsHighlightStrategy = Wisej.TextEditor.BracketsHighlightStrategy.Strategy2;
			this.editor.CharHeight = 14;
			this.editor.CharWidth = 8;
			this.editor.Cursor = System.Windows.Forms.Cursors.IBeam;
			this.editor.DisabledColor = System.Drawing.Color.FromArgb(((int)(((byte)(100)))), ((int)(((byte)(180)))), ((int)(((byte)(180)))), ((int)(((byte)(180)))));
			this.editor.IsReplaceMode = false;
			this.editor.Language = Wisej.TextEditor.Language.JS;
			this.editor.LeftBracket = '(';
			this.editor.LeftBracket2 = '{';
			this.editor.Name = "editor";
			this.editor.Paddings = new System.Windows.Forms.Padding(0);
			this.editor.RightBracket = ')';
			this.editor.RightBracket2 = '}';
			this.editor.SelectionColor = System.Drawing.Color.FromArgb(((int)(((byte)(60)))), ((int)(((byte)(0)))), ((int)(((byte)(0)))), ((int)(((byte)(255)))));
			this.editor.ServiceColors.CollapseMarkerBackColor = System.Drawing.Color.White;
			this.editor.ServiceColors.CollapseMarkerBorderColor = System.Drawing.Color.Silver;
			this.editor.ServiceColors.CollapseMarkerForeColor = System.Drawing.Color.Silver;
			this.editor.ServiceColors.ExpandMarkerBackColor = System.Drawing.Color.White;
			this.editor.ServiceColors.ExpandMarkerBorderColor = System.Drawing.Color.Silver;
			this.editor.ServiceColors.ExpandMarkerForeColor = System.Drawing.Color.Red;
			this.editor.WordWrapAutoIndent = false;
			this.editor.Zoom = 100;
			this.editor.SelectionChangedDelayed += new System.EventHandler(this.editor_SelectionChangedDelayed);
			this.editor.UndoRedoStateChanged += new System.EventHandler<System.EventArgs>(this.editor_UndoRedoStateChanged);
			// 
			// toolStrip
			// 
			resources.ApplyResources(this.toolStrip, "toolStrip");
			this.toolStrip.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
			this.toolStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.cut,
            this.copy,
            this.paste,
            this.format,
            this.toolStripSeparator1,
            this.undo,
            this.redo,
            this.toolStripSeparator2,
            this.search,
            this.replace,
            this.toolStripSeparator3,
            this.zoom});
			this.toolStrip.Name = "toolStrip";
			// 
			// cut
			// 
			this.cut.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			this.cut.Image = Resources.cut;
			resources.ApplyResources(this.cut, "cut");
			this.cut.Margin = new System.Windows.Forms.Padding(4, 1, 4, 2);
			this.cut.Name = "cut";
			this.cut.Padding = new System.Windows.Forms.Padding(0, 1, 0, 2);
			this.cut.Click += new System.EventHandler(this.cut_Click);
			// 
			// copy
			// 
			this.copy.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			this.copy.Image = Resources.copy;
			resources.ApplyResources(this.copy, "copy");
			this.copy.Margin = new System.Windows.Forms.Padding(4, 1, 4, 2);
			this.copy.Name = "copy";
			this.copy.Padding = new System.Windows.Forms.Padding(0, 1, 0, 2);
			this.copy.Click += new System.EventHandler(this.copy_Click);
			// 
			// paste
			// 
			this.paste.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			this.paste.Image = Resources.paste;
			resources.ApplyResources(this.paste, "paste");
			this.paste.Margin = new System.Windows.Forms.Padding(4, 1, 4, 2);
			this.paste.Name = "paste";
			this.paste.Padding = new System.Windows.Forms.Padding(0, 1, 0, 2);
			this.paste.Click += new System.EventHandler(this.paste_Click);
			// 
			// format
			// 
			this.format.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			this.format.Image = Resources.format;
			resources.ApplyResources(this.format, "format");
			this.format.Margin = new System.Windows.Forms.Padding(4, 1, 4, 2);
			this.format.Name = "format";
			this.format.Padding = new System.Windows.Forms.Padding(0, 1, 0, 2);
			this.format.Click += new System.EventHandler(this.format_Click);
			// 
			// toolStripSeparator1
			// 
			this.toolStripSeparator1.Margin = new System.Windows.Forms.Padding(5, 0, 5, 0);
			this.toolStripSeparator1.Name = "toolStripSeparator1";
			resources.ApplyResources(this.toolStripSeparator1, "toolStripSeparator1");
			// 
			// undo
			// 
			this.undo.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			this.undo.Image = Resources.undo;
			resources.ApplyResources(this.undo, "undo");
			this.undo.Margin = new System.Windows.Forms.Padding(4, 1, 4, 2);
			this.undo.Name = "undo";
			this.undo.Padding = new System.Windows.Forms.Padding(0, 1, 0, 2);
			this.undo.Click += new System.EventHandler(this.undo_Click);
			// 
			// redo
			// 
			this.redo.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			this.redo.Image = Resources.redo;
			this.redo.Margin = new System.Windows.Forms.Padding(4, 1, 4, 2);
			this.redo.Name = "redo";
			this.redo.Padding = new System.Windows.Forms.Padding(0, 1, 0, 2);
			resources.ApplyResources(this.redo, "redo");
			this.redo.Click += new System.EventHandler(this.redo_Click);
			// 
			// toolStripSeparator2
			// 
			this.toolStripSeparator2.Margin = new System.Windows.Forms.Padding(5, 0, 5, 0);
			this.toolStripSeparator2.Name = "toolStripSeparator2";
			resources.ApplyResources(this.toolStripSeparator2, "toolStripSeparator2");
			// 
			// search
			// 
			this.search.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			this.search.Image = Resources.search;
			resources.ApplyResources(this.search, "search");
			this.search.Margin = new System.Windows.Forms.Padding(4, 1, 4, 2);
			this.search.Name = "search";
			this.search.Padding = new System.Windows.Forms.Padding(0, 1, 0, 2);
			this.search.Click += new System.EventHandler(this.search_Click);
			// 
			// replace
			// 
			this.replace.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			this.replace.Image = Resources.replace;
			resources.ApplyResources(this.replace, "replace");
			this.replace.Margin = new System.Windows.Forms.Padding(4, 1, 4, 2);
			this.replace.Name = "replace";
			this.replace.Padding = new System.Windows.Forms.Padding(0, 1, 0, 2);
			this.replace.Click += new System.EventHandler(this.replace_Click);
			// 
			// toolStripSeparator3
			// 
			this.toolStripSeparator3.Margin = new System.Windows.Forms.Padding(5, 0, 5, 0);
			this.toolStripSeparator3.Name = "toolStripSeparator3";
			resources.ApplyResources(this.toolStripSeparator3, "toolStripSeparator3");
			// 
			// zoom
			// 
			this.zoom.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.zoom.Items.AddRange(new object[] {
            resources.GetString("zoom.Items"),
            resources.GetString("zoom.Items1"),
            resources.GetString("zoom.Items2"),
            resources.GetString("zoom.Items3"),
            resources.GetString("zoom.Items4"),
            resources.GetString("zoom.Items5"),
            resources.GetString("zoom.Items6"),
            resources.GetString("zoom.Items7"),
            resources.GetString("zoom.Items8")});
			this.zoom.Name = "zoom";
			resources.ApplyResources(this.zoom, "zoom");
			this.zoom.SelectedIndexChanged += new System.EventHandler(this.zoom_SelectedIndexChanged);
			// 
			// CodeEditorUI
			// 
			this.AcceptButton = this.buttonOK;
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
			this.CancelButton = this.buttonCancel;
			this.Controls.Add(this.toolStrip);
			this.Controls.Add(this.editor);
			this.Controls.Add(this.buttonCancel);
			this.Controls.Add(this.buttonOK);
			this.MinimizeBox = false;
			this.HelpButton = false;
			this.Name = "CodeEditorUI";
			this.ShowIcon = false;
			this.ShowInTaskbar = false;
			this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Show;
			this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.CodeEditorUI_FormClosing);
			this.Load += new System.EventHandler(this.CodeEditorUI_Load);
			((System.ComponentModel.ISupportInitialize)(this.editor)).EndInit();
			this.toolStrip.ResumeLayout(false);
			this.toolStrip.PerformLayout();
			this.ResumeLayout(false);
			this.PerformLayout();
		}
	}

	/// <summary>
	/// Defines the color converter that recognizes theme colors.
	/// </summary>
	internal class ColorConverter : System.Drawing.ColorConverter {

		/// <summary>
		/// Without a standard values list, the grid shows a free text box instead of a list of
		/// named colors.
		/// </summary>
		public override bool GetStandardValuesSupported(ITypeDescriptorContext context) {
			return false;
		}

		public override bool GetStandardValuesExclusive(ITypeDescriptorContext context) {
			return false;
		}

		public override object ConvertTo(ITypeDescriptorContext context, 
			System.Globalization.CultureInfo culture, object value, Type destinationType) {

				// A theme color becomes its name as a string, the same text that ConvertFrom turns
				// back into Color.FromName.
				if (destinationType == typeof(string) && value is Color) {
					Color color = (Color)value;
					if (ClientThemeReader.IsThemeColor(color))
						return color.Name;
				}

			if (destinationType == typeof(InstanceDescriptor) &&
				value is Color) {

				Color c = (Color)value;

				// custom serializer for theme colors.
				if (ClientThemeReader.IsThemeColor(c)) {
					// Theme colors are serialized as a Color.FromName call with the color's name.
					return new InstanceDescriptor(
						typeof(Color).GetMethod("FromName", new[] { typeof(string) }),
						new[] { c.Name });
				} else {

					// Only non-empty custom colors get a FromArgb call; known, named, system and
					// empty colors fall through to the base converter.
					if (!c.IsEmpty && !c.IsKnownColor && !c.IsNamedColor && !c.IsSystemColor) {
						object[] args = null;
						MethodInfo method = null;

						// Opaque colors use the three-argument overload. For example A=128, R=255,
						// G=0, B=0 gives FromArgb(128, 255, 0, 0), while an opaque red gives
						// FromArgb(255, 0, 0).
						if (c.A != 255) {
							method = typeof(Color).GetMethod("FromArgb", new[] { typeof(int), typeof(int), typeof(int), typeof(int) });
							args = new object[] { (int)c.A, (int)c.R, (int)c.G, (int)c.B };
						} else {
							method = typeof(Color).GetMethod("FromArgb", new[] { typeof(int), typeof(int), typeof(int) });
							args = new object[] { (int)c.R, (int)c.G, (int)c.B };
						}

						// If the reflection lookup finds no overload, null is returned instead of
						// a descriptor.
						if (method == null)
							return null;

						return new InstanceDescriptor(method, args);
					}
				}
			}

			return base.ConvertTo(context, culture, value, destinationType);
		}

		public override object ConvertFrom(ITypeDescriptorContext context,
			System.Globalization.CultureInfo culture, object value) {

			string stringValue = value as string;

			// Null, empty and non-string values go straight to the base converter.
			if (String.IsNullOrEmpty(stringValue))
				return base.ConvertFrom(context, culture, value);

			// Trimming lets a value like " @name " match; any other text is passed to the base
			// converter untrimmed.
			stringValue = stringValue.Trim();

			// recognize the theme colors in designer mode.
			if (stringValue.StartsWith("@"))
				return Color.FromName(stringValue);

			return base.ConvertFrom(context, culture, value);
		}
	}

	/// <summary>
	/// Defines the color picker.
	/// </summary>
	internal class ColorEditor : UITypeEditor {

        /// <summary>
        /// The last context passed to GetPaintValueSupported, used when PaintValue or EditValue
        /// receives a null context.
        /// </summary>
        private ITypeDescriptorContext savedContext;

		#region Public methods

		public override UITypeEditorEditStyle GetEditStyle(
			ITypeDescriptorContext context) {
				return UITypeEditorEditStyle.Modal;
		}

        public override bool GetPaintValueSupported(ITypeDescriptorContext context) {
            this.savedContext = context;
            return true;
        }

        public override void PaintValue(PaintValueEventArgs e) {

            Color color;

            // Be careful! In some cases, e.Context == null, 
            // this is why we use a saved context.
            object value = e.Value;

            if (value is Color) {
                color = (Color)value;

                // Without any context no swatch is painted.
                var context = e.Context ?? this.savedContext;
                if (context == null)
                    return;

                var target = context.Instance as IWisejControl;
                // Falls back to the application theme when the edited instance is not an
                // IWisejControl. TranslateColor resolves theme colors to real colors for the
                // swatch.
                var theme = target?.Theme ?? Wisej.Web.Application.Theme;

                color = theme.TranslateColor(color);

                using (SolidBrush brush = new SolidBrush(color))
                    e.Graphics.FillRectangle(brush, e.Bounds);
            }
        }

		public override object EditValue(ITypeDescriptorContext context,
			IServiceProvider provider, object value) {

				if (provider != null) {
					IWindowsFormsEditorService edSvc =
						(IWindowsFormsEditorService)provider.GetService(
						typeof(IWindowsFormsEditorService));

					if (edSvc != null) {
						// The dialog gets the same context fallback, and a non-null value is cast
						// to Color before it is shown.
						using (ColorEditorUI ed = new ColorEditorUI(context ?? this.savedContext)) {
							if (value != null)
								ed.SelectedColor = (Color)value;

							// The new color is taken only on OK; otherwise the original value is
							// returned.
							if (edSvc.ShowDialog(ed) == DialogResult.OK) {
								value = ed.SelectedColor;
							}
						}
					}
				}

				return value;
		}

		#endregion
	}
}
