using System;
using System.Drawing;
using System.Web.SessionState;
using System.Windows.Forms;
using Wisej.Core;

namespace Wisej.Base {
    /// <summary>
    /// Provides a common interface that adapts certain function calls to the .NET Framework runtime.
    /// </summary>
    /// <remarks>
    /// The Framework has certain places that use private .NET internals, especially in
    /// SynchronizationContext, which we need to install on all new sessions.
    /// </remarks>
    static partial class PlatformLayer {
        #region Delegates

        /// <summary>
        /// Sets the Control.Visible flag by calling Control.SetState()
        /// </summary>
        internal static Action<Control, bool> SetVisible = DotNETFramework.SetVisible;
        /// <summary>
        /// Gets the Control.Visible flag by calling Control.GetState()
        /// </summary>
        internal static Func<Control, bool> GetVisible = DotNETFramework.GetVisible;
        /// <summary>
        /// Sets the Control.Created flag by calling Control.SetState()
        /// </summary>
        internal static Action<Control, bool> SetCreated = DotNETFramework.SetCreated;
        /// <summary>
        /// Gets the Control.Created flag by calling Control.GetState()
        /// </summary>
        internal static Func<Control, bool> GetCreated = DotNETFramework.GetCreated;
        /// <summary>
        /// Lets a binding that updates on every change write to its data source on Mono.
        /// </summary>
        internal static Action<System.Windows.Forms.Binding> BindOnPropertyChanged = DotNETFramework.BindOnPropertyChanged;
        /// <summary>
        /// Sets the Control.Enabled flag by calling Control.SetState()
        /// </summary>
        internal static Action<Control, bool> SetEnabled = DotNETFramework.SetEnabled;
        /// <summary>
        /// Gets the Control.Enabled flag by calling Control.GetState()
        /// </summary>
        internal static Func<Control, bool> GetEnabled = DotNETFramework.GetEnabled;
        /// <summary>
        /// Sets the Control.TabStop flag by calling Control.SetState()
        /// </summary>
        internal static Action<Control, bool> SetTabStop = DotNETFramework.SetTabStop;
        /// <summary>
        /// Gets the Control.TabStop flag by calling Control.GetState()
        /// </summary>
        internal static Func<Control, bool> GetTabStop = DotNETFramework.GetTabStop;
        /// <summary>
        /// Internally sets the Control.Parent property bypassing the value checks and event notification.
        /// </summary>
        internal static Action<Control, Control> SetParent = DotNETFramework.SetParent;
        /// <summary>
        /// Sets the Control.Disposing flag by calling Control.SetState()
        /// </summary>
        internal static Action<Control, bool> SetDisposing = DotNETFramework.SetDisposing;
        /// <summary>
        /// Gets the Control.TabIndex field.
        /// </summary>
        internal static Func<Control, int> GetTabIndex = DotNETFramework.GetTabIndex;
        /// <summary>
        /// Sets the Control.TabIndex field.
        /// </summary>
        internal static Action<Control, int> SetTabIndex = DotNETFramework.SetTabIndex;
        /// <summary>
        /// Sets the ClientWidth and ClientHeight internal fields.
        /// </summary>
        internal static Action<Control, Size> SetClientSize = DotNETFramework.SetClientSize;
        /// <summary>
        /// Adds a control to the control collection.
        /// </summary>
        internal static Action<Control.ControlCollection, Control> AddToControls = DotNETFramework.AddToControls;
        /// <summary>
        /// Removes a control from the control collection.
        /// </summary>
        internal static Action<Control.ControlCollection, Control> RemoveFromControls = DotNETFramework.RemoveFromControls;
        /// <summary>
        /// Creates a named <seealso cref="Color"/>.
        /// </summary>
        internal static Func<Color, string, Color> CreateNamedColor = DotNETFramework.CreateNamedColor;
        /// <summary>
        /// Sets the <see cref="System.Threading.SynchronizationContext"/> for the executing thread to a new context associated with
        /// the specified session.
        /// </summary>
        internal static Action<Session> InitSynchronizationContext = DotNETFramework.InitSynchronizationContext;
        #endregion
    }
}
