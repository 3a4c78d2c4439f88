using System;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Reflection;
using Wisej.Base;
using Wisej.Web.Layout;

namespace Wisej.Web
{
	/// <summary>
	/// Represents a panel that arranges its contents in a grid of rows and columns.
	/// </summary>
	/// <remarks>
	/// The rows, columns and cell of each child are kept in a toolkit <see cref="System.Windows.Forms.TableLayoutSettings"/>
	/// owned by the panel, which <see cref="Layout.TableLayoutEngine"/> reads to size and place the children.
	/// </remarks>
	[ApiCategory("Containers")]
	[ToolboxItem(true)]
	[DefaultProperty("ColumnCount")]
	[System.Windows.Forms.Docking(System.Windows.Forms.DockingBehavior.Ask)]
	[ProvideProperty("Column", typeof(Control))]
	[ProvideProperty("Row", typeof(Control))]
	[ProvideProperty("ColumnSpan", typeof(Control))]
	[ProvideProperty("RowSpan", typeof(Control))]
	[Designer("Wisej.Design.TableLayoutPanelDesigner, Wisej.Framework.Design, Version=3.0.0.0, Culture=neutral, PublicKeyToken=17bef35e11b84171")]
	public class TableLayoutPanel : Panel, IExtenderProvider
	{
		private System.Windows.Forms.TableLayoutSettings _settings;
		private TableLayoutColumnStyleCollection _columnStyles;
		private TableLayoutRowStyleCollection _rowStyles;

		public TableLayoutPanel()
		{
		}

		/// <summary>
		/// The settings are created on first use: the base constructors may already lay the panel out.
		/// </summary>
		private System.Windows.Forms.TableLayoutSettings Settings
		{
			get { return _settings ?? (_settings = CreateTableLayoutSettings(this)); }
		}

		#region Properties

		public override LayoutEngine LayoutEngine
		{
			// Every panel shares one engine instance; the per-panel state lives in Settings.
			get { return TableLayoutEngine.Instance; }
		}

