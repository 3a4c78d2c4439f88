using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing;
using System.Collections;
using System.Collections.Generic;
using System.Drawing.Design;
using System.Windows.Forms.VisualStyles;
using Wisej.Base;
using Wisej.Core;

namespace Wisej.Web
{
	[
	ToolboxItem(false),
	DesignTimeVisible(false),
	DefaultProperty("Text")
	]
	public class ColumnHeader : Component, ICloneable
	{
		#region Constructors

		/// <summary>
		/// Creates and returns a new ColumnHeader.
		/// </summary>
		public ColumnHeader()
		{
			// visible, movable, resizable and sortable by default.
			state = STATE_VISIBLE | STATE_MOVABLE | STATE_RESIZABLE | STATE_SORTABLE;
		}

		/// <summary>
		/// Creates and returns a new ColumnHeader.
		/// </summary>
		public ColumnHeader(int imageIndex)
			: this()
		{
			this.ImageIndex = imageIndex;
		}

		/// <summary>
		/// Creates and returns a new ColumnHeader.
		/// </summary>
		public ColumnHeader(string imageKey)
			: this()
		{
			this.ImageKey = imageKey;
		}

		#endregion

		#region Fields

		int _displayIndex = -1;
		int _index = -1;
		string _name = string.Empty;
		string _text = string.Empty;
		int _width = 60;
		int _minimumWidth = 2;
		Color _backColor;
		Color _foreColor;
		object _tag;
		SortOrder _sortGlyph;
		HorizontalAlignment _textAlign;
		ContextMenu _contextMenu;
		string _cellRenderer;
		Control _control;

		const int STATE_VISIBLE = 0x1;
		const int STATE_MOVABLE = 0x2;
		const int STATE_RESIZABLE = 0x4;
		const int STATE_SORTABLE = 0x8;
		const int STATE_AUTOELLIPSIS = 0x10;
		int state;

		ColumnHeaderImageProperties _imageSettings;

		#endregion

		#region Properties

		/// <summary>
		/// Gets or sets the background color of the control.
		/// </summary>
		[
		DefaultValue(typeof(Color), ""),
		SRCategory("CatAppearance"),
		SRDescription("ControlBackColorDescr")]
		public virtual Color BackColor
		{
			get
			{
				return _backColor;
			}
			set
			{
				if (_backColor != value)
				{
					_backColor = value;
					this.Update();
				}
			}
		}

		/// <summary>
		/// Gets or sets the foreground color of the control.
		/// </summary>
		[
		DefaultValue(typeof(Color), ""),
		SRCategory("CatAppearance"),
		SRDescription("ControlForeColorDescr")]
		public virtual Color ForeColor
		{
			get
			{
				return _foreColor;
			}
			set
			{
				if (_foreColor != value)
				{
					_foreColor = value;
					this.Update();
				}
			}
		}

		/// <summary>
		/// Gets or sets the order in which the column is displayed.
		/// </summary>
		/// <value>Display order value. The default is the index of the column.</value>
		[
		Localizable(true),
		RefreshProperties(RefreshProperties.Repaint),
		SRCategory("CatBehavior"),
		SRDescription("ColumnHeaderDisplayIndexDescr")]
		public int DisplayIndex
		{
			get
			{
				return _displayIndex;
			}
			set
			{
				if (_displayIndex != value)
				{
					// With no owning ListView there is nothing to check against, so any value is
					// stored as-is and no change notification is sent. The range is checked only
					// once the header belongs to a list.
					if (this.ListView == null)
					{
						_displayIndex = value;
						return;
					}

					if (value < 0 || value >= this.ListView.Columns.Count)
					{
						throw new ArgumentOutOfRangeException("DisplayIndex", SR.GetString("ColumnHeaderBadDisplayIndex"));
					}

					// The previous position is passed to the ListView so it can shift the other
					// columns. _displayIndex is already set to the new value when the ListView is
					// called.
					var originalValue = _displayIndex;
					_displayIndex = value;
					this.ListView?.OnColumnHeaderDisplayIndexChanged(this, value, originalValue);
					Update();
				}
			}
		}

		/// <summary>
		/// Sets the display index without range checks, notification or Update. The owning list
		/// uses it to reposition columns without triggering the public setter again.
		/// </summary>
		internal int DisplayIndexInternal
		{
			get
			{
				return _displayIndex;
			}
			set
			{
				_displayIndex = value;
			}
		}

