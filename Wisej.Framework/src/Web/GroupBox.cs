using Wisej.Base;
using Wisej.Core;
using Wisej.Design;
using System;
using System.Drawing;
using System.Windows.Forms;
using System.ComponentModel;

namespace Wisej.Web
{

	/// <include file='doc\GroupBox.uex' path='docs/doc[@for="GroupBox"]/*' />
	[ToolboxItem(true)]
	[ToolboxBitmap(typeof(System.Windows.Forms.Control), "GroupBox.bmp")]
	[ApiCategory("Containers")]
	[DefaultEvent("Enter")]
	[Designer("Wisej.Design.GroupBoxDesigner, Wisej.Framework.Design, Version=3.0.0.0, Culture=neutral, PublicKeyToken=17bef35e11b84171")]
	[DefaultProperty("Text")]
	[SRDescription(nameof(SR.DescriptionGroupBox))]
	public class GroupBox : Control, IWisejControl
	{

		// flags
		const int GROUPBOXSTATE_COLLAPSED = 0x0001;
		const int GROUPBOXSTATE_COLLAPSING = 0x0002;
		const int GROUPBOXSTATE_SHOWCHECKBOX = 0x0004;
		const int GROUPBOXSTATE_SHOWCLOSEBUTTON = 0x0008;
		const int GROUPBOXSTATE_CHECKED = 0x0010;

		private Wisej.Core.BitState32 groupBoxState = new Core.BitState32();

		/// <summary>
		/// Bits of the control state used by the group box.
		/// </summary>
		internal static new class States
		{
			internal const long UseMnemonic = STATE_USEMNEMONIC;
			internal const long AllowHtmlText = STATE_ALLOWHTML;
			internal const long RightToLeftLayout = STATE_RTLLAYOUT;
		}

		private Rectangle _restoreBounds;
		private Rectangle _collapsedBounds;

		/// <include file='doc\GroupBox.uex' path='docs/doc[@for="GroupBox.GroupBox"]/*' />
		public GroupBox()
		{
			state[States.UseMnemonic] = true;
			// Checked starts true so that turning on ShowCheckBox leaves the children enabled.
			groupBoxState[GROUPBOXSTATE_CHECKED] = true;

			// GroupBox shouldn't be a TabStop
			this.TabStop = false;            
			// GrowOnly matches the DefaultValue declared on AutoSizeMode.
			SetAutoSizeMode(AutoSizeMode.GrowOnly);

			// The group box takes no focus itself; focus passes to its children.
			SetStyle(ControlStyles.Selectable, false);
			SetStyle(ControlStyles.ContainerControl, true);
		}

		/// <include file='doc\GroupBox.uex' path='docs/doc[@for="GroupBox.GroupBox2"]/*' />
		public GroupBox(string text, Control[] controls = null) : this()
		{
			Text = text;
			if (controls != null && controls.Length > 0)
				this.Controls.AddRange(controls);
		}

		/// <include file='doc\GroupBox.uex' path='docs/doc[@for="GroupBox.GroupBox3"]/*' />
		public GroupBox(string text, Point location, Size size, Control[] controls = null) : this(text, controls)
		{
			this.Location = location;
			Size = size;
		}

		/// <include file='doc\Control.uex' path='docs/doc[@for="Control.GroupBoxCollapsed"]/*' />
		[SRCategory(nameof(SR.CatAction))]
		[SRDescription(nameof(SR.GroupBoxOnGroupBoxCollapsedDescr))]
		public event EventHandler GroupBoxCollapsed
		{
			add
			{
				AddHandler("GroupBoxCollapsed", value);
			}
			remove
			{
				RemoveHandler("GroupBoxCollapsed", value);
			}
		}

		/// <include file='doc\Control.uex' path='docs/doc[@for="Control.GroupBoxExpanded"]/*' />
		[SRCategory(nameof(SR.CatAction))]
		[SRDescription(nameof(SR.GroupBoxOnGroupBoxExpandedDescr))]
		public event EventHandler GroupBoxExpanded
		{
			add
			{
				AddHandler("GroupBoxExpanded", value);
			}
			remove
			{
				RemoveHandler("GroupBoxExpanded", value);
			}
		}

		/// <include file='doc\GroupBox.uex' path='docs/doc[@for="GroupBox.OnGroupBoxCollapsed"]/*' />
		protected virtual void OnGroupBoxCollapsed(EventArgs e)
		{
			((EventHandler)Events["GroupBoxCollapsed"])?.Invoke(this, e);
		}

