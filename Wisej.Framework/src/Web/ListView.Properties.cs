using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Text;
using Wisej.Base;
using Wisej.Core;

namespace Wisej.Web
{
	/// <summary>
	/// Represents a Windows list view control, which displays a collection of items that can be displayed using one of four different views.
	/// </summary>
	public partial class ListView : Control, IHasResponsiveProfiles
	{
		// flags stored in listViewState.
		private const uint StateVirtualMode = 0x00000001;
		private const uint StateIsDataBound = 0x00000002;
		private const uint StateShowItemToolTips = 0x00000004;
		private const uint StateLabelEdit = 0x00000010;
		private const uint StateLabelWrap = 0x00000080;
		private const uint StateScrollable = 0x00000100;
		private const uint StateInSort = 0x00000800;
		private const uint StateInDataFilling = 0x00008000;
		private const uint StateResizeCell = 0x00010000;
		private const uint StateInDataRead = 0x00200000;
		/// <summary>
		/// StateDeferAutoResize is a combination of bits, not a single flag: it includes
		/// StateResizeCell (0x00010000) and StateInDataRead (0x00200000) together with 0x00080000.
		/// Whether ShouldDeferAutoResize reports true for a partial match depends on the indexer of
		/// listViewState.
		/// </summary>
		private const uint StateDeferAutoResize = 0x00290000;
		private const uint StateHScroll = 0x04000000;
		private const uint StateVScroll = 0x08000000;

		private const uint StateSettingDataConnection = LISTVIEWSTATE_INSETDATACONNECTION;
		private const uint StateDataSourceInitialized = LISTVIEWSTATE_DATASOURCEINITIALIZED;
		private const uint StateDataSourceInitHooked = LISTVIEWSTATE_DATASOURCEINITHOOKED;
		private const uint StatePreventItemSelectionUpdate = ListViewStates.ignoreSelectionEvent;

		// flags stored in the item state.
		private const uint ItemStateSelected = 0x01;
		internal const uint ItemStateChecked = (uint)ListViewItemStates.Checked;
		internal const uint ItemStateHidden = 0x20;

		/// <summary>
		/// Gets or sets the zero-based index of the item or subitem that has the focus.
		/// </summary>
		/// <returns>The zero-based index of the item or subitem that has the focus.</returns>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public int SelectedIndex { get { return _focusedIndex; } set { if (_focusedIndex != value) { if (value == -1) ClearSelection(); else Items[value].Focused = true; } } }

		/// <summary>
		/// Gets or sets a value indicating whether the user can edit the labels of items in a the <see cref="ListView"/> control.
		/// </summary>
		[DefaultValue(false)]
		[SRCategory(nameof(SR.CatBehavior))]
		[SRDescription(nameof(SR.ListViewLabelEditDescr))]
		public bool LabelEdit { get { return listViewState[StateLabelEdit]; } set { if (LabelEdit != value) { listViewState[StateLabelEdit] = value; Update(); } } }

		/// <summary>
		/// Gets or sets whether labels wrap when shown in a <see cref="T:System.Windows.Forms.ListView" />.
		/// </summary>
		/// <returns>
		/// true if the labels should wrap; otherwise, false.
		/// </returns>
		[DefaultValue(false)]
		[Localizable(true)]
		[SRCategory(nameof(SR.CatBehavior))]
		[SRDescription(nameof(SR.ListViewLabelWrapDescr))]
		public bool LabelWrap { get { return listViewState[StateLabelWrap]; } set { if (LabelWrap != value) { listViewState[StateLabelWrap] = value; Update(); } } }

		/// <summary>
		/// Gets or sets the sort order for items in the list view.
		/// </summary>
		/// <returns>
		/// An <see cref="T:System.Collections.IComparer" /> for sorting items.
		/// </returns>
		[Browsable(false)]
		[SRCategory(nameof(SR.CatBehavior))]
		[SRDescription(nameof(SR.ListViewItemSorterDescr))]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public IComparer<ListViewItem> ItemSorter { get { return _itemSorter; } set { if (_itemSorter != value) { _itemSorter = value; if (!VirtualMode && _itemSorter != null) this.Sort(); } } }

		/// <summary>
		/// The default item sorter by column, sorts by <see cref="SortedColumn"/>.
		/// </summary>
		private IComparer<ListViewItem> DefaultItemSorter
		{
			get
			{
				// The comparer is created once and cached. It reads SortedColumn and SortOrder
				// each time it compares, so it follows later changes to the column or the
				// direction without being rebuilt.
				_defaultItemSorter ??= Comparer<ListViewItem>.Create((x, y) =>
				{
					// When no column is sorted, the comparer falls back to column 0, which is the
					// item text.
					int column = SortedColumn?.Index ?? 0;
					// The result is multiplied by -1 for any order other than Ascending, so None
					// sorts the same way as Descending.
					int ascendingQ = this.SortOrder == SortOrder.Ascending ? 1 : -1;

					string xText = string.Empty;
					string yText = string.Empty;

					if (column == 0)
					{
						xText = x.Text;
						yText = y.Text;
					}
					else
					{
						// An item that has fewer subitems than the column index compares as an
						// empty string, so it sorts first in ascending order.
						if (column < x.SubItems.Count)
							xText = x.SubItems[column].Text;
						if (column < y.SubItems.Count)
							yText = y.SubItems[column].Text;
					}
					// string.Compare uses the current culture and is case sensitive.
					return string.Compare(xText, yText) * ascendingQ;
				});

				return _defaultItemSorter;
			}
		}

