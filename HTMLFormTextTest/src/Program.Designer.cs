using Microsoft.VisualBasic.CompilerServices;
using Wisej.Base;
using Wisej.Web;

namespace HTMLFormTextTest
{
    [StandardModule()]
    internal sealed class Program
    {
        public static void Main()
        {
            var form1 = new Window1();
            form1.Show();
        }
    }
}
