/*
 * Entry point creates a Window1 and shows it; the enum names the two selectable languages.
 */
using Wisej.Web;

namespace WiseJComboBug
{
    public enum LanguageEnum
    {
        Language1,
        Language2,
    }

    static class Program
    {
        static void Main()
        {
            var form = new Window1();
            form.Show();

        }
    }
}
