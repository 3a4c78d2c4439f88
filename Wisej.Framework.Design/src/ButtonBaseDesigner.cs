/*
 * Supplies design-time behavior shared by button-like controls: grab handles, a text baseline snap
 * line and a smart-tag panel. SnapLines starts from the control's text baseline for its TextAlign.
 * It then corrects that baseline with one of three offset helpers, picked by whether the control
 * is a CheckBox or RadioButton and by its Appearance. ActionLists builds its collection once and
 * appends the nested ActionList. That list's properties read and write the component's own
 * properties by name through TypeDescriptor, so each panel entry edits the real component
 * property.
 */
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing;
using System.Drawing.Design;
using System.Windows.Forms.Design;
using System.Windows.Forms.Design.Behavior;
using Wisej.Base;
using Wisej.Web;

namespace Wisej.Design
{
	/// <summary>
	/// Provides a base designer for the ButtonBase class.
	/// </summary>
	internal class ButtonBaseDesigner : ControlDesigner
	{
		/// <summary>
		/// Cached collection, so the nested action list is appended only on the first request and
		/// later reads return the same instance.
		/// </summary>
		DesignerActionListCollection actionLists;

		public ButtonBaseDesigner()
		{
			// Lets the designer pick which grab handles to show from the control's SelectionRules.
			this.AutoResizeHandles = true;
		}

		public override DesignerActionListCollection ActionLists
		{
			get
			{
				// Without this null check every read would append another ActionList, and the
				// smart-tag panel would list its entries repeatedly.
				if (this.actionLists == null)
				{
					this.actionLists = base.ActionLists;
					this.actionLists.Add(new ButtonBaseDesigner.ActionList(this));
				}
				return this.actionLists;
			}
		}

		public override IList SnapLines
		{
			get
			{
				PropertyDescriptor property = null;
				// Extends the base snap lines in place; the result is the same list with one
				// baseline line added.
				ArrayList snapLines = base.SnapLines as ArrayList;
				PropertyDescriptorCollection props = TypeDescriptor.GetProperties(base.Component);

				// include the text snap lines.
				Appearance appearance = Appearance.Normal;
				ContentAlignment textAlign = ContentAlignment.MiddleCenter;
				property = props["TextAlign"];
				// TextAlign drives both the measured baseline and the offset chosen below; it is
				// read without a null check, so the component is expected to expose it.
				textAlign = (ContentAlignment)property.GetValue(base.Component);

				// The raw baseline from DesignerUtils is adjusted below by a pixel offset that
				// depends on the kind of control.
				int baseline = DesignerUtils.GetTextBaseline(this.Control, textAlign);
				if (this.Control is CheckBox || this.Control is RadioButton)
				{
					property = props["Appearance"];
					// Appearance is read only when the component exposes it with the Appearance
					// type; otherwise it stays Normal and the glyph offsets apply.
					if (property != null && property.PropertyType == typeof(Appearance))
						appearance = (Appearance)property.GetValue(base.Component);

					// A non-Normal appearance gets the same offset as plain buttons rather than
					// the check or radio offset.
					if (appearance != Appearance.Normal)
					{
						baseline += this.DefaultBaselineOffset(textAlign);
					}
					else
					{
						baseline += this.Control is CheckBox ? this.CheckboxBaselineOffset(textAlign) : this.RadiobuttonBaselineOffset(textAlign);
					}
				}
				else
				{
					baseline += this.DefaultBaselineOffset(textAlign);
				}

				snapLines.Add(new SnapLine(SnapLineType.Baseline, baseline, SnapLinePriority.Medium));
				return snapLines;
			}
		}

		/// <summary>
		/// Offset for a CheckBox with Normal appearance. The mask tests are bitwise ANDs, so one
		/// shared flag is enough: a middle alignment gives -1, a top one +1, and anything else -3.
		/// For example, an alignment matching AnyMiddleAlignment with a raw baseline of 10 gives a
		/// snap line at 9.
		/// </summary>
		private int CheckboxBaselineOffset(ContentAlignment alignment)
		{
			if ((alignment & DesignerUtils.AnyMiddleAlignment) != 0)
				return -1;
			if ((alignment & DesignerUtils.AnyTopAlignment) != 0)
				return 1;
			return -3;
		}
		/// <summary>
		/// Offset for plain buttons and for check or radio buttons with a non-Normal appearance.
		/// Enum.HasFlag is true only when every bit of the mask is set in alignment. The result is
		/// -4 when all AnyMiddleAlignment bits are present but not all AnyTopAlignment bits, and 0
		/// otherwise.
		/// </summary>
		private int DefaultBaselineOffset(ContentAlignment alignment)
		{
			if (!alignment.HasFlag(DesignerUtils.AnyMiddleAlignment))
				return 0;
			if (!alignment.HasFlag(DesignerUtils.AnyTopAlignment))
				return -4;

			return 0;
		}
		/// <summary>
		/// Offset for a RadioButton with Normal appearance: 0 for a middle alignment, +2 for a top
		/// one and -2 for the rest. Middle is tested first, so an alignment sharing bits with both
		/// masks gets 0.
		/// </summary>
		private int RadiobuttonBaselineOffset(ContentAlignment alignment)
		{
			if ((alignment & DesignerUtils.AnyMiddleAlignment) != 0)
				return 0;
			if ((alignment & DesignerUtils.AnyTopAlignment) == 0)
				return -2;

			return 2;
		}

