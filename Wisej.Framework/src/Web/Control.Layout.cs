using System;
using System.Linq;
using System.Text;
using System.Drawing;
using System.ComponentModel;
using Wisej.Base;
using Wisej.Web.Layout;

namespace Wisej.Web {
	/// <summary>
	///  Defines a base class for controls that support Wisej.Web applications.
	/// </summary>
	public partial class Control : Wisej.Base.ControlBase, Wisej.Core.IWisejControl {

		#region Layout

		/// <summary>
		/// Gets the collection of controls contained within the control.
		/// </summary>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		[SRDescription(nameof(SR.ControlControlsDescr))]
		public new Control.ControlCollection Controls {
			// The cast holds because CreateControlsInstanceInternal always builds the collection
			// through CreateControlsInstance.
			get { return (Control.ControlCollection)base.Controls; }
		}

		/// <summary>
		///  Creates a new instance of the control collection for the control.
		/// </summary>
		protected virtual ControlCollection CreateControlsInstance() {
			return new ControlCollection(this);
		}

		/// <summary>
		/// Creates the Control.ControlCollection object that stores and manages the controls contained in the Control object.
		/// </summary>
		internal override System.Windows.Forms.Control.ControlCollection CreateControlsInstanceInternal() {
			return this.CreateControlsInstance();
		}

		/// <summary>
		/// Gets the parent container of the control in the Wisej user interface.
		/// </summary>
		/// <value>
		/// The parent container object of the control. The default value is null.
		/// </value>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public new Wisej.Web.Control Parent {
			// Returns null when the parent is not a Wisej.Web.Control.
			get { return base.Parent as Wisej.Web.Control; }
			set { base.Parent = value; }
		}

		/// <summary>
		/// Gets the layout engine of the control.
		/// </summary>
		/// <value>
		/// The <see cref="LayoutEngine" /> that represents the layout.
		/// </value>
		[Browsable(false)]
		public virtual Wisej.Web.Layout.LayoutEngine LayoutEngine {
			get { return DefaultLayoutEngine.Instance; }
		}

		/// <summary>
		/// The toolkit lays the control out with the engine of <see cref="LayoutEngine"/>.
		/// </summary>
		internal override System.Windows.Forms.Layout.LayoutEngine LayoutEngineInternal {
			get { return this.LayoutEngine; }
		}

		/// <summary>
		/// Gets or sets a value indicating which borders of the control are docked
		/// to its parent and determines how the control is resized with
		/// its parent.
		/// </summary>
		/// <value>
		/// One of the <see cref="DockStyle" /> values. The default is <c>none</c>.
		/// </value>
		[Localizable(true)]
		[RefreshProperties(RefreshProperties.Repaint)]
		[DefaultValue(DockStyle.None)]
		[SRCategory(nameof(SR.CatLayout))]
		[SRDescription(nameof(SR.ControlDockDescr))]
		public new virtual Wisej.Web.DockStyle Dock {
			get { return (DockStyle)base.Dock; }
			set { base.Dock = (System.Windows.Forms.DockStyle)value; }
		}

		/// <summary>
		/// Gets or sets the accessible role of the control.
		/// </summary>
		[DefaultValue(Wisej.Web.AccessibleRole.Default)]
		[SRCategory(nameof(SR.CatAccessibility))]
		[SRDescription(nameof(SR.ControlAccessibleRoleDescr))]
		public new virtual Wisej.Web.AccessibleRole AccessibleRole {
			get { return (AccessibleRole)base.AccessibleRole; }
			set {
				// Update is sent to the client only when the value actually changes.
				if (this.AccessibleRole != value) {
					base.AccessibleRole = (System.Windows.Forms.AccessibleRole)value;
					Update();
				}
			}
		}

		/// <summary>
		/// Gets or sets the description of the control used by accessibility client applications.
		/// </summary>
		[DefaultValue(null)]
		[Localizable(true)]
		[SRCategory(nameof(SR.CatAccessibility))]
		[SRDescription(nameof(SR.ControlAccessibleDescriptionDescr))]
		public new virtual string AccessibleDescription {
			get { return base.AccessibleDescription; }
			set {
				if (AccessibleDescription != value) {
					base.AccessibleDescription = value;
					Update();
				}
			}
		}

