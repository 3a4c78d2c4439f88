/*
 * Supplies design-time behavior for several Wisej controls: tab pages, tag and plain text boxes,
 * toolbars, track bars and tree-view combo boxes. Each designer reads the control's current
 * AutoSize, Dock, Orientation, DropDownStyle or parent and narrows the resize handles it offers
 * through SelectionRules. Apart from TabPageDesigner, whose ActionLists returns null, each
 * designer caches the inherited action lists on first access and appends one nested ActionList.
 * Every DesignerActionPropertyItem names a public property of that nested list as a string. Those
 * properties then read or write the real component through TypeDescriptor descriptors or
 * DesignerUtils, and display, category and description texts come from Wisej.Base.SR keys.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms.Design;

namespace Wisej.Design
{
	#region TabPageDesigner

	/// <summary>
	/// Designer for tab pages that pins them in place inside a Wisej TabControl, allows them only
	/// under a TabControl, and names new pages after their site.
	/// </summary>
	internal class TabPageDesigner : PanelDesigner
	{
		#region public TabPageDesigner

		public TabPageDesigner()
		{
		}

		#endregion
		#region public DesignerActionListCollection ActionLists

		/// <summary>
		/// Retrieves the <see cref="DesignerActionListCollection"/>.
		/// </summary>
		public override System.ComponentModel.Design.DesignerActionListCollection ActionLists
		{
			// Returning null instead of the inherited collection gives tab pages no smart-tag
			// panel.
			get
			{
				return null;
			}
		}
		#endregion

		#region public SelectionRules SelectionRules

		public override System.Windows.Forms.Design.SelectionRules SelectionRules
		{
			get
			{
				// inherit parent selection rules.
				System.Windows.Forms.Design.SelectionRules rules = base.SelectionRules;
				// Assigning rather than masking drops every other bit the base returned, such as
				// Moveable or the sizeable edges, so a page inside a TabControl shows no move or
				// resize handles. Under any other parent the base rules pass through unchanged.
				if (this.Control.Parent is Wisej.Web.TabControl)
				{
					// pages in a tab control are locked.
					rules = System.Windows.Forms.Design.SelectionRules.Locked;
				}
				return rules;
			}
		}
		#endregion
		#region CanBeParentedTo

		/// <summary>
		/// Checks if this <see cref="IDesigner"/> can be parented to the specified designer.
		/// </summary>
		/// <param name="parentDesigner">The parent designer.</param>
		/// <returns><b>true</b> if this designer can be parented to the specified designer, otherwise <b>false</b>.</returns>
		public override bool CanBeParentedTo(System.ComponentModel.Design.IDesigner parentDesigner)
		{
			// A missing parent designer is refused outright, so the type test below never sees
			// null.
			if (parentDesigner == null)
				return false;

			// Only a Wisej TabControl component is accepted; any other container, including a form
			// or panel, returns false.
			return parentDesigner.Component is Wisej.Web.TabControl;
		}

		#endregion
		#region InitializeNewComponent

		public override void InitializeNewComponent(IDictionary defaultValues)
		{
			// Runs first so that the caption set below overwrites whatever the base initialization
			// assigned.
			base.InitializeNewComponent(defaultValues);

			System.ComponentModel.ISite site = Component.Site;
			// A component without a site has no name to copy, so Text is left as the base set it.
			if (site != null)
			{
				// The caption is written only when a writable, browsable string Text property
				// exists. A page sited as "tabPage3", for example, gets Text "tabPage3".
				PropertyDescriptor tabTextProperty = TypeDescriptor.GetProperties(Component)["Text"];
				if (tabTextProperty != null &&
					tabTextProperty.PropertyType == typeof(string) &&
					!tabTextProperty.IsReadOnly &&
					tabTextProperty.IsBrowsable)
				{
					tabTextProperty.SetValue(Component, site.Name);
				}
			}
		}

		#endregion


		#region PreFilterProperties

		protected override void PreFilterProperties(IDictionary properties)
		{
			// The base filter runs first so the Hidden descriptor it leaves in the dictionary is
			// the one replaced here.
			base.PreFilterProperties(properties);

			// hidden
			string[] pNames = { "Hidden" };
			// Each listed name that the component exposes is swapped for a descriptor owned by
			// this designer type and forced browsable. Grid reads and writes then reach the
			// private Hidden property below instead of the component, and names the component
			// lacks are skipped.
			for (int i = 0; i < pNames.Length; i++)
			{
				PropertyDescriptor pd = (PropertyDescriptor)properties[pNames[i]];
				if (pd != null) properties[pNames[i]] = TypeDescriptor.CreateProperty(
					typeof(TabPageDesigner),
					pd,
					new Attribute[] { BrowsableAttribute.Yes });
			}

		}

		/// <summary>
		/// Backs the shadowed Hidden descriptor. ShadowProperties returns the component's own value
		/// until a value is stored here, after which the stored value wins.
		/// </summary>
		private bool Hidden
		{
			get { return (bool)ShadowProperties["Hidden"]; }
			set { ShadowProperties["Hidden"] = value; }
		}

		#endregion
	}

	#endregion

	#region TextBox Related Designers

	/// <summary>
	/// Text box designer that adds AutoSize, Label and Watermark to the smart-tag panel.
	/// </summary>
	internal class TagTextBoxDesigner : TextBoxBaseDesigner
	{
		private System.ComponentModel.Design.DesignerActionListCollection actionLists;

		public override System.ComponentModel.Design.DesignerActionListCollection ActionLists
		{
			get
			{
				// Caching keeps the nested ActionList from being appended again each time the
				// property is read.
				if (this.actionLists == null)
				{
					this.actionLists = base.ActionLists;
					this.actionLists.Add(new ActionList(this));
				}
				return this.actionLists;
			}
		}

		protected override bool ShouldDrawBorder()
		{
			// draw the border only if the border style is none.
			return DesignerUtils.ReadProperty<Web.BorderStyle>(Component, "BorderStyle", Wisej.Web.BorderStyle.Solid) == Wisej.Web.BorderStyle.None;
		}

		/// <summary>
		/// Every property item below binds by name to a public property of this class, so a rename
		/// on either side breaks that panel entry.
		/// </summary>
		internal class ActionList : System.ComponentModel.Design.DesignerActionList
		{
			public ActionList(TagTextBoxDesigner designer)
				: base(designer.Component)
			{
			}

			public override bool AutoShow
			{
				// Always reports true, so the panel opens automatically. The setter forwards to
				// the base, but this getter ignores the stored value.
				get
				{
					return true;
				}
				set
				{
					base.AutoShow = value;
				}
			}

			public override System.ComponentModel.Design.DesignerActionItemCollection GetSortedActionItems()
			{
				System.ComponentModel.Design.DesignerActionItemCollection actionItems = new System.ComponentModel.Design.DesignerActionItemCollection();
				actionItems.Add(new System.ComponentModel.Design.DesignerActionPropertyItem("AutoSize",
					Wisej.Base.SR.GetString("AutoSizeDisplayName"),
					Wisej.Base.SR.GetString("CatLayout"),
					Base.SR.GetString("ControlAutoSizeDescr")));
				// The item is named Label, yet the property it binds to reads and writes the
				// component's LabelText property.
				actionItems.Add(new System.ComponentModel.Design.DesignerActionPropertyItem("Label",
					Base.SR.GetString("LabelDisplayName"),
					Wisej.Base.SR.GetString("CatAppearance"),
					Base.SR.GetString("LabelWrapperDescr")));
				actionItems.Add(new System.ComponentModel.Design.DesignerActionPropertyItem("Watermark",
					Base.SR.GetString("WatermarkDisplayName"),
					Wisej.Base.SR.GetString("CatAppearance"),
					Base.SR.GetString("ControlWatermarkDescr")));
				return actionItems;
			}

			public bool AutoSize
			{
				get
				{
					// Goes through DesignerUtils rather than a descriptor, passing false as the
					// third argument.
					return DesignerUtils.ReadProperty<bool>(Component, "AutoSize", false);
				}
				set
				{
					DesignerUtils.WriteProperty<bool>(Component, "AutoSize", value);
				}
			}

			public string Label
			{
				get
				{
					// Writing through the property descriptor, not a direct field set, lets the
					// designer track the change like an edit in the property grid.
					return (string)TypeDescriptor.GetProperties(Component)["LabelText"].GetValue(Component);
				}
				set
				{
					TypeDescriptor.GetProperties(Component)["LabelText"].SetValue(Component, value);
				}
			}

			public string Watermark
			{
				get
				{
					return (string)TypeDescriptor.GetProperties(Component)["Watermark"].GetValue(Component);
				}
				set
				{
					TypeDescriptor.GetProperties(Component)["Watermark"].SetValue(Component, value);
				}
			}
		}

	}

	/// <summary>
	/// Text box designer whose smart-tag panel shows multiline-only options only while the box is
	/// multiline.
	/// </summary>
	internal class TextBoxDesigner : TextBoxBaseDesigner
	{
		private System.ComponentModel.Design.DesignerActionListCollection actionLists;

		public override System.ComponentModel.Design.DesignerActionListCollection ActionLists
		{
			get
			{
				if (this.actionLists == null)
				{
					this.actionLists = base.ActionLists;
					this.actionLists.Add(new ActionList(this));
				}
				return this.actionLists;
			}
		}

		protected override bool ShouldDrawBorder()
		{
			// draw the border only if the border style is none.
			return DesignerUtils.ReadProperty<Web.BorderStyle>(Component, "BorderStyle", Wisej.Web.BorderStyle.Solid) == Wisej.Web.BorderStyle.None;
		}

		/// <summary>
		/// Binds each panel item by name to one of the properties below, which read or write the
		/// component through its descriptors.
		/// </summary>
		internal class ActionList : System.ComponentModel.Design.DesignerActionList
		{
			public ActionList(TextBoxDesigner designer)
				: base(designer.Component)
			{
			}

			public override bool AutoShow
			{
				get
				{
					return true;
				}
				set
				{
					base.AutoShow = value;
				}
			}

			/// <summary>
			/// The item list is rebuilt on every call, so its content follows the component's
			/// current Multiline value.
			/// </summary>
			public override System.ComponentModel.Design.DesignerActionItemCollection GetSortedActionItems()
			{
				System.ComponentModel.Design.DesignerActionItemCollection actionItems = new System.ComponentModel.Design.DesignerActionItemCollection();
				actionItems.Add(new System.ComponentModel.Design.DesignerActionPropertyItem("AutoSize",
					Wisej.Base.SR.GetString("AutoSizeDisplayName"),
					Wisej.Base.SR.GetString("CatLayout"),
					Base.SR.GetString("ControlAutoSizeDescr")));
				actionItems.Add(new System.ComponentModel.Design.DesignerActionPropertyItem("Multiline",
					Base.SR.GetString("MultilineDisplayName"),
					Wisej.Base.SR.GetString("CatBehavior"),
					Base.SR.GetString("TextBoxMultilineDescr")));
				// With Multiline false the panel lists 6 items: AutoSize, Multiline, Label,
				// Watermark, TextAlign, CharacterCasing. With it true, AcceptsReturn, AcceptsTab
				// and WordWrap are inserted after Multiline, giving 9.
				if (this.Multiline)
				{
					actionItems.Add(new System.ComponentModel.Design.DesignerActionPropertyItem("AcceptsReturn",
						Base.SR.GetString("AcceptsReturnDisplayName"),
						Wisej.Base.SR.GetString("CatBehavior"),
						Base.SR.GetString("TextBoxAcceptsReturnDescr")));
					actionItems.Add(new System.ComponentModel.Design.DesignerActionPropertyItem("AcceptsTab",
						Base.SR.GetString("AcceptsTabDisplayName"),
						Wisej.Base.SR.GetString("CatBehavior"),
						Base.SR.GetString("TextBoxAcceptsTabDescr")));
					actionItems.Add(new System.ComponentModel.Design.DesignerActionPropertyItem("WordWrap",
						Base.SR.GetString("WordWrapDisplayName"),
						Wisej.Base.SR.GetString("CatBehavior"),
						Base.SR.GetString("TextBoxWordWrapDescr")));
				}
				actionItems.Add(new System.ComponentModel.Design.DesignerActionPropertyItem("Label",
					Base.SR.GetString("LabelDisplayName"),
					Wisej.Base.SR.GetString("CatAppearance"),
					Base.SR.GetString("LabelWrapperDescr")));
				actionItems.Add(new System.ComponentModel.Design.DesignerActionPropertyItem("Watermark",
					Base.SR.GetString("WatermarkDisplayName"),
					Wisej.Base.SR.GetString("CatAppearance"),
					Base.SR.GetString("ControlWatermarkDescr")));
				actionItems.Add(new System.ComponentModel.Design.DesignerActionPropertyItem("TextAlign",
					Base.SR.GetString("TextAlignDisplayName"),
					Wisej.Base.SR.GetString("CatAppearance"),
					Base.SR.GetString("TextBoxTextAlignDescr")));
				actionItems.Add(new System.ComponentModel.Design.DesignerActionPropertyItem("CharacterCasing",
					Base.SR.GetString("CharacterCasingDisplayName"),
					Wisej.Base.SR.GetString("CatBehavior"),
					Base.SR.GetString("TextBoxCharacterCasingDescr")));
				return actionItems;
			}

			public bool AutoSize
			{
				get
				{
					return DesignerUtils.ReadProperty<bool>(Component, "AutoSize", false);
				}
				set
				{
					DesignerUtils.WriteProperty<bool>(Component, "AutoSize", value);
				}
			}

			public bool Multiline
			{
				get
				{
					// The getter casts the component straight to Wisej.Web.TextBox, while the
					// setter writes through the descriptor so the change is tracked.
					return ((Wisej.Web.TextBox)Component).Multiline;
				}
				set
				{
					TypeDescriptor.GetProperties(Component)["Multiline"].SetValue(Component, value);
				}
			}

			public bool AcceptsReturn
			{
				get
				{
					return (bool)TypeDescriptor.GetProperties(Component)["AcceptsReturn"].GetValue(Component);
				}
				set
				{
					TypeDescriptor.GetProperties(Component)["AcceptsReturn"].SetValue(Component, value);
				}
			}

			public bool AcceptsTab
			{
				get
				{
					return (bool)TypeDescriptor.GetProperties(Component)["AcceptsTab"].GetValue(Component);
				}
				set
				{
					TypeDescriptor.GetProperties(Component)["AcceptsTab"].SetValue(Component, value);
				}
			}

			public bool WordWrap
			{
				get
				{
					return (bool)TypeDescriptor.GetProperties(Component)["WordWrap"].GetValue(Component);
				}
				set
				{
					TypeDescriptor.GetProperties(Component)["WordWrap"].SetValue(Component, value);
				}
			}

			public string Label
			{
				get
				{
					// The panel's Label entry maps onto the component's LabelText property.
					return (string)TypeDescriptor.GetProperties(Component)["LabelText"].GetValue(Component);
				}
				set
				{
					TypeDescriptor.GetProperties(Component)["LabelText"].SetValue(Component, value);
				}
			}

			public string Watermark
			{
				get
				{
					return (string)TypeDescriptor.GetProperties(Component)["Watermark"].GetValue(Component);
				}
				set
				{
					TypeDescriptor.GetProperties(Component)["Watermark"].SetValue(Component, value);
				}
			}

			public Wisej.Web.HorizontalAlignment TextAlign
			{
				get
				{
					// The descriptor returns object, so the value is unboxed to the Wisej
					// alignment enum expected by the panel's editor.
					return (Wisej.Web.HorizontalAlignment)TypeDescriptor.GetProperties(Component)["TextAlign"].GetValue(Component);
				}
				set
				{
					TypeDescriptor.GetProperties(Component)["TextAlign"].SetValue(Component, value);
				}
			}

			public Wisej.Web.CharacterCasing CharacterCasing
			{
				get
				{
					return (Wisej.Web.CharacterCasing)TypeDescriptor.GetProperties(Component)["CharacterCasing"].GetValue(Component);
				}
				set
				{
					TypeDescriptor.GetProperties(Component)["CharacterCasing"].SetValue(Component, value);
				}
			}
		}

	}

	#endregion

	#region ToolBarDesigner

	/// <summary>
	/// Toolbar designer that treats the buttons as part of the toolbar and limits resizing while
	/// AutoSize is on.
	/// </summary>
	internal class ToolBarDesigner : ControlDesigner
	{
		public ToolBarDesigner()
		{
		}

		public override void Initialize(System.ComponentModel.IComponent component)
		{
			// AutoResizeHandles is set only after base initialization has finished.
			base.Initialize(component);
			//AutoResizeHandles should be set to true for tool bar as well 
			// as for ComboBox. The reason is the Hight/Width of the control
			// are not set by default but can be set by user
			AutoResizeHandles = true;
		}

		#region Associated Components

		/// <summary>
		/// Gets a collection of component associated with the ToolBar control. 
		/// This property is read-only.
		/// </summary>
		/// <returns>A collection of type <see cref="ICollection"/> that contains the associated components.
		/// </returns>
		public override ICollection AssociatedComponents
		{
			get
			{
				// Handing back the Buttons collection lets designer operations on the toolbar,
				// such as copy or delete, carry its buttons along. Any control that is not a Wisej
				// ToolBar yields null.
				Wisej.Web.ToolBar toolBar = Control as Wisej.Web.ToolBar;
				if (toolBar != null)
					return toolBar.Buttons;
				return null;
			}
		}

		#endregion

		#region Selection Rules

		public override System.Windows.Forms.Design.SelectionRules SelectionRules
		{
			get
			{
				//
				// Return different selection rule based on the Dock and AutoSize
				// properties of the ToolBar control:
				// - Allow only horizontal sizing when AutoSize is true.
				// - Don't allow sizing when AutoSize is true and the
				//   control is docked.
				//
				IComponent component = this.Component;
				SelectionRules selectionRules = base.SelectionRules;

				PropertyDescriptor dockProp = TypeDescriptor.GetProperties(component)["Dock"];
				PropertyDescriptor autoSizeProp = TypeDescriptor.GetProperties(component)["AutoSize"];

				// The masks apply only when both Dock and AutoSize descriptors exist and AutoSize
				// is true. Otherwise the base rules are returned as they are.
				if (dockProp != null && autoSizeProp != null &&
					(bool)autoSizeProp.GetValue(component))
				{
					Wisej.Web.DockStyle dockStyle = (Wisej.Web.DockStyle)dockProp.GetValue(component);

					// Masking can only clear bits, never add them. With Dock None the top and
					// bottom edges drop out, and any other Dock value, such as Top, also removes
					// left and right, leaving no sizing.
					selectionRules = selectionRules & (SelectionRules.Moveable | SelectionRules.Visible | SelectionRules.Locked | SelectionRules.LeftSizeable | SelectionRules.RightSizeable);
					if (dockStyle != Wisej.Web.DockStyle.None)
						selectionRules = selectionRules & (SelectionRules.Moveable | SelectionRules.Visible | SelectionRules.Locked);
				}
				return selectionRules;
			}
		}
		#endregion

		#region public DesignerActionListCollection ActionLists

		private System.ComponentModel.Design.DesignerActionListCollection actionLists;

		/// <summary>
		/// Retrieves the <see cref="DesignerActionListCollection"/>.
		/// </summary>
		/// <remarks>
		/// This collection is reconstructed the first time it is called, and is cached
		/// for later use.
		/// </remarks>
		public override System.ComponentModel.Design.DesignerActionListCollection ActionLists
		{
			get
			{
				// copy the actions from the common designer.
				if (actionLists == null)
				{
					actionLists = base.ActionLists;
					actionLists.Add(new ToolBarDesigner.ActionList(this));
				}

				return actionLists;
			}
		}

		#endregion

		#region ActionList classes

		/// <summary>
		/// Smart-tag list for the toolbar, with property items for AutoSize and Dock and a method
		/// item that edits the buttons.
		/// </summary>
		internal class ActionList : System.ComponentModel.Design.DesignerActionList
		{
			public ActionList(ToolBarDesigner designer)
				: base(designer.Component)
			{
			}

			public override System.ComponentModel.Design.DesignerActionItemCollection GetSortedActionItems()
			{
				System.ComponentModel.Design.DesignerActionItemCollection actions = new System.ComponentModel.Design.DesignerActionItemCollection();
				actions.Add(new System.ComponentModel.Design.DesignerActionPropertyItem("AutoSize", Wisej.Base.SR.GetString("AutoSizeDisplayName"), Wisej.Base.SR.GetString("CatLayout"), Wisej.Base.SR.GetString("ControlAutoSizeDescr")));
				actions.Add(new System.ComponentModel.Design.DesignerActionPropertyItem("Dock", Wisej.Base.SR.GetString("DockDisplayName"), Wisej.Base.SR.GetString("CatLayout"), Wisej.Base.SR.GetString("ControlDockDescr")));
				// The final true also publishes EditButtons as a designer verb, so it shows in the
				// context menu as well as the panel.
				actions.Add(new System.ComponentModel.Design.DesignerActionMethodItem(this, "EditButtons", Wisej.Base.SR.GetString("ToolBarEditButtons"), true));
				return actions;
			}

			public bool AutoSize
			{
				get
				{
					return DesignerUtils.ReadProperty<bool>(Component, "AutoSize", false);
				}
				set
				{
					DesignerUtils.WriteProperty<bool>(Component, "AutoSize", value);
				}
			}

			public Wisej.Web.DockStyle Dock
			{
				get
				{
					// Unboxes the descriptor value to Wisej.Web.DockStyle so the panel shows the
					// Wisej dock choices.
					return (Wisej.Web.DockStyle)TypeDescriptor.GetProperties(Component)["Dock"].GetValue(Component);
				}
				set
				{
					TypeDescriptor.GetProperties(Component)["Dock"].SetValue(Component, value);
				}
			}

			public void EditButtons()
			{
				// Reached by name from the EditButtons method item. It passes the component and
				// the Buttons property name to DesignerUtils.EditValue.
				DesignerUtils.EditValue(Component, "Buttons");
			}
		}

		#endregion

	}

	#endregion

	#region TrackBarDesigner

	/// <summary>
	/// Track bar designer that limits resizing to the orientation's axis while AutoSize is on.
	/// </summary>
	internal class TrackBarDesigner : ControlDesigner
	{
		#region Constructor

		public TrackBarDesigner()
		{
			// Unlike the toolbar, which sets this after Initialize, the track bar enables
			// auto-resize handles in its constructor.
			AutoResizeHandles = true;
		}

		#endregion

		#region public DesignerActionListCollection ActionLists

		private System.ComponentModel.Design.DesignerActionListCollection actionLists;

		public override System.ComponentModel.Design.DesignerActionListCollection ActionLists
		{
			get
			{
				// copy the actions from the common designer.
				if (this.actionLists == null)
				{
					this.actionLists = base.ActionLists;
					this.actionLists.Add(new ActionList(this));
				}

				return this.actionLists;
			}
		}

		#endregion

		#region Selection Rules

		public override System.Windows.Forms.Design.SelectionRules SelectionRules
		{
			get
			{
				//
				// Return different selection rule based on the AutoSize and Orientation 
				// properties of the TrackBar control:
				// - Allow only horizontal sizing if Horizontal and Auto Size are both true.
				// - Allow only vertical sizing if Vertical and Auto Size are both true.
				//
				IComponent component = this.Component;
				// OR-ing in AllSizeable first makes all four edges available whatever the base
				// returned, so the masks below decide sizing alone.
				SelectionRules selectionRules = base.SelectionRules | SelectionRules.AllSizeable;

				bool autoSize = DesignerUtils.ReadProperty<bool>(component, "AutoSize", true);
				Wisej.Web.Orientation orientation = DesignerUtils.ReadProperty<Wisej.Web.Orientation>(component, "Orientation", Wisej.Web.Orientation.Horizontal);

				// AutoSize Horizontal keeps only the left and right handles, and Vertical keeps
				// only top and bottom. With AutoSize false all four edges stay sizeable.
				if (autoSize)
				{
					if (orientation == Wisej.Web.Orientation.Horizontal)
						selectionRules = selectionRules & (SelectionRules.Moveable | SelectionRules.Visible | SelectionRules.Locked | SelectionRules.LeftSizeable | SelectionRules.RightSizeable);
					else if (orientation == Wisej.Web.Orientation.Vertical)
						selectionRules = selectionRules & (SelectionRules.Moveable | SelectionRules.Visible | SelectionRules.Locked | SelectionRules.TopSizeable | SelectionRules.BottomSizeable);
				}

				return selectionRules;
			}
		}

		#endregion
		#region ActionList classes

		internal class ActionList : System.ComponentModel.Design.DesignerActionList
		{
			/// <summary>
			/// Constructor for ActionList.
			/// </summary>
			/// <param name="designer">Designer</param>
			public ActionList(TrackBarDesigner designer)
				: base(designer.Component)
			{
			}

			/// <summary>
			/// Indicates whether the list of actions should automatically be displayed to the user.
			/// </summary>
			public override bool AutoShow
			{
				get
				{
					return true;
				}
				set
				{
					base.AutoShow = value;
				}
			}

			/// <summary>
			/// Gets the collection of items.
			/// </summary>
			/// <returns>Collection of DesignerActionItems.</returns>
			public override System.ComponentModel.Design.DesignerActionItemCollection GetSortedActionItems()
			{
				// Six items in display order. Value, Minimum and Maximum bind to the int
				// properties below.
				return new System.ComponentModel.Design.DesignerActionItemCollection{
					new System.ComponentModel.Design.DesignerActionPropertyItem("AutoSize", Wisej.Base.SR.GetString("AutoSizeDisplayName"), Wisej.Base.SR.GetString("CatLayout"), Wisej.Base.SR.GetString("ControlAutoSizeDescr")),
					new System.ComponentModel.Design.DesignerActionPropertyItem("Value", Wisej.Base.SR.GetString("ValueDisplayName"), Wisej.Base.SR.GetString("CatBehavior"), Wisej.Base.SR.GetString("TrackBarValueDescr")),
					new System.ComponentModel.Design.DesignerActionPropertyItem("Minimum", Wisej.Base.SR.GetString("MinimumDisplayName"), Wisej.Base.SR.GetString("CatBehavior"), Wisej.Base.SR.GetString("TrackBarMinimumDescr")),
					new System.ComponentModel.Design.DesignerActionPropertyItem("Maximum", Wisej.Base.SR.GetString("MaximumDisplayName"), Wisej.Base.SR.GetString("CatBehavior"), Wisej.Base.SR.GetString("TrackBarMaximumDescr")),
					new System.ComponentModel.Design.DesignerActionPropertyItem("Orientation", Wisej.Base.SR.GetString("OrientationDisplayName"), Wisej.Base.SR.GetString("CatAppearance"), Wisej.Base.SR.GetString("TrackBarOrientationDescr")),
                    new System.ComponentModel.Design.DesignerActionPropertyItem("TickStyle", Wisej.Base.SR.GetString("TickStyleDisplayName"), Wisej.Base.SR.GetString("CatAppearance"), Wisej.Base.SR.GetString("TrackBarTickStyleDescr")),
				};
			}
			#region Properties

			public bool AutoSize
			{
				get
				{
					return DesignerUtils.ReadProperty<bool>(Component, "AutoSize", false);
				}
				set
				{
					DesignerUtils.WriteProperty<bool>(Component, "AutoSize", value);
				}
			}

			public int Value
			{
				get
				{
					// Each int property unboxes the descriptor value. Writes go through the
					// descriptor, so the component applies its own rules to the new value.
					return (int)TypeDescriptor.GetProperties(Component)["Value"].GetValue(Component);
				}
				set
				{
					TypeDescriptor.GetProperties(Component)["Value"].SetValue(Component, value);
				}
			}

			public int Minimum
			{
				get
				{
					return (int)TypeDescriptor.GetProperties(Component)["Minimum"].GetValue(Component);
				}
				set
				{
					TypeDescriptor.GetProperties(Component)["Minimum"].SetValue(Component, value);
				}
			}

			public int Maximum
			{
				get
				{
					return (int)TypeDescriptor.GetProperties(Component)["Maximum"].GetValue(Component);
				}
				set
				{
					TypeDescriptor.GetProperties(Component)["Maximum"].SetValue(Component, value);
				}
			}

			public Wisej.Web.Orientation Orientation
			{
				get
				{
					return (Wisej.Web.Orientation)TypeDescriptor.GetProperties(Component)["Orientation"].GetValue(Component);
				}
				set
				{
					TypeDescriptor.GetProperties(Component)["Orientation"].SetValue(Component, value);
				}
			}

			public Wisej.Web.TickStyle TickStyle
			{
				get
				{
					return (Wisej.Web.TickStyle)TypeDescriptor.GetProperties(Component)["TickStyle"].GetValue(Component);
				}
				set
				{
					TypeDescriptor.GetProperties(Component)["TickStyle"].SetValue(Component, value);
				}
			}

			#endregion
		}

		#endregion

	}

	#endregion

	#region TreeViewComboBoxDesigner

	/// <summary>
	/// Designer for the tree-view combo box that narrows resizing, adds a text baseline snap line
	/// and starts new instances with empty text.
	/// </summary>
	internal class TreeViewComboBoxDesigner : ControlDesigner
	{
		private System.ComponentModel.Design.DesignerActionListCollection actionLists;

		public TreeViewComboBoxDesigner()
		{
			AutoResizeHandles = true;
		}

		/// <summary>
		/// Casts Control to Wisej.Web.ComboBox, so it throws if the control is of another type.
		/// </summary>
		private Wisej.Web.ComboBox ComboBox
		{
			get
			{
				return (Wisej.Web.ComboBox)Control;
			}
		}

		public override System.ComponentModel.Design.DesignerActionListCollection ActionLists
		{
			get
			{
				// copy the actions from the common designer.
				if (this.actionLists == null)
				{
					// Same lazy cache pattern, so the ActionList is appended only on the first
					// read.
					this.actionLists = base.ActionLists;
					this.actionLists.Add(new ActionList(this));
				}

				return this.actionLists;
			}
		}

		public override System.Windows.Forms.Design.SelectionRules SelectionRules
		{
			get
			{
				//
				// Return different selection rule based on the AutoSize and DropDownStyle 
				// properties of the TreeViewComboBox control:
				// - Allow only horizontal sizing if AutoSize and DropDownStyle is DropDown or DropDownList.
				//
				IComponent component = this.Component;
				SelectionRules selectionRules = base.SelectionRules | SelectionRules.AllSizeable;

				bool autoSize = DesignerUtils.ReadProperty<bool>(component, "AutoSize", true);
				Wisej.Web.ComboBoxStyle dropDownStyle = DesignerUtils.ReadProperty<Wisej.Web.ComboBoxStyle>(component, "DropDownStyle", Wisej.Web.ComboBoxStyle.DropDown);

				// With AutoSize on and a DropDown or DropDownList style, only the left and right
				// handles remain. Any other style, or AutoSize off, keeps all four edges from the
				// OR above.
				if (autoSize)
				{
					if (dropDownStyle == Wisej.Web.ComboBoxStyle.DropDown ||
						dropDownStyle == Wisej.Web.ComboBoxStyle.DropDownList)
						selectionRules = selectionRules & (SelectionRules.Moveable | SelectionRules.Visible | SelectionRules.Locked |
							SelectionRules.LeftSizeable | SelectionRules.RightSizeable);
				}

				return selectionRules;
			}
		}

		public override IList SnapLines
		{
			get
			{
				// Appends to the snap line list from the base rather than building a new one, so
				// the inherited lines stay alone beside the extra baseline.
				ArrayList snapLines = base.SnapLines as ArrayList;
				int textBaseline = DesignerUtils.GetTextBaseline(Control, ContentAlignment.TopLeft);
				// The baseline is shifted down by 3 pixels. A measured baseline of 14, for
				// example, places the snap line at 17, offered at medium priority for aligning
				// with neighboring text.
				textBaseline += 3;
				snapLines.Add(new System.Windows.Forms.Design.Behavior.SnapLine(System.Windows.Forms.Design.Behavior.SnapLineType.Baseline, textBaseline, System.Windows.Forms.Design.Behavior.SnapLinePriority.Medium));

				return snapLines;
			}
		}

		/// <summary>
		/// override so we can replace the Text value with a blank field
		/// </summary>
		public override void InitializeNewComponent(IDictionary defaultValues)
		{
			// Runs first so that the empty string written below overwrites any Text the base
			// assigned.
			base.InitializeNewComponent(defaultValues);

			PropertyDescriptor tabTextProperty = TypeDescriptor.GetProperties(Component)["Text"];
			// Blanks the text only when Text is a writable, browsable string property.
			if (tabTextProperty != null &&
				tabTextProperty.PropertyType == typeof(string) &&
				!tabTextProperty.IsReadOnly &&
				tabTextProperty.IsBrowsable)
			{
				tabTextProperty.SetValue(Component, "");
			}
		}

		/// <summary>
		/// Smart-tag list that puts the Edit Nodes command first, then AutoSize, Label and
		/// ImageList.
		/// </summary>
		internal class ActionList : System.ComponentModel.Design.DesignerActionList
		{
			public ActionList(TreeViewComboBoxDesigner designer)
				: base(designer.Component)
			{
			}

			public override System.ComponentModel.Design.DesignerActionItemCollection GetSortedActionItems()
			{
				// The method item's final true also exposes EditNodes as a designer verb in the
				// context menu.
				return new System.ComponentModel.Design.DesignerActionItemCollection{
					new System.ComponentModel.Design.DesignerActionMethodItem(this, "EditNodes", Wisej.Base.SR.GetString("EditNodesDisplayName"), Wisej.Base.SR.GetString("CatLayout"), Wisej.Base.SR.GetString("InvokeNodesDialogDescription"), true),
					new System.ComponentModel.Design.DesignerActionPropertyItem("AutoSize", Wisej.Base.SR.GetString("AutoSizeDisplayName"), Wisej.Base.SR.GetString("CatLayout"), Wisej.Base.SR.GetString("ControlAutoSizeDescr")),
					new System.ComponentModel.Design.DesignerActionPropertyItem("Label", Wisej.Base.SR.GetString("LabelDisplayName"), Wisej.Base.SR.GetString("CatAppearance"), Wisej.Base.SR.GetString("LabelWrapperDescr")),
					new System.ComponentModel.Design.DesignerActionPropertyItem("ImageList", Wisej.Base.SR.GetString("ImageListDisplayName"), Wisej.Base.SR.GetString("CatAppearance"), Wisej.Base.SR.GetString("ImageListDescription")),
				};
			}
			#region Properties

			public bool AutoSize
			{
				get
				{
					return DesignerUtils.ReadProperty<bool>(Component, "AutoSize", false);
				}
				set
				{
					DesignerUtils.WriteProperty<bool>(Component, "AutoSize", value);
				}
			}

			public Wisej.Web.ImageList ImageList
			{
				get
				{
					// The getter casts the component to Wisej.Web.TreeViewComboBox, while the
					// setter goes through the descriptor so the change is tracked.
					return ((Wisej.Web.TreeViewComboBox)Component).ImageList;
				}
				set
				{
					TypeDescriptor.GetProperties(Component)["ImageList"].SetValue(Component, value);
				}
			}

			public string Label
			{
				get
				{
					return (string)TypeDescriptor.GetProperties(Component)["LabelText"].GetValue(Component);
				}
				set
				{
					TypeDescriptor.GetProperties(Component)["LabelText"].SetValue(Component, value);
				}
			}
			public void EditNodes()
			{
				// Called by name from the EditNodes method item. It passes the component and the
				// Nodes property name to DesignerUtils.EditValue.
				DesignerUtils.EditValue(Component, "Nodes");
			}

			#endregion
		}

	}

	#endregion
} // namespace
