using System.Collections;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using System.Windows.Forms.Design.Behavior;
using Wisej.Base;
using Wisej.Core.Design;

namespace Wisej.Web.Design {
	/// <summary>
	/// Designer for button-like controls: adds a text baseline snap line and a quick-edit panel for
	/// the common button properties.
	/// </summary>
	internal class ButtonBaseDesigner : Wisej.Core.Design.ControlDesigner {

		#region Constructor

		public ButtonBaseDesigner() {
			// Lets the base designer adjust which resize handles are shown instead of offering all
			// of them.
			this.AutoResizeHandles = true;
		}

		#endregion

		#region Properties

		/// <summary>
		/// Gets the design time action list.
		/// </summary>
		public override DesignerActionListCollection ActionLists {
			get {
				// The collection is built once on first request and reused for the life of the
				// designer.
				if (actionLists == null) {
					actionLists = new DesignerActionListCollection();
					actionLists.Add(new ActionList(this));
				}
				return actionLists;
			}
		}
		private DesignerActionListCollection actionLists;

		/// <summary>
		/// Gets a collection of System.Windows.Forms.Design.Behavior.SnapLine objects representing snap lines for this designer.
		/// </summary>
		public override IList SnapLines {
			get {

				System.ComponentModel.PropertyDescriptor prop = null;
				// The baseline snap line is appended to the base designer's lines, so this relies
				// on the base returning an ArrayList.
				ArrayList JSnapLines = base.SnapLines as ArrayList;
				PropertyDescriptorCollection props = TypeDescriptor.GetProperties(this.Component);
				Appearance appearance = Appearance.Normal;

				ContentAlignment alignment = ContentAlignment.MiddleCenter;
				// A component without a TextAlign property falls back to MiddleCenter.
				prop = props["TextAlign"];
				if (prop != null) {
					alignment = (ContentAlignment)prop.GetValue(this.Component);
				}

				// The text baseline is corrected per control kind. For example, a bottom-aligned
				// plain checkbox gets the text baseline minus 3.
				int baseline = DesignerUtils.GetTextBaseline(this.Control, alignment);
				if ((this.Control is CheckBox) || (this.Control is RadioButton)) {

					// the height depends on appearance of the checkbox/radiobutton
					prop = props["Appearance"];
					if (prop != null) {
						appearance = (Appearance)prop.GetValue(this.Component);
					}

					// only button-like checkboxes have vary in size
					if (appearance != Appearance.Normal) {
						baseline += DefaultBaselineOffset(alignment);
					}
					else {
						baseline = (this.Control is CheckBox) ? 
							baseline + CheckboxBaselineOffset(alignment) :
							baseline + RadiobuttonBaselineOffset(alignment);
					}
				}
				else {
					baseline += DefaultBaselineOffset(alignment);
				}

				JSnapLines.Add(new System.Windows.Forms.Design.Behavior.SnapLine(System.Windows.Forms.Design.Behavior.SnapLineType.Baseline, baseline, System.Windows.Forms.Design.Behavior.SnapLinePriority.Medium));

				return JSnapLines;
			}
		}

		#endregion

		#region Internals

		/// <summary>
		/// Offset for a Normal-appearance checkbox: -1 for any middle alignment, +1 for any top
		/// alignment, -3 for bottom.
		/// </summary>
		private int CheckboxBaselineOffset(ContentAlignment alignment) {

			// Checkboxes and radios have the checkbox itself also contributing to the size...
			// since it's probably larger than the text. We need to calculate an offset
			// here, and apply it to the control height
			if ((alignment & DesignerUtils.AnyMiddleAlignment) != 0) {
				return -1;
			}
			else if ((alignment & DesignerUtils.AnyTopAlignment) != 0) {
				return 1;
			}
			else {
				return -3;
			}
		}

		/// <summary>
		/// Offset for buttons and button-like checkboxes and radios: only bottom alignments move
		/// the line, by -4.
		/// </summary>
		private int DefaultBaselineOffset(ContentAlignment alignment) {

			// controls can extend past the baseline of the text.
			// This routine returns a offset that we apply
			//
			if ((alignment & DesignerUtils.AnyMiddleAlignment) != 0) {
				return 0;
			}
			else if ((alignment & DesignerUtils.AnyTopAlignment) != 0) {
				return 0;
			}
			else {
				return -4;
			}
		}


		/// <summary>
		/// Offset for a Normal-appearance radio button: 0 for middle, +2 for top, -2 for bottom.
		/// </summary>
		private int RadiobuttonBaselineOffset(ContentAlignment alignment) {

			// Checkboxes and radios have the checkbox itself also contributing to the size...
			// since it's probably larger than the text. We need to calculate an offset
			// here, and apply it to the control height
			// The radio button on middle align is the same height as the text itself, so we
			// don't need to do anything there. But on other alignments, there's some
			// extra space.
			if ((alignment & DesignerUtils.AnyMiddleAlignment) != 0) {
				return 0;
			}
			else if ((alignment & DesignerUtils.AnyTopAlignment) != 0) {
				return 2;
			}
			else {
				return -2;
			}
		}
		#endregion

