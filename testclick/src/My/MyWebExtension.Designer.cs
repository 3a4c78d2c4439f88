using Microsoft.VisualBasic.ApplicationServices;
using Microsoft.VisualBasic.CompilerServices;
using Microsoft.VisualBasic.Devices;
using Microsoft.VisualBasic.Logging;
using Microsoft.VisualBasic;
using System.ComponentModel.Design;
using System.Diagnostics;
using System.Web.Security;
using System.Web.UI;
using System.Web;
using System.Web.UI.HtmlControls;
using Wisej.Web;
using System.Runtime.CompilerServices;

namespace testclick.My
{
    [StandardModuleAttribute()]
    [HideModuleName()]
    internal sealed class MyWebExtension
    {

        private static MyProject.ThreadSafeObjectProvider<ServerComputer> s_Computer = new MyProject.ThreadSafeObjectProvider<ServerComputer>();
        internal static ServerComputer Computer
        {
            get
            {
                return s_Computer.GetInstance;
            }
        }

        private static MyProject.ThreadSafeObjectProvider<WebUser> s_User = new MyProject.ThreadSafeObjectProvider<WebUser>();
        internal static WebUser User
        {
            get
            {
                return s_User.GetInstance;
            }
        }

        [HelpKeyword("My.Request")]
        internal static System.Web.HttpRequest Request
        {
            [DebuggerHidden()]
            get
            {
                System.Web.HttpContext context = System.Web.HttpContext.Current;
                if ((context != null))
                {
                    return context.Request;
                }
                return null;
            }
        }

        [HelpKeyword("My.Response")]
        internal static System.Web.HttpResponse Response
        {
            [DebuggerHidden()]
            get
            {
                System.Web.HttpContext context = System.Web.HttpContext.Current;
                if ((context != null))
                {
                    return context.Response;
                }
                return null;
            }
        }

        private static MyProject.ThreadSafeObjectProvider<AspLog> s_Log = new MyProject.ThreadSafeObjectProvider<AspLog>();
        internal static AspLog Log
        {
            get
            {
                return s_Log.GetInstance;
            }
        }
    }
}
