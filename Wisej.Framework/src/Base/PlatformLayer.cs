using System.Windows.Forms;

namespace Wisej.Base {
    static partial class PlatformLayer {
        /// <summary>
        /// Prepares the runtime once per AppDomain, before the first control is created: WinForms
        /// must not install its own SynchronizationContext, since each session installs its own
        /// (see <see cref="InitSynchronizationContext"/>).
        /// </summary>
        internal static void Initialize() {
            WindowsFormsSynchronizationContext.AutoInstall = false;
        }
    }
}
