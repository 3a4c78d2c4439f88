namespace SessionTest2.My
{
    using Microsoft.VisualBasic;
    using Microsoft.VisualBasic.ApplicationServices;
    using Microsoft.VisualBasic.CompilerServices;
    using Microsoft.VisualBasic.Logging;
    using Microsoft.VisualBasic.MyServices.Internal;
    using System.Diagnostics;
    using System.Windows.Forms;
    using System.Runtime.InteropServices;
    using System.Configuration;
    using System.Web;
    using System.Web.Configuration;
    using System.ComponentModel;
    using System.Diagnostics.CodeAnalysis;
    
    [Microsoft.VisualBasic.CompilerServices.StandardModuleAttribute()]
    [Microsoft.VisualBasic.HideModuleNameAttribute()]
    [System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal sealed class MyWebExtension
    {
        
        private static MyProject.ThreadSafeObjectProvider<Microsoft.VisualBasic.Devices.ServerComputer> s_Computer = new MyProject.ThreadSafeObjectProvider<Microsoft.VisualBasic.Devices.ServerComputer>();

        private static MyProject.ThreadSafeObjectProvider<Microsoft.VisualBasic.ApplicationServices.WebUser> s_User = new MyProject.ThreadSafeObjectProvider<Microsoft.VisualBasic.ApplicationServices.WebUser>();
        
        private static MyProject.ThreadSafeObjectProvider<Microsoft.VisualBasic.Logging.AspLog> s_Log = new MyProject.ThreadSafeObjectProvider<Microsoft.VisualBasic.Logging.AspLog>();
        
        internal static Microsoft.VisualBasic.Devices.ServerComputer Computer
        {
            get
            {
                return MyWebExtension.s_Computer.GetInstance;
            }
        }
        
        internal static Microsoft.VisualBasic.ApplicationServices.WebUser User
        {
            get
            {
                return MyWebExtension.s_User.GetInstance;
            }
        }
        
        [System.ComponentModel.Design.HelpKeywordAttribute("My.Request")]
        [System.Diagnostics.DebuggerHidden()]
        internal static System.Web.HttpRequest Request
        {
            get
            {
                System.Web.HttpContext currentContext = System.Web.HttpContext.Current;
                if ((currentContext != null))
                {
                    return currentContext.Request;
                }
                else
                {
                    return null;
                }
            }
        }
        
        [System.ComponentModel.Design.HelpKeywordAttribute("My.Response")]
        [System.Diagnostics.DebuggerHidden()]
        internal static System.Web.HttpResponse Response
        {
            get
            {
                System.Web.HttpContext currentContext = System.Web.HttpContext.Current;
                if ((currentContext != null))
                {
                    return currentContext.Response;
                }
                else
                {
                    return null;
                }
            }
        }
        
        internal static Microsoft.VisualBasic.Logging.AspLog Log
        {
            get
            {
                return MyWebExtension.s_Log.GetInstance;
            }
        }
    }
}

namespace SessionTest2.My
{
    using Microsoft.VisualBasic;
    using Microsoft.VisualBasic.ApplicationServices;
    using Microsoft.VisualBasic.CompilerServices;
    using Microsoft.VisualBasic.Logging;
    using Microsoft.VisualBasic.MyServices.Internal;
    using System.Diagnostics;
    using System.Windows.Forms;
    using System.Runtime.InteropServices;
    using System.Configuration;
    using System.Web;
    using System.Web.Configuration;
    using System.ComponentModel;
    using System.Diagnostics.CodeAnalysis;
    
    internal sealed partial class MySettings : global::System.Configuration.ApplicationSettingsBase
    {
        
        private static MySettings defaultInstance = ((MySettings)(global::System.Configuration.ApplicationSettingsBase.Synchronized(new MySettings())));
    }
}

namespace SessionTest2.My
{
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.VisualStudio.Editors.SettingsDesigner.SettingsSingleFileGenerator", "12.0.0" +
        ".0")]
    [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
    internal sealed partial class MySettings : global::System.Configuration.ApplicationSettingsBase
    {
        
        public MySettings()
        {
        }
        
        public static MySettings Default
        {
            get
            {
                return defaultInstance;
            }
        }
    }
}

namespace SessionTest2.My
{
    using System.Diagnostics;
    using System.Runtime.InteropServices;
    using System.Web;
    
    [global::Microsoft.VisualBasic.CompilerServices.StandardModuleAttribute()]
    [global::Microsoft.VisualBasic.HideModuleNameAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("MyTemplate", "11.0.0.0")]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    internal sealed class MyProject
    {
        
        [ComVisible(false)]
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Never)]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
        internal sealed class ThreadSafeObjectProvider<T> where T : new()
        {
            
            private readonly global::Microsoft.VisualBasic.MyServices.Internal.ContextValue<T> m_Context;
            
            [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Never)]
            [global::System.Diagnostics.DebuggerHidden()]
            public ThreadSafeObjectProvider()
            {
                this.m_Context = new global::Microsoft.VisualBasic.MyServices.Internal.ContextValue<T>();
            }
            
            internal T GetInstance
            {
                [global::System.Diagnostics.DebuggerHidden()]
                get
                {
                    T obj = this.m_Context.Value;
                    if ((obj == null))
                    {
                        obj = new T();
                        this.m_Context.Value = obj;
                    }
                    return obj;
                }
            }
        }
    }
}
