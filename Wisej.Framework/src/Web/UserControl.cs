/*
 * A container control meant to be subclassed. It raises Load once, the first time the control is
 * created, and at the same moment starts listening to Application.ResponsiveProfileChanged, which
 * it stops listening to on dispose. The border style feeds both the client render config and
 * DisplayRectangle, where theme insets for the matching border CSS class are subtracted. Several
 * inherited members are only redeclared to change their designer and editor visibility.
 */
namespace Wisej.Web
{
	using System;
	using System.ComponentModel;
	using System.ComponentModel.Design;
	using System.Drawing;
	using Wisej.Base;
	using Wisej.Core;

	[ToolboxItem(true)]
	[ToolboxBitmap(typeof(System.Windows.Forms.UserControl))]
	[DefaultEvent("Load")]
	[Designer("Wisej.Design.UserControlDocumentDesigner, Wisej.Framework.Design, Version=3.0.0.0, Culture=neutral, PublicKeyToken=17bef35e11b84171", typeof(IRootDesigner))]
	[DesignerCategory("UserControl")]
	public class UserControl : ContainerControl
	{
		/// <summary>
		/// Bit flags for the inherited GetState/SetState. They record that Load has run or is
		/// running.
		/// </summary>
		private const long STATE_CREATED = 0x00000008;
		private const long STATE_CREATING = 0x00000100;

		private BorderStyle _borderStyle;

		public UserControl()
		{
			// Sets the starting mode so that it matches the DefaultValue of GrowOnly declared on
			// AutoSizeMode.
			this.SetAutoSizeMode(AutoSizeMode.GrowOnly);
		}

		[SRCategory("CatBehavior")]
		[SRDescription("UserControlOnLoadDescr")]
		public event EventHandler Load
		{
			// Handlers are stored under the "Load" key, which is the key OnLoad reads back.
			add { this.AddHandler("Load", value); }
			remove { this.RemoveHandler("Load", value); }
		}

		[EditorBrowsable(EditorBrowsableState.Advanced)]
		protected virtual void OnLoad(EventArgs e)
		{
			((EventHandler)Events["Load"])?.Invoke(this, e);
		}

		[Browsable(false)]
		[EditorBrowsable(EditorBrowsableState.Advanced)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[DefaultValue(false)]
		public override bool Focusable
		{
			get { return base.Focusable; }
			set { base.Focusable = value; }
		}

		[Browsable(true)]
		[EditorBrowsable(EditorBrowsableState.Always)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
		public override bool AutoSize
		{
			get { return base.AutoSize; }
			set { base.AutoSize = value; }
		}

		[SRDescription("ControlAutoSizeModeDescr")]
		[SRCategory("CatLayout")]
		[Localizable(true)]
		[DefaultValue(AutoSizeMode.GrowOnly)]
		[Browsable(true)]
		public AutoSizeMode AutoSizeMode
		{
			get
			{
				return this.GetAutoSizeMode();
			}
			set
			{
				// Setting the same value again is ignored, so no extra layout pass is triggered.
				if (this.AutoSizeMode != value)
				{
					this.SetAutoSizeMode(value);
					// maybe the parent can now grow out to autosize its parent.
					this.Parent?.PerformLayout(this, PropertyNames.AutoSize);
				}
			}
		}

		[Browsable(true)]
		[EditorBrowsable(EditorBrowsableState.Always)]
		public override AutoValidate AutoValidate
		{
			get { return base.AutoValidate; }
			set { base.AutoValidate = value; }
		}

		[Browsable(true)]
		[EditorBrowsable(EditorBrowsableState.Always)]
		[SRCategory("CatAppearance")]
		[SRDescription("UserControlBorderStyleDescr")]
		[DefaultValue(BorderStyle.None)]
		public BorderStyle BorderStyle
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
					// Update is called only when the value actually changes.
					Update();
				}
			}
		}

		protected override Size DefaultSize
		{
			get
			{
				return new Size(150, 150);
			}
		}

