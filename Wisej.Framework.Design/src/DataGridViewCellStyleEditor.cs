using System;
using System.ComponentModel;
using System.Drawing.Design;
using System.Windows.Forms;
using System.Windows.Forms.Design;

namespace Wisej.Design {
	using Wisej.Web;
	/// <summary>
	/// Provides a UI for DataGridViewCellStyleEditor.
	///</summary>
	public class DataGridViewCellStyleEditor : UITypeEditor {

		/// <summary>
		/// Gets the edit style.
		///</summary>
		public override System.Drawing.Design.UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context) {
			return System.Drawing.Design.UITypeEditorEditStyle.Modal;
		}

		/// <summary>
		/// Edits the value.
		///</summary>
		public override object EditValue(System.ComponentModel.ITypeDescriptorContext context, System.IServiceProvider provider, object value) {
			if (provider != null) {
				IWindowsFormsEditorService editorService = (IWindowsFormsEditorService)provider.GetService(typeof(IWindowsFormsEditorService));
				IUIService uiSrv = (IUIService)provider.GetService(typeof(IUIService));

				if (editorService != null) {
					using (DataGridViewCellStyleEditorUI ui = new DataGridViewCellStyleEditorUI(context, provider)) {
						if (uiSrv != null)
							ui.Font = (System.Drawing.Font)uiSrv.Styles["DialogFont"] ?? ui.Font;

						// The setter clones the style, so the dialog works on a copy and Cancel
						// leaves the original untouched.
						ui.Value = (DataGridViewCellStyle)value;
						
						if (editorService.ShowDialog(ui) == System.Windows.Forms.DialogResult.OK) {
							// On OK the property receives the edited clone, a new instance, rather
							// than a modified original.
							value = ui.Value;
						}
					}
				}
			}
			return value;
		}
	}

	/// <summary>
	/// Dialog used to edit a DataGridViewCellStyle.
	/// </summary>
	class DataGridViewCellStyleEditorUI : System.Windows.Forms.Form {

		private System.Windows.Forms.Button buttonOK;
		private System.Windows.Forms.Button buttonCancel;
		private System.Windows.Forms.PropertyGrid propertyGrid;
		private System.Windows.Forms.GroupBox groupBox1;
		private System.Windows.Forms.Label previewCell;

		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;
		private IServiceProvider serviceProvider;
		private ITypeDescriptorContext context;
		private DataGridViewCellStyle _style;

		/// <summary>
		/// Initializes the new instance.
		/// </summary>
		public DataGridViewCellStyleEditorUI() {
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
		}

		/// <summary>
		/// Initializes the new instance.
		/// </summary>
		public DataGridViewCellStyleEditorUI(ITypeDescriptorContext contex, IServiceProvider provider) {
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();

			context = contex;
			serviceProvider = provider;
			// Throws if context is null, since context.Instance is read here; the site lets the
			// inner grid reach the designer's services for the component being edited.
			propertyGrid.Site = new DesignerUtils.PropertyGridSite(provider, context.Instance as IComponent);
		}

		/// <summary>
		/// Restore the dialog bounds at load time.
		/// </summary>
		/// <param name="e">Event arguments.</param>
		protected override void OnLoad(EventArgs e) {
			base.OnLoad(e);
			// Bounds are restored after the base load so they override the size and position
			// applied by the base form.
			DesignerUtils.RestoreDialogBounds(this);
		}

		/// <summary>
		/// Save the dialog bounds on closing.
		/// </summary>
		/// <param name="e">Event arguments.</param>
		protected override void OnClosing(System.ComponentModel.CancelEventArgs e) {
			base.OnClosing(e);
			// Bounds are saved even when closing is cancelled by a handler, because e.Cancel is
			// not checked.
			DesignerUtils.SaveDialogBounds(this);
		}

		/// <summary>
		/// Gets or sets the value.
		/// </summary>
		public DataGridViewCellStyle Value {
			get { return _style; }
			set {
				// clone the original style to enable/disable the canceled changes.
				_style = value.Clone();
			}
		}

		/// <summary>
		/// Executed onece the form is loaded.
		/// </summary>
		private void DataGridViewCellStyleEditorUI_Load(object sender, EventArgs e) {
			ApplyStyleToPreview();

			propertyGrid.SelectedObject = _style;
		}

		/// <summary>
		/// Property changed.
		/// </summary>
		private void propertyGrid_PropertyValueChanged(object s, System.Windows.Forms.PropertyValueChangedEventArgs e) {
			ApplyStyleToPreview();
		}

		/// <summary>
		/// Draws the preview.
		/// </summary>
		void ApplyStyleToPreview() {
			previewCell.BackColor = _style.BackColor;
			previewCell.ForeColor = _style.ForeColor;
			previewCell.Font = _style.Font;
			previewCell.Padding = (System.Windows.Forms.Padding)_style.Padding;

			// Adjust alignment
			if (_style.Alignment != DataGridViewContentAlignment.NotSet) {
				// NotSet keeps the label's current alignment instead of applying an undefined
				// value.
				this.previewCell.TextAlign = (System.Drawing.ContentAlignment)_style.Alignment;
			}

			// Format text
			string previewText = _style.NullValue.ToString();
			if (string.IsNullOrEmpty(previewText))
				previewText = "Abc 123";

			previewCell.Text = (string)Formatter.FormatObject(
				null, // source
				typeof(string), // targetType
				null, // targetConverter
				null, // sourceConverter
				// Format
				_style.Format, // formatString
				_style.FormatProvider, // formatInfo
				// Value
				previewText,
				null); // dataSourceNullValue
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing) {
			if (disposing) {
				if (components != null) {
					components.Dispose();
				}
			}
			base.Dispose(disposing);
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent() {
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DataGridViewCellStyleEditorUI));
			this.buttonOK = new System.Windows.Forms.Button();
			this.buttonCancel = new System.Windows.Forms.Button();
			this.propertyGrid = new System.Windows.Forms.PropertyGrid();
			this.groupBox1 = new System.Windows.Forms.GroupBox();
			this.previewCell = new System.Windows.Forms.Label();
			this.groupBox1.SuspendLayout();
			this.SuspendLayout();
			// 
			// buttonOK
			// 
			resources.ApplyResources(this.buttonOK, "buttonOK");
			this.buttonOK.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.buttonOK.Name = "buttonOK";
			this.buttonOK.UseVisualStyleBackColor = true;
			// 
			// buttonCancel
			// 
			resources.ApplyResources(this.buttonCancel, "buttonCancel");
			this.buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.buttonCancel.Name = "buttonCancel";
			this.buttonCancel.UseVisualStyleBackColor = true;
			// 
			// propertyGrid
			// 
			resources.ApplyResources(this.propertyGrid, "propertyGrid");
			this.propertyGrid.CommandsVisibleIfAvailable = false;
			this.propertyGrid.LineColor = System.Drawing.SystemColors.ScrollBar;
			this.propertyGrid.Name = "propertyGrid";
			this.propertyGrid.ToolbarVisible = false;
			this.propertyGrid.PropertyValueChanged += new System.Windows.Forms.PropertyValueChangedEventHandler(this.propertyGrid_PropertyValueChanged);
			// 
			// groupBox1
			// 
			resources.ApplyResources(this.groupBox1, "groupBox1");
			this.groupBox1.Controls.Add(this.previewCell);
			this.groupBox1.Name = "groupBox1";
			this.groupBox1.TabStop = false;
			// 
			// previewCell
			// 
			resources.ApplyResources(this.previewCell, "previewCell");
			this.previewCell.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.previewCell.Name = "previewCell";
			// 
			// DataGridViewCellStyleEditorUI
			// 
			this.AcceptButton = this.buttonOK;
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
			this.CancelButton = this.buttonCancel;
			this.Controls.Add(this.groupBox1);
			this.Controls.Add(this.propertyGrid);
			this.Controls.Add(this.buttonCancel);
			this.Controls.Add(this.buttonOK);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "DataGridViewCellStyleEditorUI";
			this.ShowIcon = false;
			this.ShowInTaskbar = false;
			this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
			this.Load += new System.EventHandler(this.DataGridViewCellStyleEditorUI_Load);
			this.groupBox1.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion
	}
}
