using System;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using Wisej.Base;

namespace Wisej.Design
{
	/// <summary>
	/// Provides a custom implementation of the PropertyDescriptor used to store and retrieve property values of profile enabled properties.
	/// </summary>
	/// <remarks>
	/// This descriptor read from the default collection of ResponsiveProfileProperties to get the default value for a property and then overrides the value when in a profile.
	/// </remarks>
	internal class ResponsivePropertyDescriptor : PropertyDescriptor
	{
		/// <summary>
		/// Every member not overridden for profiles delegates here, so this descriptor keeps the
		/// original's attributes, type and side effects.
		/// </summary>
		private readonly PropertyDescriptor original;
		/// <summary>
		/// Null when the property is not extender provided or the provider has no site; it is
		/// passed with every profile value that is set.
		/// </summary>
		private readonly string extenderProviderName;
		private readonly ResponsiveProfileService profileService;

		/// <summary>
		/// Initializes a new instance of the ResponsivePropertyDescriptor class.
		/// </summary>
		/// <param name="profileService">The <see cref="ResponsiveProfileService"/> that created the descriptor.</param>
		/// <param name="original">The <see cref="PropertyDescriptor"/> that is being overridden.</param>
		public ResponsivePropertyDescriptor(ResponsiveProfileService profileService, PropertyDescriptor original)
			: base(original)
		{
			this.original = original;
			this.profileService = profileService;

			// get the name of the component extending this property, so it can be used in XLinq.
			var extenderProvided = (ExtenderProvidedPropertyAttribute)original.Attributes[typeof(ExtenderProvidedPropertyAttribute)];
            if (extenderProvided != null)
			{
				var provider = extenderProvided.Provider;
				if (provider != null && provider is IComponent)
				{
					var component = (IComponent)provider;
					extenderProviderName = component.Site?.Name;
				}
			}
		}

		/// <summary>
		/// Delegates to the original descriptor.
		/// </summary>
		/// <param name="component"></param>
		/// <returns></returns>
		public override bool CanResetValue(object component)
		{
			return this.original.CanResetValue(component);
		}

		/// <summary>
		/// Delegates to the original descriptor.
		/// </summary>
		public override Type ComponentType
		{
			get
			{
				return this.original.ComponentType;
			}
		}

		/// <summary>
		/// Delegates to the original descriptor.
		/// </summary>
		public override bool IsReadOnly
		{
			get
			{
				return this.original.IsReadOnly;
			}
		}

		/// <summary>
		/// Delegates to the original descriptor.
		/// </summary>
		public override Type PropertyType
		{
			get
			{
				return this.original.PropertyType;
			}
		}

		/// <summary>
		/// Delegates to the original descriptor.
		/// </summary>
		/// <param name="component">The <see cref="object"/> that needs to be reset.</param>
		public override void ResetValue(object component)
		{
			this.original.ResetValue(component);
			if (profileService.IsDefaultProfile)
				ResetDefaultValue(component);
			ResetProfileValue(component as IHasResponsiveProfiles, profileService.ActiveProfile);
		}

		/// <summary>
		/// Gets the current value of the property on a component.
		/// </summary>
		/// <param name="component">
		/// The <see cref="object"/> with the property for which to retrieve the value.
		///</param>
		/// <returns>
		/// The value of a property for a given component.
		/// When the component does not have the property, null is returned.
		/// </returns>
		public override object GetValue(object component)
		{
			// In the default profile, or while a new component is initialized, the plain property
			// value is the default value, so profiles are bypassed.
			if (profileService.IsDefaultProfile || profileService.InInitializeNewComponent)
				return this.original.GetValue(component);

			// While serializing a non-default profile the code reads the default profile value, so
			// the form stores the default value and not the active profile's override.
			if (profileService.IsSerializing)
				return GetDefaultValue(component);

			// Value returned should include profile values, so use the IHasResponsiveProfiles interface to check for profile values.
			var value = GetProfileValue((IHasResponsiveProfiles)component, profileService.ActiveProfile);

			// If no value has been set in the profile, then get it from the default
			if (value == null)
			{
				value = this.original.GetValue(component);

				// Usually reference types like Size can be returned as the internal value, the designer expects a new instance to be returned
				if (original.SerializationVisibility == DesignerSerializationVisibility.Content &&
					value is System.ICloneable &&
					!(value is string) &&
					!(value is Font))
				{
					value = ((ICloneable)value).Clone();

					// then sets the copied value back
					SetProfileValue((IHasResponsiveProfiles)component, profileService.ActiveProfile, value);
				}
			}

			return value;
		}

		/// <summary>
		/// Sets the value of the component to a different value.
		/// </summary>
		/// <param name="component">
		/// The component with the property value that is to be set.
		/// </param>
		///<param name="value">The new value.</param>
		public override void SetValue(object component, object value)
		{
			// The designer calls SetValue of components shortly after they have been initialized.  However, the value provided is the default value
			// taken from the current profile.  If we simply set the default value as usual, all property values set on other profiles would be wiped out.
			if (profileService.IsDefaultProfile || profileService.InInitializeNewComponent)
				SetDefaultValue(component, value);
			else
				SetProfileValue((IHasResponsiveProfiles)component, profileService.ActiveProfile, value);

			// Also set the real value because of side effects.
			this.original.SetValue(component, value);
		}

