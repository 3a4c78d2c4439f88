using System;
using System.ComponentModel;
using System.Drawing;

using Wisej.Base;
using Wisej.Core;

using wf = System.Windows.Forms;

namespace Wisej.Web
{
	/// <summary>
	/// Provides focus-management functionality for controls that can function as a container for other controls.
	/// </summary>
	/// <remarks>
	/// A container keeps track of its active child control, owns a <see cref="BindingContext"/> when none is
	/// inherited, and validates its children.
	/// </remarks>
	[ApiCategory("Containers")]
	public class ContainerControl : ScrollableControl, wf.IContainerControl
	{
		private Control _activeControl;
		private AutoValidate _autoValidate = AutoValidate.Inherit;
		private bool _rightToLeftLayout;
		private AutoScaleMode _autoScaleMode;
		private SizeF _autoScaleDimensions = SizeF.Empty;
		private bool _autoScalePending;
		private int _layoutSuspendCount;
		private Keys[] _accelerators;
		private BindingContext _defaultBindingContext;

		/// <summary>
		/// Initializes a new instance of the <see cref="ContainerControl"/> class.
		/// </summary>
		public ContainerControl()
		{
		}

		#region Events

		/// <summary>
		/// Occurs when the value of the <see cref="AutoValidate"/> property changes.
		/// </summary>
		[Browsable(false)]
		[EditorBrowsable(EditorBrowsableState.Never)]
		[SRCategory("CatPropertyChanged")]
		[SRDescription("ContainerControlOnAutoValidateChangedDescr")]
		public event EventHandler AutoValidateChanged
		{
			add { AddHandler(nameof(AutoValidateChanged), value); }
			remove { RemoveHandler(nameof(AutoValidateChanged), value); }
		}

		/// <summary>
		/// Raises the <see cref="AutoValidateChanged"/> event.
		/// </summary>
		/// <param name="e">An <see cref="EventArgs"/> that contains the event data.</param>
		protected virtual void OnAutoValidateChanged(EventArgs e)
		{
			((EventHandler)Events[nameof(AutoValidateChanged)])?.Invoke(this, e);
		}

		/// <summary>
		/// Occurs when the user presses one of the keys in <see cref="Accelerators"/>.
		/// </summary>
		[SRCategory("CatKey")]
		[SRDescription("ContainerControlAcceleratorDescr")]
		public event AcceleratorEventHandler Accelerator
		{
			add { AddHandler(nameof(Accelerator), value); }
			remove { RemoveHandler(nameof(Accelerator), value); }
		}

		/// <summary>
		/// Raises the <see cref="Accelerator"/> event.
		/// </summary>
		/// <param name="e">An <see cref="AcceleratorEventArgs"/> that contains the event data.</param>
		protected virtual void OnAccelerator(AcceleratorEventArgs e)
		{
			((AcceleratorEventHandler)Events[nameof(Accelerator)])?.Invoke(this, e);
		}

		#endregion

		#region Properties

		/// <summary>
		/// Gets or sets the keys that raise the <see cref="Accelerator"/> event when pressed in the container.
		/// </summary>
		[DefaultValue(null)]
		[SRCategory("CatBehavior")]
		[SRDescription("ContainerControlAcceleratorsDescr")]
		[Editor("Wisej.Design.AcceleratorsEditor, Wisej.Framework.Design, Version=3.0.0.0, Culture=neutral, PublicKeyToken=17bef35e11b84171", "System.Drawing.Design.UITypeEditor, System.Drawing, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")]
		public Keys[] Accelerators
		{
			get { return _accelerators; }
			set
			{
				if (_accelerators != value)
				{
					_accelerators = value;
					Update();
				}
			}
		}

		/// <summary>
		/// Gets or sets the active control on the container control.
		/// </summary>
		/// <exception cref="ArgumentException">The control is not a child of this container.</exception>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[SRCategory("CatBehavior")]
		[SRDescription("ContainerControlActiveControlDescr")]
		public Control ActiveControl
		{
			get { return _activeControl; }
			set { SetActiveControl(value); }
		}

		/// <summary>
		/// Gets or sets how the container validates its data when the focus leaves the active control.
		/// </summary>
		/// <remarks>
		/// <see cref="AutoValidate.Inherit"/> returns the value of the parent container, or
		/// <see cref="AutoValidate.EnablePreventFocusChange"/> when there is none.
		/// </remarks>
		[Browsable(false)]
		[EditorBrowsable(EditorBrowsableState.Never)]
		[AmbientValue(AutoValidate.Inherit)]
		[SRCategory("CatBehavior")]
		[SRDescription("ContainerControlAutoValidate")]
		public virtual AutoValidate AutoValidate
		{
			get
			{
				if (_autoValidate == AutoValidate.Inherit)
					return this.ParentContainer?.AutoValidate ?? AutoValidate.EnablePreventFocusChange;

				return _autoValidate;
			}
			set
			{
				if (_autoValidate != value)
				{
					_autoValidate = value;
					OnAutoValidateChanged(EventArgs.Empty);
				}
			}
		}

