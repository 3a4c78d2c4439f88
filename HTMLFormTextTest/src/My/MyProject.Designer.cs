namespace HTMLFormTextTest.My
{
    [Microsoft.VisualBasic.HideModuleName()]
    [Microsoft.VisualBasic.CompilerServices.StandardModule()]
    [System.CodeDom.Compiler.GeneratedCode("MyTemplate", "11.0.0.0")]
    internal sealed class MyProject
    {
        [System.Runtime.InteropServices.ComVisible(false)]
        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
        internal sealed class ThreadSafeObjectProvider<T>
            where T : new()
        {
            private readonly Microsoft.VisualBasic.MyServices.Internal.ContextValue<T> m_Context = new Microsoft.VisualBasic.MyServices.Internal.ContextValue<T>();

            internal T GetInstance
            {
                [System.Diagnostics.DebuggerHidden()]
                get
                {
                    T Instance = m_Context.Value;
                    if (Instance == null)
                    {
                        Instance = new T();
                        m_Context.Value = Instance;
                    }

                    return Instance;
                }
            }

            [System.Diagnostics.DebuggerHidden()]
            [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
            public ThreadSafeObjectProvider()
            {
            }
        }
    }
}
