using System;
using System.Drawing;
using System.ComponentModel;
using System.IO;
using Wisej.Base;
using Wisej.Core;

namespace Wisej.Web
{
	/// <summary>
	/// Represents a tool that can be displayed in the client application as a button on  a frame or tool bar.
	/// </summary>
	[ApiCategory("Editors")]
	[ToolboxItem(false)]
	[DesignTimeVisible(false)]
	public class ComponentTool : Component, IWisejSerializable
	{
		/// <summary>
		/// Bit flags kept in the inherited state set; each property reads or writes one bit, and
		/// the constructor sets ENABLED and VISIBLE together with one combined mask.
		/// </summary>
		internal const uint STATE_ENABLED = 0x00000001;
		internal const uint STATE_VISIBLE = 0x00000002;
		internal const uint STATE_PUSHED = 0x00000004;
		internal const uint STATE_AUTOHIDE = 0x00000100;

		internal ImagePropertySettings _imageSettings;
		private string _name = string.Empty;
		private string _toolTipText;

		private LeftRightAlignment _position = LeftRightAlignment.Right;
		private ComponentToolCollection _owner;

		/// <summary>
		/// Overloaded constructor. Creates an instance of the ComponentTool class.
		/// </summary>
		public ComponentTool() : base(true)
		{
			// Both bits are set in one call, so a new tool starts enabled and visible, matching
			// the Visible default of true and ShouldSerializeEnabled treating true as the default.
			this.state[STATE_ENABLED | STATE_VISIBLE] = true;
			// Every new tool gets this image source, so the ImageSettings object always exists
			// after construction and Render always sends an icon unless it is reset.
			this.ImageSource = "menu-overflow";
		}

		/// <summary>
		/// Overloaded constructor, written by the designer. Creates a tool showing <paramref name="imageSource"/>;
		/// the arguments the tool has no property for are accepted and not kept.
		/// </summary>
		public ComponentTool(ToolAlignment alignment, string imageSource, Image image, string name, string toolTipText,
			ToolTipIcon toolTipIcon, int index, object tag, object userData, bool pushed, string text)
			: this(alignment, imageSource, image, name, toolTipText, toolTipIcon, index, tag, userData, pushed, text, LeftRightAlignment.Right)
		{
		}

		/// <summary>
		/// Overloaded constructor, written by the designer, with the <see cref="Position"/> of the tool.
		/// </summary>
		public ComponentTool(ToolAlignment alignment, string imageSource, Image image, string name, string toolTipText,
			ToolTipIcon toolTipIcon, int index, object tag, object userData, bool pushed, string text, LeftRightAlignment position)
			: this()
		{
			if (imageSource != null)
				this.ImageSource = imageSource;
			if (image != null)
				this.Image = image;
			this.Name = name;
			this.ToolTipText = toolTipText;
			this.Pushed = pushed;
			this.Position = position;
		}

		/// <summary>
		/// Gets or sets the name of the <see cref="ComponentTool"/>.
		/// </summary>
		[DefaultValue("")]
		[SRCategory("CatAppearance")]
		[SRDescription("ComponentToolNameDescr")]
		public string Name
		{
			get
			{
				return _name;
			}
			set
			{
				// Null is stored as an empty string, so Name never returns null and the name
				// lookup always compares against a string.
				value = value ?? string.Empty;
				if (_name != value)
				{
					_name = value;
					Update();
				}
			}
		}

		/// <summary>
		/// Gets or sets the image displayed on the <see cref="ComponentTool"/>.  
		/// The <see cref="Image"/> has no effect if the <see cref="ImageSource"/> property is set.
		/// </summary>
		[Localizable(true)]
		[PostbackProperty]
		[SRCategory("CatAppearance")]
		[SRDescription("ComponentToolImageDescr")]
		public Image Image
		{
			get
			{
				if (this._imageSettings != null)
					return this._imageSettings.Image;

				return null;
			}
			set
			{
				this.ImageSettings.Image = value;
			}
		}

