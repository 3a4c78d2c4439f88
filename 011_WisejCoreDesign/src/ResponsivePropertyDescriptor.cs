using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.ComponentModel.Design.Serialization;
using System.Drawing.Design;
using Wisej.Base;

namespace Wisej.Core.Design
{
    /// <summary>
    /// Proxy that resides in the designer propertygrid and depending on the active profile it changes the value stored in the corresponding persistence profile.
    /// </summary>
    internal class ResponsivePropertyDescriptor : PropertyDescriptor
    {
        private PropertyDescriptor original;

        private ResponsiveProfileService profileService;

        /// <summary>
        /// Initializes a new instance of the ResponsivePropertyDescriptor class.
        /// </summary>
        /// <param name="profileService">The profile service.</param>
        /// <param name="original">The property being filtered and proxied. (typically the ResponsiveWidth and ResponsiveHeight properties)
        /// </param>
        public ResponsivePropertyDescriptor(ResponsiveProfileService profileService, PropertyDescriptor original) : base(original)
        {
            this.original = original;
            this.profileService = profileService;
        }

        #region PropertyDescriptor Members

        /// <summary>
        /// Returns true when the original property supports resetting.
        /// </summary>
        /// <param name="component"></param>
        /// <returns></returns>
        public override bool CanResetValue(object component)
        {
            return original.CanResetValue(component);
        }

        /// <summary>
        /// Returns the component type requesting the property.
        /// </summary>
        public override Type ComponentType
        {
            get
            {
                return original.ComponentType;
            }
        }


        /// <summary>
        /// Returns true when the original property is readonly.
        /// </summary>
        public override bool IsReadOnly
        {
            get
            {
                return original.IsReadOnly;
            }
        }

        /// <summary>
        /// Returns the CLR type of the orginal proeprty, typically a Dimension.
        /// </summary>
        public override Type PropertyType
        {
            get
            {
                return original.PropertyType;
            }
        }

        /// <summary>
        /// Clears a property value to restore its default value.
        /// </summary>
        /// <param name="component"></param>
        public override void ResetValue(object component)
        {
            original.ResetValue(component);
        }

        /// <summary>
        /// Gets the value of a responsive property from the active profile.
        /// If there is no value saved for the profile, the value of the original property is returned.
        /// While the designer is serializing, the value saved for the default profile is returned
        /// and it is not taken from the active profile.  This is needed during code serialization to
        /// prevent the responsive levels to save the reactive properties to the profile.
        /// </summary>
        /// <param name="component"></param>
        /// <returns></returns>
        public override object GetValue(object component)
        {
            // In the default profile the proxy behaves exactly like the original property.
            if (profileService.IsDefault)
            {
                // default profile, update the original property.
                return this.original.GetValue(component);
            }

            if (profileService.IsSerializing)
            {
                // while in code serialization we don't want to update the
                // profile values so do not return the current profile value.
                return this.GetDefaultValue(component);
            }


            // a profile is selected.
            object value = GetProfileValue(component, profileService.ActiveProfile);
            // A null profile value means "not set", so the control's current value is shown
            // instead.
            if (value == null)
            {
                // this profile was not explicitly defined, get the original property.
                value = this.original.GetValue(component);
            }

            return value;
        }

        /// <summary>
        /// Sets the current value of the override property to a specified value.
        /// </summary>
        /// <param name="component"></param>
        /// <param name="value"></param>
        public override void SetValue(object component, object value)
        {
            // Main is the default view.
            if (profileService.IsDefault)
            {
                // default profile, update the original property.
                original.SetValue(component, value);

                // nothing else to do.
                return;
            }

            // save the property in the ResponsiveProfile.
            SetProfileValue(component, profileService.ActiveProfile, value);

            // always update the default property while designing so the latest
            // value is visible from the main profile.
            original.SetValue(component, value);
        }


        /// <summary>
        /// Returns true when this responsive property should be serialized.
        /// While a responsive profile is active and the designer is serializing,
        /// it returns whether the property should be serialized for the default profile.
        /// </summary>
        /// <param name="component"></param>
        /// <returns></returns>
        public override bool ShouldSerializeValue(object component)
        {
            // While a responsive profile is active, the generated code must describe the default
            // layout, so the serialize decision comes from the saved defaults.
            if (!profileService.IsDefault && profileService.IsSerializing)
            {
                // every responsive level is serialized independently
                // swapping the state between default and responsive level
                // so when we are serializing, we return the default value.
                return this.GetDefaultSerialize(component);
            }

            return original.ShouldSerializeValue(component);
        }
        #endregion

        #region Helpers

        internal PropertyDescriptor OriginalProperty
        {
            get
            {
                return original;
            }
        }

        /// <summary>
        /// Returns the value of this responsive property for the specified profile.
        /// Returns null if the profile doesn't exist or the property has no value for the profile.
        /// </summary>
        /// <param name="component"></param>
        /// <param name="profileName"></param>
        /// <returns></returns>
        private object GetProfileValue(object component, string profileName)
        {
            // The default profile has no per-profile values.
            if (profileName == null)
                return null;

            var control = (ControlBase)component;
            // Checks for existing profiles first so reading a value never creates a profile
            // collection.
            if (control.HasResponsiveProfiles)
            {
                ResponsiveProfile profile = control.ResponsiveProfiles[profileName];
                if (profile != null)
                {
                    return profile.GetValue(this.Name);
                }
            }

            return null;
        }

        /// <summary>
        /// Sets the value of this responsive property for the specified profile.
        /// </summary>
        /// <param name="component"></param>
        /// <param name="profileName"></param>
        /// <param name="value"></param>
        private void SetProfileValue(object component, string profileName, object value)
        {
            if (profileName == null)
                return;

            var control = (ControlBase)component;
            ResponsiveProfile profile = control.ResponsiveProfiles[profileName];
            // The profile is created on the first value set for it.
            if (profile == null)
            {
                profile = control.ResponsiveProfiles.Create(profileName);
            }

            profile.SetValue(this.Name, value);
        }

        /// <summary>
        /// Returns the value of this responsive property in the original profile.
        /// Forces the property to be loaded in the cache if it hasn't been loaded yet.
        /// This is necessary for properties that require init code generation like MenuStrip.Items, 
        /// which is not a standard persisted property.
        /// </summary>
        /// <param name="component"></param>
        /// <returns></returns>
        private object GetDefaultValue(object component)
        {
            return ((ControlBase)component).ResponsiveProfiles.GetDefaultValue(this.Name);
        }

        /// <summary>
        /// Returns true if this property should be serialized for the default profile.
        ///</summary>
        /// <param name="component"></param>
        /// <returns></returns>
        private bool GetDefaultSerialize(object component)
        {
            return ((ControlBase)component).ResponsiveProfiles.GetDefaultSerialize(this.Name);
        }

        #endregion
    }
}
