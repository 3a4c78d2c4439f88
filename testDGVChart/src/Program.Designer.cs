namespace testDGVChart
{
	[global::Microsoft.VisualBasic.CompilerServices.StandardModule()]
	internal sealed class Program
	{
		public static void Main()
		{
			var form = new testDGVChart.Window1();
			form.LoadData();
			form.Show((global::System.Action<global::Wisej.Web.Form, global::Wisej.Web.DialogResult>)null);
		}
	}
}