		/// <summary>
		/// Gets or sets the name of the control used by accessibility client applications.
		/// </summary>
		[DefaultValue(null)]
		[Localizable(true)]
		[SRCategory(nameof(SR.CatAccessibility))]
		[SRDescription(nameof(SR.ControlAccessibleNameDescr))]
		public new virtual string AccessibleName {
			get { return base.AccessibleName; }
			set {
				if (AccessibleName != value) {
					base.AccessibleName = value;
					Update();
				}
			}
		}

		/// <summary>
		///  Gets or sets the edges of the container to which the control is bound
		///  and determines how the control is resized with its parent.
		/// </summary>
		/// <value>
		/// A bitwise combination of the <see cref="AnchorStyles" /> values
		///  that represents the anchor edges of the control.
		///  The default is (Top | Left).
		///  </value>
		[Localizable(true)]
		[DefaultValue(AnchorStyles.Top | AnchorStyles.Left)]
		[RefreshProperties(RefreshProperties.Repaint)]
		[SRCategory(nameof(SR.CatLayout))]
		[SRDescription(nameof(SR.ControlAnchorDescr))]
		public new virtual Wisej.Web.AnchorStyles Anchor {
			get { return (AnchorStyles)base.Anchor; }
			set { base.Anchor = (System.Windows.Forms.AnchorStyles)value; }
		}

		#endregion

		#region Appearance

		/// <summary>
		///  Gets or sets the background image displayed in the control.
		/// </summary>
		/// <value>
		/// An <see cref="System.Drawing.Image" /> representing the image displayed
		///  in the background of the control. The default is null.
		///  </value>
		[Localizable(true)]
		[PostbackProperty]
		[DefaultValue(null)]
		[SRCategory(nameof(SR.CatAppearance))]
		[SRDescription(nameof(SR.ControlBackgroundImageDescr))]
		public override System.Drawing.Image BackgroundImage {
			get { return base.BackgroundImage; }
			set {
				// Assigning a non-null image clears BackgroundImageSource; assigning null leaves
				// the source as it is.
				if (value != null)
					this.BackgroundImageSource = null;
				base.BackgroundImage = value;
			}
		}

		/// <summary>
		/// Gets or sets the path to the image that is displayed by the control.
		/// </summary>
		/// <value>
		/// A string that represents the image path.
		/// </value>
		[Localizable(true)]
		[DefaultValue(null)]
		[SRCategory(nameof(SR.CatAppearance))]
		[SRDescription(nameof(SR.ControlBackgroundImageSourceDescr))]
		[Editor("Wisej.Design.ImageSourceEditor, Wisej.Framework.Design, Version=3.0.0.0, Culture=neutral, PublicKeyToken=17bef35e11b84171", typeof(System.Drawing.Design.UITypeEditor))]
		public virtual string BackgroundImageSource {
			get { return _backgroundImageSource; }
			set {
				// An empty string is normalized to null, so "" and null compare equal and never
				// cause a spurious change notification.
				if (String.IsNullOrEmpty(value))
					value = null;
				if (_backgroundImageSource != value) {
					if (value != null)
						value = value.Replace('\\', '/');
					_backgroundImageSource = value;
					// An image source and an Image are mutually exclusive: setting a source clears
					// the Image by writing to the base field directly, so the overridden
					// BackgroundImage setter does not clear the source again.
					if (value != null)
						base.BackgroundImage = null;
					OnBackgroundImageChanged(EventArgs.Empty);
				}
			}
		}

		#endregion

		#region Layout / Margin

		#endregion

		#region Behavior

