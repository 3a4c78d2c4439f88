using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Diagnostics;
using System.Linq;
using System.Windows.Forms;
using Wisej.Web;

namespace Wisej.Design {

	/// <summary>
	/// Editor for Wisej.Web.RowStyle and Wisej.Web.ColumnStyle. Wires the Up/Down buttons to the TableLayoutPanelDesigner.
	/// </summary>
	/// <typeparam name="TStyle"></typeparam>
	/// <typeparam name="TCollection"></typeparam>
	internal abstract class TableLayoutPanelStylesCollectionEditor<TStyle, TCollection> : CollectionEditorBase<TStyle, TCollection> where TStyle : Wisej.Web.TableLayoutStyle {
		private System.Windows.Forms.ListBox listbox;
		private System.Windows.Forms.Button upButton;
		private System.Windows.Forms.Button downButton;
		private int fromIndex;
		private bool isRowStyles;
		private Wisej.Web.TableLayoutPanel panel;
		private TableLayoutPanelDesigner designer;

		protected override string HelpTopic {
			// A web address, opened in the default browser by the shell rather than the Visual
			// Studio help viewer.
			get { return "https://docs.wisej.com/docs/concepts/layouts#table"; }
		}

		protected override void ShowHelp() {
			Process.Start(new ProcessStartInfo() {
				UseShellExecute = true,
				FileName = HelpTopic
			});
		}

		/// <summary>
		/// Overridden to retrieve the associated TableLayoutPanel and Designer.
		/// </summary>
		/// <param name="context"></param>
		/// <param name="provider"></param>
		/// <param name="value"></param>
		/// <returns></returns>
		public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value) {
			// Requires the edited instance to be a TableLayoutPanel; any other instance throws an
			// invalid cast exception.
			panel = (Wisej.Web.TableLayoutPanel)context.Instance;
			isRowStyles = typeof(TStyle) == typeof(Wisej.Web.RowStyle);

			// Requires the panel to be sited; with no designer host, designer stays null and all
			// designer calls are skipped.
			var host = (IDesignerHost)panel.Site.GetService(typeof(IDesignerHost));
			if (host != null) {
				designer = (TableLayoutPanelDesigner)host.GetDesigner(panel);
			}

			// suspend re-creation of default styles
			// while the editor is opened.
			SuspendEnsureAvailableStyles();

			// The suspend has to happen before the base opens the form so that edits made while it
			// is open do not re-create default styles.
			return base.EditValue(context, provider, value);
		}

		/// <summary>
		/// Overridden to add support for move up/down buttons.
		/// </summary>
		/// <returns></returns>
		protected override CollectionForm CreateCollectionForm() {
			var form = base.CreateCollectionForm();

			// Pairs with the suspend in EditValue; the form must close to resume style creation.
			form.FormClosed += Form_FormClosed;
			// evil but we have no other way.
			listbox = (System.Windows.Forms.ListBox)form.Controls[0].Controls["listbox"];
			upButton = (System.Windows.Forms.Button)form.Controls[0].Controls["upButton"];
			downButton = (System.Windows.Forms.Button)form.Controls[0].Controls["downButton"];

			// capture the events.
			if (upButton != null && downButton != null && listbox != null) {
				upButton.Click += UpButton_Click;
				upButton.MouseDown += UpButton_MouseDown;

				downButton.Click += DownButton_Click;
				downButton.MouseDown += DownButton_MouseDown;
			}

			return form;
		}

		/// <summary>
		/// Capture the index before the move.
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void DownButton_MouseDown(object sender, System.Windows.Forms.MouseEventArgs e) {
			// MouseDown runs before Click, so this captures the index before the base form moves
			// the item.
			fromIndex = listbox.SelectedIndex;
		}

		/// <summary>
		/// Capture the index before the move.
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void UpButton_MouseDown(object sender, System.Windows.Forms.MouseEventArgs e) {
			fromIndex = listbox.SelectedIndex;
		}

