using System.Collections;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing;
using System.Windows.Forms.Design;
using System.Windows.Forms.Design.Behavior;
using Wisej.Base;
using Wisej.Core.Design;

namespace Wisej.Web.Design {

	/// <summary>
	/// Designer for combo boxes: limits resizing when auto-sized, adds a baseline snap line, clears
	/// the text of new instances and offers data-binding and style quick edits.
	/// </summary>
	internal class ComboBoxDesigner : Wisej.Core.Design.ControlDesigner {

		#region Constructor

		public ComboBoxDesigner() {
			AutoResizeHandles = true;
		}

		#endregion

		#region Declarations

		private DesignerActionListCollection actionLists;

		#endregion

		#region Properties

		/// <summary>
		/// Returns the Control as a ComboBox.
		/// </summary>
		private ComboBox ComboBox {
			// Throws if the designed control is not a ComboBox.
			get { return (ComboBox)Control; }
		}

		/// <summary>
		/// Gets the design time action list.
		/// </summary>
		public override DesignerActionListCollection ActionLists {
			get {
				if (actionLists == null) {
					actionLists = new DesignerActionListCollection();
					// The data-binding list is added before the general list, so its items appear
					// first in the panel.
					actionLists.Add(new ListControlDataActionList(this));
					actionLists.Add(new ActionList(this));
				}
				return actionLists;
			}
		}
		/// <summary>
		/// Gets the selection rules that indicate the movement capablilities of a component.
		/// </summary>
		public override SelectionRules SelectionRules {
			get {
				IComponent component = this.Component;
				// Resizing on every side is added first and then masked down when auto-sized.
				SelectionRules selectionRules = base.SelectionRules | SelectionRules.AllSizeable;

				// remove the visible selection rules when AutoSize == true
				// this stops the user from being able to move/resize the control
				bool autoSize = DesignerUtils.ReadProperty(component, "AutoSize", true);
				ComboBoxStyle dropDownStyle = DesignerUtils.ReadProperty(component, "DropDownStyle", ComboBoxStyle.DropDown);

				if (autoSize) {
					// An auto-sized DropDown or DropDownList keeps only left/right sizing, because
					// its height follows the font. Other styles stay fully sizeable.
					if (dropDownStyle == ComboBoxStyle.DropDown || dropDownStyle == ComboBoxStyle.DropDownList) {
						selectionRules &= (
							SelectionRules.Moveable |
							SelectionRules.Visible |
							SelectionRules.Locked |
							SelectionRules.LeftSizeable |
							SelectionRules.RightSizeable);
					}
				}

				return selectionRules;
			}
		}

		/// <summary>
		/// Gets a collection of System.Windows.Forms.Design.Behavior.SnapLine objects representing snap lines for this designer.
		/// </summary>
		public override IList SnapLines {
			get {
				ArrayList JSnapLines = base.SnapLines as ArrayList;
				int baseline = DesignerUtils.GetTextBaseline(Control, ContentAlignment.TopLeft);
				// Fixed +3 shift from the top-left text baseline to where the edit box draws its
				// text.
				baseline += 3;
				JSnapLines.Add(new System.Windows.Forms.Design.Behavior.SnapLine(System.Windows.Forms.Design.Behavior.SnapLineType.Baseline, baseline, System.Windows.Forms.Design.Behavior.SnapLinePriority.Medium));

				return JSnapLines;
			}
		}

		#endregion

		#region Methods

		/// <summary>
		/// Initializes the designer with the specified component and 
		/// sets the "Text" property to an empty string.
		/// </summary>
		/// <param name="defaultValues">An IDictionary containing the default values for the control.</param>
		public override void InitializeNewComponent(IDictionary defaultValues) {

			// call base class
			base.InitializeNewComponent(defaultValues);

			// set the text to "" on a new combobox
			// this break the WinForms Designer's default behavior... 
			// Text is always set to combobox1, combobox2, etc...
			PropertyDescriptor textProp = TypeDescriptor.GetProperties(this.Component)["Text"];
			// Only a writable, browsable string Text property is cleared. Otherwise the text the
			// designer assigned is left as is.
			if (textProp != null && textProp.PropertyType == typeof(string) && !textProp.IsReadOnly && textProp.IsBrowsable) {
				textProp.SetValue(this.Component, "");
			}
		}

		#endregion

		#region Associated Classes

		internal class ActionList : DesignerActionList {
			public ActionList(ComboBoxDesigner designer) : base(designer.Component) {
			}

			public override DesignerActionItemCollection GetSortedActionItems() {

				ListControl list = (ListControl)this.Component;
				DesignerActionItemCollection items = new DesignerActionItemCollection();

				// Add Actions of the derived class
				items.Add(new DesignerActionPropertyItem("AutoSize", "AutoSize",
																 SR.GetString("CatLayout"),
																 SR.GetString("ControlAutoSizeDescr")));
				items.Add(new DesignerActionPropertyItem("AllowHtml", "Allow Html",
																 SR.GetString("CatAppearance"),
																 SR.GetString("AllowHtmlDescr")));

				// Sorted is hidden while a DataSource is bound, because the item order then comes
				// from the data.
				if (list.DataSource == null) {
					items.Add(new DesignerActionPropertyItem("Sorted", "Sorted",
																	 SR.GetString("CatAppearance"),
																	 SR.GetString("ComboBoxSortedDescr")));
				}
				items.Add(new DesignerActionPropertyItem("DropDownStyle", "DropDown Style",
																 SR.GetString("CatAppearance"),
																 SR.GetString("ComboBoxStyleDescr")));
				items.Add(new DesignerActionPropertyItem("Watermark", "Watermark",
																 SR.GetString("CatAppearance"),
																 SR.GetString("ControlWatermarkDescr")));

				return items;
			}

			public bool AutoSize {
				get {
					return DesignerUtils.ReadProperty<bool>(this.Component, "AutoSize", false);
				}
				set {
					DesignerUtils.WriteProperty<bool>(this.Component, "AutoSize", value);
				}
			}

			public bool Sorted {
				get {
					return (bool)TypeDescriptor.GetProperties(this.Component)["Sorted"].GetValue(this.Component);
				}
				set {
					TypeDescriptor.GetProperties(this.Component)["Sorted"].SetValue(this.Component, value);
				}
			}
			public bool AllowHtml {
				get {
					return (bool)TypeDescriptor.GetProperties(this.Component)["AllowHtml"].GetValue(this.Component);
				}
				set {
					TypeDescriptor.GetProperties(this.Component)["AllowHtml"].SetValue(this.Component, value);
				}
			}

			public ComboBoxStyle DropDownStyle {
				get {
					return (ComboBoxStyle)TypeDescriptor.GetProperties(this.Component)["DropDownStyle"].GetValue(this.Component);
				}
				set {
					TypeDescriptor.GetProperties(this.Component)["DropDownStyle"].SetValue(this.Component, value);
				}
			}

			public string Watermark {
				get {
					return (string)TypeDescriptor.GetProperties(this.Component)["Watermark"].GetValue(this.Component);
				}
				set {
					TypeDescriptor.GetProperties(this.Component)["Watermark"].SetValue(this.Component, value);
				}
			}
		}

		#endregion
	}
}
