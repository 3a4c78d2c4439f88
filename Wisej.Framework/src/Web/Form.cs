using System;
using System.Text;
using System.Drawing;
using System.Drawing.Design;
using System.ComponentModel;
using System.ComponentModel.Design;

using Wisej.Base;
using Wisej.Core;
using System.Web;

namespace Wisej.Web
{
	/// <summary>
	/// Represents a window or dialog box that makes up an application's user interface.
	/// </summary>
	[DefaultEvent("Load")]
	[Designer("Wisej.Design.FormDocumentDesigner, Wisej.Framework.Design, Version=3.0.0.0, Culture=neutral, PublicKeyToken=17bef35e11b84171", typeof(IRootDesigner))]
	[DesignerCategory("Form")]
	[DesignTimeVisible(false)]
	[ToolboxItem(false)]
	[InitializationEvent("Load")]
	[ToolboxBitmap(typeof(System.Windows.Forms.Form))]
	public partial class Form : 
		ContainerControl,
		IWisejWindow
	{
		#region Constructor

		/// <summary>
		/// Initializes a new instance of the Form class.
		/// </summary>
		public Form()
		{
			SetState(0x00000002L, false);

			SetState(0x00030000L, true);

			// default values.
			SetFormState(FORMSTATE_CONTROLBOX | FORMSTATE_MAXIMIZEBOX |
				FORMSTATE_MINIMIZEBOX | FORMSTATE_CLOSEBOX | FORMSTATE_SHOWINTASKBAR, true);

			// default size.
			ClientSize = new Size(300, 300);

			// Keeps the runtime default equal to the DefaultValue(GrowAndShrink) declared on
			// AutoSizeMode, so the designer does not serialize it. The client area starts at 300
			// by 300.
			SetAutoSizeMode(AutoSizeMode.GrowAndShrink);
		}
		#endregion

		#region Events

		#region MarginChanged non-browsable event

		/// <summary>
		///  Occurs when the <see cref="Control.Margin"/> property value changes.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never), Browsable(false)]
		new public event EventHandler MarginChanged
		{
			add => base.MarginChanged += value;
			remove => base.MarginChanged -= value;
		}

		#endregion

		#region TabIndexChanged

		/// <summary>
		///  Occurs when the <see cref="Control.TabIndex"/> property value changes.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never), Browsable(false)]
		new public event EventHandler TabIndexChanged
		{
			add => base.TabIndexChanged += value;
			remove => base.TabIndexChanged -= value;
		}

		#endregion

		#region TabStopChanged

		/// <summary>
		///  Occurs when the <see cref="Control.TabStop"/> property value changes.
		/// </summary>
		[
		 EditorBrowsable(EditorBrowsableState.Never),
		 Browsable(false)]
		new public event EventHandler TabStopChanged
		{
			add => base.TabStopChanged += value;
			remove => base.TabStopChanged -= value;
		}

		#endregion
		#region Load

		/// <summary>
		///  Occurs before the form is loaded.
		/// </summary>
		[SRCategory("CatBehavior"), SRDescription("FormOnLoadDescr")]
		public event EventHandler Load
		{
			// Handlers are stored in Events under the string key "Load". OnLoad looks up the same
			// key, so the two strings must stay identical. The same rule applies to every event
			// below.
			add => AddHandler("Load", value);
			remove => RemoveHandler("Load", value);
		}
		#endregion
		#region Shown

		/// <summary>
		///  Occurs whenever the form is first shown.
		/// </summary>
		[SRCategory("CatBehavior"), SRDescription("FormOnShownDescr")]
		public event EventHandler Shown
		{
			add => AddHandler("Shown", value);
			remove => RemoveHandler("Shown", value);
		}
		#endregion
		#region Activated

		/// <summary>
		/// Occurs when the browser tab that is hosting the form becomes the foreground window, 
		/// or the MDI parent form is Activated and the form is an MDI child form.
		/// </summary>
		[SRCategory("CatFocus"), SRDescription("FormOnActivateDescr")]
		public event EventHandler Activated
		{
			add => AddHandler("Activated", value);
			remove => RemoveHandler("Activated", value);
		}

		#endregion
		#region Closed

		/// <summary>
		///  Occurs when the form is closed.
		/// </summary>
		[
		 SRCategory("CatBehavior"),
		 SRDescription("FormOnClosedDescr"),
		 Browsable(false),
		 EditorBrowsable(EditorBrowsableState.Never)]
		public event EventHandler Closed
		{
			add => AddHandler("Closed", value);
			remove => RemoveHandler("Closed", value);
		}

		#endregion
		#region Closing

		/// <summary>
		///  Occurs when the form is closing.
		/// </summary>
		[
		 SRCategory("CatBehavior"),
		 SRDescription("FormOnClosingDescr"),
		 Browsable(false),
		 EditorBrowsable(EditorBrowsableState.Never)]
		public event CancelEventHandler Closing
		{
			add => AddHandler("Closing", value);
			remove => RemoveHandler("Closing", value);
		}

		#endregion
		#region Deactivate

		/// <summary>
		/// Occurs when the form loses focus and is no longer the active form.
		/// </summary>
		[SRCategory("CatFocus"), SRDescription("FormOnDeactivateDescr")]
		public event EventHandler Deactivate
		{
			add => AddHandler("Deactivate", value);
			remove => RemoveHandler("Deactivate", value);
		}

		#endregion
		#region FormClosed

		/// <summary>
		///  Occurs after the form is closed.
		/// </summary>
		[SRCategory("CatBehavior"), SRDescription("FormOnFormClosedDescr")]
		public event FormClosedEventHandler FormClosed
		{
			add => AddHandler("FormClosed", value);
			remove => RemoveHandler("FormClosed", value);
		}

		#endregion
		#region FormClosing

		/// <summary>
		///  Occurs before the form closes.
		/// </summary>
		[SRCategory("CatBehavior"), SRDescription("FormOnFormClosingDescr")]
		public event FormClosingEventHandler FormClosing
		{
			add => AddHandler("FormClosing", value);
			remove => RemoveHandler("FormClosing", value);
		}

		#endregion
		#region HelpButtonClicked

		/// <summary>
		///  Occurs when the Help button is clicked.
		/// </summary>
		[
		 SRCategory("CatBehavior"),
		 SRDescription("FormHelpButtonClickedDescr"),
		 Browsable(true),
		 EditorBrowsable(EditorBrowsableState.Always)]
		public event EventHandler HelpButtonClicked
		{
			add => AddHandler("HelpButtonClicked", value);
			remove => RemoveHandler("HelpButtonClicked", value);
		}

		#endregion
		#region MaximumSizeChanged

		/// <summary>
		///  Occurs when the MaximumSize property has changed.
		/// </summary>
		[SRCategory("CatPropertyChanged"), SRDescription("FormOnMaximumSizeChangedDescr")]
		public event EventHandler MaximumSizeChanged
		{
			add => AddHandler("MaximumSizeChanged", value);
			remove => RemoveHandler("MaximumSizeChanged", value);
		}

		#endregion
		#region MinimumSizeChanged

		/// <summary>
		///  Occurs when the MinimumSize property has changed.
		/// </summary>
		[SRCategory("CatPropertyChanged"), SRDescription("FormOnMinimumSizeChangedDescr")]
		public event EventHandler MinimumSizeChanged
		{
			add => AddHandler("MinimumSizeChanged", value);
			remove => RemoveHandler("MinimumSizeChanged", value);
		}

		#endregion
		#region WindowStateChanged

		/// <summary>
		///  Occurs when the WindowState property has changed.
		/// </summary>
		[SRCategory("CatPropertyChanged"), SRDescription("FormOnWindowStateChangedDescr")]
		public event EventHandler WindowStateChanged
		{
			add => AddHandler("WindowStateChanged", value);
			remove => RemoveHandler("WindowStateChanged", value);
		}

		#endregion
		#region MdiChildActivate

		/// <summary>
		///  Occurs when an event (click) on the currently active mdi child window occurs.
		/// </summary>
		[SRCategory("CatLayout"), SRDescription("FormOnMDIChildActivateDescr")]
		public event EventHandler MdiChildActivate
		{
			add => AddHandler("MdiChildActivate", value);
			remove => RemoveHandler("MdiChildActivate", value);
		}

		#endregion
		#region ToolClick
		/// <summary>
		///  Occurs when one of the <see cref="ComponentTool">ComponentTools</see> has been clicked.
		/// </summary>
		[SRCategory("CatBehavior"), SRDescription("ToolClickDescr")]
		public event ToolClickEventHandler ToolClick
		{
			add => AddHandler("ToolClick", value);
			remove => RemoveHandler("ToolClick", value);
		}

		/// <summary>
		///  Raises the <see cref="ToolClick"/> event.
		/// </summary>
		[SRCategory("CatBehavior"), SRDescription("ToolClickDescr")]
		protected virtual void OnToolClick(ToolClickEventArgs e)
		{
			// The null-conditional invoke does nothing when no ToolClick handler is attached.
			var eh = (ToolClickEventHandler)Events["ToolClick"];
			eh?.Invoke(this, e);
		}

		#endregion
		#region OnXxx methods

		/// <summary>
		///  Raises the HelpButtonClicked event.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Advanced)]
		protected virtual void OnHelpButtonClicked(EventArgs e)
		{
			// The pattern match also skips the call when no handler is stored under the key.
			if (Events["HelpButtonClicked"] is EventHandler eh)
				eh(this, e);
		}

		/// <summary>
		///  Raises the Load event.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Advanced)]
		protected virtual void OnLoad(EventArgs e)
		{
			if (Events["Load"] is EventHandler eh)
				eh(this, e);
		}

		/// <summary>
		///  Raises the Shown event.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Advanced)]
		protected virtual void OnShown(EventArgs e)
		{
			if (Events["Shown"] is EventHandler eh)
				eh(this, e);
		}

		/// <summary>
		///  Raises the OnMaximumSizeChanged event.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Advanced)]
		protected virtual void OnMaximumSizeChanged(EventArgs e)
		{
			if (Events["MaximumSizeChanged"] is EventHandler eh)
				eh(this, e);
		}

		/// <summary>
		///  Raises the OnMdiChildActivate event.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Advanced)]
		protected virtual void OnMdiChildActivate(EventArgs e)
		{
			if (Events["MdiChildActivate"] is EventHandler eh)
				eh(this, e);
		}

		/// <summary>
		///  Raises the OnMinimumSizeChanged event.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Advanced)]
		protected virtual void OnMinimumSizeChanged(EventArgs e)
		{
			if (Events["MinimumSizeChanged"] is EventHandler eh)
				eh(this, e);
		}

		/// <summary>
		///  Raises the OnWindowStateChanged event.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Advanced)]
		protected virtual void OnWindowStateChanged(EventArgs e)
		{
			if (Events["WindowStateChanged"] is EventHandler eh)
				eh(this, e);
		}

		/// <summary>
		///  Raises the Closed event.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Advanced)]
		protected virtual void OnClosed(EventArgs e)
		{
			if (Events["Closed"] is EventHandler eh)
				eh(this, e);
		}

		/// <summary>
		///  Raises the Closing event.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Advanced)]
		protected virtual void OnClosing(CancelEventArgs e)
		{
			if (Events["Closing"] is CancelEventHandler eh)
				eh(this, e);
		}

		/// <summary>
		///  Raises the FormClosed event after the form is closed.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Advanced)]
		protected virtual void OnFormClosed(FormClosedEventArgs e)
		{
			// The close callback runs before any FormClosed handler, so it sees the DialogResult
			// as it stands at that moment and cannot be affected by what those handlers do
			// afterwards.
			if (_onClose != null)
				_onClose.Invoke(this, DialogResult);

			if (Events["FormClosed"] is FormClosedEventHandler eh)
				eh(this, e);
		}

		/// <summary>
		///  Raises the FormClosing event before the form closes.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Advanced)]
		protected virtual void OnFormClosing(FormClosingEventArgs e)
		{
			if (Events["FormClosing"] is FormClosingEventHandler eh)
				eh(this, e);
		}

		/// <summary>
		///  Raises the Activated event.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Advanced)]
		protected virtual void OnActivated(EventArgs e)
		{
			if (Events["Activated"] is EventHandler eh)
				eh(this, e);
		}

		/// <summary>
		///  Raises the Deactivate event.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Advanced)]
		protected virtual void OnDeactivate(EventArgs e)
		{
			if (Events["Deactivate"] is EventHandler eh)
				eh(this, e);
		}

		/// <summary>
		///  Raises the EnabledChanged event.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Advanced)]
		protected override void OnEnabledChanged(EventArgs e)
		{
			base.OnEnabledChanged(e);

			// Focus is restored only when the form is the active one and has just become enabled.
			// Without an active control, the first tabbable child is selected, with wrap-around.
			// Otherwise the control that had focus before the form was disabled gets it back.
			if (!DesignMode && Enabled && Active)
			{
				if (ActiveControl is null)
					SelectNextControl(this, true, true, true, true);
				else
					ActiveControl.Focus();
			}
		}

		/// <summary>
		///  Raises the LocationChanged event.
		/// </summary>
		protected override void OnLocationChanged(EventArgs e)
		{
			// user moved the window, the StartPosition must be set to Manual
			// so that the next time the form shows at the correct position.
			if (!DesignMode)
				StartPosition = FormStartPosition.Manual;

			// StartPosition is switched to Manual before the base raises LocationChanged. Handlers
			// therefore already see Manual.
			base.OnLocationChanged(e);
		}

		/// <summary>
		///  Raises the MouseClick event.
		/// </summary>
		protected override void OnMouseClick(MouseEventArgs e)
		{
			// Clicking the form body moves focus back into the form. This is skipped when
			// validation was cancelled, so the click does not pull focus away from the control
			// that failed validation.
			if (Active && !ValidationCancelled)
			{
				// if there is no active control, focus the next control in line.
				if (ActiveControl is null)
					SelectNextControl(null, true, true, true, false);

				// focus the active control or child active control.
				if (InnerMostActiveContainerControl is ContainerControl control)
					control.FocusActiveControl();
			}

			// The base handler runs after focus has been adjusted, so MouseClick handlers already
			// see the refocused control.
			base.OnMouseClick(e);
		}

		[EditorBrowsable(EditorBrowsableState.Advanced)]
		protected override void OnControlAdded(ControlEventArgs e)
		{
			// keep the Mdi Client on top so that it remains visible.
			_mdiClient?.BringToFront();

			// BringToFront is called before the base raises ControlAdded. The MDI client stays
			// topmost even when handlers add more controls.
			base.OnControlAdded(e);
		}

		#endregion

		#endregion

		#region Properties

		/// <summary>
		///  Gets the reason this form was closed: <see cref="CloseReason"/>.
		/// </summary>
		[Browsable(false)]
		public CloseReason CloseReason { get; private set; }

		/// <summary>
		///  Gets or sets if the user can drag the Form around.
		/// </summary>
		[SRCategory("CatBehavior"), SRDescription("FormMovableDescr")]
		public override bool Movable
		{
			get => base.Movable;
			set => base.Movable = value;
		}

		private bool ShouldSerializeMovable()
		{
			// Movable is serialized only while this state bit is set. ResetMovable clears it, so a
			// reset value is not written out.
			return GetState(0x00040000L);
		}

		private void ResetMovable()
		{
			// Resetting sets the value bit and clears the "changed" bit together. Setting only one
			// of them would leave the designer out of sync.
			SetState(0x00020000L, true);
			SetState(0x00040000L, false);
		}

		/// <summary>
		///  Overload, not supported.
		/// </summary>
		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), EditorBrowsable(EditorBrowsableState.Never)]
		public override AnchorStyles ResizableEdges
		{
			// Forms never expose resizable edges; assigned values are discarded and the getter
			// always returns None.
			get => AnchorStyles.None;
			set { }
		}

		/// <summary>
		///  Overload, Forms are always focusable.
		/// </summary>
		[Browsable(false), EditorBrowsable(EditorBrowsableState.Never), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public override bool Focusable { get => true; set { } }

		/// <summary>
		/// Gets the form that is the current active form associated 
		/// with this application.
		/// </summary>
		public static Form ActiveForm
		{
			get
			{
				Form form = ApplicationBase.ActiveWindow as Form;

				// When the active window is an MDI child, its MDI parent is returned instead.
				// Callers therefore always get a top-level form, or null.
				if (form != null && form.IsMdiChild)
					form = form.MdiParent;

				return form;
			}
		}

		/// <summary>
		/// Gets the active Multiple Document Interface (MDI) child window that resides 
		/// in the <see cref="Form"/>.
		/// </summary>
		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[SRDescription("FormActiveMDIChildDescr")]
		public Form ActiveMdiChild
		{
			get
			{
				// Returns null when the form has no MDI client. The setter silently ignores the
				// value in that case.
				return this.MdiClient?.ActiveMdiChild;
			}
			internal set
			{
				if (this.MdiClient != null)
					this.MdiClient.ActiveMdiChild = value;
			}
		}

		/// <summary>
		///  Gets or sets a value which enables AutoValidation when set to AutoValidate.EnableAllowFocusChange
		/// </summary>
		[Browsable(true), EditorBrowsable(EditorBrowsableState.Always)]
		public override AutoValidate AutoValidate
		{
			get => base.AutoValidate;
			set => base.AutoValidate = value;
		}

		/// <summary>
		/// Gets a value indicating the result of this dialog window.
		/// </summary>
		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[SRCategory("CatBehavior"), SRDescription("FormDialogResultDescr")]
		public DialogResult DialogResult { get; set; }

		/// <summary>
		/// Gets a value indicating whether this form is currently modal.
		/// </summary>
		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[SRCategory("CatWindowStyle"), SRDescription("FormModalDescr")]
		public bool Modal
		{
			// Modal can only be changed inside Form; outside code reads it from the form state
			// flags.
			get => GetFormState(FORMSTATE_MODALDIALOG);
			private set => SetFormState(FORMSTATE_MODALDIALOG, value);
		}

		internal bool ModelessDialog
		{
			get => GetFormState(FORMSTATE_MODELESSDIALOG);
			set => SetFormState(FORMSTATE_MODELESSDIALOG, value);
		}

		[Browsable(true), EditorBrowsable(EditorBrowsableState.Always), DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
		public override bool AutoSize
		{
			get => base.AutoSize;
			set => base.AutoSize = value;
		}

		/// <summary>
		///  Gets or sets a value indicating whether the <see cref="Form"/> resize itself
		///  in response to external changes such as modifications to 
		///  <see cref="Control.Font"/> or changes in the <see cref="Control.Size"/> of the 
		///  auto-sizing <see cref="Control"/> or the parent window or changes to content 
		///  such as the addition of new controls . 
		/// </summary>
		[Browsable(true), Localizable(true)]
		[SRCategory("CatLayout"), SRDescription("ControlAutoSizeModeDescr")]
		[DefaultValue(AutoSizeMode.GrowAndShrink)]
		public virtual AutoSizeMode AutoSizeMode
		{
			get => GetAutoSizeMode();
			set
			{
				// The parent is re-laid out only on an actual change, and it is notified using the
				// AutoSize property name.
				if (this.AutoSizeMode != value)
				{
					SetAutoSizeMode(value);
					Parent?.PerformLayout(this, PropertyNames.AutoSize);
				}
			}
		}

		/// <summary>
		/// Gets or sets the size of the form window including borders.
		/// </summary>
		[Localizable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public new Size Size
		{
			get => base.Size;
			set => base.Size = value;
		}

		/// <summary>
		/// Gets or sets the size of the client area of the form.
		/// </summary>
		[Localizable(true), DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
		public new Size ClientSize
		{
			get => base.ClientSize;
			set => base.ClientSize = value;
		}

		#region ImagePropertySettings

		internal virtual ImagePropertySettings IconSettings
		{
			get
			{
				// The settings object is created on first access. The Icon and IconSource getters
				// read the field directly, so reading them never allocates one.
				if (_iconSettings is null)
					_iconSettings = new FormImageProperties(this);

				return _iconSettings;
			}
		}

		internal ImagePropertySettings IconLargeSettings
		{
			get
			{
				if (_iconLargeSettings is null)
					_iconLargeSettings = new FormImageProperties(this);

				return _iconLargeSettings;
			}
		}

		#endregion

		/// <summary>
		///  Gets or sets a value indicating the icon to display on the title bar of the form.
		/// </summary>
		[Localizable(true)]
		[PostbackProperty]
		[SRCategory("CatAppearance"), SRDescription("FormIconDescr")]
		public Image Icon
		{
			get
			{
				// Without settings there is no icon, so null is returned rather than creating an
				// empty settings object.
				if (_iconSettings != null)
					return _iconSettings.Image;

				return null;
			}
			set
			{
				IconSettings.Image = value;
			}
		}

		/// <summary>
		///  Indicates the URL of the image to use as Icon.
		/// </summary>
		[Localizable(true)]
		[RelatedImageSettings("IconSettings")]
		[TypeConverterAttribute("Wisej.Design.ImageSourceConverter, Wisej.Framework.Design, Version=3.0.0.0, Culture=neutral, PublicKeyToken=17bef35e11b84171")]
		[EditorAttribute("Wisej.Design.ImageSourceEditor, Wisej.Framework.Design, Version=3.0.0.0, Culture=neutral, PublicKeyToken=17bef35e11b84171", typeof(UITypeEditor))]
		[SRCategory("CatAppearance"), SRDescription("FormIconSourceDescr")]
		public string IconSource
		{
			get
			{
				if (_iconSettings != null)
					return _iconSettings.ImageSource;

				return null;
			}
			set
			{
				IconSettings.ImageSource = value;
			}
		}

		/// <summary>
		/// Nothing is serialized while the settings object was never created.
		/// </summary>
		private bool ShouldSerializeIcon()
		{
			return _iconSettings != null && _iconSettings.ShouldSerializeImage();
		}

		private void ResetIcon()
		{
			// Reset is a no-op when no icon was ever assigned.
			if (_iconSettings != null)
				_iconSettings.ResetImage();
		}

		private bool ShouldSerializeIconSource()
		{
			return _iconSettings != null && _iconSettings.ShouldSerializeImageSource();
		}

		private void ResetIconSource()
		{
			if (_iconSettings != null)
				_iconSettings.ResetImageSource();
		}

		/// <summary>
		///  Gets or sets a value indicating the icon to display on the desktop for the form.
		/// </summary>
		[Localizable(true)]
		[PostbackProperty]
		[SRCategory("CatAppearance"), SRDescription("FormIconLargeDescr")]
		public Image IconLarge
		{
			get
			{
				// Reads the field directly so that a getter call never allocates settings; see
				// IconLargeSettings.
				if (_iconLargeSettings != null)
					return _iconLargeSettings.Image;

				return null;
			}
			set
			{
				IconLargeSettings.Image = value;
			}
		}

		/// <summary>
		///  Indicates the URL of the image to use as IconLarge.
		/// </summary>
		[Localizable(true)]
		[RelatedImageSettings("IconLargeSettings")]
		[TypeConverterAttribute("Wisej.Design.ImageSourceConverter, Wisej.Framework.Design, Version=3.0.0.0, Culture=neutral, PublicKeyToken=17bef35e11b84171")]
		[EditorAttribute("Wisej.Design.ImageSourceEditor, Wisej.Framework.Design, Version=3.0.0.0, Culture=neutral, PublicKeyToken=17bef35e11b84171", typeof(UITypeEditor))]
		[SRCategory("CatAppearance"), SRDescription("FormIconLargeSourceDescr")]
		public string IconLargeSource
		{
			get
			{
				if (_iconLargeSettings != null)
					return _iconLargeSettings.ImageSource;

				return null;
			}
			set
			{
				IconLargeSettings.ImageSource = value;
			}
		}

		private bool ShouldSerializeIconLarge()
		{
			// As with Icon, IconLarge is serialized only after its settings exist and report a
			// value.
			return _iconLargeSettings != null && _iconLargeSettings.ShouldSerializeImage();
		}

		private void ResetIconLarge()
		{
			if (_iconLargeSettings != null)
				_iconLargeSettings.ResetImage();
		}

		private bool ShouldSerializeIconLargeSource()
		{
			return _iconLargeSettings != null && _iconLargeSettings.ShouldSerializeImageSource();
		}

		private void ResetIconLargeSource()
		{
			if (_iconLargeSettings != null)
				_iconLargeSettings.ResetImageSource();
		}

		/// <summary>
		///  Gets or sets the background color for the form header.
		/// </summary>
		[SRCategory("CatAppearance")]
		[SRDescription("FormHeaderBackColorDescr")]
		public Color HeaderBackColor
		{
			get
			{
				// Color.Empty means "follow the theme". A color set explicitly overrides the theme
				// until it is reset back to Empty.
				if (!_headerBackColor.IsEmpty)
					return _headerBackColor;

				return GetThemeHeaderBackColor();
			}
			set
			{
				if (_headerBackColor != value)
				{
					_headerBackColor = value;
					Refresh();
				}
			}
		}

		/// <summary>
		/// Only an explicit color is serialized; the theme color is never written out.
		/// </summary>
		private bool ShouldSerializeHeaderBackColor()
		{
			return !_headerBackColor.IsEmpty;
		}

		private void ResetHeaderBackColor()
		{
			HeaderBackColor = Color.Empty;
		}

		internal virtual Color GetThemeHeaderBackColor()
		{
			// The theme lookup uses the control's appearance key plus "/captionbar" and always
			// reads the "active" state. For example, the key "window" becomes "window/captionbar".
			return this.GetTheme().GetColor(((IWisejControl)this).AppearanceKey + "/captionbar", "backgroundColor", "active");
		}

		/// <summary>
		///  Gets or sets the foreground color for the form header.
		/// </summary>
		[SRCategory("CatAppearance")]
		[SRDescription("FormHeaderForeColorDescr")]
		public Color HeaderForeColor
		{
			get
			{
				if (!_headerForeColor.IsEmpty)
					return _headerForeColor;

				return GetThemeHeaderForeColor();
			}
			set
			{
				if (_headerForeColor != value)
				{
					_headerForeColor = value;
					Refresh();
				}
			}
		}

		private bool ShouldSerializeHeaderForeColor()
		{
			return !_headerForeColor.IsEmpty;
		}

		private void ResetHeaderForeColor()
		{
			HeaderForeColor = Color.Empty;
		}

		internal virtual Color GetThemeHeaderForeColor()
		{
			// Same lookup as the header background, reading the text color of the active caption
			// bar.
			return this.GetTheme().GetColor(((IWisejControl)this).AppearanceKey + "/captionbar", "textColor", "active");
		}

		/// <summary>
		/// Gets or sets a value indicating whether to show a translucent mask behind the form when it is shown modally.
		/// </summary>
		[DefaultValue(false), SRCategory("CatAppearance"), SRDescription("FormShowModalMaskDescr")]
		public bool ShowModalMask
		{
			get => GetFormState(FORMSTATE_SHOWMASK);
			set
			{
				// Setting the same value does nothing. A real change only calls Update(), because
				// the mask does not affect layout.
				if (ShowModalMask != value)
				{
					SetFormState(FORMSTATE_SHOWMASK, value);
					Update();
				}
			}
		}

		/// <summary>
		///  Gets or sets the border style of the form.
		/// </summary>
		[DefaultValue(FormBorderStyle.Sizable), SRCategory("CatAppearance"), SRDescription("FormBorderStyleDescr")]
		public FormBorderStyle FormBorderStyle
		{
			get => _formBorderStyle;

			set
			{
				if (_formBorderStyle != value)
				{
					_formBorderStyle = value;
					// The outer Size is recomputed from the current ClientSize, so changing the
					// border keeps the client area unchanged and grows or shrinks the window
					// instead. ControlBox does the same. The Maximize, Minimize and Close box
					// setters do not resize.
					Size = SizeFromClientSize(ClientSize);
					this.OnStyleChanged(EventArgs.Empty);
					Refresh();
				}
			}
		}

		/// <summary>
		/// Gets or sets whether the form shows a Control box in 
		/// the upper right corner of the window.
		/// </summary>
		[DefaultValue(true), SRCategory("CatWindowStyle"), SRDescription("FormControlBoxDescr")]
		public bool ControlBox
		{
			get => GetFormState(FORMSTATE_CONTROLBOX);
			set
			{
				if (ControlBox != value)
				{
					SetFormState(FORMSTATE_CONTROLBOX, value);
					// Toggling the control box can change the non-client height, so the outer size
					// is recomputed to preserve ClientSize.
					Size = SizeFromClientSize(ClientSize);
					this.OnStyleChanged(EventArgs.Empty);
					Refresh();
				}
			}
		}

		/// <summary>
		/// Gets or sets whether the form shows a Maximize button in 
		/// the upper right corner of the form.
		/// </summary>
		[DefaultValue(true), SRCategory("CatWindowStyle"), SRDescription("FormMaximizeBoxDescr")]
		public bool MaximizeBox
		{
			get => GetFormState(FORMSTATE_MAXIMIZEBOX);
			set
			{
				if (MaximizeBox != value)
				{
					SetFormState(FORMSTATE_MAXIMIZEBOX, value);
					// Unlike ControlBox, this only restyles and repaints; the size is kept as is.
					this.OnStyleChanged(EventArgs.Empty);
					Refresh();
				}
			}
		}

		/// <summary>
		/// Gets or sets whether the form shows a Minimize button in 
		/// the upper right corner of the form.
		/// </summary>
		[DefaultValue(true), SRCategory("CatWindowStyle"), SRDescription("FormMinimizeBoxDescr")]
		public bool MinimizeBox
		{
			get => GetFormState(FORMSTATE_MINIMIZEBOX);
			set
			{
				if (MinimizeBox != value)
				{
					SetFormState(FORMSTATE_MINIMIZEBOX, value);
					this.OnStyleChanged(EventArgs.Empty);
					Refresh();
				}
			}
		}

		/// <summary>
		/// Gets or sets whether the form shows a Close button in 
		/// the upper right corner of the form.
		/// </summary>
		[DefaultValue(true), SRCategory("CatWindowStyle"), SRDescription("FormCloseBoxDescr")]
		public bool CloseBox
		{
			get => GetFormState(FORMSTATE_CLOSEBOX);
			set
			{
				if (CloseBox != value)
				{
					SetFormState(FORMSTATE_CLOSEBOX, value);
					this.OnStyleChanged(EventArgs.Empty);
					Refresh();
				}
			}
		}

		/// <summary>
		///  Gets or sets a value indicating if the form should be resized while the user is dragging it.
		/// </summary>
		[DefaultValue(false)]
		[SRCategory("CatBehavior"), SRDescription("FormLiveResizeDescr")]
		public bool LiveResize
		{
			get => GetFormState(FORMSTATE_LIVERESIZE);
			set
			{
				// Same pattern as ShowModalMask: the flag is stored and Update() is called, with
				// no layout change.
				if (LiveResize != value)
				{
					SetFormState(FORMSTATE_LIVERESIZE, value);
					Update();
				}
			}
		}

		/// <summary>
		///  Gets or sets a value indicating whether the form is displayed in the default, minimized, or maximized window state.
		/// </summary>
		[DefaultValue(FormWindowState.Normal)]
		[SRCategory("CatLayout"), SRDescription("FormWindowStateDescr")]
		public FormWindowState WindowState
		{
			get => _windowState;
			set
			{
				if (_windowState != value)
				{
					if (value == FormWindowState.Minimized)
					{
						// Minimizing is refused for a modal form, a modeless dialog, or a form
						// that shows the modal mask. Those windows would otherwise disappear while
						// still blocking or masking the UI. Note that _windowState is left
						// unchanged when the exception is thrown.
						if (Modal || ModelessDialog || ShowModalMask)
							throw new InvalidOperationException(SR.GetString("CannotMinimizeModalDialog"));
					}

					// The new state is stored before Visible is set and before the event is
					// raised. Anything reacting to those changes already reads the new
					// WindowState.
					_windowState = value;

					switch (value)
					{
						// A created form that was hidden by minimizing is made visible again. A
						// form that has not been created yet is left for its normal show sequence.
						case FormWindowState.Normal:
							// restore from maximized or minimized.
							if (Created)
								Visible = true;

							break;
						case FormWindowState.Maximized:
							// restore from minimized.
							if (Created)
								Visible = true;

							// The bounds are captured when the form switches to Maximized and
							// before Update() runs. That keeps them as the last bounds seen before
							// the maximize is applied. Moving this line after Update() could store
							// the maximized bounds instead.
							_restoreBounds = Bounds;
							break;
					}

					Update();
					OnWindowStateChanged(EventArgs.Empty);
				}
			}
		}

		#endregion

		#region Private members

		/// <summary>
		/// Bit set read and written through GetFormState and SetFormState. Each FORMSTATE_ constant
		/// below is a single distinct bit, so the constants can be OR-ed together, as the
		/// constructor does.
		/// </summary>
		BitState32 formState;
		const uint FORMSTATE_TOPMOST = 0x00000001;
		const uint FORMSTATE_SHOWINTASKBAR = 0x00000002;
		const uint FORMSTATE_MODALDIALOG = 0x00000004;
		const uint FORMSTATE_MODELESSDIALOG = 0x00000008;
		const uint FORMSTATE_MINIMIZEBOX = 0x00000010;
		const uint FORMSTATE_MAXIMIZEBOX = 0x00000020;
		const uint FORMSTATE_CONTROLBOX = 0x00000040;
		const uint FORMSTATE_SHOWMASK = 0x00000080;
		const uint FORMSTATE_CLOSEBOX = 0x00000100;
		const uint FORMSTATE_LIVERESIZE = 0x00000200;
		const uint FORMSTATE_KEEPCENTERED = 0x00000400;
		const uint FORMSTATE_AUTOCLOSE = 0x00000800;
		const uint FORMSTATE_AUTOCLOSEMODAL = 0x00001000;
		const uint FORMSTATE_CLOSED = 0x00010000;
		const uint FORMSTATE_CLOSING = 0x00020000;
		const uint FORMSTATE_DISABLEMERGEDMENU = 0x00040000;
		const uint FORMSTATE_MDICHILDMENUINTAB = 0x00080000;
		const uint FORMSTATE_KEEPONSCREEN = 0x00100000;

		internal ImagePropertySettings _iconSettings;
		internal ImagePropertySettings _iconLargeSettings;
		FormBorderStyle _formBorderStyle = FormBorderStyle.Sizable;
		Color _headerBackColor;
		Color _headerForeColor;
		Rectangle _restoreBounds;
		FormWindowState _windowState;
		/// <summary>
		/// New forms start at DefaultLocation. OnLocationChanged switches this to Manual once the
		/// form has been moved outside the designer.
		/// </summary>
		FormStartPosition _startPosition = FormStartPosition.DefaultLocation;
		/// <summary>
		/// Opacity starts at 1, meaning fully opaque.
		/// </summary>
		double _opacity = 1;
		MainMenu _menu;
		MainMenu _mergedMenu;
		MdiClient _mdiClient;
		MdiTabProperties _mdiTabProperties;
		Form _mdiParent;
		Form _owner;
		SynchronizedList<Form> _ownedForms;
		IButtonControl _acceptButton;
		IButtonControl _cancelButton;
		ComponentToolCollection _tools;
		/// <summary>
		/// Invoked with the form and its DialogResult from OnFormClosed, ahead of the FormClosed
		/// event.
		/// </summary>
		Action<Form, DialogResult> _onClose;

		#endregion
	}
}
