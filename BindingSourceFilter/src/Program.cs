/*
 * Entry point that creates the main Window1 form and shows it.
 */
using Microsoft.VisualBasic;

namespace BindingSourceFilter
{
    static class Program
    {
        public static void Main() {
            var window1 = new Window1();
			window1.Show();
        }
    }
}
