namespace Wisej.Web
{
	using System;
	using System.Collections;
	using System.Collections.Generic;
    using System.ComponentModel;
    using System.Drawing;
    using Wisej.Base;
    using Wisej.Core;

    /// <summary>
	/// Represents a Windows status bar control.
	/// </summary>
	/// <remarks>
	/// The <see cref="StatusBar"/> control enables you
	/// to add a simple status bar to your form. By default,
	/// the status bar appears at the bottom of the form.
	///
	/// They can be docked to the top or to the bottom.
	///
	/// In addition to displaying text, the status bar can display
	/// status bar panels.
	/// </remarks>
    [DefaultEvent("PanelClick")]
	[DefaultProperty("Text")]
	[ToolboxItem(true)]
	[ToolboxBitmap(typeof(System.Windows.Forms.Control), "StatusBar.bmp")]
	[Designer("Wisej.Design.StatusBarDesigner, Wisej.Framework.Design, Version=3.0.0.0, Culture=neutral, PublicKeyToken=17bef35e11b84171")]
    [ApiCategory("Containers")]
    [SRDescription("DescriptionStatusBar")]
	public class StatusBar : Control, IWisejControl
    {
		#region Constructors

		/// <summary>
		/// Initializes a new instance of the <see cref="StatusBar"/> class.
		/// </summary>
		public StatusBar()
		{
            // by default we don't accept focus and tab stop
			this.TabStop = false;
			// Dock goes through the overridden setter, so only Top, Bottom and None take effect.
			this.Dock = DockStyle.Bottom;
            this.SetStyle(ControlStyles.Selectable, false);
		}

		#endregion

		#region Events

		/// <summary>
		/// Occurs when a <see cref="StatusBarPanel"/> control is clicked.
		/// </summary>
		[SRCategory("CatMouse")]
		[SRDescription("StatusBarOnPanelClickDescr")]
		public event StatusBarPanelClickEventHandler PanelClick
        {
			add
            {
				this.AddHandler(nameof(PanelClick), value);
			}
			remove
            {
				this.RemoveHandler(nameof(PanelClick), value);
			}
		}

        /// <summary>
        /// Raises the <see cref="PanelClick"/> event.
        /// </summary>
        [SRCategory("CatMouse")]
        [SRDescription("StatusBarOnPanelClickDescr")]
        protected virtual void OnPanelClick(StatusBarPanelClickEventArgs e)
        {
            (this.Events[nameof(PanelClick)] as StatusBarPanelClickEventHandler)?.Invoke(this, e);
        }

		#endregion

		#region Methods

		/// <summary>
		/// Provides notification that a property of the control's parent has changed.
		/// </summary>
		/// <param name="e"></param>
		protected override void OnBindingContextChanged(EventArgs e)
		{
			base.OnBindingContextChanged(e);

			// PanelCount is checked instead of Panels so that a bar without panels does not create
			// an empty collection here.
			if (this.PanelCount > 0) {
				for (var i = 0; i < this.Panels.Count; i++) {
					this.Panels[i].OnParentBindingContextChanged(e);
				}
			}
		}

		#endregion

		#region Properties