		/// <summary>
		/// Gets or sets a value indicating whether multiple items can be selected.
		/// </summary>
		/// <returns>true if multiple items can be selected; otherwise, false. The default is false.</returns>
		[DefaultValue(false)]
		[SRCategory(nameof(SR.CatBehavior))]
		[SRDescription(nameof(SR.ListViewMultiSelectDescr))]
		public bool MultiSelect { get { return _selectionMode == SelectionMode.MultiSimple || _selectionMode == SelectionMode.MultiExtended; } set { if (MultiSelect != value) { _selectionMode = value ? SelectionMode.MultiExtended : SelectionMode.One; Update(); } } }

		/// <summary>
		/// Gets or sets the selection behavior of a System.Windows.Forms.ListView control.
		/// </summary>
		/// <returns>
		/// One of the System.Windows.Forms.SelectionMode values.
		/// </returns>
		[DefaultValue(SelectionMode.One)]
		[SRCategory(nameof(SR.CatBehavior))]
		[RefreshProperties(RefreshProperties.All)]
		[SRDescription(nameof(SR.ListViewSelectionModeDescr))]
		public SelectionMode SelectionMode
		{
			get { return _selectionMode; }
			set
			{
				if (_selectionMode != value)
				{
					_selectionMode = value;
					// Changing the mode clears the selection, so the previous mode cannot leave
					// more items selected than the new mode allows.
					ClearSelection();
					Update();
				}
			}
		}

