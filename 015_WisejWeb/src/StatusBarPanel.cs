using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Design;
using System.Text;
using System.ComponentModel;
using System.ComponentModel.Design;
using Wisej.Core;
using Wisej.Base;

namespace Wisej.Web
{
	[
	ToolboxItem(false),
	DefaultProperty("Text"),
	DesignTimeVisible(false)
	]
	public class StatusBarPanel : Component
	{
		#region Members

		private HorizontalAlignment _alignment;
		private StatusBarPanelAutoSize _autoSize;
		internal ImagePropertySettings _iconSettings;
		/// <summary>
		/// Starts at Solid to match the DefaultValue attribute, so the designer does not serialize
		/// the default.
		/// </summary>
		private StatusBarPanelBorderStyle _borderStyle = StatusBarPanelBorderStyle.Solid;
		private object _tag;
		private bool _allowHtml;
		private string _text;
		/// <summary>
		/// Starts at 10 and Width at 100, matching their DefaultValue attributes. The initial state
		/// satisfies Width &gt;= MinWidth.
		/// </summary>
		private int _minWidth = 10;
		private string _name = string.Empty;
		private string _toolTipText = string.Empty;
		private int _width = 100;

		#endregion

		#region Constructor

		public StatusBarPanel() : base()
		{ }

		#endregion

		#region Events

		[
		SRCategory(nameof(SR.CatAction)),
		SRDescription(nameof(SR.ControlOnClickDescr))
		]
		public event EventHandler Click
		{
			// Handlers are stored under "Click", the same key OnClick reads through nameof(Click).
			// The two must stay identical or the event will never fire.
			add { AddHandler("Click", value); }
			remove { RemoveHandler("Click", value); }
		}

		/// <summary>
		/// Raises the <see cref="Click"/> event.
		/// </summary>
		/// <param name="e">An EventArgs that contains the event data.</param>
		[EditorBrowsable(EditorBrowsableState.Advanced)]
		protected internal virtual void OnClick(EventArgs e)
		{
            ((EventHandler)Events[nameof(Click)])?.Invoke(this, e);
        }

        #endregion

        #region Properties

        /// <summary>
        ///		Gets or sets the alignment of text in the panel.
        /// </summary>
        /// <value>One of the HorizontalAlignment values.</value>
        /// <exception cref="InvalidEnumArgumentException">The value assigned is not one of the HorizontalAlignment values.</exception>
        [
        DefaultValue(HorizontalAlignment.Left),
		SRCategory(nameof(SR.CatAppearance)),
		Localizable(true),
		SRDescription(nameof(SR.StatusBarPanelAlignmentDescr))]
		public HorizontalAlignment Alignment
		{
			get
			{
				return _alignment;
			}
			set
			{
				// Update runs only on a real change, which avoids redundant refreshes. The other
				// setters use the same pattern.
				if (_alignment != value)
				{
					_alignment = value;

					Update();
				}
			}
		}

		/// <summary>
		///		Gets or sets whether this panel is set to Auto Size or if
		///		the user can change the panel's width.
		/// </summary>
		/// <value>One of the StatusBarPanelAutoSize values.</value>
		/// <exception cref="InvalidEnumArgumentException">The value assigned is not one of the StatusBarPanelAutoSize values.</exception>
		[
		SRDescription(nameof(SR.StatusBarPanelAutoSizeDescr)),
		DefaultValue(StatusBarPanelAutoSize.None),
		SRCategory(nameof(SR.CatAppearance))
		]
		public StatusBarPanelAutoSize AutoSize
		{
			get
			{
				return _autoSize;
			}
			set
			{
				if (_autoSize != value)
				{
					_autoSize = value;
					Update();
				}
			}
		}

