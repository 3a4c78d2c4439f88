using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using Wisej.Base;
using Wisej.Core;

namespace Wisej.Web
{
	/// <summary>
	/// Displays a stack of collapsible <see cref="AccordionPanel"/> controls of which one at a time is expanded.
	/// </summary>
	/// <remarks>
	/// The selected panel is expanded and fills the space the collapsed panels leave; the others show
	/// only their header. When <see cref="Collapsible"/> is true the selected panel can be collapsed
	/// too, leaving no panel selected.
	/// </remarks>
	[ToolboxItem(true)]
	[DefaultProperty("Panels")]
	[DefaultEvent("SelectedIndexChanged")]
	[Designer("Wisej.Design.AccordionDesigner, Wisej.Framework.Design, Version=3.0.0.0, Culture=neutral, PublicKeyToken=17bef35e11b84171")]
	[ApiCategory("Containers/Accordion")]
	public class Accordion : Control, IWisejControl
	{
		#region Nested Types

		/// <summary>
		/// Represents the collection of panels in an <see cref="Accordion"/>; it is a view of the
		/// accordion's <see cref="Control.Controls"/>.
		/// </summary>
		[ListBindable(false)]
		public class PanelCollection : IList, IList<AccordionPanel>
		{
			private Accordion owner;

			public PanelCollection(Accordion owner)
			{
				if (owner == null)
					throw new ArgumentNullException(nameof(owner));

				this.owner = owner;
			}

			private Control.ControlCollection Controls => this.owner.Controls;

			public int Count => this.Controls.Count;

			public bool IsReadOnly => false;

			public AccordionPanel this[int index]
			{
				get { return (AccordionPanel)this.Controls[index]; }
				set
				{
					if (value == null)
						throw new ArgumentNullException(nameof(value));

					if (index < 0 || index >= this.Count)
						throw new ArgumentOutOfRangeException(nameof(index), SR.GetString("InvalidArgument", "index", index));

					this.Controls.Add(value);
					this.Controls.RemoveAt(index);
					this.Controls.SetChildIndex(value, index);
				}
			}

			public AccordionPanel this[string key]
			{
				get
				{
					int index = IndexOfKey(key);
					return index > -1 ? this[index] : null;
				}
			}

			public void Add(AccordionPanel panel)
			{
				this.Controls.Add(panel);
			}

			public AccordionPanel Add(string text)
			{
				var panel = new AccordionPanel(text);
				Add(panel);
				return panel;
			}

			public void AddRange(AccordionPanel[] panels)
			{
				if (panels == null)
					throw new ArgumentNullException(nameof(panels));

				foreach (var panel in panels)
					Add(panel);
			}

			public void Insert(int index, AccordionPanel panel)
			{
				Add(panel);
				this.Controls.SetChildIndex(panel, index);
			}

			public void Clear()
			{
				this.Controls.Clear();
			}

			public bool Contains(AccordionPanel panel)
			{
				return this.Controls.Contains(panel);
			}

			public int IndexOf(AccordionPanel panel)
			{
				return this.Controls.IndexOf(panel);
			}

			public int IndexOfKey(string key)
			{
				if (string.IsNullOrEmpty(key))
					return -1;

				for (int i = 0; i < this.Count; i++)
				{
					if (string.Equals(this[i].Name, key, StringComparison.OrdinalIgnoreCase))
						return i;
				}
				return -1;
			}

			public bool Remove(AccordionPanel panel)
			{
				if (!Contains(panel))
					return false;

				this.Controls.Remove(panel);
				return true;
			}

			public void RemoveAt(int index)
			{
				this.Controls.RemoveAt(index);
			}

			public void CopyTo(AccordionPanel[] array, int index)
			{
				for (int i = 0; i < this.Count; i++)
					array[index + i] = this[i];
			}

			public IEnumerator<AccordionPanel> GetEnumerator()
			{
				for (int i = 0; i < this.Count; i++)
					yield return this[i];
			}

			IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();

			object IList.this[int index]
			{
				get { return this[index]; }
				set { this[index] = (AccordionPanel)value; }
			}

			bool IList.IsFixedSize => false;

			bool ICollection.IsSynchronized => false;

			object ICollection.SyncRoot => this;

			int IList.Add(object value)
			{
				Add((AccordionPanel)value);
				return IndexOf((AccordionPanel)value);
			}

