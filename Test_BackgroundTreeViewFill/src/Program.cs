/*
 * Sets Page1 as the application's main page at startup.
 */
using Wisej.Base;
using Wisej.Web;

namespace Test_BackgroundTreeViewFill
{
    static class Program
    {
        static void Main()
        {
            Application.MainPage = new Page1();
        }
    }
}