        /// <summary>
        ///		Gets or sets the border style of the panel.
        /// </summary>
        /// <value>One of the StatusBarPanelBorderStyle values.</value>
        /// <exception cref="InvalidEnumArgumentException">The value assigned is not one of the StatusBarPanelBorderStyle values.</exception>
        [
        DefaultValue(StatusBarPanelBorderStyle.Solid),
		SRCategory(nameof(SR.CatAppearance)),
		SRDescription(nameof(SR.StatusBarPanelBorderStyleDescr))
		]
		public StatusBarPanelBorderStyle BorderStyle
		{
			get
			{
				return _borderStyle;
			}
			set
			{
				if (_borderStyle != value)
				{
					_borderStyle = value;
					Update();
				}
			}
		}

		/// <summary>
		/// Created on first access only. The Icon, IconSource, IconIndex and ImageKey getters read
		/// _iconSettings directly, so reading them never allocates it.
		/// </summary>
		internal virtual ImagePropertySettings IconSettings
		{
			get
			{
				if (_iconSettings == null)
				{
					_iconSettings = new ImagePropertySettings(this);
				}
				return _iconSettings;
			}
		}

		/// <summary>
		///		Gets or sets the icon displayed in the status bar panel.
		/// </summary>
		/// <value>The Image displayed in a StatusBarPanel.</value>
		[
		Localizable(true),
		SRCategory(nameof(SR.CatAppearance)),
		SRDescription(nameof(SR.StatusBarPanelIconDescr)),
		PostbackProperty
		]
		public Image Icon
		{
			get
			{
				return _iconSettings?.Image;
			}
			set
			{
				IconSettings.Image = value;
			}
		}

		/// <summary>
		/// Gets or sets the source Url or resource of the image.
		/// </summary>
		[
		Localizable(true),
		SRCategory(nameof(SR.CatAppearance)),
		SRDescription(nameof(SR.StatusBarPanelIconLocationDescr)),
		RelatedImageSettings("IconSettings"),
		TypeConverter("Wisej.Web.Design.ImageSourceConverter, Wisej.Web.Design"),
		Editor("Wisej.Web.Design.ImageSourceEditor, Wisej.Web.Design", typeof(UITypeEditor))
		]
		public string IconSource
		{
			get
			{
				return _iconSettings?.ImageSource;
			}
			set
			{
				IconSettings.ImageSource = value;
			}
		}

		/// <summary>
		/// Gets or sets the ImageIndex of the Image object that is displayed in the panel. 
		/// </summary>
		/// <value>The ImageIndex property is used to reference images in a control's Images collection. To display an image, assign a value to this property that corresponds to the image's position in the collection. </value>
		[
		Localizable(true), DefaultValue(-1),
		TypeConverter(typeof(ImageIndexConverter)),
		SRDescription(nameof(SR.StatusBarPanelIconIndexDescr)),
		Editor("Wisej.Web.Design.ImageIndexEditor, Wisej.Web.Design", typeof(UITypeEditor))
		]
		public int IconIndex
		{
			get
			{
				if (_iconSettings != null)
					return _iconSettings.ImageIndex;

				// Matches DefaultValue(-1) when no icon settings exist yet.
				return -1;
			}
			set
			{
				IconSettings.ImageIndex = value;
			}
		}

		/// <summary>
		///		Gets or sets the key accessor for the image in the StatusBarPanel.ImageList.
		/// </summary>
		/// <value>The ImageKey property is used to reference images in a StatusBar control's ImageList property. </value>
		[
		Localizable(true),
		DefaultValue(""),
		TypeConverter(typeof(ImageKeyConverter)),
		SRDescription(nameof(SR.StatusBarPanelIconKeyDescr)),
		Editor("Wisej.Web.Design.ImageIndexEditor, Wisej.Web.Design", typeof(UITypeEditor))
		]
		public string ImageKey
		{
			get
			{
				if (_iconSettings != null)
					return _iconSettings.ImageKey;

				// Matches DefaultValue("") when no icon settings exist yet.
				return string.Empty;
			}

			set
			{
				IconSettings.ImageKey = value;
			}
		}

