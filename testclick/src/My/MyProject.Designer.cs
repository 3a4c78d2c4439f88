using System;
using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Diagnostics;
using Wisej.Web;
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;
using Microsoft.VisualBasic.MyServices.Internal;
using System.Runtime.CompilerServices;

namespace testclick.My
{
    [StandardModule()]
    [CompilerGenerated()]
    [GeneratedCode("MyTemplate", "11.0.0.0")]
    [HideModuleName()]
    internal sealed class MyProject
    {

        [System.Runtime.InteropServices.ComVisible(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        internal sealed class ThreadSafeObjectProvider<T> where T : new()
        {
            readonly ContextValue<T> m_Context = new ContextValue<T>();

            internal T GetInstance
            {
                [DebuggerHidden()]
                get
                {
                    T Value = m_Context.Value;
                    if (Value == null)
                    {
                        Value = (T)Activator.CreateInstance(typeof(T));
                        m_Context.Value = Value;
                    }
                    return Value;
                }
            }
        }
    }
}
