using System;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using Wisej.Base;
using Wisej.Design;
using Wisej.Core;

namespace Wisej.Web
{
	/// <summary>
	/// Represent a ListBox with a checkbox next to each item. Users can check or uncheck items.
	/// </summary>
	/// <include file='doc\CheckedListBox.uex' path='docs/doc[@for="CheckedListBox"]/*' />
	[ApiCategory("Lists & Grids")]
	[ToolboxItem(true)]
	[ToolboxBitmap(typeof(System.Windows.Forms.Control), "CheckedListBox.bmp")]
	[LookupBindingProperties]
	[SRDescription("DescriptionCheckedListBox")]
	public class CheckedListBox : ListBox
	{
		/// <summary>
		/// This converter is shared by all instances and is used as the fallback when a property's
		/// own converter cannot handle CheckState.
		/// </summary>
		private static TypeConverter CheckStateConverter = TypeDescriptor.GetConverter(typeof(CheckState));

		private BindingMemberInfo _checkstateMember;

		/// <summary>
		/// Initializes a new instance of the <see cref="CheckedListBox"/> class.
		/// </summary>
		/// <include file='doc\CheckedListBox.uex' path='docs/doc[@for="CheckedListBox.CheckedListBox"]/*' />
		public CheckedListBox()
		{
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="CheckedListBox"/> class.
		/// </summary>
		/// <param name="onItemCheck">The event handler called when an item is checked.</param>
		public CheckedListBox(Action<object, ItemCheckEventArgs> onItemCheck)
			: this()
		{
			// A null handler is ignored.
			if (onItemCheck != null)
				this.ItemCheck += onItemCheck.Invoke;
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="CheckedListBox"/> class.
		/// </summary>
		/// <param name="dataSource">An <see cref="Object"/> representing the list of data items for this control.</param>
		/// <param name="displayMember">A <see cref="String"/> containing the name of the property, or field, 
		/// of the data item to display. If this member is not set, the resulting value displayed for each item is determined by 
		/// calling the item's ToString method. If the item has no ToString method, the result displayed is the item's fully qualified type name.</param>
		/// <param name="valueMember">A <see cref="String"/> containing the name of the property, or field, of the data item to use as the actual value for each item in the list when using data binding. 
		/// For example, suppose an item to be displayed is an object with properties named "ProductName" and "ID".
		/// You could display the product's name by setting DisplayMember to "ProductName", and use the product's ID to set the ValueMember property.
		/// If ValueMember is not specified, the SelectedValue property value is the same as the SelectedItem property value (the item itself).</param>
		/// <param name="iconMember">A <see cref="String"/> containing the name of the property, or field, 
		/// of the data item to use as the item icon.</param>
		/// <param name="checkStateMember">A <see cref="String"/> containing the name of the property, or field, 
		/// of the data item to use as the item check state.</param>
		/// <param name="onItemCheck">The event handler called when an item is checked.</param>
		public CheckedListBox(object dataSource, string displayMember = null, string valueMember = null, string iconMember = null, string checkStateMember = null, Action<object, ItemCheckEventArgs> onItemCheck = null)
			: this()
		{
			// CheckStateMember is assigned before DataSource, so the member is already known when
			// setting DataSource loads the items and reads their check states.
			CheckStateMember = checkStateMember;

			this.DisplayMember = displayMember;
			this.ValueMember = valueMember;
			this.IconMember = iconMember;
			this.DataSource = dataSource;

			if (onItemCheck != null)
				this.ItemCheck += onItemCheck.Invoke;
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="CheckedListBox"/> class with location and size set to default values.
		/// </summary>
		/// <param name="location">The location of the <see cref="Control"/></param>
		/// <param name="size">The size of the <see cref="Control"/></param>
		/// <param name="onItemCheck">The event handler called when an item is checked.</param>
		public CheckedListBox(Point location, Size size, Action<object, ItemCheckEventArgs> onItemCheck = null)
			: this(onItemCheck)
		{
			this.Location = location;
			this.Size = size;
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="CheckedListBox"/> class with location and size set to default values.
		/// </summary>
		/// <param name="location">The location of the <see cref="Control"/></param>
		/// <param name="size">The size of the <see cref="Control"/></param>
		/// <param name="dataSource">An <see cref="Object"/> representing the list of data items for this control.</param>
		/// <param name="displayMember">A <see cref="String"/> containing the name of the property, or field, 
		/// of the data item to display. If this member is not set, the resulting value displayed for each item is determined by 
		/// calling the item's ToString method. If the item has no ToString method, the result displayed is the item's fully qualified type name.</param>
		/// <param name="valueMember">A <see cref="String"/> containing the name of the property, or field, of the data item to use as the actual value for each item in the list when using data binding. 
		/// For example, suppose an item to be displayed is an object with properties named "ProductName" and "ID".
		/// You could display the product's name by setting DisplayMember to "ProductName", and use the product's ID to set the ValueMember property.
		/// If ValueMember is not specified, the SelectedValue property value is the same as the SelectedItem property value (the item itself).</param>
		/// <param name="iconMember">A <see cref="String"/> containing the name of the property, or field, 
		/// of the data item to use as the item icon.</param>
		/// <param name="checkStateMember">A <see cref="String"/> containing the name of the property, or field, 
		/// of the data item to use as the item check state.</param>
		/// <param name="onItemCheck">The event handler called when an item is checked.</param>
		public CheckedListBox(Point location, Size size, object dataSource, string displayMember = null, string valueMember = null, string iconMember = null, string checkStateMember = null, Action<object, ItemCheckEventArgs> onItemCheck = null)
			: this(dataSource, displayMember, valueMember, iconMember, checkStateMember, onItemCheck)
		{
			this.Location = location;
			this.Size = size;
		}

		/// <summary>
		/// Gets or sets the property, or field, of the underlying data item to use as the item checkbox state property.
		/// </summary>
		/// <include file='doc\CheckedListBox.uex' path='docs/doc[@for="CheckedListBox.CheckStateMember"]/*' />
		[DefaultValue("")]
		[SRCategory("CatData")]
		[SRDescription("ListControlCheckStateMemberDescr")]
		[TypeConverter("System.Windows.Forms.Design.DataMemberFieldConverter, System.Design, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")]
		[Editor("System.Windows.Forms.Design.DataMemberFieldEditor, System.Design, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a", "System.Drawing.Design.UITypeEditor, System.Drawing, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")]
		public virtual string CheckStateMember
		{
			get
			{
				return _checkstateMember.BindingMember;
			}
			set
			{
				// Null is normalized to an empty string, so the getter and the Length checks
				// elsewhere never see null.
				if (value == null)
					value = "";

				// Assign only if value has changed
				BindingMemberInfo newCheckstateMember = new BindingMemberInfo(value);
				// Comparing BindingMemberInfo values means assigning the same member again raises
				// no CheckStateMemberChanged.
				if (!newCheckstateMember.Equals(_checkstateMember))
				{
					_checkstateMember = newCheckstateMember;

					// The member name is checked against the data manager only when one exists and
					// the name is non-empty. An empty name clears the binding without validation.
					if (DataManager != null && ((value != null) && (value.Length != 0)))
					{
						if (!this.BindingMemberInfoInDataManager(newCheckstateMember))
							throw new ArgumentException(SR.GetString("ListControlWrongCheckStateMember"), nameof(value));
					}

					OnCheckStateMemberChanged(EventArgs.Empty);
				}
			}
		}

		private CheckedIndexCollection _checkedIndices;

		/// <summary>
		/// Gets an object representing the collection of the item indexes that are checked.
		/// </summary>
		/// <include file='doc\CheckedListBox.uex' path='docs/doc[@for="CheckedListBox.CheckedIndices"]/*' />
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public CheckedIndexCollection CheckedIndices
		{
			get
			{
				if (_checkedIndices == null)
					_checkedIndices = new CheckedIndexCollection(this);
				return _checkedIndices;
			}
		}

		private CheckedObjectCollection _checkedItems;

		/// <summary>
		/// Gets an object representing the collection of the currently checked items in the <see cref="CheckedListBox"/>.
		/// </summary>
		/// <include file='doc\CheckedListBox.uex' path='docs/doc[@for="CheckedListBox.CheckedItems"]/*' />
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public CheckedObjectCollection CheckedItems
		{
			get
			{
				if (_checkedItems == null)
					_checkedItems = new CheckedObjectCollection(this);
				return _checkedItems;
			}
		}

		/// <summary>
		/// Gets the collection of items contained in the <see cref="CheckedListBox"/>. (Overrides <see cref="ListBox.Items"/>.
		/// </summary>
		/// <include file='doc\CheckedListBox.uex' path='docs/doc[@for="CheckedListBox.Items"]/*' />
		[Localizable(true)]
		[MergableProperty(false)]
		[SRCategory("CatData")]
		[SRDescription("ListBoxItemsDescr")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		[Editor("System.Windows.Forms.Design.StringCollectionEditor, System.Design, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a", "System.Drawing.Design.UITypeEditor, System.Drawing, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")]
		public new ObjectCollection Items
		{
			get
			{
				return (ObjectCollection)base.Items;
			}
		}

		/// <summary>
		/// Gets or sets a value indicating whether the 
		/// <see cref="CheckedListBox"/> allows items to be checked in response to clicks for the item including its checkbox or outside of the text area.
		/// </summary>
		/// <include file='doc\CheckedListBox.uex' path='docs/doc[@for="CheckedListBox.CheckOnClick"]/*' />
		[DefaultValue(false)]
		[SRCategory("CatBehavior")]
		[SRDescription("CheckedListBoxCheckOnClickDescr")]
		public bool CheckOnClick
		{
			get
			{
				// CheckOnClick is stored as a flag in the shared listState bits, not in a field of
				// its own.
				return this.listState[128u];
			}
			set
			{
				if (CheckOnClick != value)
				{
					this.listState[128u] = value;
					// Only an actual change triggers an update to the browser.
					this.Update();
				}
			}
		}

		/// <summary>
		/// Gets or sets the current text displayed by the control. (Overrides <see cref="Control.Text"/>.
		/// </summary>
		/// <include file='doc\CheckedListBox.uex' path='docs/doc[@for="CheckedListBox.Text"]/*' />
		[Browsable(false)]
		[EditorBrowsable(EditorBrowsableState.Never)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public override string Text
		{
			get
			{
				var items = this.CheckedItems;
				// With nothing checked, the getter falls back to the stored text instead of
				// returning an empty string.
				if (items.Count == 0)
					return this.TextInternal;

				System.Text.StringBuilder newText = new System.Text.StringBuilder();

				// iterate over the items...
				foreach (var item in items)
				{
					// With formatting off, the raw member value is used and a null value becomes
					// an empty string. With formatting on, GetItemText applies the list's
					// formatting.
					string itemText = (!this.FormattingEnabled)
						? this.FilterItemOnProperty(item)?.ToString() ?? string.Empty
						: this.GetItemText(item);

					// Item texts are joined with ", ". For example, checked items Red and Blue
					// read back as "Red, Blue".
					if (newText.Length > 0)
						newText.Append(", ");
					newText.Append(itemText);
				}
				return newText.ToString();
			}
			set
			{
				var oldValue = this.TextInternal;
				if (string.IsNullOrEmpty(value))
				{
					this.ClearChecked();
					this.TextInternal = string.Empty;
				}
				else
				{
					// Setting Text replaces the current check set; it never adds to it.
					this.ClearChecked();

					var items = this.Items;
					// The text is split on commas and each part is trimmed. At most Items.Count
					// parts are considered.
					var selectedItems = value.Split(',');

					// try to match the text with an item in the collection and select it.
					System.Text.StringBuilder newText = new System.Text.StringBuilder();
					for (int i = 0; i < selectedItems.Length && i < items.Count; i++)
					{
						string text = selectedItems[i].Trim();
						if (!string.IsNullOrEmpty(text))
						{
							// Matching ignores case. When HTML is allowed and there is no plain
							// match, a second search that also ignores HTML markup is tried.
							int index = this.FindStringIgnoreCase(text);
							if (index == -1 && this.AllowHtml)
								index = this.FindStringIgnoreCaseAndHtml(text);

							if (index > -1)
							{
								string itemText = (!this.FormattingEnabled)
									? this.FilterItemOnProperty(items[index])?.ToString() ?? string.Empty
									: this.GetItemText(items[index]);

								// The stored text uses each matched item's own text, so "red,
								// BLUE" is stored as "Red, Blue".
								text = itemText;

								if (newText.Length > 0)
									newText.Append(", ");
								newText.Append(text);

								// select the item.
								this.SetItemChecked(index, true);
							}
						}
					}

					// correct the case of the original text.
					if (newText.Length > 0)
						this.TextInternal = newText.ToString();
					else
						this.TextInternal = value;
				}

				// fire Text changed.
				if (oldValue != this.TextInternal)
					OnTextChanged(EventArgs.Empty);
			}
		}

		/// <summary>
		/// Occurs whenever a check box in the control is checked or cleared.
		/// </summary>
		/// <include file='doc\CheckedListBox.uex' path='docs/doc[@for="CheckedListBox.ItemCheck"]/*' />
		[SRCategory("CatBehavior")]
		[SRDescription("CheckedListBoxItemCheckDescr")]
		public event ItemCheckEventHandler ItemCheck
		{
			add => base.AddHandler(nameof(ItemCheck), value);
			remove => base.RemoveHandler(nameof(ItemCheck), value);
		}

		/// <summary>
		/// Occurs after a check box in the control is checked or cleared.
		/// </summary>
		/// <include file='doc\CheckedListBox.uex' path='docs/doc[@for="CheckedListBox.AfterItemCheck"]/*' />
		[SRCategory("CatBehavior")]
		[SRDescription("CheckedListBoxItemCheckDescr")]
		public event ItemCheckEventHandler AfterItemCheck
		{
			add => base.AddHandler(nameof(AfterItemCheck), value);
			remove => base.RemoveHandler(nameof(AfterItemCheck), value);
		}

		/// <summary>
		/// Occurs when the control is clicked. (Overrides <see cref="Control.Click"/>.
		/// </summary>
		/// <include file='doc\CheckedListBox.uex' path='docs/doc[@for="CheckedListBox.Click"]/*' />
		[Browsable(true)]
		[EditorBrowsable(EditorBrowsableState.Always)]
		public new event EventHandler Click
		{
			add => base.Click += value;
			remove => base.Click -= value;
		}

		/// <summary>
		/// Occurs when the control is clicked by the mouse. (Overrides <see cref="Control.MouseClick"/>.
		/// </summary>
		/// <include file='doc\CheckedListBox.uex' path='docs/doc[@for="CheckedListBox.MouseClick"]/*' />
		[Browsable(true)]
		[EditorBrowsable(EditorBrowsableState.Always)]
		public new event MouseEventHandler MouseClick
		{
			add => base.MouseClick += value;
			remove => base.MouseClick -= value;
		}

		/// <summary>
		/// Occurs when the value of the <see cref="CheckStateMember"/> property changes.
		/// </summary>
		/// <include file='doc\CheckedListBox.uex' path='docs/doc[@for="CheckedListBox.CheckStateMemberChanged"]/*' />
		[SRCategory("CatPropertyChanged")]
		[SRDescription("ListControlOnCheckStateMemberChangedDescr")]
		public event EventHandler CheckStateMemberChanged
		{
			add => base.AddHandler(nameof(CheckStateMemberChanged), value);
			remove => base.RemoveHandler(nameof(CheckStateMemberChanged), value);
		}

		/// <summary>
		/// Raises the <see cref="ItemCheck"/> event. 
		/// </summary>
		/// <include file='doc\CheckedListBox.uex' path='docs/doc[@for="CheckedListBox.OnItemCheck"]/*' />
		[SRCategory("CatBehavior")]
		[SRDescription("CheckedListBoxItemCheckDescr")]
		protected virtual void OnItemCheck(ItemCheckEventArgs e)
		{
			var handler = this.Events[nameof(ItemCheck)] as ItemCheckEventHandler;
			if (handler != null)
				handler(this, e);
		}

		/// <summary>
		/// Raises the <see cref="AfterItemCheck"/> event. 
		/// </summary>
		/// <include file='doc\CheckedListBox.uex' path='docs/doc[@for="CheckedListBox.OnAfterItemCheck"]/*' />
		[SRCategory("CatBehavior")]
		[SRDescription("CheckedListBoxItemCheckDescr")]
		protected virtual void OnAfterItemCheck(ItemCheckEventArgs e)
		{
			var handler = this.Events[nameof(AfterItemCheck)] as ItemCheckEventHandler;
			if (handler != null)
				handler(this, e);
		}

		/// <summary>
		/// Raises the <see cref="CheckStateMemberChanged"/> event. 
		/// </summary>
		/// <include file='doc\ListControl.uex' path='docs/doc[@for="ListControl.OnCheckStateMemberChanged"]/*' />
		protected virtual void OnCheckStateMemberChanged(EventArgs e)
		{
			var handler = this.Events[nameof(CheckStateMemberChanged)] as EventHandler;
			if (handler != null)
				handler(this, e);
		}

		/// <summary>
		/// Creates a new instance of the ListBox.ObjectCollection class. (Overrides <see cref="ListBox.CreateItemCollection"/>.
		/// </summary>
		protected override ListBox.ObjectCollection CreateItemCollection()
		{
			return new ObjectCollection(this);
		}

		#region Data-bound support

		/// <summary>
		/// Refreshes all the items displayed by the control. (Overrides <see cref="ListBox.RefreshItems"/>.
		/// </summary>
		/// <include file='doc\CheckedListBox.uex' path='docs/doc[@for="CheckedListBox.RefreshItems"]/*' />
		protected override void RefreshItems()
		{
			// Items are refreshed before their check states are reread, because the states are
			// stored on the item elements.
			base.RefreshItems();

			// Update the checked items
			this.UpdateCheckStateFromDataSource();

			// re-synch everything.
			this.Update("checkedItems");
		}

		/// <summary>
		/// Refreshes the item specified by the index parameter. (Overrides <see cref="ListBox.RefreshItem"/>.
		/// </summary>
		/// <include file='doc\CheckedListBox.uex' path='docs/doc[@for="CheckedListBox.RefreshItem"]/*' />
		protected override void RefreshItem(int index)
		{
			base.RefreshItem(index);

			// Update the checked item
			this.UpdateCheckStateFromDataSource(index);
		}

		/// <summary>
		/// Sets the items currently associated with this <see cref="CheckedListBox"/>. (Overrides <see cref="ListBox.SetItemsCore"/>.
		/// </summary>
		/// <include file='doc\CheckedListBox.uex' path='docs/doc[@for="CheckedListBox.SetItemsCore"]/*' />
		protected override void SetItemsCore(System.Collections.IList value)
		{
			base.SetItemsCore(value);

			// Update the checked items
			this.UpdateCheckStateFromDataSource();
		}

		/// <summary>
		/// Sets the item currently at the index provided associated with this <see cref="CheckedListBox"/>. (Overrides <see cref="ListBox.SetItemCore"/>.
		/// </summary>
		/// <include file='doc\CheckedListBox.uex' path='docs/doc[@for="CheckedListBox.SetItemCore"]/*' />
		protected override void SetItemCore(int index, object value)
		{
			// Indices outside the list, or a list with no items, are ignored without an exception.
			if (this.HasItems && index > -1 && index < this.Items.Count)
			{
				// Update the items collection.
				this.Items.SetItem(index, value);

				// Update the list.
				base.SetItemCore(index, value);

				// Update the checked items
				this.UpdateCheckStateFromDataSource(index);
			}
		}

		private void UpdateCheckStateFromDataSource()
		{
			// With no CheckStateMember nothing is read, and existing check states are kept.
			if (this.CheckStateMember.Length > 0)
			{
				var dataManager = this.DataManager;
				if (dataManager != null)
				{
					var pdc = dataManager.GetItemProperties();
					// The search for the member name ignores case. An unknown name leaves all
					// states unchanged.
					var checkedProperty = pdc.Find(_checkstateMember.BindingField, true);

					if (checkedProperty != null)
					{
						int count = dataManager.Count;
						// Every row is read first, then a single checked-items update is sent, not
						// one per row.
						for (int i = 0; i < count; ++i)
							this.UpdateCheckStateFromDataSource(dataManager, i, checkedProperty);

						// re-synch the checked items and indices collections.
						this.Update("checkedItems");
					}
				}
			}
		}

		private void UpdateCheckStateFromDataSource(int index)
		{
			if (this.CheckStateMember.Length > 0)
			{
				var dataManager = this.DataManager;
				if (dataManager != null)
				{
					var pdc = dataManager.GetItemProperties();
					var checkedProperty = pdc.Find(_checkstateMember.BindingField, true);

					if (checkedProperty != null)
					{
						this.UpdateCheckStateFromDataSource(dataManager, index, checkedProperty);

						// re-synch the checked items and indices collections.
						this.Update("checkedItems");
					}
				}
			}
		}

		private void UpdateCheckStateFromDataSource(CurrencyManager dataManager, int index, PropertyDescriptor property)
		{
			// The property descriptor argument is not used; the row object is read through
			// UpdateCheckStateFromItem.
			this.UpdateCheckStateFromItem(index, dataManager.List[index]);
		}

		private void UpdateCheckStateFromItem(int index, object item)
		{
			// skip uninitialized items for the new item placeholder.
			if (item is string || item == null)
				return;

			// Without a CheckStateMember the element's state is left untouched, so items added to
			// an unbound list start with the element's default state.
			if (this.CheckStateMember.Length > 0)
			{
				var checkedField = this._checkstateMember.BindingField;
				var pdc = TypeDescriptor.GetProperties(item);
				var property = pdc.Find(checkedField, true);

				if (property != null)
				{
					// The bound value is converted to CheckState using the property's converter,
					// with the shared CheckStateConverter as fallback. Indeterminate and DBNull
					// are passed as the null representations.
					var checkState = (CheckState)Formatter.FormatObject(property.GetValue(item), typeof(CheckState),
						property.Converter, CheckStateConverter,
						String.Empty, System.Globalization.CultureInfo.CurrentCulture,
						CheckState.Indeterminate, DBNull.Value);

					this.Items.SetCheckState(index, checkState);
				}
			}
		}

		private void PushCheckState(int index, CheckState newValue)
		{
			if (this.CheckStateMember.Length > 0)
			{
				CurrencyManager dataManager = this.DataManager;
				var checkedField = this._checkstateMember.BindingField;

				if (dataManager != null)
				{
					// bound to a DataSource.
					var pdc = dataManager.GetItemProperties();
					var property = pdc.Find(checkedField, true);
					if (property != null)
					{
						// In the bound case, ParseObject converts the CheckState to the data
						// property's type, with Indeterminate and DBNull as the null
						// representations.
						object checkState = Formatter.ParseObject(newValue, property.PropertyType,
							typeof(CheckState), property.Converter, CheckStateConverter,
							System.Globalization.CultureInfo.CurrentCulture,
							CheckState.Indeterminate, DBNull.Value);

						// The value is written to the data source row at the same index as the
						// list item.
						property.SetValue(dataManager.List[index], checkState);
					}
				}
				else
				{
					// bound directly to items.
					var item = this.Items.GetItem(index).Value;

					// ignore the placehodler for the new item in datasources.
					if (!(item is string) && item != null)
					{
						var pdc = TypeDescriptor.GetProperties(item);
						var property = pdc.Find(checkedField, true);

						if (property != null)
						{
							// try to find the appropriate converter between the property
							// and CheckState types, otherwise use the converter to convert back.
							object checkState = newValue;

							// A property that is not of type CheckState gets DBNull for
							// Indeterminate. Any other state goes through the property's own
							// converter.
							if (property.PropertyType != typeof(CheckState))
							{
								if (newValue == CheckState.Indeterminate)
									checkState = DBNull.Value;
								else
									checkState = Formatter.ParseObject(newValue, property.PropertyType,
										typeof(CheckState), property.Converter, CheckStateConverter,
										System.Globalization.CultureInfo.CurrentCulture,
										CheckState.Indeterminate, DBNull.Value);
							}

							property.SetValue(item, checkState);
						}
					}
				}
			}
		}

		#endregion

		#region Checking and Unchecking Items

		/// <summary>
		/// Returns the current checked state of the specified item.
		/// </summary>
		/// <include file='doc\CheckedListBox.uex' path='docs/doc[@for="CheckedListBox.GetItemCheckState"]/*' />
		public CheckState GetItemCheckState(int index)
		{
			// The same range rule applies as in SetItemCheckState: 0 <= index < Items.Count, and
			// items must exist.
			if (index < 0 || !this.HasItems || index >= this.Items.Count)
				throw new ArgumentOutOfRangeException(nameof(index), SR.GetString("IndexOutOfRange", index));

			return this.Items.GetCheckState(index);
		}

		/// <summary>
		/// Returns a value indicating whether the specified item is checked.
		/// </summary>
		/// <include file='doc\CheckedListBox.uex' path='docs/doc[@for="CheckedListBox.GetItemChecked"]/*' />
		public bool GetItemChecked(int index)
		{
			// Indeterminate counts as checked here.
			return this.GetItemCheckState(index) != CheckState.Unchecked;
		}

		/// <summary>
		/// Sets the item at the specified index to the specified check state.
		/// </summary>
		/// <include file='doc\CheckedListBox.uex' path='docs/doc[@for="CheckedListBox.SetItemCheckState"]/*' />
		public void SetItemCheckState(int index, CheckState value)
		{
			// An invalid index throws before any event is raised.
			if (index < 0 || !this.HasItems || index >= this.Items.Count)
				throw new ArgumentOutOfRangeException(nameof(index), SR.GetString("IndexOutOfRange", index));

			var oldValue = this.Items.GetCheckState(index);
			// Setting the current state again raises no events and pushes nothing.
			if (oldValue != value)
			{
				var ie = new ItemCheckEventArgs(index, value, oldValue);

				// ItemCheck is raised before anything is stored, so handlers see the old state and
				// can change ie.NewValue. Only ie.NewValue is stored and pushed to the data item,
				// never the requested value.
				this.OnItemCheck(ie);

				// Set the new value.
				this.Items.SetCheckState(index, ie.NewValue);

				// Set the actual property depending on the options.
				this.PushCheckState(index, ie.NewValue);

				// AfterItemCheck runs after the element and the bound data item have both been
				// updated.
				this.OnAfterItemCheck(ie);

				// ItemCheck handlers may overwrite ie.NewValue, so the browser can be showing a
				// state the server refused. In that case the whole checked-items set is re-sent;
				// otherwise a plain update is enough.
				if (value != ie.NewValue)
					this.Update("checkedItems");
				else
					this.Update();
			}
		}

		/// <summary>
		/// Sets the item at the specified index to the specified check state.
		/// </summary>
		/// <include file='doc\CheckedListBox.uex' path='docs/doc[@for="CheckedListBox.SetItemChecked"]/*' />
		public void SetItemChecked(int index, bool value)
		{
			this.SetItemCheckState(index, value ? CheckState.Checked : CheckState.Unchecked);
		}

		/// <summary>
		/// Clears the checked status of all items in the control.
		/// </summary>
		/// <include file='doc\CheckedListBox.uex' path='docs/doc[@for="CheckedListBox.ClearChecked"]/*' />
		public void ClearChecked()
		{
			// This goes through SetItemChecked, so ItemCheck and AfterItemCheck fire and the data
			// item is updated for each cleared item.
			foreach (int itemIndex in this.CheckedIndices)
			{
				SetItemChecked(itemIndex, false);
			}
		}

		private void ProcessItemCheckChangedWebEvent(WisejEventArgs e)
		{
			var item = e.Parameters.Item;
			// A missing index becomes -1 and the event is ignored. A missing state is treated as
			// unchecked.
			int index = item.index ?? -1;
			bool state = item.state ?? false;

			// find the selected item
			if (index > -1)
			{
				// update the selected item.
				SetItemChecked(index, state);
			}
		}

		#endregion

		/// <summary>
		/// Raises the OnWebEvent event.
		/// </summary>
		/// <param name="e">
		///  A <see cref="WisejEventArgs" /> that contains the event data.
		/// </param>
		protected override void OnWebEvent(WisejEventArgs e)
		{
			// itemCheckChanged is fully handled here and is not passed on to the base class.
			if (e.Type == "itemCheckChanged")
			{
				ProcessItemCheckChangedWebEvent(e);
				return;
			}

			base.OnWebEvent(e);
		}

		/// <summary>
		/// Renders the specified <see cref="Control"/> by returning a configuration object containing all the modified properties.
		/// </summary>
		/// <param name="config">The configuration object where the properties are set.</param>
		/// <remarks>
		/// <para>
		/// Rendering puts all the configuration values inside a JSON object that is packaged inside the response
		/// to the browser for consumption by the Wisej.JS framework.
		/// </para>
		/// <para>
		/// The browser uses those properties to serialize the <see cref="Control"/> into the client-side DOM.
		/// </para>
		/// </remarks>
		protected override void OnWebRender(dynamic config)
		{
			base.OnWebRender((object)config);

			var control = this as IWisejControl;
			// set the client-side control class name.
			config.className = VirtualScroll ? "wisej.web.VirtualCheckedListBox" : "wisej.web.CheckedListBox";

			// In design mode no check states, click option or check events are sent.
			if (!control.DesignMode)
			{
				config.checkOnClick = this.CheckOnClick;

				if (this.HasItems)
				{
					// checkedItems is sent only when the items collection exists. It is null when
					// the list is empty.
					config.checkedItems = this.Items.RenderCheckState();
				}

				// add the wired events.
				config.wiredEvents.Add("itemCheckChanged(Item)");
			}
		}

		/// <summary>
		/// Represents the collection of items in a <see cref="CheckedListBox"/>.
		/// </summary>
		/// <include file='doc\CheckedListBox.uex' path='docs/doc[@for="CheckedListBox.CheckedObjectCollection"]/*' />
		[ApiCategory("Lists & Grids/CheckedListBox")]
		public class CheckedObjectCollection : System.Collections.IList, System.Collections.ICollection
		{
			private CheckedListBox owner;

			static ObjectCollection.Element[] EMPTY = new ObjectCollection.Element[0];

			internal CheckedObjectCollection(CheckedListBox owner)
			{
				this.owner = owner;
			}

			private System.Collections.Generic.IEnumerable<ObjectCollection.Element> CheckedItems
			{
				get
				{
					// An absent or empty items collection yields the shared empty array instead of
					// querying the list.
					if (!owner.HasItems || owner.Items.Count == 0)
						return EMPTY;

					return this.owner.Items.GetChecked();
				}
			}

			/// <summary>
			/// Gets the number of checked items.
			/// </summary>
			/// <include file='doc\CheckedListBox.uex' path='docs/doc[@for="CheckedListBox.CheckedObjectCollection.Count"]/*' />
			/// <value>The number of checked items.</value>
			public int Count
			{
				get
				{
					// Each call re-enumerates and counts the filtered elements; nothing is cached.
					return this.CheckedItems.Count();
				}
			}

			/// <summary>
			/// Gets a value indicating whether the collection is read-only.
			/// </summary>
			/// <value>An indication whether the collection is read-only.</value>
			public bool IsReadOnly
			{
				get
				{
					// The collection always reports read-only, and every mutator throws
					// NotSupportedException.
					return true;
				}
			}

			/// <summary>
			/// Gets the item at the specified index.
			/// </summary>
			/// <include file='doc\CheckedListBox.uex' path='docs/doc[@for="CheckedListBox.CheckedObjectCollection.Item"]/*' />
			[Browsable(false)]
			[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
			public object this[int index]
			{
				get
				{
					var count = 0;
					foreach (var item in this.CheckedItems)
					{
						// The position is found by walking the checked elements in list order. An
						// index past the end returns null rather than throwing.
						if (count++ == index)
							return item.Value;
					}
					return null;
				}
				set
				{
					throw new NotSupportedException(SR.GetString("CheckedListBoxCheckedItemCollectionIsReadOnly"));
				}
			}

			/// <summary>
			/// Determines whether the specified item is located within the collection.
			/// </summary>
			/// <include file='doc\CheckedListBox.uex' path='docs/doc[@for="CheckedListBox.CheckedObjectCollection.Contains"]/*' />
			/// <returns>
			/// 	<b>true</b> if the specified item is located within the collection; otherwise, <b>false</b>.
			/// </returns>
			public bool Contains(object item)
			{
				var checkedItems = this.CheckedItems;
				if (checkedItems.Count() == 0)
					return false;

				foreach (var listItem in checkedItems)
				{
					// Matching is by value equality, not by reference.
					if (object.Equals(item, listItem.Value))
						return true;
				}

				return false;
			}

			/// <summary>
			/// Copies the entire collection into an existing array at a specified location within the array.
			/// </summary>
			/// <include file='doc\CheckedListBox.uex' path='docs/doc[@for="CheckedListBox.CheckedObjectCollection.CopyTo"]/*' />
			public void CopyTo(Array array, int index)
			{
				foreach (var listItem in this.CheckedItems)
				{
					// The values are written starting at the given array index, in list order.
					array.SetValue(listItem.Value, index++);
				}
			}

			/// <summary>
			/// Returns an enumerator to use to iterate through the collection.
			/// </summary>
			/// <include file='doc\CheckedListBox.uex' path='docs/doc[@for="CheckedListBox.CheckedObjectCollection.GetEnumerator"]/*' />
			public System.Collections.IEnumerator GetEnumerator()
			{
				return this.CheckedItems.Select(o => o.Value).GetEnumerator();
			}

			/// <summary>
			/// Represent the zero-based position of an item in the collection.
			/// </summary>
			/// <param name="item">An <see cref="object"/> representing the item to locate in the collection.</param>
			/// <include file='doc\CheckedListBox.uex' path='docs/doc[@for="CheckedListBox.CheckedObjectCollection.IndexOf"]/*' />
			public int IndexOf(object item)
			{
				int index = 0;
				foreach (var listItem in this.CheckedItems)
				{
					// The result is the position among checked items, not the position in the
					// list.
					if (object.Equals(listItem.Value, item))
						return index;
					++index;
				}
				return -1;
			}

			int System.Collections.IList.Add(object value)
			{
				throw new NotSupportedException(SR.GetString("CheckedListBoxCheckedItemCollectionIsReadOnly"));
			}

			void System.Collections.IList.Clear()
			{
				throw new NotSupportedException(SR.GetString("CheckedListBoxCheckedItemCollectionIsReadOnly"));
			}

			void System.Collections.IList.Insert(int index, object value)
			{
				throw new NotSupportedException(SR.GetString("CheckedListBoxCheckedItemCollectionIsReadOnly"));
			}

			void System.Collections.IList.Remove(object value)
			{
				throw new NotSupportedException(SR.GetString("CheckedListBoxCheckedItemCollectionIsReadOnly"));
			}

			void System.Collections.IList.RemoveAt(int index)
			{
				throw new NotSupportedException(SR.GetString("CheckedListBoxCheckedItemCollectionIsReadOnly"));
			}

			bool System.Collections.ICollection.IsSynchronized
			{
				get
				{
					return false;
				}
			}

			object System.Collections.ICollection.SyncRoot
			{
				get
				{
					return this;
				}
			}

			bool System.Collections.IList.IsFixedSize
			{
				get
				{
					return true;
				}
			}
		}

		/// <summary>
		/// Contains a collection of objects that represent data items contained in a <see cref="CheckedListBox"/>.
		/// </summary>
		/// <include file='doc\CheckedListBox.uex' path='docs/doc[@for="CheckedListBox.CheckedObjectCollection.ObjectCollection"]/*' />
		[ApiCategory("Lists & Grids/CheckedListBox")]
		public class ObjectCollection : ListBox.ObjectCollection
		{
			private CheckedListBox owner;

			internal ObjectCollection(CheckedListBox owner)
				: base(owner)
			{
				this.owner = owner;
			}

			/// <summary>
			/// Removes all items from the collection.
			/// </summary>
			/// <include file='doc\CheckedListBox.uex' path='docs/doc[@for="CheckedListBox.CheckedObjectCollection.ObjectCollection.Clear"]/*' />
			public override void Clear()
			{
				base.Clear();
				// The checked set is re-sent so the browser drops its states.
				this.owner.Update("checkedItems");
			}

			/// <summary>
			/// Adds an item to the collection. (Overrides <see cref="ListBox.ObjectCollection.Add"/>.
			/// </summary>
			/// <include file='doc\CheckedListBox.uex' path='docs/doc[@for="CheckedListBox.CheckedObjectCollection.ObjectCollection.Add"]/*' />
			public override int Add(object item)
			{
				var index = base.Add(item);
				this.owner.UpdateCheckStateFromItem(index, item);
				return index;
			}

			/// <summary>
			/// Adds an array of item to the collection. (Overrides <see cref="ListBox.ObjectCollection.AddRange"/>.
			/// </summary>
			/// <include file='doc\CheckedListBox.uex' path='docs/doc[@for="CheckedListBox.CheckedObjectCollection.ObjectCollection.AddRange"]/*' />
			public override void AddRange(object[] items)
			{
				// The count is captured before adding, so the item at items[i] lands at start + i.
				// For example, 3 existing items plus 2 new ones gives indexes 3 and 4.
				int start = this.Count;

				base.AddRange(items);

				for (int i = 0; i < items.Length; ++i)
					this.owner.UpdateCheckStateFromItem(start + i, items[i]);
			}

			/// <summary>
			/// Inserts an item into the collection at the specified index. (Overrides <see cref="ListBox.ObjectCollection.Insert"/>.
			/// </summary>
			/// <include file='doc\CheckedListBox.uex' path='docs/doc[@for="CheckedListBox.CheckedObjectCollection.ObjectCollection.Insert"]/*' />
			public override void Insert(int index, object item)
			{
				base.Insert(index, item);
				// The check state is read from the inserted item itself.
				this.owner.UpdateCheckStateFromItem(index, item);
			}

			/// <summary>
			/// Removes an item from the collection at the specified index. (Overrides <see cref="ListBox.ObjectCollection.RemoveAt"/>.
			/// </summary>
			/// <include file='doc\CheckedListBox.uex' path='docs/doc[@for="CheckedListBox.CheckedObjectCollection.ObjectCollection.RemoveAt"]/*' />
			public override void RemoveAt(int index)
			{
				base.RemoveAt(index);
				// Removal shifts the following indexes, so the whole checked set is re-sent.
				this.owner.Update("checkedItems");
			}

			internal override void SetItem(int index, object value)
			{
				base.SetItem(index, value);
				// Replacing an item rereads its check state from the new value.
				this.owner.UpdateCheckStateFromItem(index, value);
			}

			/// <summary>
			/// Adds an item to the collection and returns its position within the collection.
			/// </summary>
			/// <include file='doc\CheckedListBox.uex' path='docs/doc[@for="CheckedListBox.CheckedObjectCollection.ObjectCollection.Add1"]/*' />
			public int Add(object item, bool isChecked)
			{
				return Add(item, isChecked ? CheckState.Checked : CheckState.Unchecked);
			}

			/// <summary>
			/// Adds an item to the collection and returns its position within the collection.
			/// </summary>
			/// <include file='doc\CheckedListBox.uex' path='docs/doc[@for="CheckedListBox.CheckedObjectCollection.ObjectCollection.Add2"]/*' />
			public int Add(object item, CheckState check)
			{
				// The state is applied through SetItemCheckState, so ItemCheck handlers run and
				// the data item receives the state. When the requested state equals the new
				// element's state, nothing fires.
				var index = base.Add(item);
				this.owner.SetItemCheckState(index, check);
				return index;
			}

			/// <summary>
			/// Inserts an item into the collection at the specified index.
			/// </summary>
			/// <include file='doc\CheckedListBox.uex' path='docs/doc[@for="CheckedListBox.CheckedObjectCollection.ObjectCollection.Insert1"]/*' />
			public void Insert(int index, object item, CheckState check)
			{
				base.Insert(index, item);
				this.owner.SetItemCheckState(index, check);
			}

			internal override ListBox.ObjectCollection.Element CreateItemElement(object value, ElementState state)
			{
				// Elements are created as the checked-list subclass, which is what allows the
				// casts to Element elsewhere in this collection.
				return new Element { Value = value, State = state };
			}

			/// <summary>
			/// The element is built from the base factory and then given Checked or Unchecked only;
			/// Indeterminate cannot be set this way.
			/// </summary>
			private Element CreateItemElement(object value, ElementState state, bool @checked)
			{
				var element = (Element)this.CreateItemElement(value, state);
				element.CheckState = @checked ? CheckState.Checked : CheckState.Unchecked;
				return element;
			}

			internal System.Collections.Generic.IEnumerable<Element> GetChecked()
			{
				// Only elements that are fully Checked and not Deleted count here, so
				// indeterminate items are left out of CheckedItems and CheckedIndices.
				// GetItemChecked, by contrast, reports them as checked.
				var elements = this.list
					.Cast<Element>()
					.Where(o => o.CheckState == CheckState.Checked && !o.Deleted);

				return elements;
			}

			internal CheckState GetCheckState(int index)
			{
				// The index passed in is mapped through GetRealIndex before it is used on the
				// internal list, and the range check applies to the mapped value.
				index = this.GetRealIndex(index);
				if (index < 0 || index >= this.list.Count)
					throw new ArgumentOutOfRangeException(nameof(index), SR.GetString("InvalidArgument", "index", index));

				return ((Element)this.list[index]).CheckState;
			}

			internal void SetCheckState(int index, CheckState checkState)
			{
				// The index is mapped the same way as in GetCheckState, so both methods address
				// the same element.
				index = this.GetRealIndex(index);
				if (index < 0 || index >= this.list.Count)
					throw new ArgumentOutOfRangeException(nameof(index), SR.GetString("InvalidArgument", "index", index));

				((Element)this.list[index]).CheckState = checkState;
				// Marks the collection as changed after a state write. Only the element is touched
				// here; nothing is sent to the browser.
				this.IsDirty = true;
			}

			internal object RenderCheckState()
			{
				var count = this.list.Count;
				if (count == 0)
					return null;

				var checkedItems = new System.Collections.Generic.List<object>();

				for (int i = 0; i < count; i++)
				{
					var item = (Element)this.list[i];
					if (item.CheckState == CheckState.Unchecked)
						continue;

					// Only non-unchecked items are sent. Checked items carry state "true" and
					// indeterminate items carry null. For example, items 0 and 2 checked and item
					// 3 indeterminate render as [{index 0, "true"}, {index 2, "true"}, {index 3,
					// null}].
					checkedItems.Add(new { index = i, state = item.CheckState == CheckState.Checked ? "true" : null });
				}

				return checkedItems;
			}

			internal new class Element : ListBox.ObjectCollection.Element
			{
				public CheckState CheckState;

				public Element() { }
			}
		}

		/// <summary>
		/// Represents the collection of checked indices in a <see cref="CheckedListBox"/>.
		/// </summary>
		/// <include file='doc\CheckedListBox.uex' path='docs/doc[@for="CheckedListBox.CheckedIndexCollection"]/*' />
		[ApiCategory("Lists & Grids/CheckedListBox")]
		public class CheckedIndexCollection : System.Collections.IList, System.Collections.ICollection
		{
			private CheckedListBox owner;

			static ObjectCollection.Element[] EMPTY = new ObjectCollection.Element[0];

			internal CheckedIndexCollection(CheckedListBox owner)
			{
				this.owner = owner;
			}

			private System.Collections.Generic.IEnumerable<ObjectCollection.Element> CheckedItems
			{
				get
				{
					// This is the same empty handling as in CheckedObjectCollection.
					if (!owner.HasItems || owner.Items.Count == 0)
						return EMPTY;

					return this.owner.Items.GetChecked();
				}
			}

			/// <summary>
			/// Gets the number of checked indices.
			/// </summary>
			/// <include file='doc\CheckedListBox.uex' path='docs/doc[@for="CheckedListBox.CheckedIndexCollection.Count"]/*' />
			/// <value>The number of checked indices.</value>
			public int Count
			{
				get
				{
					return this.CheckedItems.Count();
				}
			}

			/// <summary>
			/// Gets a value indicating whether the collection is read-only.
			/// </summary>
			/// <include file='doc\CheckedListBox.uex' path='docs/doc[@for="CheckedListBox.CheckedIndexCollection.IsReadOnly"]/*' />
			/// <value>An indication whether the collection is read-only.</value>
			public bool IsReadOnly
			{
				get
				{
					return true;
				}
			}

			/// <summary>
			/// Gets the index in the <see cref="CheckedListBox"/> of the specified checked item's index.
			/// </summary>
			/// <include file='doc\CheckedListBox.uex' path='docs/doc[@for="CheckedListBox.CheckedIndexCollection.Item"]/*' />
			[Browsable(false)]
			[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
			public int this[int index]
			{
				get
				{
					var count = 0;
					foreach (var item in this.CheckedItems)
					{
						if (count++ == index)
							return this.owner.Items.IndexOf((ListBox.ObjectCollection.Element)item);
					}
					return -1;
				}
			}

			/// <summary>
			/// Determines whether the specified index is located within this collection.
			/// </summary>
			/// <include file='doc\CheckedListBox.uex' path='docs/doc[@for="CheckedListBox.CheckedIndexCollection.Contains"]/*' />
			/// <returns>
			/// 	<b>true</b> if the specified index is located within the collection; otherwise, <b>false</b>.
			/// </returns>
			public bool Contains(int index)
			{
				// The index counts as contained exactly when IndexOf finds it among the checked
				// values.
				return this.IndexOf(index) > -1;
			}

			/// <summary>
			/// Copies the entire collection into an existing array at a specified location within the array.
			/// </summary>
			/// <include file='doc\CheckedListBox.uex' path='docs/doc[@for="CheckedListBox.CheckedIndexCollection.CopyTo"]/*' />
			public void CopyTo(Array array, int index)
			{
				foreach (var listItem in this.CheckedItems)
				{
					// The list positions of the checked elements are written consecutively from
					// the given array index.
					array.SetValue(this.owner.Items.IndexOf((ListBox.ObjectCollection.Element)listItem), index++);
				}
			}

			/// <summary>
			/// Returns an enumerator to use to iterate through the collection.
			/// </summary>
			/// <include file='doc\CheckedListBox.uex' path='docs/doc[@for="CheckedListBox.CheckedIndexCollection.GetEnumerator"]/*' />
			public System.Collections.IEnumerator GetEnumerator()
			{
				// Each checked element is mapped to its position in the full items list.
				return this.CheckedItems.Select(o => this.owner.Items.IndexOf((ListBox.ObjectCollection.Element)o)).GetEnumerator();
			}

			/// <summary>
			/// Represent the zero-based position of an item in the collection.
			/// </summary>
			/// <include file='doc\CheckedListBox.uex' path='docs/doc[@for="CheckedListBox.CheckedIndexCollection.IndexOf"]/*' />
			public int IndexOf(int index)
			{
				// An out-of-range list index, or an empty list, returns -1 without searching.
				if (index < 0 || !this.owner.HasItems || this.owner.Items.Count == 0 || index >= this.owner.Items.Count)
					return -1;

				int currIndex = 0;
				// The lookup compares the item value at that list index against the checked
				// values. The result is the position among checked items; for example, when items
				// 1 and 4 are checked, IndexOf(4) returns 1.
				object value = this.owner.Items[index];
				foreach (var listItem in this.CheckedItems)
				{
					if (object.Equals(value, listItem.Value))
						return currIndex;
					++currIndex;
				}
				return -1;
			}

			bool System.Collections.IList.Contains(object index)
			{
				// Non-integer arguments are reported as absent instead of throwing.
				if (!(index is int))
					return false;

				return this.Contains((int)index);
			}

			int System.Collections.IList.IndexOf(object index)
			{
				// Non-integer arguments return -1.
				if (!(index is int))
					return -1;
				return this.IndexOf((int)index);
			}

			object System.Collections.IList.this[int index]
			{
				get
				{
					return this[index];
				}
				set
				{
					throw new NotSupportedException(SR.GetString("CheckedListBoxCheckedIndexCollectionIsReadOnly"));
				}
			}

			int System.Collections.IList.Add(object value)
			{
				throw new NotSupportedException(SR.GetString("CheckedListBoxCheckedIndexCollectionIsReadOnly"));
			}

			void System.Collections.IList.Insert(int index, object value)
			{
				throw new NotSupportedException(SR.GetString("CheckedListBoxCheckedIndexCollectionIsReadOnly"));
			}

			void System.Collections.IList.Clear()
			{
				throw new NotSupportedException(SR.GetString("CheckedListBoxCheckedIndexCollectionIsReadOnly"));
			}

			void System.Collections.IList.Remove(object value)
			{
				throw new NotSupportedException(SR.GetString("CheckedListBoxCheckedIndexCollectionIsReadOnly"));
			}

			void System.Collections.IList.RemoveAt(int index)
			{
				throw new NotSupportedException(SR.GetString("CheckedListBoxCheckedIndexCollectionIsReadOnly"));
			}

			bool System.Collections.ICollection.IsSynchronized
			{
				get
				{
					return false;
				}
			}

			object System.Collections.ICollection.SyncRoot
			{
				get
				{
					return this;
				}
			}

			bool System.Collections.IList.IsFixedSize
			{
				get
				{
					return true;
				}
			}
		}
	}
}
