using System;
using System.Collections;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using System.Windows.Forms.Design.Behavior;
using Wisej.Base;
using Wisej.Core;
using Wisej.Design.Behavior;
using Wisej.Core.Design;

namespace Wisej.Design
{
	/// <summary>
	/// Designer for the Wisej controls that hold no child controls; the base of the control designers.
	/// </summary>
	public class ControlDesigner : System.Windows.Forms.Design.ControlDesigner, IWisejDesigner
	{
		#region Private Members

		private ResponsiveProfileService profileService;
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
		public override void Initialize(IComponent component)
		{
			base.Initialize(component);

			// Inherited properties start from the base class defaults, as in ParentControlDesigner.
			if (this.InheritanceAttribute == InheritanceAttribute.NotInherited)
				DesignerUtils.InitializeInheritedProperties(this);
		}

		/// <summary>
		/// Returns the Wisej.Web.Control for this designer.
		/// </summary>
		public new virtual Wisej.Web.Control Control
		{
			get { return (Wisej.Web.Control)base.Control; }
		}

		/// <summary>
		/// Redirects Location and Anchor to this designer, as ParentControlDesigner does.
		/// </summary>
		protected override void PreFilterProperties(IDictionary properties)
		{
			var contextMenuProp = (PropertyDescriptor)properties["ContextMenu"];
			if (contextMenuProp != null)
				properties.Remove(contextMenuProp.Name);

			var locationProperty = (PropertyDescriptor)properties["Location"];
			if (locationProperty != null)
				properties.Remove(locationProperty.Name);

			base.PreFilterProperties(properties);

			this.ShadowProperties["ContextMenu"] = null;

			if (contextMenuProp != null)
				properties[contextMenuProp.Name] = contextMenuProp;

			if (locationProperty != null)
				properties[locationProperty.Name] =
					TypeDescriptor.CreateProperty(typeof(ControlDesigner), locationProperty);

			var anchor = (PropertyDescriptor)properties["Anchor"];
			if (anchor != null && anchor.IsBrowsable)
			{
				this._anchorProperty = anchor;
				properties["Anchor"] = TypeDescriptor.CreateProperty(typeof(ControlDesigner), anchor, BrowsableAttribute.Yes);
			}
		}

		/// <summary>
		/// Lets the responsive profile service replace the responsive properties.
		/// </summary>
		protected override void PostFilterProperties(IDictionary properties)
		{
			base.PostFilterProperties(properties);

			if (this.profileService == null)
				this.profileService = (ResponsiveProfileService)GetService(typeof(ResponsiveProfileService));

			if (this.profileService != null)
				this.profileService.PostFilterProperties(this.Control, properties);
		}

		private Wisej.Web.AnchorStyles Anchor
		{
			get { return (Wisej.Web.AnchorStyles)_anchorProperty.GetValue(Component); }
			set
			{
				_anchorProperty.SetValue(Component, value);
				BehaviorService.Invalidate(BehaviorService.ControlRectInAdornerWindow(Control));
			}
		}

		/// <summary>
		/// The location of the control without the scroll offset of its parent.
		/// </summary>
		private Point Location
		{
			get
			{
				var control = this.Control;
				var p = control.Location;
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
				if (control.Parent is Wisej.Web.ScrollableControl parent)
				{
					var scrollPos = parent.AutoScrollPosition;
					value.Offset(scrollPos.X, scrollPos.Y);
				}
				control.Location = value;
			}
		}

