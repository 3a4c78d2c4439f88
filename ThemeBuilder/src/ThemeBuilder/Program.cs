using System;
using System.Windows.Forms;

namespace Wisej.ThemeBuilder
{
	static class Program
	{
		/// <summary>
		/// Starts the theme builder; the first argument, if any, is the theme file to open.
		/// </summary>
		[STAThread]
		static void Main()
		{
			Application.EnableVisualStyles();
			Application.SetCompatibleTextRenderingDefault(false);
			Application.Run(new ThemeBuilder());
		}
	}
}
