using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing;
using System.Threading.Tasks;
using Wisej.Base;
using Wisej.Core;

namespace Wisej.Web {
    /// <summary>
    /// Provides a materialized popup window attached to its widget and that behaves like it is always active.
    /// </summary>
    [ToolboxItem(true)]
    [ApiCategory("Containers")]
    [ToolboxBitmap(typeof(System.Windows.Forms.Control), "UserControl.bmp")]
    [Designer("Wisej.Design.UserPopupDocumentDesigner, Wisej.Framework.Design, Version=3.0.0.0, Culture=neutral, PublicKeyToken=17bef35e11b84171", typeof(IRootDesigner))]
    public class UserPopup : UserControl, IWisejComponent {
        private Action<UserPopup> _onClose = null;
        private bool _autoHide = true;
        private Padding _offset = Padding.Empty;
        private Placement _alignment = Placement.BottomLeft;
        private PlacementMode _placementModeX = PlacementMode.KeepAlign;
        private PlacementMode _placementModeY = PlacementMode.KeepAlign;

        /// <summary>
        /// Initializes a new instance of the UserPopup class.
        /// </summary>
        public UserPopup() {
            // The popup is made focusable so "enter" and "leave" can be raised when focus moves
            // into or out of it.
            this.Focusable = true;
            // The popup does not generate generic DOM events by default. The client reports the
            // popup-specific events that OnWebRender wires instead.
            this.state[WidgetState.StateGeneratingDomEvents] = false;
        }

        /// <summary>
        /// Initializes a new instance of the UserPopup class with the specified container.
        /// </summary>
        /// <param name="container">
        /// An IContainer that represents the container for the UserPopup.
        /// </param>
        public UserPopup(IContainer container) : this() {
            // This overload registers with the container. The Focusable and DOM event setup comes
            // from the parameterless constructor it chains to.
            if (container == null) {
                throw new ArgumentNullException("container");
            }
            container.Add(this);
        }

        /// <summary>
        /// Occurs when the popup is closed.
        /// </summary>
        [SRCategory(nameof(SR.CatBehavior))]
        [SRDescription(nameof(SR.UserPopupOnClosedDescr))]
        public event EventHandler Closed {
            add { this.AddHandler(nameof(Closed), value); }
            remove { this.RemoveHandler(nameof(Closed), value); }
        }

        /// <summary>
        /// Raises the <see cref="Closed"/> event.
        /// </summary>
        /// <param name="e">
        /// An <see cref="EventArgs"/> that contains the event data.
        /// </param>
        protected virtual void OnClosed(EventArgs e) {
            // Hidden first, so that the onclose callback and the Closed handlers already see
            // Visible as false.
            this.Visible = false;
            if (_onClose != null) {
                // The callback is copied and the field is cleared before the call, so it runs only
                // once per ShowPopup. A callback that reopens the popup installs a new _onClose
                // that is not wiped out. For the async overloads this matters: a second SetResult
                // on the same TaskCompletionSource would throw.
                var onClose = _onClose;
                _onClose = null;

                // notifies the async callback.
                onClose(this);
            }
            ((EventHandler)Events[nameof(Closed)])?.Invoke(this, e);

            // Clearing Opener and ActiveControl comes last, so the callback and Closed handlers
            // can still read the opener that the popup was shown for.
            this.Opener = null;
            this.ActiveControl = null;
        }

        /// <summary>
        /// Gets or sets a value indicating whether the user can use the TAB key to give focus to
        /// this control.
        /// </summary>
        [DefaultValue(true)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Browsable(false)]
        public override bool TabStop {
            get { return base.TabStop; }
            set { base.TabStop = value; }
        }

        /// <summary>
        /// Gets or sets the back color of the popup. The default is White.
        /// </summary>
        public override Color BackColor {
            get { return base.BackColor; }
            set { base.BackColor = value; }
        }

        internal override bool ShouldSerializeBackColor() {
            // At run time the back color is always serialized, even when it equals the default. In
            // the designer it is serialized only when it differs from the default.
            return DesignMode == false || base.ShouldSerializeBackColor();
        }


