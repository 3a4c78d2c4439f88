using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing.Design;
using System.Collections;
using System.Collections.Generic;
using Wisej.Core;
using Wisej.Core.Design;
using Wisej.Base;
using Wisej.Design;
using System.Windows.Forms;
using Wisej.Web.Layout;
using System.Drawing;

namespace Wisej.Web
{
	/// <summary>
	/// Represents a Windows toolbar.
	/// </summary>
	[ToolboxItem(true)]
	[ToolboxBitmap(typeof(System.Windows.Forms.Control), "ToolBar.bmp")]
	[DefaultEvent("ButtonClick")]
	[DefaultProperty("Buttons")]
	[Designer("Wisej.Design.ToolBarDesigner, Wisej.Framework.Design, Version=3.0.0.0, Culture=neutral, PublicKeyToken=17bef35e11b84171")]
	[ApiCategory("Containers")]
	public class ToolBar : Control, IWisejControl, IWisejDesignTarget
	{
		#region Public Events

		/// <summary>
		/// Occurs when the value of the <see cref="P:AutoSize" /> property changes.
		/// </summary>
		[SRCategory("CatPropertyChanged")]
		[SRDescription("ControlOnAutoSizeChangedDescr")]
		[Browsable(true)]
		[EditorBrowsable(EditorBrowsableState.Always)]
		new public event EventHandler AutoSizeChanged
		{
			add { base.AutoSizeChanged += value; }
			remove { base.AutoSizeChanged -= value; }
		}

		/// <summary>
		/// Occurs when the <see cref="E:ImeModeChanged" /> property value changes.
		/// </summary>
		[Browsable(false)]
		[EditorBrowsable(EditorBrowsableState.Never)]
		new public event EventHandler ImeModeChanged
		{
			add { base.ImeModeChanged += value; }
			remove { base.ImeModeChanged -= value; }
		}

		/// <summary>
		/// Occurs when the value of the <see cref="E:TextChanged" /> property changes.
		/// </summary>
		[Browsable(false)]
		[EditorBrowsable(EditorBrowsableState.Never)]
		new public event EventHandler TextChanged
		{
			add { base.TextChanged += value; }
			remove { base.TextChanged -= value; }
		}

		/// <summary>
		/// Occurs when the <see cref="E:Padding" /> property value changes.
		/// </summary>
		[Browsable(false)]
		[EditorBrowsable(EditorBrowsableState.Never)]
		new public event EventHandler PaddingChanged
		{
			add { base.PaddingChanged += value; }
			remove { base.PaddingChanged -= value; }
		}

		/// <summary>
		/// Occurs when the toolbar control raises an event.
		/// </summary>
		[SRCategory("CatBehavior")]
		[SRDescription("ToolBarButtonClickDescr")]
		public event ToolBarButtonClickEventHandler ButtonClick
		{
			add { AddHandler(nameof(ButtonClick), value); }
			remove { RemoveHandler(nameof(ButtonClick), value); }
		}

		/// <summary>
		/// Occurs when a drop-down type <see cref="P:ToolBarButton" /> is clicked.
		/// </summary>
		[SRCategory("CatBehavior")]
		[SRDescription("ToolBarButtonDropDownDescr")]
		public event ToolBarButtonClickEventHandler ButtonDropDown
		{
			add { AddHandler(nameof(ButtonDropDown), value); }
			remove { RemoveHandler(nameof(ButtonDropDown), value); }
		}

		#endregion

		#region Public Methods
		
		/// <summary>
		/// Raises the <see cref="ButtonClick" /> event.
		/// </summary>
		/// <param name="e">A <see cref="ToolBarButtonClickEventArgs" /> that contains the event data.</param>
		[SRCategory("CatBehavior")]
		[SRDescription("ToolBarButtonClickDescr")]
		protected internal virtual void OnButtonClick(ToolBarButtonClickEventArgs e)
		{
			// A click must name its button; the argument name "button" is reported even though the
			// check is on e.Button.
			if (e.Button == null)
			{
				throw new ArgumentNullException("button");
			}
			// Handlers are stored in the Events list under the event name, the same key AddHandler
			// uses.
			var onClick = (ToolBarButtonClickEventHandler)(Events[nameof(ButtonClick)]);
			if (onClick != null) onClick(this, e);
		}

		/// <summary>
		/// Raises the <see cref="ButtonDropDown" /> event.
		/// </summary>
		/// <param name="e">A <see cref="ToolBarButtonClickEventArgs" /> that contains the event data.</param>
		protected virtual void OnButtonDropDown(ToolBarButtonClickEventArgs e)
		{
			var onDropDown = (ToolBarButtonClickEventHandler)(Events[nameof(ButtonDropDown)]);
			if (onDropDown != null) onDropDown(this, e);
		}

		/// <summary>
		/// Updates all the buttons when the enabled state changes.
		/// </summary>
		protected override void OnEnabledChanged(EventArgs e)
		{
			base.OnEnabledChanged(e);
			// ButtonCount is checked instead of Buttons so a toolbar without buttons does not
			// create an empty collection.
			if (ButtonCount > 0)
			{
				foreach (ToolBarButton button in Buttons)
				{
					button.Update();
				}
			}
		}

		/// <summary>
		/// Passes the bindingContext to all the buttons.
		/// </summary>
		protected override void OnBindingContextChanged(EventArgs e)
		{
			base.OnBindingContextChanged(e);

			if (ButtonCount > 0)
			{
				for (int i = 0; i < Buttons.Count; i++)
				{
					Buttons[i].OnParentBindingContextChanged(e);
				}
			}
		}
		#endregion