		private bool ShouldSerializeAutoValidate()
		{
			return _autoValidate != AutoValidate.Inherit;
		}

		/// <summary>
		/// Gets or sets the <see cref="BindingContext"/> for the container and its children.
		/// </summary>
		/// <remarks>
		/// A container that neither has nor inherits a binding context uses one of its own, created on first access,
		/// so the controls it contains can always bind to a data source.
		/// </remarks>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[SRDescription("ContainerControlBindingContextDescr")]
		public override BindingContext BindingContext
		{
			get
			{
				// a container that inherits no context uses its own, kept apart from the assigned one so
				// that the container still inherits the context of the parent it is added to later.
				return base.BindingContext ?? (_defaultBindingContext ?? (_defaultBindingContext = new BindingContext()));
			}
			set { base.BindingContext = value; }
		}

		/// <summary>
		/// Gets or sets a value indicating whether right-to-left mirror placement is turned on.
		/// </summary>
		[DefaultValue(false)]
		[Localizable(true)]
		[SRCategory("CatAppearance")]
		[SRDescription("ControlRightToLeftLayoutDescr")]
		public virtual bool RightToLeftLayout
		{
			get { return _rightToLeftLayout; }
			set
			{
				if (_rightToLeftLayout != value)
				{
					_rightToLeftLayout = value;
					PerformLayout(this, Wisej.Base.PropertyNames.RightToLeft);
					Update();
				}
			}
		}

		/// <summary>
		/// Gets or sets the automatic scaling mode of the container.
		/// </summary>
		/// <remarks>
		/// With <see cref="AutoScaleMode.Font"/> or <see cref="AutoScaleMode.Dpi"/>, the container and its children
		/// are scaled by the ratio between <see cref="CurrentAutoScaleDimensions"/> and <see cref="AutoScaleDimensions"/>
		/// when the layout resumes.
		/// </remarks>
		[Browsable(false)]
		[EditorBrowsable(EditorBrowsableState.Advanced)]
		[SRCategory("CatLayout")]
		[SRDescription("ContainerControlAutoScaleModeDescr")]
		public AutoScaleMode AutoScaleMode
		{
			get { return _autoScaleMode; }
			set
			{
				if (_autoScaleMode != value)
				{
					_autoScaleMode = value;
					_autoScalePending = true;
				}
			}
		}

		/// <summary>
		/// Gets or sets the dimensions the container was designed for.
		/// </summary>
		[Browsable(false)]
		[EditorBrowsable(EditorBrowsableState.Advanced)]
		[Localizable(true)]
		public SizeF AutoScaleDimensions
		{
			get { return _autoScaleDimensions; }
			set
			{
				if (value.Width < 0 || value.Height < 0)
					throw new ArgumentOutOfRangeException(nameof(value), SR.GetString("ContainerControlInvalidAutoScaleDimensions"));

				if (_autoScaleDimensions != value)
				{
					_autoScaleDimensions = value;
					_autoScalePending = true;
				}
			}
		}

		/// <summary>
		/// Gets the current dimensions of the container: the average size of the characters of its font in
		/// <see cref="AutoScaleMode.Font"/> mode, or the resolution of the page in <see cref="AutoScaleMode.Dpi"/> mode.
		/// </summary>
		[Browsable(false)]
		[EditorBrowsable(EditorBrowsableState.Advanced)]
		public SizeF CurrentAutoScaleDimensions
		{
			get
			{
				switch (_autoScaleMode)
				{
					case AutoScaleMode.Font:
						return GetFontAutoScaleDimensions();

					case AutoScaleMode.Dpi:
						return new SizeF(96, 96);

					default:
						return _autoScaleDimensions;
				}
			}
		}

		/// <summary>
		/// Returns the innermost container along the chain of active controls, starting with this one.
		/// </summary>
		internal ContainerControl InnerMostActiveContainerControl
		{
			get
			{
				var container = this;
				while (container._activeControl is ContainerControl inner)
					container = inner;

				return container;
			}
		}

		#endregion

		#region Methods

		/// <summary>
		/// Validates the active control and its ancestors up through, but not including, this container.
		/// </summary>
		/// <returns>true if validation is successful; otherwise, false.</returns>
		public bool Validate()
		{
			return Validate(false);
		}

