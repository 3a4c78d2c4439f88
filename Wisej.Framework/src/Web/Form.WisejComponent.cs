using System;
using System.ComponentModel;
using Wisej.Base;
using Wisej.Core;
using System.Collections;
using System.Drawing;

namespace Wisej.Web {
	public partial class Form : IWisejWindow, IHasResponsiveProfiles {

		void IWisejComponent.UpdateWidget() {
			Update();
			state[0x10000000000UL] = true;
			UpdateSize();
		}

		string IWisejControl.AppearanceKey => AppearanceKey ?? "window";

		protected override void OnAddReferences(IList items) {

			// A closed form registers no references, not even the base ones.
			if (formState[FORMSTATE_CLOSED]) {
				return;
			}

			base.OnAddReferences(items);

			if (IsMdiChild) {
				// An MDI child registers its own menu only when merging is off or tabs show child
				// menus; otherwise the merged menu is registered instead.
				if (this.MdiParent.DisableMergedMenu || this.MdiParent.MdiTabProperties.ShowMdiChildMenu) {
					if (this.Menu != null)
						items.Add(this.Menu);
				}
				else if (this.MergedMenu != null)
					items.Add(this.MergedMenu);
			}
			else if (this.Menu != null)
				items.Add(this.Menu);

			if (TopLevel && this.Owner != null)
				items.Add(Owner);
		}
		/// <summary>
		/// Position and size are dropped from client updates; the window's own move and sizeChanged
		/// events are the only path that changes Location and Size.
		/// </summary>
		protected override void OnWebUpdate(object state) {

			dynamic sd = state;
			sd.Delete("x");
			sd.Delete("y");
			sd.Delete("width");
			sd.Delete("height");

			base.OnWebUpdate(state);
		}
		protected override void OnWebEvent(WisejEventArgs e) {
			switch (e.Type) {
				case "close":
				case "beforeClose":
					ProcessCloseWebEvent(e);
					break;
				case "maximize":
					this.WindowState = FormWindowState.Maximized;
					break;
				case "minimize":
					this.WindowState = FormWindowState.Minimized;
					break;
				case "restore":
					this.WindowState = FormWindowState.Normal;
					break;
				case "move":
					ProcessMoveWebEvent(e);
					break;
				case "sizeChanged":
					ProcessSizeChangedWebEvent(e);
					break;
				case "toolClick":
					ProcessToolClickWebEvent(e);
					break;
				default:
					base.OnWebEvent(e);
					break;
			}
		}

		private void ProcessCloseWebEvent(WisejEventArgs e) {
			if (!IsClosed) {
				// A close from the client always sets the result to Cancel before closing as
				// UserClosing.
				this.DialogResult = DialogResult.Cancel;
				Close(CloseReason.UserClosing);
			}
		}

		private void ProcessSizeChangedWebEvent(WisejEventArgs e) {
			var size = e.Parameters.Size;
			// A size reported while the client thinks it is maximized is ignored unless the server
			// state is also Maximized, so the normal bounds are not overwritten.
			if (((bool?)size.maximized ?? false) && this.WindowState != FormWindowState.Maximized)
				return;

			this.Size = new Size(Convert.ToInt32(size.width), Convert.ToInt32(size.height));
		}

		private const ulong STATE_MODAL = 8,
				   STATE_MAXIMIZED = 134217728;

		/// <summary>
		/// Gets a value indicating if any MDI child forms exist.
		/// </summary>
		[Browsable(false)]
		public bool HasMdiChildren => _mdiClient != null && _mdiClient.HasMdiChildren;

		/// <summary>
		/// Gets a value indicating whether the form is closed.
		/// </summary>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public bool IsClosed => formState[FORMSTATE_CLOSED];

		/// <summary>
		/// Gets or sets if the form will always be centered.
		/// </summary>
		[DefaultValue(false)]
		[SRCategory(nameof(SR.CatBehavior))]
		[SRDescription(nameof(SR.FormKeepCenteredDescr))]
		public bool KeepCentered
		{
			get => formState[FORMSTATE_KEEPCENTERED];
			set
			{
				if (KeepCentered != value)
				{
					formState[FORMSTATE_KEEPCENTERED] = value;

					Update();
				}
			}
		}

		/// <summary>
		/// When true, the server will automatically call the Close() method and release the 
		/// resources when the client disconnects from the server.
		/// </summary>
		[DefaultValue(false)]
		[SRCategory(nameof(SR.CatBehavior))]
		[SRDescription(nameof(SR.FormAutoCloseDescr))]
		public bool AutoClose
		{
			get => formState[FORMSTATE_AUTOCLOSE];
			set
			{
				if (AutoClose != value)
				{
					formState[FORMSTATE_AUTOCLOSE] = value;

					Update();
				}
			}
		}

		/// <summary>
		/// Gets or sets the default value for the <see cref="AutoCloseModalDialog"/> property.
		/// </summary>
		[DefaultValue(false)]
		public static bool AutoCloseModalDialogDefault
		{
			get => _autoCloseModalDialogDefault;
			set => _autoCloseModalDialogDefault = value;
		}

		/// <summary>
		/// When <see cref="AutoClose"/> is true, this property determines whether to not 
		/// automatically close a form when it's shown with ShowDialog.
		/// </summary>
		[DefaultValue(false)]
		[SRCategory(nameof(SR.CatBehavior))]
		[SRDescription(nameof(SR.FormAutoCloseModalDialogDescr))]
		public bool AutoCloseModalDialog
		{
			get => formState[FORMSTATE_AUTOCLOSEMODAL];
			set => formState[FORMSTATE_AUTOCLOSEMODAL] = value;
		}

