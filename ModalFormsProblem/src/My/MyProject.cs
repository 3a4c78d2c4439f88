/*
 * Holds a generic provider that lazily creates one T per holder value. GetInstance reads the value
 * stored in m_Context, creates and stores a new T when that value is null, and returns it. Warning
 * 1591 (missing XML doc comments) is suppressed for this block and restored at the end.
 */
#pragma warning disable 1591

namespace ModalFormsProblem.My {
    using Microsoft.VisualBasic;
    using System.Runtime.InteropServices;
    
    
    /// <summary>
    ///     Provides access to the VB.NET development environment
    /// </summary>
    [global::Microsoft.VisualBasic.HideModuleName()]
    [global::Microsoft.VisualBasic.CompilerServices.StandardModule()]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("MyTemplate", "11.0.0.0")]
    internal sealed class MyProject {
        /// <summary>
        ///     Provides thread-safe access to the specified object.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsable(global::System.ComponentModel.EditorBrowsableState.Never)]
        [global::System.Diagnostics.DebuggerNonUserCode()]
        [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("MyTemplate", "11.0.0.0")]
        [ComVisible(false)]
        internal sealed class ThreadSafeObjectProvider<T> where T : new () {
            /// <summary>
            /// Created once in the constructor and never reassigned, so every GetInstance call
            /// reads and writes the same holder.
            /// </summary>
            private readonly global::Microsoft.VisualBasic.MyServices.Internal.ContextValue<T> m_Context;
            
            internal T GetInstance {
                [global::System.Diagnostics.DebuggerHidden()]
                get {
                    T Instance = this.m_Context.Value;
                    // A null read means nothing has been stored yet; writing the new T back makes
                    // later reads return that same object instead of creating another.
                    if ((Instance == null)) {
                        Instance = new T();
                        this.m_Context.Value = Instance;
                    }
                    return Instance;
                }
            }
            
            [global::System.Diagnostics.DebuggerHidden()]
            [global::System.ComponentModel.EditorBrowsable(global::System.ComponentModel.EditorBrowsableState.Never)]
            public ThreadSafeObjectProvider() {
                this.m_Context = new global::Microsoft.VisualBasic.MyServices.Internal.ContextValue<T>();
            }
        }
    }
}

#pragma warning restore 1591
