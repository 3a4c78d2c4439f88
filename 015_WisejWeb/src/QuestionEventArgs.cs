using System;
namespace Wisej.Web
{
	/// <summary>
	/// Provides the answer to a question posed by an event.
	/// </summary>
	public class QuestionEventArgs : EventArgs
	{
		/// <summary>
		/// Response starts as false unless a handler sets it. The setter is public so handlers can
		/// give the answer.
		/// </summary>
		public QuestionEventArgs()
		{
		}

		public QuestionEventArgs(bool response)
		{
			Response = response;
		}

		/// <summary>
		/// Gets or sets the response to the question.
		/// </summary>
		public bool Response { get; set; }
	}
}