		/// <summary>
		/// Gets a value indicating if any owned forms exist.
		/// </summary>
		[Browsable(false)]
		public bool HasOwnedForms => (_ownedForms != null && _ownedForms.Count > 0);

		/// <summary>
		/// Gets or sets a key to retrieve the appearance for the control from 
		/// the global stylesheet associated with the form.<para></para>
		/// The actual value of this property for this control will be the current value appended with ":Form".
		/// </summary>
		public override string AppearanceKey
		{
			get
			{
				return base.AppearanceKey;
			}
			set
			{
				if (base.AppearanceKey != value)
				{
					base.AppearanceKey = value;
					UpdateSize();
				}
			}
		}

        internal override bool GetVisibleCore()
        {
            // A shown MDI child inside a tab is visible only when its TabPage is not hidden.
            if (!DesignMode && state[STATE_MODAL] && Created && IsMdiChild && MdiParent.Visible)
            {
                if (Parent is TabPage parent)
                {
                    return !parent.Hidden;
                }
            }

            return base.GetVisibleCore();
        }

        private void UpdateSize()
        {
            // Only top-level forms resize to fit their chrome.
            if (!TopLevel)
                return;

            // taking back the original Bounds or the maximized window will
            // stick to the Screen boundaries.
            if (WindowState != FormWindowState.Maximized)
            {
                // Example: a 300x200 client with 4px insets on each side and a 30px caption gives
                // 308x238.
                Size = SizeFromClientSize(ClientSize);
                return;
            }

            // substract the new client size to the old window size and get the offset.
            Size size = Size - ClientSize;

            // then substract that offset to the new, required, windows size.
            Size size2 = _restoreBounds.Size - size;

            _restoreBounds.Size = SizeFromClientSize(size2);
        }

        // Desktop Offset  
        //
        // Forms are added into a Page directly (no ClientArea control) and
        // when located on the Desktop, due to the position and the behavior
        // of the Desktop, need their coordinates to be adjusted.

        /// <summary>
        /// Computes the location of the specified screen point into client coordinates.
        /// </summary>
        public override Point PointToClient(Point point)
        {
            if (((IWisejComponent)this).DesignMode)
                return base.PointToClient(point);

            var clientPoint = base.PointToClient(point);

            // subtract the desktop offset if the form is located on the Desktop.
            if (TopLevel)
            {
                // The offset is subtracted here and added in PointToScreen, so the two are
                // inverse.
                var offset = GetDesktopOffset();
                clientPoint.X -= offset.X;
                clientPoint.Y -= offset.Y;
            }

            return clientPoint;
        }

        /// <summary>
        /// Computes the location of a parent client coordinate into a screen location.
        /// </summary>
        public override Point PointToScreen(Point point)
        {
            if (((IWisejComponent)this).DesignMode)
                return base.PointToScreen(point);

            var screenPoint = base.PointToScreen(point);

            // add the desktop offset if the form is located on the Desktop.
            if (TopLevel)
            {
                var offset = GetDesktopOffset();
                screenPoint.X += offset.X;
                screenPoint.Y += offset.Y;
            }

            return screenPoint;
        }

        private Point GetDesktopOffset()
        {
            var offset = Point.Empty;

            // calculate the location offset if the form is located on the Desktop.
            var desktop = Application.Desktop;
            if (desktop != null)
            {
                offset = desktop.Location;

                // add the taskbar to the offset.
                int taskbarSize = desktop.IsTaskbarVisible ? desktop.TaskbarSize : 0;
                // Only left and top taskbars shift the origin; right and bottom ones do not.
                // Example: desktop at (0,0) with a 40px left taskbar gives (40,0).
                switch (desktop.TaskbarPosition)
                {
                    case Position.Left:
                        offset.X += taskbarSize;
                        break;
                    case Position.Top:
                        offset.Y += taskbarSize;
                        break;
                }
            }

            return offset;
        }

        /// <inheritdoc />
        public override void Refresh(bool refreshChildren)
        {
            // design-mode forms need to calculate their size (could be SizableToolWindow).
            if (DesignMode && IsHandleCreated)
            {
                UpdateSize();
            }

            base.Refresh(refreshChildren);
        }

		/// <summary>
		/// Gets whether the component is the root container for a set of Responsive controls.
		/// </summary>
		bool Wisej.Base.IHasResponsiveProfiles.IsResponsiveContainer {
			// Only top-level forms act as responsive roots. Forms embedded in another container
			// return false here.
			get { return TopLevel; }
		}

		private static bool _autoCloseModalDialogDefault;

		/// <summary>
		/// Occurs when an MDI child form is added to this MDI parent.
		/// </summary>
		internal event ControlEventHandler MdiChildAdded
		{
			add { Events.AddHandler(nameof(MdiChildAdded), value); }
			remove { Events.RemoveHandler(nameof(MdiChildAdded), value); }
		}

		/// <summary>
		/// Occurs when an MDI child form is removed from this MDI parent.
		/// </summary>
		internal event ControlEventHandler MdiChildRemoved
		{
			add { Events.AddHandler(nameof(MdiChildRemoved), value); }
			remove { Events.RemoveHandler(nameof(MdiChildRemoved), value); }
		}

		internal void RaiseMdiChildAdded(Form form)
		{
			((ControlEventHandler)Events[nameof(MdiChildAdded)])?.Invoke(this, new ControlEventArgs(form));
		}

		internal void RaiseMdiChildRemoved(Form form)
		{
			((ControlEventHandler)Events[nameof(MdiChildRemoved)])?.Invoke(this, new ControlEventArgs(form));
		}
	}
}