		[Browsable(false)]
		[EditorBrowsable(EditorBrowsableState.Never)]
		[Bindable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public override string Text
		{
			get { return base.Text; }
			set { base.Text = value; }
		}

		public override Rectangle DisplayRectangle
		{
			get
			{
				var dr = base.DisplayRectangle;
				var theme = this.GetTheme();
				// The class name is "border" followed by the enum name; for example, the default
				// None gives "borderNone".
				var cssClass = "border" + this.BorderStyle.ToString();
				var insets = ClientThemeReader.GetInsets(theme, this, cssClass, true);

				// Only the size shrinks and the location is left as the base gives it. For
				// example, a 150x150 base with horizontal and vertical insets of 2 gives 148x148.
				dr.Width -= insets.Horizontal;
				dr.Height -= insets.Vertical;
				return dr;
			}
		}

		[Browsable(true)]
		[EditorBrowsable(EditorBrowsableState.Always)]
		public override bool ValidateChildren()
		{
			return base.ValidateChildren();
		}

		[Browsable(true)]
		[EditorBrowsable(EditorBrowsableState.Always)]
		public override bool ValidateChildren(ValidationConstraints flags)
		{
			return base.ValidateChildren(flags);
		}

		[Browsable(true)]
		[EditorBrowsable(EditorBrowsableState.Always)]
		public new event EventHandler AutoSizeChanged
		{
			add { ((System.Windows.Forms.Control)this).AutoSizeChanged += value; }
			remove { ((System.Windows.Forms.Control)this).AutoSizeChanged -= value; }
		}

		[Browsable(true)]
		[EditorBrowsable(EditorBrowsableState.Always)]
		public new event EventHandler AutoValidateChanged
		{
			add { base.AutoValidateChanged += value; }
			remove { base.AutoValidateChanged -= value; }
		}

		[Browsable(false)]
		[EditorBrowsable(EditorBrowsableState.Never)]
		public new event EventHandler TextChanged
		{
			add { base.TextChanged += value; }
			remove { base.TextChanged -= value; }
		}

		protected override void OnCreateControl()
		{
			// Both flags must be clear, which keeps Load to a single run and blocks a nested call
			// made while Load is still running.
			if (!GetState(STATE_CREATED) && !GetState(STATE_CREATING))
			{
				SetState(STATE_CREATING, true);

				try
				{
					// Subscribing inside the once-only block adds the handler exactly once;
					// Dispose removes it.
					Application.ResponsiveProfileChanged += Application_ResponsiveProfileChanged;
					OnLoad(EventArgs.Empty);
				}
				finally
				{
					// Runs even if a Load handler throws, so Load is never retried. The control is
					// then flagged dirty.
					SetState(STATE_CREATED, true);
					SetState(STATE_CREATING, false);
					((IWisejComponent)this).IsDirty = true;
				}
			}

			// Called on every call, whether or not Load ran.
			base.OnCreateControl();
		}

		private void Application_ResponsiveProfileChanged(object sender, ResponsiveProfileChangedEventArgs e)
		{
			OnResponsiveProfileChanged(e);
		}

		protected override void Dispose(bool disposing)
		{
			base.Dispose(disposing);

			if (disposing)
			{
				// Without this, the application-level event would keep a reference to the disposed
				// control and keep calling it.
				Application.ResponsiveProfileChanged -= Application_ResponsiveProfileChanged;
			}
		}

		protected internal override void FocusActiveControl()
		{
			// With no active control, focus moves to the first control in tab order: forward, tab
			// stops only, nested controls included, no wrapping.
			if (this.ActiveControl == null)
				this.SelectNextControl(null, true, true, true, false);
			base.FocusActiveControl();
		}

		protected override void OnWebRender(dynamic config)
		{
			// The base config is filled first, so the className set next replaces any value the
			// base wrote.
			base.OnWebRender((object)config);

			config.className = "wisej.web.UserControl";

			config.borderStyle = this.BorderStyle;
			config.appearance = ((IWisejControl)this).AppearanceKey;
		}
	}
}