		/// <summary>
		/// Validates the active control and its ancestors up through, but not including, this container,
		/// depending on whether automatic validation is enabled.
		/// </summary>
		/// <param name="checkAutoValidate">If true, nothing is validated when the <see cref="AutoValidate"/> of the active control is <see cref="AutoValidate.Disable"/>.</param>
		/// <returns>true if validation is successful; otherwise, false.</returns>
		public bool Validate(bool checkAutoValidate)
		{
			return ValidateInternal(checkAutoValidate, out _);
		}

		/// <summary>
		/// Validates the active control and the containers between it and this container.
		/// </summary>
		/// <param name="checkAutoValidate">When true and the active control's <see cref="AutoValidate"/> is <see cref="AutoValidate.Disable"/>, nothing is validated.</param>
		/// <param name="validatedControlAllowsFocusChange">Returns true when the validated control lets the focus move even if its validation fails.</param>
		/// <returns>true when no Validating handler cancelled the validation.</returns>
		internal bool ValidateInternal(bool checkAutoValidate, out bool validatedControlAllowsFocusChange)
		{
			validatedControlAllowsFocusChange = false;

			// the control to validate is the innermost active control.
			var control = this.InnerMostActiveContainerControl._activeControl;
			if (control == null)
				return true;

			var autoValidate = control.ParentContainer?.AutoValidate ?? AutoValidate.EnablePreventFocusChange;
			if (checkAutoValidate && autoValidate == AutoValidate.Disable)
				return true;

			validatedControlAllowsFocusChange = autoValidate == AutoValidate.EnableAllowFocusChange;

			// validate the control and each container up to, but excluding, this one.
			for (var c = control; c != null && c != this; c = c.Parent)
			{
				if (c.PerformControlValidation(false))
					return false;
			}

			return true;
		}

		/// <summary>
		/// Causes all of the child controls within a control that support validation to validate their data.
		/// </summary>
		/// <returns>true if all of the children validated successfully; otherwise, false.</returns>
		[Browsable(false)]
		[EditorBrowsable(EditorBrowsableState.Never)]
		public virtual bool ValidateChildren()
		{
			return ValidateChildren(ValidationConstraints.Selectable);
		}

		/// <summary>
		/// Causes all of the child controls within a control that support validation to validate their data.
		/// </summary>
		/// <param name="flags">Places restrictions on which controls have their Validating event raised.</param>
		/// <returns>true if all of the children validated successfully; otherwise, false.</returns>
		[Browsable(false)]
		[EditorBrowsable(EditorBrowsableState.Never)]
		public virtual bool ValidateChildren(ValidationConstraints flags)
		{
			return !PerformContainerValidation(flags);
		}

		/// <summary>
		/// Gives the focus to the innermost active control, or to this container when it has no active control.
		/// </summary>
		/// <remarks>
		/// Derived classes override this method to add custom behaviors.
		/// </remarks>
		protected internal virtual void FocusActiveControl()
		{
			var control = _activeControl;
			if (control is ContainerControl container && container != this)
			{
				container.FocusActiveControl();
				return;
			}

			if (control != null && control.CanFocus)
				control.SetFocusInternal();
			else if (this.Focusable && this.CanFocus)
				this.SetFocusInternal();
		}

		/// <summary>
		/// Makes the container focusable when none of its children can hold the focus, so that
		/// <see cref="FocusActiveControl"/> can always give the focus to a control of the window.
		/// </summary>
		internal void EnsureFocusable()
		{
			var control = _activeControl;
			if ((control == null || !control.CanFocus) && !this.Focusable)
				this.Focusable = true;
		}

		/// <summary>
		/// Clears the active control when it, or the control containing it, is removed from the container.
		/// </summary>
		/// <param name="control">The control that was removed.</param>
		/// <param name="oldParent">The parent the control was removed from.</param>
		internal virtual void AfterControlRemoved(Control control, Control oldParent)
		{
			var active = _activeControl;
			if (active != null && (active == control || control.Contains(active)))
				_activeControl = null;
		}

		/// <summary>
		/// Clears the active control of this container and of the nested containers along the chain of active controls.
		/// </summary>
		internal void ResetActiveAndFocusedControlsRecursive()
		{
			if (_activeControl is ContainerControl container && container != this)
				container.ResetActiveAndFocusedControlsRecursive();

			_activeControl = null;
		}

		/// <summary>
		/// Suspends the layout; the scaling waits for the outermost <see cref="ResumeLayout(bool)"/>.
		/// </summary>
		public override void SuspendLayout()
		{
			_layoutSuspendCount++;
			base.SuspendLayout();
		}