			bool IList.Contains(object value) => value is AccordionPanel panel && Contains(panel);

			int IList.IndexOf(object value) => value is AccordionPanel panel ? IndexOf(panel) : -1;

			void IList.Insert(int index, object value) => Insert(index, (AccordionPanel)value);

			void IList.Remove(object value)
			{
				if (value is AccordionPanel panel)
					Remove(panel);
			}

			void ICollection.CopyTo(Array array, int index)
			{
				for (int i = 0; i < this.Count; i++)
					array.SetValue(this[i], index + i);
			}
		}

		/// <summary>
		/// Accepts only <see cref="AccordionPanel"/> controls and keeps the selection when panels are
		/// added or removed.
		/// </summary>
		public class AccordionControlCollection : Control.ControlCollection
		{
			private Accordion accordion;

			public AccordionControlCollection(Accordion owner) : base(owner)
			{
				this.accordion = owner;
			}

			public override void Add(Control value)
			{
				var panel = value as AccordionPanel;
				if (panel == null)
					throw new ArgumentException(SR.GetString("AccordionInvalidAccordionPanelType", value?.GetType().Name));

				base.Add(panel);
				this.accordion.OnPanelAdded(panel);
			}

			public override void Remove(Control value)
			{
				if (Contains(value))
				{
					base.Remove(value);
					this.accordion.OnPanelRemoved((AccordionPanel)value);
				}
			}

			public override void Clear(bool dispose)
			{
				base.Clear(dispose);
				this.accordion.OnPanelRemoved(null);
			}
		}

		#endregion

		#region Fields

		private AccordionPanel _selectedPanel;
		private PanelCollection _panels;
		private ImageList _imageList;
		private int _headerSize = -1;
		private bool _collapsible;

		#endregion

		#region Constructors

		/// <summary>
		/// Initializes a new instance of the <see cref="Accordion"/> class.
		/// </summary>
		public Accordion()
		{
		}

		#endregion

		#region Events

		[SRCategory(nameof(SR.CatAction))]
		public event AccordionCancelEventHandler Selecting
		{
			add { AddHandler(nameof(Selecting), value); }
			remove { RemoveHandler(nameof(Selecting), value); }
		}

		[SRCategory(nameof(SR.CatAction))]
		public event AccordionEventHandler Selected
		{
			add { AddHandler(nameof(Selected), value); }
			remove { RemoveHandler(nameof(Selected), value); }
		}

		[SRCategory(nameof(SR.CatAction))]
		public event AccordionCancelEventHandler Deselecting
		{
			add { AddHandler(nameof(Deselecting), value); }
			remove { RemoveHandler(nameof(Deselecting), value); }
		}

		[SRCategory(nameof(SR.CatAction))]
		public event AccordionEventHandler Deselected
		{
			add { AddHandler(nameof(Deselected), value); }
			remove { RemoveHandler(nameof(Deselected), value); }
		}

		[SRCategory(nameof(SR.CatBehavior))]
		public event EventHandler SelectedIndexChanged
		{
			add { AddHandler(nameof(SelectedIndexChanged), value); }
			remove { RemoveHandler(nameof(SelectedIndexChanged), value); }
		}

		protected virtual void OnSelecting(AccordionCancelEventArgs e)
		{
			(Events[nameof(Selecting)] as AccordionCancelEventHandler)?.Invoke(this, e);
		}

		protected virtual void OnSelected(AccordionEventArgs e)
		{
			(Events[nameof(Selected)] as AccordionEventHandler)?.Invoke(this, e);
		}

		protected virtual void OnDeselecting(AccordionCancelEventArgs e)
		{
			(Events[nameof(Deselecting)] as AccordionCancelEventHandler)?.Invoke(this, e);
		}

		protected virtual void OnDeselected(AccordionEventArgs e)
		{
			(Events[nameof(Deselected)] as AccordionEventHandler)?.Invoke(this, e);
		}

		protected virtual void OnSelectedIndexChanged(EventArgs e)
		{
			(Events[nameof(SelectedIndexChanged)] as EventHandler)?.Invoke(this, e);
		}

		#endregion

		#region Properties

		/// <summary>
		/// Gets the collection of panels in the accordion.
		/// </summary>
		[MergableProperty(false)]
		[SRCategory(nameof(SR.CatBehavior))]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		public PanelCollection Panels
		{
			get { return this._panels ?? (this._panels = new PanelCollection(this)); }
		}

