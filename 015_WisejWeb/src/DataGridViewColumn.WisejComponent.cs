/*
 * Binds a grid column to a field of the grid's data connection, keeps its design-time site
 * registered under the column's name, and implements the Wisej component contract on top of the
 * column's own state bits and methods. MapToDataBoundField resolves DataPropertyName to a field
 * index and either clears the binding or copies the field's converter, value type, read-only flag
 * and sort order onto the column. The dirty and disposed flags live in the column state and notify
 * ComponentManager only when they first turn on. Serialization writes only the quoted Id.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing;
using System.Drawing.Design;
using Wisej.Core;

namespace Wisej.Web
{
	/// <summary>
	/// Represents a column in the DataGridView control.
	/// </summary>
	public partial class DataGridViewColumn : DataGridViewBand, IWisejComponent, IDisposable, IWisejSerializable, IComponent
	{
		#region Fields

		readonly static int _autoSizeModeKey = PropertyStore.NewKey;
		readonly static int _sortModeKey = PropertyStore.NewKey;
		readonly static int _dataPropertyNameKey = PropertyStore.NewKey;
		internal readonly static int _valueTypeKey = PropertyStore.NewKey;
		readonly static int _fillWeightKey = PropertyStore.NewKey;
		readonly static int _boundColumnIndexKey = PropertyStore.NewKey;
		readonly static int _boundColumnConverterKey = PropertyStore.NewKey;
		readonly static int _editorKey = PropertyStore.NewKey;
		readonly static int _cellRendererKey = PropertyStore.NewKey;

		#endregion

		#region Internal members

		/// <summary>
		/// Resolves the <see cref="BoundColumnIndex"/> using the current <see cref="DataConnection"/>
		/// and the specified <see cref="DataPropertyName"/>.
		/// </summary>
		internal void MapToDataBoundField()
		{
			var dataGridView = this.DataGridView;
			var dataConnection = dataGridView?.DataConnection;

			// A missing grid or connection gives -1, the same as an unknown field name, so all
			// three cases take the disconnect branch.
			int boundColumnIndex = dataConnection == null ? -1 : dataConnection.BoundColumnIndex(DataPropertyName);
			if (boundColumnIndex == -1)
			{
				// disconnect from the data connector.
				this.IsDataBound = false;
				// The index and converter are cleared together so values from an earlier binding
				// are not used after the field disappears.
				this.BoundColumnIndex = -1;
				this.BoundColumnConverter = null;
			}
			else if (dataGridView != null)
			{
				this.IsDataBound = true;
				this.BoundColumnIndex = boundColumnIndex;
				this.BoundColumnConverter = dataConnection.BoundColumnConverter(boundColumnIndex);
				this.ValueType = dataConnection.BoundColumnValueType(boundColumnIndex);
                // ReadOnly is only ever added here: a column already set read-only stays read-only
                // even when the bound field is writable.
                this.ReadOnly = dataConnection.DataFieldIsReadOnly(this.BoundColumnIndex) || this.ReadOnly;

                if (this.SortMode != DataGridViewColumnSortMode.NotSortable)
				{
					// The glyph is set even when it is None, so a previous sort indication on this
					// column is cleared.
					this.HeaderCell.SortGlyphDirection = dataConnection.BoundColumnSortOrder(boundColumnIndex);
					
					// if the data connection is returning a sort order for this column,
					// set it as the column receiving the sort order glyph.
					if (dataGridView.SortedColumn == null &&
						this.HeaderCell.SortGlyphDirection != SortOrder.None)
					{
						// Only the first bound column reporting a sort order becomes the grid's
						// sorted column; later ones keep their glyph but do not replace it.
						dataGridView.SortedColumn = this;
						dataGridView.SortOrder = this.HeaderCell.SortGlyphDirection;
					}
				}
			}
		}

		#endregion

		#region IComponent/IDesignTime

		/// <summary>
		/// Gets or sets the site of the control.
		/// </summary>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public virtual ISite Site
		{
			get
			{
				return _site;
			}
			set
			{
				_site = value;

				if (_site != null && _site.Container != null && !String.IsNullOrEmpty(_name))
				{
					// remove the existing component with the same name.
					IComponent existing = _site.Container.Components[_name];
					// Any component already registered under _name is removed first so the site
					// can take that name.
					if (existing != null)
						_site.Container.Remove(existing);

					// rename the current component.
					_site.Name = _name;
				}
			}
		}

		#endregion

		#region IWisejComponent

		string IWisejComponent.Id { get; set; }
		int IWisejComponent.Handle { get; set; }
		Rectangle IWisejComponent.DesignRect { get => Rectangle.Empty; set { } }
		/// <summary>
		/// IsNew is true until a Configuration is assigned, and false once disposed; setting it to
		/// true clears Configuration, while setting it to false does nothing.
		/// </summary>
		bool IWisejComponent.IsNew { get => ((IWisejComponent)this).Configuration == null && !((IWisejComponent)this).IsDisposed; set { if (value) ((IWisejComponent)this).Configuration = null; } }
		bool IWisejComponent.IsTopLevel => false;
		/// <summary>
		/// Any assignment clears the dirty flag, and ComponentManager is told only on the change
		/// from not disposed to disposed.
		/// </summary>
		bool IWisejComponent.IsDisposed { get => this.GetState(DataGridViewColumn.STATE_DISPOSED); set{ var wasDisposed = this.GetState(DataGridViewColumn.STATE_DISPOSED); this.SetState(DataGridViewColumn.STATE_ISDIRTY, false); this.SetState(DataGridViewColumn.STATE_DISPOSED, value); if (value && !wasDisposed)ComponentManager.SetDisposed(this);} }
		object IWisejComponent.Session { get; set; }
		/// <summary>
		/// Reads false once disposed, and the setter is ignored after disposal; ComponentManager is
		/// told only when the flag changes from clear to set.
		/// </summary>
		bool IWisejComponent.IsDirty { get => this.GetState(DataGridViewColumn.STATE_ISDIRTY) && !this.GetState(DataGridViewColumn.STATE_DISPOSED); set{ if (!this.GetState(DataGridViewColumn.STATE_DISPOSED)){ var wasDirty = this.GetState(DataGridViewColumn.STATE_ISDIRTY); this.SetState(DataGridViewColumn.STATE_ISDIRTY, value); if (value && !wasDirty)ComponentManager.SetDirty(this);}}}
		bool IWisejComponent.DesignMode { get; set; }
		object IWisejComponent.Configuration { get; set; }
		void IWisejComponent.Reference(System.Collections.IList list) => this.OnAddReferences(list);
		void IWisejComponent.UpdateWidget() => this.Update();
		/// <summary>
		/// Adding or removing Updated handlers has no effect, and UpdateComponent and Event ignore
		/// their arguments.
		/// </summary>
		event EventHandler IWisejComponent.Updated { add { } remove{} }
		void IWisejComponent.UpdateComponent(object state) { }
		void IWisejComponent.Render(dynamic config) => this.OnWebRender(config);
		void IWisejComponent.Event(WisejEventArgs e) { }
		
		bool IWisejSerializable.Serialize(System.IO.TextWriter writer, WisejSerializerOptions options)
        {
			// The column is written as nothing but its Id between double quotes.
			writer.Write('\"');
			writer.Write(((IWisejComponent)this).Id);
			writer.Write('\"');
			return true;
        }

		#endregion
	}
}
