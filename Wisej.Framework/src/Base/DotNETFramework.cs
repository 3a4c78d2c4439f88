/*
 * Reaches into non-public members of the Windows Forms Control, its control collection and Color
 * through reflection, so control state can be changed by writing fields directly instead of
 * through the public setters. Each helper builds its accessor on first use, stores it in a static
 * field and reuses it on later calls. Lookups try the .NET Framework member names first and fall
 * back to Mono's names, and HasStateMethods picks which state path is used. The static delegates
 * on PlatformLayer point at these methods, and InitSynchronizationContext puts a session-bound
 * synchronization context on the calling thread.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using System.Windows.Forms.Layout;
using Wisej.Core;

namespace Wisej.Base {
    static partial class PlatformLayer {
        /// <summary>
        /// Implementation that does not use runtime optimizations.
        /// </summary>
        private class DotNETFramework {
            /// <summary>
            /// Cached accessors stay null until the first call that needs them, then live for the
            /// rest of the process and are shared by every control.
            /// </summary>
            private static Action<Control, int> _setTabIndex;
            private static Func<Control, int> _getTabIndex;
            private static Action<Control, Control> _setParent;
            private static Action<Control, int> _clientWidthWriter;
            private static Action<Control, int> _clientHeightWriter;
            private static Func<ArrangedElementCollection, ArrayList> _innerListReader;
            /// <summary>
            /// Assigned only inside GetInnerListReader, and still null there if the collection has
            /// no "all_controls" field, which is why callers invoke it with ?.Invoke.
            /// </summary>
            private static Action<Control.ControlCollection, Control[]> _allControlsWriter;
            private static Func<long, short, string, KnownColor, Color> _knownColorCtor;

            #region Control flags

            /// <summary>
            /// Bit values passed to Control.SetState/GetState; on the Mono path GetMonoStateField
            /// turns each one into the name of a separate boolean field.
            /// </summary>
            private const int CONTROLSTATE_CREATED = 0x00000001;
            private const int CONTROLSTATE_VISIBLE = 0x00000002;
            private const int CONTROLSTATE_ENABLED = 0x00000004;
            private const int CONTROLSTATE_TABSTOP = 0x00000008;
            private const int CONTROLSTATE_DISPOSING = 0x00001000;
            private static Action<Control, int, bool> _setState;
            private static Func<Control, int, bool> _getState;
            private static Func<Control, int, bool> _getState2;
            #endregion

            #region Exported methods
            internal static void SetVisible(Control control, bool value) {
                SetControlState(control, CONTROLSTATE_VISIBLE, value);
            }
            internal static bool GetVisible(Control control) {
                return GetControlState(control, CONTROLSTATE_VISIBLE);
            }
            internal static void SetCreated(Control control, bool value) {
                SetControlState(control, CONTROLSTATE_CREATED, value);
            }
            internal static bool GetCreated(Control control) {
                return GetControlState(control, CONTROLSTATE_CREATED);
            }
            /// <summary>
            /// Mono's Binding writes to its data source only for a control with a native handle,
            /// which these controls never get (the .NET Framework checks the created flag), and it
            /// does not refresh the other bindings of the value it wrote. There, the control's
            /// change event writes the value and re-reads the bindings of the same binding manager.
            /// </summary>
            internal static void BindOnPropertyChanged(System.Windows.Forms.Binding binding) {
                var control = binding.BindableComponent as Control;
                // The event name is the bound property plus "Changed", so a binding on "Text"
                // looks for "TextChanged"; the result is null when the component is not a Control
                // or has no such event.
                var changed = control == null ? null : TypeDescriptor.GetEvents(control)[binding.PropertyName + "Changed"];
                // Nothing is attached when GetState exists or no change event was found.
                if (HasStateMethods() || changed == null)
                    return;

                // Looked up once per call and captured by the handler below.
                var isBinding = typeof(System.Windows.Forms.Binding).GetField("is_binding", BindingFlags.Instance | BindingFlags.NonPublic);
                // Each call attaches another handler, so binding the same Binding twice writes and
                // re-reads twice per change.
                changed.AddEventHandler(control, new EventHandler((s, e) => {
                    var manager = binding.BindingManagerBase;
                    // Checked on every event rather than at attach time, because the update mode
                    // and manager can change after the handler is added.
                    if (binding.DataSourceUpdateMode != DataSourceUpdateMode.OnPropertyChanged || manager == null || !GetCreated(control))
                        return;

                    isBinding.SetValue(binding, true);
                    binding.WriteValue();
                    // Every other binding in the same manager re-reads its value; the binding that
                    // just wrote is skipped so it does not read back over itself.
                    foreach (System.Windows.Forms.Binding other in manager.Bindings) {
                        if (other != binding)
                            other.ReadValue();
                    }
                }));
            }
            internal static void SetEnabled(Control control, bool value) {
                SetControlState(control, CONTROLSTATE_ENABLED, value);
            }
            internal static bool GetEnabled(Control control) {
                return GetControlState(control, CONTROLSTATE_ENABLED);
            }
            internal static void SetTabStop(Control control, bool value) {
                SetControlState(control, CONTROLSTATE_TABSTOP, value);
            }
            internal static bool GetTabStop(Control control) {
                return GetControlState(control, CONTROLSTATE_TABSTOP);
            }
            internal static void SetDisposing(Control control, bool value) {
                SetControlState(control, CONTROLSTATE_DISPOSING, value);
            }
            internal static void SetTabIndex(Control control, int index) {
                if (DotNETFramework._setTabIndex == null) {
                    // Tries the .NET Framework field name and falls back to Mono's name only when
                    // the first lookup returns null.
                    DotNETFramework._setTabIndex = LambdaUtils.GetFieldWriter<Control, int>("tabIndex") ?? LambdaUtils.GetFieldWriter<Control, int>("tab_index");
                }

                DotNETFramework._setTabIndex.Invoke(control, index);
            }
            internal static int GetTabIndex(Control control) {
                if (DotNETFramework._getTabIndex == null) {
                    DotNETFramework._getTabIndex = LambdaUtils.GetFieldReader<Control, int>("tabIndex") ?? LambdaUtils.GetFieldReader<Control, int>("tab_index");
                }

                return DotNETFramework._getTabIndex.Invoke(control);
            }
            internal static void SetParent(Control control, Control parent) {
                if (DotNETFramework._setParent == null) {
                    DotNETFramework._setParent = LambdaUtils.GetFieldWriter<Control, Control>("parent");
                }

                DotNETFramework._setParent.Invoke(control, parent);
            }
            internal static void SetClientSize(Control control, Size size) {
                // Both writers are rebuilt if either one is missing, so the pair always comes from
                // the same lookup.
                if (_clientHeightWriter == null || _clientWidthWriter == null) {
                    _clientWidthWriter = LambdaUtils.GetFieldWriter<Control, int>("clientWidth");
                    _clientHeightWriter = LambdaUtils.GetFieldWriter<Control, int>("clientHeight");

                    // Mono keeps the client size in a single field.
                    if (_clientWidthWriter == null) {
                        var clientSizeWriter = LambdaUtils.GetFieldWriter<Control, Size>("client_size");
                        // The width writer keeps the current client height and the height writer
                        // takes the width from ClientSize. Because the width is written first,
                        // setting 200x80 on a 100x50 control gives (200,50) and then (200,80).
                        _clientWidthWriter = (c, width) => clientSizeWriter(c, new Size(width, c.ClientSize.Height));
                        _clientHeightWriter = (c, height) => clientSizeWriter(c, new Size(c.ClientSize.Width, height));
                    }
                }

                _clientWidthWriter(control, size.Width);
                _clientHeightWriter(control, size.Height);
            }
            internal static void AddToControls(Control.ControlCollection collection, Control control) {
                if (_innerListReader == null) {
                    // GetInnerListReader also sets _allControlsWriter, so that field is ready
                    // before the ?.Invoke below.
                    _innerListReader = GetInnerListReader();
                }

                // Writes straight into the inner ArrayList, bypassing the collection's own Add.
                // ArrayList.Add accepts a control that is already present, so the caller must
                // avoid duplicates.
                _innerListReader(collection).Add(control);
                _allControlsWriter?.Invoke(collection, null);
            }
            internal static void RemoveFromControls(Control.ControlCollection collection, Control control) {
                if (_innerListReader == null) {
                    _innerListReader = GetInnerListReader();
                }

                // ArrayList.Remove does nothing if the control is not in the list.
                _innerListReader(collection).Remove(control);
                _allControlsWriter?.Invoke(collection, null);
            }
            private static Func<ArrangedElementCollection, ArrayList> GetInnerListReader() {
                // Mono's collection keeps its items in the "list" field and caches them in
                // "all_controls", which must be cleared when the list changes.
                _allControlsWriter = LambdaUtils.GetFieldWriter<Control.ControlCollection, Control[]>("all_controls");
                // Uses the InnerList property when it exists, otherwise Mono's "list" field.
                return LambdaUtils.GetPropertyReader<ArrangedElementCollection, ArrayList>("InnerList")
                    ?? LambdaUtils.GetFieldReader<ArrangedElementCollection, ArrayList>("list");
            }
            internal static Color CreateNamedColor(Color color, string name) {
                if (_knownColorCtor == null) {
                    _knownColorCtor = LambdaUtils.GetConstructor<long, short, string, KnownColor, Color>(typeof(Color));
                }

                // Passes the ARGB value widened to long, the given name and fixed values for the
                // short and KnownColor parameters of the non-public constructor.
                return _knownColorCtor(color.ToArgb(), 10, name, 0);
            }
            internal static void InitSynchronizationContext(Session session) {
                try {
                    // disable instantiation of SynchronizationContext
                    // so we can install our own.
                    WindowsFormsSynchronizationContext.AutoInstall = false;
                    // The AsyncOperationManager setter also makes this the current
                    // SynchronizationContext of the calling thread.
                    AsyncOperationManager.SynchronizationContext = new WisejSynchronizationContext(session);

                } catch (Exception ex) {
                    // A failure is logged and swallowed, so session setup continues with whatever
                    // context the thread already had.
                    LogManager.Log(ex);
                }
            }
            #endregion

            /// <summary>
            /// When policy allows for private reflection, then use the 
            /// internal flags of the control and forms to set/get the flags.
            /// </summary>
            private static void SetControlState(Control control, int flag, bool value) {
                if (DotNETFramework._setState == null) {
                    // The choice is made once, on the first call. Under Mono each call resolves
                    // the field from the flag and sets it as a plain bool.
                    DotNETFramework._setState = HasStateMethods()
                        ? LambdaUtils.GetActionInvoker<Control, int, bool>("SetState")
                        : (c, f, v) => GetMonoStateField(f).SetValue(c, v);
                }

                DotNETFramework._setState.Invoke(control, flag, value);
            }
            private static bool GetControlState(Control control, int flag) {
                if (DotNETFramework._getState == null) {
                    // Mirrors SetControlState: GetState under .NET Framework, otherwise the Mono
                    // field read and cast to bool.
                    DotNETFramework._getState = HasStateMethods()
                        ? LambdaUtils.GetFunctionInvoker<Control, int, bool>("GetState")
                        : (c, f) => (bool)GetMonoStateField(f).GetValue(c);
                }

                return DotNETFramework._getState.Invoke(control, flag);
            }
            /// <summary>
            /// Mono's toolkit has no SetState/GetState: it keeps each flag in its own field.
            /// </summary>
            private static bool HasStateMethods() {
                // Looks for a non-public instance GetState that takes a single int.
                return typeof(Control).GetMethod("GetState", BindingFlags.Instance | BindingFlags.NonPublic, null, new[] { typeof(int) }, null) != null;
            }
            private static FieldInfo GetMonoStateField(int flag) {
                // Any flag that is not one of the first four falls through to "is_disposing", for
                // example CONTROLSTATE_DISPOSING. CONTROLSTATE_VISIBLE (0x2) maps to "is_visible".
                var name =
                    flag == CONTROLSTATE_CREATED ? "is_created" :
                    flag == CONTROLSTATE_VISIBLE ? "is_visible" :
                    flag == CONTROLSTATE_ENABLED ? "is_enabled" :
                    flag == CONTROLSTATE_TABSTOP ? "tab_stop" : "is_disposing";

                return typeof(Control).GetField(name, BindingFlags.Instance | BindingFlags.NonPublic);
            }
            private static bool GetControlState2(Control control, int flag) {
                if (DotNETFramework._getState2 == null) {
                    // Resolved on first use like the other accessors, with no Mono fallback.
                    DotNETFramework._getState2 = LambdaUtils.GetFunctionInvoker<Control, int, bool>("GetState2");
                }

                return DotNETFramework._getState2.Invoke(control, flag);
            }
        }
    }
}
