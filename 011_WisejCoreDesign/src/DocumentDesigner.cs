using System;
using System.Collections;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.ComponentModel.Design.Data;
using System.ComponentModel.Design.Serialization;
using System.Drawing;
using System.Drawing.Design;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using System.Windows.Forms.Design.Behavior;
using Wisej.Core;

namespace Wisej.Core.Design
{
	public class DocumentDesigner : System.Windows.Forms.Design.DocumentDesigner
	{
		// This stores a reference to the host instance.
		IDesignerHost host;

		// This stores the design surface bar.
		private DesignSurfaceBar designerBar;

		// This stores the IResponsiveProfileService.
		private IResponsiveProfileService profileService;

		private HtmlRenderingService htmlRenderingService;
		private bool wantsWndProc;

		static DocumentDesigner()
		{
			// make sure that System.Drawing.Design didn't overrride our decision to set the accessibility level.
			DesignerUtils.ValidateAccessibilityLevel();
		}

		public DocumentDesigner()
		{
			InstallFontEditor();
			InstallColorEditor();
		}

		public override void Initialize(IComponent component)
		{
			host = (IDesignerHost)component.Site.Container;

			AddDataSourceProviderService();

			// Remove the existing html rendering service that the Wisej control might 
			// have created indipendently.
			host.RemoveService(typeof(IHtmlRenderingService));

			// Create a new html rendering service and attach it to the root control.
			htmlRenderingService = new HtmlRenderingService((IWisejControl)component);
			host.AddService(typeof(IHtmlRenderingService), htmlRenderingService);

			// The services must be registered before base initialization, which may already query
			// them.
			base.Initialize(component);

			// Create the design surface bar.
			designerBar = new DesignSurfaceBar(this);

			// If the component implements IWisejDesignTarget, mark it, so we can forward the mouse messages.
			if (component is IWisejDesignTarget)
			{
				wantsWndProc = true;
			}
		}

		protected override void PreFilterProperties(IDictionary properties)
		{
			// ContextMenu is taken out around the base call and put back afterwards, so the base
			// filtering does not replace it.
			PropertyDescriptor prop = (PropertyDescriptor)properties["ContextMenu"];
			if (prop != null)
				properties.Remove(prop.Name);

			base.PreFilterProperties(properties);

			// because DesignerBase doesn't remove the shadow properties when showing hidden properties.
			this.ShadowProperties["ContextMenu"] = null;

			if (prop != null)
				properties[prop.Name] = prop;

			properties["DoubleBuffered"] = TypeDescriptor.CreateProperty(
				typeof(Wisej.Base.ControlBase), "DoubleBuffered", typeof(bool),
				new Attribute[] { BrowsableAttribute.No, DesignerSerializationVisibilityAttribute.Hidden});
		}

		protected override void PostFilterProperties(IDictionary properties)
		{
			base.PostFilterProperties(properties);

			// The profile service is created lazily here because host is only set in Initialize;
			// it is created only once per designer.
			if (profileService == null && host != null)
			{
				profileService = new ResponsiveProfileService(this);

				// Remove the existing profile rendering service that the Wisej control might 
				// have created indipendently.
				host.RemoveService(typeof(IResponsiveProfileService));

				// Create a new profile service and attach it to the root control.
				host.AddService(typeof(IResponsiveProfileService), profileService);
			}

			if (profileService != null)
				profileService.PostFilterProperties(Control, properties);

			// ActiveProfile is design-only and hidden, so it never shows in the grid and is never
			// serialized.
			properties.Add("ActiveProfile", TypeDescriptor.CreateProperty(
				typeof(DocumentDesigner), "ActiveProfile", typeof(string), DesignOnlyAttribute.Yes, BrowsableAttribute.No ));
		}

		/// <summary>
		/// Check requirements:
		/// - The parent of Wisej controls can only be Wisej controls.
		/// </summary>
		public override bool CanParent(Control control)
		{
			return (control is IWisejControl);
		}