		/// <summary>
		/// <b>UNSUPPORTED -</b> Gets the shortcut menu for the control.
		/// </summary>
		[Browsable(false)]
		[EditorBrowsable(EditorBrowsableState.Never)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public new global::System.Windows.Forms.ContextMenuStrip ContextMenuStrip {
			// Always null, and assignments are ignored.
			get { return null; }
			set { }
		}

		/// <summary>
		/// Gets the top-level control that contains the current control.
		///  The TopLevelControl indicates what the highest parent control is in a group
		///  of nested controls.
		///  </summary>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[SRCategory(nameof(SR.CatBehavior))]
		[SRDescription(nameof(SR.ControlTopLevelControlDescr))]
		[EditorBrowsable(EditorBrowsableState.Advanced)]
		public new global::Wisej.Web.Control TopLevelControl {
			get { return (global::Wisej.Web.Control)base.TopLevelControl; }
		}

		#endregion


		#region Lifecycle

		/// <summary>
		/// Ensures that resources are freed and other cleanup operations are performed
		/// when the garbage collector reclaims the <see cref="Control" /> object.
		/// </summary>
		/// <param name="disposing">
		/// <b>true </b> to release both managed and unmanaged resources; <b>false</b>
		/// to release only unmanaged resources.
		/// </param>
		protected override void Dispose(bool disposing) {
			// make sure we free the ContextMenu object, in case the user did not.
			if (disposing && _contextMenu != null) {
				// Unhooks the menu's Disposed handler so the menu no longer holds a reference back
				// to this disposed control.
				_contextMenu.Disposed -= contextMenu_Disposed;
				_contextMenu = null;
			}

			base.Dispose(disposing);
		}

		/// <summary>
		/// Raises the System.Windows.Forms.Control.CreateControl() method.
		/// </summary>
		protected override void OnCreateControl() {
			// a top-level control docked to fill without a parent is moved to 0,0 and resized to the browser size.
			if (!this.DesignMode &&
				this.GetTopLevel() &&
				this.Dock == DockStyle.Fill &&
				this.Parent == null) {
				// Location and size are applied in the application context because the browser
				// size is read from the current session.
				Wisej.Web.Application.RunInContext(this, () => {
					this.Location = System.Drawing.Point.Empty;
					// The control fills the browser, for example a browser of 1280x720 gives the
					// control bounds 0,0,1280,720.
					this.Size = Wisej.Web.Application.Browser.Size;
				});
			}

			base.OnCreateControl();
		}

		#endregion

		#region Methods

		/// <summary>
		/// Gets the value of the specified control style bit for the control.
		/// </summary>
		/// <param name="flag">The <see cref="ControlStyles" /> bit to return the value from.
		///  </param>
		/// <returns>
		/// True if the specified control style bit is set to true; otherwise, false.
		///  </returns>
		public new bool GetStyle(ControlStyles flag) {
			return base.GetStyle((System.Windows.Forms.ControlStyles)flag);
		}

		/// <summary>
		/// Sets a specified <see cref="Wisej.Web.ControlStyles" /> flag to either true or false.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Advanced)]
		public new void SetStyle(ControlStyles flag, bool value) {
			base.SetStyle((System.Windows.Forms.ControlStyles)flag, value);
		}

		/// <summary>
		/// Determine if the specified key is the toggle on or off.
		/// </summary>
		/// <param name="key">The key to query.</param>
		/// <returns>true when IsKeyLocked returns true for this key. false otherwise.</returns>
		public static bool IsKeyLocked(Keys key) {
			return Wisej.Base.ControlBase.IsKeyLocked(key);
		}

		/// <summary>
		///  Determines if an event handler can be executed.
		/// </summary>
		internal static bool CanExecute(Control control) {

			// Checks run in order enabled, visible, read-only; the first failing check is logged
			// and stops execution.
			if (!control.Enabled) {
				Wisej.Core.LogManager.Log("Blocked execution on {0} because it's not enabled.", control);
				return false;
			}
			if (!control.Visible) {
				Wisej.Core.LogManager.Log("Blocked execution on {0} because it's not visible.", control);
				return false;
			}
			// This state bit marks the control as read-only.
			if (control.GetState(33554432L)) {
				Wisej.Core.LogManager.Log("Blocked execution on {0} because it's read-only.", control);
				return false;
			}
			return true;
		}

		/// <summary>
		/// Returns the control that the handle represents.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Advanced)]
		public new static Wisej.Web.Control FromHandle(IntPtr handle) {
			var control = Wisej.Base.ControlBase.FromHandle(handle);
			return control as Wisej.Web.Control;
		}

		/// <summary>
		///  Retrieves the control that represents the child control with the specified handle.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Advanced)]
		public new static Wisej.Web.Control FromChildHandle(IntPtr handle) {
			var control = Wisej.Base.ControlBase.FromChildHandle(handle);
			return control as Wisej.Web.Control;
		}

		/// <summary>
		/// Returns the form that the control is assigned to.
		/// </summary>
		public Wisej.Web.Form FindForm() {
			var control = this;
			// Walks up the Parent chain and includes this control itself; returns null when no
			// ancestor is a Form.
			while (control != null && !(control is Wisej.Web.Form))
				control = control.Parent;
			return control as Wisej.Web.Form;
		}

		/// <summary>
		/// Returns the page that the control is assigned to.
		/// </summary>
		public Wisej.Web.Page FindPage() {
			var control = this;
			// Walks up the Parent chain and includes this control itself; returns null when no
			// ancestor is a Page.
			while (control != null && !(control is Wisej.Web.Page))
				control = control.Parent;
			return control as Wisej.Web.Page;
		}

		/// <summary>
		/// Retrieves the control that is located at the specified coordinates, specifying 
		///  whether to ignore child controls.
		/// </summary>
		public new Wisej.Web.Control GetChildAtPoint(Point pt, GetChildAtPointSkip skipValue) {
			return (Wisej.Web.Control)base.GetChildAtPoint(pt, (System.Windows.Forms.GetChildAtPointSkip)skipValue);
		}

		/// <summary>
		/// Retrieves the control that is located at the specified coordinates.
		/// </summary>
		public new Wisej.Web.Control GetChildAtPoint(Point pt) {
			return this.GetChildAtPoint(pt, GetChildAtPointSkip.None);
		}

		/// <summary>
		///  Retrieves the next control forward or back in the tab order of child controls.
		/// </summary>
		public new Wisej.Web.Control GetNextControl(Wisej.Web.Control control, bool forward) {
			return (Wisej.Web.Control)base.GetNextControl(control, forward);
		}

		/// <summary>
		/// Centers this Control to the parent control.
		/// </summary>
		/// <remarks>
		/// This method moves the control to the center of its parent container based on
		/// the Size of the container and Size of the control.
		/// </remarks>
		public void CenterToParent() {
			var parent = this.Parent;
			if (parent != null) {
				var size = this.Size;
				var parentSize = parent.ClientSize;
				// Integer division truncates, and a control larger than its parent gets a negative
				// position; for example a 100x50 control in a 301x200 client area is placed at
				// 100,75.
				this.Location = new Point((parentSize.Width - size.Width) / 2, (parentSize.Height - size.Height) / 2);
			}
		}

		/// <summary>
		/// Scrolls the content of your scrollable parent container to bring the control into view.
		/// </summary>
		/// <param name="alignX">
		/// How to align the control horizontally within the scrollable area.
		/// </param>
		/// <param name="alignY">
		/// How to align the control vertically within the scrollable area.
		/// </param>
		public void ScrollControlIntoView(HorizontalAlignment alignX, VerticalAlignment alignY) {
			// Does nothing when the control has no parent.
			this.Parent?.Call("scrollChildIntoView", this, alignX, alignY);
		}

		/// <summary>
		/// Validates the active child control.  Optionally it checks CausesValidation.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Advanced)]
		protected internal bool ValidateActiveControl(out bool allowFocusChange, bool checkCausesValidation = true) {
			var ret = true;
			allowFocusChange = false;
			var cc = this.GetContainerControl() as ContainerControl;
			if (cc != null) {
				if (!checkCausesValidation || this.CausesValidation) {
					if (cc != null) {

						// When the nearest container has no active control, the search climbs to
						// outer containers until one has an active control or no outer container
						// remains.
						while (cc.ActiveControl == null) {
							var parent = cc.Parent;
							if (parent == null)
								break;

							var cc2 = parent.GetContainerControl() as ContainerControl;
							if (cc2 == null)
								break;

							cc = cc2;
						}

						// Validation runs on the container that was found, even when that
						// container still has no active control.
						ret = cc.ValidateInternal(true, out allowFocusChange);
					}
				}
			}
			return ret;
		}

		/// <summary>
		/// Gets a value indicating whether validation either failed or was cancelled by a Validating or Validated event handler when the control last lost focus.
		/// </summary>
		/// <value>
		/// <b>true</b> if a Validating or Validated event handler cancelled validation;
		/// otherwise, <b>false</b>.
		/// </value>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public bool ValidationCancelled {
			get {
				// A cancellation recorded on any ancestor makes this control report
				// ValidationCancelled as well.
				if (GetState(67108864L))
					return true;
				var parent = this.Parent;
				if (parent == null)
					return false;
				return parent.ValidationCancelled;
			}
			internal set {
				SetState(67108864L, value);
			}
		}

