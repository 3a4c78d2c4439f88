using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing;
using System.Linq;
using System.Threading.Tasks;
using System.Web;
using Wisej.Base;
using Wisej.Core;

namespace Wisej.Web
{
	public partial class Form : ContainerControl, IWisejWindow
	{
		private const uint FORMSTATE_MODAL = 0x0004;
		private const uint FORMSTATE_MODALCALLBACK = 0x0008;

		private const long CONTROLSTATE_MODAL = 0x0008;

		/// <summary>
		/// Gets or sets the main Menu for the Form.
		/// </summary>
		[Browsable(true)]
		[DefaultValue(null)]
		[SRCategory(nameof(SR.CatWindowStyle))]
		[SRDescription(nameof(SR.FormMenuDescr))]
		[TypeConverter(typeof(ReferenceConverter))]
		public MainMenu Menu
		{
			get { return _menu; }

			set
			{
				if (_menu != value)
				{
					_menu = value;
					if (_menu != null)
					{
						_menu.Form = this;
					}
					// Keeps the client size fixed when the menu bar appears or goes away, so the
					// outer size grows or shrinks by the menu height.
					this.Size = this.SizeFromClientSize(this.ClientSize);
					this.Refresh();
				}
			}
		}

		/// <summary>
		/// Gets the menu that is currently displayed
		/// on the form and that is a result of the merge operation
		/// between the child and container menus.
		/// </summary>
		/// <remarks>
		/// This property only has a value when the Form is an MDI child or it has an MDI parent form and 
		/// the child does not have a menu but the parent does.
		/// </remarks>
		[Browsable(false)]
		[EditorBrowsable(EditorBrowsableState.Advanced)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public MainMenu MergedMenu
		{
			get
			{
				if (!IsMdiChild)
				{
					return null;
				}

				if (_mergedMenu != null)
				{
					return _mergedMenu;
				}

				MainMenu menu1 = Menu;
				MainMenu menu2 = MdiParent.Menu;

				// When only one side has a menu, that menu is returned directly and nothing is
				// cached, so a menu added later is still picked up.
				if (menu1 == null)
					return menu2;

				if (menu2 == null)
					return menu1;

				// The merged menu is built once and cached, using the child menu's runtime type.
				// The parent's items are merged first and then the child's, so the child's items
				// come after them.
				_mergedMenu = (MainMenu)System.Activator.CreateInstance(menu1.GetType());
				_mergedMenu.Form = this;
				_mergedMenu.MergeMenu(menu2);
				_mergedMenu.MergeMenu(menu1);

				return _mergedMenu;
			}
		}

		/// <summary>
		/// Gets or sets the form's start position.
		/// </summary>
		[DefaultValue(FormStartPosition.DefaultLocation)]
		[Localizable(true)]
		[SRCategory(nameof(SR.CatLayout))]
		[SRDescription(nameof(SR.FormStartPositionDescr))]
		public FormStartPosition StartPosition
		{
			get { return this._startPosition; }

			set
			{
				if (this._startPosition != value)
				{
					this._startPosition = value;
				}
			}
		}

		/// <summary>
		/// Gets or sets a value indicating whether the control is a top-level control.
		/// </summary>
		[Browsable(false)]
		[EditorBrowsable(EditorBrowsableState.Advanced)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public new bool TopLevel
		{
			get { return this.GetTopLevel(); }

			set
			{
				if (!value && this.IsMdiContainer && !this.DesignMode)
				{
					throw new ArgumentException(SR.GetString(SR.MDIContainerMustBeTopLevel), "value");
				}

				this.SetTopLevel(value);
			}
		}

		/// <summary>
		/// Gets or sets a value indicating whether the form is a container for multiple-document interface (MDI) child forms.
		/// </summary>
		[DefaultValue(false)]
		[SRCategory(nameof(SR.CatWindowStyle))]
		[SRDescription(nameof(SR.FormIsMDIContainerDescr))]
		public bool IsMdiContainer
		{
			get { return (_mdiClient != null); }

			set
			{
				if (value != IsMdiContainer)
				{
					if (_mdiClient != null)
					{
						_mdiClient.Dispose();
						_mdiClient = null;
					}

					if (value)
					{
						_mdiClient = new MdiClient(this);
						this.Controls.Add(_mdiClient);
					}

					Refresh();
				}
			}
		}

		/// <summary>
		/// Gets the <see cref="MdiClient"/> control that contains the multiple-document interface (MDI) child forms of the Form. 
		/// </summary>
		[Browsable(false)]
		[EditorBrowsable(EditorBrowsableState.Advanced)]
		public MdiClient MdiClient
		{
			get { return _mdiClient; }
		}

		/// <summary>
		/// Gets a value indicating an array of Form objects representing the multiple-document interface (MDI) child forms that are parented to this form. 
		/// </summary>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[SRCategory(nameof(SR.CatWindowStyle))]
		[SRDescription(nameof(SR.FormMDIChildrenDescr))]
		public Form[] MdiChildren
		{
			get
			{
				if (_mdiClient == null)
					return new Form[0];

				return _mdiClient.MdiChildren;
			}
		}

		/// <summary>
		/// Gets the MdiTabProperties that allows the control of the behavior of the mdi tab integration.
		/// </summary>
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		[SRCategory(nameof(SR.CatWindowStyle))]
		[SRDescription(nameof(SR.FormMdiTabPropertiesDescr))]
		public MdiTabProperties MdiTabProperties
		{
			get
			{
				if (_mdiTabProperties == null)
				{
					_mdiTabProperties = new MdiTabProperties(this);
				}
				return _mdiTabProperties;
			}
		}

		/// <summary>
		/// Determines if the MdiTabProperties should be serialized to
		/// code, depending on whether or not this is a MDI container, and
		/// if the GetMdiTabProperties() property is present.
		/// </summary>
		/// <returns></returns>
		private bool ShouldSerializeMdiTabProperties()
		{
			return (this.IsMdiContainer && _mdiTabProperties != null);
		}

		/// <summary>
		/// Resets the mdi tab properties to the default value.
		/// </summary>
		private void ResetMdiTabProperties()
		{
			_mdiTabProperties = null;
		}

		/// <summary>
		/// Gets or sets a value indicating whether the form is a multiple-document interface (MDI) child form. 
		/// </summary>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[SRCategory(nameof(SR.CatWindowStyle))]
		[SRDescription(nameof(SR.FormIsMDIChildDescr))]
		public bool IsMdiChild
		{
			get { return MdiParent != null; }
		}

		/// <summary>
		/// Gets or sets a value indicating whether the form is a modal form or a modeless dialog.
		/// </summary>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public bool IsDialog
		{
			get { return Modal || ModelessDialog; }
		}

		/// <summary>
		/// Gets or sets the current multiple-document interface (MDI) parent form of this form. 
		/// </summary>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[SRCategory(nameof(SR.CatWindowStyle))]
		[SRDescription(nameof(SR.FormMDIParentDescr))]
		public Form MdiParent
		{
			get
			{
				return _mdiParent;
			}

			set
			{
				if (_mdiParent != value)
				{
					if (value == null)
					{
						// The parent's MdiClient can already be gone, for example if
						// IsMdiContainer was turned off, hence the null-conditional call.
						_mdiParent._mdiClient?.RemoveForm(this, CloseReason.None);
						Parent = null;
						// Setting TopLevel before clearing _mdiParent is allowed, since only an
						// MDI container refuses to stop being top-level.
						TopLevel = true;
						Dock = DockStyle.None;
						ShowInTaskbar = true;
						WindowState = FormWindowState.Normal;
						_mdiParent = null;
					}
					else
					{
						if (IsMdiContainer)
						{
							throw new ArgumentException(SR.GetString(SR.FormMDIParentAndChild), "value");
						}

						if (value.IsMdiContainer == false)
						{
							throw new ArgumentException(SR.GetString(SR.MDIParentNotContainer), "value");
						}

						// _mdiParent is assigned before the child is added to the client, so
						// IsMdiChild is already true while the form is being added.
						_mdiParent = value;

						TopLevel = false;
						ShowInTaskbar = false;
						Dock = DockStyle.Fill;
						WindowState = FormWindowState.Maximized;

						_mdiParent._mdiClient.AddForm(this);

						if (VisibleInternal == true)
						{
							_mdiParent.ActiveMdiChild = this;
							_mdiParent.OnMdiChildActivate(EventArgs.Empty);
						}
					}

					Update();
					UpdateMergedMenu(true);
					this.OnStyleChanged(EventArgs.Empty);
				}
			}
		}

		/// <summary>
		/// Gets or sets a value indicating whether the Form merges its 
		/// menu for a specific instance of the Form.
		/// </summary>
		/// <remarks>
		/// You can set this property based upon instances of the Form.
		/// </remarks>
		[DefaultValue(false)]
		[SRCategory(nameof(SR.CatWindowStyle))]
		[SRDescription(nameof(SR.FormMDIDisableMergedMenuDescr))]
		public bool DisableMergedMenu
		{
			get { return this.GetFormState(FORMSTATE_DISABLEMERGEDMENU); }
			set { this.SetFormState(FORMSTATE_DISABLEMERGEDMENU, value); }
		}

		/// <summary>
		/// Gets or sets where the form can be dragged to.
		/// </summary>
		[DefaultValue(false)]
		[SRCategory(nameof(SR.CatBehavior))]
		[SRDescription(nameof(SR.FormKeepOnScreenDescr))]
		public bool KeepOnScreen
		{
			get { return this.GetFormState(FORMSTATE_KEEPONSCREEN); }
			set { this.SetFormState(FORMSTATE_KEEPONSCREEN, value); }
		}

		/// <summary>
		/// Gets or sets the owner of this form.
		/// </summary>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[SRCategory(nameof(SR.CatWindowStyle))]
		[SRDescription(nameof(SR.FormOwnerDescr))]
		public new Form Owner
		{
			get
			{
				return _owner;
			}

			set
			{
				if (_owner != value)
				{
					if (value != null && !TopLevel)
					{
						throw new ArgumentException(SR.GetString(SR.NonTopLevelCantHaveOwner), "value");
					}

					if (value != null)
					{
						// Checked in both directions, so neither form ends up owning itself
						// through a chain of owners.
						CheckParentingCycle(this, value);
						CheckParentingCycle(value, this);
					}

					if (value == null)
					{
						// The old owner is kept in a local and the field cleared first, so
						// RemoveOwnedForm sees this form as already released.
						Form owner = _owner;
						_owner = null;
						owner.RemoveOwnedForm(this);
					}
					else
					{
						Form oldOwner = _owner;
						_owner = null;
						oldOwner?.RemoveOwnedForm(this);
						_owner = value;
						_owner.AddOwnedForm(this);
					}
				}
			}
		}

		/// <summary>
		/// Gets a value indicationg the array of forms that are owned by this form.
		/// </summary>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[SRCategory(nameof(SR.CatWindowStyle))]
		[SRDescription(nameof(SR.FormOwnedFormsDescr))]
		public Form[] OwnedForms
		{
			get
			{
				if (_ownedForms == null)
				{
					_ownedForms = new SynchronizedList<Form>();
				}
				return _ownedForms.ToArray();
			}
		}

		/// <summary>
		/// Gets or sets the size that is the upper limit Windows Forms can be resized to.
		/// <b>NOTE</b>: this value is ignored from floating Forms but for forms docked in other Forms.
		/// </summary>
		[Localizable(true)]
		[DefaultValue(typeof(Size), "0, 0")]
		[RefreshProperties(RefreshProperties.Repaint)]
		[SRCategory(nameof(SR.CatLayout))]
		[SRDescription(nameof(SR.FormMaximumSizeDescr))]
		public override Size MaximumSize
		{
			get { return base.MaximumSize; }

			set
			{
				if (!value.Equals(this.MaximumSize))
				{
					if (value.Width < 0 || value.Height < 0)
						throw new ArgumentOutOfRangeException(nameof(MaximumSize));

					base.MaximumSize = value;

					// Lowering the maximum also clamps the minimum, per axis, so min never exceeds
					// max. Example: min 300x200 and new max 250x400 give min 250x200. An empty
					// size on either side means no limit, so no clamp is made.
					var minSize = base.MinimumSize;
					if (!minSize.IsEmpty && !value.IsEmpty)
					{
						bool bLayout = false;
						if (minSize.Width > value.Width)
						{
							bLayout = true;
							minSize.Width = value.Width;
						}
						if (minSize.Height > value.Height)
						{
							bLayout = true;
							minSize.Height = value.Height;
						}
						if (bLayout)
						{
							base.MinimumSize = minSize;
						}
					}

					Size size = this.Size;
					if (!value.IsEmpty)
					{
						// The size shrinks on each axis only down to the new limit. Example:
						// 800x600 with max 640x700 gives 640x600.
						if (size.Width > value.Width || size.Height > value.Height)
						{
							this.Size = new Size(Math.Min(size.Width, value.Width), Math.Min(size.Height, value.Height));
						}
					}

					this.Update();
					this.OnMaximumSizeChanged(EventArgs.Empty);
				}
			}
		}

		/// <summary>
		/// Gets or sets the size that is the lower limit the form can be resized to.
		/// </summary>
		[Localizable(true)]
		[RefreshProperties(RefreshProperties.Repaint)]
		[SRCategory(nameof(SR.CatLayout))]
		[SRDescription(nameof(SR.FormMinimumSizeDescr))]
		public override Size MinimumSize
		{
			get { return base.MinimumSize; }

			set
			{
				if (!value.Equals(this.MinimumSize))
				{
					if (value.Width < 0 || value.Height < 0)
						throw new ArgumentOutOfRangeException(nameof(MinimumSize));

					base.MinimumSize = value;

					var maxSize = base.MaximumSize;
					if (!maxSize.IsEmpty && !value.IsEmpty)
					{
						bool bLayout = false;
						if (maxSize.Width < value.Width)
						{
							bLayout = true;
							maxSize.Width = value.Width;
						}
						if (maxSize.Height < value.Height)
						{
							bLayout = true;
							maxSize.Height = value.Height;
						}
						if (bLayout)
						{
							base.MaximumSize = maxSize;
						}
					}

					Size size = this.Size;
					// An empty minimum (0,0) never enlarges the form, since no size is below zero.
					if (size.Width < value.Width || size.Height < value.Height)
					{
						this.Size = new Size(Math.Max(size.Width, value.Width), Math.Max(size.Height, value.Height));
					}

					this.Update();
					this.OnMinimumSizeChanged(EventArgs.Empty);
				}
			}
		}

		/// <summary>
		/// Gets or sets whether the form is show in the browser taskbar.
		/// </summary>
		/// <remarks>
		/// This property does not have any effect when the the form is never shown as a top level form.
		/// </remarks>
		[DefaultValue(true)]
		[SRCategory(nameof(SR.CatWindowStyle))]
		[SRDescription(nameof(SR.FormShowInTaskbarDescr))]
		public bool ShowInTaskbar
		{
			get
			{
				return this.GetFormState(FORMSTATE_SHOWINTASKBAR);
			}
			set
			{
				if (this.ShowInTaskbar != value)
				{
					this.SetFormState(FORMSTATE_SHOWINTASKBAR, value);
					this.Update();
				}
			}
		}

		/// <summary>
		/// Gets or sets the form's caption text.
		/// </summary>
		public override string Text
		{
			get
			{
				return base.Text;
			}

			set
			{
				if (base.Text != value)
				{
					base.Text = value;
					// The caption is shown without a control box only when the text is non-empty,
					// as in ClientArea, so changing the text can add or remove the caption and
					// change the outer size.
					if (this.ControlBox == false && this.FormBorderStyle != FormBorderStyle.None)
					{
						this.Size = this.SizeFromClientSize(this.ClientSize);
						this.Refresh();
					}
				}
			}
		}

		/// <summary>
		/// Gets or sets a value indicating whether this Form should be displayed as the 
		/// top-most form of your application.
		/// </summary>
		[DefaultValue(false)]
		[SRCategory(nameof(SR.CatWindowStyle))]
		[SRDescription(nameof(SR.FormTopMostDescr))]
		public bool TopMost
		{
			get { return this.GetFormState(FORMSTATE_TOPMOST); }

			set
			{
				if (this.TopMost != value)
				{
					this.SetFormState(FORMSTATE_TOPMOST, value);
					this.Update();
				}
			}
		}

		/// <summary>
		/// Gets or sets the opacity of the form.
		/// </summary>
		[DefaultValue(1)]
		[SRCategory(nameof(SR.CatWindowStyle))]
		[SRDescription(nameof(SR.FormOpacityDescr))]
		[TypeConverter(typeof(System.Windows.Forms.OpacityConverter))]
		public double Opacity
		{
			get { return _opacity; }
			set { if (_opacity != value) { _opacity = value; this.Update(); } }
		}

		/// <summary>
		/// Gets a value indicating whether this window is meant to display restricted content.
		/// </summary>
		[Browsable(false)]
		[EditorBrowsable(EditorBrowsableState.Advanced)]
		public bool IsRestrictedWindow
		{
			get { return false; }
		}

		/// <summary>
		/// Always allows transparency.
		/// </summary>
		[Browsable(false)]
		[SRDescription(nameof(SR.ControlAllowTransparencyDescr))]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public bool AllowTransparency { get { return true; } set { } }

		/// <summary>
		/// Gets or sets the button control that is clicked when the user presses the ENTER key.
		/// </summary>
		[DefaultValue(null)]
		[SRDescription(nameof(SR.FormAcceptButtonDescr))]
		public IButtonControl AcceptButton
		{
			get
			{
				return _acceptButton;
			}

			set
			{
				if (_acceptButton != value)
				{
					_acceptButton = value;

					if (value != null && value is Control)
					{
						((Control)value).CreateControl();
					}

					// Only a button with no result of its own gets OK; a DialogResult set
					// beforehand is kept. The same rule gives Cancel for the cancel button.
					if (value != null && value.DialogResult == DialogResult.None)
					{
						value.DialogResult = DialogResult.OK;
					}

					Update();
				}
			}
		}

		/// <summary>
		/// Gets or sets the button control that is clicked when the user presses the ESC key.
		/// </summary>
		[DefaultValue(null)]
		[SRDescription(nameof(SR.FormCancelButtonDescr))]
		public IButtonControl CancelButton
		{
			get
			{
				return _cancelButton;
			}

			set
			{
				if (_cancelButton != value)
				{
					_cancelButton = value;

					if (value != null && value is Control)
					{
						((Control)value).CreateControl();
					}

					if (value != null && value.DialogResult == DialogResult.None)
					{
						value.DialogResult = DialogResult.Cancel;
					}

					Update();
				}
			}
		}

		/// <summary>
		/// Gets a collection of <see cref="ComponentTool"/> objects that provide a simple access for common operations such as add, remove, and designer launching.
		/// </summary>
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		[SRCategory(nameof(SR.CatBehavior))]
		[SRDescription(nameof(SR.ToolsDescr))]
		[MergableProperty(false)]
		[Browsable(true)]
		public ComponentToolCollection Tools
		{
			get
			{
				return _tools = _tools ?? new ComponentToolCollection(this);
			}
		}

		/// <summary>
		/// Gets the client area of the <see cref="Control"/>.
		/// </summary>
		protected internal override Rectangle ClientArea
		{
			get
			{
				var area = base.ClientArea;

				// An MDI child fills the MdiClient with no caption or border drawn, so none of its
				// insets are taken off.
				if (this.IsMdiChild)
					return area;

				var theme = this.GetTheme();
				// In design mode the maximized insets are never used, so the designer always lays
				// out the border the form will have when it is not maximized.
				var appearance = this.DesignMode
					? "border" + this.FormBorderStyle.ToString()
					: this.WindowState == FormWindowState.Maximized
						? "maximized"
						: "border" + this.FormBorderStyle.ToString();
				var insets = ClientThemeReader.GetInsets(theme, this, appearance, true);

				// remove the form border insets.
				area.Y += insets.Top;
				area.X += insets.Left;
				area.Width -= insets.Horizontal;
				area.Height -= insets.Vertical;

				if (this.FormBorderStyle != FormBorderStyle.None)
				{
					// remove the form caption height.
					if (this.ControlBox || !string.IsNullOrEmpty(this.Text))
					{
						int height = ClientThemeReader.GetCaptionHeight(theme, this);
						area.Y += height;
						area.Height -= height;
					}
				}

				if (this.Menu != null)
				{
					// remove the main menu height.
					int height = GetMainMenuHeight();
					area.Y += height;
					area.Height -= height;
				}

				return area;
			}
		}

		/// <summary>
		/// Gets the main menu bar height.
		/// </summary>
		/// <returns></returns>
		private int GetMainMenuHeight()
		{
			var height = ClientThemeReader.GetProperty(this.GetTheme(), "menubar", "height", "default");
			if (height is int)
				return (int)height;
			else
				return this.Font.Height + 9;
		}

		/// <summary>
		/// Gets the value of the specified <see cref="Form"/>'s state flag.
		/// </summary>
		/// <param name="flag">State flag.</param>
		/// <returns>True if the specified state flag is set.</returns>
		internal bool GetFormState(uint flag)
		{
			return this.formState[flag];
		}

		/// <summary>
		/// Sets the value of the specified <see cref="Form"/>'s state flag.
		/// </summary>
		/// <param name="flag">State flag.</param>
		/// <param name="value">Flag value.</param>
		internal void SetFormState(uint flag, bool value)
		{
			this.formState[flag] = value;
		}

		/// <summary>
		/// Activates and brings to the front this Form.
		/// </summary>
		public void Activate()
		{
			// An MDI child can be activated even while hidden; a hidden top-level form is ignored.
			if (this.Visible || this.IsMdiChild)
			{
				if (!this.Active)
				{
					this.Active = true;
				}
				else
				{
					// When focus was kept because validation was cancelled, focus is not moved
					// again.
					if (!this.ValidationCancelled)
					{
						if (this.ActiveControl == null)
						{
							this.SelectNextControl(null, true, true, true, false);
						}

						if (this.InnerMostActiveContainerControl != null)
						{
							this.InnerMostActiveContainerControl.FocusActiveControl();
						}
					}
				}
			}
		}

        /// <summary>
        /// Shows the form as top level windows. This method is asynchronous.
        /// </summary>
        /// <param name="onclose">Delegate called when the form is closed.</param>
        public void Show(Action<Form, DialogResult> onclose = null)
		{
			// We have a separate "_onClose" to avoid changing the signature of the "VisibleChanged" event.
			_onClose = onclose;

			Visible = true;
		}

		/// <summary>
		/// Shows the form as a modeless dialog with the specified owner.
		/// This method is asynchronous.
		/// </summary>
		/// <param name="owner">Any object that implements IWin32Window and represents the top-level window that will own this form. When this parameter is not specified, the new instance of the form is just show on the client. When this parameter is specified, the new instance of the form is show with the specified parent. </param>
		/// <param name="onclose">Delegate called when the form is closed.</param>
		/// <exception cref="System.InvalidOperationException"> Cannot show the form modelessly on a non top-level window, a disabled form, or a form that is already visible. </exception>
		public void Show(Form owner, Action<Form, DialogResult> onclose = null)
		{
			if (owner == this)
			{
				throw new System.InvalidOperationException(SR.GetString(SR.OwnsSelfOrOwner, "Show"));
			}

			if (this.Visible)
			{
				throw new System.InvalidOperationException(SR.GetString(SR.ShowDialogOnVisible, "Show"));
			}

			if (this.Enabled == false)
			{
				throw new System.InvalidOperationException(SR.GetString(SR.ShowDialogOnDisabled, "Show"));
			}

			if (this.TopLevel == false)
			{
				throw new System.InvalidOperationException(SR.GetString(SR.ShowDialogOnNonTopLevel, "Show"));
			}

			if (owner != null)
			{
				owner = owner.TopLevelControl as Form;
			}

			// Owner is assigned only when it changes, which avoids the ownership checks and list
			// updates.
			if (owner != this.Owner)
			{
				this.Owner = owner;
			}

			// We have a separate "_onClose" to avoid changing the signature of the "VisibleChanged" event.
			_onClose = onclose;

			Visible = true;
		}

		/// <summary>
		/// Shows the form as a modal dialog.
		/// </summary>
		/// <param name="onclose">Delegate called when the form is closed.</param>
		/// <returns>One of the <see cref="DialogResult"/> values.</returns>
		public DialogResult ShowDialog(Action<Form, DialogResult> onclose = null)
		{
			return ShowDialog(null, onclose);
		}

		/// <summary>
		/// Shows the form as a modal dialog.
		/// </summary>
		/// <param name="owner">Any object that implements IWin32Window and represents the top-level window that will own this form. When this parameter is not specified, the form is just shown on the client. When this parameter is specified, the form is shown with that parent. </param>
		/// <param name="onclose">Delegate called when the form is closed.</param>
		/// <returns>One of the <see cref="DialogResult"/> values.</returns>
		/// <exception cref="ArgumentException"> The <paramref name="owner"/> argument is invalid. </exception>
		/// <exception cref="InvalidOperationException"> Cannot show the form modally on a non-top-level window, a disabled form, or a form that is already visible. </exception>
		public DialogResult ShowDialog(Form owner, Action<Form, DialogResult> onclose = null)
		{
			if (owner == this)
			{
				throw new ArgumentException(SR.GetString(SR.OwnsSelfOrOwner, "showDialog"), "owner");
			}

			if (this.Visible)
			{
				throw new InvalidOperationException(SR.GetString(SR.ShowDialogOnVisible, "showDialog"));
			}

			if (this.Enabled == false)
			{
				throw new InvalidOperationException(SR.GetString(SR.ShowDialogOnDisabled, "showDialog"));
			}

			if (this.TopLevel == false)
			{
				throw new InvalidOperationException(SR.GetString(SR.ShowDialogOnNonTopLevel, "showDialog"));
			}

			if (owner != null)
			{
				owner = owner.TopLevelControl as Form;
			}

			this.Owner = owner;

			// We have a separate "_onClose" to avoid changing the signature of the "VisibleChanged" event.
			_onClose = onclose;

			this.SetState(CONTROLSTATE_MODAL, false);
			this.CloseReason = CloseReason.None;
			this.DialogResult = DialogResult.None;

			if (this.Created)
			{
				ApplicationBase.OpenWindows.Add(this);
				// The handler is removed and then added, so showing the same form again never
				// subscribes it twice.
				ApplicationBase.ResponsiveProfileChanged -= Application_ResponsiveProfileChanged;
				ApplicationBase.ResponsiveProfileChanged += Application_ResponsiveProfileChanged;
			}

			try
			{
				// Without a callback the call blocks in DoModal and returns the final result; with
				// a callback it returns at once, usually with None, and the result reaches the
				// callback.
				if (onclose == null)
				{
					this.SetFormState(FORMSTATE_CLOSED, false);
					this.SetFormState(FORMSTATE_MODAL, true);

					Visible = true;

					// Setting Visible can close or dispose the form synchronously, for example a
					// Load handler calling Close; that counts as Cancel, and DoModal is not
					// entered.
					if (this.IsDisposed || GetFormState(FORMSTATE_CLOSED))
					{
						this.DialogResult = DialogResult.Cancel;
					}
					else
					{
						var manager = Wisej.Core.ResponseManager.Current;
						// Without a current response manager, no modal wait is possible, so the
						// result is Abort.
						this.DialogResult = manager == null ? DialogResult.Abort : manager.DoModal(this);
					}
				}
				else
				{
					this.SetFormState(FORMSTATE_CLOSED, false);
					this.SetFormState(FORMSTATE_SHOWMASK, true);
					this.SetFormState(FORMSTATE_MODALCALLBACK, true);

					Visible = true;

					if (this.IsDisposed || GetFormState(FORMSTATE_CLOSED))
					{
						this.DialogResult = DialogResult.Cancel;
					}
				}
			}
			finally
			{
				// FORMSTATE_MODAL is always cleared, even when showing throws, so a later Show
				// does not still count as modal.
				this.SetFormState(FORMSTATE_MODAL, false);
			}

			return this.DialogResult;
		}

		/// <summary>
		/// Shows the form as a modal dialog asynchronously.
		/// </summary>
		/// <param name="owner">Any object that implements IWin32Window and represents the top-level window that will own this form. When this parameter is not specified, the form is just shown on the client. When this parameter is specified, the form is shown with that parent. </param>
		/// <returns>One of the <see cref="DialogResult"/> values.</returns>
		public Task<DialogResult> ShowDialogAsync(Form owner = null)
		{
			var tcs = new TaskCompletionSource<DialogResult>();
			// The task is completed only through the close callback, so it never finishes if the
			// form is never closed.
			ShowDialog(owner, (s, r) => { tcs.SetResult(r); });
			return tcs.Task;
		}

		/// <summary>
		/// Closes the Form.
		/// </summary>
		public void Close()
		{
			Close(CloseReason.UserClosing);
		}

		/// <summary>
		/// Closes the form for a specific reason.
		/// </summary>
		/// <param name="reason">the reason</param>
		internal void Close(CloseReason reason)
		{
			// Re-entrancy guard: a close already under way or finished is ignored, so handlers
			// that call Close again, or owned forms closed through their owner, do not raise the
			// closing events twice.
			if (this.GetFormState(FORMSTATE_CLOSED) || this.GetFormState(FORMSTATE_CLOSING))
				return;

			var closed = false;
			var owner = this.Owner;
			this.CloseReason = reason;

			// The dialog flag is captured before anything changes, because hiding the form and
			// clearing Owner below can change Modal and ModelessDialog, and the finally block
			// needs the value from the start of the close.
			var dlg = this.Modal || (this.ModelessDialog);
			var e = new FormClosingEventArgs(this.CloseReason, false);

			// FORMSTATE_CLOSING is cleared in the finally block, so a cancelled or throwing close
			// leaves the form closable again.
			this.SetFormState(FORMSTATE_CLOSING, true);
			try
			{
				// 1. validate the form.
				e.Cancel = !Validate(true);

				// Dialogs take a shorter path: MDI children and owned forms are not asked, and the
				// form is not disposed afterwards, so the caller can still read DialogResult.
				if (dlg)
				{
					// dialogs are not MDI containers.

					// 2.1 set the DialogResult to DialogResult.Cancel if user didn't select anything.
					if (this.DialogResult == DialogResult.None)
						this.DialogResult = DialogResult.Cancel;

					// 3.1 raise Closing
					this.OnClosing(e);
					this.OnFormClosing(e);

					// Cancel is honoured only for UserClosing; any other reason closes the form
					// even when a handler set Cancel.
					if (e.Cancel && this.CloseReason == CloseReason.UserClosing)
						return; // aborted.

					// 4.1 raise Closed
					this.SetFormState(FORMSTATE_CLOSED, true);
					this.OnClosed(EventArgs.Empty);
					this.OnFormClosed(new FormClosedEventArgs(this.CloseReason));
					closed = true;

					// 5.1 hide the form.
					this.Visible = false;

					// 6.1 clean up.
					this.Owner = null;

					// activate the owner
					if (owner != null && !owner.Active)
					{
						// set the owner as the current active form after all was closed.
						owner.Active = true;
					}
					else
					{
						// deactivate this form.
						this.Active = false;
					}

					// Undoes the registration made in ShowDialog; removing the handler is harmless
					// when it was never added.
					ApplicationBase.OpenWindows.Remove(this);
					ApplicationBase.ResponsiveProfileChanged -= Application_ResponsiveProfileChanged;

					// end it.
					if (this.Modal && this.GetState(CONTROLSTATE_MODAL))
					{
						this.EndModal();
					}

					return;
				}

				// 2. close the mdi children if this is a container.
				Form[] kids = null;

				if (this.IsMdiContainer && e.Cancel == false)
				{
					kids = this.MdiChildren;

					if (kids != null && kids.Length > 0)
					{
						// One shared event args object is passed to every child, so a Cancel set
						// by one child is seen by the next, and the loop stops at the first
						// cancel.
						var e1 = new FormClosingEventArgs(CloseReason.MdiFormClosing, e.Cancel);

						// The bound is read from MdiChildren on each pass while items come from
						// the kids snapshot, so the loop relies on the child count staying the
						// same while the handlers run.
						for (var i = 0; i < this.MdiChildren.Length; i++)
						{
							var f = kids[i];
							if (f != null)
							{
								f.OnClosing(e1);
								f.OnFormClosing(e1);
								if (e1.Cancel)
								{
									e.Cancel = true;
									break;
								}
							}
						}
					}
				}

				if (e.Cancel && this.CloseReason == CloseReason.UserClosing)
					return; // aborted.

				// 3. close the owned forms.
				var owned = this.OwnedForms;

				if (owned != null && owned.Length > 0)
				{
					// Starts with this form's current Cancel value; for a non-user close reason
					// that value can already be true, so the first owned form sees it as
					// pre-cancelled.
					var e1 = new FormClosingEventArgs(CloseReason.FormOwnerClosing, e.Cancel);

					for (var i = 0; i < owned.Length; i++)
					{
						var f = owned[i];
						if (f != null)
						{
							f.OnClosing(e1);
							f.OnFormClosing(e1);
							if (e1.Cancel)
							{
								e.Cancel = true;
								break;
							}
						}
					}
				}

				if (e.Cancel && this.CloseReason == CloseReason.UserClosing)
					return; // aborted.

				// 4. raise closing for this component.
				this.OnClosing(e);
				this.OnFormClosing(e);

				if (e.Cancel && this.CloseReason == CloseReason.UserClosing)
					return; // aborted.

				// 5. invoke Form_Closed and Closed on children forms.
				closed = true;

				if (kids != null && kids.Length > 0)
				{
					var e1 = new FormClosedEventArgs(CloseReason.MdiFormClosing);

					// Children and owned forms only get FORMSTATE_CLOSED and their Closed events
					// here; they are not disposed or hidden by this method.
					for (var i = 0; i < kids.Length; i++)
					{
						var f = kids[i];
						if (f != null)
						{
							f.SetFormState(FORMSTATE_CLOSED, true);
							f.OnClosed(EventArgs.Empty);
							f.OnFormClosed(e1);
						}
					}
				}

				if (owned != null && owned.Length > 0)
				{
					var e1 = new FormClosedEventArgs(CloseReason.FormOwnerClosing);

					for (var i = 0; i < owned.Length; i++)
					{
						var f = owned[i];
						if (f != null)
						{
							f.SetFormState(FORMSTATE_CLOSED, true);
							f.OnClosed(EventArgs.Empty);
							f.OnFormClosed(e1);
						}
					}
				}

				// 6. raise Closed for this component.
				this.SetFormState(FORMSTATE_CLOSED, true);
				this.OnClosed(EventArgs.Empty);
				this.OnFormClosed(new FormClosedEventArgs(this.CloseReason));

				// 7 clean up.
				this.Owner = null;

				// Unlike the dialog path, the owner is activated even if it is already active.
				if (owner != null)
				{
					// set the owner as the current active form after all was closed.
					owner.Active = true;
				}
				else
				{
					// deactivate this form.
					this.Active = false;
				}
			}
			finally
			{
				this.SetFormState(FORMSTATE_CLOSING, false);

				if (closed)
				{
					// if the form is modeless, we need to dispose it.
					if (dlg == false && !this.IsDisposed)
					{
						this.Dispose();
					}

					// refresh the desktop.
					Application.Desktop?.PerformLayout();
				}
			}
		}

		/// <summary>
		/// Centers the form within the boundaries of its container (or the screen if it is a top level window).
		/// </summary>
		protected void CenterToScreen()
		{
			if (this.TopLevel)
			{
				var size = this.Size;
				var screen = ApplicationBase.Browser.Size;
				// Centering uses the browser size. A form larger than the browser gets a negative
				// position, so its top-left corner goes off screen.
				this.Location = new Point(
					(screen.Width - size.Width) / 2,
					(screen.Height - size.Height) / 2);
			}
		}

		/// <summary>
		/// Gest the collection of controls of this <see cref="Control"/>.
		/// </summary>
		/// <returns>The controls collection.</returns>
		[EditorBrowsable(EditorBrowsableState.Advanced)]
		protected override Control.ControlCollection CreateControlsInstance()
		{
			return new Form.ControlCollection(this);
		}

		/// <summary>
		/// Gets the color to use when rendering the background of this control.
		/// </summary>
		/// <returns>The default background color.</returns>
		internal override Color GetThemeBackColor()
		{
			var color = base.GetThemeBackColor();

			// override the transparent default value with the client's color.
			if (color.IsEmpty)
				color = ClientThemeReader.GetBackColor(this.GetTheme(), ((IWisejControl)this).AppearanceKey + "/pane");

			// fallback to the default window background color.
			if (color.IsEmpty)
			{
				// A nested, non-MDI form keeps an empty colour here, so the base class decides its
				// background.
				if (this.TopLevel || this.IsMdiChild)
				{
					color = ClientThemeReader.GetThemeColor(this.GetTheme(), "window");
				}
			}

			return color;
		}

		/// <summary>
		/// Gets a string representation of this control.
		/// </summary>
		/// <returns>A string representation of this control.</returns>
		public override string ToString()
		{
			return base.ToString() + ", Text: " + this.Text;
		}
	}
}