		/// <summary>
		/// Resumes the layout, first scaling the container when the scaling settings have changed.
		/// </summary>
		/// <param name="performLayout">true to execute the pending layout requests.</param>
		public override void ResumeLayout(bool performLayout)
		{
			// adding a child suspends and resumes the layout inside the designer's own suspension:
			// the container is scaled only at the outermost resume, when all the children are in.
			if (_layoutSuspendCount > 0)
				_layoutSuspendCount--;

			if (_autoScalePending && _layoutSuspendCount == 0)
			{
				_autoScalePending = false;
				PerformAutoScale();
			}

			base.ResumeLayout(performLayout);
		}

		private void PerformAutoScale()
		{
			if (this.DesignMode || (_autoScaleMode != AutoScaleMode.Font && _autoScaleMode != AutoScaleMode.Dpi))
				return;

			var design = _autoScaleDimensions;
			var current = this.CurrentAutoScaleDimensions;
			if (design.Width <= 0 || design.Height <= 0 || current.Width <= 0 || current.Height <= 0)
				return;

			var factor = new SizeF(current.Width / design.Width, current.Height / design.Height);
			if (factor.Width != 1f || factor.Height != 1f)
				Scale(factor);

			// the container is now laid out for the current dimensions.
			_autoScaleDimensions = current;
		}

		/// <summary>
		/// Suspends the layout of <paramref name="start"/> and of all the controls it contains.
		/// </summary>
		internal void SuspendAllLayout(Control start)
		{
			start.SuspendLayout();
			foreach (Control child in start.Controls)
				SuspendAllLayout(child);
		}

		/// <summary>
		/// Resumes the layout of all the controls contained in <paramref name="start"/> and of <paramref name="start"/> itself.
		/// </summary>
		internal void ResumeAllLayout(Control start, bool performLayout)
		{
			foreach (Control child in start.Controls)
				ResumeAllLayout(child, performLayout);

			start.ResumeLayout(performLayout);
		}

		private void SetActiveControl(Control value)
		{
			if (value != null && (value == this || !this.Contains(value)))
				throw new ArgumentException(SR.GetString("CannotActivateControl"));

			// the control losing the focus is validated first: a cancelled validation keeps the focus on it.
			if (value != null && _activeControl != null && _activeControl != value && value.CausesValidation
				&& !ValidateInternal(true, out var allowFocusChange) && !allowFocusChange)
				return;

			_activeControl = value;
			if (value == null)
				return;

			// a control activated in a nested container makes that container
			// the active control of the containers above it.
			Control child = this;
			for (var parent = this.ParentContainer; parent != null; parent = parent.ParentContainer)
			{
				parent._activeControl = child;
				child = parent;
			}

			// move the focus only inside the active window.
			if (IsInActiveWindow())
				FocusActiveControl();
		}

		private bool IsInActiveWindow()
		{
			Control root = this;
			while (root.Parent != null)
				root = root.Parent;

			return root is IWisejWindow window && window.Active;
		}

		/// <summary>
		/// Releases the resources used by the container.
		/// </summary>
		/// <param name="disposing">true to release both managed and unmanaged resources; false to release only unmanaged resources.</param>
		protected override void Dispose(bool disposing)
		{
			if (disposing)
				_activeControl = null;

			base.Dispose(disposing);
		}

		/// <summary>
		/// Renders the client configuration of the container.
		/// </summary>
		/// <param name="config">The configuration object.</param>
		protected override void OnWebRender(dynamic config)
		{
			base.OnWebRender((object)config);

			config.rtlLayout = this.RightToLeftLayout;

			if (_accelerators != null && _accelerators.Length > 0)
			{
				config.accelerators = _accelerators;
				config.wiredEvents.Add("accelerator");
			}
		}

		/// <summary>
		/// Raises the <see cref="Accelerator"/> event for the key sent by the client.
		/// </summary>
		/// <param name="e">A <see cref="WisejEventArgs"/> that contains the event data.</param>
		protected override void OnWebEvent(WisejEventArgs e)
		{
			if (e.Type == "accelerator")
				OnAccelerator(new AcceleratorEventArgs(e.Keyboard.KeyData, e.OriginalTarget ?? e.Target));
			else
				base.OnWebEvent(e);
		}

		#endregion

		#region IContainerControl

		wf.Control wf.IContainerControl.ActiveControl
		{
			get { return _activeControl; }
			set { SetActiveControl((Control)value); }
		}

		bool wf.IContainerControl.ActivateControl(wf.Control active)
		{
			SetActiveControl((Control)active);
			return _activeControl == active;
		}

		#endregion
	}
}
