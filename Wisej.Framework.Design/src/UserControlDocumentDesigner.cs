/*
 * Swaps the Size, Dock and Anchor properties of the designed user control for private properties
 * of this designer. Size maps to the control's ClientSize. Dock and Anchor are kept in the
 * designer's shadow property table and are not set on the control. PreFilterProperties swaps a
 * property only when the base designer exposes it.
 */
using System.Drawing;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Windows.Forms.Design;
using Wisej.Web;
using Wisej.Base;
using System.Collections;

namespace Wisej.Design
{
	/// <summary>
	/// Provides design-time support for an instance of the UserControl class.
	/// </summary>
	internal class UserControlDocumentDesigner : DocumentDesigner
	{

		// hide these properties
		// this properties are changed depending on
		// the design time context.
		private Size Size
		{
			// Size reads and writes ClientSize, so border and frame sizes are left out of the
			// value.
			get { return this.Control.ClientSize; }
			set { this.Control.ClientSize = value; }
		}

		[Localizable(true)]
		[ResponsiveProperty]
		[SRCategory("CatLayout")]
		[SRDescription("ControlDockDescr")]
		[DefaultValue(DockStyle.None)]
		private DockStyle Dock
		{
			get { return (DockStyle)this.ShadowProperties["Dock"]; }
			set { this.ShadowProperties["Dock"] = value; }
		}

		[Localizable(true)]
		[ResponsiveProperty]
		[SRCategory("CatLayout")]
		[SRDescription("ControlAnchorDescr")]
		[DefaultValue(AnchorStyles.Top|AnchorStyles.Left)]
		[RefreshProperties(RefreshProperties.Repaint)]
		private AnchorStyles Anchor
		{
			get { return (AnchorStyles)this.ShadowProperties["Anchor"]; }
			set { this.ShadowProperties["Anchor"] = value; }
		}

		public override void Initialize(IComponent component)
		{
			base.Initialize(component);
		}

		protected override void PreFilterProperties(IDictionary properties)
		{
			base.PreFilterProperties(properties);

			var p = (PropertyDescriptor)properties["Size"];
			if (p != null)
			{
				// Builds the new descriptor from the existing one, so it keeps that descriptor's
				// attributes but reads and writes the private Size above.
				properties["Size"] = TypeDescriptor.CreateProperty(typeof(UserControlDocumentDesigner), p);
			}
			if ((PropertyDescriptor)properties["Dock"] != null)
			{
				// Dock and Anchor are rebuilt from only their name and type, so their attributes
				// come from the private properties declared here.
				properties["Dock"] = TypeDescriptor.CreateProperty(typeof(UserControlDocumentDesigner),
					"Dock", typeof(DockStyle));
			}
			if ((PropertyDescriptor)properties["Anchor"] != null)
			{
				properties["Anchor"] = TypeDescriptor.CreateProperty(typeof(UserControlDocumentDesigner),
					"Anchor", typeof(AnchorStyles));
			}
		}
	}
}
