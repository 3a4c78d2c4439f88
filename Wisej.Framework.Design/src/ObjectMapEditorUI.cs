/*
 * Shows a name/value map, held as serialized text in Value, as rows of a two-column grid so that
 * it can be edited. When the form loads, Value is parsed into rows. The toolbar buttons delete the
 * current row or move it up or down, and they are enabled only for rows that hold data. When the
 * form closes, the rows are turned back into a DynamicObject with typed values, and that object is
 * serialized into Value. The dialog's size and position are restored on load and saved on closing.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Design;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
using Wisej.Core;
using Wisej.Design.Controls;

namespace Wisej.Design
{
	internal class ObjectMapEditorUI : Form
	{
		/// <summary>
		/// Stays null unless components are added to it; Dispose checks for that.
		/// </summary>
		private System.ComponentModel.IContainer components = null;
		private Label label;
		private Button buttonOK;
		private Button buttonCancel;
		private DataGridView dataGrid;
		private DataGridViewTextBoxColumn colName;
		private DataGridViewTextBoxColumn colValue;
		private ToolStripWithoutBorder toolStrip;
		private ToolStripButton delete;
		private ToolStripButton moveUp;
		private ToolStripButton moveDown;
		public ObjectMapEditorUI()
		{
			this.InitializeComponent();
		}

		/// <summary>
		/// base.OnLoad raises Load, which fills the grid, before the saved size and position are
		/// restored.
		/// </summary>
		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad(e);

			DesignerUtils.RestoreDialogBounds(this);
		}

		protected override void OnClosing(CancelEventArgs e)
		{
			base.OnClosing(e);

			// The bounds are saved whether or not a Closing handler has set e.Cancel.
			DesignerUtils.SaveDialogBounds(this);
		}

		/// <summary>
		/// The caller sets this before the form is shown and reads it back after the form closes;
		/// it must parse to a DynamicObject.
		/// </summary>
		public string Value
		{
			get; set;
		}
		
		private void ObjectMapEditorUI_Load(object sender, EventArgs e)
		{
			this.LoadValue();
			// Runs after the rows are added, so the buttons match the current cell the grid picks
			// from the loaded rows.
			this.UpdateButtons();
		}


		private void LoadValue()
		{
			// Parse errors are swallowed, so malformed text opens with whatever rows were read
			// before the error.
			try
			{
				if (!string.IsNullOrEmpty(this.Value))
				{
					// If the text parses to some other type, the cast throws and the catch below
					// leaves the grid empty.
					var value = (DynamicObject)WisejSerializer.Parse(this.Value);
					foreach (var m in value)
					{
						this.dataGrid.Rows.Add(new object[] { m.Name, m.Value });
					}
				}
			}
			catch { }
		}

		/// <summary>
		/// Value is rebuilt on every close, Cancel included. The editor only reads it after OK.
		/// </summary>
		protected override void OnFormClosed(FormClosedEventArgs e)
		{
			base.OnFormClosed(e);
			try
			{
				var value = new DynamicObject();
				foreach (DataGridViewRow r in this.dataGrid.Rows)
				{
					// The placeholder row for new entries is skipped, and so is any row without a
					// name.
					if (!r.IsNewRow)
					{
						var name = Convert.ToString(r.Cells[0].Value);
						// A null cell gives an empty string, which no TryParse accepts, so an
						// empty value is stored as "".
						var collectionValue = Convert.ToString(r.Cells[1].Value);
						if (!string.IsNullOrEmpty(name))
						{
							// cast the string to a more specific type if possible.
							var i = 0; float f = 0.0f; var b = false;
							if (int.TryParse(collectionValue, System.Globalization.NumberStyles.Integer,
								System.Globalization.CultureInfo.InvariantCulture, out i))
							{
								value[name] = i;
							}
							else if (float.TryParse(collectionValue, System.Globalization.NumberStyles.Float,
								System.Globalization.CultureInfo.InvariantCulture, out f))
							{
								value[name] = f;
							}
							else if (bool.TryParse(collectionValue, out b))
							{
								value[name] = b;
							}
							else
							{
								value[name] = collectionValue;
							}
						}
					}
				}

				this.Value =
					WisejSerializer.Serialize(value, WisejSerializerOptions.IgnoreNulls);
			}
			catch { }
		}

		private void dataGrid_CurrentCellChanged(object sender, EventArgs e)
		{
			this.UpdateButtons();
		}

		private void UpdateButtons()
		{
			// NewRowIndex is the trailing placeholder row. With 3 rows it is 3, so Down is enabled
			// on rows 0 and 1 and Up on rows 1 and 2.
			var newRowIndex = this.dataGrid.NewRowIndex;
			var cca = this.dataGrid.CurrentCellAddress;
			this.moveUp.Enabled = cca.Y > 0 && cca.Y < newRowIndex;
			this.delete.Enabled = cca.Y > -1 && cca.Y < newRowIndex;
			this.moveDown.Enabled = cca.Y > -1 && cca.Y < newRowIndex - 1;
		}

		private void moveDown_Click(object sender, EventArgs e)
		{
			// This button is enabled only when the current row is above the last data row, so
			// index + 1 is still a data row position.
			var row = this.dataGrid.Rows[this.dataGrid.CurrentRow.Index];
			// The index is read before Remove, because a detached row reports -1.
			var index = row.Index;
			this.dataGrid.Rows.Remove(row);
			this.dataGrid.Rows.Insert(index + 1, row);
			// Reselecting the moved row keeps the selection on it and refreshes the buttons
			// through CurrentCellChanged.
			this.dataGrid.CurrentCell = row.Cells[this.dataGrid.CurrentCellAddress.X];
		}

		private void moveUp_Click(object sender, EventArgs e)
		{
			var row = this.dataGrid.Rows[this.dataGrid.CurrentRow.Index];
			var index = row.Index;
			this.dataGrid.Rows.Remove(row);
			// This button is enabled only when the current row index is above 0, so index - 1 is
			// never negative.
			this.dataGrid.Rows.Insert(index - 1, row);
			this.dataGrid.CurrentCell = row.Cells[this.dataGrid.CurrentCellAddress.X];
		}

		private void delete_Click(object sender, EventArgs e)
		{
			// This button is enabled only on data rows, so the placeholder row for new entries is
			// never the one removed.
			this.dataGrid.Rows.RemoveAt(this.dataGrid.CurrentRow.Index);
		}

		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		/// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#region Windows Form Designer generated code

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ObjectMapEditorUI));
			this.label = new System.Windows.Forms.Label();
			this.buttonOK = new System.Windows.Forms.Button();
			this.buttonCancel = new System.Windows.Forms.Button();
			this.dataGrid = new System.Windows.Forms.DataGridView();
			this.colName = new System.Windows.Forms.DataGridViewTextBoxColumn();
			this.colValue = new System.Windows.Forms.DataGridViewTextBoxColumn();
			this.toolStrip = new Wisej.Design.Controls.ToolStripWithoutBorder();
			this.delete = new System.Windows.Forms.ToolStripButton();
			this.moveUp = new System.Windows.Forms.ToolStripButton();
			this.moveDown = new System.Windows.Forms.ToolStripButton();
			((System.ComponentModel.ISupportInitialize)(this.dataGrid)).BeginInit();
			this.toolStrip.SuspendLayout();
			this.SuspendLayout();
			// 
			// label
			// 
			resources.ApplyResources(this.label, "label");
			this.label.Name = "label";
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
			// dataGrid
			// 
			resources.ApplyResources(this.dataGrid, "dataGrid");
			this.dataGrid.BackgroundColor = System.Drawing.SystemColors.Window;
			this.dataGrid.ColumnHeadersBorderStyle = System.Windows.Forms.DataGridViewHeaderBorderStyle.Single;
			this.dataGrid.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.DisableResizing;
			this.dataGrid.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.colName,
            this.colValue});
			this.dataGrid.EditMode = System.Windows.Forms.DataGridViewEditMode.EditOnEnter;
			this.dataGrid.Name = "dataGrid";
			this.dataGrid.RowHeadersWidthSizeMode = System.Windows.Forms.DataGridViewRowHeadersWidthSizeMode.DisableResizing;
			this.dataGrid.RowTemplate.Height = 24;
			this.dataGrid.CurrentCellChanged += new System.EventHandler(this.dataGrid_CurrentCellChanged);
			// 
			// colName
			// 
			this.colName.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
			resources.ApplyResources(this.colName, "colName");
			this.colName.Name = "colName";
			// 
			// colValue
			// 
			this.colValue.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
			resources.ApplyResources(this.colValue, "colValue");
			this.colValue.Name = "colValue";
			// 
			// toolStrip
			// 
			resources.ApplyResources(this.toolStrip, "toolStrip");
			this.toolStrip.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
			this.toolStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.delete,
            this.moveUp,
            this.moveDown});
			this.toolStrip.Name = "toolStrip";
			// 
			// delete
			// 
			this.delete.Alignment = System.Windows.Forms.ToolStripItemAlignment.Right;
			this.delete.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			this.delete.Image = global::Wisej.Design.Resources.delete;
			resources.ApplyResources(this.delete, "delete");
			this.delete.Name = "delete";
			this.delete.Padding = new System.Windows.Forms.Padding(0, 1, 0, 2);
			this.delete.Click += new System.EventHandler(this.delete_Click);
			// 
			// moveUp
			// 
			this.moveUp.Alignment = System.Windows.Forms.ToolStripItemAlignment.Right;
			this.moveUp.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			this.moveUp.Image = global::Wisej.Design.Resources.up;
			resources.ApplyResources(this.moveUp, "moveUp");
			this.moveUp.Name = "moveUp";
			this.moveUp.Padding = new System.Windows.Forms.Padding(0, 1, 0, 2);
			this.moveUp.Click += new System.EventHandler(this.moveUp_Click);
			// 
			// moveDown
			// 
			this.moveDown.Alignment = System.Windows.Forms.ToolStripItemAlignment.Right;
			this.moveDown.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			this.moveDown.Image = global::Wisej.Design.Resources.down;
			resources.ApplyResources(this.moveDown, "moveDown");
			this.moveDown.Name = "moveDown";
			this.moveDown.Padding = new System.Windows.Forms.Padding(0, 1, 0, 2);
			this.moveDown.Click += new System.EventHandler(this.moveDown_Click);
			// 
			// ObjectMapEditorUI
			// 
			this.AcceptButton = this.buttonOK;
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
			this.CancelButton = this.buttonCancel;
			this.Controls.Add(this.dataGrid);
			this.Controls.Add(this.buttonCancel);
			this.Controls.Add(this.buttonOK);
			this.Controls.Add(this.label);
			this.Controls.Add(this.toolStrip);
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.HelpButton = false;
			this.Name = "ObjectMapEditorUI";
			this.ShowIcon = false;
			this.ShowInTaskbar = false;
			this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Show;
			this.Load += new System.EventHandler(this.ObjectMapEditorUI_Load);
			((System.ComponentModel.ISupportInitialize)(this.dataGrid)).EndInit();
			this.toolStrip.ResumeLayout(false);
			this.toolStrip.PerformLayout();
			this.ResumeLayout(false);
			this.PerformLayout();

		}
		#endregion
	}
}
