/*
 * Supplies a lazily created instance of T through ThreadSafeObjectProvider, which keeps the object
 * in a ContextValue and builds it with the parameterless constructor the first time GetInstance
 * finds no stored value.
 */
using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Diagnostics;
using System.Runtime.InteropServices;
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;
using Microsoft.VisualBasic.MyServices.Internal;

namespace WebApplication1.My
{
    [HideModuleName(), StandardModule(), GeneratedCode("MyTemplate", "11.0.0.0")]
    sealed class MyProject
    {
        [EditorBrowsable(EditorBrowsableState.Never)]
        [ComVisible(false)]
        internal sealed class ThreadSafeObjectProvider<T> where T : new()
        {
            readonly ContextValue<T> m_Context;

            internal T GetInstance
            {
                [DebuggerHidden()]
                get
                {
                    // A null read means nothing is stored yet, so a new instance is built and
                    // written back, and later reads return that same object instead of building
                    // another.
                    T value = m_Context.Value;
                    if (value == null)
                    {
                        value = new T();
                        m_Context.Value = value;
                    }
                    return value;
                }
            }

            [DebuggerHidden(), EditorBrowsable(EditorBrowsableState.Never)]
            public ThreadSafeObjectProvider()
            {
                m_Context = new ContextValue<T>();
            }
        }
    }
}
