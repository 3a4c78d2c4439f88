using System;
using System.ComponentModel;
using System.Drawing;
using Wisej.Base;
using Wisej.Core;

namespace Wisej.Web
{
	/// <summary>
	/// Implements a window or dialog box that makes up an application's user interface.
	/// </summary>
	public partial class Form : ContainerControl,  IWisejWindow
	{
		#region State

		private const uint FORMSTATE_TOPMOST = 1,
				   FORMSTATE_TASKBARITEM = 2,
				   FORMSTATE_MODAL = 4,
				   FORMSTATE_MODELESS = 8;

		#endregion

		#region Public Properties

		/// <summary>
		/// Gets or sets whether user can close this form by using the close button.
		/// </summary>
		[DefaultValue(true)]
		[SRCategory(nameof(SR.CatWindowStyle))]
		[SRDescription(nameof(SR.FormCloseBoxDescr))]
		[ResponsiveProperty]
		public bool CloseBox
		{
			get => formState[FORMSTATE_CLOSEBOX];
			set
			{
				if (CloseBox != value)
				{
					formState[FORMSTATE_CLOSEBOX] = value;
					OnStyleChanged(EventArgs.Empty);
					Refresh();
				}
			}
		}

		/// <summary>
		/// Gets or sets whether the resizing happens live as the user moves the border.
		/// </summary>					
		[DefaultValue(false)]
		[SRCategory(nameof(SR.CatBehavior))]
		[SRDescription(nameof(SR.FormLiveResizeDescr))]
		[ResponsiveProperty]
		public bool LiveResize
		{
			get => formState[FORMSTATE_LIVERESIZE];
			set
			{
				if (LiveResize != value)
				{
					formState[FORMSTATE_LIVERESIZE] = value;

					Update();
				}
			}
		}

		/// <summary>
		/// Gets or sets the form's window state.
		/// </summary>
		[SRCategory(nameof(SR.CatLayout))]
		[DefaultValue(FormWindowState.Normal)]
		[SRDescription(nameof(SR.FormWindowStateDescr))]
		[ResponsiveProperty]
		public FormWindowState WindowState
		{
			get
			{
				return _windowState;
			}
			set
			{
				// if closing just ignore.
				if (formState[FORMSTATE_CLOSING] || formState[FORMSTATE_CLOSED])
					return;

				if (_windowState != value)
				{
					if (value == FormWindowState.Minimized)
					{
						// Minimizing is refused for modal dialogs, modeless dialogs and forms that
						// show a modal mask. Any other transition is allowed.
						if (Modal || ModelessDialog || ShowModalMask)
							throw new InvalidOperationException(SR.GetString(SR.CannotMinimizeModalDialog));
					}

					_windowState = value;
					switch (value)
					{
						case FormWindowState.Normal:
							state[STATE_MAXIMIZED] = false;
							if (Created)
								this.Visible = true;

							// restore the owned forms.
							if (_ownedForms != null)
							{
								// Owned forms follow their owner when it is restored or minimized.
								// Maximizing the owner leaves them as they are.
								foreach (var form in OwnedForms)
									form.WindowState = FormWindowState.Normal;
							}
							break;

						case FormWindowState.Maximized:
							state[STATE_MAXIMIZED] = true;
							if (Created)
								this.Visible = true;
							// RestoreBounds is captured after the state changes, but Bounds still
							// holds the size from before maximizing.
							_restoreBounds = Bounds;
							break;

						case FormWindowState.Minimized:
							// A minimized form is flagged as maximized on purpose, so that
							// anchoring does not resize its children while it is minimized.
							state[STATE_MAXIMIZED] = true; // avoid anchors.

							// minimize the owned forms.
							if (_ownedForms != null)
							{
								foreach (var form in OwnedForms)
									form.WindowState = FormWindowState.Minimized;
							}
							break;
					}

					Update();

					OnWindowStateChanged(EventArgs.Empty);
				}
			}
		}