		/// <summary>
		///		Indicates whether the <see cref="Icon"/> property should be persisted.
		/// </summary>
		private bool ShouldSerializeIcon()
		{
			// With no settings object there is nothing to persist.
			return _iconSettings != null && _iconSettings.ShouldSerializeImage();
		}

		/// <summary>
		/// Resets the <see cref="Icon"/> property to its default value.
		/// </summary>
		private void ResetIcon()
		{
			if (_iconSettings != null)
				_iconSettings.ResetImage();
		}

		/// <summary>
		///		Indicates whether the <see cref="IconSource"/> property should be persisted.
		/// </summary>
		private bool ShouldSerializeIconSource()
		{
			return _iconSettings != null && _iconSettings.ShouldSerializeImageSource();
		}

		/// <summary>
		/// Resets the <see cref="IconSource"/> property to its default value.
		/// </summary>
		private void ResetIconSource()
		{
			if (_iconSettings != null)
				_iconSettings.ResetImageSource();
		}
		
		/// <summary>
		///		Gets or sets the value indicating the minimum width of the panel.
		/// </summary>
		/// <value>An integer value representing the minimum width of the panel.</value>
		/// <exception cref="ArgumentOutOfRangeException">The value assigned is less than zero.</exception>
		[
		SRCategory(nameof(SR.CatBehavior)),
		DefaultValue(10),
		Localizable(true),
		SRDescription(nameof(SR.StatusBarPanelMinWidthDescr))]
		public int MinWidth
		{
			get
			{
				return _minWidth;
			}
			set
			{
				if (_minWidth != value)
				{
					// The range check runs only when the value changes, so reassigning the current
					// value never throws.
					if (value < 0)
						throw new ArgumentOutOfRangeException(nameof(MinWidth),
							SR.GetString(SR.InvalidLowBoundArgumentEx, nameof(MinWidth), value));

					_minWidth = value;

					// Width is raised to match the new minimum so the Width >= MinWidth rule still
					// holds. For example, with MinWidth 10 and Width 100, setting MinWidth to 150
					// makes Width 150. _minWidth is assigned first, so the Width setter's check
					// passes.
					if (value > Width)
						Width = value;

					Update();
				}
			}
		}

		[
		SRCategory(nameof(SR.CatAppearance)),
		SRDescription(nameof(SR.StatusBarPanelNameDescr))
		]
		public string Name
		{
			get
			{
				// When sited, the site's name wins over _name. The setter keeps both in step.
				return Site == null ? _name : Site.Name;
			}
			set
			{
                // A null name is stored as an empty string.
                _name = value ?? string.Empty;

				if (Site != null)
					Site.Name = _name;
			}
		}

		/// <summary>
		/// Gets the parent StatusBar.
		/// </summary>
		[
		Browsable(false)
		]
		public StatusBar Parent
		{
			get;
			internal set;
		}