		/// <summary>
		/// DisplayIndex is serialized only when it differs from Index, so columns in their natural
		/// order add nothing to the designer output.
		/// </summary>
		private bool ShouldSerializeDisplayIndex()
		{
			return DisplayIndex != Index;
		}

		/// <summary>
		/// Gets or sets the image displayed in the header column.
		/// If the <see cref="ImageSource"/> property is not an empty string, then
		/// the <see cref="ImageSource"/> property has precedence over the Image property.
		/// </summary>
		[
		Localizable(true),
		PostbackProperty,
		SRCategory("CatAppearance"),
		SRDescription("ColumnHeaderImageDescr")]
		public Image Image
		{
			get
			{
				if (_imageSettings != null)
					return _imageSettings.Image;
				return null;
			}
			set
			{
				this.ImageSettings.Image = value;
			}
		}

		/// <summary>
		/// Gets or sets the image displayed in the header column when the <see cref="ColumnHeader"/>
		/// is enabled. This is a composite property. It is formatted as "{definition}:{info}", where
		/// definition can be "file", "url", "embedded" or "resource", followed by ":" and the
		/// source information.
		/// </summary>
		[
		Localizable(true),
		RefreshProperties(RefreshProperties.Repaint),
		SRCategory("CatAppearance"),
		SRDescription("ColumnHeaderImageSourceDescr"),
		TypeConverter("Wisej.Design.ImageSourceConverter, Wisej.Framework.Design, Version=3.0.0.0, Culture=neutral, PublicKeyToken=17bef35e11b84171"),
		Editor("Wisej.Design.ImageSourceEditor, Wisej.Framework.Design, Version=3.0.0.0, Culture=neutral, PublicKeyToken=17bef35e11b84171", typeof(UITypeEditor))
		]
		public string ImageSource
		{
			get
			{
				if (_imageSettings != null)
					return _imageSettings.ImageSource;
				return null;
			}
			set
			{
				this.ImageSettings.ImageSource = value;
			}
		}

		private bool ShouldSerializeImageSource()
		{
			return (_imageSettings != null && _imageSettings.ShouldSerializeImageSource());
		}

		private void ResetImageSource()
		{
			if (_imageSettings != null)
				_imageSettings.ResetImageSource();
		}

		/// <summary>
		/// Gets or sets the index of the image that is displayed for this column header.
		/// </summary>
		[DefaultValue(-1)]
		[RefreshProperties(RefreshProperties.Repaint)]
		[SRCategory("CatAppearance")]
		[SRDescription("ColumnHeaderImageIndexDescr")]
		[TypeConverter(typeof(ImageIndexConverter))]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[Editor("Wisej.Design.ImageIndexEditor, Wisej.Framework.Design, Version=3.0.0.0, Culture=neutral, PublicKeyToken=17bef35e11b84171", typeof(UITypeEditor))]
		public int ImageIndex
		{
			get
			{
				return GetImageIndex();
			}
			set
			{
				SetImageIndex(value);
			}
		}

		private int GetImageIndex()
		{
			if (_imageSettings != null)
				return _imageSettings.ImageIndex;

			return -1;
		}

		private void SetImageIndex(int value)
		{
			// The image settings object is created lazily. Assigning the default -1 on a header
			// without settings therefore allocates nothing and leaves ImageSource and Image
			// reading null.
			if (_imageSettings != null || value > -1)
				this.ImageSettings.ImageIndex = value;
		}

		/// <summary>
		/// Gets or sets the key of the image that is displayed on the column header.
		/// </summary>
		[DefaultValue("")]
		[Localizable(true)]
		[RefreshProperties(RefreshProperties.Repaint)]
		[SRCategory("CatAppearance")]
		[SRDescription("ColumnHeaderImageKeyDescr")]
		[TypeConverter(typeof(ImageKeyConverter))]
		[Editor("Wisej.Design.ImageIndexEditor, Wisej.Framework.Design, Version=3.0.0.0, Culture=neutral, PublicKeyToken=17bef35e11b84171", typeof(UITypeEditor))]
		public string ImageKey
		{
			get
			{
				return GetImageKey();
			}
			set
			{
				SetImageKey(value);
			}
		}

		private string GetImageKey()
		{
			if (_imageSettings != null)
				return _imageSettings.ImageKey;

			return string.Empty;
		}

		private void SetImageKey(string value)
		{
			// As with SetImageIndex, an empty or null key does not create the image settings; it
			// only clears a key already set.
			if (_imageSettings != null || !string.IsNullOrEmpty(value))
				this.ImageSettings.ImageKey = value;
		}