		/// <summary>
		/// Gets or sets the MainMenu that is displayed in the form.
		/// </summary>
		[Browsable(true)]
		[SRCategory(nameof(SR.CatWindowStyle))]
		[SRDescription(nameof(SR.FormMenuDescr))]
		[DefaultValue(null)]
		[TypeConverter(typeof(ReferenceConverter))]
		public MainMenu Menu
		{
			get
			{
				return _menu;
			}
			set
			{
				if (_menu != value)
				{
					// Order matters here: the old menu is unhooked from this form and from its
					// VisibleChanged event before the new one is attached, so a menu only ever
					// reports changes to the form that currently shows it.
					var oldMenu = _menu;
					if (oldMenu != null)
					{
						// Clear the field before detaching the old menu so that MainMenu.SetForm,
						// if it calls back into this setter, finds nothing to detach and does not
						// recurse.
						_menu = null;        // avoid recursion from MainMenu.SetForm
						oldMenu.Form = null;
						oldMenu.VisibleChanged -= Menu_VisibleChanged;
					}

					_menu = value;

					if (value != null)
					{
						value.Form = this;  // calls MergedMenu.Dispose();
						value.VisibleChanged += Menu_VisibleChanged;
					}

					// The layout refresh is skipped once the form is disposed, because the setter
					// can still run while a disposed form clears its menu.
					if (!IsDisposed)
					{
						UpdateSize();
						Refresh();
						PerformLayout();
						MdiParent?.PerformLayout();
					}
				}
			}
		}

		void Menu_VisibleChanged(object sender, EventArgs e)
		{
			if (!IsDisposed)
			{
				UpdateSize();
				Refresh();
				PerformLayout();
				MdiParent?.PerformLayout();
			}
		}

		/// <summary>
		/// Gets the MainMenu that is currently being displayed on the form, taking into account
		/// any merged menus.
		/// </summary>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public MainMenu MergedMenu
		{
			get
			{
				// Only MDI children have a merged menu; every other form returns null even when it
				// has its own Menu.
				if (!IsMdiChild)
					return null;

				if (_mergedMenu == null)
				{
					var formMenu = this.Menu;
					var mdiMenu = MdiParent.Menu;

					if (formMenu == null) return mdiMenu;
					if (mdiMenu == null) return formMenu;

					// The merged menu is built once and cached. It is created with the child
					// menu's runtime type, gets the parent's items first, then the child's. When
					// only one side has a menu, that menu is returned directly and nothing is
					// cached, so the next call checks both sides again.
					_mergedMenu = (MainMenu)Activator.CreateInstance(formMenu.GetType());
					_mergedMenu.Form = this;
					_mergedMenu.MergeMenu(mdiMenu);
					_mergedMenu.MergeMenu(formMenu);
				}

				return _mergedMenu;
			}
		}

		/// <summary>
		/// Gets or sets the starting position of the form at run time.
		/// </summary>
		[DefaultValue(FormStartPosition.DefaultLocation)]
		[Localizable(true)]
		[SRCategory(nameof(SR.CatLayout))]
		[SRDescription(nameof(SR.FormStartPositionDescr))]
		public FormStartPosition StartPosition
		{
			get => _startPosition;
			set
			{
				if (_startPosition != value)
				{
					_startPosition = value;
				}
			}
		}

