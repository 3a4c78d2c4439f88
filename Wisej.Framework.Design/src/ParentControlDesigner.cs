using System;
using System.Collections;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Linq;
using System.Windows.Forms;
using System.Windows.Forms.Design.Behavior;
using Wisej.Base;
using Wisej.Core;
using Wisej.Design.Behavior;
using Wisej.Web;
using Wisej.Core.Design;

namespace Wisej.Design
{
	/// <summary>
	/// Designer for the ParentControl.
	/// </summary>
	public class ParentControlDesigner : System.Windows.Forms.Design.ScrollableControlDesigner, IWisejDesigner, IWisejParentDesigner
	{
		#region Private Members

		/// <summary>
		/// Fetched lazily in PostFilterProperties; until then it stays null, so
		/// InitializeNewComponent only sets the InInitializeNewComponent flag once properties have
		/// been filtered at least once.
		/// </summary>
		private ResponsiveProfileService profileService;
		private NestedDesignersManager nestedDesignersManager;
		private PropertyDescriptor _anchorProperty;
		private DesignerActionListCollection actionLists;
		private AnchorsBehavior behavior;
		private bool? canAnchor;
		private PropertyDescriptor lockedProperty;
		private object _userData;

		#endregion

		#region Methods

		/// <summary>
		/// Initializes the designer with the specified component.
		/// </summary>
		/// <param name="component"></param>
		[SuppressMessage("Interoperability", "CA1806:DoNotIgnoreMethodResults", MessageId = "System.ComponentModel.DesignerVerb")]
		public override void Initialize(IComponent component)
		{
			base.Initialize(component);

			// Set the instance of the inherited properties with the default value.
			// Instance properties will otherwise inherit from the current instance 
			// properties of the parent control instead of the base default values.
			if (this.InheritanceAttribute == InheritanceAttribute.NotInherited)
				DesignerUtils.InitializeInheritedProperties(this);

			// start nested designers.
			nestedDesignersManager = new NestedDesignersManager(this);
		}

		/// <summary>
		/// Determines if the specified ControlDesigner can be parented to this control.
		/// </summary>
		/// <param name="controlDesigner">The ControlDesigner that is tested to see if it can be parented.</param>
		/// <returns>True if the specified ControlDesigner can be parented to this control; otherwise, false.</returns>
		public override bool CanParent(System.Windows.Forms.Design.ControlDesigner controlDesigner)
		{
			return this.CanParent(controlDesigner.Control);
		}

		/// <summary>
		/// Determines if the specified control can be parented to this control.
		/// </summary>
		/// <param name="control">The control that is tested to see if it can be parented.</param>
		/// <returns>True if the specified control can be parented to this control; otherwise, false.</returns>
		public override bool CanParent(System.Windows.Forms.Control control)
		{
			// Only Wisej controls can be parented.
			if (!(control is Wisej.Core.IWisejControl))
				return false;

			// A control that already contains this one cannot become its child, because that would
			// make the parent chain circular. A locked container accepts no children at all.
			return !control.Contains(Control) && !this.IsLocked;
		}

		/// <summary>
		/// Returns the Wisej.Web.Control for this designer.
		/// </summary>
		public virtual Wisej.Web.Control Control
		{
			get { return (Wisej.Web.Control)base.Control; }
		}