		/// <summary>
		/// Gets or sets user-defined data associated to the control.
		/// </summary>
		[
		SRCategory(nameof(SR.CatData)),
		Localizable(false),
		DefaultValue(null),
		SRDescription(nameof(SR.ControlTagDescr)),
		TypeConverter(typeof(StringConverter))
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

		[
		DefaultValue(false),
		SRCategory(nameof(SR.CatAppearance)),
		SRDescription(nameof(SR.AllowHtmlDescr))
		]
		public bool AllowHtml
		{
			get { return _allowHtml; }
			set
			{
				if (_allowHtml != value)
				{
					_allowHtml = value;
					Update();
				}
			}
		}

		/// <summary>
		///		Gets or sets the string that is displayed in the panel.
		/// </summary>
		/// <value>The text of the status bar panel.</value>
		[
		Localizable(true),
		DefaultValue(""),
		SRCategory(nameof(SR.CatAppearance)),
		SRDescription(nameof(SR.StatusBarPanelTextDescr)),
		Editor("Wisej.Web.Design.MultilineStringEditorWithAllowHtml, Wisej.Web.Design", typeof(UITypeEditor))
		]
		public string Text
		{
			get
			{
				return _text;
			}
			set
			{
				// Text is not normalized, so it stays null until it is assigned, and null and ""
				// count as different values.
				if (_text != value)
				{
					_text = value;

					Update();
				}
			}
		}

		/// <summary>
		///		Gets or sets the string displayed in the StatusBarPanel's tooltip.
		/// </summary>
		/// <value>An empty string (&quot;&quot;) specifying that no tooltip is assigned to the panel.</value>
		[
		DefaultValue(""),
		Localizable(true),
		SRCategory(nameof(SR.CatAppearance)),
		SRDescription(nameof(SR.StatusBarPanelToolTipTextDescr))
		]
		public string ToolTipText
		{
			get
			{
				return _toolTipText;
			}
			set
			{
				// Null is stored as an empty string, so going from empty to null does not count as
				// a change and does not trigger Update.
				if (value == null)
				{
					value = string.Empty;
				}

				if (_toolTipText != value)
				{
					_toolTipText = value;

					Update();
				}
			}
		}

		/// <summary>
		///		Gets or sets the width of the StatusBarPanel.
		/// </summary>
		/// <value>An integer value representing the width (in pixels) of the panel.</value>
		/// <exception cref="ArgumentOutOfRangeException">The value assigned is lees than <see cref="MinWidth"/>.</exception>
		[
		Localizable(true),
		SRCategory(nameof(SR.CatAppearance)),
		DefaultValue(100),
		SRDescription(nameof(SR.StatusBarPanelWidthDescr))
		]
		public int Width
		{
			get
			{
				return _width;
			}
			set
			{
				if (_width != value)
				{
					// A width below MinWidth throws instead of being clamped. To shrink past the
					// minimum, lower MinWidth first. For example, with MinWidth 50, setting Width
					// to 40 throws.
					if (value < MinWidth)
						throw new ArgumentOutOfRangeException("Width", SR.GetString("WidthGreaterThanMinWidth"));

					_width = value;

					Update();
				}
			}
		}

		#endregion

		#region Methods

		protected override void Dispose(bool disposing)
		{
			// The panel takes itself out of the parent's Panels collection before base disposal,
			// so the bar does not keep a disposed panel. This happens only on explicit disposal,
			// not from the finalizer.
			if (disposing && Parent != null)
				Parent.Panels.Remove(this);

			base.Dispose(disposing);
		}
		
		public virtual void BeginInit()
		{ }

		public virtual void EndInit()
		{}

		public override void Update()
		{
			base.Update();

			// The parent bar is refreshed only in design mode. At run time only this panel is
			// updated.
			if (((IWisejComponent)this).DesignMode && Parent != null)
				Parent.Update();
		}

		public override string ToString()
		{
			return "StatusBarPanel: {" + Text + "}";
		}
		#endregion

		#region IWisejComponent

		/// <summary>
		/// Serializes the state of the object into the <see cref="WebRenderEventArgs.Config"/> object.
		/// </summary>
		/// <param name="config">A JSONWriter that will be serialized by the client framework to create the component.</param>
		protected override void OnWebRender(dynamic config)
		{
			base.OnWebRender((object)config);

			config.className = "wisej.web.statusbar.Panel";

			config.width = Width;
			config.minWidth = MinWidth;
			config.alignment = Alignment;
			config.autoSize = AutoSize;
			config.toolTipText = ToolTipText;
			config.borderStyle = BorderStyle;
			// The text goes through the escaping helper, with AllowHtml deciding whether markup is
			// kept.
			config.label = TextUtils.EscapeTextInternal(Text, AllowHtml, false, false);

			// The icon and its size are sent only once icon settings exist, so a panel that never
			// touched an icon sends neither.
			if (_iconSettings != null)
			{
				config.icon = _iconSettings.GetSource(nameof(Icon));
				config.iconSize = _iconSettings.GetImageSize();
			}
		}

		#endregion
	}
}
