using System;
using System.Collections;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing.Design;
using System.Windows.Forms.Design;

using Wisej.Base;
using Wisej.Web;

namespace Wisej.Design
{
	/// <summary>
	/// Provides a custom designer for the MaskedTextBox control.
	/// </summary>
	class MaskedTextBoxDesigner : TextBoxBaseDesigner
	{
		// member variables
		DesignerActionListCollection actionLists;

		/// <summary>
		/// Gets the <see cref="DesignerActionListCollection"/> supported by the designer.
		/// </summary>
		public override DesignerActionListCollection ActionLists
		{
			get
			{
				if (actionLists == null)
				{
					// The base collection is built once and the extra list appended only on first
					// access; re-adding on every call would duplicate the smart-tag entries.
					actionLists = base.ActionLists;
					actionLists.Add(new ActionList(this));
				}
				return actionLists;
			}
		}

		/// <summary>
		/// Runs before the property grid and the serializer see the properties, so the Text
		/// descriptor is swapped for the designer's own.
		/// </summary>
		protected override void PreFilterProperties(IDictionary properties)
		{
			base.PreFilterProperties(properties);

			// overrides Text property.
			PropertyDescriptor propertyInfo = (PropertyDescriptor)properties["Text"];
			// Controls without a Text descriptor are left unchanged rather than given a shadow
			// property.
			if (propertyInfo != null)
				properties["Text"] = TypeDescriptor.CreateProperty(typeof(MaskedTextBoxDesigner), propertyInfo);
		}

		/// <summary>
		/// Gets or sets the Text property, applying any formatting or 
		/// editing.
		/// </summary>
		private new string Text
		{
			get
			{
				MaskedTextBox control = (MaskedTextBox)Control;

				// always return the masked value, otherwise the
				// "initialize component" will fail due to the missing 
				// delimiters.
				if (String.IsNullOrEmpty(control.Mask))
					return control.Text;

				// Excluding prompts and including literals gives the text with literals and without
				// prompt characters, so the serialized value keeps the mask delimiters.
				return control.MaskedTextProvider.ToString(false, true);
			}
			set
			{
				// Writes go straight to the control, so only reads are shadowed.
				Control.Text = value;
			}
		}

		/// <summary>
		/// Provides the ActionList for helping to initialize control text. 
		/// </summary>
		internal class ActionList : DesignerActionList
		{
			public ActionList(MaskedTextBoxDesigner designer) : base(designer.Component)
			{
			}

			public override bool AutoShow
			{
				get
				{
					// Always true, so the smart-tag panel opens by itself when the control is
					// dropped; the setter still stores the value but the getter ignores it.
					return true;
				}
				set
				{
					base.AutoShow = value;
				}
			}

			public override DesignerActionItemCollection GetSortedActionItems()
			{
				// Each item name must match a public property on this list, since the panel binds
				// to it by reflection.
				DesignerActionItemCollection items = new DesignerActionItemCollection
				{
					new DesignerActionPropertyItem("AutoSize", SR.GetString("AutoSizeDisplayName"), SR.GetString("CatLayout"), SR.GetString("ControlAutoSizeDescr")),
					new DesignerActionPropertyItem("Label", SR.GetString("LabelDisplayName"), SR.GetString("CatAppearance"), SR.GetString("LabelWrapperDescr")),
					new DesignerActionPropertyItem("Mask", SR.GetString("MaskDisplayName"), SR.GetString("CatBehavior"), SR.GetString("MaskedTextBoxMaskDescr")),
					new DesignerActionPropertyItem("TextAlign", SR.GetString("TextAlignDisplayName"), SR.GetString("CatAppearance"), SR.GetString("TextBoxTextAlignDescr"))
				};
				return items;
			}

			public bool AutoSize
			{
				get
				{
					return DesignerUtils.ReadProperty<bool>(this.Component, "AutoSize", false);
				}
				set
				{
					DesignerUtils.WriteProperty<bool>(this.Component, "AutoSize", value);
				}
			}

			/// <summary>
			/// Uses the mask editor in the smart-tag panel, as in the property grid.
			/// </summary>
			[Editor(typeof(MaskPropertyEditor), typeof(UITypeEditor))]
			public string Mask
			{
				get
				{
					return (string)TypeDescriptor.GetProperties(this.Component)["Mask"].GetValue(this.Component);
				}
				set
				{
					TypeDescriptor.GetProperties(this.Component)["Mask"].SetValue(this.Component, value);
				}
			}

			public HorizontalAlignment TextAlign
			{
				get
				{
					return (HorizontalAlignment)TypeDescriptor.GetProperties(this.Component)["TextAlign"].GetValue(this.Component);
				}
				set
				{
					TypeDescriptor.GetProperties(this.Component)["TextAlign"].SetValue(this.Component, value);
				}
			}

			/// <summary>
			/// Exposed as Label but bound to the component's LabelText property.
			/// </summary>
			public string Label
			{
				get
				{
					return (string)TypeDescriptor.GetProperties(this.Component)["LabelText"].GetValue(this.Component);
				}
				set
				{
					TypeDescriptor.GetProperties(this.Component)["LabelText"].SetValue(this.Component, value);
				}
			}
		}
	}
}
