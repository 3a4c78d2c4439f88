using Wisej.Web;

namespace TestBinding {
    static class Program {
        /// <summary>
        /// Entry point that creates the page and shows it.
        /// </summary>
        static void Main() {
            var page1 = new Page1();
            page1.Show();
        }
    }
}
