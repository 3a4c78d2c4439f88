/*
 * Sets MyDesktop as the application desktop, then creates and shows Window1, whose Load handler
 * opens Child1 inside it.
 */
using System.Runtime.CompilerServices;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;


using Microsoft.VisualBasic;
using Microsoft.VisualBasic.ApplicationServices;
using Microsoft.VisualBasic.CompilerServices;
using Wisej.Base;
using Wisej.Core;
using Wisej.Web;


namespace testclick
{
    [StandardModule()]
    internal sealed class Program
    {
        public static void Main()
        {
            Wisej.Web.Application.Desktop = new MyDesktop();
            var frm = new Window1();
            frm.Show();
        }
    }
}
