using System;
using System.Collections;
using System.ComponentModel;
using System.Globalization;

using Wisej.Base;
using Wisej.Core;

namespace Wisej.Web
{
	/// <summary>
	/// Provides a common implementation of members for the <see cref="ListBox"/> and <see cref="ComboBox"/> classes.
	/// </summary>
	/// <remarks>
	/// The items of a list control come either from its own item collection or from a data source, through the
	/// <see cref="CurrencyManager"/> of the control's <see cref="BindingContext"/>.
	/// </remarks>
	[ApiCategory("Lists & Grids/ListControl")]
	[LookupBindingProperties("DataSource", "DisplayMember", "ValueMember", "SelectedValue")]
	public abstract class ListControl : Control
	{
		#region Constants

		// bits of listState. 0x0002, 0x0040 and 0x0080 are used by the derived controls.
		internal const uint LISTSTATE_INSETDATACONNECTION = 0x0001;
		internal const uint LISTSTATE_SORTED = 0x0004;
		internal const uint LISTSTATE_FORMATTINGENABLED = 0x0008;
		internal const uint LISTSTATE_ALLOWHTML = 0x0010;
		internal const uint LISTSTATE_DATASOURCEINITHOOKED = 0x0020;
		internal const uint LISTSTATE_UPDATESELECTION = 0x0100;

		#endregion

		#region Fields

		/// <summary>
		/// Flags shared by the list controls.
		/// </summary>
		internal BitState32 listState;

		private object _dataSource;
		private CurrencyManager _dataManager;
		private BindingMemberInfo _displayMember;
		private BindingMemberInfo _valueMember;
		private string _iconMember = string.Empty;
		private string _toolTipMember = string.Empty;
		private string _formatString = string.Empty;
		private IFormatProvider _formatInfo;

		private static readonly TypeConverter StringConverter = TypeDescriptor.GetConverter(typeof(string));

		#endregion

		#region Events

		/// <summary>
		/// Occurs when the <see cref="DataSource"/> property changes.
		/// </summary>
		[SRCategory("CatPropertyChanged")]
		[SRDescription("ListControlOnDataSourceChangedDescr")]
		public event EventHandler DataSourceChanged
		{
			add { AddHandler(nameof(DataSourceChanged), value); }
			remove { RemoveHandler(nameof(DataSourceChanged), value); }
		}

		/// <summary>
		/// Occurs when the <see cref="DisplayMember"/> property changes.
		/// </summary>
		[SRCategory("CatPropertyChanged")]
		[SRDescription("ListControlOnDisplayMemberChangedDescr")]
		public event EventHandler DisplayMemberChanged
		{
			add { AddHandler(nameof(DisplayMemberChanged), value); }
			remove { RemoveHandler(nameof(DisplayMemberChanged), value); }
		}

		/// <summary>
		/// Occurs when the <see cref="ValueMember"/> property changes.
		/// </summary>
		[SRCategory("CatPropertyChanged")]
		[SRDescription("ListControlOnValueMemberChangedDescr")]
		public event EventHandler ValueMemberChanged
		{
			add { AddHandler(nameof(ValueMemberChanged), value); }
			remove { RemoveHandler(nameof(ValueMemberChanged), value); }
		}

		/// <summary>
		/// Occurs when the text of an item is formatted, when <see cref="FormattingEnabled"/> is true.
		/// </summary>
		[SRCategory("CatPropertyChanged")]
		[SRDescription("ListControlFormatDescr")]
		public event ListControlConvertEventHandler Format
		{
			add { AddHandler(nameof(Format), value); }
			remove { RemoveHandler(nameof(Format), value); }
		}

		/// <summary>
		/// Raises the <see cref="DataSourceChanged"/> event.
		/// </summary>
		/// <param name="e">An <see cref="EventArgs"/> that contains the event data.</param>
		protected virtual void OnDataSourceChanged(EventArgs e)
		{
			((EventHandler)Events[nameof(DataSourceChanged)])?.Invoke(this, e);
		}

