/*
 * Lets a grid column act as a Wisej component that can be tracked, rendered and serialized like a
 * widget, and maps the column onto fields of the grid's data source. MapToDataBoundFields resolves
 * DataPropertyName and CommandPropertyName through the owning grid's data connection and copies
 * the resulting indexes, converters, value type, read-only state and sort glyph onto the column.
 * IsDisposed and IsDirty share the column's state bits and notify ComponentManager only when a
 * flag turns from false to true. Rendering and referencing are forwarded to OnWebRender and
 * OnAddReferences, and serialization writes only the quoted Id.
 */
using System;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Diagnostics.Contracts;
using System.Drawing;
using Wisej.Base;
using Wisej.Core;
using Wisej.Web;
namespace Wisej.Web
{
    public partial class DataGridViewColumn : DataGridViewBand, IWisejComponent, IDisposable, IWisejSerializable, IComponent, IHasResponsiveProfiles
    {
        /// <summary>
        /// Static initializers run once per type, so every column uses the same key values while
        /// keeping its own values in its PropertyStore.
        /// </summary>
        private static int _autoSizeModeKey = PropertyStore.NewKey;
        private static int _sortModeKey = PropertyStore.NewKey;
        private static int _dataPropertyNameKey = PropertyStore.NewKey;
        private static int _commandPropertyNameKey = PropertyStore.NewKey;
        internal static int _valueTypeKey = PropertyStore.NewKey;
        private static int _fillWeightKey = PropertyStore.NewKey;
        private static int _boundColumnIndexKey = PropertyStore.NewKey;
        private static int _boundCommandIndexKey = PropertyStore.NewKey;
        private static int _boundColumnConverterKey = PropertyStore.NewKey;
        private static int _boundCommndConverterKey = PropertyStore.NewKey;
        private static int _editorKey = PropertyStore.NewKey;
        private static int _cellRendererKey = PropertyStore.NewKey;
        private static int _responsiveProfilesKey = PropertyStore.NewKey;
        internal void MapToDataBoundFields()
        {
            var dataGridView = DataGridView;
            var dataConnection = dataGridView == null ? null : dataGridView.DataConnection;
            // Each index is -1 when the column has no grid, the grid has no connection, or the
            // name is not found in the source.
            int columnIndex = dataConnection == null ? -1 : dataConnection.BoundColumnIndex(DataPropertyName);
            int commandIndex = dataConnection == null ? -1 : dataConnection.BoundColumnIndex(CommandPropertyName);
            // The column is unbound only when neither name resolves; if only the command name
            // resolves, BoundColumnIndex stays -1 and the converter and value type are looked up
            // with -1.
            if (columnIndex == -1 && commandIndex == -1)
            {
                IsDataBound = false;
                BoundColumnIndex = -1;
                BoundCommandIndex = -1;
                BoundColumnConverter = null;
                BoundCommandConverter = null;
                return;
            }
            if (dataGridView != null)
            {
                IsDataBound = true;
                BoundColumnIndex = columnIndex;
                BoundCommandIndex = commandIndex;
                BoundColumnConverter = dataConnection.BoundColumnConverter(columnIndex);
                BoundCommandConverter = dataConnection.BoundColumnConverter(commandIndex);
                ValueType = dataConnection.BoundColumnValueType(columnIndex);
                // This can only switch ReadOnly on: a read-only field makes the column read-only,
                // while a writable field leaves an already read-only column unchanged.
                ReadOnly = dataConnection.DataFieldIsReadOnly(BoundColumnIndex) || ReadOnly;
                // The first sortable column whose source reports an order other than None becomes
                // the grid's SortedColumn; later columns leave that choice alone.
                if (InheritedSortMode != DataGridViewColumnSortMode.NotSortable)
                {
                    HeaderCell.SortGlyphDirection = dataConnection.BoundColumnSortOrder(columnIndex);
                    if (dataGridView.SortedColumn == null && HeaderCell.SortGlyphDirection != SortOrder.None)
                    {
                        dataGridView.SortedColumn = this;
                        dataGridView.SortOrder = HeaderCell.SortGlyphDirection;
                    }
                }
            }
        }
        string IWisejComponent.Id {
            get;
            set;
        }
        int IWisejComponent.Handle {
            get;
            set;
        }
        Func<IWisejComponent, object, string, object> IWisejComponent.Filter {
            get {
                return null;
            }
            set {
            }
        }
        Rectangle IWisejComponent.DesignRect {
            get {
                return Rectangle.Empty;
            }
            set {
            }
        }
        bool IWisejComponent.IsNew {
            get {
                var widget = ((IWisejComponent)this);
                // A column counts as new until a Configuration has been assigned, unless it is
                // already disposed.
                return widget.Configuration == null && !widget.IsDisposed;
            }
            set {
                // Setting true clears Configuration so the column is treated as new again; setting
                // false does nothing.
                if (value)
                {
                    ((IWisejComponent)this).Configuration = null;
                }
            }
        }
        bool IWisejComponent.IsTopLevel { get { return false; } }
        bool IWisejComponent.IsDisposed {
            get {
                return state[0x800];
            }
            set {
                var oldValue = state[0x800];
                // The dirty bit is cleared on every write so a disposed column is never left
                // pending an update.
                state[0x40000000] = false;
                state[0x800] = value;
                // ComponentManager is told only on the first transition to disposed, so repeated
                // sets do not register the column twice.
                if (value && !oldValue)
                {
                    ComponentManager.SetDisposed(this);
                }
            }
        }
        object IWisejComponent.Session {
            get;
            set;
        }
        bool IWisejComponent.IsDirty {
            get {
                // Once disposed, the column never reports itself dirty even if the bit was set
                // earlier.
                return state[0x40000000] && !state[0x800];
            }
            set {
                if (!state[0x800])
                {
                    var oldValue = state[0x40000000];
                    state[0x40000000] = value;
                    // Only a clean-to-dirty change calls SetDirty, so many changes before the next
                    // update register once.
                    if (value && !oldValue)
                    {
                        ComponentManager.SetDirty(this);
                    }
                }
            }
        }
        bool IWisejComponent.Locked {
            get {
                return false;
            }
            set {
            }
        }
        bool IWisejComponent.DesignMode {
            get;
            set;
        }
        dynamic IWisejComponent.Configuration {
            get;
            set;
        }
        void IWisejComponent.Reference(System.Collections.IList list)
        {
            OnAddReferences(list);
        }
        void IWisejComponent.UpdateWidget()
        {
            Update();
        }
        event EventHandler IWisejComponent.Updated {
            add {
            }
            remove {
            }
        }
        void IWisejComponent.UpdateComponent(object state)
        {
        }
        void IWisejComponent.Render(dynamic config)
        {
            OnWebRender(config);
        }
        void IWisejComponent.Event(WisejEventArgs e)
        {
        }
        bool IWisejSerializable.Serialize(System.IO.TextWriter writer, WisejSerializerOptions options)
        {
            // The column is written as a reference by its Id in quotes, not by its properties; the
            // Id is written as is, with no escaping.
            writer.Write('\"');
            writer.Write(((IWisejComponent)this).Id);
            writer.Write('\"');
            return true;
        }
    }
}
