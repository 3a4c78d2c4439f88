using System;
using System.ComponentModel;
using System.Diagnostics;

namespace Wisej.Core
{
	/// <summary>
	/// LogManager is used internally to stash application events on behalf of an application.
	/// </summary>
	[EditorBrowsable(EditorBrowsableState.Never)]
	public static class LogManager
	{
		/// <summary>
		/// Stash an exception in the application diagnostics.
		/// </summary>
		public static void Log(Exception ex)
		{
			if (ex == null)
				return;

			// Only the innermost exception's type and message are logged. Outer wrappers and stack
			// traces are left out.
			ex = ex.GetBaseException();
			Trace.TraceError(Timestamp("{0}: {1}"), ex.GetType().FullName, ex.Message);
		}

		/// <summary>
		/// Stash an message in the application diagnostics.
		/// </summary>
		public static void Log(string message, params object[] args)
		{
			if (String.IsNullOrEmpty(message))
				return;

			// The message is used as a composite format string with args, so literal braces must
			// be doubled. A null or empty message logs nothing.
			Trace.TraceInformation(Timestamp(message), args);
		}



		/// <summary>
		/// Stash a debug message in the application diagnostics.
		/// </summary>
		[Conditional("DEBUG")]
		internal static void Debug(string message, params object[] args)
		{

			if (String.IsNullOrEmpty(message))
				return;

			Trace.TraceInformation(Timestamp(message), args);
		}

		/// <summary>
		/// Logs a debug message if a condition is met.
		/// </summary>
		[Conditional("DEBUG")]
		internal static void DebugIf(bool condition, string message, params object[] args)
		{
			// The condition is tested first, and an empty message still logs nothing when it
			// holds.
			if (condition)
			{
				if (String.IsNullOrEmpty(message))
					return;

				Trace.TraceInformation(Timestamp(message), args);
			}
		}

		/// <summary>
		/// Returns the message with a timestamp.
		/// </summary>
		private static string Timestamp(string message)
		{
			// ISO 8601 round-trip format.
			return (DateTime.UtcNow.ToString("O") + ": " + message);
		}
	}

}