		/// <summary>
		/// Determines a value indicating whether the value of this property needs to be persisted.
		/// </summary>
		/// <param name="component">The component to test for persistence.</param>
		/// <returns>
		/// true if the property should be persisted; otherwise, false.
		/// </returns>
		public override bool ShouldSerializeValue(object component)
		{
			// Outside the default profile, serialization depends on the stored default value and
			// not on the live value, which may hold a profile override.
			if (!profileService.IsDefaultProfile && profileService.IsSerializing)
				return GetShouldSerializeDefaultValue(component);

			return this.original.ShouldSerializeValue(component);
		}

		/// <summary>
		/// Retrieves the specified profile's value.
		/// </summary>
		/// <param name="component">
		/// The <see cref="object"/> with the property for which to retrieve the value.
		///</param>
		/// <param name="profileName">The name of the profile.</param>
		/// <returns>The value of the profile element, or null if the value is not stored in the units collection.</returns>
		internal object GetProfileValue(IHasResponsiveProfiles component, string profileName)
		{
			if (component == null || profileName == null)
				return null;

			// Checked before the indexer so that reading a value never creates the profile
			// collection.
			if (component.HasResponsiveProfiles)
			{
				ResponsiveProfile profile = component.ResponsiveProfiles[profileName];

				if (profile != null)
					return profile.GetValue(Name);
			}

			return null;
		}

		/// <summary>
		/// Sets the profile's value.
		/// </summary>
		/// <param name="component">The <see cref="object"/> that needs to be reset.</param>
		/// <param name="profileName">The name of the profile.</param>
		/// <param name="value">The value to set.</param>
		internal void SetProfileValue(IHasResponsiveProfiles component, string profileName, object value)
		{
			if (component == null || profileName == null)
				return;

			// Unlike the getter, this does not check HasResponsiveProfiles, because a missing
			// profile is created below.
			ResponsiveProfile profile = component.ResponsiveProfiles[profileName];

			if (profile == null)
			{
				profile = component.ResponsiveProfiles.Create(profileName);
				// The service is told only when a new profile is created, not on every set.
				profileService.OnProfileCreated(profileName);
			}

			profile.SetValue(Name, value, extenderProviderName);
		}

		/// <summary>
		/// Resets the profile's value.
		/// </summary>
		/// <param name="component">The <see cref="object"/> that needs to be reset.</param>
		/// <param name="profileName">The name of the profile.</param>
		internal void ResetProfileValue(IHasResponsiveProfiles component, string profileName)
		{
			if (component == null || profileName == null)
				return;

			if (component.HasResponsiveProfiles)
			{
				ResponsiveProfile profile = component.ResponsiveProfiles[profileName];
				if (profile != null)
					profile.ResetValue(Name);
			}
		}

		/// <summary>
		/// Gets the default value from the default profile.
		/// </summary>
		/// <param name="component">The <see cref="object"/> to get the value from.</param>		
		/// <returns>The default value or <see cref="Wisej.Base.ResponsiveProfile.DoNotSerialize"/> in case the property doesn't belong
		/// to the default profile.</returns>
		private object GetDefaultValue(object component)
		{
			// DoNotSerialize marks a property that has no entry in the default profile.
			object value = ((IHasResponsiveProfiles)component).ResponsiveProfiles.GetDefaultValue(Name);

			// If the value is DoNotSerialize use the original descriptor because it was
			// not added to the default profile.
			if (value == ResponsiveProfile.DoNotSerialize)
				value = original.GetValue(component);

			return value;
		}

		/// <summary>
		/// Sets the default value in the default profile.
		/// </summary>
		/// <param name="component">The component to set the value into.</param>
		/// <param name="value">Value to set.</param>
		private void SetDefaultValue(object component, object value)
		{
			((IHasResponsiveProfiles)component).ResponsiveProfiles.SetDefaultValue(Name, value);
		}

		/// <summary>
		/// Resets the default value in the default profile.
		/// </summary>
		/// <param name="component">The <see cref="object"/> that needs to be reset.</param>
		private void ResetDefaultValue(object component)
		{
			((IHasResponsiveProfiles)component).ResponsiveProfiles.ResetDefaultValue(Name);
		}

		/// <summary>
		/// Determines if a value of the default profile needs to be persisted.
		/// </summary>
		/// <param name="component">The component to test for persistence.</param>
		/// <returns>
		/// true if the property should be persisted; otherwise, false.
		/// </returns>
		private bool GetShouldSerializeDefaultValue(object component)
		{
			return ((IHasResponsiveProfiles)component).ResponsiveProfiles.ShouldSerializeDefaultValue(Name);
		}
	}
}