		#region Associated Classes

		/// <summary>
		/// Quick-edit panel for buttons. Each property here reads and writes the component through
		/// its property descriptor, so edits go through the designer's change tracking.
		/// </summary>
		internal class ActionList : DesignerActionList {
			public ActionList(ButtonBaseDesigner designer) : base(designer.Component) {
			}

			/// <summary>
			/// Always true, so the panel opens by itself when the control is placed; the setter
			/// still passes the value to the base.
			/// </summary>
			public override bool AutoShow {
				get {
					return true;
				}

				set {
					base.AutoShow = value;
				}
			}

			public override DesignerActionItemCollection GetSortedActionItems() {
				DesignerActionItemCollection items = new DesignerActionItemCollection();

				// Add Actions of the derived class
				items.Add(
					new DesignerActionPropertyItem("AutoSize", "AutoSize",
									SR.GetString("CatLayout"),
									SR.GetString("ControlAutoSizeDescr")));

				items.Add(
					new DesignerActionPropertyItem("AllowHtml", "Allow Html",
									SR.GetString("CatAppearance"),
									SR.GetString("AllowHtmlDescr")));

				items.Add(
					new DesignerActionPropertyItem("Text", "Text",
									SR.GetString("CatAppearance"),
									SR.GetString("ControlTextDescr")));

				items.Add(
					new DesignerActionPropertyItem("Image", "Image",
									SR.GetString("CatAppearance"),
									SR.GetString("ButtonImageDescr")));

				items.Add(
					new DesignerActionPropertyItem("ImageSource", "Image Source",
									SR.GetString("CatAppearance"),
									SR.GetString("ButtonImageSourceDescr")));

				items.Add(
					new DesignerActionPropertyItem("ImageAlign", "Image Alignment",
									SR.GetString("CatAppearance"),
									SR.GetString("ButtonImageAlignDescr")));

				items.Add(
					new DesignerActionPropertyItem("TextAlign", "Text Alignment",
									SR.GetString("CatAppearance"),
									SR.GetString("ButtonTextAlignDescr")));

				items.Add(
					new DesignerActionPropertyItem("Padding", "Padding",
									SR.GetString("CatAppearance"),
									SR.GetString("ControlPaddingDescr")));

				return items;
			}

			/// <summary>
			/// AutoSize goes through DesignerUtils and shows false when the value can't be read.
			/// The other properties look up the descriptor directly and throw if the component
			/// lacks it.
			/// </summary>
			public bool AutoSize {
				get {
					return DesignerUtils.ReadProperty<bool>(this.Component, "AutoSize", false);
				}
				set {
					DesignerUtils.WriteProperty<bool>(this.Component, "AutoSize", value);
				}
			}

			public string Text {
				get {
					object value = TypeDescriptor.GetProperties(this.Component)["Text"].GetValue(this.Component);
					return (string)value;
				}
				set {
					TypeDescriptor.GetProperties(this.Component)["Text"].SetValue(this.Component, value);
				}
			}
			public Image Image {
				get {
					object value = TypeDescriptor.GetProperties(this.Component)["Image"].GetValue(this.Component);
					return (Image)value;
				}
				set {
					TypeDescriptor.GetProperties(this.Component)["Image"].SetValue(this.Component, value);
				}
			}

			/// <summary>
			/// The converter and editor are named by type string so the image picker is resolved
			/// from the design assembly when the panel is shown.
			/// </summary>
			[TypeConverter("Wisej.Web.Design.ImageSourceConverter, Wisej.Web.Design")]
			[Editor("Wisej.Web.Design.ImageSourceEditor, Wisej.Web.Design", typeof(System.Drawing.Design.UITypeEditor))]
			public string ImageSource {
				get {
					object value = TypeDescriptor.GetProperties(this.Component)["ImageSource"].GetValue(this.Component);
					return (string)value;
				}
				set {
					TypeDescriptor.GetProperties(this.Component)["ImageSource"].SetValue(this.Component, value);
				}
			}
			public ContentAlignment ImageAlign {
				get {
					object value = TypeDescriptor.GetProperties(this.Component)["ImageAlign"].GetValue(this.Component);
					return (ContentAlignment)value;
				}
				set {
					TypeDescriptor.GetProperties(this.Component)["ImageAlign"].SetValue(this.Component, value);
				}
			}

			public ContentAlignment TextAlign {
				get {
					object value = TypeDescriptor.GetProperties(this.Component)["TextAlign"].GetValue(this.Component);
					return (ContentAlignment)value;
				}
				set {
					TypeDescriptor.GetProperties(this.Component)["TextAlign"].SetValue(this.Component, value);
				}
			}

			[Editor(typeof(PaddingEditor), typeof(System.Drawing.Design.UITypeEditor))]
			public Padding Padding {
				get {
					return (Padding)TypeDescriptor.GetProperties(this.Component)["Padding"].GetValue(this.Component);
				}
				set {
					TypeDescriptor.GetProperties(this.Component)["Padding"].SetValue(this.Component, value);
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
		}

		#endregion
	}
}