		/// <include file='doc\GroupBox.uex' path='docs/doc[@for="GroupBox.OnGroupBoxExpanded"]/*' />
		protected virtual void OnGroupBoxExpanded(EventArgs e)
		{
			((EventHandler)Events["GroupBoxExpanded"])?.Invoke(this, e);
		}

		/// <summary>
		///  Fired when the value of the Checked property changes.
		/// </summary>
		[SRDescription(nameof(SR.GroupBoxOnCheckedChangedDescr))]
		public event EventHandler CheckedChanged
		{
			add
			{
				AddHandler("CheckedChanged", value);
			}
			remove
			{
				RemoveHandler("CheckedChanged", value);
			}
		}

		/// <summary>
		///  Raises the <see cref='GroupBox.CheckedChanged'/> event.
		/// </summary>
		protected virtual void OnCheckedChanged(EventArgs e)
		{
			((EventHandler)Events["CheckedChanged"])?.Invoke(this, e);
		}

		/// <summary>
		///  Raised when the value of the RightToLeftLayout property changes.
		/// </summary>
		[SRCategory(nameof(SR.CatPropertyChanged))]
		[SRDescription(nameof(SR.ControlOnRightToLeftLayoutChangedDescr))]
		public event EventHandler RightToLeftLayoutChanged
		{
			add
			{
				AddHandler("RightToLeftLayoutChanged", value);
			}
			remove
			{
				RemoveHandler("RightToLeftLayoutChanged", value);
			}
		}

		protected override void OnControlAdded(ControlEventArgs e)
		{
			// A child added while the checkbox is shown and unchecked starts disabled, which
			// matches the state that EnableChildren would give it.
			if (ShowCheckBox && !Checked)
			{
				e.Control.Enabled = false;
			}
			base.OnControlAdded(e);
		}

		/// <summary>
		///  Raises the <see cref='GroupBox.RightToLeftLayoutChanged'/> event when the value of the
		///  RightToLeftLayout property changes.
		/// </summary>
		protected virtual void OnRightToLeftLayoutChanged(EventArgs e)
		{
			((EventHandler)Events["RightToLeftLayoutChanged"])?.Invoke(this, e);
		}

		/// <summary>
		///    <para>Indicates whether the close button should be visible.</para>
		/// </summary>
		[DefaultValue(false)]
		[ResponsiveProperty]
		[SRCategory(nameof(SR.CatAppearance))]
		[SRDescription(nameof(SR.GroupBoxShowCloseButtonDescr))]
		public virtual bool ShowCloseButton
		{
			get
			{
				return groupBoxState[GROUPBOXSTATE_SHOWCLOSEBUTTON];
			}

			set
			{
				if (ShowCloseButton != value)
				{
					groupBoxState[GROUPBOXSTATE_SHOWCLOSEBUTTON] = value;
					// Update sends the changed state to the browser.
					this.Update();
				}
			}
		}

		/// <summary>
		///      <para> 
		///      Indicates whether the GroupBox should show as a standard 
		///      GroupBox or with a checkbox that a user can toggle to enable 
		///      or disable access to the controls in the GroupBox.</para>
		/// </summary>
		[DefaultValue(false)]
		[SRCategory(nameof(SR.CatAppearance))]
		[SRDescription(nameof(SR.GroupBoxShowCheckBoxDescr))]
		public bool ShowCheckBox
		{
			get
			{
				return groupBoxState[GROUPBOXSTATE_SHOWCHECKBOX];
			}

			set
			{
				if (ShowCheckBox != value)
				{
					this.groupBoxState[GROUPBOXSTATE_SHOWCHECKBOX] = value;
					// Children are enabled whenever there is no checkbox, or when it is checked.
					this.EnableChildren(!this.groupBoxState[GROUPBOXSTATE_SHOWCHECKBOX]
										|| this.groupBoxState[GROUPBOXSTATE_CHECKED]);
					this.Update();
				}
			}
		}