		/// <summary>
		/// Gets or sets a value indicating whether the control can be moved by the user.
		/// </summary>
		/// <value></value>
		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), EditorBrowsable(EditorBrowsableState.Never), DefaultValue(false)]
		public override bool Movable
		{
			// The bar always reports itself as not movable, and assignments are ignored.
			get { return false; }
			set { }
		}

        /// <summary>
        /// Gets or sets the edges of the container to which a control is bound and determines how a control is resized with its parent. 
        /// </summary>
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), EditorBrowsable(EditorBrowsableState.Never)]
        public override AnchorStyles ResizableEdges
        {
            // The bar always reports no resizable edges, and assignments are ignored.
            get { return AnchorStyles.None; }
            set { }
        }

        /// <summary>
        /// Gets the default size of the <see cref="Control"/>.
        /// </summary>
        /// <returns>
        /// The default <see cref="Size"/> of the <see cref="Control"/>.
        /// </returns>
        protected override Size DefaultSize
		{
			get
			{
				// The height is at least 22. For example, a default height of 18 gives a size of
				// 100 by 22.
				return new Size(100, Math.Max(this.GetDefaultHeight(), 22));
			}
		}

        /// <summary>
        /// Gets or sets which edge of the parent container a control is docked to.
        /// Default returns the dock edge of the control, if it has one.
        /// </summary>
        [Localizable(true)]
        [SRCategory("CatLayout")]
        [SRDescription("ControlDockDescr")]
        [DefaultValue(DockStyle.Bottom)]
        public override DockStyle Dock
        {
            get
            {
                return base.Dock;
            }
            set
            {
                // we support only top, bottom and none.
                if (value == DockStyle.Top || value == DockStyle.Bottom || value == DockStyle.None)
                    base.Dock = value;
            }
        }

        /// <summary>
        /// Gets the collection of <see cref="StatusBarPanel"/> controls contained within the <see cref="StatusBar"/> control.
        /// </summary>
        [Localizable(true)]
        [SRCategory("CatAppearance")]
        [SRDescription("StatusBarPanelsDescr")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		public StatusBarPanelCollection Panels
        {
			get
            {
				// The collection is created on first access, so reading Panels always allocates
				// one. Use PanelCount to test for panels without allocating.
				if (this._panels == null) 
					this._panels = new StatusBarPanelCollection(this);
				
				return this._panels;
			}
		}

		/// <summary>
		/// Gets the count of StatusBarPanels in Panels collection
		/// </summary>
		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public int PanelCount => this._panels?.Count ?? 0;

		/// <summary>
		/// Gets or sets the text displayed by the status bar control.
		/// </summary>
		/// <value></value>
		/// <returns>
		/// The text associated with the <see cref="StatusBar"/>.
		/// </returns>
        [DefaultValue("")]
        [Localizable(true)]
        [SRCategory("CatAppearance")]
        [SRDescription("ControlTextDescr")]
		public override string Text
		{
			get { return base.Text; }
			set { base.Text = value; }
		}

		/// <summary>
		/// Gets or sets the horizontal alignment of the text displayed on the <see cref="StatusBar"/> control.
		/// </summary>
		/// <returns>
		/// One of the <see cref="HorizontalAlignment"/> values. The default is <see cref="HorizontalAlignment.Left"/>.
		/// </returns>
        [DefaultValue(HorizontalAlignment.Left)]
        [Localizable(true)]
        [SRCategory("CatAppearance")]
        [SRDescription("StatusBarTextAlignDescr")]
        public HorizontalAlignment TextAlign
        {
			get { return _textAlign; }
			set
            {
				// Update is called only when the value actually changes. Assigning the same value
				// does not trigger a re-render.
				if (_textAlign != value) {
					_textAlign = value;
					this.Update();
				}
			}
		}

        /// <summary>
        /// Gets or sets a value indicating whether the panels of the <see cref="StatusBar"/> control are visible.
        /// </summary>
        /// <returns>
        /// true if the panels are visible; otherwise, false.
        /// </returns>
        [DefaultValue(true)]
        [SRCategory("CatAppearance")]
        [SRDescription("StatusBarShowPanelsDescr")]
        public bool ShowPanels
        {
			get { return _showPanels; }
			set
            {
				if (_showPanels != value) {
					_showPanels = value;
					this.Update();
				}
			}
		}

        /// <summary>
        /// Gets or sets a value indicating whether the sizing grip is displayed in the lower-right corner of the status bar control. 
        /// </summary>
        /// <returns>
        /// true if the sizing grip is displayed; otherwise, false.
        /// </returns>
        [DefaultValue(true)]
        [SRCategory("CatAppearance")]
        [SRDescription("StatusBarSizingGripDescr")]
        public bool SizingGrip
        {
			get { return _sizingGrip; }
			set
            {
				if (_sizingGrip != value) {
					_sizingGrip = value;
					this.Update();
				}
			}
		}

		/// <summary>
		/// Gets or sets a value indicating whether the control can be selected.
		/// </summary>
		/// <value></value>
		/// <returns>
		/// true if the control can be selected; otherwise, false.
		/// </returns>
		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), EditorBrowsable(EditorBrowsableState.Advanced), DefaultValue(false)]
		public override bool TabStop
		{
			get
            {
				return base.TabStop;
			}
			set
            {
				base.TabStop = value;
			}
		}

		/// <summary>
		/// Gets or sets a value indicating whether the control can receive focus.
		/// The control doesn't support focus.
		/// </summary>
		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), EditorBrowsable(EditorBrowsableState.Never), DefaultValue(false)]
		public override bool Focusable
		{
            get { return base.Focusable; }
			set { base.Focusable = value; }
		}

        #endregion

        #region Fields
		
		StatusBarPanelCollection _panels;
		HorizontalAlignment _textAlign;
        bool _showPanels = true;
        bool _sizingGrip = true;
        #endregion

        #region Public

        /// <summary>
        /// Releases the unmanaged resources used by the <see cref="T:System.ComponentModel.Component"></see> and optionally releases the managed resources.
        /// </summary>
        /// <param name="disposing">true to release both managed and unmanaged resources; false to release only unmanaged resources.</param>
        protected override void Dispose(bool disposing)
        {
            // Unregister runs even when disposing is false and when _panels is null.
            ComponentManager.Unregister(_panels);

            if (disposing && _panels != null)
            {
                // Clear(true) also disposes every panel, so panels removed from a disposed bar
                // cannot be reused.
                _panels.Clear(true);
                // Setting _panels to null makes PanelCount return 0. Any later access to Panels
                // creates a new, empty collection.
                _panels = null;
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Returns a <see cref="T:System.String"></see> that represents the current <see cref="T:System.Object"></see>.
        /// </summary>
        /// <returns>A <see cref="T:System.String"></see> that represents the current <see cref="T:System.Object"></see>.</returns>
        public override string ToString()
        {
            var text = base.ToString();
            // The private field is tested first so that ToString does not create the panel
            // collection as a side effect.
            if (_panels != null) {
                var count = this.Panels.Count;
                text = text + ", Panels.Count: " + count;
                if (count > 0)
                    text = text + ", Panels[0]: " + (Panels[0]).ToString();

            }
            return text;
        }

        #endregion

        #region IWisejControl
        /// <summary>
        /// Returns the appearance key for this control. 
        /// </summary>
        string IWisejControl.AppearanceKey
        {
            // A null AppearanceKey falls back to the "statusbar" key.
            get { return this.AppearanceKey ?? "statusbar"; }
        }

        void ProcessPanelClickWebEvent(WisejEventArgs e)
        {
            IWisejComponent node = e.Parameters.Panel;
            // The event's Panel parameter may resolve to a panel, the bar itself, or nothing. Any
            // other component type is ignored, and args.StatusBarPanel decides which panel was
            // clicked.
            if (node == null || node is StatusBarPanel || node is StatusBar) {
                var args = new StatusBarPanelClickEventArgs(e);
                // Handlers are raised only when a panel was resolved. The panel's own Click runs
                // first, then the bar's PanelClick.
                if (args.StatusBarPanel != null)
                {
                    args.StatusBarPanel.OnClick(EventArgs.Empty);
                    this.OnPanelClick(args);
                }
            }
        }

        /// <summary>
        /// Handles events received from the client.
        /// </summary>
        protected override void OnWebEvent(WisejEventArgs e)
        {
          // Only "panelClick" is handled here. Every other client event goes to the base control.
          if (e.Type == "panelClick")
            this.ProcessPanelClickWebEvent(e);
          else
            base.OnWebEvent(e);
        }

        /// <summary>
        /// Provides references to the components that need to be created on the client.
        /// </summary>
        /// <param name="items">List of components that will be sent to the client.</param>
        protected override void OnAddReferences(IList items)
        {
            base.OnAddReferences(items);

            // Panels is added on every render pass, which forces the collection to exist.
            items.Add(this.Panels);
        }
        /// <summary>
        /// Prepares the json configuration sent to the client
        /// </summary>
        protected override void OnWebRender(dynamic config)
        {
            base.OnWebRender((object)config);

            var control = (IWisejControl)this;
            config.className = "wisej.web.StatusBar";
            config.text = this.Text;
            config.textAlign = this.TextAlign;
            config.showPanels = this.ShowPanels;
            config.showSizingGrip = this.SizingGrip;
            if (control.DesignMode) {
                // In design mode the panel list follows the control's own new or dirty state, so
                // designer edits to the bar resend every panel.
                if (control.IsNew || control.IsDirty) {
                    config.panels = this.Panels.Render();
                }
            }
            else {
                // Outside design mode the panel list is re-sent only for a new control or when the
                // collection itself changed. Changes to a panel's own properties are not covered
                // by this flag and must reach the client some other way.
                if (control.IsNew || this.Panels.IsDirty) {
                    config.panels = this.Panels.Render();
                }

                // wire the ui events.
                config.wiredEvents.Add("panelClick(Panel)");
            }
        }
        #endregion

        #region StatusBarPanelCollection

        /// <summary>
        /// Encapsulates a collection of <see cref="StatusBarPanel"/> controls.
        /// </summary>
        [Editor("Wisej.Design.StatusBarPanelCollectionEditor, Wisej.Framework.Design, Version=3.0.0.0, Culture=neutral, PublicKeyToken=17bef35e11b84171", "System.Drawing.Design.UITypeEditor, System.Drawing, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")]
        [ListBindable(false), ApiCategory("Containers/StatusBar")]
        public class StatusBarPanelCollection: IList, ICollection, IEnumerable
        {
            StatusBar owner;
            Core.SynchronizedList<StatusBarPanel> panels;

            internal bool IsDirty { get; set; }
            internal bool IsNew { get; set; }

            /// <summary>
            /// Initializes a new instance of the <see cref="StatusBarPanelCollection"/> class.
            /// </summary>
            /// <param name="owner">The owner.</param>
            /// <exception cref="System.ArgumentNullException">owner</exception>
            internal StatusBarPanelCollection(StatusBar owner)
			{
				if (owner == null)
					throw new ArgumentNullException(nameof(owner));

				this.owner = owner;
				this.IsNew = true;
				// The list is created with this collection as an argument. SynchronizedList's use
				// of these arguments is not shown here.
				this.panels = new Core.SynchronizedList<StatusBarPanel>(-1, null, this);
			}

            /// <summary>
            /// Returns the number of status bar panel controls in the collection.
            /// </summary>
            [Browsable(false), EditorBrowsable(EditorBrowsableState.Never)]
			public int Count { get => panels.Count; }

            /// <summary>
            /// Returns a value that indicates whether the collection can be modified.
            /// </summary>
            public virtual bool IsReadOnly { get => false; }

            /// <summary>
            /// Gets or sets a status bar panel control at a specific index within the collection.
            /// </summary>
            public virtual StatusBarPanel this[int index]
			{
				get
				{
					return panels[index];
				}

				set
				{
					if (value == null)
						throw new ArgumentNullException(nameof(value));

					// Assigning the panel already at this index does nothing and does not mark the
					// collection dirty.
					if (panels[index] == value)
						return;

					// A panel already parented to this bar is accepted, so the same panel can end
					// up in the list twice. A panel parented elsewhere is rejected.
					if (value.Parent != this.owner && value.Parent != null)
						throw new ArgumentException(SR.GetString("ObjectHasParent"), nameof(value));

					// The range check comes after panels[index] has already been read above. A bad
					// index therefore throws from the list indexer first.
					if (index < 0 || index >= this.panels.Count)
						throw new ArgumentOutOfRangeException("index", SR.GetString("InvalidArgument", nameof(index), index));

                    // detach the old panel and attach the new one.
                    this.panels[index].Parent = null;
                    value.Parent = this.owner;
					this.panels[index] = value;
					this.IsDirty = true;
					this.owner.Update();
				}
			}

            /// <summary>
            /// Gets a status bar panel control at a specific index within the collection.
            /// </summary>
            public virtual StatusBarPanel this[string name]
            {
                get
                {
                    int index = this.IndexOfKey(name);
                    if (index < 0)
                        return null;
                    return this[index];
                }
            }

            /// <summary>
            /// Creates and adds a status bar panel control to the collection.
            /// </summary>
            public virtual StatusBarPanel Add(string text)
			{
				var panel = new StatusBarPanel { Text = text };
				this.Add(panel);
				return panel;
			}

            /// <summary>
            /// Adds a status bar panel control to the collection.
            /// </summary>
            public virtual int Add(StatusBarPanel panel)
			{
				if (panel == null)
					throw new ArgumentNullException(nameof(panel));

				// A panel already owned by this bar may be added again, which creates a duplicate
				// entry.
				if (panel.Parent != this.owner && panel.Parent != null)
					throw new ArgumentException(SR.GetString("ObjectHasParent"), nameof(panel));

                this.panels.Add(panel);
                panel.Parent = this.owner;
                this.IsDirty = true;
                this.owner.Update();

                // The returned index assumes the panel was appended at the end, which holds for
                // List-style Add.
                return this.Count - 1;
            }

            /// <summary>
            /// Adds an array of status bar panel controls to the collection.
            /// </summary>
            /// <exception cref="ArgumentNullException"></exception>
            public virtual void AddRange(StatusBarPanel[] panels)
            {
                if (panels == null)
                    throw new ArgumentNullException(nameof(panels));

                for (int i = 0; i < panels.Length; i++) {
                    // Each panel is added one at a time, so an exception part way through leaves
                    // the earlier panels added. Update also runs once per panel.
                    this.Add(panels[i]);
                }
            }

            /// <summary>
            /// Returns a value that indicates whether the collection includes a specific status bar panel control.
            /// </summary>
            public bool Contains(StatusBarPanel panel)
            {
                return this.IndexOf(panel) > -1;
            }

            /// <summary>
            /// Returns a value that indicates whether the collection includes a status bar panel control with the specified key.
            /// </summary>
            public virtual bool ContainsKey(string key)
            {
                return IndexOfKey(key) > -1;
            }

            /// <summary>
            /// Returns the position of a specific status bar panel control within the collection.
            /// </summary>
            public int IndexOf(StatusBarPanel panel)
            {
                return this.panels.IndexOf(panel);
            }

            /// <summary>
            /// Returns the position of the status bar panel control with the specified key.
            /// </summary>
            /// <param name="key"></param>
            /// <returns></returns>
            public virtual int IndexOfKey(string key)
            {
                // The key comparison ignores case using the invariant culture, and the first match
                // wins. A null key matches panels whose Name is null.
                return panels.FindIndex(o => string.Equals(o.Name, key, StringComparison.InvariantCultureIgnoreCase));
            }

            /// <summary>
            /// Inserts a status bar panel control into the collection at the specified location.
            /// </summary>
            public virtual void Insert(int index, StatusBarPanel panel)
			{
				if (panel == null)
					throw new ArgumentNullException("value");

				if (panel.Parent != this.owner && panel.Parent != null)
					throw new ArgumentException(SR.GetString("ObjectHasParent"), "value");

				// An index equal to Count is allowed and appends the panel.
				if (index < 0 || index > this.Count)
					throw new ArgumentOutOfRangeException(nameof(index), SR.GetString("InvalidArgument", nameof(index), index));

				// Parent is set before insertion, so the panel is already attached when the list
				// raises any change notification.
				panel.Parent = this.owner;
				this.panels.Insert(index, panel);
				this.IsDirty = true;
				this.owner.Update();
			}

            /// <summary>
            /// Removes all status bar panel controls from the collection.
            /// </summary>
            public virtual void Clear()
            {
                this.Clear(false);
            }

            /// <summary>
            /// Removes all status bar panel controls from the collection and optionally disposes them.
            /// </summary>
            public virtual void Clear(bool dispose)
            {
                // A snapshot is taken so the list can be emptied before panels are detached or
                // disposed.
                var array = this.panels.ToArray();
                this.panels.Clear();

                foreach (var item in array) {
                    item.Parent = null;
                    if (dispose)
                        item.Dispose();
                }
                this.IsDirty = true;
                this.owner.Update();
            }

            /// <summary>
            /// Removes the specified status bar panel control from the collection.
            /// </summary>
            public virtual void Remove(StatusBarPanel panel)
            {
                if (panel == null)
                    throw new ArgumentNullException(nameof(panel));

                // Like Clear, Remove resets the panel's Parent. A panel that is not in
                // the list still marks the collection dirty and triggers Update.
                this.panels.Remove(panel);
                if (panel.Parent == this.owner)
                    panel.Parent = null;
                this.IsDirty = true;
                this.owner.Update();
            }

            /// <summary>
            /// Removes the status bar panel control at the specified index location from the collection.
            /// </summary>
            public virtual void RemoveAt(int index)
            {
                if (index < 0 || index >= this.Count)
                    throw new ArgumentOutOfRangeException(nameof(index), SR.GetString("InvalidArgument", nameof(index), index));

                this.Remove(this[index]);
            }

            /// <summary>
            /// Removes the status bar panel control with the specified key from the collection.
            /// </summary>
            /// <param name="key"></param>
            public virtual void RemoveByKey(string key)
            {
                var index = this.IndexOfKey(key);
                // An unknown key is ignored and does not throw.
                if (index > -1)
                    this.RemoveAt(index);
            }

            /// <summary>
            /// Gets an enumerator for the controls in the collection.
            /// </summary>
            /// <returns></returns>
            public IEnumerator GetEnumerator()
            {
                return panels.GetEnumerator();
            }
            bool IList.IsFixedSize { get => false; }
            object ICollection.SyncRoot { get => this; }
            /// <summary>
            /// This claims synchronized access, with SyncRoot being the same lock that Render uses.
            /// </summary>
            bool ICollection.IsSynchronized { get => true; }

            object IList.this[int index]
            {
                get { return this[index]; }
                // A non-panel value throws InvalidCastException on this and the other casts below.
                // IList.Remove instead ignores non-panel values.
                set { this[index] = (StatusBarPanel)value; }
            }

            int IList.Add(object value)
            {
                return this.Add((StatusBarPanel)value);
            }

            bool IList.Contains(object value)
            {
                return this.Contains((StatusBarPanel)value);
            }
            int IList.IndexOf(object value)
            {
                return this.IndexOf((StatusBarPanel)value);
            }

            void IList.Insert(int index, object value)
            {
                this.Insert(index, (StatusBarPanel)value);
            }

            void IList.Remove(object value)
            {
                // Values that are not panels, including null, are ignored rather than throwing.
                if (value is StatusBarPanel)
                    this.Remove((StatusBarPanel)value);
            }

            void ICollection.CopyTo(Array array, int index)
            {
                ((ICollection)panels).CopyTo(array, index);
            }

            #region IWisejControl
            internal object Render()
            {
                // Locking on the collection lines up with ICollection.SyncRoot, which returns
                // this. Code that locks SyncRoot is therefore serialized against rendering.
                lock (this) {
                    object value = null;
                    var control = ((IWisejControl)owner);
                    // Render returns null when nothing changed, so callers must not treat null as
                    // an empty panel list. The call clears both flags, so a second call without a
                    // change also returns null.
                    if (control.DesignMode || control.IsNew || this.IsDirty || this.IsNew)
                    {
                        this.IsNew = false;
                        this.IsDirty = false;

                        // The designer gets each panel's full rendered state, because panels are
                        // not registered there as separate client components. At run time only
                        // panel ids are sent, since OnAddReferences sends the panels themselves.
                        if (control.DesignMode) {
                            var collection = new List<object>();
                            foreach (IWisejComponent item in this.panels) {
                                dynamic state = new DynamicObject();
                                // The panel is flagged as design mode before rendering so that its
                                // own state matches the designer's output.
                                item.DesignMode = true;
                                item.Render(state);
                                collection.Add(state);
                            }
                            value = collection;
                        }
                        else {
                            var collection2 = new List<string>();
                            foreach (IWisejComponent item in this.panels) {
                                collection2.Add(item.Id);
                            }
                            value = collection2;
                        }
                    }
                    return value;
                }
            }
            #endregion

        }
        #endregion

    }

}