		internal static void CheckParentingCycle(Control owner, Control toFind) {

			Form f = null;
			Control c = null;
			// First walks the Parent chain from the owner; if the control being looked for is
			// found on it, the parenting would form a cycle.
			for (var b = owner; b != null; b = b.Parent) {
				c = b;
				if (b == toFind)
					throw new ArgumentException(SR.GetString("CircularOwner"));
			}

			// When the top of the Parent chain is a Form, the Owner chain of forms is walked as
			// well.
			if (c != null && c is Form) {
				var form = (Form)c;
				while (form != null) {
					f = form;
					if (form == toFind)
						throw new ArgumentException(SR.GetString("CircularOwner"));
					form = form.Owner;
				}
			}

			// continue checking from the parent of the top-most owner form.
			if (f != null && f.Parent != null)
				CheckParentingCycle(f.Parent, toFind);
		}

		/// <summary>
		/// Returns the control's AutoValidate property value.
		/// If the current property value is Inherit, the parent's 
		/// value will be returned.
		/// </summary>
		internal static AutoValidate GetAutoValidateForControl(Wisej.Web.Control control) {
			var container = control.ParentContainer;
			// A control without a container parent uses EnablePreventFocusChange.
			if (container == null)
				return AutoValidate.EnablePreventFocusChange;
			return container.AutoValidate;
		}