		/// <summary>
		/// Wires the Move Up button to the Desinger. Method is called after move up was performed on the collection.
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void UpButton_Click(object sender, EventArgs e) {
			// The Click event runs after the base form has already moved the item, so the
			// selection now shows the new index. The designer is told only when the item really
			// moved up by one. At the top of the list the selection stays put and nothing is
			// forwarded.
			var toIndex = listbox.SelectedIndex;
			if (toIndex == fromIndex - 1) {
				if (designer != null)
					designer.MoveStyle(isRowStyles, fromIndex, toIndex);
			}
		}

		/// <summary>
		/// Wires the Move Down button to the Designer. Method is called after move down was performed on the collection.
		/// </summary>
		private void DownButton_Click(object sender, EventArgs e) {
			var toIndex = listbox.SelectedIndex;
			// Same check for a move down. From index 2, the selection must now be 3.
			if (toIndex == fromIndex + 1) {
				if (designer != null)
					designer.MoveStyle(isRowStyles, fromIndex, toIndex);
			}
		}

		/// <summary>
		/// Create a new instance of the style.
		/// </summary>
		/// <returns></returns>
		protected override object CreateInstance(Type itemType) {
			// New items are 20-pixel absolute styles of the kind this editor edits.
			if (!isRowStyles)
				return new Wisej.Web.ColumnStyle(Wisej.Web.SizeType.Absolute, 20);
			else
				return new Wisej.Web.RowStyle(Wisej.Web.SizeType.Absolute, 20);
		}

		/// <summary>
		/// Resume the recreation of default styles.
		/// </summary>
		private void Form_FormClosed(object sender, System.Windows.Forms.FormClosedEventArgs e) {
			// Default styles are ensured again only when the dialog closes with OK; on cancel the
			// designer only resumes.
			ResumeEnsureAvailableStyles(((System.Windows.Forms.Form)sender).DialogResult == System.Windows.Forms.DialogResult.OK);
		}

		/// <summary>
		/// Suspends re-creation of default styles.
		/// </summary>
		private void SuspendEnsureAvailableStyles() {
			if (designer != null)
				designer.SuspendEnsureAvailableStyles();
		}

		/// <summary>
		/// Resumes re-creation of default styles.
		/// </summary>
		/// <param name="performEnsure"></param>
		private void ResumeEnsureAvailableStyles(bool performEnsure) {
			if (designer != null)
				designer.ResumeEnsureAvailableStyles(performEnsure);
		}

		/// <summary>
		/// Sets the value in the editor.
		/// </summary>
		/// <param name="editValue">The value in the editor.</param>
		/// <param name="value">The value in the collection.</param>
		/// <returns>The collection.</returns>
		protected override object SetItems(object editValue, object[] value) {

			if (designer != null) {
				// Replaces the designer's whole row or column style list with the edited items, in
				// their listed order.
				designer.SetStyles(
					isRowStyles,
					value.Cast<TStyle>().ToArray());
			}
			return editValue;
		}

		/// <summary>
		/// Removes the style instance through the designer.
		/// </summary>
		/// <param name="instance"></param>
		protected override void DestroyInstance(object instance) {
			if (designer != null)
				designer.RemoveStyle((Wisej.Web.TableLayoutStyle)instance);
		}

		/// <summary>
		/// Prevents the removal of the last style.
		/// </summary>
		/// <param name="value"></param>
		/// <returns></returns>
		protected override bool CanRemoveInstance(object value) {
			// Keeps at least one style in the list. If the list box could not be found, nothing
			// can be removed.
			return base.CanRemoveInstance(value) && listbox != null && listbox.Items.Count > 1;
		}
	}

	internal class TableLayoutPanelRowStylesCollectionEditor : TableLayoutPanelStylesCollectionEditor<Wisej.Web.RowStyle, Wisej.Web.TableLayoutRowStyleCollection> {
	} // eof TableLayoutPanelRowStylesCollectionEditor

	internal class TableLayoutPanelColStylesCollectionEditor : TableLayoutPanelStylesCollectionEditor<Wisej.Web.ColumnStyle, Wisej.Web.TableLayoutColumnStyleCollection> {
	} // eof TableLayoutPanelColStylesCollectionEditor
}
