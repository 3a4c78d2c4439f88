using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using Wisej.Base;
using Wisej.Core;

namespace Wisej.Web
{
	/// <summary>
	/// Represents an entry in a ListView control.
	/// </summary>
	[DefaultProperty("Text")]
	[ToolboxItem(false)]
	[DesignTimeVisible(false)]
	[TypeConverter(typeof(ListViewItemConverter))]
	public class ListViewItem : ICloneable, IDisposable, IHasPropertyStore
	{
		private static int _foreColorKey = PropertyStore.NewKey;
		private static int _backColorKey = PropertyStore.NewKey;
		private static int _fontKey = PropertyStore.NewKey;
		private static int _rowHeightKey = PropertyStore.NewKey;

		private static int _controlKey = PropertyStore.NewKey;

		private static int _colSpanKey = PropertyStore.NewKey;
		private static int _rowSpanKey = PropertyStore.NewKey;

		private static int _nameKey = PropertyStore.NewKey;

		private static int _tooltipTextKey = PropertyStore.NewKey;

		private static int _tagKey = PropertyStore.NewKey;
		private static int _userDataKey = PropertyStore.NewKey;

		private static int _contextMenuKey = PropertyStore.NewKey;

		internal BitState32 itemState;

		/// <summary>
		/// Bit flags combined in the state field; each must stay a distinct power of two for
		/// GetItemState and SetItemState to work.
		/// </summary>
		internal const int ITEM_SELECTED = 0x01;
		internal const int ITEM_CHECKED = 0x08;
		internal const int ITEM_ALLOWHTML = 0x04;
		internal const int ITEM_EDITING = 0x40;
		internal const int ITEM_HIDDEN = 0x20;

		private string _text = null;
		private ListViewSubItemCollection _subItems = null;

		internal ImagePropertySettings _imageSettings = null;
		internal ImagePropertySettings _stateImageSettings = null;

		~ListViewItem() => Dispose(false);

		/// <summary>
		///  ListViewItem Constructor
		/// </summary>
		public ListViewItem() => Index = -1;

		/// <summary>
		///  ListViewItem Constructor - Creates a ListViewItem with the text
		/// </summary>
		public ListViewItem(string text) : this(text, -1) { }

		/// <summary>
		///  ListViewItem Constructor - Creates a ListViewItem with the text, and an
		///  array of subitem strings
		/// </summary>
		public ListViewItem(string[] items) : this(items, -1) { }

		/// <summary>
		///  ListViewItem Constructor - Creates a ListViewItem with the text, and
		///  imageIndex.
		/// </summary>
		public ListViewItem(string text, int imageIndex) : this()
		{
			this.Text = text;
			ImageSettings.ImageIndex = imageIndex;
		}

		/// <summary>
		///  ListViewItem Constructor - Creates a ListViewItem with an array of
		///  subitem strings, and imageIndex.
		/// </summary>
		public ListViewItem(string[] items, int imageIndex) : this()
		{
			ImageSettings.ImageIndex = imageIndex;
			if (items != null && items.Length > 0)
			{
				this._subItems = new ListViewSubItemCollection(this, items.Length);
				for (int i = 0; i < items.Length; i++)
				{
					this._subItems.Add(new ListViewSubItem(this, items[i]));
				}
			}
		}

		/// <summary>
		///  ListViewItem Constructor - Creates a ListViewItem with an array of
		///  subitem strings, imageIndex, text colors and font.
		/// </summary>
		public ListViewItem(string[] items, int imageIndex, Color foreColor, Color backColor, Font font) : this(items, imageIndex)
		{
			this.Font = font;
			this.ForeColor = foreColor;
			this.BackColor = backColor;
		}

		/// <summary>
		///  ListViewItem Constructor - Creates a ListViewItem with an array of
		///  subitem strings, and imageIndex.
		/// </summary>
		public ListViewItem(ListViewSubItem[] subItems, int imageIndex) : this()
		{
			ImageSettings.ImageIndex = imageIndex;
			if (subItems != null && subItems.Length > 0)
			{
				int n = subItems.Length;
				this._subItems = new ListViewSubItemCollection(this, n);
				for (int i = 0; i < n; i++)
				{
					subItems[i].Owner = this;
					this._subItems.Add(subItems[i]);
				}
			}
		}

		/// <summary>
		///  ListViewItem Constructor - Creates a ListViewItem with the text, and an
		///  array of subitem strings
		/// </summary>
		public ListViewItem(string text, string imageKey) : this()
		{
			this.Text = text;
			ImageSettings.ImageKey = imageKey;
		}

		/// <summary>
		///  ListViewItem Constructor - Creates a ListViewItem with an array of
		///  subitem strings, and imageIndex.
		/// </summary>
		public ListViewItem(string[] items, string imageKey) : this()
		{
			ImageSettings.ImageKey = imageKey;
			if (items != null && items.Length > 0)
			{
				this._subItems = new ListViewSubItemCollection(this, items.Length);
				for (int i = 0; i < items.Length; i++)
				{
					this._subItems.Add(new ListViewSubItem(this, items[i]));
				}
			}
		}

		/// <summary>
		///  ListViewItem Constructor - Creates a ListViewItem with an array of
		///  subitem strings, imageIndex, text colors and font.
		/// </summary>
		public ListViewItem(string[] items, string imageKey, Color foreColor, Color backColor, Font font) : this(items, imageKey)
		{
			Font = font;
			ForeColor = foreColor;
			BackColor = backColor;
		}

		/// <summary>
		///  ListViewItem Constructor - Creates a ListViewItem with an array of
		///  subitem strings, and imageIndex.
		/// </summary>
		public ListViewItem(ListViewSubItem[] subItems, string imageKey) : this()
		{
			ImageSettings.ImageKey = imageKey;
			if (subItems != null && subItems.Length > 0)
			{
				int n = subItems.Length;
				this._subItems = new ListViewSubItemCollection(this, n);
				for (int i = 0; i < n; i++)
				{
					subItems[i].Owner = this;
					this._subItems.Add(subItems[i]);
				}
			}
		}

		/// <summary>
		///  ListView reference
		/// </summary>
		[Browsable(false)]
		public ListView ListView { get; internal set; }

		/// <summary>
		///  Property store
		/// </summary>
		PropertyStore IHasPropertyStore.Properties { get; set; }

