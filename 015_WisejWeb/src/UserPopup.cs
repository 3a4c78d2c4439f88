using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing;
using Wisej.Base;
using Wisej.Core;

namespace Wisej.Web
{
	/// <summary>
	/// Displays a window that can be dismissed by clicking outside its border.
	/// </summary>
	[ToolboxItem(true)]
	[ToolboxBitmap(typeof(System.Windows.Forms.UserControl))]
	[Designer("Wisej.Web.Design.UserPopupDocumentDesigner, Wisej.Web.Design", typeof(IRootDesigner))]
	public class UserPopup : UserControl, IWisejComponent
	{
		private bool _autoHide = true;
		private Padding _offset = Padding.Empty;
		private Placement _alignment = Placement.BottomLeft;
		private PlacementMode _placementModeX = PlacementMode.KeepAlign;
		private PlacementMode _placementModeY = PlacementMode.KeepAlign;

		/// <summary>
		/// Creates a new instance of a UserPopup.
		/// </summary>
		public UserPopup()
		{
			this.SetState(2L, false);
		}

		/// <summary>
		/// Creates a new instance of a UserPopup and adds it to the specified container.
		/// </summary>
		public UserPopup(IContainer container) : this()
		{
			// The popup is registered in the container so that it is disposed with it.
			if (container == null)
				throw new System.ArgumentNullException("container");

			container.Add(this);
		}

		/// <summary>
		/// Raised when the popup is dismissed.
		/// </summary>
		[SRCategory("CatBehavior")]
		[SRDescription("UserPopupOnClosedDescr")]
		public event System.EventHandler Closed
		{
			add { base.AddHandler("Closed", value); }
			remove { base.RemoveHandler("Closed", value); }
		}

		/// <summary>
		/// Raises the Closed event.
		/// </summary>
		/// <param name="e">
		/// An EventArgs that contains the event data.
		/// </param>
		[EditorBrowsable(EditorBrowsableState.Advanced)]
		protected virtual void OnClosed(System.EventArgs e)
		{
			// Handlers run before Opener is cleared, so they can still read who opened the popup.
			var eventClosed = (System.EventHandler)base.Events["Closed"];
			if (eventClosed != null)
				eventClosed(this, e);

			// reset the caller upon close.
			this.Opener = null;
			this.ActiveControl = null;
		}