        /// <summary>
        /// Gets or sets a value indicating whether the control and all its child controls are
        /// displayed.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Browsable(false)]
        public override bool Visible {
            get {
                return GetVisibleCore();
            }
            set {
                SetVisibleCore(value);
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the popup will close automatically when the user clicks out of the popup.
        /// </summary>
        [DefaultValue(true)]
        [SRCategory(nameof(SR.CatBehavior))]
        [SRDescription(nameof(SR.UserPopupAutoHideDescr))]
        public bool AutoHide {
            get { return _autoHide; }
            set {
                if (_autoHide != value) {
                    _autoHide = value;
                    this.Update();
                }
            }
        }

        /// <summary>
        /// Gets or sets the adjustment to the calculated popup width and height. Use this property to add a rim around the popup content for better positional control.
        /// </summary>
        [SRCategory(nameof(SR.CatLayout))]
        [SRDescription(nameof(SR.UserPopupOffsetDescr))]
        public Padding Offset {
            get { return _offset; }
            set {
                if (_offset != value) {
                    _offset = value;
                    this.Update();
                }
            }
        }

        private bool ShouldSerializeOffset() {
            // The reference value is the control's DefaultPadding, not Padding.Empty. An Offset
            // equal to DefaultPadding is therefore not serialized, even though the field starts as
            // Padding.Empty.
            return this.Offset != DefaultPadding;
        }

        private void ResetOffset() {
            this.Offset = DefaultPadding;
        }

        /// <summary>
        /// Gets or sets the popup's aligment on the X and Y axis. The default is bottom left (BottomLeft).
        /// </summary>
        [DefaultValue(Placement.BottomLeft)]
        [SRCategory(nameof(SR.CatLayout))]
        [SRDescription(nameof(SR.UserPopupAlignmentDescr))]
        public Placement Alignment {
            get { return _alignment; }
            set {
                if (_alignment != value) {
                    _alignment = value;
                    this.Update();
                }

            }
        }

        /// <summary>
        /// Gets or sets whether the popup's width is aligned with the opener or limited to the viewport.
        /// </summary>
        [DefaultValue(PlacementMode.KeepAlign)]
        [SRCategory(nameof(SR.CatLayout))]
        [SRDescription(nameof(SR.UserPopupPlacementDescr))]
        public PlacementMode PlacementModeX {
            get { return _placementModeX; }
            set {
                if (_placementModeX != value) {
                    _placementModeX = value;
                    this.Update();
                }
            }
        }

        /// <summary>
        /// Gets or sets whether the popup's height is aligned with the opener or limited to the viewport.
        /// </summary>
        [DefaultValue(PlacementMode.KeepAlign)]
        [SRCategory(nameof(SR.CatLayout))]
        [SRDescription(nameof(SR.UserPopupPlacementDescr))]
        public PlacementMode PlacementModeY {
            get { return _placementModeY; }
            set {
                if (_placementModeY != value) {
                    _placementModeY = value;
                    this.Update();
                }
            }
        }

        /// <summary>
        /// Gets the control that owns the popup.
        /// </summary>
        [Browsable(false)]
        public IWisejComponent Opener { get; private set; }

        /// <summary>
        /// Displays the UserPopup anchored to the specified opener.
        /// </summary>
        /// <param name="opener">The widget that will be the opener of the popup.</param>
        /// <param name="onclose">The callback to call when the popup closes.</param>
        public void ShowPopup(IWisejComponent opener, Action<UserPopup> onclose = null) {
            if (opener == null) {
                throw new ArgumentNullException("opener");
            }
            // A popup cannot open itself; this check rejects that circular ownership.
            if (opener == (this)) {
                throw new ArgumentException(SR.GetString("CircularOwner"));
            }
            ShowPopupInternal(opener, 0, 0, onclose);
        }

        /// <summary>
        /// Displays the UserPopup anchored to the specified opener.
        /// </summary>
        /// <param name="opener">The widget that will be the opener of the popup.</param>
        public Task ShowPopupAsync(IWisejComponent opener) {
            if (opener == null) {
                throw new ArgumentNullException("opener");
            }
            if (opener == (this)) {
                throw new ArgumentException(SR.GetString("CircularOwner"));
            }

            var tcs = new TaskCompletionSource<Object>();
            ShowPopupInternal(opener, 0, 0, (p) => {
                // The Task completes only when the browser reports "disappear". It stays pending
                // until then, and also if the popup never closes.
                tcs.SetResult(null);
            });

            // Outside a client request there is no pending response to carry the showPopup call,
            // so the update is pushed to the browser explicitly.
            if (Application.CurrentEvent == null) {
                Application.Update(this);
            }

            return tcs.Task;
        }

        /// <summary>
        /// Displays the UserPopup as a popup placed at the coordinates x and y.
        /// </summary>
        /// <param name="x">The x position where to place the popup.</param>
        /// <param name="y">The y position where to place the popup.</param>
        /// <param name="onclose">The callback to call when the popup closes.</param>
        public void ShowPopup(int x, int y, Action<UserPopup> onclose = null) {
            ShowPopup(new Point(x, y), onclose);
        }

        /// <summary>
        /// Displays the UserPopup as a popup at the coordinates x and y.
        /// </summary>
        /// <param name="x">The x position where to place the popup.</param>
        /// <param name="y">The y position where to place the popup.</param>
        public Task ShowPopupAsync(int x, int y) {
            var tcs = new TaskCompletionSource<Object>();
            ShowPopup(new Point(x, y), (p) => {
                tcs.SetResult(null);
            });
            if (Application.CurrentEvent == null) {
                Application.Update(this);
            }
            return tcs.Task;
        }

        /// <summary>
        /// Displays the UserPopup as a popup placed at the specified location.
        /// </summary>
        /// <param name="location">A <see cref="Point"/> that represents the upper-left corner of the form, in screen coordinates, when it is displayed as a dialog box.</param>
        /// <param name="onclose">The callback to call when the popup closes.</param>
        public void ShowPopup(Point location, Action<UserPopup> onclose = null) {
            ShowPopupInternal(null, location.X, location.Y, onclose);
        }

        /// <summary>
        /// Displays the UserPopup as a popup placed at the specified location.
        /// </summary>
        /// <param name="location">A <see cref="Point"/> that represents the upper-left corner of the form, in screen coordinates, when it is displayed as a dialog box.</param>
        public Task ShowPopupAsync(Point location) {
            var tcs = new TaskCompletionSource<Object>();
            ShowPopupInternal(null, location.X, location.Y, (p) => {
                tcs.SetResult(null);
            });
            if (Application.CurrentEvent == null) {
                Application.Update(this);
            }
            return tcs.Task;
        }

        // shows the popup in the specified position.
        private void ShowPopupInternal(IWisejComponent opener, int x, int y, Action<UserPopup> onclose) {
            // The popup is embedded before Show, so it is created as a floating widget rather than
            // laid out inside a parent.
            this.SetStyle(ControlStyles.Embedded, true);

            // Opener and the callback must be set before Show. A disappear event could arrive
            // during the same round trip, and OnClosed would then run with stale values.
            this.Opener = opener;
            _onClose = onclose;
            this.Show();
            // Layout is forced before "showPopup" so the client positions the popup using its
            // final size.
            this.PerformLayout();

            // A null opener means the popup is placed at the screen point x,y. With an opener, x
            // and y are 0 and the client aligns the popup to the opener using Alignment and
            // Offset.
            this.Call("showPopup", opener, x, y);
        }

        /// <summary>
        /// Closes the popup.
        /// </summary>
        public void Close() {
            // Closing is done on the client. OnClosed runs only when the browser answers with
            // "disappear", so Visible and Opener change later, not during Close. Calling Close on
            // a popup that is hidden or not yet created does nothing.
            if (this.Created && this.Visible) {
                this.Call("closePopup");
            }
        }

        void IWisejComponent.UpdateWidget() {
            this.Update();
            // Sub-widget events are turned on each time the widget updates. DOM events are turned
            // off only on the first render, matching the constructor.
            this.state[WidgetState.StateGeneratingSubWidgetEvents] = true;
            if (((IWisejComponent)this).IsNew) {
                this.state[WidgetState.StateGeneratingDomEvents] = false;
            }
        }

        /// <summary>
        /// Raises the <see cref="Control.WebEvent"/> event.
        /// </summary>
        /// <param name="e"><see cref="WisejEventArgs"/> that contains the event data.</param>
        protected override void OnWebEvent(WisejEventArgs e) {
            switch (e.Type) {
                // "disappear" is the only path to OnClosed. It covers auto-hide, Close, and any
                // other way the client hides the popup.
                case "disappear":
                    this.OnClosed(EventArgs.Empty);
                    break;
                case "popupMove":
                    ProcessPopupMoveWebEvent(e);
                    break;
                case "resize":
                    ProcessResizeWebEvent(e);
                    break;
                case "enter":
                    NotifyEnter();
                    break;
                case "leave":
                    NotifyLeave();
                    break;
                default:
                    base.OnWebEvent(e);
                    break;
            }
        }

        private void ProcessPopupMoveWebEvent(WisejEventArgs e) {
            // The location and size come from the client's values. Setting them here keeps the
            // server copy in step with moves made in the browser. Fractional values are rounded by
            // Convert.ToInt32, for example 10.5 becomes 10 (to even) and 11.5 becomes 12.
            dynamic location = e.Parameters.Location;
            // If the payload does not contain the parameter, the event is ignored.
            if (location != null) {
                this.Location = new Point(Convert.ToInt32(location.left), Convert.ToInt32(location.top));
            }
        }

        private void ProcessResizeWebEvent(WisejEventArgs e) {
            dynamic size = e.Parameters.Size;
            if (size != null) {
                this.Size = new Size(Convert.ToInt32(size.width), Convert.ToInt32(size.height));
            }
        }

        /// <summary>
        /// Renders the changed properties of the widget.
        /// </summary>
        protected override void OnWebRender(dynamic config) {
            base.OnWebRender((object)config);

            config.className = "wisej.web.UserPopup";

            config.autoHide = this.AutoHide;
            config.offset = this.Offset;
            config.alignment = this.Alignment;
            config.placementModeX = this.PlacementModeX;
            config.placementModeY = this.PlacementModeY;

            // The rendered position is always 0,0. The real placement is computed on the client
            // when "showPopup" is called.
            config.x = 0;
            config.y = 0;

            // The names in parentheses say which parameter each event sends. The move and resize
            // handlers read exactly these parameters: Location and Size.
            config.wiredEvents.Add("disappear", "popupMove(Location)", "resize(Size)", "enter", "leave");
        }
    }
}
