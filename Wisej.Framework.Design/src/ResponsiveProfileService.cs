using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Text;
using System.Windows.Forms;
using System.Diagnostics;
using Wisej.Base;
using System.ComponentModel.Design.Serialization;
using Wisej.Core;

namespace Wisej.Design
{
    /// <summary>
    /// Lets the designer edit responsive properties per screen profile by swapping the values of
    /// every cached control when the active profile changes.
    /// </summary>
    internal class ResponsiveProfileService
    {
        bool enabled = false;
        bool serializing;
        IDesignerHost host;
        IComponentChangeService changeService;
        UndoEngine undoEngine;
        DocumentDesigner designer;
        ISelectionService selectionService;
        DesignerSerializationManager serializationManager;

        /// <summary>
        /// Initializes a new instance of the <see cref="ResponsiveProfileService"/> class.
        /// </summary>
        /// <param name="designer"></param>
        public ResponsiveProfileService(DocumentDesigner designer)
        {
            this.designer = designer;
            this.host = (IDesignerHost)this.GetService(typeof(IDesignerHost));
            this.undoEngine = (UndoEngine)this.GetService(typeof(UndoEngine));
            this.selectionService = (ISelectionService)this.GetService(typeof(ISelectionService));
            this.changeService = (IComponentChangeService)this.GetService(typeof(IComponentChangeService));
            this.serializationManager = this.GetService(typeof(IDesignerSerializationManager)) as DesignerSerializationManager;

            // The service stays disabled unless all needed designer services are present; a
            // disabled service ignores profile changes and property filtering.
            if (this.host != null && this.changeService != null && this.serializationManager != null && this.selectionService != null)
            {
                Debug.WriteLine("Initilizing Responsive Design Service.");

                // enabled.
                this.enabled = true;

                // listen for deleted components to clean up and wrappers.
                this.changeService.ComponentRemoved += ChangeService_ComponentRemoved;

                // listen for serialization events.
                this.serializationManager.SessionCreated += SerializationManager_SessionCreated;
                this.serializationManager.SessionDisposed += SerializationManager_SessionDisposed;
            }
        }

        #region Monitors

        private void SerializationManager_SessionCreated(object sender, EventArgs e)
        {
            this.serializing = true;
        }

        private void SerializationManager_SessionDisposed(object sender, EventArgs e)
        {
            this.serializing = false;
        }

        private void ChangeService_ComponentRemoved(object sender, ComponentEventArgs e)
        {
            // Removing the control from the cache keeps later profile switches from touching
            // deleted components.
            var control = e.Component as IHasResponsiveProfiles;
            if (control != null)
            {
                PropertyCache.Remove(control);
            }
        }
        #endregion

        #region Helpers

        /// <summary>
        /// Returns a service from the owning Form designer's host.
        /// </summary>
        /// <param name="type"></param>
        /// <returns></returns>
        private object GetService(Type type)
        {
            Debug.Assert(this.designer != null);

            if (this.designer != null && this.designer.Component != null)
            {
                return this.designer.Component.Site.GetService(type);
            }

            return null;
        }
        #endregion

        #region Profiles
        private string _profile;

        /// <summary>
        /// Switches between the default and responsive width.
        /// </summary>
        public string ActiveProfile
        {
            get
            {
                return _profile;
            }
            set
            {
                if (!this.enabled)
                    return;

                // An empty name is treated as the default profile, which is stored as null.
                if (value == string.Empty)
                    value = null;

                if (_profile != value)
                {
                    ChangeProfile(value);

                    if (ActiveProfileChanged != null)
                        ActiveProfileChanged(this, EventArgs.Empty);
                }
            }
        }

        /// <summary>
        /// Loads the list of available responsive profiles from the project folder.
        /// </summary>
        public ClientProfile[] Profiles
        {
            get
            {
                var profileList = LoadProfiles();
                return profileList.ToArray();
            }
        }

        /// <summary>
        /// Deletes a profile from all the controls.
        /// </summary>
        /// <param name="name"></param>
        public void DeleteProfile(string name)
        {
            ForEachControl(c =>
            {
                c.ResponsiveProfiles.Remove(name);
            });
        }

        /// <summary>
        /// Returns true if any control has values to serialize for the specified profile.
        /// </summary>
        /// <param name="name"></param>
        /// <returns></returns>
        public bool ShouldSerializeProfile(string name)
        {
            bool serialize = false;
            // Checks every control; the result is true as soon as one control has values for the
            // profile.
            ForEachControl(c =>
            {
                serialize = serialize || c.ResponsiveProfiles.ShouldSerializeProfile(name);
            });

            return serialize;
        }

        /// <summary>
        /// Temporarily changes all properties to the specified responsive view logging all the changes, and applies a layout for the entire control hierarchy.
        /// </summary>
        /// <param name="name"></param>
        private void ChangeProfile(string name)
        {
            if (name == string.Empty)
                name = null;

            // All profile changes are wrapped in a single transaction so one undo reverts the
            // whole switch, and a failure cancels it.
            using (DesignerTransaction transaction = this.host.CreateTransaction(Wisej.Base.SR.GetString("ChangeProfile", new object[] { name == null ? "Default" : name })))
            {
                // prevent other props from being edited while switching
                // responsive designs.
                selectionService.SetSelectedComponents(new System.ComponentModel.Component[0]);

                var container = this.designer.Control;
                container.SuspendLayout();
                // Window redraw is locked until the finally block so intermediate layouts do not
                // flicker.
                Wisej.Base.WinSDK.LockWindowUpdate(container.Handle);

                var oldName = _profile;
                this.ChangingProfile = true;
                try
                {
                    // Each control saves its default values when it leaves the default profile and
                    // falls back to them when it returns or when the new profile lacks a value.
                    ForEachControl(c =>
                    {
                        c.ResponsiveProfiles.Change(oldName, name);
                    });

                    _profile = name;
                }
                catch
                {
                    transaction.Cancel();
                    throw;
                }
                finally
                {
                    this.ChangingProfile = false;
                    container.ResumeLayout();
                    // Assumes the container has a parent; the redraw is unlocked only after the
                    // layout resumes.
                    container.Parent.Invalidate();
                    Wisej.Base.WinSDK.LockWindowUpdate(System.IntPtr.Zero);
                }

                transaction.Commit();
            }
        }

