using System;
using System.ComponentModel;

namespace Wisej.Web
{
	/// <summary>
	/// Provides data for the <see cref="Control.Question"/> event.
	/// </summary>
	[EditorBrowsable(EditorBrowsableState.Never)]
	public class QuestionEventArgs : System.EventArgs
	{
		public QuestionEventArgs()
		{
		}

		public QuestionEventArgs(bool response)
		{
			// The response can be set afterwards, so a handler may change the answer.
			this.Response = response;
		}

		//*********************************************************************/
		/// <summary>
		/// Gets the response.
		/// </summary>
		public bool Response { get; set; }
	}
}
