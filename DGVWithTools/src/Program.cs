/*
 * Starts the application by creating and showing the main grid window.
 */
namespace DGVWithTools
{
    using Wisej.Web;


    internal static class Program
    {
        private static void Main()
        {
            var window = new Window1();

            window.Show();
        }
    }
}