        /// <summary>
        /// Runs a method in each control in the cache.
        /// </summary>
        private void ForEachControl(Action<IHasResponsiveProfiles> callback)
        {
            // Only controls already passed through PostFilterProperties are in the cache, so other
            // controls keep their values when profiles change.
            foreach (var container in this.PropertyCache)
            {
                callback(container.Key);
            }
        }

        /// <summary>
        /// Loads the list of profiles from the project folder.
        /// </summary>
        private List<ClientProfile> LoadProfiles()
        {
            return Wisej.Core.ClientBrowser.LoadClientProfiles(this.GetProjectPath());
        }

        /// <summary>
        /// Returns the project folder of the Form project.
        /// </summary>
        private string GetProjectPath()
        {
            // Falls back to the configured project path when there is no web application.
            if (this.host != null)
            {
                var webApplication = (System.Web.UI.Design.IWebApplication)this.host.GetService(typeof(System.Web.UI.Design.IWebApplication));
                if (webApplication != null)
                {
                    return webApplication.RootProjectItem.PhysicalPath;
                }
                else
                {
                    return WisejConfiguration.ProjectPath;
                }
            }

            Debug.Fail("No IDesignerHost available?!");
            return string.Empty;
        }
        #endregion

        #region ResponsiveProfileService Members

        /// <summary>
        /// Returns true when the default profile is selected, false for a responsive profile.
        /// </summary>
        public bool IsDefaultProfile
        {
            get
            {
                return (_profile == null);
            }
        }

        /// <summary>
        /// Returns true when the service is enabled.
        /// </summary>
        public bool IsEnabled
        {
            get
            {
                return this.enabled;
            }
        }

        /// <summary>
        /// Returns true if it is  currently in the code serialization process.
        /// Required by the property descriptors.
        /// </summary>
        public bool IsSerializing
        {
            get
            {
                return this.serializing;
            }
        }

        /// <summary>
        /// True while a new component is initialized: its values go to the default profile.
        /// </summary>
        public bool InInitializeNewComponent { get; set; }

        /// <summary>
        /// True while the active profile is being changed.
        /// </summary>
        public bool ChangingProfile { get; private set; }

        /// <summary>
        /// Called when a control gets the active profile created by a first value set in it: the
        /// control switches to it, so its default values come back when the profile is left.
        /// </summary>
        public void OnProfileCreated(string name)
        {
            ForEachControl(c =>
            {
                if (c.ResponsiveProfiles.CurrentProfile == null && c.ResponsiveProfiles[name] != null)
                    c.ResponsiveProfiles.Change(null, name);
            });
        }

        /// <summary>
        /// Event fired when the ActiveProfile property is changed.
        /// </summary>
        public event EventHandler ActiveProfileChanged;
        #endregion

        #region ResponsiveProfileService Members

        /// <summary>
        /// Cache of control/properies.
        /// </summary>
        private Dictionary<IHasResponsiveProfiles, List<ResponsivePropertyDescriptor>> PropertyCache = new Dictionary<IHasResponsiveProfiles, List<ResponsivePropertyDescriptor>>();

        /// <summary>
        /// Called by the form designer to replace ResponsiveProperties in the designer property grid with
        /// a proxy that causes changes to be sent to the active responsive profile.
        /// </summary>
        /// <param name="control"></param>
        /// <param name="properties"></param>
        public void PostFilterProperties(IHasResponsiveProfiles control, IDictionary properties)
        {
            if (!this.enabled)
                return;

            List<ResponsivePropertyDescriptor> filtered = null;
            // The descriptors and default values are built only the first time a control is
            // filtered; later calls reuse the cached list.
            if (!this.PropertyCache.TryGetValue(control, out filtered))
            {
                // create a new list for this control.
                filtered = new List<ResponsivePropertyDescriptor>();

                // cache it.
                this.PropertyCache[control] = filtered;

                // build a list of property descriptors to be filtered.
                foreach (PropertyDescriptor pd in properties.Values)
                {
                    if (ResponsivePropertyAttribute.IsResponsiveProperty(pd))
                    {
                        filtered.Add(new ResponsivePropertyDescriptor(this, pd));
                    }
                }

                //
                // Load the properties from the default profile into the
                // property cache of the control.  We cannot use the ResponsivePropertyDescriptor.GetDefaultValue()
                // because some properties require initialization code that is generated only when
                // a component is added to the Controls collection.  (i.e. some properties require 
                // special serialization support for the design mode only)
                //
                if (filtered.Count > 0)
                {
                    control.ResponsiveProfiles.LoadProperties(properties.Values);
                }
            }

            if (filtered.Count > 0)
            {
                // Each responsive property in the grid is replaced by its proxy so edits go to the
                // active profile.
                foreach (var cpd in filtered)
                {
                    properties[cpd.Name] = cpd;
                }
            }
        }
        #endregion
    }
}
