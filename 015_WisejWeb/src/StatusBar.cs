using System;
using System.Drawing;
using System.Collections;
using System.Collections.Generic;
using System.Windows.Forms;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing.Design;
using Wisej.Base;
using Wisej.Core;


namespace Wisej.Web {
	/// <summary>
	/// Represents a StatusBar.
	/// </summary>
	[ToolboxItem(true)]
	[ToolboxBitmap(typeof(System.Windows.Forms.StatusBar))]
	[DefaultEvent("PanelClick")]
	[DefaultProperty("Text")]
	[SRDescription("DescriptionStatusBar")]
	[Designer("Wisej.Web.Design.StatusBarDesigner, Wisej.Web.Design")]
	public class StatusBar : Control, IWisejControl {

		#region Constructor

		/// <summary>
		/// The status bar is never a tab stop or selectable, and it docks to the bottom by default,
		/// which matches the DefaultValue on Dock.
		/// </summary>
		public StatusBar() {
			this.TabStop = false;
			this.Dock = DockStyle.Bottom;
			this.SetStyle(ControlStyles.Selectable, false);
		}

		#endregion

		#region Public events

		/// <summary>
		/// Occurs when a <see cref="StatusBarPanel"/> in a status bar control is clicked.
		/// </summary>
		[SRCategory("CatMouse")]
		[SRDescription("StatusBarOnPanelClickDescr")]
		public event StatusBarPanelClickEventHandler PanelClick {
			add { AddHandler("PanelClick", value); }
			remove { RemoveHandler("PanelClick", value); }
		}

		/// <summary>
		/// Raises the <see cref="PanelClick"/> event.
		/// </summary>
		[SRCategory("CatMouse")]
		[SRDescription("StatusBarOnPanelClickDescr")]
		protected virtual void OnPanelClick(StatusBarPanelClickEventArgs e) {
			StatusBarPanelClickEventHandler eh = (StatusBarPanelClickEventHandler)Events["PanelClick"];
			if (eh != null)
				eh(this, e);
		}
		#endregion

		#region Private variables

		private StatusBarPanelCollection _panels;
		private HorizontalAlignment _textAlign = HorizontalAlignment.Left;
		bool _showPanels = true;
		bool _sizingGrip = true;

		#endregion

		#region Public properties

