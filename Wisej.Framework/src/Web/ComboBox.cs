namespace Wisej.Web
{
	using System;
	using System.Linq;
	using System.Collections;
	using System.ComponentModel;
	using System.ComponentModel.Design;
	using System.Globalization;
	using Wisej.Base;
	using Wisej.Core;
	using Wisej.Web.Layout;
	using System.Collections.Generic;
	using System.Drawing;

	/// <summary>
	/// <see cref="ComboBox"/> class.
	/// Refer to MSDN documentation for the class: <see href="http://msdn.microsoft.com/en-us/library/system.windows.forms.combobox.aspx">System.Windows.Forms.ComboBox</see>.
	/// </summary>
	[ToolboxItem(true)]
	[ToolboxBitmap(typeof(System.Windows.Forms.ComboBox))]
	[DefaultBindingProperty("Text")]
	[DefaultEvent("SelectedIndexChanged")]
	[DefaultProperty("Items")]
	[Designer("Wisej.Design.ComboBoxDesigner, Wisej.Framework.Design, Version=3.0.0.0, Culture=neutral, PublicKeyToken=17bef35e11b84171")]
	[SRDescription("DescriptionComboBox")]
	public class ComboBox : ListControl, IWisejControl
	{
		#region Control Public Events

		[SRCategory("CatBehavior")]
		[SRDescription("ComboBoxSelectedIndexChangedEventDescr")]
		public event EventHandler SelectedIndexChanged
		{
			add { this.AddHandler("SelectedIndexChanged", value); }
			remove { this.RemoveHandler("SelectedIndexChanged", value); }
		}

		[SRCategory("CatBehavior")]
		[SRDescription("ComboBoxSelectedItemChangedEventDescr")]
		public event EventHandler SelectedItemChanged
		{
			add { this.AddHandler("SelectedItemChanged", value); }
			remove { this.RemoveHandler("SelectedItemChanged", value); }
		}

		[SRCategory("CatBehavior")]
		[SRDescription("SelectionChangeCommittedEventDescr")]
		public event EventHandler SelectionChangeCommitted
		{
			add { this.AddHandler("SelectionChangeCommitted", value); }
			remove { this.RemoveHandler("SelectionChangeCommitted", value); }
		}

		[SRCategory("CatBehavior")]
		[SRDescription("SortedChangedEventDescr")]
		public event EventHandler SortedChanged
		{
			add { this.AddHandler("SortedChanged", value); }
			remove { this.RemoveHandler("SortedChanged", value); }
		}

		[SRCategory("CatBehavior")]
		[SRDescription("ComboBoxOnDropDownDescr")]
		public event EventHandler DropDown
		{
			add { this.AddHandler("DropDown", value); }
			remove { this.RemoveHandler("DropDown", value); }
		}

		[SRCategory("CatBehavior")]
		[SRDescription("ComboBoxOnDropDownClosedDescr")]
		public event EventHandler DropDownClosed
		{
			add { this.AddHandler("DropDownClosed", value); }
			remove { this.RemoveHandler("DropDownClosed", value); }
		}

		[SRCategory("CatBehavior")]
		[SRDescription("ComboBoxDropDownStyleChangedDescr")]
		public event EventHandler DropDownStyleChanged
		{
			add { this.AddHandler("DropDownStyleChanged", value); }
			remove { this.RemoveHandler("DropDownStyleChanged", value); }
		}

		[SRCategory("CatBehavior")]
		[SRDescription("ToolClickDescr")]
		public event ToolClickEventHandler ToolClick
		{
			add { this.AddHandler("ToolClick", value); }
			remove { this.RemoveHandler("ToolClick", value); }
		}

		#endregion

		#region Fields

		private Size requestedSize;
		private AutoCompleteMode _autoCompleteMode;
		private int _selectionLength;
		private int _selectionStart;
		private int _maxLength;
		private CharacterCasing _characterCasing;
		private ObjectCollection _items;
		private string _watermark;
		private ComponentToolCollection _tools;
		private object _configuration;
		private int _dropDownHeight = 200;
		private int _dropDownWidth;
		private int _itemHeight = -1;
		private bool _incrementalSelection = true;
		private bool _lazyLoading;
		private bool _virtualScroll;
		private int _selectedIndex = -1;
		private ComboBoxStyle _dropDownStyle = ComboBoxStyle.DropDown;

		#endregion

		#region Constructors

		/// <summary>
		/// Initializes a new instance of the <see cref="ComboBox"/> class.
		/// </summary>
		public ComboBox()
		{
			// The starting size is remembered before AutoSize is turned on, so layout has a
			// requested width and height to start from.
			this.requestedSize = this.Size;
			this.AutoSize = true;

			this.SetState(0x2000, true);
			this.SetAutoSizeMode(AutoSizeMode.GrowAndShrink);
		}

		/// <summary>
		/// On selection changed.
		/// </summary>
		/// <param name="e">EventArgs</param>
		protected override void OnSelectedIndexChanged(EventArgs e)
		{
			base.OnSelectedIndexChanged(e);

			// Synchronize DataManager's position 
			var currencyManager = this.DataManager;
			if (currencyManager != null)
			{
				// A cleared selection (-1) is never pushed to the currency manager, so the manager
				// keeps its current row.
				if (currencyManager.Position != this.SelectedIndex &&
						this.SelectedIndex != -1)
				{
					currencyManager.Position = this.SelectedIndex;
				}
			}

			// The handler is raised after the manager is synchronized, so handlers see the
			// matching current row.
			var handler = (EventHandler)this.Events["SelectedIndexChanged"];
			if (handler != null)
				handler(this, e);
		}


		/// <summary>
		/// On sort changed.
		/// </summary>
		/// <param name="e">EventArgs</param>
		protected virtual void OnSortedChanged(EventArgs e)
		{
			var handler = (EventHandler)this.Events["SortedChanged"];
			if (handler != null)
				handler(this, e);
		}

		/// <summary>
		/// On selected item changed.
		/// </summary>
		/// <param name="e">EventArgs</param>
		protected virtual void OnSelectedItemChanged(EventArgs e)
		{
			var handler = (EventHandler)this.Events["SelectedItemChanged"];
			if (handler != null)
				handler(this, e);
		}

		/// <summary>
		/// On selection change committed.
		/// </summary>
		/// <param name="e">EventArgs</param>
		protected virtual void OnSelectionChangeCommitted(EventArgs e)
		{
			var handler = (EventHandler)this.Events["SelectionChangeCommitted"];
			if (handler != null)
				handler(this, e);
		}

		/// <summary>
		/// On drop down style changed.
		/// </summary>
		/// <param name="e">EventArgs</param>
		protected virtual void OnDropDownStyleChanged(EventArgs e)
		{
			var handler = (EventHandler)this.Events["DropDownStyleChanged"];
			if (handler != null)
				handler(this, e);
		}

		/// <summary>
		/// On drop down.
		/// </summary>
		/// <param name="e">EventArgs</param>
		protected virtual void OnDropDown(EventArgs e)
		{
			var handler = (EventHandler)this.Events["DropDown"];
			if (handler != null)
				handler(this, e);
		}

		/// <summary>
		/// On drop down closed.
		/// </summary>
		/// <param name="e">EventArgs</param>
		protected virtual void OnDropDownClosed(EventArgs e)
		{
			var handler = (EventHandler)this.Events["DropDownClosed"];
			if (handler != null)
				handler(this, e);
		}

		[SRCategory("CatPropertyChanged")]
		[SRDescription("ControlOnReadOnlyChangedDescr")]
		public event EventHandler ReadOnlyChanged
		{
			add { this.AddHandler("ReadOnlyChanged", value); }
			remove { this.RemoveHandler("ReadOnlyChanged", value); }
		}

		/// <summary>
		/// Overridden by derived classes to update listData when a new datasource is set.
		/// </summary>
		/// <param name="e"></param>
		protected override void OnDataSourceChanged(EventArgs e)
		{
			// With no DataSource the selection is reset and the items are dropped. -1 is always
			// valid, so this cannot throw whatever the old item count was.
			if (this.DataSource == null)
			{				
				this.SelectedIndex = -1;
				this.Items.ClearInternal();
			}
			else
			{
				// Clears the same flag that Sorted reads. Binding a source turns sorting off,
				// matching the rule that Sorted cannot be set while bound.
				SetListControlState(4u, false);
			}

			// The base runs before RefreshItems, so the DataManager used there is the new source's
			// manager.
			base.OnDataSourceChanged(e);
			this.RefreshItems();
		}

		/// <summary>
		/// Overriden by derived classes to update listData when DisplayMember is changed.
		/// </summary>
		/// <param name="e"></param>
		protected override void OnDisplayMemberChanged(EventArgs e)
		{
			base.OnDisplayMemberChanged(e);
			this.RefreshItems();
		}

		/// <summary>
		/// Overriden by derived classes to update listData when ValueMember is changed.
		/// </summary>
		/// <param name="e"></param>
		protected override void OnValueMemberChanged(EventArgs e)
		{
			base.OnValueMemberChanged(e);
			this.RefreshItems();
		}

		/// <summary>
		/// Occurs when the user clicks a tool rendered in the HTML control.
		/// </summary>
		/// <param name="e">A <see cref="ToolClickEventArgs"/> containing the event data.</param>
		[SRCategory("CatBehavior")]
		[SRDescription("ToolClickDescr")]
		protected virtual void OnToolClick(ToolClickEventArgs e)
		{
			var handler = (ToolClickEventHandler)this.Events["ToolClick"];
			if (handler != null) handler(this, e);
		}

		/// <summary>
		/// Raises the ReadOnlyChanged event.
		/// </summary>
		/// <param name="e">An EventArgs that contains the event data</param>
		protected virtual void OnReadOnlyChanged(EventArgs e)
		{
			var handler = (EventHandler)this.Events["ReadOnlyChanged"];
			if (handler != null) { handler(this, e); }
		}

		#endregion


		#region Control Public Properties

		/// <summary>
		/// Gets or sets a value indicating whether a control is automatically resized to fit its contents.
		/// </summary>
		[Localizable(true)]
		[Browsable(true)]
		[DefaultValue(true)]
		[RefreshProperties(RefreshProperties.Repaint)]
		[EditorBrowsable(EditorBrowsableState.Always)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
		public override bool AutoSize
		{
			get { return base.AutoSize; }
			set { base.AutoSize = value; }
		}

		/// <summary>
		/// Gets or sets a value indicating whether native context menu must be rendered inside the HTML client.
		/// </summary>
		/// <value></value>
		[DefaultValue(true)]
		[Browsable(true)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
		[SRCategory("CatBehavior")]
		[SRDescription("ControlEnableNativeContextMenuDescr")]
		public override bool EnableNativeContextMenu
		{
			get { return base.EnableNativeContextMenu; }
			set { base.EnableNativeContextMenu = value; }
		}

		/// <summary>
		/// Gets or sets the text associated with this control.
		/// </summary>
		/// <value>
		/// The text associated with this control.
		/// </value>
		[Bindable(true)]
		[Localizable(true)]
		public override string Text
		{
			get
			{
				// With no selection, or an empty binding field, the plain text is returned.
				if (this.SelectedItem != null && !BindingFieldEmpty)
				{
					// DisplayMember is a string, so ignore FormattingEnabled and return it
					if (!FormattingEnabled)
					{
						return this.FilterItemOnProperty(this.SelectedItem).ToString();
					}

					// if the Text has already been set (via SelectedIndex above), don't set it again.
					var text = this.GetItemText(this.SelectedItem);
					// The formatted item text is preferred only when it equals the stored text
					// ignoring case. Example: stored "abc" with item text "ABC" returns "ABC".
					if (!string.IsNullOrEmpty(text) && string.Compare(text, base.Text, true) == 0)
					{
						return text;
					}
				}
				return base.Text;
			}
			set
			{
				// process any formatting tokens. 
				value = this.PreProcessValue(value);

				// no point in setting the same value
				if (base.Text != value)
				{
					// Any text change resets the caret and selection to the start.
					_selectionStart = 0;
					_selectionLength = 0;


					// In design mode only the text is stored. No item matching or selection events
					// take place.
					if (this.DesignMode)
					{
						// don't fire off null events during design mode. so that if new results are loaded and populated
						// nothing happens in the combo box - until design mode is done, then normal selection will return
						base.Text = value;
						return;
					}

					// UPDATE text here will fire the code binding..
					if (value == null)
					{
						this.SelectedIndex = -1;
						return;
					}

					var selectedObj = this.SelectedItem;
					// This comparison is case-sensitive. Text equal to the selected item's text
					// except for case still triggers a new search.
					if ((selectedObj == null) || (string.Compare(value, this.GetItemText(selectedObj), false) != 0))
					{
						// Set the selected index to match given text
						var matchedIndex = this.FindStringIgnoreCase(value);
						// When no item matches, the index becomes -1. The typed text is kept only
						// for editable styles, and in DropDownList it is replaced with the
						// empty-item text.
						this.SetSelectedIndexAndText(matchedIndex, value);
					}
					else
					{
						base.Text = value;
					}
				}
			}
		}

		/// <summary>
		/// Gets or sets a value indicating whether the content should be rendered as HTML.
		/// </summary>
		public override bool AllowHtml
		{
			get
			{
				return base.AllowHtml;
			}

			set
			{
				if (base.AllowHtml != value)
				{
					// when the control AllowsHtml we need to disable the HTML encoding
					// of the items. The state of Items.IsNew is also used to determine if
					// we need to send the items, in the same way the AllowsHtml is used to
					// determine if we need to modify the encoding of the text items.
					// Since it's not supposed to change, sending the items again should work
					// plus we do this only once.
					base.AllowHtml = value;
					var items = this._items;
					if (items != null && items.Count > 0)
					{
						// The whole list is sent again as new, because the client encodes item
						// text differently once HTML is allowed.
						items.IsNew = items.IsDirty = true;
					}
				}
			}
		}

		/// <summary>
		/// Gets a value indicating whether the specified control is in read-only mode.
		/// </summary>
		/// <value>
		/// true if the control is read-only; otherwise, false.
		/// </value>
		[DefaultValue(false)]
		[SRCategory("CatBehavior")]
		[SRDescription("ControlReadOnlyDescr")]
		public bool ReadOnly
		{
			get { return this.GetState(0x2000000); }
			set
			{
				if (this.ReadOnly != value)
				{
					this.SetState(0x2000000, value);
					this.Update();
					this.OnReadOnlyChanged(EventArgs.Empty);
				}
			}
		}

		/// <summary>
		/// Gets or sets the maximum height of the drop-down portion of the <see cref="T:System.Windows.Forms.ComboBox"/>.
		/// </summary>
		/// <value>
		/// The height in pixels of the drop-down portion of the control. The default is 200 pixels.
		/// </value>
		/// <exception cref="T:System.ArgumentOutOfRangeException">
		/// The assigned value is less than 1 pixel.
		/// </exception>
		[Browsable(true)]
		[DefaultValue(200)]
		[EditorBrowsable(EditorBrowsableState.Always)]
		[SRCategory("CatBehavior")]
		[SRDescription("ComboBoxDropDownHeightDescr")]
		public int DropDownHeight
		{
			get
			{
				return _dropDownHeight;
			}

			set
			{
				// Values below 1 throw. Any positive value is stored and sent as maxListHeight.
				if (value < 1)
				{
					throw new ArgumentOutOfRangeException("DropDownHeight", SR.GetString("InvalidArgument", "DropDownHeight", value));
				}

				if (_dropDownHeight != value)
				{
					_dropDownHeight = value;
					this.Update();
				}
			}
		}

		/// <summary>
		/// Gets or sets the width in pixels of the drop-down portion of the control; 0 uses the width of the control.
		/// </summary>
		[DefaultValue(0)]
		[SRCategory("CatBehavior")]
		[SRDescription("ComboBoxDropDownWidthDescr")]
		public int DropDownWidth
		{
			get { return _dropDownWidth; }
			set
			{
				if (value < 0)
					throw new ArgumentOutOfRangeException("DropDownWidth", SR.GetString("InvalidArgument", "DropDownWidth", value));

				if (_dropDownWidth != value)
				{
					_dropDownWidth = value;
					this.Update();
				}
			}
		}

		/// <summary>
		/// Gets or sets the height of each item in the drop-down list; -1 uses the height set by the theme.
		/// </summary>
		[DefaultValue(-1)]
		[SRCategory("CatBehavior")]
		[SRDescription("ComboBoxItemHeightDescr")]
		public virtual int ItemHeight
		{
			get { return _itemHeight; }
			set
			{
				if (_itemHeight != value)
				{
					_itemHeight = value;
					this.Update();
				}
			}
		}

		/// <summary>
		/// Gets or sets whether typing in the control selects the first item that starts with the typed text.
		/// </summary>
		[DefaultValue(true)]
		[SRCategory("CatBehavior")]
		public bool IncrementalSelection
		{
			get { return _incrementalSelection; }
			set
			{
				if (_incrementalSelection != value)
				{
					_incrementalSelection = value;
					this.Update();
				}
			}
		}

		/// <summary>
		/// Gets or sets whether the items are sent to the client only when the drop-down list opens the first time.
		/// </summary>
		[DefaultValue(false)]
		[SRCategory("CatBehavior")]
		public bool LazyLoading
		{
			get { return _lazyLoading; }
			set
			{
				if (_lazyLoading != value)
				{
					_lazyLoading = value;
					this.Update();
				}
			}
		}

		/// <summary>
		/// Gets or sets a value indicating whether the control is in an invalid state.
		/// </summary>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public virtual bool Invalid
		{
			get { return this.state[StateInvalid]; }
			set
			{
				if (this.Invalid != value)
				{
					this.state[StateInvalid] = value;
					// once set, the valid flag is sent with every render.
					this.state[StateValidated] = true;
					this.Update();
				}
			}
		}

		/// <summary>
		/// Returns true once the drop-down list of a <see cref="LazyLoading"/> control has been opened and its items are due to the client.
		/// </summary>
		internal bool WaitForLazyLoad { get; private set; }

		/// <summary>
		/// Gets or sets whether the drop-down list renders only the visible items.
		/// </summary>
		[DefaultValue(false)]
		[SRCategory("CatBehavior")]
		public bool VirtualScroll
		{
			get { return _virtualScroll; }
			set
			{
				if (_virtualScroll != value)
				{
					_virtualScroll = value;
					this.Update();
				}
			}
		}

		/// <summary>
		/// Gets or sets the index specifying the currently selected item.
		/// </summary>
		/// <value>
		/// A zero-based index of the currently selected item. A value of negative one (-1) is returned if no item is selected.
		/// </value>
		/// <exception cref="T:System.ArgumentOutOfRangeException">
		/// The assigned value is less than negative one (-1), or the assigned value is greater than the number of items in the collection.
		/// </exception>
		[Browsable(false)]
		[SRDescription("ComboBoxSelectedIndexDescr")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public override int SelectedIndex
		{
			get
			{

				return _selectedIndex;
			}
			set
			{
				if (this._selectedIndex != value)
				{
					var itemCount = (_items == null) ? 0 : _items.Count;
					// The valid range is -1 to Count - 1. With no items created yet, only -1 is
					// accepted.
					if (value < -1 || value >= itemCount)
					{
						throw new ArgumentOutOfRangeException("SelectedIndex", SR.GetString("InvalidArgument", "SelectedIndex", value));
					}

					this.SetSelectedIndexAndText(value, null);
				}
			}
		}

		/// <summary>
		/// Central point for changing the selection. It updates the text and the client and raises
		/// the selection events in a fixed order.
		/// </summary>
		private void SetSelectedIndexAndText(int index, string text)
		{
			// Re-selecting the current index only updates the text. No events are raised and no
			// selectedIndex update is sent.
			if (_selectedIndex == index)
			{
				if (text == null || this.DropDownStyle == ComboBoxStyle.DropDownList)
				{
					text = GetItemText(null);
				}

				base.Text = text;

				return;
			}

			// Set the new selection
			if ((index > -1) && (index < this.Items.Count))
			{
				var obj = Items[index];
				// A valid index always takes the item's text, so a text passed in by the caller is
				// discarded.
				text = GetItemText(obj);
			}
			else if (text == null || this.DropDownStyle == ComboBoxStyle.DropDownList)
			{
				text = GetItemText(null);
			}

			// The field is assigned before the events, so handlers read the new SelectedIndex and
			// SelectedItem.
			_selectedIndex = index;

			base.Text = text;
			// The client is notified before the events are raised. Handlers that change the
			// selection again produce a later update.
			base.Update("selectedIndex");

			// Raise new events.
			this.OnSelectedItemChanged(EventArgs.Empty);
			this.OnSelectedIndexChanged(EventArgs.Empty);
			this.OnSelectionChangeCommitted(EventArgs.Empty);
		}

		/// <summary>
		/// Gets or sets currently selected item.
		/// </summary>
		/// <value>
		/// The currently selected item.
		/// </value>
		[Bindable(true)]
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[SRDescription("ComboBoxSelectedItemDescr")]
		public object SelectedItem
		{
			get
			{
				if (this._items != null)
				{
					if (this.SelectedIndex != -1)
					{
						// Items is read by its visible index, so deleted entries waiting for the
						// next render are skipped.
						return this.Items[this.SelectedIndex];
					}
				}
				return null;
			}
			set
			{
				if (this._items != null)
				{
					// Setting the Value to null means we want the previous value to be
					// cleared.  Since the DisplayMember and ValueMember may both be null - we want
					// the first match on null should be treated as a clear of the selected value.
					if (value == null)
					{
						// no match found - set the index to -1.
						this.SelectedIndex = -1;
						return;
					}

					// make sure that what they are selecting exists in the list.
					var newIndex = this._items.IndexOf(value);
					// A value not in the list is ignored and the current selection is kept. Only
					// null clears it.
					if (newIndex > -1)
					{
						this.SelectedIndex = newIndex;
					}
				}
			}
		}

		/// <summary>
		/// Gets or sets a value specifying the style of the combo box.
		/// </summary>
		/// <value>
		/// One of the <see cref="T:Wisej.Web.ComboBoxStyle"/> values. The default is <see cref="F:Wisej.Web.ComboBoxStyle.DropDown"/>.
		/// </value>
		/// <exception cref="T:System.ComponentModel.InvalidEnumArgumentException">
		/// The assigned value is not one of the <see cref="T:Wisej.Web.ComboBoxStyle"/> values.
		/// </exception>
		[DefaultValue(ComboBoxStyle.DropDown)]
		[SRCategory("CatBehavior")]
		[SRDescription("ComboBoxStyleDescr")]
		public virtual ComboBoxStyle DropDownStyle
		{
			get
			{
				return _dropDownStyle;
			}
			set
			{
				if (_dropDownStyle != value)
				{
					_dropDownStyle = value;
					this.SetListControlState(2u, value == ComboBoxStyle.Simple);
					this.PerformLayout();
					this.Update();

					this.OnDropDownStyleChanged(EventArgs.Empty);
				}
			}
		}

		/// <summary>
		/// Gets or sets whether the browser's spell checker is enabled in the editable portion of the combo box.
		/// </summary>
		/// <value>
		/// if set to <c>true</c> the spell checker is enabled.
		/// </value>
		[DefaultValue(false)]
		[SRCategory("CatBehavior")]
		[SRDescription("ComboBoxSpellCheckDescr")]
		public virtual bool SpellCheck
		{
			get
			{
				return this.GetListControlState(64u);
			}
			set
			{
				if (this.SpellCheck != value)
				{
					this.SetListControlState(64u, value);
					this.Update();
				}
			}
		}

		/// <summary>
		/// Gets or sets a value indicating whether the combo box is displaying its drop-down portion.
		/// </summary>
		/// <value>
		/// true if the drop-down portion of the combo box is displayed; otherwise, false.
		/// </value>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[SRDescription("ComboBoxDroppedDownDescr")]
		public bool DroppedDown
		{
			get
			{
				return this.GetListControlState(2u);
			}
			set
			{
				// The Simple style ignores any request to open or close the list.
				if (_dropDownStyle == ComboBoxStyle.Simple)
				{
					return;
				}

				if (this.DroppedDown != value)
				{
					// The state is set before the events are raised, so DropDown and
					// DropDownClosed handlers read the new value.
					this.SetListControlState(2u, value);
					if (value)
					{
						this.OnDropDown(EventArgs.Empty);
					}
					else
					{
						this.OnDropDownClosed(EventArgs.Empty);
					}

					this.Update("droppedDown");
				}
			}
		}


		/// <summary>
		/// Gets or sets a value that specifies how the text autocompletion feature is activated.
		/// </summary>
		/// <value>
		/// One of the values of <see cref="T:Wisej.Web.AutoCompleteMode"/>. The default is None.
		/// </value>
		/// <exception cref="T:System.ComponentModel.InvalidEnumArgumentException">
		/// The set value is not one of the values of <see cref="T:Wisej.Web.AutoCompleteMode"/>.
		/// </exception>
		[DefaultValue(AutoCompleteMode.None)]
		[SRCategory("CatBehavior")]
		[SRDescription("ComboBoxAutoCompleteModeDescr")]
		public virtual AutoCompleteMode AutoCompleteMode
		{
			get
			{
				return _autoCompleteMode;
			}
			set
			{
				if (_autoCompleteMode != value)
				{
					_autoCompleteMode = value;
					this.Update();
				}
			}
		}

		/// <summary>
		/// Gets or sets a value indicating whether the combo box is sorted.
		/// </summary>
		/// <value>
		/// true if the combo box is sorted; otherwise, false.
		/// </value>
		[DefaultValue(false)]
		[SRCategory("CatBehavior")]
		[SRDescription("ComboBoxSortedDescr")]
		public virtual bool Sorted
		{
			get
			{
				return this.GetListControlState(4u);
			}
			set
			{
				if (this.Sorted != value)
				{
					// Sorting cannot be enabled while a DataSource is set. Disabling it is always
					// allowed.
					if ((this.DataSource != null) & value)
					{
						throw new ArgumentException(SR.GetString("ComboBoxSortWithDataSource"));
					}

					this.SetListControlState(4u, value);

					if (this.Sorted)
					{
						// The selection is cleared before sorting because every index may move.
						// Turning Sorted off leaves the current order as it is.
						this.SelectedIndex = -1;
						this.Sort();
						this.Update();
					}

					this.OnSortedChanged(EventArgs.Empty);
				}
			}
		}

		/// <summary>
		/// Gets or sets the number of characters selected in the editable portion of the combo box.
		/// </summary>
		/// <value>
		/// The number of characters of selected text.
		/// </value>
		/// <exception cref="T:System.ArgumentOutOfRangeException">
		/// The assigned value is less than 0.
		/// </exception>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[SRDescription("ComboBoxSelectionLengthDescr")]
		public int SelectionLength
		{
			get
			{
				// IMPORTANT this is a wisej runtime property that DOES NOT map to a win32 control
				return _selectionLength;
			}
			set
			{
				// IMPORTANT this is a wisej runtime property that DOES NOT map to a win32 control
				if (value < 0)
				{
					throw new ArgumentOutOfRangeException("SelectionLength", SR.GetString("InvalidArgument", "SelectionLength", value));
				}

				if (_selectionLength != value)
				{
					_selectionLength = value;
					// This flag asks the next render to push the selection to the client once. It
					// is cleared there.
					this.SetListControlState(LISTSTATE_UPDATESELECTION, true);
					// The stored range is clamped to the current text before it is sent.
					this.AdjustSelectionRange();
					this.Update();
				}
			}
		}

		/// <summary>
		/// Gets or sets the starting index of text selected in the selectable region of the control.
		/// </summary>
		/// <value>
		/// The zero-based index of the first character in the current text selection.
		/// </value>
		/// <exception cref="T:System.ArgumentOutOfRangeException">
		/// The assigned value is less than 0.
		/// </exception>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[SRDescription("ComboBoxSelectionStartDescr")]
		public int SelectionStart
		{
			get
			{
				// IMPORTANT this is a wisej runtime property that DOES NOT map to a win32 control
				return _selectionStart;
			}
			set
			{
				// IMPORTANT this is a wisej runtime property that DOES NOT map to a win32 control
				if (value < 0)
				{
					throw new ArgumentOutOfRangeException("SelectionStart", SR.GetString("InvalidArgument", "SelectionStart", value));
				}

				if (_selectionStart != value)
				{
					_selectionStart = value;
					this.SetListControlState(LISTSTATE_UPDATESELECTION, true);
					this.AdjustSelectionRange();
					this.Update();
				}
			}
		}

		/// <summary>
		/// Gets or sets the maximum number of characters the user can type or paste into the text box control.
		/// </summary>
		/// <value>
		/// The number of characters that can be entered into the control. The default is 0.
		/// </value>
		/// <exception cref="T:System.ArgumentOutOfRangeException">
		/// Value is set to a negative number.
		/// </exception>
		[DefaultValue(0)]
		[Localizable(true)]
		[SRCategory("CatBehavior")]
		[SRDescription("ComboBoxMaxLengthDescr")]
		public int MaxLength
		{
			get { return _maxLength; }
			set
			{
				// sanity check parameter
				if (value < 0)
				{
					// Negative lengths are clamped to 0 rather than rejected, unlike the selection
					// properties, which throw.
					value = 0;
				}

				// only update if data has changed
				if (_maxLength != value)
				{
					_maxLength = value;
					this.Update();
				}
			}
		}

		/// <summary>
		/// Gets or sets a value indicating whether the text automatically changes to upper case, lower case or nothing, as its typed.
		/// </summary>
		/// <value>
		/// The character casing. The default is CharacterCasing.Normal.
		/// </value>
		[DefaultValue(CharacterCasing.Normal)]
		[SRCategory("CatBehavior")]
		[SRDescription("TextBoxCharacterCasingDescr")]
		public CharacterCasing CharacterCasing
		{
			get { return _characterCasing; }
			set
			{
				if (_characterCasing != value)
				{
					_characterCasing = value;
					this.Update();
				}
			}
		}

		/// <summary>
		/// Gets or sets a string containing the currently selected text in the editable area of the ComboBox.
		/// </summary>
		/// <value>
		/// A string representing the currently selected text in the combo box. The default is an empty string ("").
		/// </value>
		/// <exception cref="T:System.ArgumentOutOfRangeException">
		/// The assigned value is not null or an empty string ("").
		/// </exception>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[SRDescription("ComboBoxSelectedTextDescr")]
		public string SelectedText
		{
			// IMPORTANT this is a wisej runtime property that DOES NOT map to a win32 control
			get
			{
				// DropDownList has no editable text, so the selection is always empty there, and
				// setting it does nothing.
				if (this.DropDownStyle == ComboBoxStyle.DropDownList)
					return string.Empty;

				// The range is clamped to the text. Example: Text "hello", start 3, length 10
				// gives length 2 and returns "lo".
				var currentText = this.Text;
				var textLength = currentText.Length;

				if (textLength == 0)
					return string.Empty;


				var start = this.SelectionStart;
				start = Math.Max(0, Math.Min(textLength, start));

				var length = this.SelectionLength;

				if ((length + start) > textLength)
					length = textLength - start;

				return currentText.Substring(start, length);
			}
			set
			{
				// IMPORTANT this is a wisej runtime property that DOES NOT map to a win32 control
				if (this.DropDownStyle != ComboBoxStyle.DropDownList)
				{
					if (value == null)
						value = string.Empty;

					// Get current text
					var text = this.Text;
					// Delete currently selected text and insert the new string there
					var textLen = text.Length;
					var selStart = Math.Min(textLen, Math.Max(0, this.SelectionStart));
					var selEnd = selStart + this.SelectionLength;
					if (selEnd > textLen)
						selEnd = textLen;
					// The selected span is replaced by the value. Example: "hello", start 1,
					// length 3, value "X" gives "hXo".
					text = text.Substring(0, selStart) + value + text.Substring(selEnd);
					// Update the control with the new text

					this.Text = text;


					// Maintain caret position after the new text
					this._selectionStart = selStart + value.Length;
				}
			}
		}

		/// <summary>
		/// Gets the collection of objects in a <see cref="T:Wisej.Web.ComboBox"></see>.
		/// </summary>
		/// <value>
		/// A <see cref="T:Wisej.Web.ComboBox.ObjectCollection"></see> representing the items in a <see cref="T:Wisej.Web.ComboBox"></see>.
		/// </value>
		[Localizable(true)]
		[MergableProperty(false)]
		[SRCategory("CatData")]
		[SRDescription("ComboBoxItemsDescr")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		public virtual ObjectCollection Items
		{
			get
			{
				// The collection is created lazily. Code that must not create it checks _items
				// directly.
				return _items ?? (_items = this.CreateItemCollection());
			}
		}

		/// <summary>
		/// Gets a value indicating whether the item selections.
		/// </summary>
		/// <value>
		///   <c>true</c> if allow selection; otherwise, <c>false</c>.
		/// </value>
		protected override bool AllowSelection
		{
			get
			{
				return _items != null;
			}
		}

		/// <summary>
		/// Gets the default size of the control.
		/// </summary>
		/// <value>
		/// The default <see cref="T:System.Drawing.Size"></see> of the control; for the base implementation of the property, a <see cref="T:System.Drawing.Size"></see> with a height defined by the system font and a width defined as 120 pixels is returned.
		/// </value>
		protected override Size DefaultSize
		{
			get
			{
				// The default width is fixed at 120, and the height comes from the preferred size
				// for the current style.
				var pref = this.GetPreferredSizeCore(Size.Empty);
				return new Size(120, pref.Height);
			}
		}


		/// <summary>
		/// Gets or sets the placeholder that can be shown when the ComboBox is displaying an empty value.
		/// </summary>
		/// <value>
		/// The watermark.
		/// </value>
		[Localizable(true), Browsable(true), DefaultValue(null)]
		[SRCategory("CatAppearance")]
		[SRDescription("ControlWatermarkDescr")]
		public virtual string Watermark
		{
			get
			{
				return _watermark;
			}
			set
			{
				// An empty string is stored as null, so no placeholder is sent.
				if (string.IsNullOrEmpty(value))
				{
					value = null;
				}

				if (_watermark != value)
				{
					_watermark = value;
					this.Update();
				}
			}
		}

		/// <summary>
		/// Gets the collection of tools to show inside the <b>ComboBox</b>.
		/// </summary>
		/// <value>
		/// The tools.
		/// </value>
		[Browsable(true)]
		[MergableProperty(false)]
		[SRCategory("CatBehavior")]
		[SRDescription("ToolsDescr")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		public ComponentToolCollection Tools
		{
			get
			{
				return _tools ?? (_tools = new ComponentToolCollection(this));
			}
		}

		#endregion

		#region Control Protected Methods		

		/// <summary>
		/// Releases the unmanaged resources used by the <see cref="T:System.Windows.Forms.Control"/> and its child controls and optionally releases the managed resources.
		/// </summary>
		/// <param name="disposing">true to release both managed and unmanaged resources; false to release only unmanaged resources.</param>
		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				// Tools are cleared with true and then released, so a disposed control renders no
				// tools.
				if (_tools != null)
				{
					_tools.Clear(true);
					_tools = null;
				}
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// Create the <b>ComboBox</b> specific Items collection instance.
		/// </summary>
		/// <returns>Returns the collection's new instance.</returns>
		protected virtual ObjectCollection CreateItemCollection()
		{
			return new ObjectCollection(this);
		}

		#endregion

		#region Control Public Methods

		/// <summary>
		/// Selects a range of text in the editable portion of the <see cref="T:Wisej.Web.ComboBox"></see>.
		/// </summary>
		/// <param name="start">The zero-based index of the first character in the string to select.</param>
		/// <param name="length">The number of characters to select.</param>
		/// <exception cref="T:System.ArgumentOutOfRangeException">
		/// Parameter was outside the valid range of zero through the number of characters contained in the <see cref="P:Wisej.Web.ComboBox.Text"></see> property of the <see cref="T:Wisej.Web.ComboBox"></see>.
		/// </exception>
		public void Select(int start, int length)
		{
			// IMPORTANT this is a wisej runtime property that DOES NOT map to a win32 control
			if (start < 0)
				throw new ArgumentOutOfRangeException("start", SR.GetString("InvalidArgument", "start", start));

			var textLength = this.Text.Length;
			// The start is clamped to the text length. Example: text "abc", Select(5, 2) becomes
			// start 3, length 0.
			start = Math.Min(start, textLength);

			if ((length + start) > textLength)
				length = textLength - start;

			// The start is set before the length, and each setter clamps and flags the selection
			// for the client.
			this.SelectionStart = start;
			this.SelectionLength = length;
		}

		/// <summary>
		/// Selects all the text in the text box.
		/// </summary>
		public void SelectAll()
		{
			// int.MaxValue is cut down to the text length by Select, so no separate length lookup
			// is needed.
			Select(0, int.MaxValue);
		}

		private void AdjustSelectionRange()
		{
			// Keeps the selection inside the text. Example: length 4 text with start 6 and length
			// 2 becomes start 4 and length 0.
			var len = this.Text.Length;

			// Any negative part resets the whole range to 0, 0.
			if ((this._selectionStart < 0) || (this._selectionLength < 0))
			{
				this._selectionStart = 0;
				this._selectionLength = 0;
			}

			if (this._selectionStart > len)
				this._selectionStart = len;

			if (this._selectionStart + this._selectionLength > len)
				this._selectionLength = len - this._selectionStart;
		}

		/// <summary>
		/// Replaces an item in the <see cref="T:System.Windows.Forms.ComboBox.ObjectCollection">object collection</see> for the <see cref="T:System.Windows.Forms.ComboBox"></see> with a new item.
		/// </summary>
		/// <param name="index">The index of the item to be replaced.</param>
		/// <param name="value">The new item.</param>
		protected override void SetItemCore(int index, object value)
		{
			this.Items.SetItem(index, value);
		}

		/// <summary>
		/// Replaces all the items in the <see cref="T:System.Windows.Forms.ComboBox.ObjectCollection"></see> with the specified items.
		/// </summary>
		/// <param name="value">An array of items to assign to the list.</param>
		protected override void SetItemsCore(IList value)
		{
			var itemsChanged = false;
			// When both the new list and the current items are empty, nothing is cleared or added
			// and the client gets no item update.
			bool valueChanged = (value != null) ? (value.Count > 0) : false;
			bool itemsCleared = (_items != null) ? _items.Count > 0 : false;

			if (valueChanged || itemsCleared)
			{
				itemsChanged = true;

				// Items returns the same collection that its own methods lock on. Clear and refill
				// therefore cannot interleave with Render or a search.
				lock (Items)
				{
					// clear out the items that we have and 
					// add in the ones that the user gave us
					this.Items.ClearInternal();

					if (value != null && value.Count > 0)
					{
						this.Items.AddRangeInternal(value);
					}
				}
			}

			if (this.DataManager != null)
			{
				// If the list has a currency manager, sync-up position as
				// the dataset bound to the list may have more data points
				// resulting in a Position Change on the Currency manager.
				// Sync-up the position on the currency-manager and selectedIndex
				// on the list.
				var newPosition = this.DataManager.Position;
				// The selection follows the currency manager's position, which may have moved
				// while rows were added.
				if (newPosition != SelectedIndex)
				{
					this.SelectedIndex = newPosition;
				}
				else
				{
					// the position is the same but the items changed
					// underneath, refresh the selected index on the client.
					if (itemsChanged)
					{
						this.Update("selectedIndex");
					}
				}
			}
			else
			{
				// no data manager, reset the selection.
				SelectedIndex = -1;
			}
		}

		/// <summary>
		/// Sorts the items of the combobox.
		/// </summary>
		protected virtual void Sort()
		{
			// A bound control cannot be sorted. The order always comes from the data source.
			if (this.DataSource != null)
			{
				throw new ArgumentException(SR.GetString("DataSourceLocksItems"));
			}

			// Lists with fewer than two items are left alone, so the client is not told to resend
			// them.
			if ((this._items != null) && (_items.Count > 1))
			{
				this.Items.Sort();
			}
		}

		/// <summary>
		/// Refreshes the item at the specified index.
		/// </summary>
		/// <param name="index">Index position of the item to refresh.</param>
		protected override void RefreshItem(int index)
		{
			Items.SetItem(index, Items[index]);
		}

		/// <summary>
		/// Refreshes all items in the list.
		/// </summary>
		protected override void RefreshItems()
		{

			// Refresh source of items from data source.
			var dataManager = this.DataManager;
			if (dataManager != null)
			{
				var count = dataManager.Count;
				// A negative count leaves the items untouched, but the selected index is still
				// pushed to the client below.
				if (count > -1)
				{
					if (_items != null)
					{
						_items.ClearInternal();
					}

					if (count > 0)
					{
						// Rows are copied in manager order. Sorting is never applied here because
						// Sorted is turned off when a DataSource is set.
						var objects = new object[count];
						for (int i = 0; i < objects.Length; i++)
						{
							objects[i] = dataManager[i];
						}
						Items.AddRangeInternal(objects);
					}

					// Refresh selectedindex property.
					_selectedIndex = -1; // This will bypass index check when we set Selectedindex value.
					SelectedIndex = dataManager.Position;
				}
			}

			// Runs on every refresh, bound or not, so the client re-reads the selection after the
			// items change.
			this.Update("selectedIndex");

		}

		/// <summary>
		/// Do not use. Use BeginUpdate/EndUpdate to render the control in bulk. Intentionally left blank.
		/// </summary>
		public void BeginUpdate()
		{
		}

		/// <summary>
		/// Do not use. Use BeginUpdate/EndUpdate to render the control in bulk. Intentionally left blank.
		/// </summary>
		public void EndUpdate()
		{
		}

		/// <summary>
		/// Searches for the first item that begins with the specified string.
		/// </summary>
		/// <param name="text">The string to search for.</param>
		/// <returns>
		/// The zero-based index of the first item found; returns -1 if no match is found.
		/// </returns>
		/// <exception cref="T:System.ArgumentNullException">
		/// value is null.
		/// </exception>
		public int FindString(string text)
		{
			return this.FindString(text, -1);
		}

		/// <summary>
		/// Searches for the first item that begins with the specified string, starting at the specified index.
		/// </summary>
		/// <param name="text">The string to search for.</param>
		/// <param name="startIndex">The zero-based index of the item before the first item to be searched. Set to -1 to search from the beginning of the control.</param>
		/// <returns>
		/// The zero-based index of the first item found; returns -1 if no match is found.
		/// </returns>
		public int FindString(string text, int startIndex)
		{
			// Null text and an empty list return -1 before startIndex is checked, so an
			// out-of-range startIndex on an empty list does not throw.
			if (text == null)
			{
				return -1;
			}

			if (this._items == null || this._items.Count == 0)
			{
				return -1;
			}

			// startIndex may be -1 to search from the start, or any existing index. Anything else
			// throws.
			if (startIndex < -1 || startIndex >= this._items.Count)
			{
				throw new ArgumentOutOfRangeException("startIndex");
			}

			lock (this.Items)
			{
				return FindStringInternal(text, this.Items, startIndex, false);
			}
		}

		/// <summary>
		/// Finds the first item in the combo box that exactly matches the specified string.
		/// </summary>
		/// <param name="text">String to search for.</param>
		/// <returns>
		/// The zero-based index of the first item found; returns -1 if no match is found.
		/// </returns>
		public int FindStringExact(string text)
		{
			// The public overloads always match ignoring case. Only the internal overload allows a
			// case-sensitive search.
			return this.FindStringExact(text, -1, true);
		}

		/// <summary>
		/// Finds the first item after the given index which matches the specified string.
		/// </summary>
		/// <param name="text">String to search for.</param>
		/// <param name="startIndex">The zero-based index of the item before the first item to be searched.</param>
		/// <returns>
		/// The zero-based index of the first item found; returns -1 if no match is found.
		/// </returns>
		public int FindStringExact(string text, int startIndex)
		{
			return this.FindStringExact(text, startIndex, true);
		}

		internal int FindStringExact(string text, int startIndex, bool ignoreCase)
		{
			if (text == null)
			{
				return -1;
			}

			if (this._items == null || this._items.Count == 0)
			{
				return -1;
			}

			if (startIndex < -1 || startIndex >= this._items.Count)
			{
				throw new ArgumentOutOfRangeException("startIndex");
			}

			lock (this.Items)
			{
				return FindStringInternal(text, this.Items, startIndex, true, ignoreCase);
			}
		}

		/// <summary>
		/// search for a value that matches the input text in priority order.
		/// 1. exact match, 2. case-insensitive match.
		///    the searches are nested because we first want to check for an exact match
		///    before checking for a match ignoring case.
		/// </summary>
		/// <param name="value">matching text</param>
		/// <returns>index of first matching element</returns>
		private int FindStringIgnoreCase(string value)
		{

			// case sensitive search to find an exact value
			var matchedIndex = this.FindStringExact(value, -1, false);

			// case insensistive search to find a possible match
			if (matchedIndex == -1)
				matchedIndex = this.FindStringExact(value, -1, true);


			return matchedIndex;
		}

		/// <summary>
		/// Retrieves the size of a rectangular area into which a control can be fitted.
		/// </summary>
		/// <param name="proposedSize">The custom-sized area for a control.</param>
		/// <returns>
		/// An ordered pair of type System.Drawing.Size representing the width and height of a rectangle.
		/// </returns>
		internal override Size GetPreferredSizeCore(Size proposedSize)
		{
			var requested = this.requestedSize;
			// Width follows the proposed width only when the layout engine treats the width as
			// dynamic and the proposal is bounded.
			if (proposedSize.Width != int.MaxValue && LayoutEngine.IsWidthDynamic(this))
			{
				requested.Width = proposedSize.Width;
			}

			// Every style except Simple uses the preferred height, so a height set by the caller
			// is overridden.
			if (this.DropDownStyle != ComboBoxStyle.Simple)
			{
				requested.Height = base.GetPreferredSizeCore(proposedSize).Height;
			}

			return requested;
		}

		/// <summary>
		/// overrides the base SetBoundsCore to store the bounds
		/// sent by the layout manager.
		/// </summary>
		protected override void SetBoundsCore(int x, int y, int width, int height, BoundsSpecified specified)
		{
			// the requested height is kept only for the Simple style,
			// the other styles use the preferred height.

			if (this.DropDownStyle == ComboBoxStyle.Simple && (specified & BoundsSpecified.Height) != 0)
			{
				// The height is remembered only for Simple, the one style whose height follows the
				// caller's bounds.
				this.requestedSize.Height = height;
			}

			if ((specified & BoundsSpecified.Width) != 0)
			{
				this.requestedSize.Width = width;
			}

			// let the standard routine resize the control client object accordingly.
			base.SetBoundsCore(x, y, width, height, specified);
		}

		/// <summary>
		/// Cuts a selected text from the text Suggestion.
		/// </summary>
		public void Cut()
		{
			// IMPORTANT this is a wisej runtime property that DOES NOT map to a win32 control
			this.Copy();
			this.SelectedText = string.Empty;
		}

		/// <summary>
		/// Copies the selected text on the TextBox to the Clipboard.
		/// </summary>
		public void Copy()
		{
			// IMPORTANT this is a wisej runtime property that DOES NOT map to a win32 control
			Clipboard.SetText(this.SelectedText);
		}

		/// <summary>
		/// Pastes the text from the Clipboard into the text box.
		/// </summary>
		public void Paste()
		{
			// IMPORTANT this is a wisej runtime property that DOES NOT map to a win32 control
			this.SelectedText = Clipboard.GetText();

		}

		/// <summary>
		/// applies all formatting to the string as required
		/// </summary>
		/// <param name="value">the string to process</param>
		/// <returns>a string that is the current format to be displayed.</returns>
		[EditorBrowsable(EditorBrowsableState.Never)]
		protected virtual string PreProcessValue(string value)
		{
			// Null and empty values are returned unchanged, so null can still reach the Text
			// setter and clear the selection.
			if (string.IsNullOrEmpty(value))
			{
				return value;
			}


			// CharacterCasing
			value = TextUtils.ApplyCharacterCasing(value, this.CharacterCasing);

			return value;
		}

		/// <summary>
		/// Returns a <see cref="System.String"/> that represents the current <see cref="System.Object"/>.
		/// </summary>
		/// <returns>
		/// A <see cref="System.String"/> that represents the current <see cref="System.Object"/>.
		/// </returns>
		public override string ToString()
		{
			return base.ToString() + ", Items.Count: " + ((_items == null) ? 0 : _items.Count);
		}

		#endregion

		#region Web Events

		/// <summary>
		/// Processes the <b>open</b> or <b>close</b> events coming from the HTML client.
		/// </summary>
		/// <param name="open">True when the drop down was opened.</param>
		private void ProcessOpenCloseWebEvent(bool open)
		{
			if (this.DroppedDown != open)
			{
				this.SetListControlState(2u, open);

				// the lazy items are sent the first time the list opens.
				if (open && this.LazyLoading && !this.WaitForLazyLoad)
				{
					this.WaitForLazyLoad = true;
					this.Update();
				}

				if (open)
					this.OnDropDown(EventArgs.Empty);
				else
					this.OnDropDownClosed(EventArgs.Empty);
			}

		}

		/// <summary>
		/// Processes the <b>textChanged</b> event coming from the HTML client.
		/// </summary>
		/// <param name="text">The new text.</param>
		private void ProcessTextChangedWebEvent(string text)
		{
			// Ignored when the control cannot be updated, so client text does not overwrite server
			// state.
			if (!CanUpdate)
				return;

			this.Text = text;
		}

		/// <summary>
		/// Processes the <b>indexChanged</b> event coming from the HTML client.
		/// </summary>
		private void ProcessSelectionChangedWebEvent(int index)
		{
			if (!CanUpdate)
				return;

			this.SelectedIndex = index;
		}

		/// <summary>
		/// Processes the <b>selection</b> event coming from the HTML client.
		/// </summary>
		/// <param name="range">The selection range containing start,length.</param>
		/// <remarks>
		/// We don't call Update() because we don't want to send the selection
		/// back to the client as a property(). Internally we update the members directly.
		/// Calling Update() can be very expensive and it's not necessary in this case.
		/// </remarks>
		private void ProcessTextSelectionWebUpdate(dynamic range)
		{
			// IMPORTANT this is a wisej runtime property that DOES NOT map to a win32 control
			int start = (range.start ?? 0);
			int length = (range.length ?? 0);
			_selectionStart = start;
			_selectionLength = length;

			this.AdjustSelectionRange();
		}

		/// <summary>
		/// Process the <b>toolClick event</b> event coming from the HTML client.
		/// </summary>
		/// <param name="e">The event arguments containing the tool.</param>
		private void ProcessToolClickWebEvent(WisejEventArgs e)
		{
			// create the regular click event.
			ComponentTool tool = e.Parameters.Tool;
			// A click that does not resolve to a tool raises no event.
			if (tool != null)
				this.OnToolClick(new ToolClickEventArgs(tool));

		}

		/// <summary>
		/// Returns the key that must be used to lookup the theme appearance.
		/// </summary>
		string IWisejControl.AppearanceKey
		{
			get
			{
				// Falls back to the "combobox" theme key when no AppearanceKey is set.
				return this.AppearanceKey ?? "combobox";
			}
		}

		/// <summary>
		/// Client side has been updated.
		/// </summary>
		/// <param name="state">The updated state.</param>
		/// <remarks>
		/// If you override this method make sure you call base.OnWebUpdate(state)
		/// to let the base control process the unhandled properties.
		/// </remarks>
		protected override void OnWebUpdate(dynamic state)
		{
			// update cached text
			var text = state.value as string;
			if (text != null)
			{
				// While updates are blocked, this returns before the selection and the base
				// processing run, so the whole client update is dropped.
				if (!CanUpdate)
					return;

				this.ProcessTextChangedWebEvent(text);
				if (!string.IsNullOrEmpty(text))
				{
					// apply uppercase if set
					if (this.CharacterCasing != CharacterCasing.Normal)
					{
						var component = (IWisejComponent)this;
						if (component.Configuration != null)
							((dynamic)component.Configuration).value = this.PreProcessValue(text);
					}
				}
			}

			// Selection is applied after the text. The text change resets the selection, which the
			// client's range then overrides.
			if (state.selection != null)
			{
				this.ProcessTextSelectionWebUpdate(state.selection);
			}

			base.OnWebUpdate((object)state);
		}


		/// <summary>
		/// Processes events coming from the client.
		/// </summary>
		/// <param name="e">A <see cref="WisejEventArgs"/> containing the event data.</param>
		protected override void OnWebEvent(WisejEventArgs e)
		{
			switch (e.Type)
			{
				case "open":
					this.ProcessOpenCloseWebEvent(true);
					break;
				case "close":
					this.ProcessOpenCloseWebEvent(false);
					break;
				case "selectionChanged":
					this.ProcessSelectionChangedWebEvent(e.Parameters.Index);
					break;
				case "copy":
					this.Copy();
					break;
				case "toolClick":
					this.ProcessToolClickWebEvent(e);
					break;
				default:
					base.OnWebEvent(e);
					break;
			}
		}


		/// <summary>
		/// Renders the control configuration.
		/// </summary>
		/// <param name="config">The <see cref="DynamicObject"/> configuration.</param>
		/// <remarks>
		/// If you override this method, make sure you call the base.OnRender(config)
		/// to allow the base control to finish the rendering.
		/// </remarks>
		protected override void OnWebRender(dynamic config)
		{
			base.OnWebRender((object)config);

			// client class.
			IWisejControl control = this;
			config.className = this.VirtualScroll ? "wisej.web.VirtualComboBox" : "wisej.web.ComboBox";

			// readOnly
			config.readOnly = this.ReadOnly;

			// placeholder
			config.placeholder = this.Watermark;

			// max length.
			config.maxLength = this.MaxLength;

			// spell check
			config.spellCheck = this.SpellCheck;

			// drop down style
			config.dropDownStyle = this.DropDownStyle;

			// height of the drop down
			config.maxListHeight = this.DropDownHeight;

			// width of the drop down, height of the items, incremental selection and lazy loading.
			config.dropDownWidth = this.DropDownWidth;
			config.itemHeight = this.ItemHeight;
			config.incrementalSelection = this.IncrementalSelection;
			config.lazyLoading = this.LazyLoading;

			if (this.state[StateValidated])
				config.valid = !this.Invalid;

			// character casing.
			config.characterCasing = this.CharacterCasing;

			// send the items and the runtime state only when not in design mode.
			if (!control.DesignMode)
			{
				// render the items.
				this.RenderItems(config);

				// send the droppedDown state.
				config.droppedDown = this.DroppedDown;

				// selected index with or without items because it can be set
				// from the client respsonding to the drop down opening.
				config.selectedIndex = this.SelectedIndex;

				// autocomplete mode
				config.autoCompleteMode = this.AutoCompleteMode;

				// send the text only when there is no selected item.
				if (this.SelectedIndex == -1)
				{
					// Text is sent only when nothing is selected. With a selection, the client
					// shows the selected item's text.
					config.value = this.Text;
				}

				// send cached selection.
				if (_selectionStart > -1 && this.Focused && this.GetListControlState(LISTSTATE_UPDATESELECTION))
				{
					// reset the flag so that the selection doesn't
					// get updated again from the server.
					this.SetListControlState(LISTSTATE_UPDATESELECTION, false);

					config.selection = new { start = this.SelectionStart, length = this.SelectionLength };
				}

				// wire the events that we are interested into.
				config.wiredEvents.Add("open", "close", "selectionChanged(Index)", "copy", "toolClick(Tool)");
			}

			// Tools
			if (_tools != null)
				config.tools = _tools.Render();
		}

		/// <summary>
		/// Renders the Items collection.
		/// </summary>
		/// <remarks>
		/// The default base class behavior is to render the items as string - call ToString() on each item.
		/// </remarks>
		[EditorBrowsable(EditorBrowsableState.Never)]
		protected virtual void RenderItems(dynamic config)
		{
			// lazy items wait, dirty, until the list opens.
			if (this.LazyLoading && !this.WaitForLazyLoad)
				return;

			// send the items or the delta of the items since the last update.
			config.items = this.Items.Render();
		}

		#endregion

		#region Designer Support

		/// <summary>
		/// Gets or sets the optional configuration properties to send to the client be applied on top of the standard configuration.
		/// </summary>
		/// <value></value>
		/// <exception cref="T:System.NotSupportedException">Setting the value to anything different from a Dictionary or DynamicObject, including an anonymous object.</exception>
		object IWisejComponent.Configuration
		{
			get { return _configuration; }
			set
			{
				if (value != null)
				{
					// A clone of the supplied configuration is stored with its items entry
					// removed. The caller's object is left as it was, and items can only reach the
					// client through Items.Render.
					value = ((DynamicObject)(dynamic)value).Clone().Delete("items");
				}

				_configuration = value;
			}
		}

		#endregion

		#region Items

		/// <summary>
		/// Represents a collection of items in a <see cref="T:Wisej.Web.ComboBox"></see> control.
		/// </summary>
		[Editor("System.Windows.Forms.Design.StringCollectionEditor, System.Design, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a", typeof(System.Drawing.Design.UITypeEditor))]
		[ListBindable(false)]
		public class ObjectCollection : System.Collections.IList
		{
			#region Members

			internal SynchronizedList<Element> list;

			private ComboBox owner;
			private int listCount;
			private bool hasDeletedItems;

			#endregion

			#region Constructors

			/// <summary>
			/// Initializes a new instance of the <see cref="Wisej.Web.ComboBox.ObjectCollection"/> class.
			/// </summary>
			/// <param name="owner">The owner.</param>
			internal ObjectCollection(ComboBox owner)
			{
				this.owner = owner;
				this.list = new SynchronizedList<Element>(-1, null, this);
			}

			#endregion

			#region Public Properties

			/// <summary>
			/// Gets or sets a value indicating whether this instance is dirty.
			/// </summary>
			/// <value>
			/// <c>true</c> if this instance is dirty; otherwise, <c>false</c>.
			/// </value>
			internal bool IsDirty { get; set; }


			/// <summary>
			/// Gets or sets a value indicating whether this instance is new.
			/// </summary>
			/// <value>
			/// <c>true</c> if this instance is new; otherwise, <c>false</c>.
			/// </value>
			internal bool IsNew { get; set; }

			/// <summary>
			/// Gets the number of items in a <see cref="T:Wisej.Web.ComboBox.ObjectCollection"></see>.
			/// </summary>
			/// <value>
			/// The number of items in the collection.
			/// </value>
			public int Count
			{
				// This is the live count, not list.Count. The physical list can be longer while
				// deleted entries wait for the next render.
				get { return this.listCount; }
			}

			/// <summary>
			/// Returns true if the collection is read-only.
			/// </summary>
			/// <value>
			/// <b>true</b> if the collection is read-only; otherwise, <b>false</b>.
			/// </value>
			public bool IsReadOnly
			{
				get { return false; }
			}

			/// <summary>
			/// Gets or sets the object at the specified index.
			/// </summary>
			/// <value/>
			/// <exception cref="T:System.ArgumentOutOfRangeException">index is outside the range of valid indexes.</exception>
			/// <exception cref="T:System.ArgumentNullException">value is null.</exception>
			[Browsable(false)]
			[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
			public object this[int index]
			{
				get { return this.GetItem(index).Value; }
				set
				{
					this.CheckNoDataSource();
					this.SetItem(index, value);
				}
			}

			#endregion

			#region Public Methods

			/// <summary>
			/// Adds the specified item to the <see cref="T:Wisej.Web.ComboBox.ObjectCollection"></see> .
			/// </summary>
			/// <param name="item">The object to add to the <see cref="T:Wisej.Web.ComboBox.ObjectCollection"></see> ; this object cannot be null. The object's <see cref="M:System.Object.ToString"></see> method is called to obtain its string representation.</param>
			/// <returns>
			/// The zero-based index of the item within the collection.
			/// </returns>
			/// <exception cref="T:System.ArgumentNullException">item is null.</exception>
			public int Add(object item)
			{
				// Adding directly is rejected while a DataSource is set. Items then come only from
				// the bound list through the internal methods.
				this.CheckNoDataSource();

				// add the item.
				this.IsDirty = true;

				this.owner.Update();

				return AddInternal(item);
			}

			/// <summary>
			/// Removes all items from the collection.
			/// </summary>
			public virtual void Clear()
			{
				// Check to ensure the combo box is not data bound.
				this.CheckNoDataSource();

				// clear the items.
				this.ClearInternal();

				// set the index to -1 and clear the text.
				this.owner.SelectedIndex = -1;
			}

			internal void ClearInternal()
			{
				// Clearing an empty collection does nothing: no flags are set and the client is
				// not updated.
				if (this.Count > 0)
				{
					list.Clear();
					// The physical list is emptied outright, so tombstones are dropped too and no
					// deleted indices are sent.
					list.TrimExcess();

					listCount = 0;
					hasDeletedItems = false;

					// IsNew makes the next Render send a clear followed by any items added
					// afterwards.
					this.IsNew = true;
					this.IsDirty = true;

					this.owner.Update();
				}
			}

			/// <summary>
			/// Adds an array of items to the cache of items for the combo box.
			/// </summary>
			/// <param name="items">The object array to add to the collection.</param>
			/// <exception cref="T:System.ArgumentNullException">items is null.</exception>
			public void AddRange(object[] items)
			{
				//Check if items in the list are null
				if (items == null)
				{
					// Null is rejected here before the DataSource check, so a null argument fails
					// the same way on a bound control.
					throw new ArgumentNullException("items");
				}

				this.CheckNoDataSource();
				this.AddRangeInternal(items);
			}

			/// <summary>
			/// Determines whether the <see cref="T:Wisej.Web.ComboBox.ObjectCollection"></see> contains a specific value.
			/// </summary>
			/// <param name="value">The object to locate in <see cref="T:Wisej.Web.ComboBox.ObjectCollection"></see>.</param>
			/// <returns>
			/// true if the <see cref="T:Wisej.Web.ComboBox.ObjectCollection"></see> contains the specified value; otherwise, false.
			/// </returns>
			public bool Contains(object value)
			{
				return this.IndexOf(value) != -1;
			}

			/// <summary>
			/// Copies the <see cref="T:Wisej.Web.ComboBox.ObjectCollection"></see> to a destination array.
			/// </summary>
			/// <param name="destination">The destination array.</param>
			/// <param name="index">The index in the destination array.</param>
			public void CopyTo(object[] destination, int index)
			{
				// Copies only live items, in their visible order.
				if (hasDeletedItems)
				{
					this.list.Where(o => !o.Deleted).Select(o => o.Value).ToList().CopyTo(destination, index);
				}
				else
				{
					this.list.Select(o => o.Value).ToList().CopyTo(destination, index);
				}
			}

			/// <summary>
			/// Returns an enumerator that can be used to iterate the collection.
			/// </summary>
			/// <returns>
			/// An <see cref="T:System.Collections.IEnumerator"></see> object.
			/// </returns>
			public IEnumerator GetEnumerator()
			{
				IEnumerator enumerator = null;

				// A new enumerator is built over live items only. Entries deleted while
				// enumerating are still returned, because Where evaluates lazily against the list.
				if (hasDeletedItems)
				{
					enumerator = this.list.Where(o => !o.Deleted).Select(o => o.Value).GetEnumerator();
				}
				else
				{
					enumerator = this.list.Select(o => o.Value).GetEnumerator();
				}

				return enumerator;
			}

			/// <summary>
			/// Returns the index of the formatted value inside the <see cref="T:Wisej.Web.ComboBox.ObjectCollection"></see> .
			/// </summary>
			/// <param name="value">The value whose index is to be found.</param>
			/// <returns>
			/// The zero-based index of the value inside the <see cref="T:Wisej.Web.ComboBox.ObjectCollection"></see>.
			/// </returns>
			public int IndexOf(object value)
			{
				// doesn't check to see that Equals returns more than one match
				int retValue = -1;
				// Only live entries are counted, so the returned index is visible. The first entry
				// equal by object.Equals wins, and later duplicates are never reported.
				int undeletedItemCount = -1;

				lock (this)
				{
					// Uses the same lock as Render and the ComboBox's lock(Items), because Items
					// returns this same instance.
					foreach (var item in list)
					{
						retValue++;

						if (!item.Deleted)
						{
							undeletedItemCount++;
							if (object.Equals(item.Value, value))
							{
								return undeletedItemCount;
							}
						}
					}

					return -1;
				}
			}

			internal int IndexOf(Element element)
			{
				// doesn't check to see that Equals returns more than one match
				int retValue = -1;
				int undeletedItemCount = -1;
				lock (this)
				{
					foreach (var item in list)
					{
						retValue++;
						if (!item.Deleted)
						{
							undeletedItemCount++;
							// Compares by reference against the wrapper element, not by the item's
							// Equals.
							if (element == item)
							{
								return undeletedItemCount;
							}
						}
					}

					return -1;
				}
			}

			/// <summary>
			/// Inserts an item into the collection at the specified index.
			/// </summary>
			/// <param name="index">The zero-based index where item should be inserted.</param>
			/// <param name="item">The object to insert. The object cannot be null.</param>
			/// <exception cref="T:System.ArgumentNullException">item is null.</exception>
			/// <exception cref="T:System.ArgumentOutOfRangeException">index is less than zero, or index is greater than the size of the collection.</exception>
			public void Insert(int index, object item)
			{
				this.CheckNoDataSource();

				// Actually insert the item now
				InsertInternal(index, item);
				this.IsDirty = true;
				owner.Update();
			}

			/// <summary>
			/// Removes the item at the specified index of the <see cref="T:Wisej.Web.ComboBox.ObjectCollection"></see>.
			/// </summary>
			/// <param name="index">The zero-based index of the item to remove.</param>
			/// <exception cref="T:System.ArgumentOutOfRangeException">index is less than zero, or index is greater than RemoveAt.</exception>
			public void RemoveAt(int index)
			{
				this.CheckNoDataSource();

				// Converted to a physical index before tombstoning, because RemoveAtInternal works
				// on the physical list.
				index = GetRealIndex(index);

				bool adjustSelection = RemoveAtInternal(index);

				this.IsDirty = true;
				owner.Update();

				// We need to adjust the selected index _after_ updating the list
				if (adjustSelection)
					owner.SelectedIndex -= 1;
			}

			/// <summary>
			/// Removes a specified item from the <see cref="T:Wisej.Web.ComboBox.ObjectCollection"></see>.
			/// </summary>
			/// <param name="value">The object to remove from the <see cref="T:Wisej.Web.ComboBox.ObjectCollection"></see></param>
			/// <exception cref="T:System.ArgumentNullException">item is null.</exception>
			public void Remove(object value)
			{
				this.CheckNoDataSource();

				int index = -1;
				// IndexOf returns a visible index, which RemoveAt converts again. A value not
				// found is silently ignored.
				index = this.IndexOf(value);

				if (index > -1)
				{
					this.RemoveAt(index);
				}

			}
			#endregion


			#region Ilist Imlementation

			/// <summary>
			/// Returns true if the collection size is fixed.
			/// </summary>
			/// <value>
			/// <b>true</b> if the collection size is fixed; otherwise, <b>false</b>.
			/// </value>
			bool IList.IsFixedSize
			{
				get { return false; }
			}

			/// <summary>
			/// Deletion is only a tombstone. The element stays in the list with the Deleted flag so
			/// Render can tell the client which physical index went away. listCount alone tracks
			/// the number of live items.
			/// </summary>
			private bool RemoveAtInternal(int index)
			{
				// The index here is physical and is checked against list.Count, which includes
				// tombstones.
				if (index < 0 || index >= this.list.Count)
				{
					throw new ArgumentOutOfRangeException("index", SR.GetString("InvalidArgument", "index", index));
				}

				bool ret = false;

				// The selection moves back one when an earlier item, or the selected last item, is removed.
				int selectedIndex = this.owner.SelectedIndex;
				int virtualIndex = GetVirtualIndex(index);
				if (virtualIndex < selectedIndex || (virtualIndex == selectedIndex && selectedIndex == this.listCount - 1))
					ret = true;

				//not worryingabout updating the list to save on performance
				this.listCount--;
				// Once set, this flag makes GetRealIndex, GetVirtualIndex, CopyTo and
				// GetEnumerator skip deleted entries. It is cleared only by RemoveDeletedItems or
				// ClearInternal.
				this.hasDeletedItems = true;

				// Delete the item
				list[index].Deleted = true;

				return ret;
			}

			private void CheckNoDataSource()
			{
				if (this.owner.DataSource != null)
				{
					throw new ArgumentException(SR.GetString("DataSourceLocksItems"));
				}
			}

			internal Element GetItem(int index)
			{
				int realIndex = this.GetRealIndex(index);
				if (realIndex < 0 || realIndex >= this.list.Count)
				{
					throw new ArgumentOutOfRangeException("index", SR.GetString("InvalidArgument", "index", index));
				}
				return list[realIndex];
			}

			/// <summary>
			/// Replaces an item in place and marks it Modified. Render then sends it in the
			/// modified list with its current physical index.
			/// </summary>
			internal void SetItem(int index, object value)
			{
				if (value == null)
				{
					throw new ArgumentNullException("value");
				}

				// The caller passes a visible index. It is mapped to the physical slot before the
				// range check.
				index = GetRealIndex(index);

				if (index < 0 || index >= this.list.Count)
				{
					throw new ArgumentOutOfRangeException("index", SR.GetString("InvalidArgument", "index", index));
				}

				var oldItem = list[index];
				// Captured before the replacement. When the selected item is replaced, selection
				// events are raised even though the index stays the same.
				var uiChanged = (index == owner.SelectedIndex);

				if (oldItem == value)
				{
					oldItem.Modified = true;
				}
				else
				{
					// SetItemCore is called when we want to replace one particular item with another. 
					// Used by the DataManager, so we cannot raise an exception when the 
					// the ComboBox has a data source. 
					list[index] = CreateItemElement(value, oldItem.State | ElementState.Modified);
				}

				this.IsDirty = true;
				this.owner.Update();

				// Only SelectedItemChanged and SelectedIndexChanged are raised here.
				// SelectionChangeCommitted is not, unlike a selection made through
				// SetSelectedIndexAndText.
				if (uiChanged)
				{
					owner.OnSelectedItemChanged(System.EventArgs.Empty);
					owner.OnSelectedIndexChanged(System.EventArgs.Empty);
				}
			}

			/// <summary>
			/// Replaces the items with the specified list.
			/// </summary>
			internal void FillItems(IList items)
			{
				this.ClearInternal();
				this.AddRangeInternal(items);
			}

			internal void AddRangeInternal(IList items)
			{
				// cannot be null
				if (items == null)
				{
					throw new ArgumentNullException("items");
				}

				lock (this)
				{
					foreach (object item in items)
					{
						AddInternal(item);
					}

				}

				this.IsDirty = true;
				this.owner.Update();
			}

			/// <summary>
			/// Tombstones are removed before sorting. Otherwise deleted entries would be ordered
			/// among live ones and the physical layout would no longer match what the client held.
			/// </summary>
			internal void Sort()
			{
				this.RemoveDeletedItems();


				this.list.Sort(this.Comparer);

				// Sorting moves every item, so the whole list is resent with a clear instead of as
				// a delta.
				this.IsNew = true;
				this.IsDirty = true;
				this.owner.Update();
			}

			private int AddInternal(object value)
			{
				if (value == null)
				{
					throw new ArgumentNullException("value");
				}

				// Sorting is decided per add from the owner's current Sorted value. Items added
				// while Sorted is off keep their order until Sort runs.
				bool sorted = this.owner.Sorted;

				var element = CreateItemElement(value, ElementState.New);

				int index = -1;

				if (sorted)
				{
					// BinarySearch returns the bitwise complement of the insertion point when no
					// equal element exists. ~ turns it back into the position that keeps the list
					// ordered. Equal texts land next to an existing match.
					index = this.list.BinarySearch(element, this.Comparer);
					if (index < 0)
					{
						index = ~index;
					}
					// listCount is raised before the insert. This keeps it equal to the live count
					// once the element is in.
					listCount++;
					list.Insert(index, element);

					// The physical insertion point is turned into a visible index, so the returned
					// index counts only live items.
					index = GetVirtualIndex(index);
				}
				else
				{
					listCount++;
					list.Add(element);

					// An unsorted add always goes to the physical end, so the last visible index
					// is listCount - 1.
					index = listCount - 1;
				}

				return index;
			}

			private void InsertInternal(int index, object value)
			{
				// make sure we have an object to put in the collection.
				if (value == null)
				{
					throw new ArgumentNullException("item");
				}

				// An index equal to the physical count is allowed and appends at the end.
				index = GetRealIndex(index);

				// make sure the collection doesn't get confused.
				if (index < 0 || index > this.list.Count)
				{
					throw new ArgumentOutOfRangeException("index", SR.GetString("InvalidArgument", "index", index));
				}

				// When Sorted is on, the requested index is ignored and the item goes to its
				// sorted position through Add.
				if (this.owner.Sorted)
				{
					this.Add(value);
				}
				else
				{
					//Create an ListItem from the object given
					var element = CreateItemElement(value, ElementState.New);
					//Insert into the array list.
					listCount++;
					list.Insert(index, element);
				}
			}

			#endregion

			#region Private Methods

			/// <summary>
			/// A new comparer is created on each access, so it picks up the application culture at
			/// that moment.
			/// </summary>
			private IComparer<ComboBox.ObjectCollection.Element> Comparer
			{
				get
				{
					return new ItemComparer(owner);
				}
			}

			/// <summary>
			/// Creates the wrapper element for an item.
			/// </summary>
			/// <param name="value">The item.</param>
			/// <param name="state">The initial state of the element.</param>
			/// <returns>The new element.</returns>
			internal virtual Element CreateItemElement(object value, ElementState state)
			{
				return new Element { Value = value, State = state };
			}

			#endregion

			#region Remote methods

			/// <summary>
			/// Handles the manipulation of the individual ComboBox item objects. Wrapper around each item.
			/// </summary>
			internal class Element
			{
				/// <summary>
				/// Wraps each item with its pending change state for delta rendering.
				/// </summary>
				public object Value;
				public ElementState State;

				public bool New
				{
					get { return this.State.HasFlag(ElementState.New); }
				}

				public bool Modified
				{
					get { return this.State.HasFlag(ElementState.Modified); }
					set
					{
						if (value)
							this.State |= ElementState.Modified;
						else
							this.State &= ~ElementState.Modified;

					}
				}

				public bool Deleted
				{
					get { return this.State.HasFlag(ElementState.Deleted); }
					set
					{
						if (value)
							this.State |= ElementState.Deleted;
						else
							this.State &= ~ElementState.Deleted;

					}
				}

			}

			/// <summary>
			/// Specifies the current state of a list element.
			/// </summary>
			[Flags]
			internal enum ElementState
			{
				/// <summary>
				/// No new or modified elements.
				/// </summary>
				None = 0,
				/// <summary>
				/// New element.
				/// </summary>
				New = 1,
				/// <summary>
				/// Deleted element.
				/// </summary>
				Deleted = 4,
				/// <summary>
				/// Modified element.
				/// </summary>
				Modified = 8
			}

			/// <summary>
			/// Compares two items in a ComboBox
			/// </summary>
			private sealed class ItemComparer : IComparer<Element>
			{
				private ComboBox comboBox;
				private CompareInfo compareInfo;

				public ItemComparer(ComboBox comboBox)
				{
					this.comboBox = comboBox;
					// Uses the application's current culture, not the thread culture, for ordering
					// item texts.
					this.compareInfo = ApplicationBase.CurrentCulture.CompareInfo;
				}

				public int Compare(Element x, Element y)
				{
					// Null elements sort before any non-null element, and two nulls compare equal.
					if (x == null)
					{
						if (y == null)
						{
							// Both null, then they are equal: 
							return 0;
						}
						// Else, x < y:
						return -1;
					}

					if (y == null)
					{
						// y == null, so x > y:
						return 1;
					}

					// culture sensitive string sort of the item texts.
					var o1 = comboBox.GetItemText(x.Value);
					var o2 = comboBox.GetItemText(y.Value);

					// With CompareOptions.StringSort, hyphen and apostrophe sort before
					// alphanumeric characters instead of being given minimal weight.
					return this.compareInfo.Compare(o1, o2, CompareOptions.StringSort);
				}
			}

			/// <summary>
			/// Implementation of <see cref="ICollection.IsSynchronized" />
			/// </summary>
			bool ICollection.IsSynchronized
			{
				get { return false; }
			}

			/// <summary>
			/// Implementation of <see cref="ICollection.SyncRoot" />
			/// </summary>
			object ICollection.SyncRoot
			{
				get { return this; }
			}

			/// <summary>
			/// Implementation of <see cref="ICollection.CopyTo" />
			/// </summary>
			void ICollection.CopyTo(Array array, int index)
			{
				// Goes through a temporary array so the typed CopyTo can skip tombstones. An empty
				// collection writes nothing.
				if (this.Count > 0)
				{
					object[] arr = new object[this.Count];
					this.CopyTo(arr, 0);
					Array.Copy(arr, 0, array, index, arr.Length);
				}
			}


			/// <summary>
			/// Renders only the delta since the last render call.
			/// </summary>
			/// <returns>Returns a <seealso cref="DynamicObject"/> containing the new items to send to the client.</returns>
			internal dynamic Render()
			{
				// Builds the change batch for the client. Indices sent here are positions in the
				// physical list, which still holds deleted entries. Compaction happens only at the
				// end of this method, so every index in one batch refers to the same layout.
				lock (this)
				{
					// When either the collection or the owning control is new, the client has
					// nothing to patch. Every live item is sent again, after a clear instruction.
					var isNew = this.IsNew || ((IWisejComponent)owner).IsNew;

					// Returns null when nothing changed since the last render, so RenderItems
					// sends no items entry at all.
					if (!isNew && !this.IsDirty)
						return null;

					// open a new batch.
					dynamic items = new DynamicObject(4);

					if (isNew)
					{
						// clear.
						items.clear = true;
					}

					// process each row.
					var deleted = new List<int>();
					var added = new List<object>();
					var modified = new List<object>();
					for (var i = 0; i < this.list.Count; i++)
					{
						var item = this.list[i];
						if (item.Deleted)
						{
							// An item that was added and then deleted before any render never
							// reached the client. It is left out of the deleted list.
							if (!item.New)
								deleted.Add(i);
						}
						else if (isNew || item.Modified || item.New)
						{
							// render the individual item, give a chance to the subclasses
							// to inject extra values in the base class representation.
							dynamic render = owner.RenderItem(item.Value);
							// This is the physical index. Example: with [A, B(deleted), C], C is
							// sent with index 2, and B's deletion is sent as 2's neighbour 1 in
							// the same batch.
							render.index = i;

							// An item that is both new and modified is reported as added, because
							// the client never held an older copy of it.
							if (item.Modified && !item.New)
								modified.Add(render);
							else
								added.Add(render);

							// it has been rendered, reset the flags.
							item.State = ~(ElementState.New | ElementState.Deleted | ElementState.Modified);
						}
					}

					if (deleted.Count > 0)
						items.deleted = deleted;

					if (modified.Count > 0)
						items.modified = modified;

					if (added.Count > 0)
						items.added = added;

					// clean up and reset flags.
					this.RemoveDeletedItems();
					this.list.TrimExcess();

					// Both flags are cleared together, so the next call returns null until
					// something changes again.
					this.IsNew = false;
					this.IsDirty = false;

					// return the items to send to the client.
					return items;
				}
			}


			/// <summary>
			/// gets the real index in the inner list, without counting listBox items which are already removed.
			/// </summary>
			/// <param name="index">index which can include already removed items</param>
			/// <returns>real index to the items list. All items that have been removed are counted as valid.</returns>
			private int GetRealIndex(int index)
			{
				// Maps a visible index to a physical one by stepping over tombstones. Example:
				// with [A, B(deleted), C], visible 1 becomes 2 (C), because the loop meets one
				// deleted entry at or before the growing index.
				lock (this)
				{
					// if there are no deletes or index is less than zero, return passed in index
					if (!hasDeletedItems || index < 0)
					{
						return index;
					}

					// init variables
					var realIndex = index;
					var count = this.list.Count;

					// make sure there are items and index is less than count
					if (count == 0 || realIndex >= count)
					{
						return index;
					}

					// count the number of deleted items starting from the beginning to index.
					for (var i = 0; i <= realIndex && i < count; i++)
					{
						if (this.list[i].Deleted)
						{
							realIndex++;
						}
					}

					// return real index
					return realIndex;
				}
			}

			/// <summary>
			/// 	gets the real index in the inner collection of items, removing listBox already removed items.
			/// </summary>
			/// <param name="index">index to list, which includes already removed items</param>
			/// <returns>the virtual index which does not include list items already removed</returns>
			private int GetVirtualIndex(int index)
			{
				// This is the inverse of GetRealIndex. Example: with [A, B(deleted), C], physical
				// 2 becomes visible 1.
				lock (this)
				{
					//if there are no deletes or index is less than zero, return passed in index
					if (!hasDeletedItems || index < 0)
					{
						return index;
					}

					// init variables
					var realIndex = index;
					var count = this.list.Count;

					// make sure there are items and index is less than count
					if (count == 0 || realIndex >= count)
					{
						return index;
					}

					// count the number of deleted items starting from the beginning to index.
					for (var i = 0; i <= realIndex; i++)
					{
						if (this.list[i].Deleted)
						{
							realIndex--;
						}
					}

					// return real index
					return realIndex;
				}
			}

			/// <summary>
			/// Remove items with the Deleted flag true.
			/// </summary>
			private void RemoveDeletedItems()
			{
				// Compaction happens here and after Render. listCount is resynced to the physical
				// count because no tombstones remain.
				if (hasDeletedItems)
				{
					// not worrying abount updating the list to save on performance
					this.list.RemoveAll(o => o.Deleted);
					this.listCount = this.list.Count;
					this.hasDeletedItems = false;
				}
			}

			#endregion

		}

		#endregion

	}
}