		/// <summary>
		/// Determines if control should use 'local' AutoValidate or take the value
		/// of our ancestors.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		internal bool ShouldAutoValidate {
			get {
				return GetAutoValidateForControl(this) != Wisej.Web.AutoValidate.Disable;
			}
		}


		/// <summary>
		/// Returns whether the specified control is this control or one of its descendants.
		/// </summary>
		internal bool IsDescendant(Wisej.Web.Control descendant) {
			// A control counts as its own descendant.
			for (var control = descendant; control != null; control = control.Parent) {
				if (control == this)
					return true;
			}
			return false;
		}

		/// <summary>
		/// Performs the validation and returns whether it was cancelled or not.
		/// </summary>
		internal bool PerformControlValidation(bool bulkValidation) {
			// A control with CausesValidation turned off never reports a cancellation and raises
			// neither Validating nor Validated.
			if (!base.CausesValidation)
				return false;

			// Validated is raised only when Validating was not cancelled.
			if (this.NotifyValidating())
				return true;

			this.NotifyValidated();
			return false;
		}

		private bool NotifyValidating() {
			var ce = new CancelEventArgs();
			OnValidating(ce);
			return ce.Cancel;
		}

		private void NotifyValidated() {
			OnValidated(EventArgs.Empty);
		}

		internal void NotifyEnter() {
			OnEnter(EventArgs.Empty);
		}

		internal void NotifyLeave() {
			OnLeave(EventArgs.Empty);
		}

		/// <summary>
		/// Updates the validation state of the control with the result of a validation.
		/// </summary>
		internal virtual void NotifyValidationResult(object sender, CancelEventArgs ev) {
			this.ValidationCancelled = ev.Cancel;
		}


		/// <summary>
		/// Performs validation on the children of this container.
		/// </summary>
		internal bool PerformContainerValidation(ValidationConstraints validationConstraints) {

			var cancelled = false;
			var ctl = null as Control;
			var children = this.Controls;
			for (var i = 0; i < children.Count; i++) {
				// Reading by index can throw when a child is removed during validation; the loop
				// then stops and returns the result collected so far.
				try {
					ctl = children[i];
				}
				catch {
					// controls can be removed while we are looping
					break;
				}
				// handle ImmediateChildren
				if (!validationConstraints.HasFlag(ValidationConstraints.ImmediateChildren) && ctl.ShouldPerformContainerValidation()) {
					if (ctl.PerformContainerValidation(validationConstraints))
						cancelled = true;
				}

				// handle Selectable
				if (!validationConstraints.HasFlag(ValidationConstraints.Selectable) || ctl.GetStyle(ControlStyles.Selectable)) {
					if (!validationConstraints.HasFlag(ValidationConstraints.Enabled) || ctl.Enabled) {
						if (!validationConstraints.HasFlag(ValidationConstraints.Visible) || ctl.Visible) {
							if (!validationConstraints.HasFlag(ValidationConstraints.TabStop) || ctl.TabStop) {
								if (ctl.PerformControlValidation(true)) {
									cancelled = true;
								}
							}
						}
					}
				}
			}
			return cancelled;
		}

		internal virtual bool ShouldPerformContainerValidation() {
			return this.GetStyle(ControlStyles.ContainerControl);
		}

		/// <summary>
		/// Gets the insets for the control used to calculate its interior rectangle =
		/// insets + padding.
		/// </summary>
		internal override System.Windows.Forms.Padding GetInsets() {

			var theme = this.GetTheme();
			var context = "default";

			// use the border style to change which inset to use.
			var borderStyleProperty = TypeDescriptor.GetProperties(this)["BorderStyle"];
			// Controls that expose a BorderStyle property read their insets from a context named
			// after the style, for example "borderSolid"; all others use "default".
			if (borderStyleProperty != null)
				context = "border" + borderStyleProperty.GetValue(this).ToString();

			// if the padding is the default padding, apply only border insets, otherwise force Padding within inset.
			var padding = this.Padding;
			// With the default padding only the theme insets are used; any other padding is added
			// on top of the insets without border-only insets.
			if (padding == DefaultPadding)
				return (System.Windows.Forms.Padding)Wisej.Core.ClientThemeReader.GetInsets(theme, this, context, true);

			return (System.Windows.Forms.Padding)Wisej.Core.ClientThemeReader.GetInsets(theme, this, context, false) + (System.Windows.Forms.Padding)padding;
		}

		/// <summary>
		/// Sets the bounds of the control to the specified location and size.
		/// </summary>
		public void SetBounds(int x, int y, int width, int height) {
			base.SetBounds(x, y, width, height);
		}

		/// <summary>
		/// Sets the specified bounds of the control to the specified location and size.
		/// </summary>
		public void SetBounds(int x, int y, int width, int height, Wisej.Web.BoundsSpecified specified) {
			base.SetBounds(x, y, width, height, (System.Windows.Forms.BoundsSpecified)specified);
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		protected override void SetBoundsCore(int x, int y, int width, int height, global::System.Windows.Forms.BoundsSpecified specified) {
			// The Windows Forms overload forwards to the Wisej overload, so subclasses override
			// only one method and constraints are always applied.
			SetBoundsCore(x, y, width, height, (BoundsSpecified)specified);
		}

		/// <summary>
		/// Sets the specified bounds of the control to the specified location and size.
		/// </summary>
		/// <param name="x">The new <b>left</b> position, in pixels, of the control's bounds.</param>
		/// <param name="y">The new <b>top</b> position, in pixels, of the control's bounds.</param>
		/// <param name="width">The new <b>width</b> of the control's bounds.</param>
		/// <param name="height">The new <b>height</b> of the control's bounds.</param>
		/// <param name="specified">A bitwise combination of the <see cref="Wisej.Web.BoundsSpecified" /> values.</param>
		/// <remarks>Performs the work of <see cref="Wisej.Web.Control.SetBounds(int,int,int,int,Wisej.Web.BoundsSpecified)" />.</remarks>
		[EditorBrowsable(EditorBrowsableState.Never)]
		protected virtual void SetBoundsCore(int x, int y, int width, int height, BoundsSpecified specified) {
			// Minimum and maximum size are applied before the base call, so the stored bounds
			// always respect them.
			ApplyConstraints(ref x, ref y, ref width, ref height, specified);
			base.SetBoundsCore(x, y, width, height, (System.Windows.Forms.BoundsSpecified)specified);
		}

		/// <summary>
		/// Applies the <see cref="Wisej.Web.Control.MinimumSize" /> and <see cref="Wisej.Web.Control.MaximumSize" /> constraints to the receiving parameters.
		/// </summary>
		private void ApplyConstraints(ref int x, ref int y, ref int width, ref int height, BoundsSpecified specified) {

			var currentMinSize = this.MinimumSize;
			var currentMaxSize = this.MaximumSize;

			// Width
			if (specified.HasFlag(BoundsSpecified.Width)) {
				// Width cannot exceed the maximum width.
				if (currentMaxSize != Size.Empty)
					width = Math.Min((currentMaxSize.Width == 0 ? int.MaxValue : currentMaxSize.Width), width);
				// Width cannot be below the minimum width.
				if (currentMinSize != Size.Empty)
					width = Math.Max(currentMinSize.Width, width);
			}

			// Height
			if (specified.HasFlag(BoundsSpecified.Height)) {
				// Height cannot exceed the maximum height.
				if (currentMaxSize != Size.Empty)
					height = Math.Min((currentMaxSize.Height == 0 ? int.MaxValue : currentMaxSize.Height), height);
				// Height cannot be below the minimum height.
				if (currentMinSize != Size.Empty)
					height = Math.Max(currentMinSize.Height, height);
			}
		}

		/// <summary>
		/// Performs the work of scaling the entire control and any child controls.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		protected override void ScaleControl(SizeF factor, global::System.Windows.Forms.BoundsSpecified specified) {
			// Forwards to the Wisej overload so subclasses override one method using the Wisej
			// enum.
			ScaleControl(factor, (BoundsSpecified)specified);
		}

		/// <summary>
		/// Performs the work of scaling the entire control and any child controls.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Advanced)]
		protected virtual void ScaleControl(SizeF factor, BoundsSpecified specified) {
			base.ScaleControl(factor, (System.Windows.Forms.BoundsSpecified)specified);
		}

		/// <summary>
		/// When overridden in a derived class, allows the control to do its own scaling.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		protected override Rectangle GetScaledBounds(Rectangle bounds, SizeF factor, global::System.Windows.Forms.BoundsSpecified specified) {
			// Forwards to the Wisej overload so subclasses override one method using the Wisej
			// enum.
			return GetScaledBounds(bounds, factor, (BoundsSpecified)specified);
		}

		/// <summary>
		/// When overridden in a derived class, allows the control to do its own scaling.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Advanced)]
		protected virtual Rectangle GetScaledBounds(Rectangle bounds, SizeF factor, BoundsSpecified specified) {
			return base.GetScaledBounds(bounds, factor, (System.Windows.Forms.BoundsSpecified)specified);
		}

		/// <summary>
		/// Sets the AutoSizeMode of the control.
		/// </summary>
		protected void SetAutoSizeMode(AutoSizeMode mode) {
			base.SetAutoSizeMode((System.Windows.Forms.AutoSizeMode)mode);
		}

		/// <summary>
		///  Retrieves a value from the control's properties indicating its auto-sizing mode.
		/// </summary>
		protected internal AutoSizeMode GetAutoSizeMode() {
			return (AutoSizeMode)base.GetAutoSizeMode();
		}

		#endregion

	}
}
