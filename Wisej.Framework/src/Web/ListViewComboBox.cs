using System;
using System.ComponentModel;
using System.Drawing;
using Wisej.Base;
using Wisej.Core;

namespace Wisej.Web
{
    /// <summary>
    /// ListViewComboBox is a multi-column combo box control.  
    /// </summary> 
    /// <remarks>
    /// The New ListViewComboBox control allows to show the list of items for your combo
    /// box in four difference views.<p/>
    /// <b>Details.</b> Displays each item on a separate row, with 
    /// columns headers and optional sub-items. The resulting combo looks like a little
    /// grid.<p/>
    /// <b>Tiles.</b> Displays large icons (as specified
    /// in the LargeIconList) next to the item text with a description appearing under 
    /// the item text.
    /// The number of sub-items associated with the item are appended below the 
    /// item description.<p/>
    /// <b>Small icon.</b>  Displays small icons (as specified in the SmallIconList) 
    /// next to the item text.  Items are arranged horizontally unless there is not 
    /// enough horizontal space, in which case additional items are shown on
    /// next line vertically.<p/>
    /// <b>Icon.</b>  Displays large icons (as specified in the LargeIconList) next
    /// to the item text.  Items are arranged horizontally unless there is not 
    /// enough horizontal space, in which case additional items are shown on
    /// next line vertically.<p/>
    /// ListViewComboBox can be populated in two was: you can add items to the Items collection
    /// like you would do with a normal list view control, or set the DataSource
    /// and DisplayMember to populate the list box with the content of a datasource.
    /// </remarks> 
    [DefaultProperty("Items")]
    [DefaultEvent("SelectedItemChanged")]
    [ToolboxBitmap(typeof(ListViewComboBox))]
    [ToolboxItem(true), ApiCategory("Lists & Grids"), SRDescription(nameof(SR.DescriptionListViewComboBox))]
    [Designer("Wisej.Design.ListViewComboBoxDesigner, Wisej.Framework.Design, Version=3.0.0.0, Culture=neutral, PublicKeyToken=17bef35e11b84171")]
    public class ListViewComboBox : UserComboBox
    {
        /// <summary>
        /// -1 means no explicit row height. Rows then take the theme's row height, and items added
        /// later keep whatever height the list view gives them.
        /// </summary>
        int _itemHeight = -1;

        /// <summary>
        /// Initializes a new instance of the <see cref="ListViewComboBox"/> class.
        /// </summary>
        public ListViewComboBox()
        {
            this.DropDownControl = new ListView
            {
                View = View.Details,
                LiveResize = true,
                MultiSelect = false,
                HeaderStyle = ColumnHeaderStyle.NonClickable
            };

            // This goes to the base because the DropDownStyle override below ignores every
            // assignment.
            base.DropDownStyle = ComboBoxStyle.DropDownList;
        }

        /// <summary>
        /// Gets the <see cref="ListView"/> used in the drop down.
        /// </summary>
        [Browsable(false)]
        public ListView ListView
        {
            get => (ListView)this.DropDownControl;
        }

        /// <summary>
        /// Gets or sets the Control used for the dropdown.
        /// </summary>
        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public override Control DropDownControl
        {
            get => base.DropDownControl;
            set
            {
                if (value == null)
                    throw new ArgumentNullException("value");

                // Assigning the same control again does nothing, so no handler is ever attached
                // twice to one list view.
                if (this.DropDownControl != value)
                {
                    // unhook the current list view.
                    var oldDropDown = this.ListView;
                    if (oldDropDown != null)
                    {
                        oldDropDown.KeyDown -= ListView_KeyDown;
                        oldDropDown.ItemDoubleClick -= ListView_ItemDoubleClick;
                        oldDropDown.ItemSelectionChanged -= ListView_ItemSelectionChanged;
                        oldDropDown.Items.CollectionChanged -= ListView_ItemsCollectionChanged;
                    }

                    // hook the new control.
                    var dropDown = (ListView)value;
                    // The new list view takes the combo's current DropDownHeight.
                    dropDown.Height = DropDownHeight;
                    dropDown.KeyDown += ListView_KeyDown;
                    dropDown.ItemDoubleClick += ListView_ItemDoubleClick;
                    dropDown.ItemSelectionChanged += ListView_ItemSelectionChanged;
                    dropDown.Items.CollectionChanged += ListView_ItemsCollectionChanged;

                    // The base is assigned last, so this.ListView still returns the previous
                    // control while its handlers are removed above.
                    base.DropDownControl = value;
                }
            }
        }

