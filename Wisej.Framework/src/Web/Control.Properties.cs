using System;
using System.Drawing;
using System.Reflection;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.ComponentModel.Design.Serialization;
using Wisej.Base;
using Wisej.Core;

namespace Wisej.Web
{
	/// <summary>
	///
	/// The <b>Control</b> class is the root of the client Graphical User Interface (GUI).
	///
	/// </summary>
	public partial class Control : ControlBase, IWisejControl, IBindableComponent, System.Windows.Forms.IBindableComponent, IHasPropertyStore, IHasResponsiveProfiles, IDropTarget
	{
		#region State flags

		// bits of the control state used by this part.
		private static class StateFlags
		{
			public const ulong Created = 1ul;
			public const ulong AutoEllipsis = 16ul;
			public const ulong EnableNativeContextMenu = 8192ul;
			public const ulong EnableNativeContextMenuSet = 16384ul;
			public const ulong ResizableEdgesSet = 32768ul;
			public const ulong Movable = 131072ul;
			public const ulong MovableSet = 262144ul;
			public const ulong Capture = 524288ul;
			public const ulong CaptureSet = 1048576ul;
			public const ulong ContextMenuChanged = 2097152ul;
			public const ulong ReplaceBreaks = 4194304ul;
			public const ulong UseMnemonic = 8388608ul;
			public const ulong AutoSize = 16777216ul;
			public const ulong Anonymous = 137438953472ul;
			public const ulong AnonymousSet = 35184372088832ul;
			public const ulong ShowLoader = 549755813888ul;
		}

		/// <summary>
		/// Set once the validity of the control has been set, so it is sent to the client.
		/// </summary>
		internal const long StateValidated = STATE_INVALIDSET;
		internal const long StateInvalid = STATE_INVALID;
		internal const long StateReadOnly = STATE_READONLY;
		internal const long StateAutoTooltip = STATE_AUTOTOOLTIP;

		#endregion

		#region BackgroundImageLayout

		/// <summary>
		///
		/// Gets or sets a value indicating whether the background image
		/// displayed in the control.
		///
		/// </summary>
		[DefaultValue(ImageLayout.None)]
		[SRCategory("CatAppearance")]
		[SRDescription("ControlBackgroundImageLayoutDescr")]
		public virtual ImageLayout BackgroundImageLayout {
			get { return _backgroundImageLayout; }
			set {
				if (_backgroundImageLayout != value) {
					_backgroundImageLayout = value;
					OnBackgroundImageLayoutChanged(EventArgs.Empty);
				}
			}
		}

		#endregion

		#region Cursor

		/// <summary>
		///
		/// Gets or sets the cursor that is displayed when the mouse
		/// pointer is over the control.
		///
		/// </summary>
		[DefaultValue(null)]
		[SRCategory("CatAppearance")]
		[SRDescription("ControlCursorDescr")]
		public virtual Cursor Cursor {
			get { return _cursor; }
			set {
				if (_cursor != value) {
					_cursor = value;

					Update();

					OnCursorChanged(EventArgs.Empty);
				}
			}
		}

		#endregion

		#region ResetCursor

		/// <summary>
		///
		/// Resets the cursor to its default value.
		///
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public override void ResetCursor()
		{
			Cursor = null;
		}
		#endregion

		#region UseWaitCursor

