namespace testDGVChart.My
{
	[global::System.CodeDom.Compiler.GeneratedCodeAttribute("MyTemplate", "11.0.0.0")]
	[global::Microsoft.VisualBasic.HideModuleName()]
	[global::Microsoft.VisualBasic.CompilerServices.StandardModule()]
	internal sealed class MyProject
	{
		[global::System.ComponentModel.EditorBrowsable(global::System.ComponentModel.EditorBrowsableState.Never)]
		[global::System.Runtime.InteropServices.ComVisible(false)]
		internal sealed class ThreadSafeObjectProvider<T> where T : new()
		{
			readonly global::Microsoft.VisualBasic.MyServices.Internal.ContextValue<T> m_Context;

			internal T GetInstance
			{
				[global::System.Diagnostics.DebuggerHidden()]
				get
				{
					T obj = this.m_Context.Value;
					if (ReferenceEquals(obj, null))
					{
						obj = new T();
						this.m_Context.Value = obj;
					}
					return obj;
				}
			}

			[global::System.Diagnostics.DebuggerHidden()]
			[global::System.ComponentModel.EditorBrowsable(global::System.ComponentModel.EditorBrowsableState.Never)]
			public ThreadSafeObjectProvider() : base()
			{
				m_Context = new global::Microsoft.VisualBasic.MyServices.Internal.ContextValue<T>();
			}
		}
	}
}