		#region Private Fields

		private Size requestedSize;
		private BorderStyle _borderStyle;
		private ToolBarButtonCollection _buttons;
		internal ImagePropertySettings _imageSettings;
		private bool _showToolTips = true;
		private ToolBarTextAlign _textAlign;
		private bool _autoOverflow = true;

		#endregion

		#region Construtor

		/// <summary>
		/// ToolBar Constructor
		/// </summary>
		public ToolBar()
		{
			// requestedSize must be seeded before AutoSize and Dock are set, because those
			// settings can trigger a layout that reads it.
			requestedSize = DefaultSize;
			base.AutoSize = true;
			TabStop = false;
			Dock = DockStyle.Top;
			CausesValidation = false;
			SetAutoSizeMode(AutoSizeMode.GrowAndShrink);
		}

		#endregion

		#region Public Properties

		/// <summary>
		/// Gets or sets whether buttons can be moved or not.
		/// </summary>
		[DefaultValue(false)]
		[Browsable(false)]
		[EditorBrowsable(EditorBrowsableState.Never)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public override bool Movable
		{
			get { return false; }
			set {; }
		}

		/// <summary>
		/// Gets or sets whether a control can be resized from the top, right, bottom and/or left edges.
		/// </summary>
		[Browsable(false)]
		[EditorBrowsable(EditorBrowsableState.Never)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public override AnchorStyles ResizableEdges
		{
			get { return AnchorStyles.None; }
			set {; }
		}

		/// <summary>
		/// Gets or sets a value indicating whether the toolbar should automatically resize based on its contents.
		/// </summary>
		/// <returns>
		/// true if the control can be resized using the MinimumSize and MaximumSize properties; otherwise, false. The default is true.
		/// </returns>
		[Browsable(true)]
		[DefaultValue(true)]
		[EditorBrowsable(EditorBrowsableState.Always)]
		[SRCategory("CatBehavior")]
		[SRDescription("ToolBarAutoSizeDescr")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
		public override bool AutoSize
		{
			get { return base.AutoSize; }
			set
			{
				if (base.AutoSize != value)
				{
					base.AutoSize = value;
					// update the buttons, we need to reposition all 
					// the spacer buttons when we let go of the auto size.
					if (!DesignMode)
					{
						// Each button is refreshed so spacer buttons are placed again after
						// AutoSize changes; the designer is skipped.
						foreach (ToolBarButton button in Buttons)
						{
							button.Update();
						}
					}
				}
			}
		}

		/// <summary>
		/// Gets or sets the border style of the toolbar.
		/// </summary>
		[DefaultValue(BorderStyle.None)]
		[SRCategory("CatAppearance")]
		[SRDescription("ToolBarBorderStyleDescr")]
		public BorderStyle BorderStyle
		{
			get { return _borderStyle; }
			set
			{
				if (_borderStyle != value)
				{
					_borderStyle = value;
					Update();
				}
			}
		}

		/// <summary>
		/// Gets the collection of buttons of the toolbar.
		/// </summary>
		[Localizable(true)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		[SRCategory("CatBehavior")]
		[SRDescription("ToolBarButtonsDescr")]
		public ToolBarButtonCollection Buttons
		{
			get
			{
				if (_buttons == null)
				{
					_buttons = new ToolBarButtonCollection(this);
				}
				return _buttons;
			}
		}

		/// <summary>
		/// Gets the number of buttons in the toolbar.
		/// </summary>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public int ButtonCount
		{
			get
			{
				return _buttons != null ? _buttons.Count : 0;
			}
		}

		/// <summary>
		/// Gets the default size of the toolbar.
		/// </summary>
		protected override Size DefaultSize
		{
			get
			{
				// The height is never below 26 pixels, even if the theme reports a smaller
				// default.
				return new Size(100, Math.Max(GetDefaultHeight(), 26));
			}
		}

		/// <summary>
		/// Gets or sets a value indicating whether the toolbar causes validation to be performed.
		/// </summary>
		[DefaultValue(false)]
		[SRCategory("CatBehavior")]
		[SRDescription("ToolBarCausesValidationDescr")]
		public new bool CausesValidation
		{
			get { return base.CausesValidation; }
			set { base.CausesValidation = value; }
		}

		/// <summary>
		/// Gets or sets which edge of the parent container a control should be docked to.
		/// By default the toolbar auto sizes itself and adjusts according to its
		/// size in the parent container. To prevent this use DockStyle.None.
		/// </summary>
		[DefaultValue(DockStyle.Top)]
		[Localizable(true)]
		[SRCategory("CatLayout")]
		[SRDescription("ControlDockDescr")]
		public override DockStyle Dock
		{
			get { return base.Dock; }
			set { base.Dock = value; }
		}

		/// <summary>
		/// Gets or sets the ImageList that contains the icons to be displayed on the buttons of the toolbar.
		/// </summary>
		[SRCategory("CatBehavior")]
		[SRDescription("ToolBarImageListDescr")]
		[DefaultValue(null)]
		public ImageList ImageList
		{
			get { return _imageSettings != null ? _imageSettings.ImageList : null; }
			set { ImageSettings.ImageList = value; }
		}

		/// <summary>
		/// The ImageIndexer that handles the images for this toolbar.
		/// </summary>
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
		/// Gets/Sets the IME mode of a control.
		/// </summary>
		[Browsable(false)]
		[EditorBrowsable(EditorBrowsableState.Never)]
		public new ImeMode ImeMode
		{
			get
			{
				return base.ImeMode;
			}
			set
			{
				base.ImeMode = value;
			}
		}

		/// <summary>
		/// Gets or sets a value indicating whether to show ToolTips for the buttons on the toolbar.
		/// </summary>
		[DefaultValue(true)]
		[Localizable(true)]
		[SRCategory("CatBehavior")]
		[SRDescription("ToolBarShowToolTipsDescr")]
		public bool ShowToolTips
		{
			get { return _showToolTips; }
			set
			{
				if (_showToolTips != value)
				{
					_showToolTips = value;
					if (!DesignMode)
					{
						foreach (ToolBarButton button in Buttons)
						{
							button.Update();
						}
					}
				}
			}
		}

		/// <summary>
		/// This property is not relevant for this class.
		/// </summary>
		[Browsable(false)]
		[EditorBrowsable(EditorBrowsableState.Never)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[Localizable(true)]
		[SRCategory("CatAppearance")]
		[SRDescription("ControlTextDescr")]
		public override string Text
		{
			get { return base.Text; }
			set { base.Text = value; }
		}

		/// <summary>
		/// Gets or sets a value indicating whether the text label for a button on the toolbar should be drawn underneath the button image or grouped to the right of the image.
		/// TextAlign will apply to the whole bar not just to individual buttons.
		/// </summary>
		[DefaultValue(ToolBarTextAlign.Underneath)]
		[Localizable(true)]
		[SRCategory("CatAppearance")]
		[SRDescription("ToolBarTextAlignDescr")]
		public ToolBarTextAlign TextAlign
		{
			get { return _textAlign; }
			set
			{
				if (_textAlign != value)
				{
					_textAlign = value;

					foreach (ToolBarButton button in Buttons)
					{
						button.Update();
					}
					Update();
				}
			}
		}

		/// <summary>
		/// Gets or sets a value indicating whether overflow items are automatically shown at the edge of the toolbar.
		/// Overflow items are items added to the toolbar that don't fit within its bounds.
		/// </summary>
		/// <returns>true if overflow items are automatically shown at the edge of the toolbar; otherwise, false.
		///  The default is true.</returns>
		[DefaultValue(true)]
		[SRDescription("ToolBarAutoOverflowDescr")]
		public bool AutoOverflow
		{
			get { return _autoOverflow; }
			set
			{
				if (_autoOverflow != value)
				{
					_autoOverflow = value;
					Update();
				}

			}
		}

		#endregion

		#region Internal Methods

		/// <summary>
		/// Returns true when the active control should validate and any pending changes
		/// are posted before sending the event.
		/// </summary>
		protected internal bool ValidateActiveControl()
		{
			bool validatedControlAllowsFocusChange = false;
			bool validated = ValidateActiveControl(out validatedControlAllowsFocusChange, false);

			// The event goes ahead only when validation was not cancelled and either the active
			// control validated or it allows the focus to move away.
			return !ValidationCancelled && (validated | validatedControlAllowsFocusChange);
		}

		#endregion

		#region Protected Methods

		/// <summary>
		/// Releases the unmanaged resources used by the <see cref="T:System.Windows.Forms.Control" />  and optionally releases the managed resources.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			// Unregistered before the collection is cleared and set to null, so the registry entry
			// for this list is removed while the reference still exists.
			ComponentManager.Unregister((IList)_buttons);

			if (disposing && _buttons != null)
			{
				// Clearing with dispose detaches and disposes every button the toolbar owns.
				_buttons.Clear(true);
				_buttons = null;
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// Computes the optimal size for the control inside a container based on the specified bounding area.
		/// </summary>
		/// <param name="proposedSize">A <see cref="T:System.Drawing.Size" /> that represents the area to compute within.</param>
		/// <returns>
		/// A <see cref="T:System.Drawing.Size" /> that represents the preferred size for the current control.
		/// </returns>
		internal override Size GetPreferredSizeCore(Size proposedSize)
		{
			// Starts from the last size set through SetBoundsCore or the client metrics; a
			// dimension the layout engine stretches takes the proposed value instead, unless that
			// value is int.MaxValue, meaning unconstrained.
			var preferred = requestedSize;

			if (proposedSize.Width != int.MaxValue
				&& LayoutEngine.IsWidthDynamic(this))
				preferred.Width = proposedSize.Width;

			if (proposedSize.Height != int.MaxValue
				&& LayoutEngine.IsHeightDynamic(this))
				preferred.Height = proposedSize.Height;

			return preferred;
		}

		/// <summary>
		/// Performs the work of setting the specified bounds of this control.
		/// </summary>
		/// <param name="x">The new <see cref="P:System.Windows.Forms.Control.Left" /> property value of the control.</param>
		/// <param name="y">The new <see cref="P:System.Windows.Forms.Control.Top" /> property value of the control.</param>
		/// <param name="width">The new <see cref="P:System.Windows.Forms.Control.Width" /> property value of the control.</param>
		/// <param name="height">The new <see cref="P:System.Windows.Forms.Control.Height" /> property value of the control.</param>
		/// <param name="specified">A bitwise combination of the <see cref="T:System.Windows.Forms.BoundsSpecified" /> values.</param>
		protected override void SetBoundsCore(int x, int y, int width, int height, BoundsSpecified specified)
		{
			// Only the dimensions named in specified are recorded, so a move that changes only x
			// or y leaves the requested size alone.
			if ((specified & BoundsSpecified.Height) != 0)
				requestedSize.Height = height;

			if ((specified & BoundsSpecified.Width) != 0)
				requestedSize.Width = width;

			base.SetBoundsCore(x, y, width, height, specified);
		}

		#endregion

		#region Public Methods

		/// <summary>
		/// Returns a <see cref="T:System.String" /> containing the name of the toolbar and the number of its buttons.
		/// </summary>
		public override string ToString()
		{
			return base.ToString() + ", Buttons.Count: " + ButtonCount;
		}

		#endregion

		#region Private Properties

		string IWisejControl.AppearanceKey
		{
			// Falls back to the "toolbar" appearance when none is set.
			get { return AppearanceKey == null ? "toolbar" : AppearanceKey; }
		}
		
		#endregion

		#region Private Methods

		void ProcessExecuteWebEvent(WisejEventArgs e)
		{
			ToolBarButton button = e.Parameters.ToolButton;
			// Clicks on hidden or disabled buttons are dropped, since the client may send an event
			// for a button that changed state on the server.
			if (button != null && button.Visible && button.Enabled)
			{
				bool show = button.AutoShowLoader;
				// The loader is turned on only for buttons that ask for it, and the finally block
				// turns it off even when the click handler throws.
				if (show)
					Application.ShowLoaderInternal = true;

				try
				{
					// With CausesValidation on, the click is skipped when the active control fails
					// validation.
					if (!CausesValidation || ValidateActiveControl())
						button.PerformClick();
				}
				finally
				{
					if (show)
						Application.ShowLoader = false;
				}
			}
		}

		void ProcessOpenWebEvent(WisejEventArgs e)
		{
			ToolBarButton button = e.Parameters.ToolButton;
			if (button != null)
			{
				this.OnButtonDropDown(new ToolBarButtonClickEventArgs(button));
			}
		}

		void UpdateMetrics(dynamic metrics)
		{
			// Client measurements are applied only while AutoSize is on; a dimension the layout
			// engine stretches (docked or anchored on both sides) is left to the parent.
			if (metrics != null && AutoSize)
			{
				if (!LayoutEngine.IsWidthDynamic(this))
				{
					// A missing or zero width from the client is ignored, so the toolbar keeps its
					// current width instead of collapsing.
					var width = Convert.ToInt32(metrics?.width ?? 0);
					if (width > 0 && this.Width != width)
					{
						if (this.Parent is TableLayoutPanel)
						{
							// if we are inside a tablelayout we shrink down only - do not expand.
							// the requestedSize.Width is the max size the control will request to
							// the parent container.
							if (width < requestedSize.Width)
							{
								requestedSize.Width = width;

								// call native setters in DesignMode.
								if (this.DesignMode)
									TypeDescriptor.GetProperties(this)["Width"].SetValue(this, width);
								else
									this.Width = width;
							}
						}
						else
						{
							// Outside a table layout the client measurement becomes the size
							// reported by GetPreferredSizeCore, so later layouts keep it.
							requestedSize.Width = width;

							// call native setters in DesignMode.
							if (this.DesignMode)
								TypeDescriptor.GetProperties(this)["Width"].SetValue(this, width);
							else
								this.Width = width;
						}
					}
				}

				if (!LayoutEngine.IsHeightDynamic(this))
				{
					// A missing or zero height from the client is ignored, so the current height
					// is kept.
					var height = Convert.ToInt32(metrics?.height ?? 0);
					if (height > 0 && this.Height != height)
					{
						if (this.Parent is TableLayoutPanel)
						{
							// if we are inside a tablelayout we shrink down only - do not expand.
							// the requestedSize.Height is the max size the control will request to
							// the parent container.

							if (height < requestedSize.Height)
							{
								requestedSize.Height = height;

								if (this.DesignMode)
									TypeDescriptor.GetProperties(this)["Height"].SetValue(this, height);
								else
									this.Height = height;
							}
						}
						else
						{
							requestedSize.Height = height;
							this.Height = height;

							if (this.DesignMode)
								TypeDescriptor.GetProperties(this)["Height"].SetValue(this, height);
							else
								this.Height = height;

						}
					}
				}
			}
		}

		#endregion

		#region Web

		/// <summary>
		/// Called when an event is raised on the client side.
		/// </summary>
		/// <param name="e">A <see cref="WisejEventArgs"></see> object that contains the event data.</param>
		/// <remarks>The base class calls the events handlers with this method. Implements this method when you need to handle multiple client side events.</remarks>
		protected override void OnWebEvent(WisejEventArgs e)
		{
			// Client events handled here return without reaching the base class; any other type
			// falls through to base.OnWebEvent.
			switch (e.Type)
			{
				case "execute":
					this.ProcessExecuteWebEvent(e);
					return;
				case "open":
					this.ProcessOpenWebEvent(e);
					return;
				case "updateMetrics":
					this.UpdateMetrics(e.Parameters.Metrics);
					return;
			}

			base.OnWebEvent(e);
		}

		/// <summary>
		/// Adds the control's references.
		/// </summary>
		/// <param name="items"></param>
		protected override void OnAddReferences(IList items)
		{
			base.OnAddReferences(items);
			// The collection is added as a reference so the client can resolve the button ids sent
			// in config.buttons.
			items.Add(Buttons);
		}

		/// <summary>
		/// Called when the component is rendered.
		/// </summary>
		/// <remarks>Override this method in subclasses to set custom properties on the config object.</remarks>
		protected override void OnWebRender(dynamic config)
		{
			base.OnWebRender((object)config);

			IWisejComponent self = this;
			config.className = "wisej.web.ToolBar";
			config.padding = Padding;
			config.borderStyle = BorderStyle;
			config.overflowHandling = this.AutoOverflow;
			// Docking to the left or right renders the bar vertically; every other Dock value,
			// including None and Fill, renders it horizontally.
			config.orientation = Dock == DockStyle.Left || Dock == DockStyle.Right ? "vertical" : "horizontal";

			// In design mode the buttons are re-rendered whenever the toolbar itself is new or
			// dirty, because the designer draws them from full configs; at run time only the
			// collection's own dirty flag counts.
			if (self.DesignMode)
			{
				if (self.IsNew || self.IsDirty)
				{
					config.buttons = Buttons.Render();
				}
			}
			else
			{
				if (self.IsNew || Buttons.IsDirty)
				{
					config.buttons = Buttons.Render();
				}

				// These events are wired only at run time, so the designer never sends execute,
				// open or updateMetrics through this path.
				config.wiredEvents.Add("execute(ToolButton)", "open(ToolButton)", "updateMetrics(Metrics)");
			}
		}
		#endregion

		#region IWisejDesignTarget

		bool IWisejDesignTarget.DesignerWndProc(ref Message m)
		{
			const int WM_LBUTTONDOWN = 0x201; // left click
			if (m.Msg == WM_LBUTTONDOWN)
			{
				var value = (int)m.LParam.ToInt64();
				return this.SelectClickedItem(value);
			}
			return false;
		}

		/// <summary>
		/// Gets or sets the designer-selected child component.
		/// </summary>
		IWisejComponent DesignItem
		{
			get
			{
				return (IWisejComponent)this.UserData.DesignItem;
			}
			set
			{
				// The toolbar is redrawn only when the selected child actually changes.
				if (this.DesignItem != value)
				{
					this.UserData.DesignItem = value;
					this.Update();
				}
			}
		}

		private bool SelectClickedItem(int lParam)
		{
			// The designer passes the click point packed into LParam: low 16 bits are x, high 16
			// bits are y, each cast to short so negative coordinates keep their sign. For example
			// 0x00140032 gives x = 50, y = 20.
			var x = (short)(lParam & 0xFFFF);
			var y = (short)((lParam >> 16) & 0xFFFF);

			var location = new Point(x, y);
			var component = this.FindDesignChildComponent(location);
			if (component != null && this.Site != null)
			{
				var selectionService = (ISelectionService)this.Site.GetService(typeof(ISelectionService));
				// A child button is selected only when the toolbar itself is already selected, so
				// the first click selects the toolbar and the next one selects the button under
				// the mouse.
				if (selectionService != null && selectionService.GetComponentSelected(this))
				{
					// Removing before adding keeps a single subscription no matter how many times
					// a child gets selected.
					selectionService.SelectionChanged -= this.OnDesignComponentSelectionChanged;
					selectionService.SelectionChanged += this.OnDesignComponentSelectionChanged;
					selectionService.SetSelectedComponents(new IWisejComponent[] { component });
					this.DesignItem = component;
					return true;
				}
			}

			// deselect.
			this.DesignItem = null;
			return false;
		}

		private void OnDesignComponentSelectionChanged(object server, EventArgs e)
		{
			// When the designer selection changes while a child is remembered and the toolbar is
			// selected, the child is selected again and the remembered item is cleared.
			var childSelected = this.DesignItem;
			if (childSelected != null && this.Site != null)
			{
				var selectionService = (ISelectionService)this.Site.GetService(typeof(ISelectionService));
				if (selectionService != null && selectionService.GetComponentSelected(this))
				{
					this.DesignItem = null;
					selectionService.SetSelectedComponents(new IWisejComponent[] { childSelected });
				}
			}
		}

		void IWisejControl.SetDesignMetrics(dynamic metrics)
		{
			if (metrics != null)
			{
				if (AutoSize)
				{
					this.UpdateMetrics(metrics);
				}

				// Each item metric carries an id and a rect from the client; the rect becomes the
				// child's DesignRect, which the hit test on mouse clicks uses.
				if (metrics?.itemMetrics != null)
				{
					foreach (dynamic item in (object[])metrics.itemMetrics)
					{
						var id = item.id;
						var rect = item.rect;
						IWisejComponent component = this.FindDesignChildComponent(id);
						if (component != null)
						{
							var designRect = new Rectangle(
								(int)rect.left,
								(int)rect.top,
								(int)rect.width,
								(int)rect.height);
							component.DesignRect = designRect;
						}
					}
				}
			}
		}

		private IWisejComponent FindDesignChildComponent(string id)
		{
			foreach (IWisejComponent child in this.Buttons)
			{
				if (child.Id == id)
					return child;
				else if (child is ToolBarControl toolDiv && ((IWisejComponent)toolDiv.Control)?.Id == id)
					return toolDiv.Control;
			}

			// not found.
			return null;
		}

		private IWisejComponent FindDesignChildComponent(Point location)
		{
			IWisejComponent component = null;
			foreach (IWisejComponent child in this.Buttons)
			{
				// The first button whose design rectangle contains the point wins, so with
				// overlapping rectangles the earlier button is chosen.
				if (child.DesignRect.Contains(location))
				{
					component = child;
					break;
				}
			}

			return component;
		}

		#endregion

		/// <summary>
		/// Represents a collection of <see cref="ToolBarButton"/> objects.
		/// </summary>
		/// <remarks>
		/// <para>The <see cref="T:System.Windows.Forms.ToolBarButtonCollection"/> is an editor in <see cref="T:System.Windows.Forms.Design.WindowsFormsDesign.Design.ToolBarDesigner"/>. In the Properties window, you can use the <b>Buttons</b> property for adding, removing, or selecting the attributes of the current buttons.</para>
		/// </remarks>
		[ApiCategory("Containers/ToolBar")]
		[Editor("Wisej.Design.ToolBarButtonCollectionEditor, Wisej.Framework.Design, Version=3.0.0.0, Culture=neutral, PublicKeyToken=17bef35e11b84171", "System.Drawing.Design.UITypeEditor, System.Drawing, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")]
		[ListBindable(false)]
		public class ToolBarButtonCollection : IList, ICollection
		{
			ToolBar owner;
			Wisej.Core.SynchronizedList<ToolBarButton> buttons;

			/// <summary>
			/// Initializes a new instance of the <see cref="T:System.Windows.Forms.ToolBarButtonCollection" /> class and assigns it to the specified owner.
			/// </summary>
			/// <param name="owner">The <see cref="T:System.Windows.Forms.ToolBar" /> that owns the <see cref="T:System.Windows.Forms.ToolBarButton" /> objects in this collection.</param>
			/// <exception cref="T:System.ArgumentNullException">The <paramref name="owner" /> is null.</exception>
			public ToolBarButtonCollection(ToolBar owner)
			{
				if (owner == null)
				{
					throw new ArgumentNullException("owner");
				}

				this.owner = owner;
				IsNew = true;
				buttons = new Core.SynchronizedList<ToolBarButton>(-1, null, this);
			}

			internal bool IsDirty { get; set; }

			internal bool IsNew { get; set; }

			/// <summary>
			/// Gets the number of buttons in the collection.
			/// </summary>
			/// <value>
			/// The number of buttons in the collection.
			/// </value>
			[Browsable(false)]
			[EditorBrowsable(EditorBrowsableState.Never)]
			public int Count
			{
				get { return buttons.Count; }
			}

			/// <summary>
			/// Gets a value indicating whether the <see cref="T:System.Windows.Forms.ToolBar.ToolBarButtonCollection" /> is read-only.
			/// </summary>
			/// <value>This property always returns false.</value>
			public virtual bool IsReadOnly
			{
				get { return false; }
			}

			/// <summary>
			/// Gets or sets the <see cref="ToolBarButton"/> at the specified indexed location.
			/// </summary>
			/// <param name="index">The index of the item to retrieve.</param>
			/// <exception cref="T:System.ArgumentException">The <paramref name="index" /> is outside the valid range of indexes for the collection.</exception>
			/// <exception cref="T:System.ArgumentNullException">The <see cref="T:System.Windows.Forms.ToolBarButton" /> assigned to the property is null.</exception>
			/// <exception cref="T:System.ArgumentException">
			///   <paramref name="index" /> is outside the valid range of indexes for the collection.
			/// 
			/// -or-The <see cref="T:System.Windows.Forms.ToolBarButton" /> assigned to the property is not null and already exists in the collection.</exception>
			public virtual ToolBarButton this[int index]
			{
				get
				{
					return buttons[index];
				}
				set
				{
					if (value == null)
					{
						throw new ArgumentNullException("value");
					}

					// Assigning the button already at this index does nothing and does not mark
					// the collection dirty.
					if (buttons[index] == value)
					{
						// no need to go any further. Value and key have not changed.
						return;
					}

					// A button already owned by this toolbar is accepted, so the same instance can
					// appear more than once; a button owned by another toolbar is rejected.
					if (value.Parent != owner && value.Parent != null)
					{
						throw new ArgumentException(SR.GetString("ObjectHasParent"), "value");
					}

					if (index < 0 || index >= buttons.Count)
					{
						throw new ArgumentOutOfRangeException("index", SR.GetString("InvalidArgument", "index", index));
					}

					// detach
					buttons[index].Parent = null;

					// add the new value
					value.Parent = owner;

					// set new, or replace an existing value
					buttons[index] = value;

					IsDirty = true;
					owner.Update();
				}
			}

			/// <summary>
			/// Gets or sets the <see cref="ToolBarButton"/> with the specified key.
			/// </summary>
			/// <param name="name">The name of the toolbar button to locate in the collection.</param>
			/// <returns>
			/// The <see cref="ToolBarButton"/> with the specified key.
			/// </returns>
			public virtual ToolBarButton this[string name]
			{
				get
				{
					var index = this.IndexOfKey(name);
					return index < 0 ? null : this[index];
				}
			}

			/// <summary>
			/// Adds a new <see cref="ToolBarButton" /> to the end of the collection with the specified text label.
			/// </summary>
			/// <param name="text">The text label of the <see cref="T:System.Windows.Forms.ToolBarButton" /> to add.</param>
			/// <returns>
			/// The newly added <see cref="T:System.Windows.Forms.ToolBarButton" />.
			/// </returns>
			public virtual ToolBarButton Add(string text)
			{
				var button = new ToolBarButton { Text = text };
				Add(button);
				return button;
			}

			/// <summary>
			/// Adds the specified <see cref="ToolBarButton" /> to the end of the collection.
			/// </summary>
			/// <param name="button">The <see cref="T:System.Windows.Forms.ToolBarButton" /> to add to the collection.</param>
			/// <returns>
			/// The zero-based index value of the item that was added to the collection.
			/// </returns>
			/// <exception cref="T:System.ArgumentNullException">The <paramref name="button" /> is null.</exception>
			/// <exception cref="T:System.ArgumentException">
			///   <paramref name="button" /> already exists in the collection or the <see cref="T:System.Windows.Forms.ToolBar" /> already has a parent control.</exception>
			public virtual int Add(ToolBarButton button)
			{
				if (button == null)
				{
					throw new ArgumentNullException("button");
				}

				if (button.Parent != owner && button.Parent != null)
				{
					throw new ArgumentException(SR.GetString("ObjectHasParent"), "button");
				}

				// The button is appended before its Parent is set, so the collection already holds
				// it when the parent changes.
				buttons.Add(button);
				button.Parent = owner;

				IsDirty = true;
				owner.Update();

				// Count - 1 is the new index because Add always appends; an empty collection
				// returns 0 after the first add.
				return Count - 1;
			}

			/// <summary>
			/// Adds an array of <see cref="ToolBarButton" /> to the end of the collection.
			/// </summary>
			/// <param name="buttons">An array of <see cref="T:System.Windows.Forms.ToolBarButton" /> objects to add to the collection.</param>
			/// <exception cref="T:System.ArgumentNullException">The <paramref name="buttons" /> is null.</exception>
			public virtual void AddRange(ToolBarButton[] buttons)
			{
				if (buttons == null)
				{
					throw new ArgumentNullException("buttons");
				}
				for (int i = 0; i < buttons.Length; i++)
				{
					Add(buttons[i]);
				}
			}

			/// <summary>
			/// Determines whether the specified button is located in the collection.
			/// </summary>
			/// <param name="button">A <see cref="T:System.Windows.Forms.ToolBarButton" /> representing the button to locate in the collection.</param>
			/// <returns><see langword="true" /> if the <see cref="T:System.Windows.Forms.ToolBarButton" /> is in the collection; otherwise, <see langword="false" />.</returns>
			public bool Contains(ToolBarButton button)
			{
				return IndexOf(button) > -1;
			}

			/// <summary>
			/// Determines whether the collection contains a button with the specified key.
			/// </summary>
			/// <param name="key">The key to locate in the collection.</param>
			/// <returns>
			///   <see langword="true" /> if the collection contains a button with the specified key; otherwise, <see langword="false" />.
			/// </returns>
			public virtual bool ContainsKey(string key)
			{
				return IndexOfKey(key) > -1;
			}

			/// <summary>
			/// Retrieves the index within the collection of the specified <see cref="ToolBarButton" />.
			/// </summary>
			/// <param name="button">A <see cref="T:System.Windows.Forms.ToolBarButton" /> representing the button to search for in the collection.</param>
			/// <returns>
			/// The index of the <see cref="T:System.Windows.Forms.ToolBarButton" /> in the collection; otherwise, -1.
			/// </returns>
			public int IndexOf(ToolBarButton button)
			{
				return buttons.IndexOf(button);
			}

			/// <summary>
			/// Gets the index of the first occurrence of a toolbar button with the specified key.
			/// </summary>
			/// <param name="key">The name of the toolbar button to locate in the collection.</param>
			/// <returns>
			/// The zero-based index of the first occurrence of a toolbar button with the specified key; otherwise, or -1 if it cannot be found in the collection.
			/// </returns>
			public virtual int IndexOfKey(string key)
			{
				// Names are matched ignoring case, and the first match wins when names repeat.
				return this.buttons.FindIndex((o) => string.Equals(o.Name, key, StringComparison.InvariantCultureIgnoreCase));
			}

			/// <summary>
			/// Inserts the specified <see cref="ToolBarButton" /> into the collection at the specified location.
			/// </summary>
			/// <param name="index">The zero-based index location where the <see cref="T:System.Windows.Forms.ToolBarButton" /> will be inserted.</param>
			/// <param name="button">A <see cref="T:System.Windows.Forms.ToolBarButton" /> representing the button to insert into the collection.</param>
			/// <exception cref="T:System.ArgumentNullException">The <paramref name="button" /> is null.</exception>
			/// <exception cref="T:System.IndexOutOfRangeException">
			///   <paramref name="index" /> is less than zero.
			/// 
			/// -or-
			///   <paramref name="index" />  &gt; <see cref="P:System.Windows.Forms.ToolBar.ToolBarButtonCollection.Count" />.</exception>
			/// <exception cref="T:System.ArgumentException">
			///   <paramref name="button" /> already exists in the collection.
			/// 
			/// -or-The <see cref="T:System.Windows.Forms.ToolBarButton" /> has a parent control.</exception>
			public virtual void Insert(int index, ToolBarButton button)
			{
				if (button == null)
				{
					throw new ArgumentNullException("button");
				}

				if (button.Parent != owner && button.Parent != null)
				{
					throw new ArgumentException(SR.GetString("ObjectHasParent"), "value");
				}

				if (index < 0 || index > Count)
				{
					throw new ArgumentOutOfRangeException("index", SR.GetString("InvalidArgument", "index", index));
				}

				// Here Parent is set before inserting, the opposite of Add. index may equal Count,
				// which appends at the end.
				button.Parent = owner;
				buttons.Insert(index, button);

				IsDirty = true;
				owner.Update();
			}

			/// <summary>
			/// Removes all buttons from the collection.
			/// </summary>
			public virtual void Clear()
			{
				Clear(false);
			}

			/// <summary>
			/// Removes all buttons from the collection and optionally disposes them.
			/// </summary>
			/// <param name="dispose">Indicates whether the removed buttons should be disposed.</param>
			public virtual void Clear(bool dispose)
			{
				ToolBarButton[] children = null;
				// The buttons are copied before the list is emptied, so they can be disposed after
				// they leave the collection.
				if (dispose)
					children = buttons.ToArray();

				buttons.Clear();

				if (dispose)
				{
					if (children != null && children.Length > 0)
					{
						foreach (var child in children)
						{
							// Buttons that were already disposed are skipped so Dispose is not
							// called on them a second time.
							if (!child.IsDisposed)
							{
								child.Parent = null;
								child.Dispose();
							}
						}
					}
				}

				IsDirty = true;
				owner.Update();
			}

			/// <summary>
			/// Removes the specified <see cref="ToolBarButton" /> from the collection.
			/// </summary>
			/// <param name="button">A <see cref="T:System.Windows.Forms.ToolBarButton" /> representing the button to remove from the collection.</param>
			/// <exception cref="T:System.ArgumentNullException">The <paramref name="button" /> is null.</exception>
			public virtual void Remove(ToolBarButton button)
			{
				if (button == null)
				{
					throw new ArgumentNullException("button");
				}

				// A button that is not in the collection still has its Parent cleared, and the
				// collection is still marked dirty.
				button.Parent = null;
				buttons.Remove(button);
				IsDirty = true;
				owner.Update();
			}

			/// <summary>
			/// Removes the <see cref="ToolBarButton" /> at the specified index within the collection.
			/// </summary>
			/// <param name="index">The zero-based index of the item to remove.</param>
			/// <exception cref="T:System.IndexOutOfRangeException">
			///   <paramref name="index" /> is less than zero.
			/// -or-
			///   <paramref name="index" /> is equal to or greater than the number of items in the collection.</exception>
			public virtual void RemoveAt(int index)
			{
				if (index < 0 || index >= Count)
				{
					throw new ArgumentOutOfRangeException("index", SR.GetString("InvalidArgument", "index", index));
				}
				// RemoveAt checks the range itself so callers get ArgumentOutOfRangeException
				// rather than an error from the list.
				Remove(this[index]);
			}

			/// <summary>
			/// Removes the <see cref="ToolBarButton" /> with the specified key from the collection.
			/// </summary>
			/// <param name="key">The name of the <see cref="T:System.Windows.Forms.ToolBarButton" /> to remove from the collection.</param>
			public virtual void RemoveByKey(string key)
			{
				int index = IndexOfKey(key);
				if (index > -1)
				{
					RemoveAt(index);
				}
			}

			/// <summary>
			/// Returns an enumerator of the collection.
			/// </summary>
			/// <returns>A <see cref="T:System.Collections.IEnumerator" /> for the items in the collection.</returns>
			public IEnumerator GetEnumerator()
			{
				return buttons.GetEnumerator();
			}

			#region IList interface

			bool IList.IsFixedSize
			{
				get { return false; }
			}

			object ICollection.SyncRoot
			{
				get { return this; }
			}

			bool ICollection.IsSynchronized
			{
				// This reports true and SyncRoot is the collection itself, which Render also locks
				// on.
				get { return true; }
			}

			object IList.this[int index]
			{
				get
				{
					return this[index];
				}
				set
				{
					this[index] = (ToolBarButton)value;
				}
			}

			int IList.Add(object value)
			{
				return Add((ToolBarButton)value);
			}

			bool IList.Contains(object value)
			{
				return Contains((ToolBarButton)value);
			}

			int IList.IndexOf(object value)
			{
				return IndexOf((ToolBarButton)value);
			}

			void IList.Insert(int index, object value)
			{
				Insert(index, (ToolBarButton)value);
			}

			void IList.Remove(object value)
			{
				Remove((ToolBarButton)value);
			}

			void ICollection.CopyTo(Array array, int index)
			{
				((ICollection)buttons).CopyTo(array, index);
			}

			#endregion

			internal object Render()
			{

				lock (this)
				{
					object result = null;
					IWisejControl owner = this.owner;
					// At run time nothing is sent unless the collection or its owner is new, or a
					// button was added, removed or replaced; null tells the caller to leave the
					// client list as it is.
					if (!owner.DesignMode && !(this.IsNew || owner.IsNew) && !this.IsDirty)
						return null;

					// The flags are reset inside the lock before rendering, so two concurrent
					// renders do not both send the list.
					this.IsNew = false;
					this.IsDirty = false;

					if (owner.DesignMode)
					{
						var items = new List<object>();
						foreach (IWisejComponent button in this.buttons)
						{
							dynamic handleConfig = new DynamicObject();
							// In design mode every button is rendered in full for the designer; at
							// run time only ids are sent because each button renders itself on the
							// client.
							button.DesignMode = true;
							button.Render(handleConfig);
							items.Add(handleConfig);
						}
						result = items;
					}
					else
					{
						var items = new List<string>();
						foreach (IWisejComponent button in this.buttons)
						{
							items.Add(button.Id);
						}
						result = items;
					}

					return result;
				}
			}
		}
	}
}