		/// <summary>
		/// Called in order to initialize the design time properties as needed.
		/// </summary>
		/// <param name="properties"></param>
		protected override void PreFilterProperties(IDictionary properties)
		{
			// ContextMenu and Location are taken out before the base filter runs so it cannot
			// replace them with its own shadowed versions. Both are restored after it.
			var contextMenuProp = (PropertyDescriptor)properties["ContextMenu"];
			if (contextMenuProp != null)
				properties.Remove(contextMenuProp.Name);

			var locationProperty = (PropertyDescriptor)properties["Location"];
			if (locationProperty != null)
				properties.Remove(locationProperty.Name);

			base.PreFilterProperties(properties);

			// Clears any shadowed ContextMenu value. The component's own descriptor is put back
			// below.
			this.ShadowProperties["ContextMenu"] = null;

			if (contextMenuProp != null)
				properties[contextMenuProp.Name] = contextMenuProp;

			// Location is redirected to this designer's private Location, so the property grid
			// shows positions with the parent's scroll offset removed.
			if (locationProperty != null)
				properties[locationProperty.Name] =
					TypeDescriptor.CreateProperty(typeof(ParentControlDesigner), locationProperty);

			// Anchor is redirected only when it is browsable. The original descriptor is kept
			// because the private Anchor accessor reads and writes through it.
			var anchor = (PropertyDescriptor)properties["Anchor"];
			if (anchor != null && anchor.IsBrowsable)
			{
				// Store original Anchor value.
				this._anchorProperty = anchor;

				// Dynamic Anchor property.
				properties["Anchor"] = TypeDescriptor.CreateProperty(typeof(ParentControlDesigner), anchor, BrowsableAttribute.Yes);
			}
		}

		/// <summary>
		/// Post filters the properties.
		/// </summary>
		/// <param name="properties"></param>
		protected override void PostFilterProperties(IDictionary properties)
		{
			base.PostFilterProperties(properties);

			var control = this.Control;

			if (this.profileService == null)
				this.profileService = (ResponsiveProfileService)GetService(typeof(ResponsiveProfileService));

			if (this.profileService != null)
				this.profileService.PostFilterProperties(control, properties);
		}

		/// <summary>
		///  Anchor styles to determine how to dock and position the control within its parent
		/// </summary>
		private Wisej.Web.AnchorStyles Anchor
		{
			get
			{
				return (Wisej.Web.AnchorStyles)_anchorProperty.GetValue(Component);
			}
			set
			{
				_anchorProperty.SetValue(Component, value);

				// Repaints the control's area of the adorner window so the anchor glyphs reflect
				// the new value.
				BehaviorService.Invalidate(BehaviorService.ControlRectInAdornerWindow(Control));
			}
		}

		/// <summary>
		/// Returns the location of the Wisej control honoring eventual AutoScrollPosition for its parent control.
		/// </summary>
		private Point Location
		{
			get
			{
				var control = this.Control;
				var p = control.Location;

				// Adds the parent's scroll offset back. With AutoScrollPosition (0, -40) and
				// control.Location (10, 20), this returns (10, 60).
				if (control.Parent is Wisej.Web.ScrollableControl parent)
				{
					var scrollPos = parent.AutoScrollPosition;
					p.Offset(-scrollPos.X, -scrollPos.Y);
				}
				return p;
			}
			set
			{
				var control = this.Control;

				// Inverse of the getter: a value of (10, 60) with AutoScrollPosition (0, -40)
				// stores control.Location (10, 20).
				if (control.Parent is Wisej.Web.ScrollableControl parent)
				{
					var scrollPos = parent.AutoScrollPosition;
					value.Offset(scrollPos.X, scrollPos.Y);
				}
				control.Location = value;
			}
		}

		/// <summary>
		/// Overridden. 
		/// </summary>
		/// <param name="defaultValues"></param>
		public override void InitializeNewComponent(IDictionary defaultValues)
		{
			if (this.profileService != null)
				this.profileService.InInitializeNewComponent = true;

			// The finally block resets the flag on every path, including the early return and any
			// exception thrown by the base.
			try
			{
				// if this is a responsive child control being dropped onto a non-default responsive profile , stop the initialization so the control inherits the values of the parent one.
				if (defaultValues != null)
				{
					var parent = defaultValues["Parent"] as IComponent;
					var host = GetService(typeof(IDesignerHost)) as IDesignerHost;

					if (parent != null && host != null)
					{
						// The parent designer is told before and after the base initialization, so
						// it can adjust defaultValues first. The return that follows keeps the
						// base from initializing a second time.
						var parentDesigner = host.GetDesigner(parent) as ParentControlDesigner;
						if (parentDesigner != null)
						{
							// process the child designer of the host.
							parentDesigner.OnAddingChildControl(this.Control, defaultValues);

							base.InitializeNewComponent(defaultValues);

							parentDesigner.OnAddedChildControl(this.Control);

							return;
						}
					}
				}

				base.InitializeNewComponent(defaultValues);
			}
			finally
			{
				if (this.profileService != null)
					this.profileService.InInitializeNewComponent = false;
			}
		}

