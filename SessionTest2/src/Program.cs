/*
 * Starts the Wisej application by installing MyDesktop as the desktop, then creating and showing
 * Window1.
 */
using System.Web;
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;
using Wisej;
using Wisej.Base;
using Wisej.Web;

namespace SessionTest2
{
    [StandardModule]
    internal sealed class Program
    {
        public static void Main()
        {
            Wisej.Web.Application.Desktop = new MyDesktop();
            var mainForm = new Window1();
            // Showing Window1 fires its Load handler, which stores the session's UserCode.
            mainForm.Show();
        }
    }
}
