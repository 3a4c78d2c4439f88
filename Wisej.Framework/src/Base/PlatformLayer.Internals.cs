using System;
using System.ComponentModel;
using System.Drawing;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;

namespace Wisej.Base {
    static partial class PlatformLayer {

        /// <summary>
        /// Aborts the current thread, ending the request it serves.
        /// </summary>
        internal static void ThreadAbort() {
            Thread.CurrentThread.Abort();
        }

        /// <summary>
        /// Cancels the abort requested for the current thread, so cleanup code can run.
        /// </summary>
        internal static void ResetThreadAbort() {
            Thread.ResetAbort();
        }

        /// <summary>
        /// Stores the theme name of the font (as OriginalFontName) and returns the same font.
        /// </summary>
        internal static Font SetOriginalFontName(Font font, string name) {
            typeof(Font).GetField("originalFontName", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(font, name);
            return font;
        }

        /// <summary>
        /// Makes the toolkit's currency manager process a change of its list, as if the list had raised it:
        /// bindings and position are updated and the manager raises its ListChanged event.
        /// </summary>
        internal static void FireListChanged(System.Windows.Forms.CurrencyManager manager, ListChangedEventArgs e) {
            var handler = GetMethod(typeof(System.Windows.Forms.CurrencyManager), "ListChangedHandler", "List_ListChanged");
            handler.Invoke(manager, new object[] { manager.List, e });
        }

        /// <summary>
        /// Raises CurrentItemChanged on the toolkit's binding manager.
        /// </summary>
        internal static void FireCurrentItemChanged(BindingManagerBase manager) {
            var handler = GetMethod(typeof(BindingManagerBase), "OnCurrentItemChanged", "OnCurrentItemChanged");
            handler.Invoke(manager, new object[] { EventArgs.Empty });
        }

        /// <summary>
        /// Returns the first entry of the list of handlers, or null.
        /// </summary>
        internal static object GetEventsHead(EventHandlerList list) {
            return GetFieldValue(list, "_head", "head");
        }

        /// <summary>
        /// Returns the event key of an entry returned by <see cref="GetEventsHead"/>.
        /// </summary>
        internal static object GetEventListEntryKey(object entry) {
            return GetFieldValue(entry, "_key", "key");
        }

        /// <summary>
        /// Returns the handler of an entry returned by <see cref="GetEventsHead"/>.
        /// </summary>
        internal static Delegate GetEventListEntryHandler(object entry) {
            return (Delegate)GetFieldValue(entry, "_handler", "handler");
        }

        /// <summary>
        /// Returns the entry that follows <paramref name="entry"/>, or null.
        /// </summary>
        internal static object GetEventListEntryNext(object entry) {
            return GetFieldValue(entry, "_next", "next");
        }

        /// <summary>
        /// Registers the control to size itself (e.g. a Label with AutoSize) in the toolkit's default layout, where
        /// the toolkit keeps such a registry; Mono's default layout sizes every auto-size control from its preferred
        /// size and keeps none.
        /// </summary>
        internal static void SetSelfAutoSizeInDefaultLayout(Control control, bool value) {
            var properties = typeof(Control).Assembly.GetType("System.Windows.Forms.Layout.CommonProperties");
            properties?.GetMethod("SetSelfAutoSizeInDefaultLayout", BindingFlags.Static | BindingFlags.NonPublic | BindingFlags.Public)
                ?.Invoke(null, new object[] { control, value });
        }

        /// <summary>
        /// Excludes the control from the toolkit's z-order. At run time web controls create no native window, so the
        /// toolkit has no z-order to keep for them; their order on the client is sent by the framework.
        /// </summary>
        internal static void SetNoZOrder(Control control, bool value) {
        }

        // The toolkits name some private members differently (Mono first, then the .NET Framework).
        private static MethodInfo GetMethod(Type type, string name, string otherName) {
            const BindingFlags flags = BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public;
            return type.GetMethod(name, flags) ?? type.GetMethod(otherName, flags);
        }

        private static object GetFieldValue(object target, string name, string otherName) {
            const BindingFlags flags = BindingFlags.Instance | BindingFlags.NonPublic;
            var type = target.GetType();
            var field = type.GetField(name, flags) ?? type.GetField(otherName, flags);
            return field.GetValue(target);
        }
    }
}