		/// <summary>
		/// Initializes a dropped control, letting its parent designer take part.
		/// </summary>
		public override void InitializeNewComponent(IDictionary defaultValues)
		{
			if (this.profileService != null)
				this.profileService.InInitializeNewComponent = true;

			try
			{
				if (defaultValues != null)
				{
					var parent = defaultValues["Parent"] as IComponent;
					var host = GetService(typeof(IDesignerHost)) as IDesignerHost;
					if (parent != null && host != null)
					{
						var parentDesigner = host.GetDesigner(parent) as ParentControlDesigner;
						if (parentDesigner != null)
						{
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
		/// Draws the dashed border when <see cref="ShouldDrawBorder"/> asks for it.
		/// </summary>
		protected override void OnPaintAdornments(PaintEventArgs pe)
		{
			if (this.ShouldDrawBorder())
				this.DrawBorder(pe.Graphics);

			base.OnPaintAdornments(pe);
		}

		/// <summary>
		/// Draws a dashed border around the control.
		/// </summary>
		protected virtual void DrawBorder(Graphics g)
		{
			var control = base.Control;
			if (control is null || !control.Visible)
				return;

			using (var pen = this.BorderPen)
			{
				var rect = control.ClientRectangle;
				rect.Width -= 1;
				rect.Height -= 1;
				g.DrawRectangle(pen, rect);
			}
		}

		/// <summary>
		/// Returns a new pen for the border, contrasting with the back color.
		/// </summary>
		protected Pen BorderPen
		{
			get
			{
				var backColor = this.Control.BackColor;
				return new Pen((backColor.GetBrightness() < 0.5) ? ControlPaint.Light(backColor) : ControlPaint.Dark(backColor))
				{
					DashStyle = DashStyle.Dash
				};
			}
		}

		/// <summary>
		/// Returns true when the border should be drawn on the control; derived designers opt in.
		/// </summary>
		protected virtual bool ShouldDrawBorder()
		{
			return false;
		}

		/// <summary>
		/// If true the control is rendered in "editable" mode.
		/// </summary>
		public bool EditMode { get; internal set; }

		public bool ChangingProfile => this.profileService?.ChangingProfile ?? false;

		/// <summary>
		/// Returns the collection of action items: the component's [DesignerActionList] properties first.
		/// </summary>
		public override DesignerActionListCollection ActionLists
		{
			get
			{
				if (this.actionLists == null)
				{
					this.actionLists = new DesignerActionListCollection();
					this.actionLists.Add(new AutoActionList(this.Component));
				}
				return this.actionLists;
			}
		}

		/// <summary>
		/// Offers the clicks to the control first, as ParentControlDesigner does.
		/// </summary>
		protected override void WndProc(ref Message m)
		{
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
				if (this.behavior is null)
					this.behavior = new AnchorsBehavior(Control, Component.Site);
				return this.behavior;
			}
		}

		private bool CanAnchor
		{
			get
			{
				if (DesignerUtils.ReadShowAnchorsFromRegistry() == false)
					return false;

				if (!this.canAnchor.HasValue)
				{
					PropertyDescriptor anchorProp = TypeDescriptor.GetProperties(Component, new Attribute[] { BrowsableAttribute.Yes, DesignerSerializationVisibilityAttribute.Visible })["Anchor"];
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

				return (this.lockedProperty != null && (bool)this.lockedProperty.GetValue(Component));
			}
		}

		/// <summary>
		/// Adds the anchor glyphs to the selection glyphs.
		/// </summary>
		public override GlyphCollection GetGlyphs(GlyphSelectionType selectionType)
		{
			var glyphs = base.GetGlyphs(selectionType);

			if (glyphs.Count > 0)
			{
				glyphs = DesignerUtils.UpdateGlyphs(glyphs);

				if (this.CanAnchor &&
					!this.IsLocked &&
					selectionType != GlyphSelectionType.NotSelected &&
					this.InheritanceAttribute != InheritanceAttribute.InheritedReadOnly)
				{
					IntPtr handle = Control.Handle;
					var bounds = Control.Bounds;
					bounds.Location = this.BehaviorService.ControlToAdornerWindow(Control);
					glyphs.AddRange(this.AnchorBehavior.CreateGlyphs(bounds));
				}
			}

			return glyphs;
		}

		#endregion

		object IWisejDesigner.UserData { get => _userData ?? (_userData = new DynamicObject()); }

		#region AutoActionList

		/// <summary>
		/// Smart-tag list of the component's properties marked with <see cref="DesignerActionListAttribute"/>.
		/// </summary>
		internal class AutoActionList : DesignerActionList, ICustomTypeDescriptor
		{
			public AutoActionList(IComponent component)
				: base(component)
			{
			}

			/// <summary>
			/// The marked properties, bound to the component.
			/// </summary>
			private PropertyDescriptorCollection ActionProperties
			{
				get
				{
					var list = new PropertyDescriptorCollection(null);
					foreach (PropertyDescriptor property in TypeDescriptor.GetProperties(this.Component))
					{
						if (property.Attributes[typeof(DesignerActionListAttribute)] != null)
							list.Add(new ComponentPropertyDescriptor(property, this.Component));
					}
					return list;
				}
			}

			public override DesignerActionItemCollection GetSortedActionItems()
			{
				var items = new DesignerActionItemCollection();
				foreach (PropertyDescriptor property in this.ActionProperties)
					items.Add(new DesignerActionPropertyItem(property.Name, property.DisplayName, property.Category, property.Description));
				return items;
			}

			// The smart-tag panel reads the items' values through the properties of the list.
			PropertyDescriptorCollection ICustomTypeDescriptor.GetProperties() => this.ActionProperties;
			PropertyDescriptorCollection ICustomTypeDescriptor.GetProperties(Attribute[] attributes) => this.ActionProperties;
			object ICustomTypeDescriptor.GetPropertyOwner(PropertyDescriptor pd) => this;
			AttributeCollection ICustomTypeDescriptor.GetAttributes() => TypeDescriptor.GetAttributes(this, true);
			string ICustomTypeDescriptor.GetClassName() => TypeDescriptor.GetClassName(this, true);
			string ICustomTypeDescriptor.GetComponentName() => TypeDescriptor.GetComponentName(this, true);
			TypeConverter ICustomTypeDescriptor.GetConverter() => TypeDescriptor.GetConverter(this, true);
			EventDescriptor ICustomTypeDescriptor.GetDefaultEvent() => TypeDescriptor.GetDefaultEvent(this, true);
			PropertyDescriptor ICustomTypeDescriptor.GetDefaultProperty() => null;
			object ICustomTypeDescriptor.GetEditor(Type editorBaseType) => TypeDescriptor.GetEditor(this, editorBaseType, true);
			EventDescriptorCollection ICustomTypeDescriptor.GetEvents() => TypeDescriptor.GetEvents(this, true);
			EventDescriptorCollection ICustomTypeDescriptor.GetEvents(Attribute[] attributes) => TypeDescriptor.GetEvents(this, attributes, true);

			/// <summary>
			/// A property of the component read and written through the action list.
			/// </summary>
			private class ComponentPropertyDescriptor : PropertyDescriptor
			{
				private PropertyDescriptor property;
				private IComponent component;

				public ComponentPropertyDescriptor(PropertyDescriptor property, IComponent component)
					: base(property)
				{
					this.property = property;
					this.component = component;
				}

				public override Type ComponentType => typeof(AutoActionList);
				public override Type PropertyType => this.property.PropertyType;
				public override bool IsReadOnly => this.property.IsReadOnly;
				public override bool CanResetValue(object component) => this.property.CanResetValue(this.component);
				public override object GetValue(object component) => this.property.GetValue(this.component);
				public override void ResetValue(object component) => this.property.ResetValue(this.component);
				public override void SetValue(object component, object value) => this.property.SetValue(this.component, value);
				public override bool ShouldSerializeValue(object component) => this.property.ShouldSerializeValue(this.component);
			}
		}

		#endregion
	}
}
