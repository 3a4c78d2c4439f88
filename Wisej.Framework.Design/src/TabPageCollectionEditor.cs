/*
 * Edits a tab control's pages with the shared collection editor, then reselects the page index
 * that was selected before the dialog opened, so the selection stays within the edited page list.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using Wisej.Core.Design;

namespace Wisej.Design {
	using Wisej.Web;
	
	class TabPageCollectionEditor : CollectionEditorBase<TabPage, TabControl.TabPageCollection> {

		public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value) {

			var ownerTabControl = (context != null ? context.Instance : null) as TabControl;
            // SelectedIndex is restored afterwards and clamped to the last page; with no pages it
            // becomes -1.
            var selectedIndex = ownerTabControl?.SelectedIndex ?? -1;
			value = base.EditValue(context, provider, value);
			if (ownerTabControl != null) {
				// With index 4 selected and three pages left after editing, Math.Min(4, 2) selects
				// index 2.
				ownerTabControl.SelectedIndex = Math.Min(selectedIndex, ownerTabControl.TabPages.Count - 1);
			}

			return value;
		}
	}
}
