/*
 * Design-time support for labels: it makes new labels auto-size, turns off the designer border,
 * adds a baseline snap line and supplies a smart tag panel. The SnapLines getter reads TextAlign
 * and BorderStyle from the component and gets a text baseline from DesignerUtils. For a Wisej
 * Label only, it then shifts that baseline by a small correction from LabelBaselineOffset. The
 * nested ActionList lists property items whose names must match its own public properties, and
 * each of those properties forwards to the same-named property of the component.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing;
using System.Windows.Forms.Design.Behavior;
using Wisej.Base;
using Wisej.Web;

namespace Wisej.Design {
	internal class LabelDesigner :ControlDesigner {
		private DesignerActionListCollection actionLists;

		public LabelDesigner() {
			this.AutoResizeHandles = true;
		}

		public override DesignerActionListCollection ActionLists {
			get {
				// Cached on first use so the label action list is added to the base collection
				// only once; LinkLabelDesigner builds on this same collection.
				if (this.actionLists == null) {
					this.actionLists = base.ActionLists;

					this.actionLists.Add(new ActionList(this));
				}

				return this.actionLists;
			}
		}

		public override IList SnapLines {
			get {
				PropertyDescriptor pd = null;
				var snapLines = base.SnapLines as ArrayList;
				var propertyDescriptors = TypeDescriptor.GetProperties(this.Component);
				// Defaults used when the component has no TextAlign or BorderStyle property: no
				// border and centered text.
				var borderStyle = BorderStyle.None;
				var align = ContentAlignment.MiddleCenter;

				pd = propertyDescriptors["TextAlign"];
				if (pd != null) {
					align = (ContentAlignment)pd.GetValue(this.Component);
				}

				pd = propertyDescriptors["BorderStyle"];
				if (pd != null) {
					borderStyle = (BorderStyle)pd.GetValue(this.Component);
				}

				var textBaselineOffset = DesignerUtils.GetTextBaseline(this.Control, align);

				// only do offset computation for Label 
				if (this.Control is Wisej.Web.Label) {
					textBaselineOffset += this.LabelBaselineOffset(align, borderStyle);
				}

				// Appended with medium priority to the list from the base designer, so the label
				// keeps the base snap lines and gains one baseline line.
				snapLines.Add(new SnapLine(SnapLineType.Baseline, textBaselineOffset, SnapLinePriority.Medium));

				return snapLines;
			}
		}

		/// <summary>
		/// Pixel correction to the baseline. When the alignment has neither the middle nor the top
		/// flag set (HasFlag needs every bit of the flag), it is -1 with no border and 0 with one.
		/// Otherwise it is 0 with no border and 1 with one. In both cases a border adds one pixel
		/// compared with the same alignment without it.
		/// </summary>
		private int LabelBaselineOffset(ContentAlignment alignment, BorderStyle borderStyle) {
			if (!alignment.HasFlag(DesignerUtils.AnyMiddleAlignment) && !alignment.HasFlag(DesignerUtils.AnyTopAlignment)) {
				if (borderStyle == BorderStyle.None) {
					return -1;
				} else {
					return 0;
				}
			} else {
				if (borderStyle == BorderStyle.None) {
					return 0;
				} else {
					return 1;
				}
			}
		}

		/// <summary>
		/// Returns false for labels whatever their BorderStyle is.
		/// </summary>
		protected override bool ShouldDrawBorder() {
			return false;
		}

		/// <summary>
		/// AutoSize is switched on before the base initialization runs, so a label dropped from the
		/// toolbox starts with AutoSize already true.
		/// </summary>
		public override void InitializeNewComponent(IDictionary defaultValues) {
			this.Control.AutoSize = true;
			base.InitializeNewComponent(defaultValues);
		}

		/// <summary>
		/// Creates a smart tag.
		/// </summary>
		internal class ActionList :DesignerActionList {
			public ActionList(System.Windows.Forms.Design.ControlDesigner designer)
				: base(designer.Component) {
			}

			/// <summary>
			/// The getter always returns true; a value given to the setter goes to the base but
			/// does not change what the getter reports.
			/// </summary>
			public override bool AutoShow {
				get { return true; }
				set {
					base.AutoShow = value;
				}
			}

			/// <summary>
			/// Each property item names a public property of this action list, and the designer
			/// finds that property by that name, so renaming a property breaks its item. The second
			/// argument is the shown label and the third its category.
			/// </summary>
			public override DesignerActionItemCollection GetSortedActionItems() {
				return new DesignerActionItemCollection {
						new DesignerActionPropertyItem("AutoSize",
							SR.GetString("AutoSizeDisplayName"),
							SR.GetString("CatLayout"),
							SR.GetString("ControlAutoSizeDescr")),
						new DesignerActionPropertyItem("AllowHtml",
							SR.GetString("AllowHtmlDisplayName"),
							SR.GetString("CatAppearance"),
							SR.GetString("AllowHtmlDescr")),
						new DesignerActionPropertyItem("Text",
							SR.GetString("TextDisplayName"),
							SR.GetString("CatAppearance"),
							SR.GetString("ControlTextDescr")),
						new DesignerActionPropertyItem("Image",
							SR.GetString("ImageDisplayName"),
							SR.GetString("CatAppearance"),
							SR.GetString("LabelImageDescr")),
						new DesignerActionPropertyItem("ImageSource",
							SR.GetString("ImageSourceDisplayName"),
							SR.GetString("CatAppearance"),
							SR.GetString("LabelImageSourceDescr")),
						new DesignerActionPropertyItem("ImageAlign",
							SR.GetString("ImageAlignDisplayName"),
							SR.GetString("CatAppearance"),
							SR.GetString("LabelImageAlignDescr")),
						new DesignerActionPropertyItem("TextAlign",
							SR.GetString("TextAlignDisplayName"),
							SR.GetString("CatAppearance"),
							SR.GetString("LabelTextAlignDescr")),
						new DesignerActionPropertyItem("Padding",
							SR.GetString("PaddingDisplayName"),
							SR.GetString("CatAppearance"),
							SR.GetString("ControlPaddingDescr")),
					};
			}

			public String Text {
				get {
					// Reads and writes go through the component's property descriptor, as a
					// property grid edit would, rather than touching the label object directly.
					var pds = TypeDescriptor.GetProperties(this.Component);
					return (String)pds["Text"].GetValue(this.Component);
				}
				set {
					var pds = TypeDescriptor.GetProperties(this.Component);
					pds["Text"].SetValue(this.Component, value);
				}
			}

			public Image Image {
				get {
					var pds = TypeDescriptor.GetProperties(this.Component);
					return (Image)pds["Image"].GetValue(this.Component);
				}
				set {
					var pds = TypeDescriptor.GetProperties(this.Component);
					pds["Image"].SetValue(this.Component, value);
				}
			}

			[TypeConverter(typeof(ImageSourceConverter))]
			[Editor(typeof(ImageSourceEditor), typeof(System.Drawing.Design.UITypeEditor))]
			public String ImageSource {
				get {
					var pds = TypeDescriptor.GetProperties(this.Component);
					return (String)pds["ImageSource"].GetValue(this.Component);
				}
				set {
					var pds = TypeDescriptor.GetProperties(this.Component);
					pds["ImageSource"].SetValue(this.Component, value);
				}
			}

			public ContentAlignment ImageAlign {
				get {
					var pds = TypeDescriptor.GetProperties(this.Component);
					return (ContentAlignment)pds["ImageAlign"].GetValue(this.Component);
				}
				set {
					var pds = TypeDescriptor.GetProperties(this.Component);
					pds["ImageAlign"].SetValue(this.Component, value);
				}
			}

			public ContentAlignment TextAlign {
				get {
					var pds = TypeDescriptor.GetProperties(this.Component);
					return (ContentAlignment)pds["TextAlign"].GetValue(this.Component);
				}
				set {
					var pds = TypeDescriptor.GetProperties(this.Component);
					pds["TextAlign"].SetValue(this.Component, value);
				}
			}

			[Editor(typeof(PaddingEditor), typeof(System.Drawing.Design.UITypeEditor))]
			public Padding Padding {
				get {
					var pds = TypeDescriptor.GetProperties(this.Component);
					return (Padding)pds["Padding"].GetValue(this.Component);
				}
				set {
					var pds = TypeDescriptor.GetProperties(this.Component);
					pds["Padding"].SetValue(this.Component, value);
				}
			}

			public Boolean AllowHtml {
				get {
					var pds = TypeDescriptor.GetProperties(this.Component);
					return (Boolean)pds["AllowHtml"].GetValue(this.Component);
				}
				set {
					var pds = TypeDescriptor.GetProperties(this.Component);
					pds["AllowHtml"].SetValue(this.Component, value);
				}
			}

			/// <summary>
			/// Unlike the other properties, AutoSize uses the DesignerUtils helpers and passes
			/// false as the default for reads.
			/// </summary>
			public Boolean AutoSize {
				get {
					return DesignerUtils.ReadProperty<Boolean>(this.Component, "AutoSize", false);
				}
				set {
					DesignerUtils.WriteProperty<Boolean>(this.Component, "AutoSize", value);
				}
			}
		}
	}
}
