using System.ComponentModel;
using System.ComponentModel.Design;
using System.Windows.Forms.Design;
using System.Collections;
using Wisej.Base;
using Wisej.Web.Design;
using Wisej.Core.Design;

namespace Wisej.Web.Design
{
	/// <summary>
	/// Designer for the <see cref="MenuBar"/> control.
	/// </summary>
	internal class MenuBarDesigner : Wisej.Core.Design.ControlDesigner
	{
		DesignerActionListCollection actionLists;

		public MenuBarDesigner()
		{
		}

		public override void Initialize(IComponent component)
		{
			base.Initialize(component);
			// Lets the designer size the selection handles to the control's current bounds.
			this.AutoResizeHandles = true;
		}

		/// <summary>
		/// The menu items are reported as associated components so copying, deleting or moving the
		/// menu bar in the designer carries its items along.
		/// </summary>
		public override System.Collections.ICollection AssociatedComponents
		{
			get
			{
				var menuBar = this.Control as MenuBar;
				if (menuBar != null)
					return menuBar.MenuItems;

				// Falls back to the base list when the component is not a MenuBar.
				return base.AssociatedComponents;
			}
		}

		/// <summary>
		/// Builds and returns the collection of DesignerActionLists for this instance of the MenuBar control.
		/// </summary>
		internal class ActionList : DesignerActionList
		{
			private MenuBarDesigner owner;

			#region Constructors / Destructors

			/// <summary>
			/// Class constructor.
			/// </summary>
			/// <param name="designer"></param>
			public ActionList(MenuBarDesigner designer)
				: base(designer.Component)
			{
				this.owner = designer;
			}

			#endregion

			#region Methods

			/// <summary>
			/// Returns the collections of DesignerActionItems supported by this list.
			/// </summary>
			/// <returns></returns>
			public override DesignerActionItemCollection GetSortedActionItems()
			{
				// The "Dock" and "EditMenu" strings must match the member names below, since the
				// action items bind to them by name.
				return new DesignerActionItemCollection()
				{
					new DesignerActionPropertyItem("Dock", "Dock",  SR.GetString("CatLayout"),  SR.GetString("ControlDockDescr")),
					new DesignerActionMethodItem(this, "EditMenu", SR.GetString("EditMenu"), true)
				};
			}

			#endregion

			#region Properties

			/// <summary>
			/// Returns and sets the Dock property.
			/// </summary>
			public DockStyle Dock
			{

				get
				{
					// Read and write through the property descriptor, not the control, so the
					// change goes through the designer's undo and serialization.
					return (DockStyle)TypeDescriptor.GetProperties(this.Component)["Dock"].GetValue(this.Component);
				}
				set
				{
					var descriptor = TypeDescriptor.GetProperties(this.Component)["Dock"];
					descriptor.SetValue(this.Component, value);
				}
			}

			#endregion

			public void EditMenu()
			{
				// The MenuEditor works on the control's Menu and uses its Site to reach the
				// designer services.
				var control = (MenuBar)this.Component;
					
				var menuEditor = new MenuEditor(control.Menu, control.Site);
				menuEditor.Show();
			}
		}

		#region Properties

		/// <summary>
		/// Returns the collection of <see cref="DesignerActionList"/>.
		/// </summary>
		public override DesignerActionListCollection ActionLists
		{
			get
			{
				// Built once and cached, so repeated smart-tag requests return the same list.
				if (this.actionLists == null)
				{
					this.actionLists = new DesignerActionListCollection();
					this.actionLists.Add(new ActionList(this));
				}
				return this.actionLists;
			}
		}

		#endregion Properties

		public override SelectionRules SelectionRules
		{
			get
			{
				var component = this.Component;

				// do the default processing
				var rules = base.SelectionRules;

				var dockProperty = TypeDescriptor.GetProperties(component)["Dock"];
				var autoSizeProperty = TypeDescriptor.GetProperties(component)["AutoSize"];

				// The rules are narrowed only when AutoSize is on; a missing Dock or AutoSize
				// property leaves the base rules untouched.
				if (dockProperty != null && autoSizeProperty != null && (bool)autoSizeProperty.GetValue(component))
				{
					var dock = (DockStyle)dockProperty.GetValue(component);

					// with AutoSize on, only horizontal sizing is allowed;
					// docked items can not be sized at all.

					rules &= (SelectionRules.Moveable | SelectionRules.Visible | SelectionRules.Locked | SelectionRules.LeftSizeable | SelectionRules.RightSizeable);
					// Any dock other than None removes the left and right sizing that the previous
					// step left in place.
					if (dock != DockStyle.None)
					{
						rules &= (SelectionRules.Moveable | SelectionRules.Visible | SelectionRules.Locked);
					}
				}

				return rules;
			}
		}

		protected override bool ShouldDrawBorder()
		{
			// A border is drawn only when the control's BorderStyle is None, falling back to None
			// if the property can't be read.
			return Wisej.Core.Design.DesignerUtils.ReadProperty<Wisej.Web.BorderStyle>(this.Component, "BorderStyle", Wisej.Web.BorderStyle.None) == Wisej.Web.BorderStyle.None;
		}
	}
}