		/// <summary>
		/// Allows the designer to be parented only to Wisej controls.
		/// </summary>
		public override bool CanBeParentedTo(IDesigner parentDesigner)
		{
			return base.CanBeParentedTo(parentDesigner) && (parentDesigner.Component is IWisejControl);
		}

		string ActiveProfile
		{
			get 
			{
				// only the root control has profiles.
				if (profileService == null || profileService.IsDefault)
					return null;

				return profileService.ActiveProfile; 
			}
			set 
			{
				// An empty string is treated as clearing the active profile. The setter assumes
				// the profile service already exists.
				if (value == string.Empty)
					value = null;

				profileService.ActiveProfile = value;
			}
		}

		private bool ShouldSerializeActiveProfile()
		{
			return false;
		}

		/// <summary>
		/// Adds a new service to intercept calls to ShowDataSourcesForm and replace the dialog with a simple message.
		/// </summary>
		private void AddDataSourceProviderService()
		{
			var service = (DataSourceProviderService)host.GetService(typeof(DataSourceProviderService));
			if (service == null)
				return;

			// the service is already ours.
			if (service is WisejDataSourceProviderService)
				return;

			// create our service that filters out unsupported features.
			var dsm = new WisejDataSourceProviderService(service, host);

			// remove the old service and add our new service.
			host.RemoveService(typeof(DataSourceProviderService));
			host.AddService(typeof(DataSourceProviderService), dsm);
		}


		private void InstallFontEditor()
		{
			var fontType = typeof(Font);

			string editorTypeName = "Wisej.Core.Design.FontEditor, Wisej.Core.Design";
			string converterTypeName = "Wisej.Core.Design.FontConverter, Wisej.Core.Design";
			string serializerTypeName = "Wisej.Core.Design.FontSerializer, Wisej.Core.Design";
			string providerTypeName = "Wisej.Core.Design.FontTypeDescriptorProvider, Wisej.Core.Design";

			var attr = (EditorAttribute)TypeDescriptor.GetAttributes(fontType)[typeof(EditorAttribute)];
			// The attributes are added only once per process; the check on the editor name stops
			// the type from getting duplicate registrations on every designer created.
			if (attr == null || attr.EditorTypeName != editorTypeName)
			{
				TypeDescriptor.AddAttributes(fontType,
					new TypeConverterAttribute(converterTypeName),
					new EditorAttribute(editorTypeName, typeof(UITypeEditor)),
					new TypeDescriptionProviderAttribute(providerTypeName),
					new DesignerSerializerAttribute(serializerTypeName, typeof(CodeDomSerializer)));
			}
		}

		private void InstallColorEditor()
		{
			var fontType = typeof(Color);

			// these lines aren't necessary since they never overwrite the ones from SWF
			// but they will make our editor used should there be no design framework of a specific type.
			string editorTypeName = "Wisej.Core.Design.ColorEditor, Wisej.Core.Design";
			string converterTypeName = "Wisej.Core.Design.ColorConverter, Wisej.Core.Design";

			var attr = (EditorAttribute)TypeDescriptor.GetAttributes(fontType)[typeof(EditorAttribute)];
			if (attr == null || attr.EditorTypeName != editorTypeName)
			{
				TypeDescriptor.AddAttributes(fontType,
					new TypeConverterAttribute(converterTypeName),
					new EditorAttribute(editorTypeName, typeof(UITypeEditor)));
			}
		}

		/// <summary>
		/// Intercepts the windows messages that causes trouble with COM and AX browsers.
		/// </summary>
		protected override void WndProc(ref Message m)
		{
			// quick check: WM_MOUSEFIRST to WM_MOUSEWHEEL.
			if (wantsWndProc && m.Msg >= 0x0200 && 
				m.Msg <= 0x020A)
			{
				var target = this.Control as IWisejDesignTarget;
				if (target != null && target.DesignerWndProc(ref m))
					return;
			}

			base.WndProc(ref m);
		}
	}
}