		/// <summary>
		/// Hooks for derived parent designers; they do nothing here.
		/// </summary>
		internal virtual void OnAddingChildControl(Wisej.Web.Control control, IDictionary defaultValues)
		{
		}

		internal virtual void OnAddedChildControl(Wisej.Web.Control control)
		{
		}

		/// <summary>
		/// Processes paint adornments information for the designer.
		/// </summary>
		/// <param name="pe"></param>
		protected override void OnPaintAdornments(System.Windows.Forms.PaintEventArgs pe)
		{
			if (this.ShouldDrawBorder())
				this.DrawBorder(pe.Graphics);

			base.OnPaintAdornments(pe);
		}

		/// <summary>
		/// Draws borders around boxes
		/// </summary>
		protected virtual void DrawBorder(Graphics g)
		{
			var control = base.Control;

			if (control is null || !control.Visible)
				return;

			using (var pen = this.BorderPen)
			{
				var rect = control.ClientRectangle;
				// DrawRectangle covers Width + 1 by Height + 1 pixels. Without the shrink, the
				// right and bottom edges would fall outside the client area.
				rect.Width -= 1;
				rect.Height -= 1;

				g.DrawRectangle(pen, rect);
			}
		}

		/// <summary>
		/// Returns the color for the border of the control.
		/// </summary>
		protected Pen BorderPen
		{
			get
			{
				var backColor = this.Control.BackColor;
				// The dashed border contrasts with the background: a lighter shade on dark colors
				// (brightness below 0.5), a darker one otherwise. A new Pen is returned on each
				// call, and the caller disposes it.
				return new Pen((backColor.GetBrightness() < 0.5) ? ControlPaint.Light(backColor) : ControlPaint.Dark(backColor))
				{
					DashStyle = DashStyle.Dash
				};
			}
		}

		/// <summary>
		/// Returns true when the border should be drawn on the control.
		/// </summary>
		protected virtual bool ShouldDrawBorder()
		{
			// No border by default; derived designers opt in.
			return false;
		}

		/// <summary>
		/// If true the control is rendered in "editable" mode.
		/// </summary>
		public bool EditMode { get; internal set; }

		public bool ChangingProfile => this.profileService?.ChangingProfile ?? false;

		/// <summary>
		/// Returns the collection of action items.
		/// </summary>
		public override DesignerActionListCollection ActionLists
		{
			get
			{
				// Built once and cached. Derived designers that call base.ActionLists add their
				// own lists to this same collection.
				if (this.actionLists == null)
				{
					this.actionLists = new DesignerActionListCollection();
					this.actionLists.Add(new ControlDesigner.AutoActionList(this.Component));
				}

				return this.actionLists;
			}
		}

		/// <summary>
		/// Intercepts the clicks.
		/// </summary>
		/// <param name="m"></param>
		protected override void WndProc(ref Message m)
		{
			// The click is first offered to the control, in client coordinates taken from lParam.
			// When the control handles it, the message is swallowed and the base designer never
			// sees it.
			if (m.Msg == WinSDK.WM_LBUTTONDOWN)
			{
				if (Control is IWisejDesignTarget target)
				{
					if (target.DesignerWndProc(ref m))
						return;
				}
			}

			base.WndProc(ref m);
		}

		#endregion

		#region Behaviors

