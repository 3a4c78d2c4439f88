using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Design;
using Wisej.Base;
using Wisej.Core;

namespace Wisej.Web
{
	/// <summary>
	/// Implements a DesktopTaskBarItem component which can be put on a <see cref="Desktop" />.
	/// </summary>
	[ToolboxItem(false)]
	[DesignTimeVisible(false)]
	public class DesktopTaskBarItem : Component
	{
		#region Variables

		internal const uint STATE_ENABLED = 0x00000001;
		internal const uint STATE_VISIBLE = 0x00000002;
		/// <summary>
		/// Declared alongside the other flags though no code shown here reads or writes it.
		/// </summary>
		internal const uint STATE_CLICKED = 0x0000008;
		internal const uint STATE_ALLOWHTML = 0x02000000;

		private string _name = string.Empty;
		private Desktop _parent;
		private object _tag;
		private string _text = string.Empty;
		private string _toolTipText = string.Empty;
		private LeftRightAlignment _position;
		private ImagePosition _imagePosition = ImagePosition.Left;
		internal ImagePropertySettings _imageSettings;

		#endregion

		#region Constructors

		/// <summary>
		/// Initializes a new instance of the <see cref="DesktopTaskBarItem"/> class.
		/// </summary>
		public DesktopTaskBarItem()
		{
			// Items start enabled and visible, matching the DefaultValue(true) on Enabled and
			// Visible; AllowHtml starts false.
			SetState(STATE_ENABLED | STATE_VISIBLE, true);
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="DesktopTaskBarItem"/> class.
		/// </summary>
		/// <param name="text"></param>
		public DesktopTaskBarItem(string text) : this()
		{
			// Stores a null argument as is; only the Text setter turns null into an empty string.
			_text = text;
		}

		#endregion

		#region Properties

		/// <summary>
		/// Gets or sets the icon.
		/// </summary>
		[Localizable(true)]
		[PostbackProperty]
		[SRDescription(nameof(SR.DesktopTaskBarItemImageDescr))]
		public virtual Image Image
		{
			// Reading never creates the settings object, so an item that never had an image
			// reports null and sends no icon.
			get { return _imageSettings?.Image; }
			// Writing goes through ImageSettings, which creates the settings object on first use.
			set { ImageSettings.Image = value; }
		}

		/// <summary>
		/// Gets or sets the TaskBarItem's <see cref="P:Wisej.Web.DesktopTaskBarItem.Image" /> property through a URL for the design environment.
		/// </summary>
		[Localizable(true)]
		[SRDescription(nameof(SR.DesktopTaskBarItemImageSourceDescr))]
		[TypeConverter("Wisej.Design.ImageSourceConverter, Wisej.Framework.Design, Version=3.0.0.0, Culture=neutral, PublicKeyToken=17bef35e11b84171")]
		[Editor("Wisej.Design.ImageSourceEditor, Wisej.Framework.Design, Version=3.0.0.0, Culture=neutral, PublicKeyToken=17bef35e11b84171", typeof(UITypeEditor))]
		public virtual string ImageSource
		{
			get { return _imageSettings?.ImageSource; }
			set { ImageSettings.ImageSource = value; }
		}

		/// <summary>
		/// Returns true when the Image should be serialized by the designer.
		/// </summary>
		/// <returns></returns>
		bool ShouldSerializeImage()
		{
			// With no settings object there is nothing to serialize, so the designer skips the
			// property.
			return _imageSettings?.ShouldSerializeImage() ?? false;
		}

		/// <summary>
		/// Resets the Image so that the designer serializes the default value.
		/// </summary>
		void ResetImage()
		{
			_imageSettings?.ResetImage();
		}

		/// <summary>
		/// Returns true when the ImageSource should be serialized by the designer.
		/// </summary>
		/// <returns></returns>
		bool ShouldSerializeImageSource()
		{
			return _imageSettings?.ShouldSerializeImageSource() ?? false;
		}

		/// <summary>
		/// Resets the ImageSource so that the designer serializes the default value.
		/// </summary>
		void ResetImageSource()
		{
			_imageSettings?.ResetImageSource();
		}

		/// <summary>
		/// Gets an instance of the <see cref="ImagePropertySettings"/> class associated to this object.
		/// </summary>
		internal ImagePropertySettings ImageSettings
		{
			get
			{
				if (_imageSettings == null)
					_imageSettings = new ImagePropertySettings(this);

				return _imageSettings;
			}
		}

		/// <summary>
		/// Gets or sets a value defining where the <see cref="P:Image" /> is positioned on the component.
		/// </summary>
		[DefaultValue(ImagePosition.Left)]
		[SRDescription(nameof(SR.DesktopTaskBarItemImagePositionDescr))]
		[SRCategory(nameof(SR.CatBehavior))]
		public virtual ImagePosition ImagePosition
		{
			get { return _imagePosition; }
			set
			{
				if (_imagePosition != value)
				{
					_imagePosition = value;
					Update();
				}
			}
		}

		/// <summary>
		/// Gets or sets the name of the control.
		/// </summary>
		[SRCategory(nameof(SR.CatAppearance))]
		[SRDescription(nameof(SR.DesktopTaskBarItemNameDescr))]
		public string Name
		{
			get
			{
				// When sited, the site owns the name, so a value set before siting is hidden until
				// the setter copies it across.
				if (Site != null)
					return Site.Name;
				else
					return _name;
			}
			set
			{
				// Null is stored as an empty string so the getter never returns null for an
				// unsited item.
				_name = value ?? string.Empty;

				if (Site != null)
					Site.Name = _name;
			}
		}

		/// <summary>
		/// Gets or sets a value indicating whether the TaskBarItem text will
		/// be interpreted as text or as HTML.
		/// </summary>
		/// <value>
		/// <b>True</b> if we should display HTML, <b>false</b> to display plain text.
		/// </value>
		/// <remarks>
		/// If this value is set to false, the contents of the TaskBarItem are
		/// regarded as plain text and any characters that would form an Html
		/// tag are converted to the appropriate escape sequences. If AllowHtml
		/// is false, you can still use the HtmlTextBuilder class to create
		/// html contents safely. If you construct the Text or Html properties
		/// manually, you have to ensure that they contain valid HTML.
		/// </remarks>
		[DefaultValue(false)]
		[SRCategory(nameof(SR.CatAppearance))]
		[SRDescription(nameof(SR.AllowHtmlDescr))]
		public virtual bool AllowHtml
		{
			get { return GetState(STATE_ALLOWHTML); }
			set
			{
				// Compares with the current flag so an unchanged value does not trigger an Update.
				if (this.AllowHtml != value)
				{
					this.SetState(DesktopTaskBarItem.STATE_ALLOWHTML, value);
					this.Update();
				}
			}
		}

		/// <summary>
		/// Gets the <see cref="Desktop"/> on which the DesktopTaskBarItem is located.
		/// </summary>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public virtual Desktop Parent
		{
			get { return _parent; }
			internal set
			{
				_parent = value;
			}
		}

		/// <summary>
		/// Gets or sets the tag property for this TaskBarItem
		/// </summary>
		[Localizable(false)]
		[SRCategory(nameof(SR.CatData))]
		[TypeConverter(typeof(StringConverter))]
		[SRDescription(nameof(SR.ControlTagDescr))]
		[DefaultValue(null)]
		public object Tag
		{
			get { return _tag; }
			set { _tag = value; }
		}

		/// <summary>
		/// Gets or sets the TaskBarItem text
		/// </summary>
		[Localizable(true)]
		[DefaultValue("")]
		[SRDescription(nameof(SR.DesktopTaskBarItemTextDescr))]
		public virtual string Text
		{
			get { return _text; }
			set
			{
				// Null is normalized before the comparison so null and empty count as the same
				// value and cause no extra Update.
				value = value ?? string.Empty;
				if (_text != value)
				{
					_text = value;
					Update();
				}
			}
		}

		/// <summary>
		/// Gets or sets the TaskBarItem tooltip
		/// </summary>
		[Localizable(true)]
		[DefaultValue("")]
		[SRCategory(nameof(SR.CatAppearance))]
		[SRDescription(nameof(SR.DesktopTaskBarItemToolTipTextDescr))]
		public string ToolTipText
		{
			get { return _toolTipText; }
			set
			{
				value = value ?? string.Empty;
				if (_toolTipText != value)
				{
					_toolTipText = value;
					Update();
				}
			}
		}

		/// <summary>
		/// Gets or sets whether the <see cref="DesktopTaskBarItem"/> should be visible or hidden.
		/// The default value is true.
		/// </summary>
		[Localizable(true)]
		[DefaultValue(true)]
		[SRCategory(nameof(SR.CatBehavior))]
		[SRDescription(nameof(SR.DesktopTaskBarItemVisibleDescr))]
		public bool Visible
		{
			get { return GetState(STATE_VISIBLE); }
			set
			{
				if (this.Visible != value)
				{
					this.SetState(DesktopTaskBarItem.STATE_VISIBLE, value);
					this.Update();
				}
			}
		}

		/// <summary>
		/// Returns whether the <see cref="DesktopTaskBarItem"/> is enabled or disabled.
		/// The default value is true.
		/// </summary>
		[DefaultValue(true)]
		[Localizable(true)]
		[SRCategory(nameof(SR.CatBehavior))]
		[SRDescription(nameof(SR.DesktopTaskBarItemEnabledDescr))]
		public bool Enabled
		{
			get
			{
				// The item's own flag is checked first; if set, a disabled parent Desktop still
				// makes the item report disabled.
				if (GetState(STATE_ENABLED))
				{
					var parent = Parent;
					if (parent != null && !parent.Enabled)
						return false;

					return true;
				}
				return false;
			}
			set
			{
				// Compares against the effective value, so setting true while the parent is
				// disabled still records the flag, and setting false on a parent-disabled item
				// does not record it.
				if (this.Enabled != value)
				{
					this.SetState(DesktopTaskBarItem.STATE_ENABLED, value);
					this.Update();
				}
			}
		}

		/// <summary>
		/// Gets or sets a value indicating the position of the entry in the taskbar.
		/// </summary>
		[DefaultValue(LeftRightAlignment.Left)]
		[SRCategory(nameof(SR.CatBehavior))]
		[SRDescription(nameof(SR.DesktopTaskBarItemPositionDescr))]
		public virtual LeftRightAlignment Position
		{
			get { return _position; }
			set
			{
				if (_position != value)
				{
					_position = value;
					Update();
				}
			}
		}

		#endregion

		#region Methods

		/// <summary>
		/// Releases all resources used by the System.ComponentModel.Component.
		///	When overriden in a derived class, releases the unmanaged resources
		///	used by the component and optionally releases the managed resources.
		/// </summary>
		/// <param name="disposing">
		/// (Required) true to release both managed and unmanaged
		/// resources; false to release only unmanaged resources.
		/// </param>
		protected override void Dispose(bool disposing)
		{
			// Removing the item from its Desktop's Items keeps the collection from holding a
			// disposed item; this happens before the base dispose runs.
			if (disposing)
				if (this.Parent != null)
				{
					this.Parent.Items.Remove(this);
				}

			base.Dispose(disposing);
		}

		/// <summary>
		/// Invalidates the item and forces a redraw.
		/// </summary>
		public override void Update()
		{
			base.Update();

			// In design mode the parent is redrawn as well, so the designer surface reflects
			// changes to the item.
			if (((IWisejComponent)this).DesignMode)
			{
				this.Parent?.Update();
			}
		}

		/// <summary>
		/// Returns a string representation for this control.
		/// </summary>
		/// <returns>String representation of this TaskBarItem.</returns>
		public override string ToString()
		{
			// Appends Text straight after the base string with no separator.
			return base.ToString() + this.Text + ", Position: " + this.Position.ToString();
		}

		/// <summary>
		/// Adds the references files for this component.
		/// </summary>
		/// <param name="items"></param>
		protected override void OnAddReferences(IList items)
		{
			base.OnAddReferences(items);
		}

		/// <summary>
		/// Adds the rendering information for this component.
		/// </summary>
		/// <param name="config"></param>
		protected override void OnWebRender(dynamic config)
		{
			base.OnWebRender((object)config);

			// component type
			config.className = "wisej.web.DesktopTaskBarItem";

			// component properties
			config.label = Wisej.Base.TextUtils.EscapeTextInternal(Text, AllowHtml, false, false);
			config.Name = this.Name;
			config.enabled = this.Enabled;
			config.position = this.Position;
			config.toolTipText = this.ToolTipText;
			config.iconPosition = this.ImagePosition;
			// Hidden items are sent as "excluded" rather than only hidden, so they take no space
			// in the taskbar.
			config.visibility = this.Visible ? "visible" : "excluded";

			// Icon data is sent only once an image or image source has been set.
			if (_imageSettings != null)
			{
				config.icon = _imageSettings.GetSource("Image");
				config.iconSize = _imageSettings.GetImageSize();
			}
		}

		#endregion
	}
}