		/// <summary>
		/// Gets the number of panels in the accordion.
		/// </summary>
		[Browsable(false)]
		public int PanelCount => this.Controls.Count;

		/// <summary>
		/// Gets or sets the expanded panel; null collapses all the panels, which only a
		/// <see cref="Collapsible"/> accordion allows.
		/// </summary>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public AccordionPanel SelectedPanel
		{
			get { return this._selectedPanel; }
			set
			{
				if (value != null && value.Parent != this)
					throw new ArgumentException(SR.GetString("AccordionPanelNotOnAccordion", GetType().FullName), nameof(value));

				Select(value, false);
			}
		}

		/// <summary>
		/// Gets or sets the index of the expanded panel, -1 when none is.
		/// </summary>
		[DefaultValue(-1)]
		[SRCategory(nameof(SR.CatBehavior))]
		public int SelectedIndex
		{
			get { return this._selectedPanel == null ? -1 : this.Controls.IndexOf(this._selectedPanel); }
			set
			{
				if (value < -1 || value >= this.PanelCount)
					throw new ArgumentOutOfRangeException(nameof(SelectedIndex), SR.GetString("InvalidArgument", "SelectedIndex", value));

				this.SelectedPanel = value == -1 ? null : this.Panels[value];
			}
		}

		/// <summary>
		/// Gets or sets whether the expanded panel can be collapsed, leaving all the panels collapsed.
		/// </summary>
		[DefaultValue(false)]
		[SRCategory(nameof(SR.CatBehavior))]
		public bool Collapsible
		{
			get { return this._collapsible; }
			set
			{
				if (this._collapsible != value)
				{
					this._collapsible = value;

					// a non collapsible accordion always has an expanded panel.
					if (!value && this._selectedPanel == null)
						Select(FindVisiblePanel(0), true);

					this.Update();
				}
			}
		}

		/// <summary>
		/// Gets or sets the <see cref="ImageList"/> used by the panels' icons.
		/// </summary>
		[DefaultValue(null)]
		[RefreshProperties(RefreshProperties.Repaint)]
		[SRCategory(nameof(SR.CatAppearance))]
		public ImageList ImageList
		{
			get { return this._imageList; }
			set
			{
				if (this._imageList != value)
				{
					this._imageList = value;
					foreach (var panel in this.Panels)
						panel.Update();
				}
			}
		}

		/// <summary>
		/// Gets or sets the height of the panels' headers; -1 uses the theme's value.
		/// </summary>
		[SRCategory(nameof(SR.CatAppearance))]
		public int HeaderSize
		{
			get { return this._headerSize; }
			set
			{
				if (value < -1)
					throw new ArgumentOutOfRangeException(nameof(HeaderSize));

				if (this._headerSize != value)
				{
					this._headerSize = value;

					// the panels render the accordion's header size.
					foreach (var panel in this.Panels)
						panel.HeaderSize = value;

					PerformLayout();
				}
			}
		}

		internal bool ShouldSerializeHeaderSize()
		{
			return this._headerSize > 0;
		}

		private void ResetHeaderSize()
		{
			this.HeaderSize = -1;
		}

		#endregion

		#region Methods

		/// <summary>
		/// Expands the panel and collapses the previous one, raising the cancelable Deselecting and
		/// Selecting events first. With force set (the panel set changed) the events cannot cancel.
		/// </summary>
		private void Select(AccordionPanel panel, bool force)
		{
			var oldPanel = this._selectedPanel;
			if (oldPanel == panel)
				return;

			// only a collapsible accordion can be left without an expanded panel.
			if (panel == null && !this._collapsible && !force && FindVisiblePanel(0) != null)
				return;

			bool designMode = ((IWisejComponent)this).DesignMode;
			int oldIndex = oldPanel == null ? -1 : this.Controls.IndexOf(oldPanel);
			int newIndex = panel == null ? -1 : this.Controls.IndexOf(panel);

			if (oldPanel != null && oldIndex > -1)
			{
				var e = new AccordionCancelEventArgs(oldPanel, oldIndex, false, AccordionAction.Deselecting);
				OnDeselecting(e);
				if (e.Cancel && !force && !designMode)
					return;
			}

			if (panel != null)
			{
				var e = new AccordionCancelEventArgs(panel, newIndex, false, AccordionAction.Selecting);
				OnSelecting(e);
				if (e.Cancel && !force && !designMode)
					return;
			}

			this._selectedPanel = panel;

			if (oldPanel != null)
			{
				if (oldPanel.Parent == this)
					oldPanel.CollapsedInternal = true;

				OnDeselected(new AccordionEventArgs(oldPanel, oldIndex, AccordionAction.Deselected));
			}

			if (panel != null)
			{
				panel.CollapsedInternal = false;
				OnSelected(new AccordionEventArgs(panel, newIndex, AccordionAction.Selected));
			}

			OnSelectedIndexChanged(EventArgs.Empty);

			PerformLayout();
			this.Update();
		}

