using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;
using System.CodeDom.Compiler;
using System.ComponentModel.Design;
using System.Diagnostics;
using System.Web;

namespace HTMLFormTextTest.My
{
    [StandardModule]
    [HideModuleName()]
    internal sealed class MyWebExtension
    {
        private static MyProject.ThreadSafeObjectProvider<Microsoft.VisualBasic.Devices.ServerComputer> s_Computer = new MyProject.ThreadSafeObjectProvider<Microsoft.VisualBasic.Devices.ServerComputer>();

        internal static Microsoft.VisualBasic.Devices.ServerComputer Computer
        {
            get
            {
                return s_Computer.GetInstance;
            }
        }

        private static MyProject.ThreadSafeObjectProvider<Microsoft.VisualBasic.ApplicationServices.WebUser> s_User = new MyProject.ThreadSafeObjectProvider<Microsoft.VisualBasic.ApplicationServices.WebUser>();

        internal static Microsoft.VisualBasic.ApplicationServices.WebUser User
        {
            get
            {
                return s_User.GetInstance;
            }
        }

        [HelpKeyword("My.Request")]
        internal static HttpRequest Request
        {
            [DebuggerHidden()]
            get
            {
                HttpContext Current = HttpContext.Current;
                if (Current is null)
                {
                    return default;
                }

                return Current.Request;
            }
        }

        [HelpKeyword("My.Response")]
        internal static HttpResponse Response
        {
            [DebuggerHidden()]
            get
            {
                HttpContext Current = HttpContext.Current;
                if (Current is null)
                {
                    return default;
                }

                return Current.Response;
            }
        }

        private static MyProject.ThreadSafeObjectProvider<Microsoft.VisualBasic.Logging.AspLog> s_Log = new MyProject.ThreadSafeObjectProvider<Microsoft.VisualBasic.Logging.AspLog>();

        internal static Microsoft.VisualBasic.Logging.AspLog Log
        {
            get
            {
                return s_Log.GetInstance;
            }
        }
    }
}