		/// <summary>
		/// Gets the <see cref="ImageList" /> that is associated with this column header.
		/// </summary>
		[Browsable(false)]
		public ImageList ImageList
		{
			get
			{
				return this.ListView?.SmallImageList;
			}
		}

		/// <summary>
		/// Gets a value indicating the zero-based index of the item within the itemlist
		/// </summary>
		[Browsable(false)]
		public int Index
		{
			get
			{
				return _index;
			}
			internal set
			{
				_index = value;
			}
		}

		/// <summary>
		/// Gets the <see cref="ListView"/> that owns this column header.
		/// </summary>
		[Browsable(false)]
		public ListView ListView { get; internal set; }

		/// <summary>
		/// Gets or sets the name of the data field shown in this column when the <see cref="ListView"/> is data bound.
		/// </summary>
		[DefaultValue("")]
		[SRCategory("CatData")]
		public string DisplayPropertyName { get; set; } = "";

		/// <summary>
		/// Returns the index of the data field shown in this column, or -1 when the column shows none.
		/// </summary>
		internal int DisplayBoundIndex
		{
			get { return this.ListView?.MapToDataBoundField(this.DisplayPropertyName) ?? -1; }
		}

		/// <summary>
		/// Gets or sets the name of the column header.
		/// </summary>
		[
		Browsable(false),
		SRDescription("ColumnHeaderNameDescr")
		]
		public string Name
		{
			get
			{
				// A designer site name takes precedence and is copied into _name on every read.
				// This keeps the name consistent with the designer after a rename there.
				if (Site != null && !string.IsNullOrEmpty(Site.Name))
				{
					_name = Site.Name;
				}
				return _name;
			}
			set
			{
				// Null is normalized to an empty string, so Name never returns null. The same rule
				// applies to Text.
				value = value == null ? string.Empty : value;
				if (_name != value)
				{
					_name = value;
					if (Site != null)
						Site.Name = value;
				}
			}
		}


		/// <summary>
		/// Gets or sets the data associated with the ColumnHeader.
		/// </summary>
		/// <value>
		/// An <see cref="object"/> containing the ColumnHeader's
		/// data. The default is an null reference (Nothing in Visual Basic).
		/// </value>
		[
		Bindable(true),
		TypeConverter(typeof(StringConverter)),
		DefaultValue(null),
		Localizable(false)
		]
		public object Tag
		{
			get
			{
				return _tag;
			}
			set
			{
				_tag = value;
			}
		}

		/// <summary>
		/// Gets or sets the text displayed in the control.
		/// </summary>
		[
		DefaultValue(""),
		Localizable(true),
		SRCategory("CatAppearance"),
		SRDescription("ColumnCaption")
		]
		public string Text
		{
			get
			{
				return _text;
			}
			set
			{
				value = value == null ? string.Empty : value;
				if (_text != value)
				{
					_text = value;
					this.Update();
				}
			}
		}

		/// <summary>
		/// Gets or sets whether or not the Column Header text is truncated with an ellipsis.
		/// </summary>
		[
		Browsable(true),
		DefaultValue(false),
		SRCategory("CatBehavior"),
		SRDescription("ColumnAutoEllipsisDescr")
		]
		public bool AutoEllipsis
		{
			get
			{
				return GetState(STATE_AUTOELLIPSIS);
			}

			set
			{
				if (AutoEllipsis != value)
				{
					SetState(STATE_AUTOELLIPSIS, value);
					Update();
				}
			}
		}

		/// <summary>
		/// Gets or sets whether or not the Column Header can be resized.
		/// </summary>
		[
		DefaultValue(true),
		SRCategory("CatBehavior"),
		SRDescription("ColumnResizableDescr")
		]
		public bool Resizable
		{
			get
			{
				return GetState(STATE_RESIZABLE);
			}

			set
			{
				if (Resizable != value)
				{
					SetState(STATE_RESIZABLE, value);
					Update();
				}
			}
		}

		/// <summary>
		/// Gets or sets whether or not the Column Header is movable.
		/// </summary>
		[
		DefaultValue(true),
		SRCategory("CatBehavior"),
		SRDescription("ColumnMovableDescr")
		]
		public bool Movable
		{
			get
			{
				return GetState(STATE_MOVABLE);
			}

			set
			{
				if (Movable != value)
				{
					SetState(STATE_MOVABLE, value);
					Update();
				}
			}
		}

