/*
 * Exposes the My.Computer, My.User, My.Log, My.Request and My.Response entry points for a web
 * application. Computer, User and Log each come from a static ThreadSafeObjectProvider field, so
 * the first read creates the object and later reads return the stored one. Request and Response
 * keep nothing and are read from HttpContext.Current on every access.
 */
using System.ComponentModel.Design;
using System.Diagnostics;
using System.Web;
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.ApplicationServices;
using Microsoft.VisualBasic.CompilerServices;
using Microsoft.VisualBasic.Devices;
using WebApplication1.My;

namespace WebApplication1.My
{
    [HideModuleName(), StandardModule()]
    sealed class MyWebExtension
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
        internal static HttpRequest Request
        {
            [DebuggerHidden()]
            get
            {
                // When no request context is current, HttpContext.Current is null and this
                // property returns null rather than throwing, so callers must check the result
                // before using it.
                HttpContext context = HttpContext.Current;
                if (context != null)
                    return context.Request;
                return null;
            }
        }

        [HelpKeyword("My.Response")]
        internal static HttpResponse Response
        {
            [DebuggerHidden()]
            get
            {
                // Follows the same null rule as Request: with no current context the Response is
                // null.
                HttpContext context = HttpContext.Current;
                if (context != null)
                    return context.Response;
                return null;
            }
        }

        private static MyProject.ThreadSafeObjectProvider<global::Microsoft.VisualBasic.Logging.AspLog> s_Log = new MyProject.ThreadSafeObjectProvider<global::Microsoft.VisualBasic.Logging.AspLog>();

        internal static global::Microsoft.VisualBasic.Logging.AspLog Log
        {
            get
            {
                return s_Log.GetInstance;
            }
        }
    }
}