		/// <summary>
		/// Gets the toolkit settings the layout engine reads.
		/// </summary>
		[Browsable(false)]
		[EditorBrowsable(EditorBrowsableState.Never)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public System.Windows.Forms.TableLayoutSettings LayoutSettings
		{
			get { return Settings; }
		}

		/// <summary>
		/// Gets or sets the number of columns allowed in the table.
		/// </summary>
		[DefaultValue(0)]
		[Localizable(true)]
		[SRCategory("CatLayout")]
		public int ColumnCount
		{
			get { return Settings.ColumnCount; }
			set
			{
				if (Settings.ColumnCount != value)
				{
					Settings.ColumnCount = value;
					PerformLayout(this, nameof(ColumnCount));
				}
			}
		}

		/// <summary>
		/// Gets or sets the number of rows allowed in the table.
		/// </summary>
		[DefaultValue(0)]
		[Localizable(true)]
		[SRCategory("CatLayout")]
		public int RowCount
		{
			get { return Settings.RowCount; }
			set
			{
				if (Settings.RowCount != value)
				{
					Settings.RowCount = value;
					PerformLayout(this, nameof(RowCount));
				}
			}
		}

		/// <summary>
		/// Gets the collection of column styles.
		/// </summary>
		[MergableProperty(false)]
		[SRCategory("CatLayout")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		public TableLayoutColumnStyleCollection ColumnStyles
		{
			get { return _columnStyles ?? (_columnStyles = new TableLayoutColumnStyleCollection(Settings.ColumnStyles)); }
		}

		/// <summary>
		/// Gets the collection of row styles.
		/// </summary>
		[MergableProperty(false)]
		[SRCategory("CatLayout")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		public TableLayoutRowStyleCollection RowStyles
		{
			get { return _rowStyles ?? (_rowStyles = new TableLayoutRowStyleCollection(Settings.RowStyles)); }
		}

		/// <summary>
		/// Gets the collection of the controls in the panel.
		/// </summary>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		public new TableLayoutControlCollection Controls
		{
			get { return (TableLayoutControlCollection)base.Controls; }
		}

		#endregion

		#region Cell positions

		[DefaultValue(-1)]
		[DisplayName("Column")]
		[SRCategory("CatLayout")]
		public int GetColumn(Control control)
		{
			return Settings.GetColumn(CheckControl(control));
		}

		[DisplayName("Column")]
		public void SetColumn(Control control, int column)
		{
			Settings.SetColumn(CheckControl(control), column);
			PerformLayout(control, "Column");
		}

		[DefaultValue(-1)]
		[DisplayName("Row")]
		[SRCategory("CatLayout")]
		public int GetRow(Control control)
		{
			return Settings.GetRow(CheckControl(control));
		}

		[DisplayName("Row")]
		public void SetRow(Control control, int row)
		{
			Settings.SetRow(CheckControl(control), row);
			PerformLayout(control, "Row");
		}

		[DefaultValue(1)]
		[DisplayName("ColumnSpan")]
		[SRCategory("CatLayout")]
		public int GetColumnSpan(Control control)
		{
			return Settings.GetColumnSpan(CheckControl(control));
		}

		[DisplayName("ColumnSpan")]
		public void SetColumnSpan(Control control, int value)
		{
			Settings.SetColumnSpan(CheckControl(control), value);
			PerformLayout(control, "ColumnSpan");
		}

		[DefaultValue(1)]
		[DisplayName("RowSpan")]
		[SRCategory("CatLayout")]
		public int GetRowSpan(Control control)
		{
			return Settings.GetRowSpan(CheckControl(control));
		}

		[DisplayName("RowSpan")]
		public void SetRowSpan(Control control, int value)
		{
			Settings.SetRowSpan(CheckControl(control), value);
			PerformLayout(control, "RowSpan");
		}

		/// <summary>
		/// Gets the column and row assigned to the control; -1 where none is assigned.
		/// </summary>
		public TableLayoutPanelCellPosition GetCellPosition(Control control)
		{
			CheckControl(control);
			return new TableLayoutPanelCellPosition(Settings.GetColumn(control), Settings.GetRow(control));
		}

		/// <summary>
		/// Assigns the column and row of the control.
		/// </summary>
		public void SetCellPosition(Control control, TableLayoutPanelCellPosition position)
		{
			CheckControl(control);
			Settings.SetColumn(control, position.Column);
			Settings.SetRow(control, position.Row);
			PerformLayout(control, "CellPosition");
		}

		private static Control CheckControl(Control control)
		{
			if (control == null)
				throw new ArgumentNullException(nameof(control));

			return control;
		}

		bool IExtenderProvider.CanExtend(object obj)
		{
			// only the direct children get the cell properties.
			return obj is Control control && control.Parent == this;
		}

		#endregion

		#region Methods

		protected override Control.ControlCollection CreateControlsInstance()
		{
			return new TableLayoutControlCollection(this);
		}

		#region Cell layout

		// Mono's toolkit table engine lays out only its own TableLayoutPanel and refuses any other
		// container (NotSupportedException), so there the panel arranges its cells itself with the
		// same settings: cell positions and spans, Absolute, AutoSize and Percent styles, margins,
		// and Dock or Anchor inside the cell.

		/// <summary>
		/// A child and the cells it covers.
		/// </summary>
		private struct Cell
		{
			public Control Control;
			public int Column, Row, ColumnSpan, RowSpan;
		}

		/// <summary>
		/// Assigns a cell to each visible child: fixed positions first, then the free cells in row
		/// order. Returns the number of columns and rows in use.
		/// </summary>
		private Cell[] PlaceCells(out int columns, out int rows)
		{
			var controls = new System.Collections.Generic.List<Control>();
			foreach (Control control in base.Controls)
			{
				if (control.Visible)
					controls.Add(control);
			}

			columns = Math.Max(Settings.ColumnCount, 0);
			rows = Math.Max(Settings.RowCount, 0);
			if (columns == 0)
				columns = rows == 0 ? 1 : Math.Max(1, (controls.Count + rows - 1) / rows);

			var cells = new Cell[controls.Count];
			var taken = new System.Collections.Generic.HashSet<Point>();

			// fixed cells first, then the others fill the free cells from the top left.
			for (int pass = 0; pass < 2; pass++)
			{
				for (int i = 0; i < controls.Count; i++)
				{
					var control = controls[i];
					int column = Settings.GetColumn(control), row = Settings.GetRow(control);
					bool isFixed = column > -1 && row > -1;
					if (isFixed != (pass == 0))
						continue;

					int columnSpan = Math.Max(1, Settings.GetColumnSpan(control));
					int rowSpan = Math.Max(1, Settings.GetRowSpan(control));

					if (!isFixed)
					{
						for (int index = 0; ; index++)
						{
							// a fixed column is filled downwards, a fixed row rightwards, else row by row.
							int c, r;
							if (column > -1) { c = column; r = index; }
							else if (row > -1) { c = index; r = row; }
							else
							{
								c = index % columns;
								r = index / columns;
								if (c > 0 && c + columnSpan > columns)
									continue;
							}

							if (IsFree(taken, c, r, columnSpan, rowSpan))
							{
								column = c;
								row = r;
								break;
							}
						}
					}

					for (int c = column; c < column + columnSpan; c++)
						for (int r = row; r < row + rowSpan; r++)
							taken.Add(new Point(c, r));

					cells[i] = new Cell { Control = control, Column = column, Row = row, ColumnSpan = columnSpan, RowSpan = rowSpan };
					columns = Math.Max(columns, column + columnSpan);
					rows = Math.Max(rows, row + rowSpan);
				}
			}

			return cells;
		}

		private static bool IsFree(System.Collections.Generic.HashSet<Point> taken, int column, int row, int columnSpan, int rowSpan)
		{
			for (int c = column; c < column + columnSpan; c++)
				for (int r = row; r < row + rowSpan; r++)
					if (taken.Contains(new Point(c, r)))
						return false;
			return true;
		}

		/// <summary>
		/// Returns the size of each column (or row): Absolute styles take their size, AutoSize
		/// (also the default for a track without a style) the largest preferred size of the
		/// children that span only that track, and Percent tracks share what is left.
		/// </summary>
		private static int[] SizeTracks(int count, System.Collections.IList styles, int available, Cell[] cells, bool columns)
		{
			var sizes = new int[count];
			float percentTotal = 0;
			int used = 0;

			for (int i = 0; i < count; i++)
			{
				var style = i < styles.Count ? (System.Windows.Forms.TableLayoutStyle)styles[i] : null;
				var sizeType = style?.SizeType ?? System.Windows.Forms.SizeType.AutoSize;
				float size = style is System.Windows.Forms.ColumnStyle cs ? cs.Width : style is System.Windows.Forms.RowStyle rs ? rs.Height : 0;

				switch (sizeType)
				{
					case System.Windows.Forms.SizeType.Absolute:
						sizes[i] = (int)size;
						break;

					case System.Windows.Forms.SizeType.Percent:
						percentTotal += size;
						continue;

					default:
						foreach (var cell in cells)
						{
							if ((columns ? cell.Column : cell.Row) == i && (columns ? cell.ColumnSpan : cell.RowSpan) == 1)
							{
								var preferred = cell.Control.GetPreferredSize(Size.Empty);
								var margin = cell.Control.Margin;
								sizes[i] = Math.Max(sizes[i], columns ? preferred.Width + margin.Horizontal : preferred.Height + margin.Vertical);
							}
						}
						break;
				}
				used += sizes[i];
			}

			if (percentTotal > 0)
			{
				int remaining = Math.Max(0, available - used);
				for (int i = 0; i < count; i++)
				{
					var style = i < styles.Count ? (System.Windows.Forms.TableLayoutStyle)styles[i] : null;
					if (style?.SizeType == System.Windows.Forms.SizeType.Percent)
					{
						float size = style is System.Windows.Forms.ColumnStyle cs ? cs.Width : ((System.Windows.Forms.RowStyle)style).Height;
						sizes[i] = (int)(remaining * size / percentTotal);
					}
				}
			}

			return sizes;
		}

		/// <summary>
		/// Sizes the columns and rows and places each visible child in its cells.
		/// </summary>
		internal void LayoutCells()
		{
			var rect = this.DisplayRectangle;
			var cells = PlaceCells(out int columns, out int rows);
			var widths = SizeTracks(columns, Settings.ColumnStyles, rect.Width, cells, true);
			var heights = SizeTracks(rows, Settings.RowStyles, rect.Height, cells, false);

			foreach (var cell in cells)
			{
				int x = rect.X, y = rect.Y, width = 0, height = 0;
				for (int c = 0; c < cell.Column; c++) x += widths[c];
				for (int r = 0; r < cell.Row; r++) y += heights[r];
				for (int c = cell.Column; c < cell.Column + cell.ColumnSpan; c++) width += widths[c];
				for (int r = cell.Row; r < cell.Row + cell.RowSpan; r++) height += heights[r];

				var control = cell.Control;
				var margin = control.Margin;
				var area = new Rectangle(x + margin.Left, y + margin.Top, Math.Max(0, width - margin.Horizontal), Math.Max(0, height - margin.Vertical));
				var bounds = new Rectangle(area.Location, control.Size);

				var anchor = control.Anchor;
				var dock = control.Dock;
				bool left = dock == DockStyle.Fill || dock == DockStyle.Left || dock == DockStyle.Top || dock == DockStyle.Bottom || (anchor & AnchorStyles.Left) != 0;
				bool right = dock == DockStyle.Fill || dock == DockStyle.Right || dock == DockStyle.Top || dock == DockStyle.Bottom || (anchor & AnchorStyles.Right) != 0;
				bool top = dock == DockStyle.Fill || dock == DockStyle.Top || dock == DockStyle.Left || dock == DockStyle.Right || (anchor & AnchorStyles.Top) != 0;
				bool bottom = dock == DockStyle.Fill || dock == DockStyle.Bottom || dock == DockStyle.Left || dock == DockStyle.Right || (anchor & AnchorStyles.Bottom) != 0;

				// anchored to both sides it stretches; to one side it sticks to it; to none it is centered.
				if (left && right)
					bounds.Width = area.Width;
				else if (right)
					bounds.X = area.Right - bounds.Width;
				else if (!left)
					bounds.X = area.X + (area.Width - bounds.Width) / 2;

				if (top && bottom)
					bounds.Height = area.Height;
				else if (bottom)
					bounds.Y = area.Bottom - bounds.Height;
				else if (!top)
					bounds.Y = area.Y + (area.Height - bounds.Height) / 2;

				control.Bounds = bounds;
			}
		}

		/// <summary>
		/// Returns the size the cells need when every Percent track gets no extra space.
		/// </summary>
		internal Size GetPreferredTableSize()
		{
			var cells = PlaceCells(out int columns, out int rows);
			var widths = SizeTracks(columns, Settings.ColumnStyles, 0, cells, true);
			var heights = SizeTracks(rows, Settings.RowStyles, 0, cells, false);
			var padding = this.Padding;
			return new Size(widths.Sum() + padding.Horizontal, heights.Sum() + padding.Vertical);
		}

		#endregion

		static ConstructorInfo _settingsCtor;

		/// <summary>
		/// Creates the toolkit settings for the owner. The constructor is internal and takes the
		/// toolkit's internal arranged-element interface, so it is found by reflection.
		/// </summary>
		internal static System.Windows.Forms.TableLayoutSettings CreateTableLayoutSettings(Control owner)
		{
			if (_settingsCtor == null)
			{
				_settingsCtor = typeof(System.Windows.Forms.TableLayoutSettings)
					.GetConstructors(BindingFlags.Instance | BindingFlags.NonPublic)
					.First(c => c.GetParameters().Length == 1 && c.GetParameters()[0].ParameterType.IsAssignableFrom(typeof(System.Windows.Forms.Control)));
			}
			return (System.Windows.Forms.TableLayoutSettings)_settingsCtor.Invoke(new object[] { owner });
		}

		#endregion
	}
}
