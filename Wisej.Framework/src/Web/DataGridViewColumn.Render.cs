/*
 * Builds the configuration object sent to the client for one grid column header. It first copies
 * column settings, the editor and the header image, then the header cell's text, sort glyph, style
 * and hosted control. Last it adds the column's default cell style and merges the renderer and
 * ellipsis settings into that same style object.
 */
using System;
using Wisej.Base;
using Wisej.Core;

namespace Wisej.Web
{
	/// <summary>
	/// Represents a column of the DataGridView control.
	/// </summary>
	public partial class DataGridViewColumn : DataGridViewBand
	{
		/// <summary>
		/// Creates the <see cref="DynamicObject"/> to render on the client.
		/// </summary>
		protected virtual void OnWebRender(dynamic config)
		{
			IWisejComponent me = this;

			config.id = me.Id;
			config.className = "wisej.web.datagrid.ColumnHeader";
			config.name = Name;
			config.width = Width;
			config.frozen = Frozen;
			config.visible = Visible;
			config.selected = Selected;
			config.editable = !ReadOnly;
			config.minWidth = MinimumWidth;
			config.fillWeight = FillWeight;
			config.sizeMode = InheritedAutoSizeMode;
			config.showInMenu = ShowInVisibilityMenu;
			config.toolTipText = ToolTipText;
			config.autoEllipsis = AutoEllipsis;
			// Only an explicit True turns these on; NotSet and False both send false.
			config.movable = this.Movable == DataGridViewTriState.True;
			config.resizable = this.Resizable == DataGridViewTriState.True;
			// The client position is one-based, so DisplayIndex 0 is sent as 1.
			config.position = this.DisplayIndex + 1;
			config.sortable = this.SortMode == DataGridViewColumnSortMode.Automatic;
			// editor and renderer.
			IWisejControl editor = this.EditorInternal;
			if (editor != null)
				config.editor = ((IWisejComponent)editor).Id;
			if (this._imageSettings != null)
				config.icon = this._imageSettings.GetSource("HeaderImage");
			// header cell.
			if (this.HasHeaderCell && this.DataGridView != null)
			{
				// Header text, sort order and style are sent only when a header cell exists and
				// the column belongs to a grid.
				DataGridViewColumnHeaderCell cell = this.HeaderCell;

				config.sortOrder = cell.SortGlyphDirection;
				// The cell value is turned into a string, then escaped according to the column's
				// AllowHtml flag.
				config.label = TextUtils.EscapeTextInternal(Convert.ToString(cell.Value), this.AllowHtml, false, false);
				this.RenderHeaderCellStyle(config, cell);

				IWisejControl control = cell.Control;
				if (control != null)
				{
					// In design mode the hosted control is rendered inline into the config; at run
					// time only its id is sent.
					if (me.DesignMode)
					{
						var widget = new DynamicObject();
						((IWisejComponent)control).Render(widget);
						config.widget = widget;
						config.widgetDock = ((Control)control).Dock;
					}
					else
					{
						config.widget = ((IWisejComponent)control).Id;
						config.widgetDock = ((Control)control).Dock;
					}
				}
			}

			// render default style if present.
			var defaultCellStyle = this.DefaultCellStyleInternal;
			// The default style is sent only when it is not empty and its scope is Column,
			// RowHeader or None.
			if (defaultCellStyle != null &&
				(defaultCellStyle.Scope == DataGridViewCellStyleScopes.Column ||
				defaultCellStyle.Scope == DataGridViewCellStyleScopes.RowHeader ||
				defaultCellStyle.Scope == DataGridViewCellStyleScopes.None) &&
				!defaultCellStyle.IsEmpty)
				config.style = defaultCellStyle.Render();

			if (!string.IsNullOrEmpty(this.CellRenderer))
			{
				// This reuses the style object from the step above when one exists, so the
				// renderer and ellipsis settings share one style.
				var style = config.style;
				if (style == null)
				{
					style = new DynamicObject();
					config.style = style;
				}
				style.renderer = this.CellRenderer;
			}

			if (this.AutoEllipsis)
			{
				var style = config.style;
				if (style == null)
				{
					style = new DynamicObject();
					config.style = style;
				}
				style.textOverflow = "ellipsis";
			}
		}

	}
}
