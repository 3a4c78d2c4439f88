namespace testDGVChart.My
{
	[global::Microsoft.VisualBasic.CompilerServices.StandardModule()]
	[global::Microsoft.VisualBasic.HideModuleName()]
	internal sealed class MyWebExtension
	{
		static MyProject.ThreadSafeObjectProvider<global::Microsoft.VisualBasic.Devices.ServerComputer> s_Computer = new MyProject.ThreadSafeObjectProvider<global::Microsoft.VisualBasic.Devices.ServerComputer>();
		internal static global::Microsoft.VisualBasic.Devices.ServerComputer Computer
		{
			get
			{
				return s_Computer.GetInstance;
			}
		}

		static MyProject.ThreadSafeObjectProvider<global::Microsoft.VisualBasic.ApplicationServices.WebUser> s_User = new MyProject.ThreadSafeObjectProvider<global::Microsoft.VisualBasic.ApplicationServices.WebUser>();
		internal static global::Microsoft.VisualBasic.ApplicationServices.WebUser User
		{
			get
			{
				return s_User.GetInstance;
			}
		}

		[global::System.ComponentModel.Design.HelpKeyword("My.Request")]
		internal static global::System.Web.HttpRequest Request
		{
			[global::System.Diagnostics.DebuggerHidden()]
			get
			{
				global::System.Web.HttpContext current = global::System.Web.HttpContext.Current;
				if ((object)current != null)
				    return current.Request;
				return null;
			}
		}
		[global::System.ComponentModel.Design.HelpKeyword("My.Response")]
		internal static global::System.Web.HttpResponse Response
		{
			[global::System.Diagnostics.DebuggerHidden()]
			get
			{
				global::System.Web.HttpContext current = global::System.Web.HttpContext.Current;
				if ((object)current != null)
				    return current.Response;
				return null;
			}
		}

		static MyProject.ThreadSafeObjectProvider<global::Microsoft.VisualBasic.Logging.AspLog> s_Log = new MyProject.ThreadSafeObjectProvider<global::Microsoft.VisualBasic.Logging.AspLog>();
		internal static global::Microsoft.VisualBasic.Logging.AspLog Log
		{
			get
			{
				return s_Log.GetInstance;
			}
		}

	}
}