        /// <summary>
        /// Gets or sets the height of each item in the ComboBox.
        /// </summary>
        public override int ItemHeight
        {
            get => _itemHeight;

            set
            {
                if (_itemHeight != value)
                {
                    // Valid values run from -1 to 500 inclusive. A value equal to the current one
                    // returns early, before this check.
                    if (value < -1)
                        throw new ArgumentOutOfRangeException(nameof(ItemHeight), SR.GetString(SR.InvalidLowBoundArgumentEx, nameof(ItemHeight), value, -1));

                    if (value > 500)
                        throw new ArgumentOutOfRangeException(nameof(ItemHeight), SR.GetString(SR.InvalidHighBoundArgumentEx, nameof(ItemHeight), value, 500));

                    _itemHeight = value;
                    // An explicit height is applied to every existing item. New items get the same
                    // height through ListView_ItemsCollectionChanged.
                    if (_itemHeight > -1)
                    {
                        AdjustItemHeights();
                    }
                    else if (this.ListView != null)
                    {
                        // Going back to -1 does not keep the old explicit height. Existing rows
                        // are reset to the theme's grid-view rowHeight for this list view's
                        // appearance key.
                        var appearanceKey = ((IWisejControl)this.ListView).AppearanceKey;
                        // 32 is used when the theme has no rowHeight entry. For example, an
                        // appearance key "listview" reads "listview/grid-view" and falls back to
                        // 32.
                        var height = (int?)ClientThemeReader.GetProperty(this.ListView.GetTheme(), $"{appearanceKey}/grid-view", "rowHeight", "default") ?? 32;
                        AdjustItemHeights(height);
                    }
                    else
                    {
                        // 32 is also used when no list view is attached, where AdjustItemHeights
                        // would otherwise have no theme to read.
                        AdjustItemHeights(32);
                    }

                    Update();
                }
            }
        }

        /// <summary>
        /// Gets the currently selected item in the ComboBox.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public ListViewItem SelectedItem
        {
            // The selection is the focused item, not the SelectedItems collection. Getting and
            // setting both go through FocusedItem.
            get => this.ListView.FocusedItem;
            set => this.ListView.FocusedItem = value;
        }

        /// <summary>
        /// Gets or sets the index of the currently selected item in the 
        /// <see cref="UserComboBox" />. Setting it to -1 will deselect the
        /// current item.
        /// </summary>
        [Browsable(false)]
        [SRDescription(nameof(SR.ComboBoxSelectedIndexDescr))]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public override int SelectedIndex
        {
            get => this.ListView.SelectedIndex;
            set
            {
                if (value < -1 || value > this.ListView.ItemCount)
                    throw new ArgumentOutOfRangeException("SelectedIndex", SR.GetString(SR.InvalidArgument, "SelectedIndex", value));

                // -1 clears the focus. That raises ItemSelectionChanged, which empties the text.
                if (value == -1)
                    this.ListView.FocusedItem = null;
                else
                    this.ListView.Items[value].Focused = true;
            }
        }