		/// <summary>
		///
		/// Gets or sets a value indicating whether the wait cursor is displayed for
		/// the <see cref="Control"/> and all its child controls.
		///
		/// </summary>
		[Browsable(false)]
		[DefaultValue(false)]
		[EditorBrowsable(EditorBrowsableState.Always)]
		[SRCategory("CatAppearance")]
		[SRDescription("ControlUseWaitCursorDescr")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public bool UseWaitCursor
		{
			get
			{
				// This is true only while the exact WaitCursor instance is set. Setting it false
				// assigns Cursors.Default, not null.
				return Cursor == Cursors.WaitCursor;
			}
			set
			{
				Cursor = value ? Cursors.WaitCursor : Cursors.Default;
			}
		}

		#endregion

		#region Padding
		/// <summary>
		/// Gets or sets padding within the control.
		/// </summary>
		[ResponsiveProperty]
		[Localizable(true)]
		[SRCategory("CatLayout")]
		[SRDescription("ControlPaddingDescr")]
		public new Padding Padding {
			get {
				return (Padding)base.Padding;
			}
			set {
				base.Padding = (System.Windows.Forms.Padding)value;
			}
		}

		/// <summary>
		/// Gets the default padding of the control.
		/// </summary>
		protected virtual Padding DefaultPadding {
			get {
				return Padding.Empty;
			}
		}

		// exposes DefaultPadding to the base class.
		internal override System.Windows.Forms.Padding DefaultPaddingInternal {
			get {
				return (System.Windows.Forms.Padding)DefaultPadding;
			}
		}

		/// <summary>
		/// Determines if the padding should be persisted.
		/// </summary>
		private bool ShouldSerializePadding()
		{
			return Padding != DefaultPadding;
		}

		/// <summary>
		/// Resets the padding back to default values.
		/// </summary>
		private void ResetPadding()
		{
			Padding = DefaultPadding;
		}
		#endregion

		#region RightToLeft

		/// <summary>
		/// Gets or sets a value indicating whether control's elements
		/// are aligned to support locales using right-to-left fonts
		/// </summary>
		[AmbientValue(RightToLeft.Inherit)]
		[Localizable(true)]
		[SRCategory("CatAppearance")]
		[SRDescription("ControlRightToLeftDescr")]
		public virtual new RightToLeft RightToLeft {
			get {
				return (RightToLeft)base.RightToLeft;
			}
			set {
				base.RightToLeft = (System.Windows.Forms.RightToLeft)value;
			}
		}

		/// <summary>
		/// Resets the rightToLeft property to its default value.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public override void ResetRightToLeft()
		{
			RightToLeft = RightToLeft.Inherit;
		}

		/// <summary>
		/// Determines if the right-to-left property should be persisted.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		private bool ShouldSerializeRightToLeft()
		{
			// The raw stored value is checked, not the resolved one, so an inherited right-to-left
			// value is not persisted.
			return(RightToLeftInternal != RightToLeft.Inherit);
		}

		// Returns the actual (yes/no/inherit) right-to-left state.
		[Browsable(false), EditorBrowsable(EditorBrowsableState.Never)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		new internal RightToLeft RightToLeftInternal {
			get {
				return (RightToLeft)base.RightToLeftInternal;
			}
			set {
				base.RightToLeftInternal = (System.Windows.Forms.RightToLeft)value;
			}
		}

		/// <summary>
		///
		/// Gets or sets a value indicating whether control's elements
		/// are aligned to support locales using right-to-left fonts.
		///
		/// </summary>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public new bool IsMirrored {
			get { return base.IsMirrored; }
		}

		#endregion

		#region Margin
		/// <summary>
		/// Gets or sets the space between controls.
		/// </summary>
		[ResponsiveProperty]
		[Localizable(true)]
		[SRCategory("CatLayout")]
		[SRDescription("ControlMarginDescr")]
		public new Padding Margin {
			get {
				return (Padding)base.Margin;
			}
			set {
				base.Margin = (System.Windows.Forms.Padding)value;
			}
		}

		/// <summary>
		/// Gets the default margin of the control.
		/// </summary>
		protected virtual Padding DefaultMargin {
			get {
				return _defaultMargin;
			}
		}

		/// <summary>
		///  Determines if the margin should be persisted.
		/// </summary>
		private bool ShouldSerializeMargin()
		{
			return Margin != DefaultMargin;
		}

		/// <summary>
		/// Resets the margin back to default values.
		/// </summary>
		private void ResetMargin()
		{
			Margin = DefaultMargin;
		}
		#endregion

		internal ContainerControl ParentContainer {
			get {
				// The nearest ContainerControl ancestor is returned, or null if there is none. The
				// control itself is never checked.
				for (Control ctl = Parent; ctl != null; ctl = ctl.Parent) {
					if (ctl is ContainerControl) {
						return ctl as ContainerControl;
					}
				}
				return null;
			}
		}

		/// <summary>
		///
		/// Gets the default cursor for the control.
		///
		/// </summary>
		protected virtual Cursor DefaultCursor {
			get {
				// There are different default cursors for different controls
				return Cursors.Default;
			}
		}
		#region Capture

		/// <summary>
		///
		/// Gets or sets a value indicating whether the control has captured the mouse.
		///
		/// </summary>
		[Browsable(false)]
		[SRCategory("CatFocus")]
		[SRDescription("ControlCaptureDescr")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public bool Capture {
			get { return state[StateFlags.Capture]; }
			set {

				if (Capture != value) {
					state[StateFlags.Capture] = value;
					state[StateFlags.CaptureSet] = true;
					
					// execute on this session.
					Application.RunInContext(this, () =>
					{
						var application = Application.TheApp;
						if (application != null) {
							if (value) {
								if (application.MouseCapture != null) {
									application.MouseCapture.Capture = false;
								}
								application.MouseCapture = this;
							} else {
								application.MouseCapture = null;
							}
						}

						if (!value) {
							OnMouseCaptureChanged(EventArgs.Empty);
						}

						Update();
					});
				}
			}
		}
		#endregion

		#region Anonymous
		/// <summary>
		/// Gets or sets a value indicating whether the control receives events from anonymous users.
		/// </summary>
		[DefaultValue(false)]
		[SRCategory("CatBehavior")]
		[SRDescription("ControlAnonymousDescr")]
		public bool Anonymous {
			get { return state[StateFlags.Anonymous]; }
			set {
				if (Anonymous != value) {
					state[StateFlags.Anonymous] = value;
					state[StateFlags.AnonymousSet] = true;
					Update();
				}
			}
		}
		#endregion

		#region Selectable
		/// <summary>
		/// Gets or sets a value indicating whether the control is selected (takes the focus)
		/// when the user clicks it.
		/// </summary>
		[DefaultValue(false)]
		public bool Selectable {
			get { return state[STATE_SELECTABLE]; }
			set {
				if (Selectable != value) {
					state[STATE_SELECTABLE] = value;
					Update();
				}
			}
		}

		/// <summary>
		/// Returns whether the control is embedded in another control (an editor in a cell, a
		/// control in a tool bar) and so is not a child of its parent's layout.
		/// </summary>
		internal bool IsEmbedded => GetStyle(ControlStyles.Embedded);
		#endregion

		#region EnableNativeContextMenu
		/// <summary>
		///
		/// Specifies whether this control should use the native browser context menu by
		/// canceling the context menu event fired by the client.
		///
		/// </summary>
		[Browsable(false)]
		[SRCategory("CatBehavior")]
		[SRDescription("ControlEnableNativeContextMenuDescr")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public virtual bool EnableNativeContextMenu {
			get { return state[StateFlags.EnableNativeContextMenu]; }
			set {
				if (EnableNativeContextMenu != value) {
					state[StateFlags.EnableNativeContextMenu] = value;
					state[StateFlags.EnableNativeContextMenuSet] = true;
					Update();
				}
			}
		}

		private bool ShouldSerializeNativeContextMenu()
		{
			// The value is persisted only after an explicit set, even if it was set back to false.
			return state[StateFlags.EnableNativeContextMenuSet];
		}

		private void ResetNativeContextMenu()
		{
			// Clearing the Set bit as well stops the value from being persisted. Update is not
			// called.
			state[StateFlags.EnableNativeContextMenu] = false;
			state[StateFlags.EnableNativeContextMenuSet] = false;
		}

		#endregion

		#region ShowLoader
		/// <summary>
		///
		/// Gets or sets a value indicating whether to show an animated loader
		/// over the control during the next action.
		///
		/// This property is automatically reset once an action is completed.
		///
		/// </summary>
		[Browsable(false)]
		[DefaultValue(false)]
		[SRCategory("CatBehavior")]
		[SRDescription("ControlShowLoaderDescr")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public bool ShowLoader {
			get { return state[StateFlags.ShowLoader]; }
			set {
				// The client loader is shown or hidden only on a change, so repeated sets send no
				// duplicate calls.
				if (ShowLoader != value) {
					state[StateFlags.ShowLoader] = value;
					if (value) {
						Call("showLoader");
					} else {
						Call("hideLoader");
					}
				}
			}
		}
		#endregion

		#region ResizableEdges

		/// <summary>
		///
		/// Gets or sets a value indicating whether and which edges of the control can be dragged to
		/// a new position to resize the control.
		///
		/// </summary>
		[SRCategory("CatBehavior")]
		[SRDescription("ControlResizableEdgesDescr")]
		public virtual AnchorStyles ResizableEdges {
			get { return _resizableEdges; }
			set {
				if (_resizableEdges != value) {
					_resizableEdges = value;
					// Setting the property to None still marks it as set, so None is persisted.
					state[StateFlags.ResizableEdgesSet] = true;

					Update();
				}
			}
		}

		/// <summary>
		/// Determines if the property is set and should be serialized.
		/// </summary>
		private bool ShouldSerializeResizableEdges()
		{
			return state[StateFlags.ResizableEdgesSet];
		}

		/// <summary>
		/// Resets the property to its default value.
		/// </summary>
		private void ResetResizableEdges()
		{
			state[StateFlags.ResizableEdgesSet] = false;
			_resizableEdges = AnchorStyles.None;
		}
		#endregion

		#region Movable
		/// <summary>
		///
		/// Gets or sets a value indicating whether the control can be dragged using
		/// the mouse to a new location.
		///
		/// </summary>
		[SRCategory("CatBehavior")]
		[SRDescription("ControlMovableDescr")]
		public virtual bool Movable {
			get { return state[StateFlags.Movable]; }
			set {
				if (Movable != value) {
					state[StateFlags.Movable] = value;
					state[StateFlags.MovableSet] = true;
					Update();
				}
			}
		}

		/// <summary>
		/// Determines if the property is set and should be serialized.
		/// </summary>
		private bool ShouldSerializeMovable()
		{
			return state[StateFlags.MovableSet];
		}

		/// <summary>
		/// Resets the property to its default value.
		/// </summary>
		private void ResetMovable()
		{
			state[StateFlags.Movable] = false;
			state[StateFlags.MovableSet] = false;
		}
		#endregion

		#region ImeMode
		/// <summary>
		///
		/// Gets or sets the Input Method Editor (IME) mode of the control.
		///
		/// </summary>
		[Browsable(false)]
		[Localizable(true)]
		[SRCategory("CatBehavior")]
		[SRDescription("ControlIMEModeDescr")]
		[EditorBrowsable(EditorBrowsableState.Never)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public ImeMode ImeMode {
			// An unset mode reads as Auto, but it is persisted only when it was set explicitly.
			get { return _imeMode.HasValue ? _imeMode.Value : ImeMode.Auto ; }
			set {
				if (_imeMode != value) {
					_imeMode = value;
					OnImeModeChanged(EventArgs.Empty);
				}
			}
		}

		/// <summary>
		///
		/// Determines if the IME mode should be persisted.
		///
		/// </summary>
		private bool ShouldSerializeImeMode()
		{
			return _imeMode.HasValue;
		}

		/// <summary>
		///
		/// Resets the IME mode back to default value
		///
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public void ResetImeMode()
		{
			_imeMode = null;
		}
		#endregion

		#region ContextMenu

		/// <summary>
		///
		/// Gets or sets the context menu
		///
		/// </summary>
		[Browsable(true)]
		[DefaultValue(null)]
		[SRCategory("CatBehavior")]
		[SRDescription("ControlContextMenuDescr")]
		public virtual ContextMenu ContextMenu {
			get { return _contextMenu; }
			set {
				if (_contextMenu != value) {
					// The old menu is detached from this control and stops notifying it, so
					// disposing that menu later cannot clear the new one.
					if (_contextMenu != null) {
						_contextMenu.SourceComponent = null;
						_contextMenu.Disposed -= contextMenu_Disposed;
					}

					if (value != null) {
						value.SourceComponent = this;
						value.Disposed += contextMenu_Disposed;
					}

					_contextMenu = value;

					// add this to the global changes list.
					state[StateFlags.ContextMenuChanged] = true;

					OnContextMenuChanged(EventArgs.Empty);
				}
			}
		}
		/// <summary>
		/// Receives the Disposed event when the attached context menu is disposed.
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void contextMenu_Disposed(object sender, EventArgs e)
		{
			// Setting ContextMenu to null unhooks this handler and clears the menu's
			// SourceComponent.
			ContextMenu = null;
		}

		#endregion
		#region IHasResponsiveProfiles properties

		bool IHasResponsiveProfiles.IsResponsiveContainer { get { return false; } }

		void IHasResponsiveProfiles.ChangeProfile(ClientProfile oldProfile, ClientProfile newProfile)
		{
			// Profiles that are different objects but share a name count as the same profile, so
			// nothing is reapplied.
			if (newProfile == oldProfile)
				return;

			if (newProfile.Name == oldProfile.Name)
				return;

			// Layout is suspended around the whole traversal so all responsive values are applied
			// before a single layout pass runs.
			this.SuspendLayout();
			try {
				ForEachResponsiveControl(this, oldProfile, newProfile);
			}
			finally {
				this.ResumeLayout(true);
			}

			// fire the event.
			OnResponsiveProfileChanged(new ResponsiveProfileChangedEventArgs(oldProfile, newProfile));
		}

		/// <summary>
		/// Raises the <see cref="ResponsiveProfileChanged"/> event.
		/// </summary>
		protected virtual void OnResponsiveProfileChanged(ResponsiveProfileChangedEventArgs e)
		{
			((ResponsiveProfileChangedEventHandler)Events[nameof(ResponsiveProfileChanged)])?.Invoke(this, e);
		}

		private void ForEachResponsiveControl(Control control, ClientProfile oldProfile, ClientProfile newProfile)
		{
			// The responsive values are always changed on this control's own profiles, even when
			// the method is called with a different control.
			IHasResponsiveProfiles container = this;
			bool hasChildren = control.HasChildren;
			bool isDesignMode = control.Site?.DesignMode ?? false;
			bool hasProfiles = control.HasResponsiveProfiles;

			// A control with no children and no profiles is left alone outside design mode, which
			// avoids creating an empty ResponsiveProfiles collection through the getter.
			if (hasChildren || hasProfiles || isDesignMode) {

				if (hasChildren)
					control.SuspendLayout();

				try {

					if (hasChildren) {
						IHasResponsiveProfiles child;
						var children = control.Controls;
						for (int i = 0, n = children.Count; i < n; i++) {

							// under certain circumstances (such as a crash for missing resources), 
							// the indexer of the Controls collection can end up in an infinite 
							// loop that we can't control with a try{..}catch{} guard.
							// so we check the index manually and reference the child 
							// outside the guarded block.
							try {
								child = children[i];
							}
							catch {
								break;
							}

							// A child that is a responsive container handles its own profile
							// changes, so it is skipped here.
							if (child != null && !child.IsResponsiveContainer) {
								child.ChangeProfile(oldProfile, newProfile);
							}
						}
					}

					// let the control handle responsive changes internally too.
					if (hasProfiles || isDesignMode) {
						container.ResponsiveProfiles.Change(oldProfile.Name, newProfile.Name);
					}
				}
				finally {
					if (hasChildren)
						control.ResumeLayout(true);
				}
			}
		}

		#endregion

		#region ResponsiveProperties

		/// <summary>
		/// Gets the responsive properties dictionary.
		/// </summary>
		[ParenthesizePropertyName(true)]
		[Localizable(true)]
		[SRCategory("CatBehavior")]
		[SRDescription("ResponsivePropertiesDescr")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		public ResponsiveProfileCollection ResponsiveProfiles
		{
			get
			{
				if (_profiles == null)
					_profiles = new ResponsiveProfileCollection(this);

				return _profiles;
			}
		}
		
		/// <summary>
		/// Gets a value indicating whether this control has properties set for a responsive profile.
		/// </summary>
		[Browsable(false)]
		public bool HasResponsiveProfiles {
			get {
				// An empty collection counts as having no profiles, and reading this property
				// never creates one.
				return _profiles != null && _profiles.Count > 0;
			}
		}

		/// <summary>
		/// Determines whether the ResponsiveProperties should be persisted/serialized.
		/// </summary>
		/// <returns></returns>
		private bool ShouldSerializeResponsiveProfiles()
		{
			var serialize = false;

			// if any of the defined responsive profiles has values.
			if (_profiles != null && _profiles.Count > 0) {
				// Profiles that exist but hold no values are not persisted.
				foreach (var profile in _profiles) {
					if (profile.HasValues()) {
						serialize = true;
						break;
					}
				}
			}
			return serialize;
		}
		#endregion

		#region ToolTipText
		/// <summary>
		/// Gets or sets the tool tip text.
		/// </summary>
		[DefaultValue("")]
		[Localizable(true)]
		[SRCategory("CatAppearance")]
		[SRDescription("ControlTooltipTextDescr")]
		public string ToolTipText {
			get {
				return _tooltipText ?? string.Empty;
			}
			set {
				// Once a tooltip is set, null is stored as "", and while none is set, "" is stored
				// as null. Either way the getter returns "", and a change between these two forms
				// never calls Update.
				if (_tooltipText != null) {
					value = value ?? "";
				}
				else {
					value = value == "" ? null : value;
				}

				if (_tooltipText != value) {
					_tooltipText = value;
					Update();
				}
			}
		}
		#endregion
		#region Data Binding

		/// <summary>
		///
		/// Gets the object used to coordinate binding operations for this control.
		///
		/// </summary>
		[Browsable(false)]
		[SRDescription("ControlBindingContextDescr")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public override BindingContext BindingContext {
			get {
				BindingContext contextResult = _bindingContext;

				// DataBinding 
				if (contextResult == null) {

					// No local BindingContext - ask parent...
					Control parent = Parent;

					// With no local context and no parent, there is no binding context. Otherwise
					// the lookup walks up the parents.
					if (parent == null) {
						return null;
					}

					contextResult = parent.BindingContext;
				}
				return contextResult;
			}
			set {
				if (_bindingContext != value) {
					_bindingContext = value;

					// fire
					OnBindingContextChanged(EventArgs.Empty);
				}
			}
		}

		internal bool HasBindingContext => _bindingContext != null;

		/// <summary>
		///
		/// Gets a collection of currency managed data bindings for <see cref="Control" />
		///
		/// </summary>
		[SRCategory("CatData")]
		[SRDescription("ControlBindingsDescr")]
		[ParenthesizePropertyName(true)]
		[RefreshProperties(RefreshProperties.All)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		public ControlBindingsCollection DataBindings {
			get {
				if (_dataBindings == null) {
					_dataBindings = new ControlBindingsCollection(this);
				}
				return _dataBindings;
			}
		}

		public Control ResetBindings()
		{
			_dataBindings?.Clear();
			return this;
		}

		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public bool HasDataBindings {
			get {
				// A null collection compares as false, so reading this property does not create
				// DataBindings.
				return _dataBindings?.Count > 0;
			}
		}

		#endregion

		#region IBindableComponent Implementation

		/// <summary>
		///
		/// Gets the object that owns data bindings.
		///
		/// </summary>
		object IBindableComponent.Owner {
			get { return Parent; }
			// The new owner must be a Control or null, otherwise the cast throws.
			set { Parent = (Control)value; }
		}

		/// <summary>
		///
		/// Gets a value indicating whether the control has its own binding context.
		///
		/// </summary>
		bool IBindableComponent.HasBindingContext {
			get {
				return _bindingContext != null;
			}
		}

		/// <summary>
		///
		/// Gets the object used to coordinate binding operations for this control.
		///
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		System.Windows.Forms.BindingContext System.Windows.Forms.IBindableComponent.BindingContext {
			get { return BindingContext; }
			set { BindingContext = (BindingContext)value; }
		}

		/// <summary>
		///
		/// Gets the collection of currency managed data bindings for the control.
		///
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		System.Windows.Forms.ControlBindingsCollection System.Windows.Forms.IBindableComponent.DataBindings {
			get {
				return DataBindings;
			}
		}
		#endregion

		#region JavaScript properties

		/// <summary>
		/// Gets or sets a list of CSS class names to apply to the rendered div.
		/// </summary>
		[SRCategory("Widget")]
		[SRDescription("ControlCssClassDescr")]
		public string CssClass
		{
			get { return this.GetProperty<string>(_cssClassKey, string.Empty); }
			set {
				// A null value is stored as "", so the getter never returns null, and the reset
				// also stores "".
				value = value ?? string.Empty;
				if (this.SetProperty<string>(_cssClassKey, value)) {
					Update();
				}
			}
		}

		/// <summary>
		///
		/// Determines if the content should be serialized.
		///
		/// </summary>
		/// <returns></returns>
		private bool ShouldSerializeCssClass()
		{
			return !string.IsNullOrEmpty(CssClass);
		}

		/// <summary>
		///
		/// Resets the value to the default.
		///
		/// </summary>
		private void ResetCssClass()
		{
			this.CssClass = null;
		}

		/// <summary>
		///
		/// Gets or sets a list of states to apply to the rendered div.
		///
		/// </summary>
		[SRCategory("Widget")]
		[SRDescription("ControlStatesDescr")]
		public string[] States
		{
			get { return this.GetProperty<string[]>(_statesKey); }
			set {
				if (this.SetProperty<string[]>(_statesKey, value)) {
					Update();
				}
			}
		}

		/// <summary>
		///
		/// Determines if the content should be serialized.
		///
		/// </summary>
		/// <returns></returns>
		private bool ShouldSerializeStates()
		{
			var l = States;
			if (l == null)
				return false;

			return l.Length > 0;
		}

		/// <summary>
		///
		/// Resets the value to the default.
		///
		/// </summary>
		private void ResetStates()
		{
			this.States = null;
		}

		/// <summary>
		///
		/// Gets or sets a collection of client events.
		///
		/// </summary>
		[SRCategory("Widget")]
		[SRDescription("ControlEventsDescr")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		public JavaScript.ClientEventCollection ClientEvents
		{
			get {
				// The collection is created on first read and stored, so every later read returns
				// the same instance with one CollectionChanged subscription.
				return this.GetProperty(_clientEventsKey,
					() => {
						var collection = new JavaScript.ClientEventCollection();
						collection.CollectionChanged += new CollectionChangeEventHandler(Collection_CollectionChanged);

						this.SetProperty(_clientEventsKey, collection);

						return collection;
					}
				);
			}
		}

		/// <summary>
		/// Receives the CollectionChanged event and forwards to Update.
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void Collection_CollectionChanged(object sender, CollectionChangeEventArgs e)
		{
			this.Update();
		}

		/// <summary>
		///
		/// Determines if the content should be serialized.
		///
		/// </summary>
		/// <returns></returns>
		private bool ShouldSerializeEvents()
		{
			// HasProperty is checked first, because reading ClientEvents would create and store an
			// empty collection.
			return this.HasProperty(_clientEventsKey) && this.ClientEvents.Count > 0;
		}
		/// <summary>
		///
		/// Removes all events.
		///
		/// </summary>
		private void ResetEvents()
		{
			this.RemoveProperty(_clientEventsKey);
		}

		/// <summary>
		///
		/// Gets or sets client javascript executed after creating all properties, just before
		/// initializing the control.
		///
		/// </summary>
		[SRCategory("Widget")]
		[SRDescription("ControlInitScriptDescr")]
		[Editor("Wisej.Design.CodeEditor, Wisej.Framework.Design, Version=3.0.0.0, Culture=neutral, PublicKeyToken=17bef35e11b84171", "System.Drawing.Design.UITypeEditor, System.Drawing, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")]
		public string InitScript
		{
			get { return this.GetProperty<string>(_initScriptKey); }
			set {
				// Unlike CssStyle and CssClass, a change here does not call Update.
				this.SetProperty<string>(_initScriptKey, value);
			}
		}

		/// <summary>
		///
		/// Determines if the content should be serialized.
		///
		/// </summary>
		/// <returns></returns>
		private bool ShouldSerializeInitScript()
		{
			return !string.IsNullOrEmpty(this.InitScript);
		}

		/// <summary>
		///
		/// Resets the value to the default.
		///
		/// </summary>
		private void ResetInitScript()
		{
			this.InitScript = null;
		}

		/// <summary>
		/// Gets or sets CSS styles injected into the style tag.
		/// </summary>
		[SRCategory("Widget")]
		[SRDescription("ControlCssStyleDescr")]
		[Editor("Wisej.Design.CodeEditor, Wisej.Framework.Design, Version=3.0.0.0, Culture=neutral, PublicKeyToken=17bef35e11b84171", "System.Drawing.Design.UITypeEditor, System.Drawing, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")]
		public string CssStyle
		{
			get { return this.GetProperty<string>(_cssStyleKey); }
			set {
				if (this.SetProperty<string>(_cssStyleKey, value)) {
					Update();
				}
			}
		}

		/// <summary>
		///
		/// Determines if the content should be serialized.
		///
		/// </summary>
		/// <returns></returns>
		private bool ShouldSerializeCssStyle()
		{
			return !string.IsNullOrEmpty(this.CssStyle);
		}

		/// <summary>
		///
		/// Resets the value to the default.
		///
		/// </summary>
		private void ResetCssStyle()
		{
			this.CssStyle = null;
		}
		#endregion

		#region InvokeRequired

		[Browsable(false)]
		public bool InvokeRequired {
			get {
				// true when the control belongs to a different session.
				return ((IWisejComponent)this).Session != Session.Current;
			}
		}

		#endregion

		#region Overrides

		/// <summary>
		/// Forces the control to create the handle and all the client controls created in the <see cref="Controls" /> declaration.
		/// </summary>
		public Control CreateControl()
		{
			// in design mode let the base class create the control.
			if (DesignMode) {
				base.CreateControl();
			}

			// force the handle to be created, and the Load event to be fired
			if (!Created) {
				CreateControlInternal(child:false);

				// fire the databinding event when the context is inherited from the parent.
				if (_bindingContext == null && Parent != null) {
					OnBindingContextChanged(EventArgs.Empty);
				}
			}
			return this;
		}

		/// <summary>
		///
		/// Creates child controls
		///
		/// </summary>
		private void CreateChildren()
		{
			// Hidden parents and hidden children are skipped. They are created later, when they
			// become visible.
			if (HasChildren && VisibleInternal) {
				Control control = null;
				var controls = Controls;

				for (int i = 0; i < controls.Count; i++) {

					// under certain circumstances (such as a crash for missing resources), 
					// the indexer of the Controls collection can end up in an infinite 
					// loop that we can't control with a try{..}catch{} guard.
					// so we check the index manually and reference the child 
					// outside the guarded block.
					try {
						control = controls[i];
					}
					catch {
						break;
					}

					if (control != null && control.VisibleInternal) {
						control.CreateControlInternal(child:true);
					}
				}
			}
		}

		/// <summary>
		/// Internal method to create the handle.
		/// </summary>
		/// <param name="child">Specifies wether the created control is a child control.</param>
		private void CreateControlInternal(bool child)
		{
			if (IsDisposed) {
				throw new ObjectDisposedException(ToString());
			}

			// forcing Design mode to ControlBase.
			if (child && DesignMode) {
				base.CreateControl();
			}

			// force the handle to be created, and the Load event to be fired
			if (!Created) {
				state[StateFlags.Created] = true;

				PlatformLayer.SetCreated(this, true);

				ComponentManager.Register(this);

				((IWisejControl)this).IsNew = true;
				((IWisejControl)this).IsDirty = true;

				// fire the HandleCreated event.
				OnHandleCreated(EventArgs.Empty);

				// update the Visible property in the children
				// this will cause the client controls to be rendered
				// in the right order.
				CreateChildren();

				// fire the Load event.
				OnCreateControl();

				Application.CheckPremiumExtensionLicense(this);
			}
		}

		/// <summary>
		/// Sets the size of the client area of the control.
		/// </summary>
		protected override void SetClientSizeCore(int width, int height)
		{
			var clientSize = new Size(width, height);
			// The size reported back equals the client size, because SizeFromClientSize adds
			// nothing for non-client area.
			this.Size = SizeFromClientSize(clientSize);
			PlatformLayer.SetClientSize(this, clientSize);

			base.OnClientSizeChanged(EventArgs.Empty);
		}

		protected override Size SizeFromClientSize(Size clientSize)
		{
			return clientSize;
		}

		/// <summary>
		///  
		///  Returns the preferred size of the control. Anchors and dock will affect the actual size.
		///
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Advanced)]
		public override Size GetPreferredSize(Size proposedSize)
		{
			// A disposed or disposing control skips the theme and measuring and uses the base
			// result.
			if (IsDisposed || Disposing) {
				return base.GetPreferredSize(proposedSize);
			}

			Size prefSize = proposedSize;

			// A proposed dimension of 1 is treated as 0, so it means "no constraint" rather than a
			// one-pixel limit that would squeeze the measured text.
			if (prefSize.Width == 1)
				prefSize.Width = 0;

			if (prefSize.Height == 1)
				prefSize.Height = 0;

			// The proposed size is clamped to MinimumSize and MaximumSize before measuring, so
			// text wraps within the width the control can actually take.
			prefSize = ApplyConstraints(prefSize);

			// Ask the control to calculate its preferred size.
			//
			prefSize = GetPreferredSizeCore(prefSize);
			var theme = this.GetTheme();

			Size minSize = new Size(theme.GetMinWidth(this), theme.GetMinHeight(this));
			Size maxSize = new Size(theme.GetMaxWidth(this), theme.GetMaxHeight(this));

			// Theme limits are applied after the core measurement: the maximum first, then the
			// minimum, so the theme minimum wins when the two conflict.
			prefSize.Width = Math.Min(maxSize.Width, prefSize.Width);
			prefSize.Height = Math.Min(maxSize.Height, prefSize.Height);

			prefSize.Width = Math.Max(minSize.Width, prefSize.Width);
			prefSize.Height = Math.Max(minSize.Height, prefSize.Height);
			
			// A dimension still at int.MaxValue means nothing bounded it, so the current size is
			// kept. For example, an unbounded width with no theme maximum stays int.MaxValue and
			// becomes Width.
			if (prefSize.Width == int.MaxValue)
				prefSize.Width = Width;

			if (prefSize.Height == int.MaxValue)
				prefSize.Height = Height;

			// The filter may return any size, so the MinimumSize and MaximumSize constraints are
			// applied again after it.
			prefSize = (Size)InvokeFilter(prefSize, nameof(this.GetPreferredSize));

			// apply the minimum and maximum size constraints to the filtered value.
			prefSize = ApplyConstraints(prefSize);

			return prefSize;
		}

		internal virtual int GetDefaultHeight()
		{
			// AutoSize is switched off only for this measurement, so GetPreferredSizeCore skips
			// text measuring and returns the border, font and theme height. The finally block
			// restores the flag even if measuring throws.
			var autoSizing = state[StateFlags.AutoSize];
			try {
				state[StateFlags.AutoSize] = false;
				var preferredSize = GetPreferredSize(Size.Empty);
				return preferredSize.Height;
			}
			finally {
				state[StateFlags.AutoSize] = autoSizing;
			}
		}

		internal virtual int GetDefaultWidth()
		{
			// Same as GetDefaultHeight: AutoSize is turned off temporarily and restored in the
			// finally block.
			var autoSizing = state[StateFlags.AutoSize];
			try {
				state[StateFlags.AutoSize] = false;
				var preferredSize = GetPreferredSize(Size.Empty);
				return preferredSize.Width;
			}
			finally {
				state[StateFlags.AutoSize] = autoSizing;
			} 
		}

		/// <summary>
		/// The text as the control renders and measures it; subclasses apply their casing.
		/// </summary>
		internal virtual string RenderText => this.Text;

		internal virtual Size GetPreferredSizeCore(Size proposedSize)
		{
			Size currentSize = Size.Empty;
			
			var theme = this.GetTheme();
			var border = GetInsets();

			// calculate the render text size.
			if (state[StateFlags.AutoSize]) {
				var textToRender = this.RenderText;

				// Both spellings of the break tag become real line breaks, so the measurement
				// counts the extra lines.
				if (state[StateFlags.ReplaceBreaks]) {
					textToRender = textToRender.Replace("<br/>", Environment.NewLine);
					textToRender = textToRender.Replace("<BR/>", Environment.NewLine);
				}

				// With AutoEllipsis set, the text is measured on a single unconstrained line, with
				// no proposed size.
				if (state[StateFlags.AutoEllipsis]) {
					currentSize = !state[StateFlags.UseMnemonic]
						? currentSize = textToRender.MeasureText(this.Font, TypographicMeasuringFormat)
						: currentSize = textToRender.MeasureText(this.Font, TypographicMeasuringFormatHotKey);
						
				}
				else {
					// Only the width bounds text wrapping, and a height of 0 leaves the height
					// unbounded. The borders are subtracted so the text fits inside them. For
					// example, a proposed width of 200 with a horizontal border of 10 wraps the
					// text at 190.
					var textProposedSize = new Size(proposedSize.Width, 0);
					// A width of 0 means unbounded, so no border is subtracted and the width is
					// not allowed to go negative.
					if (textProposedSize.Width > 0) 
						textProposedSize.Width -= border.Horizontal;

					currentSize = !state[StateFlags.UseMnemonic]
						? currentSize = textToRender.MeasureText(this.Font,
										textProposedSize, TypographicMeasuringFormat)
						: currentSize = textToRender.MeasureText(this.Font,
										textProposedSize, TypographicMeasuringFormatHotKey);
				}
			}

			// include the borders.
			currentSize.Width += border.Horizontal;

			// minimum height from the theme and the font.
			int themeHeight = theme.GetHeight(this);
			int fontHeight = this.FontHeight;
			fontHeight += border.Vertical;

			currentSize.Height += border.Vertical;
			// The height is never below the font height plus the vertical border, nor below the
			// theme height. For example, a font height of 15, a vertical border of 4, a theme
			// height of 24 and text of 0 gives 24.
			currentSize.Height = Math.Max(Math.Max(fontHeight, themeHeight), currentSize.Height);

			return currentSize;
		}

		private Size ApplyConstraints(Size proposedSize)
		{
			var prefSize = proposedSize;

			var minSize = MinimumSize;
			var maxSize = MaximumSize;

			// A zero component of MaximumSize means no limit on that axis. MinimumSize needs no
			// such check, because Math.Max with 0 changes nothing for non-negative sizes.
			if (maxSize != Size.Empty) {
				prefSize.Width = maxSize.Width > 0 ? Math.Min(maxSize.Width, prefSize.Width) : prefSize.Width;
				prefSize.Height = maxSize.Height > 0 ? Math.Min(maxSize.Height, prefSize.Height) : prefSize.Height;
			}

			if (minSize != Size.Empty) {
				prefSize.Width = Math.Max(minSize.Width, prefSize.Width);
				prefSize.Height = Math.Max(minSize.Height, prefSize.Height);
			}
			return prefSize;
		}

		/// <summary>
		///
		/// Adjusts whether the control should display vertical or horizontal scrollbars if control implements
		/// IScrollableControl interface and overrides it.
		///
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		protected override void AdjustFormScrollbars(bool displayScrollbars)
		{
			// Scrollbars are adjusted only for scrollable controls.
			if (this is ScrollableControl) {
				base.AdjustFormScrollbars(displayScrollbars);
			}
		}

		#endregion
	}
}