		/// <summary>
		/// Raises the <see cref="DisplayMemberChanged"/> event.
		/// </summary>
		/// <param name="e">An <see cref="EventArgs"/> that contains the event data.</param>
		protected virtual void OnDisplayMemberChanged(EventArgs e)
		{
			((EventHandler)Events[nameof(DisplayMemberChanged)])?.Invoke(this, e);
		}

		/// <summary>
		/// Raises the <see cref="ValueMemberChanged"/> event.
		/// </summary>
		/// <param name="e">An <see cref="EventArgs"/> that contains the event data.</param>
		protected virtual void OnValueMemberChanged(EventArgs e)
		{
			((EventHandler)Events[nameof(ValueMemberChanged)])?.Invoke(this, e);
		}

		/// <summary>
		/// Raises the <see cref="Format"/> event.
		/// </summary>
		/// <param name="e">A <see cref="ListControlConvertEventArgs"/> that contains the event data.</param>
		protected virtual void OnFormat(ListControlConvertEventArgs e)
		{
			((ListControlConvertEventHandler)Events[nameof(Format)])?.Invoke(this, e);
		}

		/// <summary>
		/// Called when the selected index changes. The derived controls raise their selection events.
		/// </summary>
		/// <param name="e">An <see cref="EventArgs"/> that contains the event data.</param>
		protected virtual void OnSelectedIndexChanged(EventArgs e)
		{
		}

		#endregion

		#region Properties

		/// <summary>
		/// Gets or sets the data source of the items: an object that implements <see cref="IList"/> or <see cref="IListSource"/>.
		/// </summary>
		/// <exception cref="ArgumentException">The value is neither an <see cref="IList"/> nor an <see cref="IListSource"/>.</exception>
		[DefaultValue(null)]
		[RefreshProperties(RefreshProperties.Repaint)]
		[AttributeProvider(typeof(IListSource))]
		[SRCategory("CatData")]
		[SRDescription("ListControlDataSourceDescr")]
		public virtual object DataSource
		{
			get { return _dataSource; }
			set
			{
				if (value != null && !(value is IList || value is IListSource))
					throw new ArgumentException(SR.GetString("BadDataSourceForComplexBinding"));

				if (_dataSource != value)
					SetDataConnection(value, _displayMember, false);
			}
		}

		/// <summary>
		/// Gets or sets the property of the data items to display as the text of the items.
		/// </summary>
		[DefaultValue("")]
		[SRCategory("CatData")]
		[SRDescription("ListControlDisplayMemberDescr")]
		[TypeConverter("System.Windows.Forms.Design.DataMemberFieldConverter, System.Design, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")]
		[Editor("System.Windows.Forms.Design.DataMemberFieldEditor, System.Design, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a", "System.Drawing.Design.UITypeEditor, System.Drawing, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")]
		public virtual string DisplayMember
		{
			get { return _displayMember.BindingMember; }
			set
			{
				var newDisplayMember = new BindingMemberInfo(value);
				if (!newDisplayMember.Equals(_displayMember))
					SetDataConnection(_dataSource, newDisplayMember, false);
			}
		}

		/// <summary>
		/// Gets or sets the property of the data items to use as the value of the items.
		/// </summary>
		/// <exception cref="ArgumentException">The property is not found in the data source.</exception>
		[DefaultValue("")]
		[SRCategory("CatData")]
		[SRDescription("ListControlValueMemberDescr")]
		[TypeConverter("System.Windows.Forms.Design.DataMemberFieldConverter, System.Design, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")]
		[Editor("System.Windows.Forms.Design.DataMemberFieldEditor, System.Design, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a", "System.Drawing.Design.UITypeEditor, System.Drawing, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")]
		public virtual string ValueMember
		{
			get { return _valueMember.BindingMember; }
			set
			{
				var newValueMember = new BindingMemberInfo(value);
				if (newValueMember.Equals(_valueMember))
					return;

				// with no display member, the items show the value member.
				if (this.DisplayMember.Length == 0)
					SetDataConnection(_dataSource, newValueMember, false);

				if (_dataManager != null && newValueMember.BindingMember.Length > 0 && !BindingMemberInfoInDataManager(newValueMember))
					throw new ArgumentException(SR.GetString("ListControlWrongValueMember"), nameof(value));

				_valueMember = newValueMember;
				OnValueMemberChanged(EventArgs.Empty);
			}
		}

