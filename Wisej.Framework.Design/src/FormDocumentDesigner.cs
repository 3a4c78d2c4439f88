/*
 * Keeps a form's Menu property in step with MainMenu components at design time. Adding a MainMenu
 * assigns it to Menu, and removing the menu currently assigned clears Menu. Initialize subscribes
 * to the component change service and Dispose unsubscribes, so the handlers live only as long as
 * the designer. GetHitTest passes clicks on the form's scroll bars to the control, so the form can
 * be scrolled in the designer when AutoScroll is on.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms.Design;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Collections;
using System.Drawing;
using System.Windows.Forms;
using Wisej.Base;

namespace Wisej.Design
{
    /// <summary>
    /// Form designer that assigns an added MainMenu to the form's Menu property.
    /// </summary>
    [ToolboxItemFilter("Wisej.Web.MainMenu", ToolboxItemFilterType.Allow)]
    internal class FormDocumentDesigner : DocumentDesigner
    {
        IComponentChangeService componentServices;

        public override void Initialize(IComponent component)
        {
            base.Initialize(component);
            AutoResizeHandles = true;

            componentServices = GetService(typeof(IComponentChangeService)) as IComponentChangeService;
            // If the change service is unavailable, no handlers are attached and Menu is not
            // synchronized.
            if (componentServices != null)
            {
                componentServices.ComponentAdded += ComponentServices_ComponentAdded;
                componentServices.ComponentRemoved += ComponentServices_ComponentRemoved;
            }
        }

        private void ComponentServices_ComponentRemoved(object sender, System.ComponentModel.Design.ComponentEventArgs e)
        {
            // The reference check means removing a MainMenu other than the assigned one leaves
            // Menu unchanged.
            if (e.Component is Web.MainMenu
                && TypeDescriptor.GetProperties(Component)["Menu"].GetValue(Component) == e.Component)
                TypeDescriptor.GetProperties(Component)["Menu"].SetValue(Component, null);
        }

        private void ComponentServices_ComponentAdded(object sender, System.ComponentModel.Design.ComponentEventArgs e)
        {
            // Each added MainMenu overwrites Menu, so with two menus added in turn the last one
            // wins.
            if (e.Component is Web.MainMenu)
                TypeDescriptor.GetProperties(Component)["Menu"].SetValue(Component, e.Component);
        }

        protected override void Dispose(bool disposing)
        {
            // Unsubscribing only when disposing and when the service was found mirrors the
            // conditional subscription in Initialize.
            if (disposing && componentServices != null)
            {
                componentServices.ComponentAdded -= ComponentServices_ComponentAdded;
                componentServices.ComponentRemoved -= ComponentServices_ComponentRemoved;
            }
            base.Dispose(disposing);
        }

        protected override void PreFilterProperties(IDictionary properties)
        {
            base.PreFilterProperties(properties);
        }

        protected override bool GetHitTest(Point pt)
        {
            var sc = (ScrollableControl)Control;
            if (sc.IsHandleCreated && sc.AutoScroll)
            {
                // The native window is asked which area the point lies on; MAKELPARAM packs X into
                // the low word and Y into the high word.
                var result = WinSDK.SendMessage(sc.Handle, WinSDK.WM_NCHITTEST, IntPtr.Zero, (IntPtr)WinSDK.MAKELPARAM(pt.X, pt.Y));
                var htResult = (int)result;
                // Returning true lets the scroll bar receive the mouse; every other area stays
                // under designer control.
                if (htResult == WinSDK.HTVSCROLL || htResult == WinSDK.HTHSCROLL)
                    return true;
            }
            // With no handle or AutoScroll off, there are no scroll bars to hit, so the designer
            // handles the point.
            return false;
        }

    }
}