		/// <summary>
		///      <para>
		///       Indicates whether the GroupBox is Checked.
		///      </para>
		/// </summary>
		[DefaultValue(true)]
		[SRCategory(nameof(SR.CatAppearance))]
		[SRDescription(nameof(SR.GroupBoxCheckedDescr))]
		public bool Checked
		{
			get
			{
				return groupBoxState[GROUPBOXSTATE_CHECKED];
			}

			set
			{
				if (Checked != value)
				{
					groupBoxState[GROUPBOXSTATE_CHECKED] = value;
					EnableChildren(!groupBoxState[GROUPBOXSTATE_SHOWCHECKBOX]
										|| groupBoxState[GROUPBOXSTATE_CHECKED]);
					// CheckedChanged fires after the children have been updated, so handlers see
					// the new enabled state.
					OnCheckedChanged(EventArgs.Empty);

					Update();
				}
			}
		}

		/// <summary>
		///      <para>
		///      Indicates whether the GroupBox is collapsed.</para>
		/// </summary>
		[DesignerActionList]
		[ResponsiveProperty]
		[DefaultValue(false)]
		[SRCategory(nameof(SR.CatAppearance))]
		[SRDescription(nameof(SR.GroupBoxCollapsedDescr))]
		public virtual bool Collapsed
		{
			get
			{
				return groupBoxState[GROUPBOXSTATE_COLLAPSED];
			}

			set
			{
				if (Collapsed != value)
				{
					// A docked-fill control is sized by its parent, so collapsing is refused and
					// the flag stays unchanged.
					if (Dock == DockStyle.Fill)
						return;

					groupBoxState[GROUPBOXSTATE_COLLAPSED] = value;

					SuspendLayout();

					// Collapsing must be set before Bounds changes so that SetBoundsCore applies
					// the new height instead of forcing the collapsed height.
					Collapsing = true;

					try
					{
						if (value)
						{
							// RestoreBounds is captured before the flag's effect on Bounds; the
							// collapsed height comes from CollapsedBounds, which reads
							// RestoreBounds once Collapsed is true.
							RestoreBounds = Bounds;
							Bounds = CollapsedBounds;
							OnGroupBoxCollapsed(EventArgs.Empty);
						}
						else
						{
							Bounds = RestoreBounds;
							OnGroupBoxExpanded(EventArgs.Empty);
						}
					}
					finally
					{
						// Layout resumes without an immediate pass, and Collapsing is cleared only
						// after the bounds are final, even when an event handler throws.
						ResumeLayout(false);

						Collapsing = false;
					}

					Update();
				}
			}
		}


		private bool Collapsing
		{
			get
			{
				return groupBoxState[GROUPBOXSTATE_COLLAPSING];
			}
			set
			{
				groupBoxState[GROUPBOXSTATE_COLLAPSING] = value;
			}
		}

		/// <summary>
		///  Gets or sets a value indicating whether the control resizes based on its contents.
		/// </summary>
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
		[EditorBrowsable(EditorBrowsableState.Always)]
		[Browsable(true)]
		public override bool AutoSize
		{
			get
			{
				return base.AutoSize;
			}
			set
			{
				base.AutoSize = value;
			}
		}

		[Browsable(true)]
		[DefaultValue(AutoSizeMode.GrowOnly)]
		[SRCategory(nameof(SR.CatLayout))]
		[Localizable(true)]
		[SRDescription(nameof(SR.ControlAutoSizeModeDescr))]
		public AutoSizeMode AutoSizeMode
		{
			get
			{
				return GetAutoSizeMode();
			}

			set
			{
				if (this.AutoSizeMode != value)
				{
					SetAutoSizeMode(value);
					// The parent owns this control's placement, so it must lay out again when the
					// sizing mode changes.
					Parent?.PerformLayout(this, PropertyNames.AutoSize);
				}
			}
		}

		/// <summary>
		///  Gets the default Padding values for the control.
		/// </summary>
		protected override Padding DefaultPadding
		{
			get
			{
				return new Padding(3);
			}
		}

		/// <summary>
		///  Gets the rectangle within which controls will be placed as per the dock style.
		/// </summary>
		public override Rectangle DisplayRectangle
		{
			get
			{
				var padding = Padding;
				var bounds = this.ClientSize;
				// While collapsed the children are laid out against the expanded size, so they
				// keep their positions when it expands again.
				if (Collapsed)
					bounds = this.RestoreBounds.Size;

				IWisejControl control = this;
				var captionHeight = ClientThemeReader.GetHeight(this.GetTheme(), control.AppearanceKey + "/legend", "default");
				// A theme height of -1 means the theme has no legend height, so the font height
				// stands in for the caption.
				if (captionHeight == -1)
					captionHeight = FontHeight;

				// Widths and heights are clamped at 0; for example with padding 3 and a caption of
				// 20, a client height of 20 gives 20 - 20 - 6, which becomes 0.
				return new Rectangle(padding.Left, captionHeight + padding.Top,
					Math.Max(bounds.Width - padding.Horizontal, 0),
					Math.Max(bounds.Height - captionHeight - padding.Vertical, 0));
			}
		}