		/// <summary>
		/// Gets or sets the property of the data items to use as the icon of the items.
		/// </summary>
		[DefaultValue("")]
		[SRCategory("CatData")]
		[SRDescription("ListControlIconMemberDescr")]
		[TypeConverter("System.Windows.Forms.Design.DataMemberFieldConverter, System.Design, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")]
		[Editor("System.Windows.Forms.Design.DataMemberFieldEditor, System.Design, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a", "System.Drawing.Design.UITypeEditor, System.Drawing, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")]
		public virtual string IconMember
		{
			get { return _iconMember; }
			set
			{
				value = value ?? string.Empty;
				if (_iconMember != value)
				{
					_iconMember = value;
					RefreshItems();
				}
			}
		}

		/// <summary>
		/// Gets or sets the property of the data items to use as the tooltip of the items.
		/// </summary>
		[DefaultValue("")]
		[SRCategory("CatData")]
		[SRDescription("ListControlToolTipMemberDescr")]
		[TypeConverter("System.Windows.Forms.Design.DataMemberFieldConverter, System.Design, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")]
		[Editor("System.Windows.Forms.Design.DataMemberFieldEditor, System.Design, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a", "System.Drawing.Design.UITypeEditor, System.Drawing, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")]
		public virtual string ToolTipMember
		{
			get { return _toolTipMember; }
			set
			{
				value = value ?? string.Empty;
				if (_toolTipMember != value)
				{
					_toolTipMember = value;
					RefreshItems();
				}
			}
		}

		/// <summary>
		/// Gets or sets whether the text of the items is formatted with <see cref="FormatString"/>,
		/// <see cref="FormatInfo"/> and the <see cref="Format"/> event.
		/// </summary>
		[DefaultValue(false)]
		[SRCategory("CatBehavior")]
		[SRDescription("ListControlFormattingEnabledDescr")]
		public bool FormattingEnabled
		{
			get { return listState[LISTSTATE_FORMATTINGENABLED]; }
			set
			{
				if (FormattingEnabled != value)
				{
					listState[LISTSTATE_FORMATTINGENABLED] = value;
					RefreshItems();
				}
			}
		}

		/// <summary>
		/// Gets or sets the format-specifier characters that indicate how the items are displayed.
		/// </summary>
		[DefaultValue("")]
		[MergableProperty(false)]
		[SRDescription("ListControlFormatStringDescr")]
		public string FormatString
		{
			get { return _formatString; }
			set
			{
				value = value ?? string.Empty;
				if (_formatString != value)
				{
					_formatString = value;
					RefreshItems();
				}
			}
		}

		/// <summary>
		/// Gets or sets the <see cref="IFormatProvider"/> that provides the custom formatting of the items.
		/// </summary>
		[Browsable(false)]
		[EditorBrowsable(EditorBrowsableState.Advanced)]
		[DefaultValue(null)]
		public IFormatProvider FormatInfo
		{
			get { return _formatInfo; }
			set
			{
				if (_formatInfo != value)
				{
					_formatInfo = value;
					RefreshItems();
				}
			}
		}

		/// <summary>
		/// Gets or sets whether the text of the items is rendered as HTML.
		/// </summary>
		[DefaultValue(false)]
		[SRCategory("CatAppearance")]
		[SRDescription("AllowHtmlDescr")]
		public virtual bool AllowHtml
		{
			get { return listState[LISTSTATE_ALLOWHTML]; }
			set
			{
				if (AllowHtml != value)
				{
					listState[LISTSTATE_ALLOWHTML] = value;
					Update();
				}
			}
		}

