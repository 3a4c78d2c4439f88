/*
 * Exposes lazily created per-context helper objects and the current web request and response
 * through static properties. Computer, User and Log each have their own ThreadSafeObjectProvider.
 * Its GetInstance builds the object with the parameterless constructor on the first read in a
 * context, then keeps it for later reads in that context. Request and Response hold no state and
 * read HttpContext.Current on every call.
 */
namespace BindingSourceFilter.My
{
    // NOTE: This file is auto-generated; do not modify it directly.
    [global::System.CodeDom.Compiler.GeneratedCode("MyTemplate", "11.0.0.0")]
    [global::Microsoft.VisualBasic.HideModuleName()]
    internal static class MyProject
    {
        [global::System.ComponentModel.EditorBrowsable(global::System.ComponentModel.EditorBrowsableState.Never)]
        [global::System.Runtime.InteropServices.ComVisible(false)]
        internal sealed class ThreadSafeObjectProvider<T> where T : new()
        {
            /// <summary>
            /// Per-context slot for the created instance; every read and write goes through its
            /// Value property, so each context sees its own value.
            /// </summary>
            private readonly global::Microsoft.VisualBasic.MyServices.Internal.ContextValue<T> m_Context;

            internal T GetInstance
            {
                [global::System.Diagnostics.DebuggerHidden()]
                get
                {
                    T value = m_Context.Value;
                    // Casting to object lets the null test compile for an unconstrained T; an
                    // empty slot gives null for reference types, which triggers creation.
                    if ((object)value == null)
                    {
                        value = global::System.Activator.CreateInstance<T>();
                        // Stored so that later reads in the same context return this same instance
                        // instead of building another.
                        m_Context.Value = value;
                    }
                    return value;
                }
            }

            [global::System.Diagnostics.DebuggerHidden()]
            [global::System.ComponentModel.EditorBrowsable(global::System.ComponentModel.EditorBrowsableState.Never)]
            public ThreadSafeObjectProvider()
            {
                m_Context = new global::Microsoft.VisualBasic.MyServices.Internal.ContextValue<T>();
            }
        }
    }

    [global::Microsoft.VisualBasic.HideModuleName()]
    internal static class MyWebExtension
    {
        /// <summary>
        /// Shared provider field; the ServerComputer object itself is created on the first read of
        /// Computer in each context.
        /// </summary>
        private static MyProject.ThreadSafeObjectProvider<global::Microsoft.VisualBasic.Devices.ServerComputer> s_Computer = new MyProject.ThreadSafeObjectProvider<global::Microsoft.VisualBasic.Devices.ServerComputer>();
        internal static global::Microsoft.VisualBasic.Devices.ServerComputer Computer
        {
            get
            {
                return s_Computer.GetInstance;
            }
        }

        private static MyProject.ThreadSafeObjectProvider<global::Microsoft.VisualBasic.ApplicationServices.WebUser> s_User = new MyProject.ThreadSafeObjectProvider<global::Microsoft.VisualBasic.ApplicationServices.WebUser>();
        internal static global::Microsoft.VisualBasic.ApplicationServices.WebUser User
        {
            get
            {
                return s_User.GetInstance;
            }
        }

        [global::System.ComponentModel.Design.HelpKeyword("My.Request")]
        internal static global::System.Web.HttpRequest Request
        {
            [global::System.Diagnostics.DebuggerHidden()]
            get
            {
                // With no current context, such as outside a request, this property returns null,
                // so callers must check.
                global::System.Web.HttpContext Context = global::System.Web.HttpContext.Current;
                if (Context != null) return Context.Request; else return null;
            }
        }

        [global::System.ComponentModel.Design.HelpKeyword("My.Response")]
        internal static global::System.Web.HttpResponse Response
        {
            [global::System.Diagnostics.DebuggerHidden()]
            get
            {
                global::System.Web.HttpContext Context = global::System.Web.HttpContext.Current;
                // Same rule as Request: null when no HttpContext is current.
                if (Context != null) return Context.Response; else return null;
            }
        }

        private static MyProject.ThreadSafeObjectProvider<global::Microsoft.VisualBasic.Logging.AspLog> s_Log = new MyProject.ThreadSafeObjectProvider<global::Microsoft.VisualBasic.Logging.AspLog>();
        // NOTE: The custom AspLog object can be accessed programmatically by calling:
        // Log.WriteEntry(message as String, severity as TraceEventType, logName as String)
        internal static global::Microsoft.VisualBasic.Logging.AspLog Log
        {
            get
            {
                return s_Log.GetInstance;
            }
        }
    }
}