		/// <summary>
		///      <para>Indicates whether the text set in the Text property will be treated with HTML rules.</para>
		/// </summary>
		[DefaultValue(false)]
		[SRCategory(nameof(SR.CatAppearance))]
		[SRDescription(nameof(SR.AllowHtmlDescr))]
		public bool AllowHtml
		{
			get
			{
				return state[States.AllowHtmlText];
			}

			set
			{
				if (AllowHtml != value)
				{
					state[States.AllowHtmlText] = value;
					Update();
				}
			}
		}

		/// <summary>
		///     Indicates whether the Text property should be interpreted as is or
		///     or should an ampersand (&amp;) be treated as a mnemonic prefix
		///     character.
		/// </summary>
		/// <include file='doc\GroupBox.uex' path='docs/doc[@for="GroupBox.UseMnemonic"]/*' />
		[SRDescription(nameof(SR.GroupBoxUseMnemonicDescr))]
		[DefaultValue(true)]
		[SRCategory(nameof(SR.CatAppearance))]
		public bool UseMnemonic
		{
			get
			{
				return state[States.UseMnemonic];
			}
			set
			{
				if (UseMnemonic != value)
				{
					state[States.UseMnemonic] = value;
					Update();
				}
			}
		}

		/// <include file='doc\GroupBox.uex' path='docs/doc[@for="GroupBox.TabStop"]/*' />
		[DefaultValue(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[EditorBrowsable(EditorBrowsableState.Never)]
		[Browsable(false)]
		public override bool TabStop
		{
			get
			{
				return base.TabStop;
			}
			set
			{
				base.TabStop = value;
			}
		}

		/// <summary>
		///      <para>
		///      Indicates whether the component should be focusable</para>
		/// </summary>
		[DefaultValue(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[EditorBrowsable(EditorBrowsableState.Never)]
		[Browsable(false)]
		public override bool Focusable
		{
			get
			{
				return base.Focusable;
			}
			set
			{
				base.Focusable = value;
			}
		}

		/// <summary>
		///  Gets or sets a value indicating whether the control should display text right to left.
		/// </summary>
		[SRCategory(nameof(SR.CatAppearance))]
		[Localizable(true)]
		[DefaultValue(false)]
		[SRDescription(nameof(SR.ControlRightToLeftLayoutDescr))]
		public virtual bool RightToLeftLayout
		{
			get
			{
				return state[States.RightToLeftLayout];
			}
			set
			{
				if (RightToLeftLayout != value)
				{
					state[States.RightToLeftLayout] = value;
					SuspendLayout();
					try
					{
						// The handle is recreated only in design mode, so the designer redraws the
						// mirrored layout.
						if (DesignMode)
						{
							RecreateHandle();
						}

						OnRightToLeftLayoutChanged(EventArgs.Empty);
					}
					finally
					{
						ResumeLayout(false);
						// The parent lays out again only after the local layout has resumed.
						Parent?.PerformLayout(this, PropertyNames.RightToLeft);
					}

					Update();
				}
			}
		}

		/// <summary>
		///  Gets or sets the desired size and location of the control before it was collapsed.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		[Browsable(false)]
		public Rectangle RestoreBounds
		{
			get { return _restoreBounds; }
			set { _restoreBounds = value; }
		}
		private bool ShouldSerializeRestoreBounds()
		{
			// RestoreBounds is serialized only while collapsed, when Bounds no longer carries the
			// expanded size.
			return Collapsed && !_restoreBounds.IsEmpty;
		}

		/// <summary>
		///  Gets the desired size and location of the control when it is collapsed.
		/// </summary>
		protected internal virtual Rectangle CollapsedBounds
		{
			get
			{
				// Once collapsed, the current Bounds already hold the short height, so the width
				// and position come from RestoreBounds instead.
				var bounds = Collapsed ? RestoreBounds : Bounds;

				IWisejControl control = this;
				var theme = this.GetTheme();

				var height = Math.Max(
					ClientThemeReader.GetHeight(theme, control.AppearanceKey + "/legend", "default"),
					ClientThemeReader.GetHeight(theme, control.AppearanceKey + "/close-button", "default"));

				// A theme height of zero or less means no value, so the font height plus 9 is
				// used; for example a 13 pixel font gives a caption strip of 22.
				if (height <= 0)
					height = FontHeight + 9;

				bounds.Height = height;

				// The result is cached in _collapsedBounds, because SetBoundsCore reads its Height
				// to pin the height while collapsed.
				return _collapsedBounds = bounds;
			}
		}

		internal override Size GetPreferredSizeCore(Size proposedSize)
		{
			// don't need to compute the preferred size when collapsed. the control's exposed size will stay the same.
			if (Collapsed)
				return Size;

			// The border adds the non-client frame, the padding and one line of font height for
			// the caption. It is taken off the proposed size before children are measured and
			// added back afterwards.
			var border = SizeFromClientSize(Size.Empty) + this.Padding.Size + new Size(0, FontHeight);
			return LayoutEngine.GetPreferredSize(this, proposedSize - border) + border;
		}

		/// <summary>
		///  Called during the creation of the control handle to specify the bounds
		///  of the control.
		/// </summary>
		protected override void SetBoundsCore(int x, int y, int width, int height, BoundsSpecified specified)
		{
			// While collapsed and not in the middle of a collapse or expand, position and width go
			// to both stored rectangles so that expanding restores the latest values.
			if (Collapsed && !Collapsing)
			{
				this._restoreBounds.X = x;
				this._collapsedBounds.X = x;

				this._restoreBounds.Y = y;
				this._collapsedBounds.Y = y;

				this._restoreBounds.Width = width;
				this._collapsedBounds.Width = width;

				// when collapsed we always force the height to the original height of the control.
				// any changes made to the height are recorded within the _restoreBounds.
				if ((specified & BoundsSpecified.Height) != 0 && height != this._collapsedBounds.Height)
					this._restoreBounds.Height = height;

				height = this._collapsedBounds.Height;
			}

			base.SetBoundsCore(x, y, width, height, specified);
		}

		/// <summary>
		///  Enables or disables all the children.
		/// </summary>
		private void EnableChildren(bool enabled)
		{
			if (this.HasChildren)
			{
				var control = default(ControlBase);
				var controls = Controls;
				// The loop stops at the first failed index access instead of skipping it, so
				// children after that index keep their state.
				for (var i = 0; i < controls.Count; i++)
				{
					try
					{
						control = controls[i];
					}
					catch 
					{
						// control gone? Yes, this can happen while designing. Ignore it.
						break;
					}

					control.Enabled = enabled;
				}
			}
		}

		/// <summary>
		///  Retrieves a string representation for this control.
		/// </summary>
		public override string ToString()
		{
			string s = base.ToString();
			return s + ", Text: " + this.Text;
		}

		/// <summary>
		/// The "groupbox" theme key is used when no AppearanceKey is set, and the legend and close
		/// button heights are looked up under it.
		/// </summary>
		string IWisejControl.AppearanceKey => this.AppearanceKey ?? "groupbox";

		protected override void OnWebEvent(WisejEventArgs e)
		{
			switch (e.Type)
			{
				case "changeValue":
					// The browser sends the checkbox value with changeValue, and it goes through
					// the setter so that children and handlers follow it.
					this.Checked = e.Parameters.Checked;
					break;
				case "collapse":
					this.Collapsed = true;
					break;
				case "expand":
					this.Collapsed = false;
					break;
				default:
					base.OnWebEvent(e);
					break;
			}
		}

		protected override void OnWebRender(dynamic config)
		{
			base.OnWebRender((object)config);
			config.className = "wisej.web.GroupBox";
			config.@checked = this.Checked;
			config.collapsed = this.Collapsed;
			config.showCheckBox = this.ShowCheckBox;
			config.rtlLayout = this.RightToLeftLayout;
			config.showCloseButton = this.ShowCloseButton;

			config.label = TextUtils.EscapeTextInternal(this.Text, this.AllowHtml, this.UseMnemonic, true);
			// Mnemonics are sent only when HTML is off, because with HTML on the ampersand belongs
			// to the markup.
			config.mnemonic = this.UseMnemonic && !this.AllowHtml ? TextUtils.GetMnemonicInternal(this.Text) : null;
			config.labelBackgroundColor = this.BackColor;

			// These are the events the client sends back, and they match the cases handled in
			// OnWebEvent.
			config.wiredEvents.Add("changeValue(Checked)", "collapse", "expand");
		}
	} // GroupBox
} //namespace