		/// <summary>
		/// Gets whether a control can be moved by the end user.
		/// </summary>
		[Browsable(false), DefaultValue(false)]
		[EditorBrowsable(EditorBrowsableState.Never)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public override bool Movable {
			// The end user can never move it. Assignments are discarded.
			get { return false; }
			set { }
		}

		/// <summary>
		/// Gets the edges of a control that can be resized by the end user.
		/// </summary>
		[Browsable(false)]
		[EditorBrowsable(EditorBrowsableState.Never)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public override AnchorStyles ResizableEdges {
			// The end user can never resize it. Assignments are discarded.
			get { return AnchorStyles.None; }
			set {}
		}

		protected override Size DefaultSize {
			get {
				return new Size(100, 22);
			}
		}

		/// <summary>
		/// Gets or sets the docking style for the control.
		/// </summary>
		[Localizable(true)]
		[DefaultValue(DockStyle.Bottom)]
		[SRCategory("CatLayout")]
		[SRDescription("ControlDockDescr")]
		public override DockStyle Dock {
			get {
				return base.Dock;
			}
			set {
				// Left, Right and Fill are ignored without any error, so the status bar always
				// stays a horizontal strip or undocked.
				if(value == DockStyle.Top || value == DockStyle.Bottom || value == DockStyle.None)
					base.Dock = value;
			}
		}

		/// <summary>
		/// Gets the collection of panels in the control.
		/// </summary>
		[Localizable(true)]
		[SRCategory("CatAppearance")]
		[SRDescription("StatusBarPanelsDescr")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		public StatusBarPanelCollection Panels {
			get {
				if (_panels == null)
					_panels = new StatusBarPanelCollection(this);

				return _panels;
			}
		}

		/// <summary>
		/// Gets the text associated with this control.
		/// </summary>
		[Localizable(true)]
		[SRCategory("CatAppearance")]
		[SRDescription("ControlTextDescr")]
		public override string Text {
			get {
				return base.Text;
			}
			set {
				base.Text = value;
			}
		}

		/// <summary>
		/// Text alignment when displaying text without panels.
		/// </summary>
		[DefaultValue(HorizontalAlignment.Left)]
		[Localizable(true)]
		[SRCategory("CatAppearance")]
		[SRDescription("StatusBarTextAlignDescr")]
		public HorizontalAlignment TextAlign {
			get {
				return _textAlign;
			}
			set {
				if (_textAlign != value) {
					_textAlign = value;
					Update();
				}
			}
		}

		/// <summary>
		/// Show or hide the panels.
		/// </summary>
		[DefaultValue(true)]
		[SRCategory("CatAppearance")]
		[SRDescription("StatusBarShowPanelsDescr")]
		public bool ShowPanels {
			get {
				return _showPanels;
			}
			set {
				if (_showPanels != value) {
					_showPanels = value;
					Update();
				}
			}
		}

		/// <summary>
		/// Show or hide the sizing grip.
		/// </summary>
		[DefaultValue(true)]
		[SRCategory("CatAppearance")]
		[SRDescription("StatusBarSizingGripDescr")]
		public bool SizingGrip {
			get {
				return _sizingGrip;
			}
			set {
				if (_sizingGrip != value) {
					_sizingGrip = value;
					Update();
				}
			}
		}

		#endregion

		#region Public overrides

		[Browsable(false), DefaultValue(false)]
		[EditorBrowsable(EditorBrowsableState.Advanced)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public override bool TabStop {
			get {
				return base.TabStop;
			}
			set {
				base.TabStop = value;
			}
		}

		[Browsable(false), DefaultValue(false)]
		[EditorBrowsable(EditorBrowsableState.Advanced)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public override bool Focusable {
			get {
				return base.Focusable;
			}
			set {
				base.Focusable = value;
			}
		}

		#endregion

		#region Public methods

		public override string ToString() {
			string description = base.ToString();
			// The field is checked instead of the Panels property, so ToString never creates the
			// collection as a side effect.
			if (_panels != null) {
				int panelCount = this.Panels.Count;
				description = description + ", Panels.Count: " + panelCount;
				if (panelCount > 0)
					description = description + ", Panels[0]: " + this.Panels[0].ToString();
			}

			return description;
		}

		#endregion

		#region IWisejControl Members

		string IWisejControl.AppearanceKey {
			// A custom AppearanceKey takes precedence over "statusbar".
			get { return this.AppearanceKey ?? "statusbar"; }
		}

		#endregion

		#region Protected methods

		/// <summary>
		/// On dispose, every panel is detached and disposed along with the control. Afterwards
		/// Panels lazily creates a fresh, empty collection if it is read again.
		/// </summary>
		protected override void Dispose(bool disposing) {
			if (disposing && _panels != null) {
				_panels.Clear(true);
				_panels = null;
			}
			base.Dispose(disposing);
		}

		#endregion

		#region Web Events

		/// <summary>
		/// Process statusbarpanel click event.
		/// </summary>
		void ProcessPanelClickWebEvent(WisejEventArgs e) {
			var se = new StatusBarPanelClickEventArgs(e);
			// A click whose panel can't be resolved is dropped silently. Otherwise the panel's own
			// Click runs first and the status bar's PanelClick runs after it.
			if (se.StatusBarPanel != null) {
				se.StatusBarPanel.OnClick(EventArgs.Empty);
				this.OnPanelClick(se);
			}
		}

		/// <summary>
		/// Process the web event.
		/// </summary>
		protected override void OnWebEvent(WisejEventArgs e) {
			switch (e.Type) {
				case "panelClick":
					this.ProcessPanelClickWebEvent(e);
					break;
				default:
					base.OnWebEvent(e);
					break;
			}
		}

		#endregion

		#region IWisejComponent Members
		/// <summary>
		/// The panel collection is registered as a reference of this control so that its panels
		/// take part in rendering and updates together with the status bar.
		/// </summary>
		protected override void OnAddReferences(IList items) {
			base.OnAddReferences(items);

			items.Add(this.Panels);
		}
		
		protected override void OnWebRender(dynamic config) {
			base.OnWebRender((object)config);

			var c = (IWisejComponent)this;

			// configure the widget.
			config.className = "wisej.web.StatusBar";
			config.text = this.Text;
			config.textAlign = TextAlign;
			config.showPanels = ShowPanels;
			config.showSizingGrip = SizingGrip;

			// In design mode the panels are re-sent whenever the status bar itself is dirty. At
			// runtime only a new control or a change in the panel collection triggers a full
			// replacement.
			if (c.DesignMode) {
				// render the panels and always replace all of them.
				if (c.IsNew || c.IsDirty) {
					config.panels = Panels.Render();
				}
			} else {
				// render the panels and always replace all of them.
				if (c.IsNew || Panels.IsDirty)
					config.panels = Panels.Render();

				// attach the webevents we need to intercept.
				config.wiredEvents.Add("panelClick(Panel)");
			}
		}

		#endregion

		#region StatusBarPanelCollection class

		/// <summary>
		/// Represents the collection of panels in a status bar control.
		/// </summary>
		[ListBindable(false)]
		[Editor("Wisej.Web.Design.StatusBarPanelCollectionEditor, Wisej.Web.Design", typeof(UITypeEditor))]
		public class StatusBarPanelCollection : IList {

			private StatusBar owner;
			private SynchronizedList<StatusBarPanel> panels;

			/// <summary>
			/// Initializes a new instance of the <see cref="StatusBarPanelCollection"/> class.
			/// </summary>
			public StatusBarPanelCollection(StatusBar owner) {
				if (owner == null)
					throw new ArgumentNullException("owner");

				this.owner = owner;
				// A new collection counts as unrendered, so its first Render always sends the
				// panels even when IsDirty was never set.
				this.IsNew = true;

				// synchronized collections in wisej are thread safe.
				this.panels = new SynchronizedList<StatusBarPanel>(-1, null, this);
			}

			internal bool IsDirty { 
				get; set; 
			}

			internal bool IsNew { 
				get; set; 
			}

			/// <summary>
			/// Gets the number of panels in the collection.
			/// </summary>
			/// <value>
			/// The number of panels.
			/// </value>
			[Browsable(false)]
			[EditorBrowsable(EditorBrowsableState.Never)]
			public int Count {
				get { return this.panels.Count; }
			}

			/// <summary>
			/// Gets a value indicating whether the collection of panels is read-only.
			/// </summary>
			/// <value>true if the collection is read-only; otherwise false.
			///   </value>
			public virtual bool IsReadOnly {
				get { return false; }
			}

			/// <summary>
			/// Gets or sets the status bar panel at the specified index.
			/// </summary>
			/// <param name="index">The index.</param>
			public virtual StatusBarPanel this[int index] {
				get {
					return this.panels[index];
				}
				set {
					if (value == null)
						throw new ArgumentNullException("value");

					// Assigning the panel already at this index does nothing: no parent change, no
					// dirty flag, no update.
					if (this.panels[index] == value) {
						return;
					}
					else if (value.Parent != this.owner && value.Parent != null) {
						throw new ArgumentException(SR.GetString("ObjectHasParent"), "value");
					}

					if (index < 0 || index >= this.panels.Count) {
						throw new ArgumentOutOfRangeException("index", SR.GetString("InvalidArgument", "index", index));
					}

					// The outgoing panel is detached before the new one is attached and stored.
					// That way, when value is the panel being replaced, it ends up with this owner
					// as its parent.
					panels[index].Parent = null;
					value.Parent = this.owner;

					panels[index] = value;

					IsDirty = true;
					this.owner.Update();
				}
			}

			/// <summary>
			/// Gets the status bar panel with the specified key.
			/// </summary>
			public virtual StatusBarPanel this[string name] {
				get {
					int index = this.IndexOfKey(name);
					// An unknown key returns null rather than throwing.
					if (index < 0) {
						return null;
					}

					return this[index];
				}
			}

			/// <summary>
			/// Adds a new panel to the status bar control.
			/// </summary>
			/// <param name="text">The text to display in the panel.</param>
			public virtual StatusBarPanel Add(string text) {
				StatusBarPanel panel = new StatusBarPanel();
				panel.Text = text;
				Add(panel);
				return panel;
			}

			/// <summary>
			/// Adds a panel to the status bar control.
			/// </summary>
			/// <param name="panel">The <see cref="StatusBarPanel"></see> to add.</param>
			public virtual int Add(StatusBarPanel panel) {
				if (panel == null)
					throw new ArgumentNullException("panel");

				// Re-adding a panel that already belongs to this owner is allowed and adds a
				// second entry.
				if (panel.Parent != this.owner && panel.Parent != null) {
					throw new ArgumentException(SR.GetString("ObjectHasParent"), "panel");
				}


				this.panels.Add(panel);
				panel.Parent = this.owner;

				IsDirty = true;
				this.owner.Update();

				// The returned index assumes no other add happened between this add and the Count
				// read.
				return this.Count - 1;
			}

			/// <summary>
			/// Adds an array of panels to the status bar control.
			/// </summary>
			/// <param name="panels">The array of panels to add.</param>
			public virtual void AddRange(StatusBarPanel[] panels) {
				if (panels == null)
					throw new ArgumentNullException("panels");

				for (int i = 0; i < panels.Length; i++)
					this.Add(panels[i]);
			}

			/// <summary>
			/// Determines whether the collection contains the specified panel.
			/// </summary>
			/// <param name="panel">The panel to locate.</param>
			/// <returns>true if the panel is found in the collection; otherwise, false.</returns>
			public bool Contains(StatusBarPanel panel) {
				return this.IndexOf(panel) > -1;
			}

			/// <summary>
			/// Determines whether the collection contains a panel with the specified key.
			/// </summary>
			/// <param name="key">The key of the panel to locate.</param>
			/// <returns>true if a panel with the specified key is found in the collection; otherwise, false.</returns>
			public virtual bool ContainsKey(string key) {
				return IndexOfKey(key) > -1;
			}

			/// <summary>
			/// Returns the index within the collection of the specified panel
			/// </summary>
			/// <param name="panel">The panel to locate.</param>
			/// <returns>The index of the panel in the collection if found; otherwise, -1.</returns>
			public int IndexOf(StatusBarPanel panel) {
				return this.panels.IndexOf(panel);
			}

			/// <summary>
			/// Retrieves the index of the status bar panel with the specified key.
			/// </summary>
			/// <param name="key">The name of the status bar panel.</param>
			/// <returns>The zero-based index of the status bar panel with the specified key, if the status bar panel is found in the collection; otherwise, -1.</returns>
			public virtual int IndexOfKey(string key) {
				// Keys match Name case-insensitively under the invariant culture, and the first
				// match wins. A null key matches only panels with a null Name.
				return this.panels.FindIndex((o) => { return String.Equals(o.Name, key, StringComparison.InvariantCultureIgnoreCase); });
			}

			/// <summary>
			/// Inserts a status bar panel into the collection at the specified index.
			/// </summary>
			/// <param name="index">The zero-based index where the panel is to be inserted.</param>
			/// <param name="panel">The <see cref="StatusBarPanel"></see> to insert.</param>
			public virtual void Insert(int index, StatusBarPanel panel) {
				if (panel == null)
					throw new ArgumentNullException("value");

				if (panel.Parent != this.owner && panel.Parent != null) {
					throw new ArgumentException(SR.GetString("ObjectHasParent"), "value");
				}

				// index may equal Count, which appends the panel at the end.
				if (index < 0 || index > this.Count) {
					throw new ArgumentOutOfRangeException("index", SR.GetString("InvalidArgument", "index", index));
				}

				// The parent is set before the panel is inserted, so an invalid index has already
				// been rejected by the check above.
				panel.Parent = this.owner;

				this.panels.Insert(index, panel);

				IsDirty = true;
				this.owner.Update();
			}

			/// <summary>
			/// Removes all panels from the status bar control.
			/// </summary>
			public virtual void Clear() {
				Clear(false);
			}

			/// <summary>
			/// Removes all panels from the status bar control.
			/// </summary>
			public virtual void Clear(bool dispose) {
				// The panels are copied to a snapshot first, so the list is already empty while
				// each panel's Parent is being reset and, if requested, disposed.
				var panels = this.panels.ToArray();
				this.panels.Clear();
				foreach (var panel in panels) {
					panel.Parent = null;
					if (dispose)
						panel.Dispose();
				}

				IsDirty = true;
				this.owner.Update();
			}

			/// <summary>
			/// Removes the specified panel from the status bar control.
			/// </summary>
			/// <param name="panel">The <see cref="StatusBarPanel"></see> to remove from the status bar.</param>
			public virtual void Remove(StatusBarPanel panel) {
				if (panel == null)
					throw new ArgumentNullException("panel");

				// The removed panel is detached once no entry of it is left in this list. If the
				// panel isn't in the list, the collection is still marked dirty and updated.
				panels.Remove(panel);
				if (panel.Parent == this.owner && this.IndexOf(panel) < 0)
					panel.Parent = null;

				IsDirty = true;
				this.owner.Update();
			}

			/// <summary>
			/// Removes the status bar panel at the specified index.
			/// </summary>
			/// <param name="index">The zero-based index of the status bar panel to remove.</param>
			public virtual void RemoveAt(int index) {
				if (index < 0 || index >= this.Count) {
					throw new ArgumentOutOfRangeException("index", SR.GetString("InvalidArgument", "index", index));
				}

				// Removal goes through Remove, so the bounds check above gives a consistent
				// ArgumentOutOfRangeException before the lookup.
				this.Remove(this[index]);
			}

			/// <summary>
			/// Removes the status bar panel with the specified key.
			/// </summary>
			/// <param name="key">The key of the status bar panel to remove.</param>
			public virtual void RemoveByKey(string key) {
				int index = IndexOfKey(key);
				if (index > -1) {
					RemoveAt(index);
				}
			}

			#region IEnumerable Members

			/// <summary>
			/// Returns an enumerator that can iterate through the <see cref="StatusBarPanelCollection"/>.
			/// </summary>
			public IEnumerator GetEnumerator() {
				return this.panels.GetEnumerator();
			}

			#endregion

			#region IList Members

			bool IList.IsFixedSize {
				get { return false; }
			}

			void ICollection.CopyTo(Array array, int index) {
				((ICollection)this.panels).CopyTo(array, index);
			}

			object ICollection.SyncRoot {
				get { return this; }
			}

			bool ICollection.IsSynchronized {
				get { return true; }
			}

			object IList.this[int index] {
				get {
					return this[index];
				}
				set {
					// The cast throws InvalidCastException for objects that aren't panels.
					this[index] = (StatusBarPanel)value;
				}
			}

			int IList.Add(object value) {
				return this.Add((StatusBarPanel)value);
			}

			bool IList.Contains(object value) {
				return this.Contains((StatusBarPanel)value);
			}

			int IList.IndexOf(object value) {
				return this.IndexOf((StatusBarPanel)value);
			}

			void IList.Insert(int index, object value) {
				this.Insert(index, (StatusBarPanel)value);
			}

			/// <summary>
			/// Values that aren't panels, including null, are ignored here, while the typed Remove
			/// throws on null.
			/// </summary>
			void IList.Remove(object value) {
				if (value is StatusBarPanel)
					this.Remove((StatusBarPanel)value);
			}

			#endregion

			#region Render

			/// <summary>
			/// This returns null when nothing changed at runtime, so the caller leaves
			/// config.panels unset and the client keeps its current panels. In design mode it
			/// always rebuilds the full list.
			/// </summary>
			internal object Render() {
				// The lock is on the collection itself, the same object that ICollection.SyncRoot
				// hands out.
				lock (this) {
					object config = null;
					var o = (IWisejControl)owner;
					if (!o.DesignMode) {
						if (!(IsNew || o.IsNew) && !IsDirty)
							return null;
					}

					// clear change flags.
					IsNew = false;
					IsDirty = false;

					// The designer gets full rendered panel objects because it has no live panel
					// widgets to reference. At runtime only the panel ids are sent and the client
					// resolves them.
					if (o.DesignMode) {
						var panels = new List<object>();
						foreach (IWisejComponent panel in this.panels) {
							dynamic p = new DynamicObject();
							// This forces each panel into design mode so that it renders its
							// designer form.
							panel.DesignMode = true;
							panel.Render(p);
							panels.Add(p);
						}
						config = panels;
					} else {
						var ids = new List<string>();
						foreach (IWisejComponent panel in this.panels) {
							ids.Add(panel.Id);
						}
						config = ids;
					}

					return config;
				}
			}
			#endregion
		}
		#endregion

	}
}