		/// <summary>
		/// Gets or sets whether or not the Column Header is sortable.
		/// </summary>
		[
		DefaultValue(true),
		SRCategory("CatBehavior"),
		SRDescription("ColumnSortableDescr")
		]
		public bool Sortable
		{
			get
			{
				return GetState(STATE_SORTABLE);
			}

			set
			{
				if (Sortable != value)
				{
					SetState(STATE_SORTABLE, value);
					Update();
				}
			}
		}

		/// <summary>
		/// Gets or sets whether or not the Column Header is visible.
		/// </summary>
		[
		DefaultValue(true),
		SRCategory("CatBehavior"),
		SRDescription("ColumnVisibleDescr")
		]
		public bool Visible
		{
			get
			{
				return GetState(STATE_VISIBLE);
			}

			set
			{
				if (Visible != value)
				{
					SetState(STATE_VISIBLE, value);
					Update();
				}
			}
		}

		/// <summary>
		/// Gets or sets the sort glyph displayed in the Column Header.
		/// </summary>
		[
		DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden),
		Browsable(false),
		DefaultValue(SortOrder.None)
		]

		public SortOrder SortGlyph
		{
			get
			{
				return _sortGlyph;
			}
			set
			{
				if (_sortGlyph != value)
				{
					_sortGlyph = value;
					Update();
				}
			}
		}

		/// <summary>
		/// Gets or sets the alignment of text in the control.
		/// </summary>
		[
		Localizable(true),
		DefaultValue(HorizontalAlignment.Left),
		SRCategory("CatAppearance"),
		SRDescription("ColumnAlignment")
		]
		public HorizontalAlignment TextAlign
		{
			get
			{
				return _textAlign;
			}
			set
			{
				if (_textAlign != value)
				{
					_textAlign = value;
					Update();
				}
			}
		}

		/// <summary>
		/// Gets or sets the width of the Column Header.
		/// </summary>
		[
		DefaultValue(60),
		Localizable(true),
		SRCategory("CatAppearance"),
		SRDescription("ColumnWidth")
		]
		public int Width
		{
			get
			{
				return _width;
			}
			set
			{
				// Values from 0 up to MinimumWidth are raised to MinimumWidth before the range
				// check, so setting 0 with the default minimum of 2 stores 2. Exactly -1 passes
				// through unchanged and means "fill": OnWebRender then sends no width and uses
				// Fill size mode.
				if (_width != value)
				{
					var minWidth = this.MinimumWidth;

					if (-1 < value && value < minWidth)
						value = minWidth;

					// The allowed range is -1 to 0x7D00 inclusive. Any value below -1 throws here,
					// after the minimum-width clamp has already been skipped for it.
					if (value < -1 || value > (0x7D00))
					{
						throw new ArgumentOutOfRangeException("Width", SR.GetString("InvalidBoundArgument", "Width", value, -1, 0x7D00));
					}

					_width = value;
					Update();

					// The owning ListView is notified only after the new width is stored and the
					// header updated, so it reads the final value.
					this.ListView?.OnColumnHeaderWidthChanged(this);
				}
			}
		}

		internal int WidthInternal
		{
			get
			{
				return _width;
			}
			set
			{
				_width = value;
			}
		}

		/// <summary>
		/// Gets or sets the minimum width that constraints the <see cref="ColumnHeader"/> size.
		/// </summary>
		[
		DefaultValue(2),
		Localizable(true),
		SRCategory("CatLayout"),
		SRDescription("ColumnMinimumWidthDescr")
		]
		public int MinimumWidth
		{
			get
			{
				return _minimumWidth;
			}
			set
			{
				if (_minimumWidth != value)
				{
					// The minimum cannot go below 2, which matches the default, so a header never
					// claims a width of 0 or 1 through this setter.
					if (value < 2 || value > (0x7D00))
					{
						throw new ArgumentOutOfRangeException("Width", SR.GetString("InvalidBoundArgument", "MinimumWidth", value, 2, 0x7D00));
					}

					// The new minimum is stored before Width is raised, because the Width setter
					// clamps against MinimumWidth. A fill width of -1 is left as it is, as the
					// Width setter leaves it.
					_minimumWidth = value;
					if (-1 < Width && Width < value)
						Width = value;
					Update();
				}
			}
		}