		/// <summary>
		/// Gets or sets whether the form is a top-level window.
		/// </summary>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public bool TopLevel
		{
			get
			{
				return GetTopLevel();
			}
			set
			{
				if (!value && this.IsMdiContainer && !this.DesignMode)
					throw new ArgumentException(SR.GetString(SR.MDIContainerMustBeTopLevel), nameof(value));

				SetTopLevel(value);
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
			get
			{
				return (_mdiClient != null);
			}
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
		/// Gets the MDI client control.
		/// </summary>
		[Browsable(false)]
		public MdiClient MdiClient => _mdiClient;

		/// <summary>
		/// Gets an array of forms that represent the multiple-document interface (MDI) child forms 
		/// that are parented to this form.
		/// </summary>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[SRCategory(nameof(SR.CatWindowStyle))]
		[SRDescription(nameof(SR.FormMDIChildrenDescr))]
		public Form[] MdiChildren
		{
			get
			{
				if (_mdiClient != null)
					return _mdiClient.MdiChildren;
				else
					return _emptyMdiChildren;
			}
		}

		/// <summary>
		/// Gets or sets the properties of the tabs when this form is an MDI parent.
		/// </summary>
		[SRCategory(nameof(SR.CatWindowStyle))]
		[SRDescription(nameof(SR.FormMdiTabPropertiesDescr))]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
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
			set
			{
				if (!object.Equals(_mdiTabProperties, value))
				{
					_mdiTabProperties = value;

					if (_mdiTabProperties != null)
					{
						_mdiTabProperties.Owner = this;
					}

					this.Update();
				}
			}
		}

		private bool ShouldSerializeMdiTabProperties()
		{
			return IsMdiContainer && _mdiTabProperties != null;
		}

		private void ResetMdiTabProperties()
		{
			_mdiTabProperties = null;
		}


		/// <summary>
		/// Gets a value indicating whether the form is a multiple-document interface (MDI) child form.
		/// </summary>
		[Browsable(false)]
		[SRCategory(nameof(SR.CatWindowStyle))]
		[SRDescription(nameof(SR.FormIsMDIChildDescr))]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public bool IsMdiChild => (MdiParent != null);

		/// <summary>
		/// Gets a value indicating whether the form is either a Modal or ModelessDialog.
		/// </summary>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public bool IsDialog => this.Modal || ModelessDialog;

		/// <summary>
		/// Gets or sets the current multiple-document interface (MDI) parent form of this form.
		/// </summary>
		[Browsable(false)]
		[SRCategory(nameof(SR.CatWindowStyle))]
		[SRDescription(nameof(SR.FormMDIParentDescr))]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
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
					// To detach from the MDI parent, the form is first removed from the parent's
					// client, then given top-level window settings again. The old parent reference
					// is cleared last because the steps before it still need it.
					if (value == null)
					{
						// we are no longer an MDIChild - clean up state + remove the MDI child window
						// this means resetting whatever styles were changed for MDI (i.e. TopLevel)

						// the TAB window has one pointer to the form
						if (_mdiParent._mdiClient != null)
						{
							_mdiParent._mdiClient.RemoveForm(this, CloseReason.None);
						}

						// Notify Child that it got set to TopLevel
						Parent = null;
						TopLevel = true;
						Dock = DockStyle.None;
						ShowInTaskbar = true;
						WindowState = FormWindowState.Normal;

						_mdiParent = null;
					}
					else
					{
						// A form cannot be both an MDI container and an MDI child, and the new
						// parent must already be a container.
						if (this.IsMdiContainer)
							throw new ArgumentException(SR.GetString(SR.FormMDIParentAndChild), nameof(value));

						if (!value.IsMdiContainer)
							throw new ArgumentException(SR.GetString(SR.MDIParentNotContainer), nameof(value));

						_mdiParent = value;

						// An MDI child is a non-top-level, docked-fill, maximized form that does
						// not appear in the taskbar. These settings are applied before the form is
						// added to the parent's client.
						TopLevel = false;
						ShowInTaskbar = false;
						Dock = DockStyle.Fill;
						WindowState = FormWindowState.Maximized;

						_mdiParent._mdiClient.AddForm(this);
						// Only a visible child becomes the parent's active MDI child right away.
						if (this.VisibleInternal)
						{
							// if we're visible, set the active mdi child.
							_mdiParent.ActiveMdiChild = this;
							_mdiParent.OnMdiChildActivate(EventArgs.Empty);
						}
					}

					Update();
					// Switching between parents changes which menus take part in the merge, so the
					// merged menu is rebuilt.
					UpdateMergedMenu(true);
					OnStyleChanged(EventArgs.Empty);
				}
			}
		}

		/// <summary>
		/// Gets or sets whether the MDIParent will merge with the MDIChild 
		/// in MDI applications.
		/// </summary>
		[DefaultValue(false)]
		[SRCategory(nameof(SR.CatWindowStyle))]
		[SRDescription(nameof(SR.FormMDIDisableMergedMenuDescr))]
		public bool DisableMergedMenu
		{
			get => formState[FORMSTATE_DISABLEMERGEDMENU];
			set => formState[FORMSTATE_DISABLEMERGEDMENU] = value;
		}

		/// <summary>
		/// Gets or sets if the form will always be visible.
		/// </summary>
		[DefaultValue(false)]
		[SRCategory(nameof(SR.CatBehavior))]
		[SRDescription(nameof(SR.FormKeepOnScreenDescr))]
		public bool KeepOnScreen
		{
			get => formState[FORMSTATE_KEEPONSCREEN];
			set
			{
				if (KeepOnScreen != value)
				{
					formState[FORMSTATE_KEEPONSCREEN] = value;

					Update();
				}
			}
		}


		/// <summary>
		/// Gets or sets the form that owns this form.
		/// </summary>
		[SRCategory(nameof(SR.CatWindowStyle))]
		[SRDescription(nameof(SR.FormOwnerDescr))]
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public Form Owner
		{
			get => _owner;
			set
			{
				if (_owner != value)
				{
					// Only top-level forms can have an owner. Both directions are checked for a
					// cycle before the link is made.
					if (value != null && !TopLevel)
						throw new ArgumentException(SR.GetString(SR.NonTopLevelCantHaveOwner), nameof(value));

					if (value != null)
					{
						CheckParentingCycle(this, value);
						CheckParentingCycle(value, this);
					}

					// Both sides of the link are kept in step. The field is cleared before the old
					// owner removes this form, so any callback sees the new state.
					if (value == null)
					{
						var oldOwner = _owner;
						_owner = null;
						oldOwner.RemoveOwnedForm(this);
					}
					else
					{
						var oldOwner = _owner;
						_owner = null;
						oldOwner?.RemoveOwnedForm(this);
						_owner = value;
						_owner.AddOwnedForm(this);
					}
				}
			}
		}

		/// <summary>
		/// Gets the forms that are owned by this form.
		/// </summary>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[SRCategory(nameof(SR.CatWindowStyle))]
		[SRDescription(nameof(SR.FormOwnedFormsDescr))]
		public Form[] OwnedForms
		{
			get
			{
				if (_ownedForms != null)
					return _ownedForms.ToArray();

				return _emptyOwnedForms;
			}
		}

		/// <summary>
		/// Gets or sets the size that is the upper limit that <see cref="Form.GetPreferredSize(Size)" /> can specify.
		/// </summary>
		[Localizable(true)]
		[SRCategory(nameof(SR.CatLayout))]
		[DefaultValue(typeof(Size), "0, 0")]
		[RefreshProperties(RefreshProperties.Repaint)]
		[SRDescription(nameof(SR.FormMaximumSizeDescr))]
		[ResponsiveProperty]
		public override Size MaximumSize
		{
			get
			{
				return base.MaximumSize;
			}
			set
			{
				if (!value.Equals(MaximumSize))
				{
					if (value.Width < 0 || value.Height < 0)
					{
						throw new ArgumentOutOfRangeException(nameof(MaximumSize));
					}
					base.MaximumSize = value;

					Size minSize = base.MinimumSize;

					// A size of 0,0 means no limit. When both limits are set, the minimum is
					// lowered to fit the new maximum. For example, a minimum of 300x200 with a new
					// maximum of 250x400 becomes 250x200.
					if (!minSize.IsEmpty && !value.IsEmpty)
					{
						var adjustMinSize = false;

						if (minSize.Width > value.Width)
						{
							adjustMinSize = true;
							minSize.Width = value.Width;
						}
						if (minSize.Height > value.Height)
						{
							adjustMinSize = true;
							minSize.Height = value.Height;
						}

						if (adjustMinSize)
						{
							base.MinimumSize = minSize;
						}
					}

					Size currentSize = this.Size;
					// The current size is shrunk to fit a non-empty maximum, one dimension at a
					// time.
					if (!value.IsEmpty)
					{
						if ((currentSize.Width > value.Width) || (currentSize.Height > value.Height))
						{
							this.Size = new Size(Math.Min(currentSize.Width, value.Width),
													Math.Min(currentSize.Height, value.Height));
						}
					}

					Update();

					OnMaximumSizeChanged(EventArgs.Empty);
				}
			}
		}

		/// <summary>
		/// Gets or sets the minimum size the form can be resized to.
		/// </summary>
		[Localizable(true)]
		[SRCategory(nameof(SR.CatLayout))]
		[RefreshProperties(RefreshProperties.Repaint)]
		[SRDescription(nameof(SR.FormMinimumSizeDescr))]
		[ResponsiveProperty]
		public override Size MinimumSize
		{
			get
			{
				return base.MinimumSize;
			}
			set
			{
				if (!value.Equals(MinimumSize))
				{
					if (value.Width < 0 || value.Height < 0)
					{
						throw new ArgumentOutOfRangeException(nameof(MinimumSize));
					}

					Rectangle adjust = this.Bounds;
					adjust.Size = value;
					base.MinimumSize = value;

					Size maxSize = base.MaximumSize;

					if (!maxSize.IsEmpty && !value.IsEmpty)
					{
						var adjustMaxSize = false;
						// A zero dimension in the maximum means that side is not limited, so only
						// positive maximum dimensions are raised to meet the new minimum.
						if ((maxSize.Width > 0) && maxSize.Width < value.Width)
						{
							adjustMaxSize = true;
							maxSize.Width = value.Width;
						}
						if ((maxSize.Height > 0) && maxSize.Height < value.Height)
						{
							adjustMaxSize = true;
							maxSize.Height = value.Height;
						}

						if (adjustMaxSize)
						{
							base.MaximumSize = maxSize;
						}
					}

					Size currentSize = this.Size;
					// The current size grows to meet the minimum. For example, 200x100 with a
					// minimum of 300x50 becomes 300x100.
					if (currentSize.Width < value.Width || currentSize.Height < value.Height)
					{
						this.Size = new Size(Math.Max(currentSize.Width, value.Width),
												Math.Max(currentSize.Height, value.Height));
					}

					Update();

					OnMinimumSizeChanged(EventArgs.Empty);
				}
			}
		}

		/// <summary>
		/// Gets or sets a value indicating whether the form will be displayed in the Windows taskbar at run time.
		/// </summary>
		[DefaultValue(true)]
		[SRCategory(nameof(SR.CatWindowStyle))]
		[SRDescription(nameof(SR.FormShowInTaskbarDescr))]
		public bool ShowInTaskbar
		{
			get => formState[FORMSTATE_TASKBARITEM];
			set
			{
				if (ShowInTaskbar != value)
				{
					formState[FORMSTATE_TASKBARITEM] = value;

					Update();
				}
			}
		}

		/// <summary>
		/// Gets or sets the text associated with this control.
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

					// text is displayed in the title only when the
					// control box or the border are visible.
					if (!this.ControlBox && this.FormBorderStyle != FormBorderStyle.None)
					{
						UpdateSize();
						Refresh();
					}
				}
			}
		}

		/// <summary>
		/// Gets or sets a value indicating whether this form should be displayed as the 
		/// top-most form of your application.
		/// </summary>
		[DefaultValue(false)]
		[SRCategory(nameof(SR.CatWindowStyle))]
		[SRDescription(nameof(SR.FormTopMostDescr))]
		public bool TopMost
		{
			get => formState[FORMSTATE_TOPMOST];
			set
			{
				if (TopMost != value)
				{
					formState[FORMSTATE_TOPMOST] = value;

					Update();
				}
			}
		}

		/// <summary>
		/// Gets or sets the opacity level for this form.
		/// </summary>
		[DefaultValue(1)]
		[SRCategory(nameof(SR.CatWindowStyle))]
		[SRDescription(nameof(SR.FormOpacityDescr))]
		[TypeConverter("System.Windows.Forms.OpacityConverter, System.Windows.Forms, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b77a5c561934e089")]
		public double Opacity
		{

			get => _opacity;
			set
			{
				if (_opacity != value)
				{
					_opacity = value;
					Update();
				}
			}
		}

		/// <summary>
		/// Gets or sets a value indicating if the transparency key will be honored as transparent.
		/// </summary>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[SRDescription(nameof(SR.ControlAllowTransparencyDescr))]
		public bool AllowTransparency
		{
			// This property is unsupported, because Opacity does a better job of transparency.
			get => true;
			set { }
		}

		/// <summary>
		/// Gets or sets the button control that is clicked when the user presses the ENTER key.
		/// </summary>
		[DefaultValue(null)]
		[SRDescription(nameof(SR.FormAcceptButtonDescr))]
		public IButtonControl AcceptButton
		{
			get => _acceptButton;
			set
			{
				if (_acceptButton != value)
				{
					_acceptButton = value;

					// make accept button shortcuts work without changing visible, etc.
					if (value != null && value is Control)
						(value as Control).CreateControl();

					// Assign DialogResult to button ONLY if DialogResult is not already assigned.
					if (value != null && value.DialogResult == DialogResult.None)
						value.DialogResult = DialogResult.OK;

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
			get => _cancelButton;
			set
			{
				if (_cancelButton != value)
				{
					_cancelButton = value;

					// make cancel button shortcuts work without changing visible, etc.
					if (value != null && value is Control)
						(value as Control).CreateControl();

					// Assign DialogResult to button ONLY if DialogResult is not already assigned.
					if (value != null && value.DialogResult == DialogResult.None)
						value.DialogResult = DialogResult.Cancel;

					Update();
				}
			}
		}

		/// <summary>
		/// Gets the tool collection associated with this control.
		/// </summary>
		[Browsable(true)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		[MergableProperty(false)]
		[SRCategory(nameof(SR.CatBehavior))]
		[SRDescription(nameof(SR.ToolsDescr))]
		public ComponentToolCollection Tools
		{
			get => _tools ?? (_tools = new ComponentToolCollection(this));
		}

		/// <summary>
		/// Gets the rectangle that represents the virtual display area of the control.
		/// </summary>
		protected internal override Rectangle ClientArea
		{
			get
			{
				var result = base.ClientArea;

				// the body is nested inside the MDI client area
				if (IsMdiChild)
					return result;

				// adjust for the border insets.
				var theme = this.GetTheme();
				var widget = $"border{this.FormBorderStyle}";
				if (!DesignMode)
				{
					// Maximized top-level windows and MDI children take their insets from the
					// "maximized" theme widget instead of the border-style widget.
					if (this.WindowState == FormWindowState.Maximized)
						if (this.TopLevel || this.IsMdiChild)
							widget = "maximized";
				}
				var insets = ClientThemeReader.GetInsets(theme, this, widget, true);
				result.Y += insets.Top;
				result.X += insets.Left;
				result.Width -= insets.Horizontal;
				result.Height -= insets.Vertical;

				// the caption height is subtracted from the top.
				if (this.FormBorderStyle != FormBorderStyle.None)
				{
					// Space for the caption is reserved only if the form has a border and either a
					// control box or title text.
					if (this.ControlBox || !string.IsNullOrEmpty(Text))
					{
						var captionHeight = ClientThemeReader.GetCaptionHeight(theme, this);
						result.Y += captionHeight;
						result.Height -= captionHeight;
					}
				}

				// if the menu is parented to the top of the form, subtract 
				// its height from the top.
				var menu = this.Menu;
				// A container without its own menu reserves room for the active child's menu,
				// unless merging is disabled or the tabs show the child menu themselves.
				if (menu == null && !DesignMode && IsMdiContainer && ActiveMdiChild != null && !DisableMergedMenu)
				{
					var mdiMdiMenuAutomation = this.MdiTabProperties.ShowMdiChildMenu;
					if (!mdiMdiMenuAutomation)
						menu = this.ActiveMdiChild.Menu;
				}
				if (menu != null && menu.Visible)
				{
					var menuHeight = GetMainMenuHeight();

					result.Y += menuHeight;
					result.Height -= menuHeight;
				}

				return result;
			}
		}

		private int GetMainMenuHeight()
		{
			var theme = this.GetTheme();
			var height = ClientThemeReader.GetProperty(theme, "mainmenu", "height", "default") ?? ClientThemeReader.GetProperty(theme, "menubar", "height", "default");
			// If the theme does not provide an integer menu height, the height falls back to the
			// font height plus 9. For example, a 16-pixel font gives 25.
			return height is int ? (int)height : (FontHeight + 9);
		}

		#endregion

		#region Public Methods

		/// <summary>
		/// Activates the form and gives it focus.
		/// </summary>
		public void Activate()
		{
			// Do not allow to activate disposed forms.
			if (IsDisposed)
				return;

			// MDI children can be activated even when Visible is false.
			if (Visible || IsMdiChild)
			{
				// A form that is not active is only made active in this call. Focus moves on a
				// later call, once the form is already active.
				if (!Active)
				{
					// base container will bring the toplevel form to the front.
					this.Active = true;
					return;
				}

				// Focus is left where it is while a validation has been cancelled.
				if (!ValidationCancelled)
				{
					if (this.ActiveControl == null)
						SelectNextControl(null, true, true, true, false);

					ContainerControl c = this.InnerMostActiveContainerControl;
					if (c != null)
					{
						c.EnsureFocusable();
						c.FocusActiveControl();
						EnsureUnvalidatedControl(Application.FocusedControl as Control);
					}
				}
			}
		}

		/// <summary>
		/// Shows the form as a non-modal dialog box.
		/// </summary>
		/// <param name="onclose">Optional delegate that will be called when the form is closed.</param>
		public void Show(Action<Form, DialogResult> onclose = null)
		{
			// This overload skips the owner and visibility checks that the other Show overload
			// performs.
			_onClose = onclose;
			Visible = true;
		}

		/// <summary>
		/// Shows the form as a non-modal dialog box that is owned by the specified window.
		/// </summary>
		/// <param name="owner">The form that will own this form.</param>
		/// <param name="onclose">Optional delegate that will be called when the form is closed.</param>
		public void Show(Form owner, Action<Form, DialogResult> onclose = null)
		{
			if (owner == this)
				throw new InvalidOperationException(SR.GetString(SR.OwnsSelfOrOwner, "Show"));

			if (Visible)
				throw new InvalidOperationException(SR.GetString(SR.ShowDialogOnVisible, "Show"));

			if (!Enabled)
				throw new InvalidOperationException(SR.GetString(SR.ShowDialogOnDisabled, "Show"));

			if (!TopLevel)
				throw new InvalidOperationException(SR.GetString(SR.ShowDialogOnNonTopLevel, "Show"));


			if (owner != null)
			{
				// A form that is passed as owner is replaced by its top-level form, so ownership
				// always points at a top-level window. The result is null if that top-level
				// control is not a Form.
				owner = owner.TopLevelControl as Form;
			}

			Owner = owner;
			_onClose = onclose;
			Visible = true;
		}

		/// <summary>
		/// Shows the form as a modal dialog box with no owner window.
		/// </summary>
		public DialogResult ShowDialog(Action<Form, DialogResult> onclose = null)
		{
			return ShowDialog(null, onclose);
		}

		/// <summary>
		/// Shows the form as a modal dialog box with the specified owner.
		/// </summary>
		/// <param name="owner">The form that will own the modal dialog box.</param>
		/// <param name="onclose">The action to perform after the form is closed.</param>
		public DialogResult ShowDialog(Form owner, Action<Form, DialogResult> onclose = null)
		{
			if (owner == this)
				throw new ArgumentException(SR.GetString(SR.OwnsSelfOrOwner, "showDialog"), "owner");

			if (base.Visible)
				throw new InvalidOperationException(SR.GetString(SR.ShowDialogOnVisible, "showDialog"));

			if (!Enabled)
				throw new InvalidOperationException(SR.GetString(SR.ShowDialogOnDisabled, "showDialog"));

			if (!TopLevel)
				throw new InvalidOperationException(SR.GetString(SR.ShowDialogOnNonTopLevel, "showDialog"));


			if (owner != null)
			{
				owner = owner.TopLevelControl as Form;
			}

			// Setup modal frame.
			Owner = owner;
			_onClose = onclose;
			// The modal flag is reset before the dialog is shown, so a form that was shown modally
			// before starts out clean. CloseReason and DialogResult are also reset so that a
			// result left over from an earlier showing is never returned.
			state[STATE_MODAL] = false;
			CloseReason = CloseReason.None;
			DialogResult = DialogResult.None;

			if (Created)
			{
				// A form that is already created is registered again as an open window, because
				// being shown again does not go through creation.
				Application.OpenWindows?.Add(this);
			}

			// Without an onclose callback the call blocks inside ResponseManager.DoModal until the
			// dialog ends. With a callback it returns right away, still showing the modal mask,
			// and the caller receives DialogResult.None unless the form closed while it was being
			// shown.
			if (onclose == null)
			{
				// blocking modal window.
				formState[FORMSTATE_CLOSED] = false;
				formState[FORMSTATE_MODAL] = true;
				formState[FORMSTATE_MODELESS] = false;

				Visible = true;

				// Showing the form can run handlers that close or dispose it straight away. In
				// that case the modal loop is skipped and an unset result becomes Cancel.
				if (IsDisposed || formState[FORMSTATE_CLOSED])
				{
					if (DialogResult == DialogResult.None)
						DialogResult = DialogResult.Cancel;
				}
				else
				{
					var responseManager = ResponseManager.Current;
					// If there is no current response manager, the blocking dialog cannot wait, so
					// it ends with Abort.
					DialogResult = responseManager?.DoModal(this) ?? DialogResult.Abort;
				}
			}
			else
			{
				// non-blocking modal window.
				formState[FORMSTATE_CLOSED] = false;
				formState[FORMSTATE_SHOWMASK] = true;
				formState[FORMSTATE_MODAL] = false;
				formState[FORMSTATE_MODELESS] = true;

				Visible = true;

				if (IsDisposed || formState[FORMSTATE_CLOSED])
				{
					DialogResult = DialogResult.Cancel;
				}
			}
			return DialogResult;
		}

		/// <summary>
		/// Shows the form as a modal dialog box with no parent and asynchronously waits for the result.
		/// </summary>
		/// <param name="owner">The form that owns this modal form.</param>
		public System.Threading.Tasks.Task<DialogResult> ShowDialogAsync(Form owner = null)
		{
			var tcs = new System.Threading.Tasks.TaskCompletionSource<DialogResult>();
			// The callback form of ShowDialog is used so this call does not block. The task
			// completes when the dialog closes with its result, and SetResult would throw if the
			// close callback ran a second time.
			this.ShowDialog(owner, (s, r) =>
			{
				tcs.SetResult(r);
			});

			// if we're running within a ProcessRequest we continue processing the 
			// current events queue since this dialog may have been launched from
			// a button click event.
			if (Application.CurrentEvent == null)
			{
				// otherwise proceed with all the other pending events.
				Application.Update(this, null);
			}

			return tcs.Task;
		}

		/// <summary>
		/// Closes the form.
		/// <para>The Close method closes the target form, but does not dispose of it. The form and all its data can be
		/// displayed again without creating a new instance of the class. 
		/// Closing a form removes it from the Mdi parent form if it is a Mdi child form. 
		///</para>
		///<para>
		/// Applications call Close on the MDIParent form to close all of its MDIChildren. You can use Close for 
		/// any MDIChild form, or if the MDIParent form is displayed modally. Once you have forced the MDIParent 
		/// form to call Close on its MDIChildren you will not be able to call Close on the MDIParent nor will you
		/// be able to display the MDIParent form modally. 
		/// Please note that when the user clicks Close, this is also handled by the framework. The framework always 
		/// calls the Close method internally, after raising the Closing event. If you want to execute custom 
		/// shut-down code when that happens, you can override OnClosing.
		///  </para>
		/// </summary>
		public void Close()
		{
			Close(CloseReason.UserClosing);
		}
		#endregion
	}
}
