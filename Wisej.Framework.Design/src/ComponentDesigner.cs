using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.ComponentModel.Design.Serialization;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using Wisej.Base;
using Wisej.Core;
using Wisej.Web;
using Wisej.Core.Design;

namespace Wisej.Design
{
	/// <summary>
	/// Base class for the component designers.
	/// </summary>
	public class ComponentDesigner : System.ComponentModel.Design.ComponentDesigner, IWisejDesigner
	{
		ResponsiveProfileService profileService;
		object _userData;
		
		public override void Initialize(IComponent component)
		{
			base.Initialize(component);

			// Only components that are not inherited get the inherited-property setup.
			if (this.InheritanceAttribute == InheritanceAttribute.NotInherited)
			{
				DesignerUtils.InitializeInheritedProperties(this);
			}
		}

		/// <summary>
		/// Displays the properties from the current responsive profile and the default profile.
		/// </summary>
		/// <param name="properties"></param>
		protected override void PostFilterProperties(IDictionary properties)
		{
			base.PostFilterProperties(properties);

			// check whether the component supports responsive profiles.
			if (this.Component is IHasResponsiveProfiles)
			{
				// retrieves the profile service.
				if (this.profileService == null)
				{
					// The service is looked up lazily and cached. It stays null, and no filtering
					// runs, when the host offers none.
					this.profileService = (ResponsiveProfileService)GetService(typeof(ResponsiveProfileService));
				}

				if (this.profileService != null)
				{
					// performs the actual work.
					this.profileService.PostFilterProperties((IHasResponsiveProfiles)this.Component, properties);
				}
			}
		}

		public override void InitializeNewComponent(IDictionary defaultValues)
		{
			// The flag is set only if PostFilterProperties already found the service. The finally
			// block clears it even when initialization throws.
			if(this.profileService != null)
				this.profileService.InInitializeNewComponent = true;

			try
			{
				base.InitializeNewComponent(defaultValues);
			}
			finally
			{
				if (this.profileService != null)
					this.profileService.InInitializeNewComponent = false;
			}
		}

		object IWisejDesigner.UserData
		{
			get
			{
				// The user data is created on first read and the same instance is returned
				// afterwards.
				return _userData ?? (_userData = new DynamicObject());
			}
		}
	}
}