		/// <summary>
		/// Gets or sets the zero-based index of the currently selected item.
		/// </summary>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public abstract int SelectedIndex
		{
			get;
			set;
		}

		/// <summary>
		/// Gets the <see cref="CurrencyManager"/> of the data source, or null when the control is not bound.
		/// </summary>
		protected CurrencyManager DataManager
		{
			get { return _dataManager; }
		}

		/// <summary>
		/// Gets whether the selection of the control follows the position of the data source.
		/// </summary>
		protected virtual bool AllowSelection
		{
			get { return true; }
		}

		/// <summary>
		/// True when no display member is set.
		/// </summary>
		internal bool BindingFieldEmpty
		{
			get { return _displayMember.BindingField.Length == 0; }
		}

		#endregion

		#region Methods

		/// <summary>
		/// Returns the text representation of the specified item.
		/// </summary>
		/// <param name="item">The item from which to get the text.</param>
		/// <returns>The value of the <see cref="DisplayMember"/> property of the item, formatted when <see cref="FormattingEnabled"/> is true.</returns>
		public string GetItemText(object item)
		{
			if (item == null)
				return string.Empty;

			var value = FilterItemOnProperty(item, _displayMember.BindingField);
			if (!FormattingEnabled)
				return value != null ? Convert.ToString(value, CultureInfo.CurrentCulture) : string.Empty;

			var e = new ListControlConvertEventArgs(value, typeof(string), item);
			OnFormat(e);
			if (e.Value != value && e.Value is string text)
				return text;

			try
			{
				return (string)Formatter.FormatObject(value, typeof(string), GetDisplayMemberConverter(), StringConverter, _formatString, _formatInfo, null, DBNull.Value);
			}
			catch (Exception ex) when (!(ex is OutOfMemoryException))
			{
				return value != null ? Convert.ToString(value, CultureInfo.CurrentCulture) : string.Empty;
			}
		}

		private TypeConverter GetDisplayMemberConverter()
		{
			var field = _displayMember.BindingField;
			if (_dataManager != null && field.Length > 0)
				return _dataManager.GetItemProperties().Find(field, true)?.Converter;

			return null;
		}

		/// <summary>
		/// Returns the value of the <see cref="DisplayMember"/> property of the item.
		/// </summary>
		/// <param name="item">The item.</param>
		protected object FilterItemOnProperty(object item)
		{
			return FilterItemOnProperty(item, _displayMember.BindingField);
		}

		/// <summary>
		/// Returns the value of the <paramref name="field"/> property of the item, or the item itself when
		/// <paramref name="field"/> is empty or not found.
		/// </summary>
		/// <param name="item">The item.</param>
		/// <param name="field">The name of the property.</param>
		protected object FilterItemOnProperty(object item, string field)
		{
			if (item == null || string.IsNullOrEmpty(field))
				return item;

			PropertyDescriptor property = null;
			if (_dataManager != null)
				property = _dataManager.GetItemProperties().Find(field, true);

			if (property == null)
				property = TypeDescriptor.GetProperties(item).Find(field, true);

			return property != null ? property.GetValue(item) : item;
		}

		/// <summary>
		/// Returns true when the data source has the property named by <paramref name="bindingMemberInfo"/>.
		/// </summary>
		internal bool BindingMemberInfoInDataManager(BindingMemberInfo bindingMemberInfo)
		{
			if (_dataManager == null)
				return false;

			return _dataManager.GetItemProperties().Find(bindingMemberInfo.BindingField, true) != null;
		}