        /// <summary>
        /// Gets or sets the text that is selected in the editable part of the 
        /// UserComboBox control.
        /// </summary>
        [DefaultValue("")]
        [Browsable(false)]
        [Localizable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public override string Text
        {
            get => TextInternal;
            set
            {
                // Null is treated as empty, so TextInternal never holds null and null compares
                // equal to "".
                value = value ?? string.Empty;

                // Setting the current text again is a no-op and raises no TextChanged.
                if (this.TextInternal != value)
                {
                    // update the base text.
                    this.TextInternal = value;

                    // set the value on the list.
                    var item = string.IsNullOrEmpty(value) ? null : this.ListView.FindItemWithText(value, false, 0, false);
                    // Text that matches no item is kept as typed while the selection is cleared.
                    // The text is not blanked.
                    if (item == null)
                        this.SelectedIndex = -1;
                    else
                        item.Focused = true;

                    // The control is refreshed before TextChanged is raised, so handlers see the
                    // new text and the updated selection.
                    this.Update();
                    OnTextChanged(EventArgs.Empty);
                }
            }
        }

        /// <summary>
        /// Gets or sets the DataSource used to get the list of items to display
        /// in the drop down panel.  
        /// </summary>
        [DefaultValue(null)]
        [SRCategory(nameof(SR.CatData))]
        [SRDescription(nameof(SR.ListViewDataSourceDescr))]
        [AttributeProvider(typeof(IListSource))]
        [Editor("Wisej.Design.DataSourceListEditor, Wisej.Framework.Design, Version=3.0.0.0, Culture=neutral, PublicKeyToken=17bef35e11b84171", "System.Drawing.Design.UITypeEditor, System.Drawing, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")]
        public override object DataSource
        {
            // Returns null when no list view is attached; the setter likewise does nothing in that
            // case.
            get => this.ListView?.DataSource;
            set
            {
                if (this.ListView != null)
                    this.ListView.DataSource = value;
            }
        }

        /// <summary>
        /// Gets or sets the property of the items to use as a source of the 
        /// displayed text.
        /// </summary>
        [DefaultValue("")]
        [SRCategory(nameof(SR.CatData))]
        [SRDescription(nameof(SR.ListViewDisplayPropertyNameDescr))]
        [TypeConverter("System.Windows.Forms.Design.DataMemberFieldConverter, System.Design, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")]
        [Editor("System.Windows.Forms.Design.DataMemberFieldEditor, System.Design, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a", "System.Drawing.Design.UITypeEditor, System.Drawing, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")]
        public override string DisplayMember
        {
            get => this.ListView.DisplayPropertyName;
            set => this.ListView.DisplayPropertyName = value;
        }

        /// <summary>
        /// Gets or sets the data member used as the data source.
        /// </summary>
        [DefaultValue("")]
        [SRCategory(nameof(SR.CatData))]
        [SRDescription(nameof(SR.ListViewDataMemberDescr))]
        [Editor("System.Windows.Forms.Design.DataMemberListEditor, System.Design, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a", "System.Drawing.Design.UITypeEditor, System.Drawing, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")]
        public string DataMember
        {
            get => this.ListView.DataMember;
            set => this.ListView.DataMember = value;
        }

        /// <summary>
        /// Gets or sets the property to be use to display the data item icon.
        /// </summary>
        [DefaultValue("")]
        [SRCategory(nameof(SR.CatData))]
        [SRDescription(nameof(SR.ListViewIconPropertyNameDescr))]
        [TypeConverter("System.Windows.Forms.Design.DataMemberFieldConverter, System.Design, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")]
        [Editor("System.Windows.Forms.Design.DataMemberFieldEditor, System.Design, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a", "System.Drawing.Design.UITypeEditor, System.Drawing, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")]
        public override string IconMember
        {
            get => this.ListView.IconPropertyName;
            set => this.ListView.IconPropertyName = value;
        }

        /// <summary>
        /// Hidden. Not supported anymore.
        /// </summary>
        [Browsable(false)]
        [DefaultValue(null)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public override string ValueMember
        {
            // Only forwards to the base. It is overridden just to hide it from the designer and
            // from IntelliSense.
            get => base.ValueMember;

            set => base.ValueMember = value;
        }

        /// <summary>
        /// Hidden. Not supported anymore.
        /// </summary>
        [Browsable(false)]
        [DefaultValue(null)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public override string ToolTipMember
        {
            get => base.ToolTipMember;

            set => base.ToolTipMember = value;
        }

        /// <summary>
        /// Hidden. Not supported anymore.
        /// </summary>
        [Browsable(false)]
        [DefaultValue(null)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public IFormatProvider FormatInfo
        {
            get => base.FormatInfo;
            set => base.FormatInfo = value;
        }

        /// <summary>
        /// Hidden. Not supported anymore.
        /// </summary>
        [Browsable(false)]
        [DefaultValue(null)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public string FormatString
        {
            get => base.FormatString;
            set => base.FormatString = value;
        }

        /// <summary>
        /// Hidden. Not supported anymore.
        /// </summary>
        [Browsable(false)]
        [DefaultValue(null)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool FormattingEnabled
        {
            get => base.FormattingEnabled;
            set => base.FormattingEnabled = value;
        }

        /// <summary>
        /// Hidden. Not supported.
        /// </summary>
        [Browsable(false)]
        [DefaultValue(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public override bool AllowHtml
        {
            get => base.AllowHtml;
            set => base.AllowHtml = value;
        }

        /// <summary>
        /// Hidden. Not supported anymore.
        /// </summary>
        [Browsable(false)]
        [DefaultValue(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public override bool SpellCheck
        {
            get => base.SpellCheck;
            set => base.SpellCheck = value;
        }

        /// <summary>
        /// Hidden. Not supported anymore.
        /// </summary>
        [Browsable(false)]
        [DefaultValue(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public override AutoCompleteMode AutoCompleteMode
        {
            get => base.AutoCompleteMode;
            set => base.AutoCompleteMode = value;
        }

        /// <summary>
        /// Hidden. Not supported anymore.
        /// </summary>
        [Browsable(false)]
        [DefaultValue(ComboBoxStyle.DropDownList)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public override ComboBoxStyle DropDownStyle
        {
            // The style is always reported as DropDownList, so the text can only come from
            // choosing an item.
            get => ComboBoxStyle.DropDownList;

            // Assignments are ignored so that designers or callers cannot switch the box to an
            // editable style.
            set { }
        }

        /// <summary>
        /// Gets the collection of items contained in the <see cref="ListViewComboBox"/>.
        /// </summary>
        [Localizable(true)]
        [MergableProperty(false)]
        [SRCategory(nameof(SR.CatBehavior))]
        [SRDescription(nameof(SR.ListViewItemsDescr))]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public ListView.ListViewItemCollection Items
        {
            get => this.ListView.Items;
        }

        /// <summary>
        /// Gets a collection containing the column headers associated with this <see cref="ListViewComboBox"/>.
        /// </summary>
        [Localizable(true)]
        [MergableProperty(false)]
        [SRCategory(nameof(SR.CatBehavior))]
        [SRDescription(nameof(SR.ListViewColumnsDescr))]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public ListView.ColumnHeaderCollection Columns
        {
            get => this.ListView.Columns;
        }

        /// <summary>
        /// Gets or sets the images to use for icons in Items.
        /// </summary>
        [DefaultValue(null)]
        [SRCategory(nameof(SR.CatBehavior))]
        [SRDescription(nameof(SR.ListViewSmallImageListDescr))]
        public ImageList SmallImageList
        {
            get => this.ListView.SmallImageList;
            set => this.ListView.SmallImageList = value;
        }

        /// <summary>
        /// Gets or sets the large image list.
        /// </summary>
        [DefaultValue(null)]
        [SRCategory(nameof(SR.CatBehavior))]
        [SRDescription(nameof(SR.ListViewLargeImageListDescr))]
        public ImageList LargeImageList
        {
            get => this.ListView.LargeImageList;
            set => this.ListView.LargeImageList = value;
        }

        /// <summary>
        /// Gets or sets how items are displayed in the control.
        /// </summary>
        [DefaultValue(View.Details)]
        [SRCategory(nameof(SR.CatAppearance))]
        [SRDescription(nameof(SR.ListViewViewDescr))]
        public View View
        {
            get => this.ListView.View;
            set => this.ListView.View = value;
        }

        /// <summary>
        /// Adjust the height of all the items.
        /// </summary>
        /// <param name="height">Height to apply; -1 uses the current <see cref="ItemHeight"/>.</param>
        private void AdjustItemHeights(int height = -1)
        {
            // -1 here means "use _itemHeight". The ItemHeight setter passes an explicit theme
            // height when _itemHeight is itself -1.
            if (height == -1)
                height = _itemHeight;

            foreach (ListViewItem item in this.ListView.Items)
            {
                // Only rows whose height differs are assigned, so unchanged items are not touched.
                if (item.RowHeight != height)
                    item.RowHeight = height;
            }
        }

        /// <summary>
        /// Handles the CollectionChanged event of the ListView Items collection.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ListView_ItemsCollectionChanged(object sender, CollectionChangeEventArgs e)
        {
            // With no explicit height, added or refreshed items are left at their own height.
            if (_itemHeight == -1)
                return;

            switch (e.Action)
            {
                // Only single adds are sized here. A Refresh, such as a rebind from the data
                // source, resizes every item. Removals need nothing.
                case CollectionChangeAction.Add:
                    ((ListViewItem)e.Element).RowHeight = _itemHeight;
                    break;

                case CollectionChangeAction.Refresh:
                    AdjustItemHeights();
                    break;
            }
        }

        /// <summary>
        /// Handles the KeyDown event of the ListView control.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ListView_KeyDown(object sender, KeyEventArgs e)
        {
            var key = e.KeyCode;
            // Return and Escape both just close the drop-down. The focused item stays chosen
            // either way, because the text already follows the focus.
            if (key == Keys.Return || key == Keys.Escape)
                this.DroppedDown = false;
        }

        /// <summary>
        /// Collapses the list view when the item is double-clicked.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ListView_ItemDoubleClick(object sender, ItemClickEventArgs e)
        {
            // A double-click closes the list. The clicked item is already focused, so the text is
            // already set.
            this.DroppedDown = false;
        }

        /// <summary>
        /// Updates the combobox list when the focused item changes.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ListView_ItemSelectionChanged(object sender, ItemSelectionChangedEventArgs e)
        {
            // The text is updated before the events are raised, so SelectedItemChanged and
            // SelectedIndexChanged handlers read the new text.
            UpdateText();
            OnSelectedItemChanged(EventArgs.Empty);
            OnSelectedIndexChanged(EventArgs.Empty);
        }

        /// <summary>
        /// Updates the combo box text.
        /// </summary>
        private void UpdateText()
        {
            // This writes base.Text, skipping the Text override. That avoids searching the list
            // again and changing the focus back. With no focused item, the text becomes empty.
            base.Text = this.ListView.FocusedItem?.Text ?? string.Empty;
        }
    }
}
