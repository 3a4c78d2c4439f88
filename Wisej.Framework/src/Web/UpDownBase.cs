/*
 * Abstract base for spinner-style editors that mirrors its settings to a browser widget. Most
 * property setters store the new value in a field or a bit of the shared state, then call Update
 * so that OnWebRender sends the full configuration again; ReadOnly and Editable also raise their
 * change events afterwards. Validity uses two state bits: 512 holds whether the control is
 * invalid, and 1024 records that validity has been touched, which gates whether valid and
 * invalidMessage are rendered. Sizing keeps the caller's requested bounds in requestedSize, and
 * GetPreferredSizeCore combines them with the base height under auto-size.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using Wisej.Base;
using Wisej.Core;
using Wisej.Web.Layout;

namespace Wisej.Web;

[ApiCategory("Editors")]
[Designer("Wisej.Design.UpDownBaseDesigner, Wisej.Framework.Design, Version=3.0.0.0, Culture=neutral, PublicKeyToken=17bef35e11b84171")]
public abstract class UpDownBase : Control, IWisejControl, ILabel, IReadOnly, IValidation
{
	/// <summary>
	/// Width and height last passed through SetBoundsCore with their bits specified, seeded from
	/// base.Size in the constructor; GetPreferredSizeCore returns its width unless the layout makes
	/// width dynamic.
	/// </summary>
	private Size requestedSize;
	/// <summary>
	/// Null stands for no message: the setter turns "" into null and the getter turns null back
	/// into an empty string.
	/// </summary>
	private string _invalidMessage;
	private HorizontalAlignment _textAlign;
	private bool _wrap;
	private LabelWrapper _label;
	private bool _hideUpDownButtons;
	private bool _editable = true;
	private BorderStyle _borderStyle = BorderStyle.Solid;
	private bool _interceptArrowKeys = true;
	private HorizontalAlignment _upDownAlign = HorizontalAlignment.Right;

	public UpDownBase()
	{
		// Taken before AutoSize is switched on, so it holds the base size as it was at that point.
		this.requestedSize = base.Size;

		this.AutoSize = true;
		this.state[8192ul] = true;
		// With GrowAndShrink the auto-sized control may end up smaller than its current bounds as
		// well as larger.
		this.SetAutoSizeMode(AutoSizeMode.GrowAndShrink);
	}

	[SRCategory(nameof(SR.CatPropertyChanged))]
	[SRDescription(nameof(SR.ControlOnAutoSizeChangedDescr))]
	[Browsable(true)]
	[EditorBrowsable(EditorBrowsableState.Always)]
	public new event EventHandler AutoSizeChanged
	{
		add
		{
			base.AutoSizeChanged += value;
		}
		remove
		{
			base.AutoSizeChanged -= value;
		}
	}

	[SRCategory(nameof(SR.CatPropertyChanged))]
	[SRDescription(nameof(SR.ControlOnReadOnlyChangedDescr))]
	public event EventHandler ReadOnlyChanged
	{
		add
		{
			this.AddHandler(nameof(ReadOnlyChanged), value);
		}
		remove
		{
			this.RemoveHandler(nameof(ReadOnlyChanged), value);
		}
	}

	[SRCategory(nameof(SR.CatPropertyChanged))]
	[SRDescription(nameof(SR.ControlOnEditableChangedDescr))]
	public event EventHandler EditableChanged
	{
		add
		{
			this.AddHandler(nameof(EditableChanged), value);
		}
		remove
		{
			this.RemoveHandler(nameof(EditableChanged), value);
		}
	}

	[Browsable(false)]
	[EditorBrowsable(EditorBrowsableState.Never)]
	public new event EventHandler BackgroundImageChanged
	{
		add
		{
			base.BackgroundImageChanged += value;
		}
		remove
		{
			base.BackgroundImageChanged -= value;
		}
	}

	[Browsable(false)]
	[EditorBrowsable(EditorBrowsableState.Never)]
	public new event EventHandler BackgroundImageLayoutChanged
	{
		add
		{
			base.BackgroundImageLayoutChanged += value;
		}
		remove
		{
			base.BackgroundImageLayoutChanged -= value;
		}
	}

	/// <summary>
	/// Handlers live in the Events list under the property name, the same key the add and remove
	/// accessors use; with no handlers nothing is invoked.
	/// </summary>
	protected virtual void OnReadOnlyChanged(EventArgs e)
	{
		((EventHandler)this.Events[nameof(ReadOnlyChanged)])?.Invoke(this, e);
	}

	protected virtual void OnEditableChanged(EventArgs e)
	{
		((EventHandler)this.Events[nameof(EditableChanged)])?.Invoke(this, e);
	}

	/// <summary>
	/// Invalid is changed only when validation was cancelled, which sets it, or when bit 1024 is
	/// already set, in which case a passing validation clears it; a control never marked invalid
	/// that passes stays untouched, so no validity data starts being rendered.
	/// </summary>
	protected override void OnValidating(CancelEventArgs e)
	{
		base.OnValidating(e);

		if (e.Cancel || this.state[1024ul])
			this.Invalid = e.Cancel;
	}

	[Browsable(false)]
	[EditorBrowsable(EditorBrowsableState.Never)]
	public override Image BackgroundImage
	{
		get
		{
			return base.BackgroundImage;
		}
		set
		{
			base.BackgroundImage = value;
		}
	}

	[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
	[Browsable(false)]
	[EditorBrowsable(EditorBrowsableState.Never)]
	public override string BackgroundImageSource
	{
		get
		{
			return base.BackgroundImageSource;
		}
		set
		{
			base.BackgroundImageSource = value;
		}
	}

	[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
	[Browsable(false)]
	[EditorBrowsable(EditorBrowsableState.Never)]
	public new bool Selectable
	{
		// Always reports true; the setter discards the value.
		get
		{
			return true;
		}
		set
		{
		}
	}

	[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
	[Browsable(false)]
	[EditorBrowsable(EditorBrowsableState.Never)]
	public override ImageLayout BackgroundImageLayout
	{
		get { return base.BackgroundImageLayout; }
		set { base.BackgroundImageLayout = value; }
	}

	[DefaultValue(true)]
	[Localizable(true)]
	[RefreshProperties(RefreshProperties.Repaint)]
	[DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
	[Browsable(true)]
	[EditorBrowsable(EditorBrowsableState.Always)]
	public override bool AutoSize
	{
		get { return base.AutoSize; }
		set { base.AutoSize = value; }
	}

	[DefaultValue(false)]
	[SRCategory(nameof(SR.CatBehavior))]
	[SRDescription(nameof(SR.UpDownBaseReadOnlyDescr))]
	public bool ReadOnly
	{
		get
		{
			return this.state[33554432ul];
		}
		// Only a real change updates the state bit, pushes the configuration and then raises
		// ReadOnlyChanged.
		set
		{
			if (this.ReadOnly != value)
			{
				this.state[33554432ul] = value;
				Update();
				OnReadOnlyChanged(EventArgs.Empty);
			}
		}
	}

	[DefaultValue(false)]
	[SRCategory(nameof(SR.CatBehavior))]
	[SRDescription(nameof(SR.ControlSelectOnEnterDescr))]
	public bool SelectOnEnter
	{
		get
		{
			return this.state[2048ul];
		}
		set
		{
			if (this.SelectOnEnter != value)
			{
				this.state[2048ul] = value;
				Update();
			}
		}
	}

	[DefaultValue(true)]
	[SRCategory(nameof(SR.CatBehavior))]
	[SRDescription(nameof(SR.ControlEditableDescr))]
	[RefreshProperties(RefreshProperties.Repaint)]
	public bool Editable
	{
		get
		{
			return this._editable;
		}
		set
		{
			if (this._editable != value)
			{
				this._editable = value;
				Update();
				this.OnEditableChanged(EventArgs.Empty);
			}
		}
	}

	[DefaultValue(true)]
	[SRCategory(nameof(SR.CatBehavior))]
	[SRDescription(nameof(SR.ControlEnableNativeContextMenuDescr))]
	[DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
	[Browsable(true)]
	public override bool EnableNativeContextMenu
	{
		get
		{
			return base.EnableNativeContextMenu;
		}
		set
		{
			base.EnableNativeContextMenu = value;
		}
	}

	[DefaultValue(BorderStyle.Solid)]
	[SRCategory(nameof(SR.CatAppearance))]
	[SRDescription(nameof(SR.UpDownBaseBorderStyleDescr))]
	public BorderStyle BorderStyle
	{
		get
		{
			return this._borderStyle;
		}
		// After refreshing and raising StyleChanged, an auto-sized control asks its parent to lay
		// it out again with "BorderStyle" as the reason.
		set
		{
			if (this._borderStyle != value)
			{
				this._borderStyle = value;

				this.Refresh();
				this.OnStyleChanged(EventArgs.Empty);

				if (this.AutoSize)
				{
					this.Parent?.PerformLayout(this, "BorderStyle");
				}
			}
		}
	}

	[Localizable(true)]
	[DefaultValue("")]
	[SRCategory(nameof(SR.CatBehavior))]
	[SRDescription(nameof(SR.InvalidMessageDescr))]
	[Editor("System.ComponentModel.Design.MultilineStringEditor, System.Design, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a", "System.Drawing.Design.UITypeEditor, System.Drawing, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")]
	public virtual string InvalidMessage
	{
		get
		{
			return this._invalidMessage ?? string.Empty;
		}
		// Mapping "" to null makes an empty string and null compare equal, so clearing an already
		// empty message does nothing.
		set
		{
			if (value == "")
				value = null;

			if (this._invalidMessage != value)
			{
				this._invalidMessage = value;
				// While the control is valid the new message is only stored; it is pushed later,
				// when Invalid changes and Update runs.
				if (this.Invalid)
				{
					this.state[1024ul] = true;
					this.Update();
				}
			}
		}
	}

	[Browsable(false)]
	[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
	public virtual bool Invalid
	{
		get
		{
			return this.state[512ul];
		}
		// Setting Invalid also sets bit 1024; nothing in this class clears it, so once touched the
		// validity fields are rendered on every later render.
		set
		{
			if (this.Invalid != value)
			{
				this.state[512ul] = value;
				this.state[1024ul] = true;
				this.Update();
			}
		}
	}

	[SRCategory(nameof(SR.CatBehavior))]
	[SRDescription(nameof(SR.UpDownBaseInterceptArrowKeysDescr))]
	[DefaultValue(true)]
	public bool InterceptArrowKeys
	{
		get { return _interceptArrowKeys; }
		set
		{
			if (_interceptArrowKeys != value)
			{
				_interceptArrowKeys = value;
				Update();
			}
		}
	}

	public override Size MaximumSize
	{
		get { return base.MaximumSize; }
		// The height is forced to zero so only the width can be limited; assigning 200x50 stores
		// 200x0.
		set { base.MaximumSize = new Size(value.Width, 0); }
	}

	public override Size MinimumSize
	{
		get { return base.MinimumSize; }
		// Same rule as MaximumSize: only the width is kept, the height becomes zero.
		set { base.MinimumSize = new Size(value.Width, 0); }
	}

	protected override Size DefaultSize
	{
		// Width defaults to 120; the height comes from GetDefaultHeight.
		get { return new Size(120, GetDefaultHeight()); }
	}

	[Localizable(true)]
	[DefaultValue(HorizontalAlignment.Left)]
	[SRCategory(nameof(SR.CatAppearance))]
	[SRDescription(nameof(SR.UpDownBaseTextAlignDescr))]
	public HorizontalAlignment TextAlign
	{
		get
		{
			return this._textAlign;
		}
		set
		{
			if (this._textAlign != value)
			{
				this._textAlign = value;
				Update();
			}
		}
	}

	[ResponsiveProperty]
	[Localizable(true)]
	[DefaultValue(HorizontalAlignment.Right)]
	[SRCategory(nameof(SR.CatAppearance))]
	[SRDescription(nameof(SR.UpDownBaseAlignmentDescr))]
	public HorizontalAlignment UpDownAlign
	{
		get { return _upDownAlign; }
		set
		{
			if (_upDownAlign != value)
			{
				_upDownAlign = value;
				Update();
			}
		}
	}

	[DefaultValue(false)]
	[Localizable(true)]
	[SRCategory(nameof(SR.CatBehavior))]
	[SRDescription(nameof(SR.UpDownBaseWrapDescr))]
	public bool Wrap
	{
		get
		{
			return this._wrap;
		}
		set
		{
			if (this._wrap != value)
			{
				this._wrap = value;
				Update();
			}
		}
	}

	[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
	[SRCategory(nameof(SR.CatAppearance))]
	[SRDescription(nameof(SR.LabelWrapperDescr))]
	public LabelWrapper Label
	{
		get
		{
			// Created on first read and cached, so reading Label always yields a wrapper.
			return this._label = (this._label ?? new LabelWrapper(this));
		}
		set
		{
			// A non-null value is copied into this control's own wrapper through CloneFrom rather
			// than stored, so the wrapper stays bound to this control; null drops it.
			if (!object.Equals(this._label, value))
			{
				if (value != null)
				{
					this.Label.CloneFrom(value);
				}
				else
				{
					this._label = null;
				}

				Update();
			}
		}
	}

	/// <summary>
	/// After the reset the wrapper is discarded, so the next Label read creates a fresh one.
	/// </summary>
	void ResetLabel()
	{
		this._label?.Reset();
		this._label = null;
	}

	/// <summary>
	/// False when no wrapper has been created.
	/// </summary>
	bool ShouldSerializeLabel()
	{
		return
			this._label?.ShouldSerialize() == true;
	}

	[Browsable(false)]
	[Localizable(true)]
	[DefaultValue("")]
	public string LabelText
	{
		get
		{
			return this._label?.Text ?? string.Empty;
		}
		set
		{
			// Null or empty text removes the whole label instead of storing an empty string.
			if (string.IsNullOrEmpty(value))
				ResetLabel();
			else
				this.Label.Text = value;
		}
	}

	[DefaultValue(false)]
	[SRCategory(nameof(SR.CatAppearance))]
	[SRDescription(nameof(SR.UpDownBaseHideUpDownButtonsDescr))]
	public bool HideUpDownButtons
	{
		get
		{
			return this._hideUpDownButtons;
		}
		set
		{
			if (this._hideUpDownButtons != value)
			{
				this._hideUpDownButtons = value;
				Update();
			}
		}
	}

	/// <summary>
	/// Starts from requestedSize; the width is replaced by the proposed width only when that width
	/// is bounded and the layout engine treats the width as dynamic, and the height always comes
	/// from the base. Example: requested 120x30 with a proposed 300 by int.MaxValue and dynamic
	/// width gives 300 wide with the base height.
	/// </summary>
	internal override Size GetPreferredSizeCore(Size proposedSize)
	{
		var size = this.requestedSize;

		if (proposedSize.Width != int.MaxValue && LayoutEngine.IsWidthDynamic(this))
		{
			size.Width = proposedSize.Width;
		}

		size.Height = base.GetPreferredSizeCore(proposedSize).Height;

		return size;
	}

	protected override void SetBoundsCore(int x, int y, int width, int height, BoundsSpecified specified)
	{
		// Only the dimensions named in specified are recorded, so a call that only moves the
		// control leaves requestedSize unchanged.
		if ((specified & BoundsSpecified.Height) != 0)
		{
			this.requestedSize.Height = height;
		}
		if ((specified & BoundsSpecified.Width) != 0)
		{
			this.requestedSize.Width = width;
		}

		base.SetBoundsCore(x, y, width, height, specified);
	}

	/// <summary>
	/// Hook for subclasses; does nothing here.
	/// </summary>
	protected virtual void UpdateEditText()
	{
	}

	/// <summary>
	/// Hook for subclasses; accepts any text here.
	/// </summary>
	protected virtual bool ValidateEditText()
	{
		return true;
	}

	string IWisejControl.AppearanceKey
	{
		// Falls back to "spinner" when no AppearanceKey is set.
		get { return this.AppearanceKey ?? "spinner"; }
	}

	protected override void OnWebEvent(WisejEventArgs e)
	{
		// Resize events are dropped while the label has state to serialize, so the base class
		// never handles them in that case.
		if (e.Type == "resize")
		{
			if (this.ShouldSerializeLabel())
				return;
		}

		base.OnWebEvent(e);
	}

	protected override void OnWebRender(dynamic config)
	{
		base.OnWebRender((object)config);

		config.className = "wisej.web.UpDownBase";
		config.wrap = Wrap;
		config.readOnly = ReadOnly;
		config.editable = Editable;
		config.textAlign = TextAlign;
		config.borderStyle = this.BorderStyle;
		config.upDownAlign = UpDownAlign;
		config.useArrowKeys = this.InterceptArrowKeys;
		config.hideUpDownButtons = this.HideUpDownButtons;

		// Valid and invalidMessage are sent only after Invalid or InvalidMessage has set bit 1024,
		// so a control that was never marked leaves both out of its configuration.
		if (this.state[1024ul])
		{
			config.valid = !Invalid;
			config.invalidMessage = InvalidMessage;
		}
	}
}