		private AnchorsBehavior AnchorBehavior
		{
			get
			{
				// Created once and bound to the site the component has at first use.
				if (this.behavior is null)
					this.behavior = new AnchorsBehavior(Control, Component.Site);
				return this.behavior;
			}
		}

		/// <summary>
		/// Determines if there is an Anchor property on the control, and if so,
		/// determines whether we should install the glyphs.  The alternative is to check
		/// for IsPropertyValueSetting, but that interface is not public.
		/// </summary>
		private bool CanAnchor
		{
			get
			{
				// The registry setting is read on every call; only the presence of the property is
				// cached.
				if (DesignerUtils.ReadShowAnchorsFromRegistry() == false)
					return false;

				if (!this.canAnchor.HasValue)
				{
					// Anchor counts only when it is both browsable and serialized visibly.
					PropertyDescriptor anchorProp = TypeDescriptor.GetProperties(Component, new Attribute[]{BrowsableAttribute.Yes, DesignerSerializationVisibilityAttribute.Visible})["Anchor"];
					this.canAnchor = (anchorProp != null);
				}
				return this.canAnchor.Value;
			}
		}

		protected bool IsLocked
		{
			get
			{
				if (this.lockedProperty is null)
					this.lockedProperty = TypeDescriptor.GetProperties(Component)["Locked"];

				// A component with no Locked property is treated as unlocked.
				return (this.lockedProperty != null && (bool)this.lockedProperty.GetValue(Component));
			}
		}

		/// <summary>
		/// Gets the glyphs for the control being designed.
		/// </summary>
		/// <param name="selectionType">Specifies the selection type.</param>
		/// <seealso cref="Glyph"/>
		public override GlyphCollection GetGlyphs(GlyphSelectionType selectionType)
		{
			// Gets the collection of glyphs (move indicators, resize handles, etc) for the drag operation.

			var glyphs = base.GetGlyphs(selectionType);

			// Anchor glyphs are added only when the base supplied glyphs.
			if (glyphs.Count > 0)
			{
				// Highjack the base glyphs for our own like actionglyph and selection border.
				glyphs = DesignerUtils.UpdateGlyphs(glyphs);

				// Checks to see whether the component actually has an Anchor property, and in that
				// case, get the glyphs for anchors.
				if (this.CanAnchor &&
					!this.IsLocked &&
					selectionType != GlyphSelectionType.NotSelected &&
					this.InheritanceAttribute != InheritanceAttribute.InheritedReadOnly)
				{
					var behaviorService = this.BehaviorService;

					// make sure the handle has been created.
					IntPtr handle = Control.Handle;

					// The size comes from Bounds, and the location is translated into adorner
					// window coordinates, where the glyphs are drawn.
					var bounds = Control.Bounds;
					bounds.Location = behaviorService.ControlToAdornerWindow(Control);

					// An array of glyphs for the dock, anchor or None handle box.
					glyphs.AddRange(this.AnchorBehavior.CreateGlyphs(bounds));
				}
			}

			return glyphs;
		}

		#endregion

		#region IWisejParentDesigner Members

		/// <summary>
		/// Created on first access and reused afterwards.
		/// </summary>
		object IWisejDesigner.UserData { get => _userData ?? (_userData = new DynamicObject()); }

		public override int NumberOfInternalControlDesigners()
		{
			return this.nestedDesignersManager.NumberOfInternalControlDesigners();
		}

		public override ICollection AssociatedComponents
		{
			get
			{
				return this.nestedDesignersManager.GetAssociatedComponent();
			}
		}

		void IWisejParentDesigner.EnableDesignMode(Wisej.Web.Control child, string name)
		{
			this.EnableDesignMode(child, name);
		}

		public override System.Windows.Forms.Design.ControlDesigner InternalControlDesigner(int index)
		{
			return this.nestedDesignersManager.GetNestedDesigner(index);
		}
		#endregion
	}
}
