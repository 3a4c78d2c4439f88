using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Wisej.Base;
using Wisej.Core;
using Wisej.Web.Layout;

namespace Wisej.Web
{
	/// <summary>
	/// Allows for displaying and editing tabular information from data source.
	/// </summary>
	public partial class DataGridView: Control
	{
		/// <summary>
		/// Creates the JSON configurations to be sent to the browser when the component is rendered.
		/// </summary>
		/// <param name="config">
		/// The configuration object where to add JSON properties based on the current state of the object.
		/// </param>
		protected override void OnWebRender(dynamic config)
		{
			// The base class fills the common properties first; the assignments below add to or
			// override the same config object.
			base.OnWebRender((object)config);

			var This = (IWisejControl)this;
			var cols = Columns;

			config.className = "wisej.web.DataGrid";
			config.borderStyle = this.BorderStyle;
			config.gridLines = CellBorderStyle;
			config.scrollBars = (int)this.ScrollBars;
			config.showCellFocusIndicator = ShowFocusCell;
			config.firstVisibleColumn = _firstDisplayedColumnIndex + 1; // always 1 based, 0 = not initialized.
			config.defaultCellStyle = DefaultCellStyleInternal?.Render();
			config.contextMenu = null;

			if (This.DesignMode)
			{
				config.designRow = GenerateDesignRow();
				// At design time a dirty control also re-sends the columns, so designer edits to
				// the grid show up at once.
				if (This.IsNew || This.IsDirty || cols.IsDirty)
					config.columns = cols.Render();
			}
			else
			{
				config.indent = Indent;
				config.editMode = EditMode;
				config.liveResize = LiveResize;
				config.standardTab = StandardTab;
				config.frozenColumns = FrozenColumns;
				config.topScrollOffset = TopScrollOffset;
				config.keepSameRowHeight = KeepSameRowHeight;
				config.allowRowResize = this.AllowUserToResizeRows;
				config.selectionMode = MultiSelect ? "multiExtended" : "single";

				// Columns are re-sent only for a new control or when the collection changed, so
				// routine updates leave the browser's column definitions untouched.
				if (This.IsNew || cols.IsDirty)
					config.columns = cols.Render();
			}

			// The row height is sent only when it should be serialized, so an unchanged height
			// leaves the browser's own value in place.
			if (ShouldSerializeDefaultRowHeight())
				config.rowHeight = DefaultRowHeight;

			config.headerCellHeight = ColumnHeadersHeight;
			config.headerCellsVisible = ColumnHeadersVisible;
			config.columnVisibilityButtonVisible = ShowColumnVisibilityMenu;
			config.headerBackColor = ColumnHeadersDefaultCellStyleInternal?.BackColor;

			config.rowHeadersVisible = RowHeadersVisible;

			if (_tools != null)
			{
				config.tools = _tools.Render();
				config.toolsPosition = ToolsPosition;
			}

			config.padding = LayoutEngine.CalcDockedPadding(this);

			// Event wiring is left out at design time, so the preview raises no server events.
			if (!This.DesignMode)
				WireWebEvents(config);
		}

		/// <summary>
		/// Sends the padding again when the docked children are laid out (one resized by the user...).
		/// </summary>
		protected override void OnLayout(LayoutEventArgs e)
		{
			base.OnLayout(e);
			Update();
		}
	}
}