		/// <summary>
		/// Returns the index of the first item whose text starts with, or matches, <paramref name="text"/>,
		/// searching after <paramref name="startIndex"/> and wrapping around.
		/// </summary>
		/// <param name="text">The text to look for.</param>
		/// <param name="items">The items to search.</param>
		/// <param name="startIndex">The index of the item before the first item to search; -1 searches from the beginning.</param>
		/// <param name="exact">true to match the whole text; false to match the start of the text.</param>
		/// <param name="ignoreCase">true to ignore the case.</param>
		/// <returns>The index of the item found, or -1.</returns>
		internal int FindStringInternal(string text, IList items, int startIndex, bool exact, bool ignoreCase = true)
		{
			if (text == null || items == null)
				return -1;

			var count = items.Count;
			if (count == 0)
				return -1;

			var culture = CultureInfo.CurrentCulture;
			for (var i = 1; i <= count; i++)
			{
				var index = (startIndex + i) % count;
				var itemText = GetItemText(items[index]);
				var found = exact
					? string.Compare(text, itemText, ignoreCase, culture) == 0
					: itemText.Length >= text.Length && string.Compare(text, 0, itemText, 0, text.Length, ignoreCase, culture) == 0;

				if (found)
					return index;
			}

			return -1;
		}

		internal bool GetListControlState(uint flag)
		{
			return listState[flag];
		}

		internal void SetListControlState(uint flag, bool value)
		{
			listState[flag] = value;
		}

		/// <summary>
		/// Returns the client representation of an item: its text, icon and tooltip.
		/// </summary>
		/// <param name="item">The item to render.</param>
		internal virtual object RenderItem(object item)
		{
			dynamic render = new DynamicObject();
			render.text = TextUtils.EscapeText(GetItemText(item), this.AllowHtml);

			if (_iconMember.Length > 0)
				render.icon = FilterItemOnProperty(item, _iconMember) as string;

			if (_toolTipMember.Length > 0)
				render.toolTip = Convert.ToString(FilterItemOnProperty(item, _toolTipMember), CultureInfo.CurrentCulture);

			return render;
		}

		/// <summary>
		/// Changes the item at the specified index.
		/// </summary>
		/// <param name="index">The index of the item.</param>
		/// <param name="value">The new item.</param>
		protected virtual void SetItemCore(int index, object value)
		{
		}

		/// <summary>
		/// Replaces all the items of the control.
		/// </summary>
		/// <param name="items">The new items.</param>
		protected abstract void SetItemsCore(IList items);

		/// <summary>
		/// Refreshes the item at the specified index.
		/// </summary>
		/// <param name="index">The index of the item.</param>
		protected virtual void RefreshItem(int index)
		{
		}

		/// <summary>
		/// Refreshes all the items of the control.
		/// </summary>
		protected virtual void RefreshItems()
		{
		}

		/// <summary>
		/// Binds the control to the data manager of the new binding context.
		/// </summary>
		/// <param name="e">An <see cref="EventArgs"/> that contains the event data.</param>
		protected override void OnBindingContextChanged(EventArgs e)
		{
			SetDataConnection(_dataSource, _displayMember, true);
			base.OnBindingContextChanged(e);
		}

		/// <summary>
		/// Releases the data connection and the resources used by the control.
		/// </summary>
		/// <param name="disposing">true to release both managed and unmanaged resources; false to release only unmanaged resources.</param>
		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				UnwireDataSource();
				SetDataManager(null);
			}