		/// <summary>
		/// Gets or sets the shortcut menu for the Column Header.
		/// </summary>
		/// <value>
		/// The <see cref="ContextMenu"/> for the Column Header. The default is a null
		/// reference (Nothing in Visual Basic).
		/// </value>
		[
		DefaultValue(null),
		SRCategory("CatBehavior"),
		SRDescription("ControlContextMenuDescr"),
		Browsable(true)
		]
		public virtual ContextMenu ContextMenu
		{
			get
			{
				return _contextMenu;
			}

			set
			{
				if (_contextMenu != value)
				{
					// The Disposed handler is moved from the old menu to the new one. This way
					// disposing a menu that was replaced earlier cannot clear the current menu.
					if (_contextMenu != null)
						_contextMenu.Disposed -= ContextMenu_Disposed;

					if ((null != value))
						value.Disposed += ContextMenu_Disposed;

					_contextMenu = value;
					Update();
				}
			}
		}

		/// <summary>
		/// When the menu is disposed the reference is dropped through the setter, which also
		/// unhooks this handler and refreshes the header.
		/// </summary>
		private void ContextMenu_Disposed(object sender, EventArgs e)
		{
			this.ContextMenu = null;
		}

		/// <summary>
		/// Gets or sets the name of a "cell renderer" that will be assigned to every cell in this column.
		/// </summary>
		[
		Browsable(false),
		DefaultValue(null),
		SRCategory("CatAppearance"),
		SRDescription("ColumnHeaderCellRendererDescr"),
		DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)
		]
		public virtual string CellRenderer
		{
			get
			{
				return _cellRenderer;
			}
			set
			{
				// An empty renderer name is stored as null, so OnWebRender's IsNullOrEmpty check
				// and the null default both treat "no renderer" the same way. Unlike the other
				// properties, this setter does not call Update.
				if (("" == value))
					value = null;

				_cellRenderer = value;
			}
		}

		/// <summary>
		/// Gets or sets the <see cref="Control"/> hosted in the <see cref="ColumnHeader"/>.
		/// </summary>
		[
		Browsable(false),
		DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)
		]
		public Control Control
		{
			get
			{
				return _control;
			}
			set
			{
				var original = Control;
				if (value != original)
				{
					// The hosted control is created before being stored, so it has an Id by the
					// time OnWebRender sends its widgetId. The previous control is not detached
					// here.
					if (value != null)
						value.CreateControl();

					_control = value;
				}
			}
		}

		internal bool GetState(int flag)
		{
			// Each flag is a single bit below the sign bit, so a set flag always gives a positive
			// result.
			return (state & flag) > 0;
		}

		internal void SetState(int flag, bool value)
		{
			state = value ? state | flag : state & ~flag;
		}

		protected override void Dispose(bool disposing)
		{
			// When the header is disposed it removes itself from its list. Index is -1 when it is
			// not in a collection, and then nothing is removed.
			if (disposing && this.ListView != null)
			{
				int index = this.Index;
				if (index != -1)
				{
					this.ListView?.Columns.RemoveAt(index);
				}
			}
			base.Dispose(disposing);
		}

		#endregion

		#region Methods

		/// <summary>
		/// Provides auto resize functionality for Column Header objects. For 'Web'
		/// this a No Op method.
		/// </summary>
		public void AutoResize(ColumnHeaderAutoResizeStyle headerAutoResize)
		{
			// perform validations.
			if (headerAutoResize < ColumnHeaderAutoResizeStyle.None || headerAutoResize > ColumnHeaderAutoResizeStyle.ColumnContent)
			{
				throw new System.ComponentModel.InvalidEnumArgumentException("headerAutoResize", (int)headerAutoResize, typeof(ColumnHeaderAutoResizeStyle));
			}
		}

		/// <summary>
		/// Returns a duplicate of the current column header.
		/// </summary>
		public object Clone()
		{
			// Activator creates an instance of the runtime type, so subclasses clone as
			// themselves. Fields are copied directly so that no Update or ListView notification
			// runs on the copy.
			ColumnHeader newObject = (ColumnHeader)Activator.CreateInstance(this.GetType());
			newObject._tag = _tag;
			// Flags, name, display index, image settings and the hosted control are not copied, so
			// the clone starts with the constructor defaults for them. For example, a hidden
			// header clones as a visible one.
			newObject._text = _text;
			newObject._width = _width;
			newObject._sortGlyph = _sortGlyph;
			newObject._textAlign = _textAlign;
			newObject._foreColor = _foreColor;
			newObject._backColor = _backColor;
			newObject._minimumWidth = _minimumWidth;
			newObject._cellRenderer = _cellRenderer;
			// The context menu is cloned rather than shared, and it is assigned through the setter
			// so the clone hooks its own Disposed handler.
			newObject.ContextMenu = this.ContextMenu?.Clone();
			return newObject;
		}

		public override string ToString()
		{
			return "ColumnHeader: Text: " + this.Text;
		}

		#endregion

		#region ColumnHeaderImageProperties

		/// <summary>
		/// Gets the ImagePropertySettings instance with the default values for the ColumnHeader.
		/// </summary>
		ColumnHeaderImageProperties ImageSettings
		{
			get
			{
				if (_imageSettings == null)
				{
					_imageSettings = new ColumnHeaderImageProperties(this);
				}
				return _imageSettings;
			}
		}

		/// <summary>
		/// Image settings of the ColumnHeader, using the image list of the owner ListView.
		/// </summary>
		private class ColumnHeaderImageProperties : ImagePropertySettings
		{
			ColumnHeader header;

			public ColumnHeaderImageProperties(ColumnHeader header)
				: base(header)
			{
				this.header = header;
			}

			/// <summary>
			/// Gets or sets the ImageList reference.
			/// </summary>
			public override ImageList ImageList
			{
				get
				{
					return header?.ImageList;
				}
				set
				{
					// No Op. The parent ListView owns the ImageList.
				}
			}

			/// <summary>
			/// Updates the ColumnHeader.
			/// </summary>
			protected override void Update()
			{
				header?.Update();
			}
		}

		#endregion

		#region Web Rendering

		/// <summary>
		/// Adds the hosted control to the list of referenced components.
		/// </summary>
		protected override void OnAddReferences(IList list)
		{
			if (this.Control != null)
				list.Add(this.Control);
		}

		/// <summary>
		/// Render the ListViewColumn widget.
		/// </summary>
		protected override void OnWebRender(dynamic config)
		{
			base.OnWebRender((object)config);

			config.className = "wisej.web.listview.ColumnHeader";
			config.name = "header_" + this.Index;
			config.label = this.Text;
			config.visible = this.Visible;
			config.textAlign = this.TextAlign;
			config.resizable = this.Resizable;
			config.sortOrder = this.SortGlyph;
			config.textColor = this.ForeColor;
			config.position = this.DisplayIndex;
			config.autoEllipsis = this.AutoEllipsis;
			config.backgroundColor = this.BackColor;

			if (ListView != null)
			{
				// Moving and sorting are sent only when both the column and the owning list allow
				// them. Without a ListView neither value is sent.
				config.movable = this.Movable && ListView.AllowColumnReorder;
				config.sortable = this.Sortable && ListView.AllowColumnSorting;
			}

			// A width of -1 is sent as Fill size mode with no width, so the column takes up the
			// remaining space.
			if (this.Width > -1)
			{
				config.width = this.Width;
				config.sizeMode = DataGridViewAutoSizeColumnMode.None;
			}
			else
			{
				config.sizeMode = DataGridViewAutoSizeColumnMode.Fill;
			}

			config.minWidth = this.MinimumWidth;

			// Text alignment is sent both as a property and as a style, and only when it is not
			// Left. The style object is created on first use and shared with the renderer and
			// ellipsis entries below.
			if (this.TextAlign != HorizontalAlignment.Left)
			{
				var style = config.style;
				if (style == null)
				{
					style = config.style = new DynamicObject();
				}
				style.textAlign = this.TextAlign;
			}

			if (_imageSettings != null)
			{
				// The icon is sent only once image settings exist, which happens only after an
				// image, source, non-default index or non-empty key has been set.
				config.icon = _imageSettings.GetSource("Image");
				config.iconSize = _imageSettings.GetImageSize(); 
			}

			if (!string.IsNullOrEmpty(this.CellRenderer))
			{
				var style = config.style;
				if (style == null)
				{
					style = config.style = new DynamicObject();
				}
				style.renderer = this.CellRenderer;
			}

			if (this.AutoEllipsis)
			{
				var style = config.style;
				if (style == null)
				{
					style = config.style = new DynamicObject();
				}
				style.textOverflow = "ellipsis";
			}

			if (Control != null)
			{
				// The control is also listed in OnAddReferences, so the client can resolve this
				// widget Id.
				config.widgetId = ((IWisejComponent)Control).Id;
				config.widgetDock=Control.Dock;
			}
		}

		#endregion
	}
}