		/// <summary>
		///  Foreground color
		/// </summary>
		[SRCategory(nameof(SR.CatAppearance)), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public Color ForeColor
		{
			get
			{
				// Once subitems exist, subitem 0 holds the item's appearance; the item's own
				// stored colour is only used while there are no subitems.
				if (this._subItems != null && this._subItems.Count > 0)
				{
					return this._subItems[0].ForeColor;
				}
				else
				{
					// With no stored colour the value comes from the ListView, or Color.Empty
					// while the item is detached.
					return this.GetProperty<Color>(ListViewItem._foreColorKey, () => this.ListView == null ? Color.Empty : this.ListView.ForeColor);
				}
			}
			set
			{
				if (this._subItems != null && this._subItems.Count > 0)
				{
					this._subItems[0].ForeColor = value;
				}
				else
				{
					// SetProperty treats Color.Empty as the default, so Update runs only when the
					// stored value actually changes.
					if (this.SetProperty<Color>(ListViewItem._foreColorKey, value, Color.Empty))
						this.Update();
				}
			}
		}

		/// <summary>
		///  Background color
		/// </summary>
		[SRCategory(nameof(SR.CatAppearance)), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public Color BackColor
		{
			get
			{
				if (this._subItems != null && this._subItems.Count > 0)
				{
					return this._subItems[0].BackColor;
				}
				else
				{
					return this.GetProperty<Color>(ListViewItem._backColorKey, () => this.ListView == null ? Color.Empty : this.ListView.BackColor);
				}
			}
			set
			{
				if (this._subItems != null && this._subItems.Count > 0)
				{
					this._subItems[0].BackColor = value;
				}
				else
				{
					if (this.SetProperty<Color>(ListViewItem._backColorKey, value, Color.Empty))
						this.Update();
				}
			}
		}

		/// <summary>
		///  Font
		/// </summary>
		[Localizable(false), SRCategory(nameof(SR.CatAppearance)), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public Font Font
		{
			get
			{
				if (this._subItems != null && this._subItems.Count > 0)
				{
					return this._subItems[0].Font;
				}
				else
				{
					return this.GetProperty<Font>(ListViewItem._fontKey, () => this.ListView?.Font);
				}
			}
			set
			{
				if (this._subItems != null && this._subItems.Count > 0)
				{
					this._subItems[0].Font = value;
				}
				else
				{
					if (this.SetProperty<Font>(ListViewItem._fontKey, value, null))
						this.Update();
				}
			}
		}

		/// <summary>
		///  Whether the item is checked
		/// </summary>
		[DefaultValue(false)]
		public bool Checked
		{
			get { return this.GetItemState(ITEM_CHECKED); }
			set
			{
				if (Checked != value)
				{
					if (this.ListView == null)
						SetItemState(ITEM_CHECKED, value);
					else
					{
						// The ListView may veto the change; the state bit and the changed
						// notification happen only when OnItemCheckedChanging returns true.
						if (this.ListView.OnItemCheckedChanging(this, value) == value)
						{
							SetItemState(ITEM_CHECKED, value);
							this.ListView.OnItemCheckedChanged(this);
						}
					}
				}
			}
		}

		/// <summary>
		///  Whether the item is focused
		/// </summary>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public bool Focused
		{
			get
			{
				return this.ListView?.FocusedItem == this;
			}
			set
			{
				// Setting false never clears focus; any change only makes this item the focused
				// item.
				if (this.ListView != null && Focused != value)
					this.ListView.FocusedItem = this;
			}
		}

		/// <summary>
		///  Row height.
		/// </summary>
		public int RowHeight
		{
			// The theme default is computed on every read, even when a height is stored.
			get => this.GetProperty<int>(ListViewItem._rowHeightKey, GetThemeRowHeight());
			set
			{
				if (this.SetProperty<int>(ListViewItem._rowHeightKey, value, 0))
					this.Update();
			}
		}

		/// <summary>
		///  Returns true if the item has RowHeight set.
		/// </summary>
		internal bool HasRowHeight => this.HasProperty(ListViewItem._rowHeightKey);

		/// <summary>
		///  Used by the designer to determine if the RowHeight needs
		///  to be serialized.
		/// </summary>
		private bool ShouldSerializeRowHeight() => this.HasProperty(ListViewItem._rowHeightKey);

		/// <summary>
		///  Resets the RowHeight property to its default.
		/// </summary>
		private void ResetRowHeight()
		{
			this.RemoveProperty(ListViewItem._rowHeightKey);
			this.Update();
		}

		/// <summary>
		///  Gets the default RowHeight from the theme or defaults to 32px.
		/// </summary>
		private int GetThemeRowHeight()
		{
			if (this.ListView == null)
				return 32;

			string key = ((IWisejControl)this.ListView).AppearanceKey;
			var theme = this.ListView.GetTheme();
			// Falls back to 32 pixels when the theme has no rowHeight for this appearance key's
			// grid-view entry.
			return ((int?)ClientThemeReader.GetProperty(theme, key + "/grid-view", "rowHeight", "default")) ?? 32;
		}

		/// <summary>
		///  Embedded control. Only the first subitem contains the value.
		/// </summary>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public Control Control
		{
			get
			{
				if (this._subItems != null && this._subItems.Count > 0)
				{
					return this._subItems[0].Control;
				}

				return this.GetProperty<Control>(ListViewItem._controlKey, (Control)null);
			}
			set
			{
				if (this._subItems != null && this._subItems.Count > 0)
				{
					this._subItems[0].Control = value;
				}
				else
				{
					// The replaced control is disposed here, so the item owns the controls
					// assigned to it.
					var oldControl = this.Control;
					if (value != oldControl)
					{
						if (oldControl != null)
							oldControl.Dispose();

						if (value == null)
						{
							this.RemoveProperty(ListViewItem._controlKey);
						}
						else
						{
							this.SetProperty<Control>(ListViewItem._controlKey, value, null);
						}

						// The new control is created right away so it has a client id before the
						// row renders its widgetId.
						value?.CreateControl();
					}
				}
			}
		}

		/// <summary>
		///  Number of columns the cell spans.
		/// </summary>
		[Browsable(false)]
		[DefaultValue(1)]
		[SRCategory(nameof(SR.CatAppearance))]
		[SRDescription(nameof(SR.DataGridViewCellStyleColSpanDescr))]
		public int ColSpan
		{
			get
			{
				if (this._subItems != null && this._subItems.Count > 0)
				{
					return this._subItems[0].ColSpan;
				}

				return this.GetProperty<int>(ListViewItem._colSpanKey, 1);
			}
			set
			{
				if (this._subItems != null && this._subItems.Count > 0)
				{
					this._subItems[0].ColSpan = value;
				}
				else
				{
					// Spans are limited to 1..100; 1 is the default and is not rendered.
					if (value < 1 || value > 100)
					{
						throw new ArgumentOutOfRangeException(
							SR.GetString(SR.InvalidBoundArgument, "ColSpan", value, 1, 100));
					}

					if (this.SetProperty<int>(ListViewItem._colSpanKey, value, 1))
						this.Update();
				}
			}
		}

		/// <summary>
		///  Number of rows the cell spans.
		/// </summary>
		[Browsable(false)]
		[DefaultValue(1)]
		[SRCategory(nameof(SR.CatAppearance))]
		[SRDescription(nameof(SR.DataGridViewCellStyleRowSpanDescr))]
		public int RowSpan
		{
			get
			{
				if (this._subItems != null && this._subItems.Count > 0)
				{
					return this._subItems[0].RowSpan;
				}

				return this.GetProperty<int>(ListViewItem._rowSpanKey, 1);
			}

			set
			{
				if (this._subItems != null && this._subItems.Count > 0)
				{
					this._subItems[0].RowSpan = value;
				}
				else
				{
					if (value < 1 || value > 100)
					{
						throw new ArgumentOutOfRangeException(
							SR.GetString(SR.InvalidBoundArgument, "RowSpan", value, 1, 100));
					}

					if (this.SetProperty<int>(ListViewItem._rowSpanKey, value, 1))
						this.Update();
				}
			}
		}

		/// <summary>
		///  Whether the item is selected
		/// </summary>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public bool Selected
		{
			get { return GetItemState(ITEM_SELECTED); }
			set
			{
				if (Selected != value)
				{
					SetItemState(ITEM_SELECTED, value);
					this.ListView?.OnItemSelectedChanged(this);
				}
			}
		}

		/// <summary>
		///  Whether the item is in edit mode, for internal use.
		/// </summary>
		[Browsable(false)]
		public bool IsEditing
		{
			get { return GetItemState(ListViewItem.ITEM_EDITING); }
			internal set { SetItemState(ListViewItem.ITEM_EDITING, value); }
		}

		/// <summary>
		///  Whether the item has html
		/// </summary>
		[DefaultValue(false)]
		public bool AllowHtml
		{
			get { return GetItemState(ITEM_ALLOWHTML); }
			set { SetItemState(ITEM_ALLOWHTML, value); }

		}

		/// <summary>
		///  The text associated with the item
		/// </summary>
		[DefaultValue(""), Localizable(true), SRCategory(nameof(SR.CatAppearance)), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public string Text
		{
			get
			{
				if (this._subItems != null && this._subItems.Count > 0)
				{
					return this._subItems[0].Text;
				}
				else
				{
					return this._text ?? string.Empty;
				}
			}
			set
			{
				// An empty string is stored as null so that "" and null compare equal and never
				// trigger a redundant Update; the getter maps null back to "".
				if (value == string.Empty)
					value = null;

				if (this._subItems != null && this._subItems.Count > 0)
				{
					// The item's own text field is cleared because subitem 0 now owns the text and
					// a stale copy would never be read again.
					this._text = null;
					this._subItems[0].Text = value;
				}
				else
				{
					if (this._text != value)
					{
						this._text = value;
						this.Update();
					}
				}
			}
		}

		/// <summary>
		///  The item unique name.
		/// </summary>
		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public string Name
		{
			get
			{
				return this.GetProperty<string>(_nameKey, string.Empty);
			}
			set
			{
				value = value ?? string.Empty;
				this.SetProperty<string>(_nameKey, value, string.Empty);
			}
		}

		/// <summary>
		///  The index of the item within the collection.
		/// </summary>
		[Browsable(false)]
		public int Index { get; internal set; }

		/// <summary>
		/// Gets or sets the checked state through the owner <see cref="ListView"/>, which raises the check events.
		/// </summary>
		internal bool CheckedState
		{
			get { return this.Checked; }
			set { this.Checked = value; }
		}

		/// <summary>
		/// Returns true when the item was created for a row of the data source.
		/// </summary>
		internal bool IsDataBound { get; set; }

		/// <summary>
		/// Gets or sets whether the item is shown by the <see cref="ListView"/>.
		/// </summary>
		[DefaultValue(true)]
		public bool Visible
		{
			get { return !GetItemState(ITEM_HIDDEN); }
			set
			{
				if (Visible != value)
				{
					if (this.ListView == null)
						SetItemState(ITEM_HIDDEN, !value);
					else
						this.ListView.SetItemState(this.Index, ListView.ItemStateHidden, !value, true, this);
				}
			}
		}

		/// <summary>
		/// Gets or sets the text to display when the mouse is paused over the control. Specifies the ToolTip text for the item.
		/// Returns the specified text.
		/// </summary>
		[DefaultValue("")]
		[SRCategory(nameof(SR.CatAppearance))]
		public string ToolTipText
		{
			get
			{
				return this.GetProperty<string>(_tooltipTextKey, string.Empty);
			}

			set
			{
				value = value ?? string.Empty;
				// ToolTipText normalises null to "" but stores against a null default, so an
				// explicitly set empty tooltip is still stored and rendered, unlike one never set.
				if (this.SetProperty<string>(_tooltipTextKey, value, null))
					this.Update();
			}
		}

		private string ToolTipTextInternal
		{
			get
			{
				// Null here means no tooltip was ever set, which Render uses to skip the tooltips
				// entry.
				return this.GetProperty<string>(_tooltipTextKey, (string)null);
			}
		}

		/// <summary>
		///  Gets/sets the object that contains data about the control.
		///  Provides quick access to the TAG property.
		/// </summary>
		[
		Bindable(true),
		DefaultValue(null),
		SRCategory(nameof(SR.CatData)),
		Localizable(false),
		TypeConverter(typeof(StringConverter)),
		SRDescription(nameof(SR.ControlTagDescr))
		]
		public object Tag
		{
			get
			{
				return this.GetProperty<object>(ListViewItem._tagKey, null);
			}
			set
			{
				this.SetProperty<object>(ListViewItem._tagKey, value, null);
			}
		}

		/// <summary>
		///  Gets/sets a user-defined data object to associate it with the row.
		///  If left empty, Wisej will automatically create a DynamicObject as the
		///  user data instance.
		/// </summary>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public object UserData
		{
			get
			{
				// The DynamicObject is created lazily and stored on first read, so later reads
				// return the same instance.
				return this.GetProperty<object>(ListViewItem._userDataKey, () =>
				{
					object o = new DynamicObject();
					this.SetProperty<object>(ListViewItem._userDataKey, o, null);
					return o;
				});
			}
		}

		/// <summary>
		/// Gets or sets the shortcut menu associated with the item.
		/// </summary>
		[
		Browsable(true),
		DefaultValue(null),
		SRCategory(nameof(SR.CatBehavior)),
		SRDescription(nameof(SR.ControlContextMenuDescr))
		]
		public virtual ContextMenu ContextMenu
		{
			get
			{
				return this.GetProperty<ContextMenu>(ListViewItem._contextMenuKey, (ContextMenu)null);
			}
			set
			{
				ContextMenu oldValue = this.GetProperty<ContextMenu>(ListViewItem._contextMenuKey, (ContextMenu)null);
				if (oldValue != value)
				{
					if (oldValue != null)
					{
						// The handler on the old menu is detached so a later dispose of that menu
						// cannot clear the newer one.
						oldValue.Disposed -= new EventHandler(ContextMenu_Disposed);
					}

					if (value == null)
					{
						this.RemoveProperty(ListViewItem._contextMenuKey);
					}
					else
					{
						this.SetProperty<ContextMenu>(ListViewItem._contextMenuKey, value, null);
					}

					if (value != null)
					{
						value.Disposed += new EventHandler(ContextMenu_Disposed);
					}
				}
			}
		}

		private void ContextMenu_Disposed(object sender, EventArgs e)
		{
			// Drops the reference to a disposed menu so the item never shows it.
			this.RemoveProperty(ListViewItem._contextMenuKey);
		}

		/// <summary>
		///  The item subitems collection
		/// </summary>
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[SRCategory(nameof(SR.CatData)), SRDescription(nameof(SR.ListViewItemSubItemsDescr))]
		public ListViewSubItemCollection SubItems => (this._subItems = this._subItems ?? new ListViewSubItemCollection(this));

		/// <summary>
		///  Returns true if the item has subitems.
		/// </summary>
		internal bool HasSubitems => this._subItems != null && this._subItems.Count > 0;

		/// <summary>
		///  The image name or index of the image assigned to the item.
		/// </summary>
		[Localizable(true),
		  TypeConverter("Wisej.Design.ImageSourceConverter, Wisej.Framework.Design, Version=3.0.0.0, Culture=neutral, PublicKeyToken=17bef35e11b84171"),
		  SRCategory(nameof(SR.CatAppearance)),
		  SRDescription(nameof(SR.ListViewItemImageSourceDescr)),
		  RefreshProperties(RefreshProperties.Repaint),
		  Editor("Wisej.Design.ImageSourceEditor, Wisej.Framework.Design, Version=3.0.0.0, Culture=neutral, PublicKeyToken=17bef35e11b84171", typeof(System.Drawing.Design.UITypeEditor))]
		public string ImageSource
		{
			get
			{
				if (this._imageSettings != null)
					return this._imageSettings.ImageSource;

				return null;
			}
			set
			{
				this.ImageSettings.ImageSource = value;
			}
		}

		/// <summary>
		///  Returns true if the cell ImageSource needs to be serialized.
		/// </summary>
		private bool ShouldSerializeImageSource()
		{
			return this._imageSettings != null && this._imageSettings.ShouldSerializeImageSource();
		}

		/// <summary>
		///  Resets the ImageSource property to its default value.
		/// </summary>
		private void ResetImageSource()
		{
			if (this._imageSettings != null)
				this._imageSettings.ResetImageSource();
		}

		/// <summary>
		/// The index of the image (ImageIndex) assigned to the item.
		/// </summary>
		[DefaultValue(-1),
		 Localizable(true),
		 TypeConverter(typeof(ImageIndexConverter)),
		 SRCategory(nameof(SR.CatAppearance)),
		 SRDescription(nameof(SR.ListViewItemImageIndexDescr)),
		 RefreshProperties(RefreshProperties.Repaint),
		 Editor("Wisej.Design.ImageIndexEditor, Wisej.Framework.Design, Version=3.0.0.0, Culture=neutral, PublicKeyToken=17bef35e11b84171", typeof(System.Drawing.Design.UITypeEditor))
		]
		public int ImageIndex
		{
			get
			{
				return this.GetImageIndex();
			}
			set
			{
				this.SetImageIndex(value);
			}
		}

		/// <summary>
		///  Returns the current image index.
		/// </summary>
		private int GetImageIndex()
		{
			if (this._imageSettings != null)
				return this._imageSettings.ImageIndex;

			return -1;
		}

		/// <summary>
		///  Sets the cell image list index.
		/// </summary>
		private void SetImageIndex(int value)
		{
			// Settings are created only for a real index (above -1); setting -1 on an item with no
			// image settings allocates nothing.
			if (this._imageSettings != null || value > -1)
				this.ImageSettings.ImageIndex = value;
		}

		/// <summary>
		///  The key of the ImageList image (ImageKey) for this item.
		/// </summary>
		[
		DefaultValue(""),
		Localizable(true),
		TypeConverter(typeof(ImageKeyConverter)),
		SRCategory(nameof(SR.CatAppearance)),
		SRDescription(nameof(SR.ListViewItemImageIndexDescr)),
		RefreshProperties(RefreshProperties.Repaint),
		Editor("Wisej.Design.ImageIndexEditor, Wisej.Framework.Design, Version=3.0.0.0, Culture=neutral, PublicKeyToken=17bef35e11b84171", typeof(System.Drawing.Design.UITypeEditor))
		]
		public string ImageKey
		{
			get
			{
				return this.GetImageKey();
			}
			set
			{
				this.SetImageKey(value);
			}
		}

		/// <summary>
		///  Returns the current image key.
		/// </summary>
		private string GetImageKey()
		{
			if (this._imageSettings != null)
				return this._imageSettings.ImageKey;

			return string.Empty;
		}

		/// <summary>
		///  Sets the cell image list key.
		/// </summary>
		private void SetImageKey(string value)
		{
			// Likewise a null or empty key does not create image settings.
			if (this._imageSettings != null || !string.IsNullOrEmpty(value))
				this.ImageSettings.ImageKey = value;
		}

		/// <summary>
		///  The image name or index of the image assigned to the item.
		/// </summary>
		[Localizable(true),
		  TypeConverter("Wisej.Design.ImageSourceConverter, Wisej.Framework.Design, Version=3.0.0.0, Culture=neutral, PublicKeyToken=17bef35e11b84171"),
		  SRCategory(nameof(SR.CatAppearance)),
		  SRDescription(nameof(SR.ListViewItemImageSourceDescr)),
		  RefreshProperties(RefreshProperties.Repaint),
		  Editor("Wisej.Design.ImageSourceEditor, Wisej.Framework.Design, Version=3.0.0.0, Culture=neutral, PublicKeyToken=17bef35e11b84171", typeof(System.Drawing.Design.UITypeEditor))]
		public string StateImageSource
		{
			get
			{
				if (this._stateImageSettings != null)
					return this._stateImageSettings.ImageSource;

				return null;
			}
			set
			{
				this.StateImageSettings.ImageSource = value;
			}
		}

		/// <summary>
		///  Returns true if the cell ImageSource needs to be serialized.
		/// </summary>
		private bool ShouldSerializeStateImageSource()
		{
			return _stateImageSettings != null && this._stateImageSettings.ShouldSerializeImageSource();
		}

		/// <summary>
		///  Resets the ImageSource property to its default value.
		/// </summary>
		private void ResetStateImageSource()
		{
			if (this._stateImageSettings != null)
				this._stateImageSettings.ResetImageSource();
		}

		/// <summary>
		/// The index of the image (ImageIndex) assigned to the item.
		/// </summary>
		[DefaultValue(-1),
		 Localizable(true),
		 TypeConverter(typeof(ImageIndexConverter)),
		 SRCategory(nameof(SR.CatAppearance)),
		 SRDescription(nameof(SR.ListViewItemImageIndexDescr)),
		 RefreshProperties(RefreshProperties.Repaint),
		 Editor("Wisej.Design.ImageIndexEditor, Wisej.Framework.Design, Version=3.0.0.0, Culture=neutral, PublicKeyToken=17bef35e11b84171", typeof(System.Drawing.Design.UITypeEditor))
		]
		public int StateImageIndex
		{
			get
			{
				return this.GetStateImageIndex();
			}
			set
			{
				this.SetStateImageIndex(value);
			}
		}

		/// <summary>
		///  Returns the current image index.
		/// </summary>
		private int GetStateImageIndex()
		{
			if (this._stateImageSettings != null)
				return this._stateImageSettings.ImageIndex;

			return -1;
		}

		/// <summary>
		///  Sets the cell image list index.
		/// </summary>
		private void SetStateImageIndex(int value)
		{
			if (this._stateImageSettings != null || value > -1)
				this.StateImageSettings.ImageIndex = value;
		}

		/// <summary>
		///  The key of the ImageList image (ImageKey) for this item.
		/// </summary>
		[
		DefaultValue(""),
		Localizable(true),
		TypeConverter(typeof(ImageKeyConverter)),
		SRCategory(nameof(SR.CatAppearance)),
		SRDescription(nameof(SR.ListViewItemImageIndexDescr)),
		RefreshProperties(RefreshProperties.Repaint),
		Editor("Wisej.Design.ImageIndexEditor, Wisej.Framework.Design, Version=3.0.0.0, Culture=neutral, PublicKeyToken=17bef35e11b84171", typeof(System.Drawing.Design.UITypeEditor))
		]
		public string StateImageKey
		{
			get
			{
				return this.GetStateImageKey();
			}
			set
			{
				this.SetStateImageKey(value);
			}
		}

		/// <summary>
		///  Returns the current image key.
		/// </summary>
		private string GetStateImageKey()
		{
			if (this._stateImageSettings != null)
				return this._stateImageSettings.ImageKey;

			return string.Empty;
		}

		/// <summary>
		///  Sets the cell image list key.
		/// </summary>
		private void SetStateImageKey(string value)
		{
			if (this._stateImageSettings != null || !string.IsNullOrEmpty(value))
				this.StateImageSettings.ImageKey = value;
		}

		/// <summary>
		/// What image list this item will use, if any
		/// Item not linked to image list until it belongs to a listview
		/// </summary>
		[Browsable(false)]
		public ImageList ImageList
		{
			get
			{
				ListView listview = this.ListView;
				if (listview != null)
				{
					// Large views prefer LargeImageList and small views SmallImageList, each
					// falling back to the other; other views get no image list.
					switch (listview.View)
					{
						case View.LargeIcon:
						case View.Tile:
							return listview.LargeImageList ?? listview.SmallImageList;
						case View.Details:
						case View.SmallIcon:
							return listview.SmallImageList ?? listview.LargeImageList;
					}
				}

				return null;
			}
		}

		/// <summary>
		///  Image properties.
		/// </summary>
		internal virtual ImagePropertySettings ImageSettings
		{
			get
			{
				if (this._imageSettings == null)
					this._imageSettings = new ListViewItemImageProperties(this);

				return this._imageSettings;
			}
		}

		private class ListViewItemImageProperties : ImagePropertySettings
		{
			private readonly ListViewItem item;

			public ListViewItemImageProperties(ListViewItem owner) : base(owner)
			{
				this.item = owner;
			}

			public override ImageList ImageList
			{
				get
				{
					return this.item?.ImageList;
				}
				// The image list always comes from the owning ListView, so assignments through the
				// settings are ignored.
				set
				{
				}
			}

			protected override void Update()
			{
				this.item?.Update();
			}
		}

		/// <summary>
		/// What image list this item will use, if any
		/// Item not linked to image list until it belongs to a listview
		/// </summary>
		[Browsable(false)]
		public ImageList StateImageList
		{
			get
			{
				return this.ListView?.StateImageList;
			}
		}

		/// <summary>
		///  State image properties.
		/// </summary>
		internal ImagePropertySettings StateImageSettings
		{
			get
			{
				if (this._stateImageSettings == null)
					this._stateImageSettings = new ListViewItemStateImageProperties(this);

				return this._stateImageSettings;
			}
		}

		private class ListViewItemStateImageProperties : ImagePropertySettings
		{
			private readonly ListViewItem item;

			public ListViewItemStateImageProperties(ListViewItem owner) : base(owner)
			{
				this.item = owner;
			}

			public override ImageList ImageList
			{
				get
				{
					return this.item?.StateImageList;
				}
				set
				{
				}
			}

			protected override void Update()
			{
				this.item?.Update();
			}
		}

		/// <summary>
		///  Returns true of any of the properties was set.
		/// </summary>
		internal bool HasProperties => PropertyStoreExtensions.HasProperties(this);

		/// <summary>
		///  Returns the foreground color without querying all the
		///  way up to the container.
		/// </summary>
		internal Color ForeColorInternal
		{
			get => this.GetProperty<Color>(ListViewItem._foreColorKey, Color.Empty);
		}

		/// <summary>
		///  Returns the background color without querying all the
		///  way up to the container.
		/// </summary>
		internal Color BackColorInternal
		{
			get => this.GetProperty<Color>(ListViewItem._backColorKey, Color.Empty);
		}

		/// <summary>
		///  Returns the font without querying all the
		///  way up to the container.
		/// </summary>
		internal Font FontInternal
		{
			get => this.GetProperty<Font>(ListViewItem._fontKey, (Font)null);
		}

		/// <summary>
		/// Calls the ListView.OnItemUpdated method passing itself.
		/// </summary>
		internal void Update()
		{
			this.ListView?.OnItemUpdated(this);
		}

		/// <summary>
		/// Removes the item from its parent list view.
		/// </summary>
		public virtual void Remove()
		{
			this.ListView?.Items.Remove(this);
		}

		/// <summary>
		/// Puts the item into edit (label edit) mode.
		/// </summary>
		public void BeginEdit()
		{
			var c = this.ListView;
			// Editing starts only for an item that has an index and belongs to a live ListView.
			if (this.Index >= 0 && c != null && !c.IsDisposed)
			{
				c.BeginEdit(this);
			}
		}

		/// <summary>
		/// Ensures this item is visible within its associated control.
		/// </summary>
		public virtual void EnsureVisible()
		{
			this.ListView?.EnsureVisible(Index);
		}

		internal bool GetItemState(int flag)
		{
			// Works as a single-bit test because every ITEM_ flag is a distinct power of two.
			return itemState[flag];
		}

		internal void SetItemState(int flag, bool value)
		{
			itemState[flag] = value;
		}

		/// <summary>
		/// Returns a copy of this item.
		/// </summary>
		public virtual object Clone()
		{
			// Requires a public parameterless constructor on the runtime type, including
			// subclasses.
			ListViewItem newItem = (ListViewItem)Activator.CreateInstance(this.GetType());

			// toss all our properties (fonts,etc) into the cloned item.
			newItem.CloneProperties(this, new[] {
				ListViewItem._backColorKey,
				ListViewItem._colSpanKey,
				ListViewItem._rowSpanKey,
				ListViewItem._rowHeightKey,
				ListViewItem._fontKey,
				ListViewItem._foreColorKey,
				ListViewItem._nameKey,
				ListViewItem._rowSpanKey,
				ListViewItem._tooltipTextKey,
				ListViewItem._tagKey
			});

			// Text is assigned after CloneProperties; if the clone later gains subitems, the first
			// AddRange creates subitem 0 from this text and the copied item colours and font.
			newItem.Text = Text;
			// The clone has no ListView yet, so setting Checked only flips the state bit and
			// raises no checking events.
			newItem.Checked = Checked;
			newItem.ImageIndex = ImageIndex;
			newItem.ImageKey = ImageKey;

			if (HasSubitems)
			{
				var subitems = this.SubItems;
				// Subitem 0 is the item itself and its text is copied through Text above, so only
				// subitems 1..Count-1 are cloned; for 4 subitems this creates 3.
				var newSubitems = new ListViewSubItem[subitems.Count - 1];
				for (int i = 0; i < newSubitems.Length; i++)
				{
					var subitem = subitems[i + 1];
					// The clones are built with a null owner and the Internal values, so only
					// explicitly set colours and font are copied, not values inherited from the
					// source ListView; AddRange then assigns the new owner.
					newSubitems[i] = new ListViewSubItem(null, subitem.Text,
						subitem.ForeColorInternal, subitem.BackColorInternal, subitem.FontInternal);
					newSubitems[i].Tag = subitem.Tag;
				}

				newItem.SubItems.AddRange(newSubitems);

				var newFirst = newItem.SubItems[0];
				newFirst.ForeColor = subitems[0].ForeColorInternal;
				newFirst.BackColor = subitems[0].BackColorInternal;
				newFirst.Font = subitems[0].FontInternal;
			}

			return newItem;
		}

		public override string ToString()
		{
			return "ListViewItem: {" + Text + ", Checked: " + Checked + ", Selected: " + Selected + "}";
		}

		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}

		protected virtual void Dispose(bool disposing)
		{
			if (disposing)
			{
				// Removing from the ListView first detaches the item before its subitems are
				// cleared and disposed.
				this.ListView?.Items.Remove(this);

				// Clear(true) unowns and disposes every subitem, including subitem 0.
				this._subItems?.Clear(true);
				this._subItems = null;

				var menu = this.GetProperty<ContextMenu>(_contextMenuKey, (ContextMenu)null);
				if (menu != null)
				{
					menu.Disposed -= new EventHandler(ContextMenu_Disposed);
				}

				// Only Tag and UserData are disposed here; the stored context menu is left to its
				// owner, with the Disposed handler detached above.
				this.DisposeProperties(ListViewItem._tagKey, ListViewItem._userDataKey);
			}
		}

		internal object Render()
		{
			var config = new DynamicObject();
			this.Render(config);
			return config;
		}

		internal virtual void Render(dynamic config)
		{
			var properties = ((IHasPropertyStore)this).Properties;
			dynamic data = new DynamicObject(4);
			var styles = new DynamicObject(4);

			if (this._imageSettings != null)
				data.icon = this._imageSettings.GetSource();
			if (this._stateImageSettings != null)
				data.stateIcon = this._stateImageSettings.GetSource();

			// the text is added as subitem 0 while the actual subitems start at 1.
			data["0"] = Base.TextUtils.EscapeTextInternal(Text, AllowHtml, false, false);

			// Render assumes the item belongs to a ListView; it dereferences ListView without a
			// null check.
			if (this.ListView.CheckBoxes)
				data.@checked = Checked;

			if (this.ListView.ShowItemToolTips)
			{
				string toolTipText = this.ToolTipTextInternal;
				if (toolTipText != null)
				{
					var toolTips = new DynamicObject(1);
					toolTips["0"] = toolTipText;
					config.tooltips = toolTips;
				}
			}

			// render the optional properties for subitems[0],
			// which refers to the item.
			if (this._subItems?.Count > 0)
			{
				// With subitems, subitem 0 carries the item's style under key "0"; otherwise the
				// item's own stored properties are rendered there.
				this._subItems[0].RenderStyle("0", styles);
			}
			else if (properties != null && !properties.IsEmpty)
			{
				dynamic cell = new DynamicObject();
				properties.Render<Font>((object)cell, "font", ListViewItem._fontKey, (o) => o != null);
				properties.Render<Color>((object)cell, "color", ListViewItem._foreColorKey, (o) => !o.IsEmpty);
				properties.Render<Color>((object)cell, "backgroundColor", ListViewItem._backColorKey, (o) => !o.IsEmpty);

				if (this.Control is IWisejControl iw)
				{
					cell.widgetId = iw.Id;
					cell.widgetDock = ((Control)iw).Dock;
				}

				// Spans of 1 are the default and are left out of the cell style.
				properties.Render<int>((object)cell, "colSpan", ListViewItem._colSpanKey, (o) => o > 1);
				properties.Render<int>((object)cell, "rowSpan", ListViewItem._rowSpanKey, (o) => o > 1);

				// The style entry is emitted only if at least one property was rendered.
				if (cell.IsEmpty == false)
					styles["0"] = cell;
			}

			this.RenderSubItems(data, styles);

			// render the custom row height.
			properties?.Render<int>((object)config, "height", ListViewItem._rowHeightKey);

			config.data = data;
			if (styles.IsEmpty == false)
				config.styles = styles;
		}

		/// <summary>
		///  Renders the indexed subitems, with their styles for report view
		///  or without styles for the other views.
		/// </summary>
		private void RenderSubItems(DynamicObject data, DynamicObject styles)
		{
			if (this._subItems == null || this._subItems.Count < 2)
				return;

			// Only the Details view sends per-cell styles; other views send text only.
			var details = ListView.View == Wisej.Web.View.Details;

			// start with the 2nd item since the 1st one belongs to Item.
			for (int i = 1; i < this._subItems.Count; i++)
			{
				if (details)
					this._subItems[i].Render(i.ToString(), data, styles);
				else
					this._subItems[i].Render(i.ToString(), data, null);
			}
		}

		///////////////////////////////////////////////////////////////////////////

		[ListBindable(false)]
		public class ListViewSubItemCollection : IList, ICollection, IEnumerable, IList<ListViewItem.ListViewSubItem>, ICollection<ListViewItem.ListViewSubItem>, IEnumerable<ListViewItem.ListViewSubItem>
		{
			private ListViewItem owner;
			private List<ListViewItem.ListViewSubItem> list;

			internal ListViewSubItemCollection(ListViewItem owner)
			{
				this.owner = owner;
				this.list = new List<ListViewItem.ListViewSubItem>();
				// Creating the collection moves the item's own text and explicitly set colours and
				// font into subitem 0, so from then on the item properties read and write through
				// subitem 0 and the item's own stored values are no longer consulted.
				this.list.Add(new ListViewSubItem(owner, owner.Text, owner.ForeColorInternal, owner.BackColorInternal, owner.FontInternal));
			}

			internal ListViewSubItemCollection(ListViewItem owner, int capacity)
			{
				this.owner = owner;
				this.list = new List<ListViewSubItem>(capacity);
			}

			/// <returns>
			///     The number of items in the collection.
			/// </returns>
			[Browsable(false)]
			public int Count => this.list.Count;

			/// <returns>
			/// value indicating whether the collection is read-only
			/// </returns>
			public bool IsReadOnly => false;

			/// <summary>
			/// specified index
			/// </summary>
			public ListViewItem.ListViewSubItem this[int index]
			{
				get
				{
					// Indexes outside 0..Count-1 throw ArgumentOutOfRangeException.
					if (index < 0 || index >= Count)
					{
						throw new ArgumentOutOfRangeException(nameof(index));
					}

					return this.list[index];
				}

				set
				{
					if (index < 0 || index >= this.list.Count)
					{
						throw new ArgumentOutOfRangeException(nameof(index), SR.GetString(SR.InvalidArgument, nameof(index), index));
					}

					// The replaced subitem keeps its Owner and the new one's Owner is not set
					// here.
					this.list[index] = value;
					this.owner.Update();
				}
			}

			/// <summary>
			///  Retrieves the subitem with the specified key.
			/// </summary>
			public ListViewSubItem this[string key]
			{
				get
				{
					if (string.IsNullOrEmpty(key))
					{
						return null;
					}

					int index = IndexOfKey(key);
					if (!IsValidIndex(index))
					{
						return null;
					}
					else
					{
						return this.list[index];
					}
				}
			}

			public ListViewSubItem Add(string text)
			{
				return Add(new ListViewSubItem(this.owner, text));
			}

			/// <summary>
			/// which can add the item with specified text and text appearance
			/// </summary>
			public ListViewSubItem Add(string text, Color foreColor, Color backColor, Font font)
			{
				return Add(new ListViewSubItem(this.owner, text, foreColor, backColor, font));
			}

			/// <summary>
			/// which can accept specified ListViewItem instance
			/// </summary>
			public ListViewSubItem Add(ListViewSubItem item)
			{
				// Add takes ownership of the subitem without checking for an existing owner,
				// unlike Insert.
				item.Owner = owner;
				this.list.Add(item);

				this.owner.Update();

				return item;
			}

			public void AddRange(string[] items)
			{
				if (items == null)
					throw new ArgumentNullException(nameof(items));

				foreach (string text in items)
				{
					// Null strings in the array are skipped, so the collection can end up shorter
					// than the input.
					if (text != null)
						list.Add(new ListViewSubItem(this.owner, text));
				}

				this.owner.Update();
			}

			public void AddRange(string[] items, Color foreColor, Color backColor, Font font)
			{
				if (items == null)
					throw new ArgumentNullException(nameof(items));

				foreach (string text in items)
				{
					if (text != null)
						list.Add(new ListViewSubItem(owner, text, foreColor, backColor, font));
				}

				this.owner.Update();
			}

			public void AddRange(ListViewSubItem[] items)
			{
				if (items == null)
					throw new ArgumentNullException(nameof(items));

				// An empty array adds nothing and skips the Update.
				if (items.Length == 0)
					return;

				foreach (var item in items)
				{
					item.Owner = this.owner;
					this.list.Add(item);
				}

				this.owner.Update();
			}

			public void Clear()
			{
				Clear(false);
			}

			public void Clear(bool dispose)
			{
				// The list is emptied before owners are cleared, so a subitem's Dispose, which
				// removes itself from its owner's SubItems, finds nothing left to remove.
				var items = this.list.ToArray();
				this.list.Clear();
				this.list.TrimExcess();

				foreach (var item in items)
				{
					// Clear does not call owner.Update.
					item.Owner = null;
					if (dispose)
						item.Dispose();
				}
			}

			public bool Contains(ListViewSubItem item)
			{
				return this.list.Contains(item);
			}

			/// <summary>
			///  Determines if the collection contains a subitem with the
			///  specified key.
			/// </summary>
			public bool ContainsKey(string key)
			{
				return IsValidIndex(IndexOfKey(key));
			}


			/// <summary>
			/// Returns the collection index of the specified subitem.
			/// </summary>
			public int IndexOf(ListViewSubItem subitem)
			{
				return this.list.IndexOf(subitem);
			}

			/// <summary>
			///  Retrieves the zero-based index of the first subitem with the
			///  specified key, or -1 if not found.
			/// </summary>
			public int IndexOfKey(string key)
			{
				if (string.IsNullOrEmpty(key))
				{
					return -1; // we dont support empty or null keys.
				}

				// Names are matched case-insensitively with the invariant culture; the first match
				// wins when names repeat.
				return this.list.FindIndex(o => string.Equals(o.Name, key, StringComparison.InvariantCultureIgnoreCase));
			}

			public ListViewSubItem Insert(int index, ListViewSubItem item)
			{
				if (index < 0 || index > Count)
				{
					throw new ArgumentOutOfRangeException(nameof(index), SR.GetString(SR.InvalidArgument, nameof(index), index));
				}

				// A subitem already owned by a different item is rejected; re-inserting one this
				// item already owns is allowed.
				if (item.Owner != null && item.Owner != owner)
				{
					throw new ArgumentException(SR.GetString(SR.OnlyOneControl, item.Text), nameof(item));
				}

				item.Owner = this.owner;
				this.list.Insert(index, item);

				this.owner.Update();



				return item;
			}

			public ListViewSubItem Insert(int index, string text)
			{
				return Insert(index, new ListViewSubItem(this.owner, text));
			}

			public ListViewSubItem Insert(int index, string key, string text)
			{
				return Insert(index, new ListViewSubItem(this.owner, text) { Name = key });
			}

			public void Remove(ListViewSubItem item)
			{
				int index = IndexOf(item);
				if (IsValidIndex(index))
					RemoveAt(index);
			}

			public void RemoveAt(int index)
			{
				// An invalid index throws from the underlying List before anything changes.
				var item = this.list[index];

				this.list.RemoveAt(index);
				item.Owner = null;

				this.owner.Update();
			}


			public void RemoveByKey(string key)
			{
				int index = IndexOfKey(key);
				if (IsValidIndex(index))
					RemoveAt(index);
			}

			#region IList

			void System.Collections.IList.Remove(object subitem)
			{
				if (subitem is ListViewSubItem)
				{
					Remove((ListViewSubItem)subitem);
				}
			}

			void System.Collections.Generic.IList<ListViewItem.ListViewSubItem>.Insert(int index, ListViewItem.ListViewSubItem subitem)
			{
				Insert(index, subitem);
			}

			int System.Collections.IList.Add(object subitem)
			{
				if (!(subitem is ListViewSubItem))
				{
					throw new ArgumentException(SR.GetString(SR.ListViewSubItemCollectionInvalidArgument));
				}

				Add((ListViewSubItem)subitem);
				// The returned index is the last position because Add always appends.
				return this.list.Count - 1;
			}

			bool System.Collections.IList.Contains(object subitem)
			{
				if (!(subitem is ListViewSubItem))
				{
					return false;
				}

				return Contains((ListViewSubItem)subitem);
			}

			int System.Collections.IList.IndexOf(object subitem)
			{
				if (!(subitem is ListViewSubItem))
				{
					return -1;
				}

				return IndexOf((ListViewSubItem)subitem);
			}

			void System.Collections.IList.Insert(int index, object subitem)
			{
				Insert(index, (ListViewSubItem)subitem);
			}

			bool System.Collections.IList.IsFixedSize => false;

			object System.Collections.IList.this[int index]
			{
				get
				{
					return this[index];
				}
				set
				{
					this[index] = (ListViewSubItem)value;
				}
			}

			#endregion

			#region ICollection

			bool ICollection.IsSynchronized => false;

			object ICollection.SyncRoot => this;

			void ICollection<ListViewItem.ListViewSubItem>.Add(ListViewItem.ListViewSubItem item)
			{
				Add(item);
			}

			void ICollection<ListViewItem.ListViewSubItem>.CopyTo(ListViewItem.ListViewSubItem[] array, int arrayIndex)
			{
				this.list.CopyTo(array, arrayIndex);
			}

			bool ICollection<ListViewItem.ListViewSubItem>.Remove(ListViewItem.ListViewSubItem subitem)
			{
				int index = IndexOf(subitem);
				if (!IsValidIndex(index))
					return false;

				RemoveAt(index);
				return true;
			}


			public void CopyTo(Array dest, int index)
			{
				// Nothing is copied, and the destination is not validated, when the collection is
				// empty.
				if (this.list.Count > 0)
				{
					((ICollection)this.list).CopyTo(dest, index);
				}
			}

			#endregion

			private bool IsValidIndex(int index)
			{
				if (index < 0)
					return false;
				else
					return index < Count;
			}

			public IEnumerator<ListViewSubItem> GetEnumerator()
			{
				return this.list.GetEnumerator();
			}

			IEnumerator IEnumerable.GetEnumerator()
			{
				return this.list.GetEnumerator();
			}
		}

		///////////////////////////////////////////////////////////////////////////

		[ToolboxItem(false)]
		[DefaultProperty("Text")]
		[DesignTimeVisible(false)]
		public class ListViewSubItem : IDisposable, IHasPropertyStore
		{
			private static int _foreColorKey = PropertyStore.NewKey;
			private static int _backColorKey = PropertyStore.NewKey;
			private static int _fontKey = PropertyStore.NewKey;
			private static int _tagKey = PropertyStore.NewKey;

			private static int _controlKey = PropertyStore.NewKey;

			private static int _colSpanKey = PropertyStore.NewKey;
			private static int _rowSpanKey = PropertyStore.NewKey;

			private static int _userDataKey = PropertyStore.NewKey;
			private static int _allowHtmlKey = PropertyStore.NewKey;
			private static int _nameKey = PropertyStore.NewKey;

			private string _text;

			~ListViewSubItem() => Dispose(false);

			public ListViewSubItem()
			{
			}

			public ListViewSubItem(ListViewItem owner, string text)
			{
				this.Owner = owner;
				this.Text = text;
			}

			public ListViewSubItem(ListViewItem owner, string text, Color foreColor, Color backColor, Font font)
			{
				this.Owner = owner;
				this.Text = text;
				this.ForeColor = foreColor;
				this.BackColor = backColor;
				this.Font = font;
			}

			/// <summary>
			///  Reference to the parent item.
			/// </summary>
			[Browsable(false)]
			internal ListViewItem Owner { get; set; }

			/// <summary>
			///  Reference to parent ListView instance.
			///  To support WinForms' API.
			/// </summary>
			[Browsable(false)]
			private ListView ListView => Owner?.ListView;

			/// <summary>
			///  Property store
			/// </summary>
			PropertyStore IHasPropertyStore.Properties { get; set; }

			/// <summary>
			///  Foreground color
			/// </summary>
			[SRCategory(nameof(SR.CatAppearance)), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
			public Color ForeColor
			{
				get
				{
					return this.GetProperty<Color>(_foreColorKey, () => this.ListView == null ? Color.Empty : this.ListView.ForeColor);
				}
				set
				{
					if (this.SetProperty<Color>(ListViewItem.ListViewSubItem._foreColorKey, value, Color.Empty))
						this.Update();
				}
			}


			/// <summary>
			///  Background color
			/// </summary>
			[SRCategory(nameof(SR.CatAppearance)), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
			public Color BackColor
			{
				get
				{
					return this.GetProperty<Color>(_backColorKey, () => this.ListView == null ? Color.Empty : this.ListView.BackColor);
				}
				set
				{
					if (this.SetProperty<Color>(ListViewItem.ListViewSubItem._backColorKey, value, Color.Empty))
						this.Update();
				}
			}

			/// <summary>
			///  Font
			/// </summary>
			[Localizable(true), SRCategory(nameof(SR.CatAppearance)), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
			public Font Font
			{
				get
				{
					return this.GetProperty<Font>(_fontKey, () => this.ListView?.Font);
				}
				set
				{
					if (this.SetProperty<Font>(ListViewItem.ListViewSubItem._fontKey, value, null))
						this.Update();
				}
			}

			/// <summary>
			///  Gets/sets the object that contains data about the control.
			///  Provides quick access to the TAG property.
			/// </summary>
			[
			Bindable(true),
			DefaultValue(null),
			SRCategory(nameof(SR.CatData)),
			Localizable(false),
			TypeConverter(typeof(StringConverter)),
			SRDescription(nameof(SR.ControlTagDescr))
			]
			public object Tag
			{
				get
				{
					return this.GetProperty<object>(_tagKey, null);
				}
				set
				{
					this.SetProperty<object>(ListViewItem.ListViewSubItem._tagKey, value, null);
				}
			}

			/// <summary>
			///  Embedded control.
			/// </summary>
			[Browsable(false)]
			[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
			public Control Control
			{
				get
				{
					return this.GetProperty<Control>(_controlKey, (Control)null);
				}
				set
				{
					// Unlike the item's Control setter, the replaced control is not disposed here.
					var oldControl = this.Control;
					if (value != oldControl)
					{
						if (value == null)
						{
							this.RemoveProperty(ListViewItem.ListViewSubItem._controlKey);
						}
						else
						{
							this.SetProperty<Control>(ListViewItem.ListViewSubItem._controlKey, value, null);
						}

						value?.CreateControl();
					}
				}
			}

			/// <summary>
			///  Number of columns the cell spans.
			/// </summary>
			[Browsable(false)]
			[DefaultValue(1)]
			[SRCategory(nameof(SR.CatAppearance))]
			[SRDescription(nameof(SR.DataGridViewCellStyleColSpanDescr))]
			public int ColSpan
			{
				get
				{
					return this.GetProperty<int>(_colSpanKey, 1);
				}
				set
				{
					if (value < 1 || value > 100)
					{
						throw new ArgumentOutOfRangeException(
							SR.GetString(SR.InvalidBoundArgument, "ColSpan", value, 1, 100));
					}

					if (this.SetProperty<int>(ListViewItem.ListViewSubItem._colSpanKey, value, 1))
						this.Update();
				}
			}

			/// <summary>
			///  Number of rows the cell spans.
			/// </summary>
			[Browsable(false)]
			[DefaultValue(1)]
			[SRCategory(nameof(SR.CatAppearance))]
			[SRDescription(nameof(SR.DataGridViewCellStyleRowSpanDescr))]
			public int RowSpan
			{
				get
				{
					return this.GetProperty<int>(_rowSpanKey, 1);
				}

				set
				{
					if (value < 1 || value > 100)
					{
						throw new ArgumentOutOfRangeException(
							SR.GetString(SR.InvalidBoundArgument, "RowSpan", value, 1, 100));
					}

					if (this.SetProperty<int>(ListViewItem.ListViewSubItem._rowSpanKey, value, 1))
						this.Update();
				}
			}

			/// <summary>
			///  Gets/sets a user-defined data object to associate it with the subitem.
			///  If left empty, Wisej will automatically create a DynamicObject as the
			///  user data instance.
			/// </summary>
			[Browsable(false)]
			[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
			public object UserData
			{
				get
				{
					return this.GetProperty<object>(_userDataKey, () =>
					{
						object o = new DynamicObject();
						this.SetProperty<object>(ListViewItem.ListViewSubItem._userDataKey, o, null);
						return o;
					});
				}
			}

			/// <summary>
			///  Gets/sets whether the subitem has HTML content.
			/// </summary>
			[DefaultValue(false)]
			public bool AllowHtml
			{
				get { return this.GetProperty<bool>(_allowHtmlKey, false); }
				set { this.SetProperty<bool>(_allowHtmlKey, value, false); }
			}

			/// <summary>
			///  The text associated with the item
			/// </summary>
			[Localizable(true)]
			public string Text
			{
				get
				{
					return this._text ?? string.Empty;
				}
				set
				{
					if (value == string.Empty)
						value = null;

					if (this._text != value)
					{
						this._text = value;
						Update();
					}
				}
			}

			/// <summary>
			///  The item unique name.
			/// </summary>
			[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
			public string Name
			{
				get
				{
					return this.GetProperty<string>(ListViewItem.ListViewSubItem._nameKey, string.Empty);
				}
				set
				{
					value = value ?? string.Empty;
					this.SetProperty<string>(ListViewItem.ListViewSubItem._nameKey, value, string.Empty);
				}
			}

			/// <summary>
			///  Returns true of any of the properties was set.
			/// </summary>
			internal bool HasProperties => PropertyStoreExtensions.HasProperties(this);

			/// <summary>
			///  Returns the foreground color without querying all the
			///  way up to the container.
			/// </summary>
			internal Color ForeColorInternal
			{
				get => this.GetProperty<Color>(_foreColorKey, Color.Empty);
			}

			/// <summary>
			///  Returns the background color without querying all the
			///  way up to the container.
			/// </summary>
			internal Color BackColorInternal
			{
				get => this.GetProperty<Color>(_backColorKey, Color.Empty);
			}

			/// <summary>
			///  Returns the font without querying all the
			///  way up to the container.
			/// </summary>
			internal Font FontInternal
			{
				get => this.GetProperty<Font>(_fontKey, (Font)null);
			}

			/// <summary>
			/// Notifies the owner item of a change.
			/// </summary>
			private void Update()
			{
				Owner?.Update();
			}

			public override string ToString()
			{
				return "ListViewSubItem: {" + Text + "}";
			}

			public void Dispose()
			{
				Dispose(true);
				GC.SuppressFinalize(this);
			}

			protected virtual void Dispose(bool disposing)
			{
				if (disposing)
				{
					// Disposing a subitem removes it from its owner's collection and clears its
					// owner.
					this.Owner?.SubItems.Remove(this);
					this.DisposeProperties(_tagKey, _userDataKey);
				}
			}

			/// <summary>
			///  Renders the subitem text under the specified name and,
			///  when styles is not null, its style.
			/// </summary>
			internal void Render(string dataName, DynamicObject data, DynamicObject styles)
			{
				// The text is escaped unless AllowHtml is set for this subitem.
				data[dataName] = Base.TextUtils.EscapeTextInternal(Text, AllowHtml, false, false);

				if (styles != null)
					this.RenderStyle(dataName, styles);
			}

			/// <summary>
			///  Renders the style of the subitem as an object.
			/// </summary>
			internal void RenderStyle(string dataName, DynamicObject styles)
			{
				var properties = ((IHasPropertyStore)this).Properties;
				// A subitem with no stored properties adds no style entry.
				if (properties == null || properties.IsEmpty)
					return;

				dynamic cell = new DynamicObject();
				properties.Render<Font>((object)cell, "font", ListViewItem.ListViewSubItem._fontKey, (o) => o != null);
				properties.Render<Color>((object)cell, "color", ListViewItem.ListViewSubItem._foreColorKey, (o) => !o.IsEmpty);
				properties.Render<Color>((object)cell, "backgroundColor", ListViewItem.ListViewSubItem._backColorKey, (o) => !o.IsEmpty);

				var iw = this.Control as IWisejControl;
				if (iw != null)
				{
					cell.widgetId = iw.Id;
					cell.widgetDock = ((Control)iw).Dock;
				}

				properties.Render<int>((object)cell, "colSpan", ListViewItem.ListViewSubItem._colSpanKey, (o) => o > 1);
				properties.Render<int>((object)cell, "rowSpan", ListViewItem.ListViewSubItem._rowSpanKey, (o) => o > 1);

				if (cell.IsEmpty == false)
					styles[dataName] = cell;
			}
		}
	}
}
