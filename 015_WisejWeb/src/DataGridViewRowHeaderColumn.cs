using System;
using System.ComponentModel;

namespace Wisej.Web
{
    /// <summary>
    /// The special column used to draw the row header of a DataGridView.
    /// The column rendering always assumes a RowHeader style.
    /// </summary>
    [ToolboxItem(false)]
    class DataGridViewRowHeaderColumn : DataGridViewColumn
    {
		#region Static

		/// <summary>
		/// Assigned as the Name of every row header column in the constructor.
		/// </summary>
		internal const String NAME = "$h";

		/// <summary>
		/// Allocated once per type and shared by all instances to index SizeMode in the property
		/// store.
		/// </summary>
		private static int _rowHeadersWidthSizeModeKey = PropertyStore.NewKey;
		
		#endregion

		#region Constructors

		/// <summary>
		/// The column is built without a cell template, and the grid argument is required.
		/// </summary>
		public DataGridViewRowHeaderColumn(DataGridView dataGridView) :
			base(null)
		{
			if (dataGridView == null)
			{
				throw new ArgumentNullException("dataGrid");
			}
            // Read-only and frozen, so the header column accepts no edits and stays in place when
            // scrolling. The "RowHeader" renderer gives it header-style cells on the client.
            this.ReadOnly = true;
            this.FrozenInternal = true;
            this.DataGridView = dataGridView;
            this.CellRenderer = "RowHeader";
            this.Name = NAME;
		}
		#endregion

		#region Public Instance Properties

        /// <summary>
        ///  Gets or sets a value indicating how the width of the row headers cell can be changed with the mouse.
        /// </summary>
        public DataGridViewRowHeadersWidthSizeMode SizeMode
        {
            get
            {
                // When unset, SizeMode reads as EnableResizing.
                return this.GetProperty<DataGridViewRowHeadersWidthSizeMode>(_rowHeadersWidthSizeModeKey, DataGridViewRowHeadersWidthSizeMode.EnableResizing);
            }
            set
            {
                this.SetProperty<DataGridViewRowHeadersWidthSizeMode>(_rowHeadersWidthSizeModeKey, value, DataGridViewRowHeadersWidthSizeMode.EnableResizing);
            }
        }
        #endregion

        #region Public Override Instance Properties

        /// <summary>
        /// Gets the default value of the <see cref="P:Wisej.Web.DataGridViewBand.Thickness"/> property.
        /// </summary>
        protected internal override int DefaultSize
        {
            get
            {
                // The default width is 40 and the minimum is 2.
                return 40;
            }
        }

        /// <summary>
        /// Gets the default value of the <see cref="P:Wisej.Web.DataGridViewBand.MinimumSize"/> property.
        /// </summary>
        protected internal override int DefaultMinimumSize
        {
            get
            {
                return 2;
            }
        }

        /// <summary>
        /// Gets the default <see cref="P:Wisej.Web.DataGridViewBand.DefaultCellStyle"/> property.
        /// </summary>
        public override DataGridViewCellStyle DefaultCellStyle
        {
            get
            {
                // Created on first read with the RowHeader scope and stored, so later reads return
                // the same instance. The setter goes through the base class instead.
                DataGridViewCellStyle dataGridViewCellStyle = this.GetProperty<DataGridViewCellStyle>(DataGridViewBand._defaultCellStyleKey, null);
                if (dataGridViewCellStyle == null)
                {
                    dataGridViewCellStyle = new DataGridViewCellStyle(this, DataGridViewCellStyleScopes.RowHeader);
                    this.SetProperty<DataGridViewCellStyle>(DataGridViewBand._defaultCellStyleKey, dataGridViewCellStyle, null);
                }
                return dataGridViewCellStyle;
            }
            set
            {
                base.DefaultCellStyle = value;
            }
        }
        #endregion

        #region Internal Instance Methods

        /// <summary>
        /// Determines if the <see cref="P:Wisej.Web.DataGridViewBand.DefaultCellStyle"/> property needs to be persisted.
        /// </summary>
        internal bool ShouldSerializeDefaultCellStyle()
        {
            // The && keeps the getter from running when HasDefaultCellStyle is false. Running it
            // would create and store an empty style.
            return this.HasDefaultCellStyle && !this.DefaultCellStyle.IsEmpty;
        }
        #endregion

        #region Hidden Properties
        /// <summary>
        /// Row header columns are not MOVABLE.
        /// </summary>
        [Browsable(false), EditorBrowsable(EditorBrowsableState.Never)]
        public override DataGridViewTriState Movable
        {
            // Always False, and values assigned to it are ignored, so this column can never be
            // moved.
            get { return DataGridViewTriState.False; }
            set { }
        }
		#endregion

		#region Event handling

		/// <summary>
		/// Renders the column.
		/// </summary>
		/// <param name="config"></param>
		protected override void OnWebRender(dynamic config)
		{
			base.OnWebRender(config);

			// The client allows resizing only in EnableResizing mode; every other mode sends
			// false.
			config.resizable = (this.SizeMode == DataGridViewRowHeadersWidthSizeMode.EnableResizing);

			if (!this.HasHeaderCell && this.DataGridView != null)
			{
				// copy the headers.backgroundColor to the row header column.
				var style = this.DataGridView.ColumnHeadersDefaultCellStyleInternal;
				// The color is copied only when explicitly set on the column headers style, and
				// only when this column has no header cell of its own.
				if (style != null && style.ShouldSerializeBackColor())
					config.backgroundColor = style.BackColor;
			}
		}
		#endregion
	}
}