		/// <summary>
		/// Gets or sets the URL that identifies the image to display in the <see cref="ComponentTool"/>.
		/// </summary>
		/// <value>
		///	A valid URL like: "../images/icon.png", "base64:AABBCC", "icon-name",
		///	or a valid <see cref="Graphics.WebGlyphs"/> font or a <see cref="WebDdlGlyph"/> icon reference
		///	like: "material/Delete".
		/// </value>
		/// <remarks>
		///	For more information check the <a href="~/articles/imagesource.md">ImageSource documentation</a>.
		/// </remarks>
		[Localizable(true)]
		[SRCategory("CatAppearance")]
		[SRDescription("ComponentToolImageSourceDescr")]
		[TypeConverter("Wisej.Design.ImageSourceConverter, Wisej.Framework.Design, Version=3.0.0.0, Culture=neutral, PublicKeyToken=17bef35e11b84171")]
		[Editor("Wisej.Design.ImageSourceEditor, Wisej.Framework.Design, Version=3.0.0.0, Culture=neutral, PublicKeyToken=17bef35e11b84171", "System.Drawing.Design.UITypeEditor, System.Drawing, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")]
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

		bool ShouldSerializeImage()
		{
			return this._imageSettings != null && this._imageSettings.ShouldSerializeImage();
		}

		void ResetImage()
		{
			if (this._imageSettings != null)
				this._imageSettings.ResetImage();
		}

		bool ShouldSerializeImageSource()
		{
			return this._imageSettings != null && this._imageSettings.ShouldSerializeImageSource();
		}

		void ResetImageSource()
		{
			if (this._imageSettings != null)
				this._imageSettings.ResetImageSource();
		}

		internal ImagePropertySettings ImageSettings
		{
			get
			{
				if (_imageSettings == null)
				{
					_imageSettings = new ImagePropertySettings(this);
				}
				return _imageSettings;
			}
		}

		/// <summary>
		/// Gets or sets a value indicating whether the user can select the <see cref="ComponentTool"/>.
		/// </summary>
		[SRCategory("CatBehavior")]
		[SRDescription("ComponentToolEnabledDescr")]
		public bool Enabled
		{
			get
			{
				if (!state[STATE_ENABLED])
					return false;

				// The effective value also needs the owning control to be enabled; with no
				// collection or no control the tool's own flag alone decides.
				return Owner?.Owner?.Enabled ?? true;
			}
			set
			{
				// The change is judged on the stored bit, not on the getter, so a tool under a
				// disabled control still registers its own change.
				if (state[STATE_ENABLED] != value)
				{
					this.Update();
				}
				// Update runs before the bit is written; this only marks the collection dirty for
				// the next round trip, so rendering still sees the new value.
				this.state[STATE_ENABLED] = value;
			}
		}

		private bool ShouldSerializeEnabled()
		{
			return !this.state[STATE_ENABLED];
		}

		/// <summary>
		/// Resets the <see cref="Enabled"/> property to its default value.
		/// </summary>
		public void ResetEnabled()
		{
			this.Enabled = true;
		}

		/// <summary>
		/// Gets or sets a value indicating whether the <see cref="ComponentTool"/> is hidden when the control is enabled.
		/// </summary>
		[DefaultValue(false)]
		[SRCategory("CatBehavior")]
		[SRDescription("ComponentToolAutoHideDescr")]
		public bool AutoHide
		{
			get
			{
				return state[STATE_AUTOHIDE];
			}
			set
			{
				if (AutoHide != value)
				{
					state[STATE_AUTOHIDE] = value;
					Update();
				}
			}
		}

		/// <summary>
		/// Gets or sets a value indicating whether the <see cref="ComponentTool"/> is visible.
		/// </summary>
		[Localizable(true)]
		[DefaultValue(true)]
		[SRCategory("CatBehavior")]
		[SRDescription("ComponentToolVisibleDescr")]
		public bool Visible
		{
			get
			{
				return this.state[STATE_VISIBLE];
			}
			set
			{
				if (this.Visible != value)
				{
					this.state[STATE_VISIBLE] = value;
					this.Update();
				}
			}
		}

		/// <summary>
		/// Gets or sets a value indicating whether the <see cref="ComponentTool"/> appears pushed..
		/// </summary>
		[DefaultValue(false)]
		[SRCategory("CatBehavior")]
		[SRDescription("ComponentToolPushedDescr")]
		public bool Pushed
		{
			get
			{
				return state[STATE_PUSHED];
			}
			set
			{
				if (Pushed != value)
				{
					state[STATE_PUSHED] = value;
					Update();
				}
			}
		}