		/// <summary>
		/// Smart-tag entries common to button-like controls. Each DesignerActionPropertyItem names
		/// one of the properties declared here and the panel binds to it by that name, so renaming
		/// a property means changing its item string too.
		/// </summary>
		internal class ActionList : DesignerActionList
		{
			public ActionList(ButtonBaseDesigner designer)
				: base(designer.Component)
			{

			}

			/// <summary>
			/// The getter ignores the stored value, so the panel is always shown automatically,
			/// whatever value was assigned.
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

			public override DesignerActionItemCollection GetSortedActionItems()
			{
				var items = new DesignerActionItemCollection();
				// Items appear in the order they are added; AutoSize falls under the layout
				// category and the rest under appearance.
				items.Add(new DesignerActionPropertyItem("AutoSize", SR.GetString("AutoSizeDisplayName"), SR.GetString("CatLayout"), SR.GetString("ControlAutoSizeDescr")));
				items.Add(new DesignerActionPropertyItem("AllowHtml", SR.GetString("AllowHtmlDisplayName"), SR.GetString("CatAppearance"), SR.GetString(SR.AllowHtmlDescr)));
				items.Add(new DesignerActionPropertyItem("Text", SR.GetString("TextDisplayName"), SR.GetString("CatAppearance"), SR.GetString(SR.ControlTextDescr)));
				items.Add(new DesignerActionPropertyItem("Image", SR.GetString("ImageDisplayName"), SR.GetString("CatAppearance"), SR.GetString("ButtonImageDescr")));
				items.Add(new DesignerActionPropertyItem("ImageSource", SR.GetString("ImageSourceDisplayName"), SR.GetString("CatAppearance"), SR.GetString(SR.ButtonImageSourceDescr)));
				items.Add(new DesignerActionPropertyItem("ImageAlign", SR.GetString("ImageAlignDisplayName"), SR.GetString("CatAppearance"), SR.GetString("ButtonImageAlignDescr")));
				items.Add(new DesignerActionPropertyItem("TextAlign", SR.GetString("TextAlignDisplayName"), SR.GetString("CatAppearance"), SR.GetString("ButtonTextAlignDescr")));
				items.Add(new DesignerActionPropertyItem("Padding", SR.GetString("PaddingDisplayName"), SR.GetString("CatAppearance"), SR.GetString(SR.ControlPaddingDescr)));
				return items;
			}

			public bool AutoSize
			{
				get
				{
					// Goes through DesignerUtils with a fallback of false for a component lacking
					// AutoSize, while the other properties here index the descriptor directly.
					return DesignerUtils.ReadProperty<bool>(this.Component, "AutoSize", false);
				}

				set
				{
					DesignerUtils.WriteProperty<bool>(this.Component, "AutoSize", value);
				}
			}
			public string Text
			{
				get
				{
					// Going through the property descriptor instead of casting to a control type
					// keeps this list usable for any button-like component exposing a Text
					// property.
					return (string)TypeDescriptor.GetProperties(this.Component)["Text"].GetValue(this.Component);
				}

				set
				{
					TypeDescriptor.GetProperties(this.Component)["Text"].SetValue(this.Component, value);
				}
			}

			public System.Drawing.Image Image
			{
				get
				{
					return (System.Drawing.Image)TypeDescriptor.GetProperties(this.Component)["Image"].GetValue(this.Component);
				}

				set
				{
					TypeDescriptor.GetProperties(this.Component)["Image"].SetValue(this.Component, value);
				}
			}

			/// <summary>
			/// The panel edits this wrapper property, not the component's own, so the converter and
			/// editor must be declared here for it to offer the image-source picker.
			/// </summary>
			[TypeConverter(typeof(ImageSourceConverter))]
			[Editor(typeof(ImageSourceEditor), typeof(UITypeEditor))]
			public string ImageSource
			{
				get
				{
					return (string)TypeDescriptor.GetProperties(this.Component)["ImageSource"].GetValue(this.Component);
				}

				set
				{
					TypeDescriptor.GetProperties(this.Component)["ImageSource"].SetValue(this.Component, value);
				}
			}

			public ContentAlignment ImageAlign
			{
				get
				{
					return (ContentAlignment)TypeDescriptor.GetProperties(this.Component)["ImageAlign"].GetValue(this.Component);
				}

				set
				{
					TypeDescriptor.GetProperties(this.Component)["ImageAlign"].SetValue(this.Component, value);
				}
			}

			public ContentAlignment TextAlign
			{
				get
				{
					return (ContentAlignment)TypeDescriptor.GetProperties(this.Component)["TextAlign"].GetValue(this.Component);
				}

				set
				{
					TypeDescriptor.GetProperties(this.Component)["TextAlign"].SetValue(this.Component, value);
				}
			}

			/// <summary>
			/// As with ImageSource, the Padding editor must sit on the wrapper for the panel to use
			/// it.
			/// </summary>
			[Editor(typeof(PaddingEditor), typeof(UITypeEditor))]
			public Wisej.Web.Padding Padding
			{
				get
				{
					return (Wisej.Web.Padding)TypeDescriptor.GetProperties(this.Component)["Padding"].GetValue(this.Component);
				}

				set
				{
					TypeDescriptor.GetProperties(this.Component)["Padding"].SetValue(this.Component, value);
				}
			}

			public bool AllowHtml
			{
				get
				{
					return (bool)TypeDescriptor.GetProperties(this.Component)["AllowHtml"].GetValue(this.Component);
				}

				set
				{
					TypeDescriptor.GetProperties(this.Component)["AllowHtml"].SetValue(this.Component, value);
				}
			}
		}
	}
}