		/// <summary>
		/// Gets or sets the padding between the control edges and the each item.
		/// </summary>
		[Browsable(false)]
		[EditorBrowsable(EditorBrowsableState.Never)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public new Padding Padding { get { return Padding.Empty; } set { } }

		/// <summary>
		/// Gets or sets whether scrollbars are added as necessary to display all the items.
		/// </summary>
		[DefaultValue(true)]
		[SRCategory(nameof(SR.CatBehavior))]
		[SRDescription(nameof(SR.ListViewScrollableDescr))]
		public bool Scrollable { get { return listViewState[StateScrollable]; } set { if (Scrollable != value) { listViewState[StateScrollable] = value; Update(); } } }

		/// <summary>
		/// Gets whether the <see cref="ListView"/> will display the vertical scrollbar or not.
		/// </summary>
		[Browsable(false)]
		public bool VScroll { get { return (listViewState[StateVScroll] && this.Scrollable); } }

		/// <summary>
		/// Gets whether the <see cref="ListView"/> will display the horiozntal scrollbar or not.
		/// </summary>
		[Browsable(false)]
		public bool HScroll { get { return (listViewState[StateHScroll] && this.Scrollable); } }

		/// <summary>
		/// Gets a collection containing the indexes of the selected items in the control.
		/// </summary>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public ListView.SelectedIndexCollection SelectedIndices { get { return _selectedIndices ?? (_selectedIndices = new SelectedIndexCollection(this)); } }

		/// <summary>
		/// Gets a collection containing the currently selected items in the <see cref="ListView" />.
		/// </summary>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public ListView.SelectedListViewItemCollection SelectedItems { get { return _selectedItems ?? (_selectedItems = new SelectedListViewItemCollection(this)); } }

		/// <summary>
		/// Gets or sets a value indicating whether shows a tooltip with the full text content of the item or not.
		/// </summary>
		[DefaultValue(false)]
		[SRCategory(nameof(SR.CatBehavior))]
		[SRDescription(nameof(SR.ListViewShowItemToolTipsDescr))]
		public bool ShowItemToolTips { get { return listViewState[StateShowItemToolTips]; } set { if (ShowItemToolTips != value) { listViewState[StateShowItemToolTips] = value; Update(); } } }

		/// <summary>
		/// Gets or sets the <see cref="ImageList"/> to use when displaying items as large icons.
		/// </summary>
		[DefaultValue(null)]
		[SRCategory(nameof(SR.CatBehavior))]
		[SRDescription(nameof(SR.ListViewLargeImageListDescr))]
		public ImageList LargeImageList { get { if (_largeImageSettings != null) return _largeImageSettings.ImageList; return null; } set { this.LargeImageSettings.ImageList = value; } }

		/// <summary>
		/// The settings object is created on first access, so reading LargeImageList never creates
		/// it and returns null until an image list has been assigned.
		/// </summary>
		internal virtual ImagePropertySettings LargeImageSettings { get { if (_largeImageSettings == null) _largeImageSettings = new ImagePropertySettings(this); return _largeImageSettings; } }

		/// <summary>
		/// Gets or sets the <see cref="ImageList" /> to use when displaying items as small icons.
		/// </summary>
		[DefaultValue(null)]
		[SRCategory(nameof(SR.CatBehavior))]
		[SRDescription(nameof(SR.ListViewSmallImageListDescr))]
		public ImageList SmallImageList { get { if (_smallImageSettings != null) return _smallImageSettings.ImageList; return null; } set { this.SmallImageSettings.ImageList = value; } }

		internal ImagePropertySettings SmallImageSettings { get { if (_smallImageSettings == null) _smallImageSettings = new ImagePropertySettings(this); return _smallImageSettings; } }

		/// <summary>
		/// Gets or sets the <see cref="ImageList" /> to use when displaying items as state icons.
		/// </summary>
		[DefaultValue(null)]
		[SRCategory(nameof(SR.CatBehavior))]
		[SRDescription(nameof(SR.ListViewStateImageListDescr))]
		public ImageList StateImageList { get { if (_stateImageSettings != null) return _stateImageSettings.ImageList; return null; } set { this.StateImageSettings.ImageList = value; } }

		internal ImagePropertySettings StateImageSettings { get { if (_stateImageSettings == null) _stateImageSettings = new ImagePropertySettings(this); return _stateImageSettings; } }

		/// <summary>
		/// Gets or sets a value indicating how items are sorted.
		/// </summary>
		/// <returns>
		/// A <see cref="T:System.Windows.Forms.SortOrder" /> that represents the sort order for items.
		/// </returns>
		[DefaultValue(SortOrder.None)]
		[SRCategory(nameof(SR.CatBehavior))]
		[SRDescription(nameof(SR.ListViewSortingDescr))]
		public SortOrder Sorting
		{
			get
			{
				return this._sorting;
			}
			set
			{
				if (this._sorting != value)
				{
					this._sorting = value;
					// With an ItemSorter set, Sort() uses it and ignores the new direction, unless
					// the sorter reads SortOrder itself. SortOrder.None only stores the value and
					// leaves the current order unchanged.
					switch (_sorting)
					{
						case SortOrder.Ascending:
							if (ItemSorter != null)
							{
								Sort();
								return;
							}

							// Without an ItemSorter, only the item text is compared, whatever
							// SortedColumn is.
							Sort((a, b) => string.Compare(a.Text, b.Text));
							break;

						case SortOrder.Descending:
							if (ItemSorter != null)
							{
								Sort();
								return;
							}

							Sort((a, b) => string.Compare(b.Text, a.Text));
							break;
					}
				}
			}
		}

		/// <summary>
		/// Gets or sets the text associated with this control.
		/// </summary>
		/// <returns>
		/// The text associated with this control.
		/// </returns>
		[Bindable(false)]
		[Browsable(false)]
		[EditorBrowsable(EditorBrowsableState.Never)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public override string Text
		{
			get
			{
				return base.Text;
			}
			set
			{
				base.Text = value;
			}
		}

		/// <summary>
		/// Gets or sets the width and height of an item.
		/// </summary>
		[Browsable(true)]
		[SRCategory(nameof(SR.CatAppearance))]
		[SRDescription(nameof(SR.ListViewItemSizeDescr))]
		public System.Drawing.Size ItemSize { get { return _itemSize; } set { if ((_itemSize != value)) { _itemSize = value; Update(); } } }

		/// <summary>
		/// Only a non-empty size is serialized. Resetting brings the size back to Size.Empty.
		/// </summary>
		private bool ShouldSerializeItemSize() { return !(_itemSize.Equals(Size.Empty)); }

		private void ResetItemSize() { ItemSize = Size.Empty; }

		/// <summary>
		/// Gets or sets a value indicating how items are displayed in the control.
		/// </summary>
		/// <returns>
		/// One of the <see cref="T:System.Windows.Forms.View" /> values. The default is <see cref="F:System.Windows.Forms.View.LargeIcon" />.
		/// </returns>
		[DefaultValue(View.LargeIcon)]
		[SRCategory(nameof(SR.CatAppearance))]
		[SRDescription(nameof(SR.ListViewViewDescr))]
		public View View
		{
			get
			{
				return this._view;
			}
			set
			{
				if (this._view != value)
				{
					this._view = value;
					Update();
				}
			}
		}

		/// <summary>
		/// Gets or sets the number of items in the owner-drawn <see cref="ListView"/>.
		/// </summary>
		[DefaultValue(0)]
		[SRCategory(nameof(SR.CatBehavior))]
		[SRDescription(nameof(SR.ListViewVirtualListSizeDescr))]
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public int VirtualListSize
		{
			get { return this._virtualListSize; }
			set
			{
				if (this._virtualListSize != value)
				{
					if (value < 0)
						throw new ArgumentException(SR.GetString("ListViewVirtualListSizeInvalidArgument", "value", value));

					// When the virtual list shrinks, the cached states of indexes at or past the
					// new size are dropped, so a later growth starts those indexes without a stale
					// selection. For example, going from 100 to 40 removes keys 40 through 99.
					if (this._virtualItemState != null && value < this._virtualListSize)
					{
						lock (this)
						{
							// The null check is repeated inside the lock because VirtualMode can
							// reset _virtualItemState to null between the outer check and taking
							// the lock.
							if (this._virtualItemState != null)
							{
								for (int i = value; i < this._virtualListSize; i++)
								{
									_virtualItemState.Remove(i);
								}
							}
						}
					}

					this._virtualListSize = value;

					// Only a virtual list needs the client reload here. A list that is not virtual
					// keeps its real items, and VirtualListSize does not control them.
					if (VirtualMode)
						this.ClientReloadData();
				}
			}
		}

		/// <summary>
		/// Gets or sets a value indicating whether you are supplying item information for the <see cref="ListView"/> control. Info is supplied on an as-needed basis.
		/// </summary>
		[DefaultValue(false)]
		[SRCategory(nameof(SR.CatBehavior))]
		[SRDescription(nameof(SR.ListViewVirtualModeDescr))]
		public bool VirtualMode { get { return listViewState[StateVirtualMode]; } set { if (VirtualMode != value) { listViewState[StateVirtualMode] = value; _items = null; _virtualItemState = null; ClientReloadData(); } } }

		/// <summary>
		/// Gets or sets the number of items to be cached before and after the displayed items in virtualized mode. Items are retrieved from the database and cached in advance to improve scrolling performance.
		/// Set this property to 0 to disable prefetching.
		/// </summary>
		[DefaultValue(0)]
		[SRCategory(nameof(SR.CatData))]
		[SRDescription(nameof(SR.ListViewPrefetchItemsDescr))]
		public int PrefetchItems { get { return _prefetchItems; } set { if (_prefetchItems != value) { if (value < 0) throw new ArgumentOutOfRangeException("PrefetchItems", SR.GetString("InvalidLowBoundArgumentEx", new object[] { "PrefetchItems", value, 0 })); else if (value > 100) throw new ArgumentOutOfRangeException("PrefetchItems", SR.GetString("InvalidHighBoundArgumentEx", new object[] { "PrefetchItems", value, 100 })); _prefetchItems = value; Update(); } } }

		/// <summary>
		/// Gets or sets the block size used in virtualized mode when requesting items from the <see cref="ListView"/>.
		/// The size of the block cannot be bigger than twice the <see cref="PrefetchItems"/> size.
		/// </summary>
		[Browsable(false)]
		[EditorBrowsable(EditorBrowsableState.Advanced)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public int BlockSize
		{
			// When no block size was set, 50 is used.
			get { return _blockSize ?? 50; }
			set
			{
				if (_blockSize != value)
				{
					_blockSize = value;
					Update();
					this.ClientReloadData();
				}
			}
		}

		/// <summary>
		/// Gets or sets the number of blocks of <see cref="BlockSize"/> items to be kept in memory.
		/// </summary>
		[Browsable(false)]
		[EditorBrowsable(EditorBrowsableState.Advanced)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public int MaxCachedBlocks
		{
			// When no value was set, 100 blocks are kept.
			get { return _maxCachedBlocks ?? 100; }
			set
			{
				if (_maxCachedBlocks != value)
				{
					_maxCachedBlocks = value;
					Update();
					this.ClientReloadData();
				}
			}
		}

		/// <summary>
		/// Gets the collection of <see cref="ComponentTool">tools</see> of this control.
		/// </summary>
		[Browsable(true)]
		[MergableProperty(false)]
		[SRCategory(nameof(SR.CatBehavior))]
		[SRDescription(nameof(SR.ToolsDescr))]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		public ComponentToolCollection Tools => _tools ??= new(this);

		/// <summary>
		/// Gets or sets the position where the <see cref="Tools"/> bar should be displayed.
		/// </summary>
		[Browsable(true)]
		[DefaultValue(Position.Top)]
		[SRCategory(nameof(SR.CatBehavior))]
		[SRDescription(nameof(SR.ToolsPositionDescr))]
		public Position ToolsPosition
		{
			get { return _toolsPosition; }
			set
			{
				if (_toolsPosition != value)
				{
					_toolsPosition = value;
					Update();
				}
			}
		}

		/// <summary>
		/// Gets or sets whether the control is being read with information from the Data manager.
		/// </summary>
		internal bool InDataRead
		{
			get { return listViewState[StateInDataRead]; }
			set { listViewState[StateInDataRead] = value; }
		}

		/// <summary>
		/// Gets or sets whether the control is filling the Data source.
		/// </summary>
		internal bool InDataFilling
		{
			get { return listViewState[StateInDataFilling]; }
			set { listViewState[StateInDataFilling] = value; }
		}

		/// <summary>
		/// Gets or sets whether the control is data bound.
		/// </summary>
		internal bool IsDataBound
		{
			get { return listViewState[StateIsDataBound]; }
			set { listViewState[StateIsDataBound] = value; }
		}

		/// <summary>
		/// Gets a value indicating whether the control is in a sort operation.
		/// </summary>
		internal bool InSort
		{
			get { return listViewState[StateInSort]; }
			set { listViewState[StateInSort] = value; }
		}

		/// <summary>
		/// Gets currently sorted column, or <see langword="null"/> for none.
		/// </summary>
		[Browsable(false)]
		public ColumnHeader SortedColumn { get; internal set; } = null;

		/// <summary>
		/// Gets the current sort order.
		/// </summary>
		[Browsable(false)]
		public SortOrder SortOrder { get { return _sorting; } internal set { _sorting = value; } }

		/// <summary>
		/// Gets the currency manager for the <see cref="ListView"/> control.
		/// </summary>
		internal CurrencyManager DataManager { get { return _dataManager; } private set { _dataManager = value; } }

		[AttributeProvider(typeof(IListSource))]
		[DefaultValue(null)]
		[SRCategory(nameof(SR.CatData))]
		[SRDescription(nameof(SR.ListViewDataSourceDescr))]
		[Editor("Wisej.Design.DataSourceListEditor, Wisej.Framework.Design, Version=3.0.0.0, Culture=neutral, PublicKeyToken=17bef35e11b84171", "System.Drawing.Design.UITypeEditor, System.Drawing, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")]
		public virtual object DataSource
		{
			get
			{
				return _dataSource;
			}
			set
			{
				// Only IList or IListSource can be bound. The type is checked before the equality
				// test, so an invalid source always throws.
				if (value != null && !(value is IList) && !(value is IListSource))
					throw new ArgumentException(SR.GetString("BadDataSourceForComplexBinding"));

				if (_dataSource == value)
					return;

				// The bound flag is set before the connection is made, so code run during
				// SetDataConnection sees the new state.
				IsDataBound = value != null;
				SetDataConnection(value, _dataMember, false);
			}
		}

		[DefaultValue("")]
		[SRCategory(nameof(SR.CatData))]
		[SRDescription(nameof(SR.ListViewDataMemberDescr))]
		[Editor("System.Windows.Forms.Design.DataMemberListEditor, System.Design, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a", "System.Drawing.Design.UITypeEditor, System.Drawing, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")]
		public string DataMember
		{
			get
			{
				return _dataMember.BindingMember;
			}
			set
			{
				var newMemberInfo = new BindingMemberInfo(value);
				// The connection is made before _dataMember is assigned, so SetDataConnection can
				// still read the old member while switching.
				SetDataConnection(_dataSource, newMemberInfo, false);
				_dataMember = newMemberInfo;
			}
		}

		/// <summary>
		/// Gets or sets the data binding property for the text of the item.
		/// </summary>
		[DefaultValue("")]
		[SRCategory(nameof(SR.CatData))]
		[SRDescription(nameof(SR.ListViewDisplayPropertyNameDescr))]
		[TypeConverter("System.Windows.Forms.Design.DataMemberFieldConverter, System.Design, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")]
		[Editor("System.Windows.Forms.Design.DataMemberFieldEditor, System.Design, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a", "System.Drawing.Design.UITypeEditor, System.Drawing, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")]
		public virtual string DisplayPropertyName
		{
			get { return PropertyStoreExtensions.GetProperty<string>(this, _displayPropertyNameKey, string.Empty); }
			set
			{
				// An empty string is stored as null, which is the default, so the property is
				// removed and its getter returns string.Empty.
				value = (value == string.Empty) ? null : value;
				if (PropertyStoreExtensions.SetProperty<string>(this, _displayPropertyNameKey, value, null))
				{
					// A changed property name resets the cached field index to -1, and the next
					// read maps the field again.
					this.DisplayBoundIndex = -1;
				}
			}
		}

		internal int DisplayBoundIndex
		{
			get
			{
				// When no index is stored, the field is mapped by name and the result is cached,
				// so the mapping runs only once until the name changes.
				return PropertyStoreExtensions.GetProperty<int>(this, _displayBoundIndexKey, () =>
				{
					// ...if property isn't already stored,
					// calculate better default.
					var n = MapToDataBoundField(this.DisplayPropertyName);

					// cache new value.
					this.DisplayBoundIndex = n;

					return n;
				});
			}
			set
			{
				PropertyStoreExtensions.SetProperty<int>(this, _displayBoundIndexKey, value, -1);
			}
		}

		/// <summary>
		/// Gets or sets the data binding property for the item's image.
		/// </summary>
		[DefaultValue("")]
		[SRCategory(nameof(SR.CatData))]
		[SRDescription(nameof(SR.ListViewIconPropertyNameDescr))]
		[TypeConverter("System.Windows.Forms.Design.DataMemberFieldConverter, System.Design, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")]
		[Editor("System.Windows.Forms.Design.DataMemberFieldEditor, System.Design, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a", "System.Drawing.Design.UITypeEditor, System.Drawing, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")]
		public virtual string IconPropertyName
		{
			get { return PropertyStoreExtensions.GetProperty<string>(this, _iconPropertyNameKey, string.Empty); }
			set
			{
				// An empty name is stored as null, which is the default, in the same way as
				// DisplayPropertyName.
				value = (value == string.Empty) ? null : value;
				if (PropertyStoreExtensions.SetProperty<string>(this, _iconPropertyNameKey, value, null))
				{
					// A new icon property name invalidates the cached icon field index.
					this.IconBoundIndex = -1;
				}
			}
		}

		internal int IconBoundIndex
		{
			get
			{
				// A missing index is computed from IconPropertyName and cached on first read.
				return PropertyStoreExtensions.GetProperty<int>(this, _IconBoundIndexKey, () =>
				{
					// ...if property isn't already stored,
					// calculate better default.
					var n = MapToDataBoundField(this.IconPropertyName);

					// cache new value.
					this.IconBoundIndex = n;

					return n;
				});
			}
			set
			{
				PropertyStoreExtensions.SetProperty<int>(this, _IconBoundIndexKey, value, -1);
			}
		}

		void IHasResponsiveProfiles.ChangeProfile(ClientProfile oldProfile, ClientProfile newProfile)
		{
			// Nothing is done when the profile has not changed, whether it is the same instance or
			// has the same name.
			if (newProfile == oldProfile)
				return;

			if (newProfile.Name == oldProfile.Name)
				return;

			if (this.HasResponsiveProfiles)
			{
				// set the control's colors.
				ResponsiveProfiles.Change(oldProfile.Name, newProfile.Name);
			}

			// update the columns.
			var designMode = this.DesignMode;

			foreach (IHasResponsiveProfiles column in this.Columns)
			{
				// In design mode every column is updated. At run time only columns that define
				// responsive profiles are updated.
				if (designMode || column.HasResponsiveProfiles)
				{
					column.ChangeProfile(oldProfile, newProfile);
				}
			}
			OnResponsiveProfileChanged(new(oldProfile, newProfile));
		}

		#region Private Methods

		/// <summary>
		/// Releases the unmanaged resources used by the <see cref="T:System.Windows.Forms.ListView" /> and optionally releases the managed resources.
		/// </summary>
		/// <param name="disposing">true to release both managed and unmanaged resources; false to release only unmanaged resources.</param>
		protected override void Dispose(bool disposing)
		{
			// The columns and tools are unregistered even when disposing is false. The collections
			// are cleared and released only when disposing.
			base.Dispose(disposing);

			// remove the columns and tools from the component manager
			// to avoid late bindings.
			Wisej.Core.ComponentManager.Unregister(_columns);
			Wisej.Core.ComponentManager.Unregister(_tools);

			if (disposing)
			{
				this._items?.Clear();
				this._tools?.Clear(true);
				this._columns?.Clear(disposing);

				this._items = null;
				this._tools = null;
				this._columns = null;
			}
		}
		#endregion

		#region Public Methods

		/// <summary>
		/// Ensures that the specified column header is visible, scrolling the contents of the control if necessary.
		/// </summary>
		/// <param name="column">The column to display.</param>
		public void ScrollColumnIntoView(ColumnHeader column)
		{
			if (column == null)
				throw new ArgumentNullException("column");

			if (column.ListView != this)
				throw new ArgumentException(SR.GetString("ListViewNotOurElement"), "column");

			ClientScrollColumnIntoView(column.Index);
		}

		/// <summary>
		/// Ensures that the specified item is visible within the control, scrolling the contents of the control, if necessary.
		/// </summary>
		/// <param name="item">The <see cref="ListViewItem" /> to scroll into view. </param>
		public void ScrollItemIntoView(ListViewItem item)
		{
			if (item == null)
				throw new ArgumentNullException("item");

			if (item.ListView != this)
				throw new ArgumentException(SR.GetString("ListViewNotOurElement"), "item");

			EnsureVisible(item.Index);
		}

		/// <summary>
		/// Provides the ability to resize a specified column
		/// based on the contents of its header and the items it contains.
		/// </summary>
		/// <param name="columnIndex">The zero-based index of the column to resize.</param>
		/// <param name="headerAutoResize">
		/// One of the <see cref="ColumnHeaderAutoResizeStyle" /> values.
		/// </param>
		public void AutoResizeColumn(int columnIndex, ColumnHeaderAutoResizeStyle headerAutoResize)
		{
			// The index must refer to an existing column.
			if (columnIndex < 0 || columnIndex >= ColumnCount)
				throw new ArgumentOutOfRangeException("columnIndex", SR.GetString("InvalidArgument", new object[] { "columnIndex", columnIndex }));

			// A style of 0 means no resizing, so no call is sent to the client.
			if (headerAutoResize != 0)
			{
				bool deferAutoResizeColumns = ShouldDeferAutoResize();
				Call("autoResizeColumns", columnIndex, headerAutoResize, deferAutoResizeColumns);
			}
		}

		/// <summary>
		/// Resizes the width of all column based upon
		/// the data in those columns.
		/// </summary>
		/// <param name="headerAutoResize">The type of automatic column resizing to perform.
		/// One of the <see cref="ColumnHeaderAutoResizeStyle"/> values.</param>
		public void AutoResizeColumns(ColumnHeaderAutoResizeStyle headerAutoResize)
		{
			if (headerAutoResize != 0)
			{
				bool deferAutoResizeColumns = ShouldDeferAutoResize();
				// -1 asks the client to resize all columns.
				Call("autoResizeColumns", -1, headerAutoResize, deferAutoResizeColumns);
			}
		}

		/// <summary>
		/// Gets whether the columns should be auto resized based on the DeferAutoSize flag.
		/// </summary>
		private bool ShouldDeferAutoResize()
		{
			// The mask StateDeferAutoResize spans several bits, so the result depends on how
			// listViewState evaluates a mask with more than one bit set.
			return listViewState[StateDeferAutoResize];
		}

		/// <summary>
		/// Freezes the selection and updates on the <see cref="ListView"/>.
		/// </summary>
		public void BeginUpdate()
		{
			_updateCounter++;
		}

		/// <summary>
		/// Resumes selection and updates on the <see cref="ListView"/>.
		/// </summary>
		public void EndUpdate()
		{
			// Every BeginUpdate call must be paired with an EndUpdate call. Only the call that
			// brings the counter back to zero refreshes the client data and selection, and a
			// surplus EndUpdate pushes the counter below zero so that no later call reaches zero
			// again.
			_updateCounter--;

			if (_updateCounter == 0)
			{
				ClientReloadData();
				ClientUpdateItemSelection();
			}
		}

		/// <summary>
		/// Gets a value indicating whether redrawing is currently suspended because of <see cref="BeginUpdate"/>.
		/// </summary>
		internal bool IsUpdateSuspended
		{
			get { return _updateCounter > 0; }
		}

		/// <summary>
		/// Clears all the <see cref="ListViewItem"/> currently selected.
		/// </summary>
		public void ClearSelection()
		{
			var changed = false;

			// Each selected index is deselected with the client notification suppressed. One
			// selection update is sent at the end, and only if something changed.
			foreach (var index in SelectedIndices)
			{
				changed = true;
				SetItemState(index, ItemStateSelected, false, true);
			}

			// refresh the client control's selection if needed.
			if (changed)
			{
				ClientUpdateItemSelection();
			}
		}


		/// <summary>
		/// Displays all the items in the <see cref="ListView"/> as selected.
		/// </summary>
		public void SelectAll()
		{
			// Selecting everything is ignored in single-selection modes and on an empty list.
			if (!MultiSelect || ItemCount == 0)
				return;

			var changed = false;

			for (int i = 0; i < ItemCount; i++)
			{
				// Items that are already selected are skipped, so a list that is fully selected
				// sends no client update.
				if (!GetItemState(i)[ItemStateSelected])
				{
					changed = true;
					SetItemState(i, ItemStateSelected, true, true);
				}
			}

			// refresh the client control's selection if needed.
			if (changed)
			{
				ClientUpdateItemSelection();
			}
		}

		/// <summary>
		/// Clears the controls by removing items and columns.
		/// </summary>
		public void Clear()
		{
			if (this.ItemCount > 0)
			{
				this.Items.Clear();
			}
			if (this.ColumnCount > 0)
			{
				this.Columns.Clear();
			}
		}

		/// <summary>
		/// Ensures that the specified index is visible within the control, scrolling the contents of the control, if necessary.
		/// </summary>
		/// <param name="index">The zero-based index of the item to scroll into view.</param>
		/// <exception cref="ArgumentOutOfRangeException"><paramref name="index" /> is less than 0 or more than or equal to the size of the <see cref="ListView.ListViewItemCollection" />.</exception>
		public void EnsureVisible(int index)
		{
			if (index < 0 || index >= ItemCount)
				throw new ArgumentOutOfRangeException("index", SR.GetString("InvalidArgument", "index", index));

			ClientEnsureVisible(index);
		}

		/// <summary>
		/// Searches for list items that begin with the specified text value.
		/// </summary>
		/// <param name="text">The text to search for.</param>
		public ListViewItem FindItemWithText(string text)
		{
			// This overload returns null on an empty list, because the overload it calls would
			// throw on startIndex 0 when there are no items.
			if (Items.Count == 0)
				return null;

			return FindItemWithText(text, true, 0, true);
		}

		/// <summary>
		/// Searches for list items that begin with the specified text value.
		/// </summary>
		/// <param name="text">The text to search for.</param>
		/// <param name="includeSubItemsInSearch">true to include subitems in the search; otherwise, false.</param>
		/// <param name="startIndex">The zero-based index of the item at which the search is started.</param>
		public ListViewItem FindItemWithText(string text, bool includeSubItemsInSearch, int startIndex)
		{
			return FindItemWithText(text, includeSubItemsInSearch, startIndex, true);
		}

		/// <summary>
		/// Searches for list items that begin with the specified text value.
		/// </summary>
		/// <param name="text">The text to search for.</param>
		/// <param name="includeSubItemsInSearch">true to include subitems in the search; otherwise, false.</param>
		/// <param name="startIndex">The zero-based index of the item at which the search is started.</param>
		/// <param name="isPrefixSearch">true to match a whole word; otherwise, false.</param>
		public ListViewItem FindItemWithText(string text, bool includeSubItemsInSearch, int startIndex, bool isPrefixSearch)
		{
			// startIndex must refer to an existing item, so any startIndex throws when the list is
			// empty.
			if (startIndex < 0 || startIndex >= Items.Count)
				throw new ArgumentOutOfRangeException("startIndex", SR.GetString("InvalidArgument", "startIndex", startIndex));

			return FindItemInternal(text, isPrefixSearch, startIndex, includeSubItemsInSearch);
		}

		private ListViewItem FindItemInternal(string text, bool isPrefixSearch, int startIndex, bool includeSubItemsInSearch)
		{
			if (this.ItemCount == 0)
				return null;

			if (this.VirtualMode)
			{
				SearchForVirtualItemEventArgs args = new SearchForVirtualItemEventArgs(isPrefixSearch, includeSubItemsInSearch,
																						text, startIndex);
				OnSearchForVirtualItem(args);
				// In virtual mode the handler of SearchForVirtualItem decides the match. An Index
				// of -1 means nothing was found.
				if (args.Index != -1)
					return Items[args.Index];
				return null;
			}

			// Not virtual mode. We'll use the items collection to search
			//
			System.Globalization.CompareInfo ci = (isPrefixSearch ? System.Globalization.CultureInfo.CurrentCulture.CompareInfo : null);
			// The loop starts at startIndex and does not wrap around, so items before startIndex
			// are never matched.
			for (int i = startIndex; i < this.ItemCount; i++)
			{
				ListViewItem li = Items[i];
				// An exact, case-sensitive match on the text always wins. For a prefix search, the
				// culture-aware IsPrefix that ignores case is tried after it.
				if (String.Equals(text, li.Text))
					return li;
				if (isPrefixSearch)
				{
					// ci is non-null only when isPrefixSearch is true, and that is the only case
					// in which it is used.
					if (ci.IsPrefix(li.Text, text, System.Globalization.CompareOptions.IgnoreCase))
					{
						return li;
					}
				}
				else if (string.Equals(text, li.Text))
					return li;

				// Subitems are only checked for exact or prefix matches, and the matching item is
				// returned, not the subitem.
				if (includeSubItemsInSearch && li.HasSubitems)
				{
					foreach (ListViewItem.ListViewSubItem sub in li.SubItems)
					{
						if (String.Equals(text, sub.Text))
							return li;
						if (isPrefixSearch)
						{
							if (ci.IsPrefix(sub.Text, text, System.Globalization.CompareOptions.IgnoreCase))
							{
								return li;
							}
						}
					}
				}
			}
			return null;
		}

		/// <summary>
		/// Sorts the items using the specified comparison, ItemSorter or
		/// default by column comparison.
		/// </summary>
		public void Sort(System.Comparison<ListViewItem> comparison = null)
		{
			// Virtual lists have no local items to reorder, so sorting them is rejected.
			if (VirtualMode)
				throw new InvalidOperationException(SR.GetString("ListViewSortNotAllowedInVirtualListView"));

			if (this.ItemCount > 0)
			{
				// InSort stays set for the length of the sort, and the finally block clears it
				// even if a comparer throws.
				this.InSort = true;
				try
				{
					if (comparison != null)
					{
						Items.Sort(comparison);
					}
					else
					{
						Items.Sort(ItemSorter ?? DefaultItemSorter);
					}
				}
				finally
				{
					this.InSort = false;
				}
			}
		}

		private void SetSortColumn(int sortIndex, ListSortDirection sortDirection)
		{
			// The glyph is cleared from the previous column before the new one is chosen, so at
			// most one header shows a sort glyph.
			if (SortedColumn != null && SortedColumn.Index != sortIndex)
				SortedColumn.SortGlyph = SortOrder.None;

			var sortOrder = sortDirection == ListSortDirection.Ascending ? SortOrder.Ascending : SortOrder.Descending;

			// Nothing happens when both the column and the direction are unchanged, which prevents
			// a repeated sort.
			if (SortedColumn?.Index == sortIndex && this.SortOrder == sortOrder)
				return;

			// A sortIndex of -1 clears the sorted column and sets the order to None without
			// re-sorting, so the items keep their current order.
			SortedColumn = sortIndex == -1 ? null : Columns[sortIndex];

			if (SortedColumn == null)
			{
				this.SortOrder = SortOrder.None;
			}
			else
			{
				this.SortOrder = sortOrder;
				SortedColumn.SortGlyph = sortOrder;

				// The header glyph and the sort order are updated even when AllowColumnSorting is
				// false. Only the reorder of the items is skipped.
				if (AllowColumnSorting)
					Sort();
			}
		}

		/// <summary>
		/// This method is called by the framework when this control is scaled.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Advanced)]
		protected override void ScaleControl(SizeF factor, BoundsSpecified specified)
		{
			base.ScaleControl(factor, specified);

			// Columns are rescaled only when children scale, the width factor is not 1 and the
			// width is being scaled. Columns with a zero width keep it.
			if (this.ScaleChildren && factor.Width != 1f && specified.HasFlag(BoundsSpecified.Width))
			{
				foreach (ColumnHeader col in this.Columns)
				{
					if (col.Width > 0)
					{
						// For example, with a factor of 1.5, MinimumWidth 10 becomes 15 and Width
						// 101 becomes 152 (151.5 rounded to even). The minimum width never drops
						// below 2 and the width never drops below 1.
						col.MinimumWidth = Math.Max(2, (int)Math.Round(col.MinimumWidth * factor.Width));
						col.Width = Math.Max(1, (int)Math.Round(col.Width * factor.Width));
					}
				}
			}
		}

		/// <summary>
		/// Begins editing an item text.
		/// </summary>
		/// <exception cref="ArgumentNullException"><paramref name="item"/> is <see langword="null"/></exception>
		/// <exception cref="InvalidOperationException"><see cref="LabelEdit"/> is set to <see langword="false"/> or the control doesn't have the focus.</exception>
		/// <exception cref="ArgumentException"><paramref name="item"/> doesn't belong to this list.</exception>
		internal void BeginEdit(ListViewItem item)
		{
			if (item == null) throw new ArgumentNullException(nameof(item));
			if (!LabelEdit) throw new InvalidOperationException(SR.GetString("ListViewBeginEditFailed"));
			// Focus is given to the control before the item is focused, instead of throwing when
			// the control does not have focus.
			if (!Focused) this.Focus();
			item.Focused = true;

			var labelEdit = new LabelEditEventArgs(item);
			OnBeforeLabelEdit(labelEdit);

			// A handler of BeforeLabelEdit can cancel the edit, and in that case IsEditing is
			// never set.
			if (!labelEdit.CancelEdit)
			{
				// Pending item updates or a pending cell resize are passed to the client so it can
				// account for them before opening the editor.
				var hasUpdates = updatedItemsCache?.Count > 0 || this.listViewState[StateResizeCell];
				item.IsEditing = true;
				Call("editItem", item.Index, hasUpdates);
			}
		}
		#endregion
	}
}