		/// <summary>
		/// Gets or sets a value specifying where to display the <see cref="ComponentTool"/> when the <see cref="AutoHide"/> 
		/// property is true and the control's space is limited.
		/// </summary>
		[DefaultValue(LeftRightAlignment.Right)]
		[SRCategory("CatBehavior")]
		[SRDescription("ComponentToolPositionDescr")]
		public LeftRightAlignment Position
		{
			get
			{
				return _position;
			}
			set
			{
				if (_position != value)
				{
					_position = value;
					Update();
				}
			}
		}

		/// <summary>
		/// Gets or sets the tooltip text.
		/// ToolTip is shown when the user positions the mouse over the
		/// <see cref="ComponentTool"/>.
		/// </summary>
		[DefaultValue("")]
		[Localizable(true)]
		[SRCategory("CatAppearance")]
		[SRDescription("ComponentToolToolTipTextDescr")]
		public string ToolTipText
		{
			get
			{
				return _toolTipText ?? string.Empty;
			}
			set
			{
				// An empty string is stored as null, so "" and null count as the same value and
				// setting one after the other does not trigger an Update.
				if (value == string.Empty)
					value = null;

				if (_toolTipText != value)
				{
					_toolTipText = value;
					Update();
				}
			}
		}

		/// <summary>
		/// Gets the control that contains the tool.
		/// </summary>
		[Browsable(false)]
		public Control Control
		{
			get
			{
				return Owner?.Owner;
			}
		}

		/// <summary>
		/// Gets or sets the collection that contains this <see cref="ComponentTool"/>.
		/// </summary>
		[Browsable(false)]
		internal ComponentToolCollection Owner
		{
			get
			{
				return _owner;
			}
			set
			{
				if (_owner != value)
				{
					_owner = value;
					// Design mode follows the new owning control; detaching, or joining a
					// collection with no control, turns it off.
					IWisejControl ownerControl = value?.Owner;
					((IWisejComponent)this).DesignMode = ownerControl != null ? ownerControl.DesignMode : false;
				}
			}
		}

		/// <summary>
		/// Releases all the resources used by the component.
		/// </summary>
		/// <param name="disposing"></param>
		protected override void Dispose(bool disposing)
		{
			// A tool disposed while still in a collection takes itself out of it, so the
			// collection never renders a disposed tool.
			if (disposing && Owner != null)
			{
				Owner.Remove(this);
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// Notifies the component than some of its properties changed and the collection should be rendered on the next round trip.
		/// </summary>
		public override void Update()
		{
			if (Owner != null)
			{
				Owner.Update();
			}
		}

		/// <summary>
		/// Returns a string that represents the current object.
		/// </summary>
		public override string ToString()
		{
			return "ComponentTool: {" + this.Name + "}";
		}

		#region IWisejSerializable

		bool IWisejSerializable.Serialize(TextWriter writer, WisejSerializerOptions options)
		{
			// An embedded tool is written as "controlId.toolId" so the client can resolve it under
			// its control; an empty control id is written when there is no control.
			if (state[STATE_EMBEDDED])
			{
				writer.Write('\"');
				writer.Write(((IWisejComponent)this.Control)?.Id ?? "");
				writer.Write('.');
				writer.Write(((IWisejComponent)this).Id);
				writer.Write('\"');
			}
			else
			{
				writer.Write('\"');
				writer.Write(((IWisejComponent)this).Id);
				writer.Write('\"');
			}

			return true;
		}

		#endregion

		#region IWisejComponent

		/// <summary>
		/// Renders nothing; the tools are rendered by the owning <see cref="ComponentToolCollection"/>.
		/// </summary>
		protected override void OnWebRender(object config)
		{

		}

		internal object Render()
		{
			dynamic r = new DynamicObject(10);
			r.className = "wisej.web.toolContainer.ToolButton";
			r.id = ((IWisejComponent)this).Id;
			r.name = this.Name;
			r.pressed = this.Pushed;
			r.enabled = this.Enabled;
			r.position = this.Position;
			r.autoHide = this.AutoHide;
			// An auto-hide tool is sent as hidden at run time while its control is enabled, and left visible in the designer;
			// the client receives autoHide and position separately.
			r.visible = this.Visible && (!this.AutoHide || ((IWisejComponent)this).DesignMode || !(this.Control?.Enabled ?? true));
			r.toolTipText = TextUtils.EscapeTextInternal(this.ToolTipText, false, false, true);

			// The icon is sent only when image settings exist, which is always true after
			// construction.
			if (_imageSettings != null)
				r.icon = _imageSettings.GetSource("Image");

			return r;
		}

		#endregion
	}
}