		/// <summary>
		/// Returns the first visible panel at or after the index, else the last visible one before it.
		/// </summary>
		private AccordionPanel FindVisiblePanel(int index)
		{
			var count = this.PanelCount;
			for (int i = Math.Max(0, index); i < count; i++)
			{
				if (this.Panels[i].VisibleInternal)
					return this.Panels[i];
			}
			for (int i = Math.Min(index, count) - 1; i >= 0; i--)
			{
				if (this.Panels[i].VisibleInternal)
					return this.Panels[i];
			}
			return null;
		}

		/// <summary>
		/// New panels are collapsed, except the first one of an accordion that is not collapsible.
		/// </summary>
		internal void OnPanelAdded(AccordionPanel panel)
		{
			panel.HeaderSize = this._headerSize;

			if (this._selectedPanel == null && !this._collapsible && panel.VisibleInternal)
			{
				Select(panel, true);
			}
			else
			{
				panel.CollapsedInternal = true;
				PerformLayout();
			}

			this.Update();
		}

		/// <summary>
		/// Called when a panel (or, with null, all the panels) left the accordion.
		/// </summary>
		internal void OnPanelRemoved(AccordionPanel panel)
		{
			if (this._selectedPanel != null && this._selectedPanel.Parent != this)
			{
				var next = this._collapsible ? null : FindVisiblePanel(0);
				Select(next, true);
			}
			else
			{
				PerformLayout();
			}

			this.Update();
		}

		/// <summary>
		/// A hidden panel cannot stay expanded: the next visible panel takes its place.
		/// </summary>
		internal void OnPanelHidden(AccordionPanel panel)
		{
			if (panel != null && panel == this._selectedPanel)
			{
				var index = this.Controls.IndexOf(panel);
				var next = this._collapsible ? null : FindVisiblePanel(index + 1);
				Select(next, true);
			}
			else
			{
				PerformLayout();
			}
		}

		/// <summary>
		/// Stacks the visible panels from the top: collapsed panels take the height of their header
		/// and the expanded panel the rest.
		/// </summary>
		private void LayoutPanels()
		{
			var rect = this.DisplayRectangle;
			var panels = new List<AccordionPanel>();
			int headers = 0;

			foreach (var panel in this.Panels)
			{
				if (!panel.VisibleInternal)
					continue;

				panels.Add(panel);
				if (panel != this._selectedPanel)
					headers += panel.CollapsedBounds.Height;
			}

			int y = rect.Top;
			foreach (var panel in panels)
			{
				int height = panel == this._selectedPanel
					? Math.Max(0, rect.Height - headers)
					: panel.CollapsedBounds.Height;

				var bounds = new Rectangle(rect.Left, y, rect.Width, height);
				if (panel == this._selectedPanel)
					panel.Bounds = bounds;
				else
				{
					// a collapsed panel keeps the size it will have when expanded.
					panel.RestoreBounds = new Rectangle(rect.Left, y, rect.Width, Math.Max(0, rect.Height - headers + height));
					panel.Bounds = bounds;
				}

				y += height;
			}
		}

		protected override void OnLayout(LayoutEventArgs e)
		{
			base.OnLayout(e);

			LayoutPanels();
		}

		protected override Control.ControlCollection CreateControlsInstance()
		{
			return new AccordionControlCollection(this);
		}

		#endregion

		#region Web

		string IWisejControl.AppearanceKey => this.AppearanceKey ?? "accordion";

		protected override void OnWebRender(dynamic config)
		{
			base.OnWebRender((object)config);

			config.className = "wisej.web.Accordion";
			config.selectedIndex = this.SelectedIndex;
			config.collapsible = this.Collapsible;
		}

		#endregion
	}
}