			base.Dispose(disposing);
		}

		#endregion

		#region Data Connection

		private void SetDataConnection(object newDataSource, BindingMemberInfo newDisplayMember, bool force)
		{
			if (listState[LISTSTATE_INSETDATACONNECTION])
				return;

			var dataSourceChanged = _dataSource != newDataSource;
			var displayMemberChanged = !_displayMember.Equals(newDisplayMember);

			listState[LISTSTATE_INSETDATACONNECTION] = true;
			try
			{
				if (force || dataSourceChanged || displayMemberChanged)
				{
					if (dataSourceChanged)
					{
						UnwireDataSource();
						_dataSource = newDataSource;
						WireDataSource();
					}

					_displayMember = newDisplayMember;

					// a data source that is still initializing is bound when it raises Initialized.
					CurrencyManager newManager = null;
					if (_dataSource != null && !listState[LISTSTATE_DATASOURCEINITHOOKED])
					{
						var context = this.BindingContext;
						if (context != null)
							newManager = context[_dataSource, _displayMember.BindingPath] as CurrencyManager;
					}

					var managerChanged = SetDataManager(newManager);

					if (_dataManager != null && _displayMember.BindingField.Length > 0 && !BindingMemberInfoInDataManager(_displayMember))
						throw new ArgumentException(SR.GetString("ListControlWrongDisplayMember"), "newDisplayMember");

					// the derived controls reload the items when the data source or the display member change;
					// a new manager for the same data source (new binding context) reloads them here.
					if (managerChanged && _dataManager != null && !dataSourceChanged && !displayMemberChanged)
						RefreshItems();
				}
			}
			finally
			{
				listState[LISTSTATE_INSETDATACONNECTION] = false;
			}

			if (dataSourceChanged)
				OnDataSourceChanged(EventArgs.Empty);

			if (displayMemberChanged)
				OnDisplayMemberChanged(EventArgs.Empty);
		}

		private bool SetDataManager(CurrencyManager manager)
		{
			if (_dataManager == manager)
				return false;

			if (_dataManager != null)
			{
				_dataManager.ItemChanged -= DataManager_ItemChanged;
				_dataManager.PositionChanged -= DataManager_PositionChanged;
			}

			_dataManager = manager;

			if (_dataManager != null)
			{
				_dataManager.ItemChanged += DataManager_ItemChanged;
				_dataManager.PositionChanged += DataManager_PositionChanged;
			}

			return true;
		}

		private void WireDataSource()
		{
			if (_dataSource is IComponent component)
				component.Disposed += DataSource_Disposed;

			if (_dataSource is ISupportInitializeNotification notification && !notification.IsInitialized)
			{
				notification.Initialized += DataSource_Initialized;
				listState[LISTSTATE_DATASOURCEINITHOOKED] = true;
			}
		}

		private void UnwireDataSource()
		{
			if (_dataSource is IComponent component)
				component.Disposed -= DataSource_Disposed;

			if (_dataSource is ISupportInitializeNotification notification && listState[LISTSTATE_DATASOURCEINITHOOKED])
				notification.Initialized -= DataSource_Initialized;

			listState[LISTSTATE_DATASOURCEINITHOOKED] = false;
		}

		private void DataSource_Initialized(object sender, EventArgs e)
		{
			if (_dataSource is ISupportInitializeNotification notification)
				notification.Initialized -= DataSource_Initialized;

			listState[LISTSTATE_DATASOURCEINITHOOKED] = false;
			SetDataConnection(_dataSource, _displayMember, true);
		}

		private void DataSource_Disposed(object sender, EventArgs e)
		{
			SetDataConnection(null, new BindingMemberInfo(string.Empty), true);
		}

		private void DataManager_ItemChanged(object sender, ItemChangedEventArgs e)
		{
			var dataManager = _dataManager;
			if (dataManager == null)
				return;

			Application.RunInContext(this, () =>
			{
				if (e.Index == -1)
				{
					SetItemsCore(dataManager.List);

					if (AllowSelection)
						SelectedIndex = dataManager.Position;
				}
				else if (e.Index < dataManager.Count)
				{
					SetItemCore(e.Index, dataManager[e.Index]);
				}
			});
		}

		private void DataManager_PositionChanged(object sender, EventArgs e)
		{
			var dataManager = _dataManager;
			if (dataManager == null || !AllowSelection)
				return;

			Application.RunInContext(this, () =>
			{
				if (SelectedIndex != dataManager.Position)
					SelectedIndex = dataManager.Position;
			});
		}

		#endregion
	}
}