		/// <summary>
		/// <b>Not used:</b> Indicates whether the control is able to accept focus via tab.
		/// </summary>
		[Browsable(false)]
		[DefaultValue(true)]
		[EditorBrowsable(EditorBrowsableState.Advanced)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public override bool TabStop
		{
			get { return base.TabStop; }
			set { base.TabStop = value; }
		}

		/// <summary>
		/// Gets or sets the background color of the popup.
		/// </summary>
		public override Color BackColor
		{
            get { return base.BackColor; }
            set { base.BackColor = value; }
        }

        internal override bool ShouldSerializeBackColor()
        {
            // Outside the designer the color is always serialized. In the designer it is
            // serialized only when the base rule asks for it.
            return !this.DesignMode || base.ShouldSerializeBackColor();
        }

		/// <summary>
		/// Returns true if the control is visible.
		/// </summary>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public override bool Visible
		{
			// The base visibility, which may also depend on a parent, is bypassed, so a popup
			// reports its own visibility even when it has no parent.
			get { return this.GetVisibleCore(); }
			set { this.SetVisibleCore(value); }
		}

		/// <summary>
		/// Gets or sets a boolean that specifies whether the Popup should be automatically closed when the user
		/// clicks outside its border.
		/// </summary>
		[DefaultValue(true)]
		[SRCategory("CatBehavior")]
		[SRDescription("UserPopupAutoHideDescr")]
		public bool AutoHide
		{
			get { return _autoHide; }
			set
			{
				// Update is sent only on a real change, so setting the same value again causes no
				// round trip to the client.
				if (_autoHide != value)
				{
					_autoHide = value;

					this.Update();
				}
			}
		}

		/// <summary>
		/// Gets or sets the offset between the popup and the caller.
		/// </summary>
		[SRCategory("CatLayout")]
        [SRDescription("UserPopupOffsetDescr")]
        public Padding Offset
		{
            get
            {
                return _offset;
            }
            set
            {
                // Same rule as the other layout properties: only a changed offset triggers a
                // client update.
                if (_offset != value)
                {
                    _offset = value;

                    Update();
                }
            }
        }

        private bool ShouldSerializeOffset()
        {
            // The default is compared against DefaultPadding and not the field initializer, so
            // Reset and serialization agree with each other.
            return this.Offset != DefaultPadding;
        }

        private void ResetOffset()
        {
            this.Offset = DefaultPadding;
        }

		/// <summary>
		/// Gets or sets the popup alignment relatively to the Opener.
		/// </summary>
		[DefaultValue(Placement.BottomLeft)]
		[SRCategory("CatLayout")]
		[SRDescription("UserPopupAlignmentDescr")]
		public Placement Alignment
		{
			get { return _alignment; }
			set
			{
				if (_alignment != value)
				{
					_alignment = value;

					this.Update();
				}
			}
		}

		/// <summary>
		/// Gets or sets the how the popup should be positioned when it would extend the limits
		/// of the viewport along the x-axis.
		/// </summary>
		[DefaultValue(PlacementMode.KeepAlign)]
		[SRCategory("CatLayout")]
		[SRDescription("UserPopupPlacementDescr")]
		public PlacementMode PlacementModeX
		{
			get { return _placementModeX; }
			set
			{
				if (_placementModeX != value)
				{
					_placementModeX = value;

					this.Update();
				}
			}
		}

		/// <summary>
		/// Gets or sets the how the popup should be positioned when it would extend the limits
		/// of the viewport along the y-axis.
		/// </summary>
		[DefaultValue(PlacementMode.KeepAlign)]
		[SRCategory("CatLayout")]
		[SRDescription("UserPopupPlacementDescr")]
		public PlacementMode PlacementModeY
		{
			get { return _placementModeY; }
			set
			{
				if (_placementModeY != value)
				{
					_placementModeY = value;

					this.Update();
				}
			}
		}

		/// <summary>
		/// Gets the object that triggered the popup.
		/// </summary>
		[Browsable(false)]
		public IWisejComponent Opener { get; private set; }

        /// <summary>
        /// Displays the <see cref="UserPopup"/> relative to a Control or PopupMenu.
        /// </summary>
        /// <param name="opener">
        /// The component that acts as the opener for the popup. The caller must implement the <see cref="IWisejComponent"/>
        /// interface.
        /// </param>
        public void ShowPopup(IWisejComponent opener)
        {
            if (opener == null)
                throw new System.ArgumentNullException("opener");

            // With an opener the coordinates are ignored by placement and passed as zero; the
            // position then follows Alignment, Offset and the placement modes.
            this.ShowPopupInternal(opener, 0, 0);
        }

		/// <summary>
		/// Displays a popup at specified coordinates.
		/// </summary>
		/// <param name="x">x coordinate.</param>
		/// <param name="y">y coordinate.</param>
		public void ShowPopup(int x, int y)
		{
			this.ShowPopup(new Point(x, y));
		}

		/// <summary>
		/// Displays a popup at specified coordinates.
		/// </summary>
		/// <param name="location">Coordinates of the top left corner.</param>
		public void ShowPopup(Point location)
		{
			this.ShowPopupInternal(null, location.X, location.Y);
		}

		/// <summary>
		/// Displays a popup for the given <see cref="IWisejComponent"/> at the specified coordinate.
		/// </summary>
		/// <param name="opener">The <see cref="IWisejComponent"/> to anchor the popup to.</param>
		/// <param name="x">x coordinate.</param>
		/// <param name="y">y coordinate.</param>
		private void ShowPopupInternal(IWisejComponent opener, int x, int y)
		{
			// save who's showing the popup.
			this.Opener = opener;

			this.CreateControl();
			this.Show();
			// This must come after CreateControl and Show, because the client call targets a
			// widget that has to exist and be visible. A null opener means x and y are used as the
			// top left corner.
			this.Call("showPopup", opener, x, y);
		}

		/// <summary>
		/// Closes a popup.
		/// </summary>
		public void Close()
		{
			// Before the control is created there is no client widget to close, so the call is
			// skipped and Closed is not raised.
			if (this.Created == true)
				this.Call("closePopup");
		}

		/// <summary>
		/// Updates the control on the client-side.
		/// </summary>
		void IWisejComponent.UpdateWidget()
		{
			// The update is sent first and the new state is cleared afterwards, so the first
			// update still goes out as a new widget.
			this.Update();

			// if the widget is new, unmark it.
			if (((IWisejComponent)this).IsNew == true)
				this.SetState(2L, false);
		}


		/// <summary>
		/// Handles the "move" web event. The value is a Point and represents the Location of the popup.
		/// </summary>
		private void ProcessMoveWebEvent(WisejEventArgs e)
		{
			dynamic value = e.Parameters.Location;
			// A move event without a Location leaves the server location unchanged. Left and top
			// are converted because the client values are not typed.
			if (value != null)
				this.Location = new Point(Convert.ToInt32(value.left), Convert.ToInt32(value.top));
		}

		/// <summary>
		/// Handles the "resize" web event. The value is a Size and represents the Size of the popup.
		/// </summary>
		private void ProcessResizeWebEvent(WisejEventArgs e)
		{
			dynamic value = e.Parameters.Size;
			// A resize event without a Size is ignored, so the server size does not drop to zero.
			if (value != null)
				this.Size = new Size(Convert.ToInt32(value.width), Convert.ToInt32(value.height));
		}

		/// <summary>
		/// Handles a web event from the client-side of the control.
		/// </summary>
		protected override void OnWebEvent(WisejEventArgs e)
		{
			// Events that are not handled here fall through to the base class so that the common
			// control events still work.
			switch (e.Type)
			{
				case "disappear":
					this.Visible = false;
					// The client has already hidden the popup, so Visible is set first to keep the
					// server state in step before Closed handlers run and before OnClosed clears
					// Opener and ActiveControl.
					this.OnClosed(EventArgs.Empty);
					break;

				case "move":
					this.ProcessMoveWebEvent(e);
					break;

				case "resize":
					this.ProcessResizeWebEvent(e);
					break;

				default:
					base.OnWebEvent(e);
					break;
			}
		}

		/// <summary>
		/// Renders the object data for the control.
		/// </summary>
		/// <remarks>
		/// Any property that needs to be rendered to the client should be added to this method.
		/// When overriding this method, be sure to always call the base implementation first,
		/// then populate the config object with the properties for the current object.
		/// </remarks>
		protected override void OnWebRender(dynamic config)
		{
			base.OnWebRender((object)config);

			config.className = "wisej.web.UserPopup";
			config.autoHide = this.AutoHide;
			config.offset = this.Offset;
			config.alignment = this.Alignment;
			config.placementModeX = this.PlacementModeX;
			config.placementModeY = this.PlacementModeY;

			// Coordinates are never rendered from the server state; the actual position arrives
			// with the showPopup call, so a re-render always starts from 0,0.
			config.x = 0;
			config.y = 0;

			// The names in parentheses are the parameters the client sends with each event; the
			// move and resize handlers read Location and Size from them.
			config.wiredEvents.Add(
				"disappear",
				"move(Location)",
				"resize(Size)");
		}
	}
}
