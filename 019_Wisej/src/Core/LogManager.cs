using System;
using System.Diagnostics;

namespace Wisej.Core
{
    /// <summary>
    /// Logs error messages to the configured listeners.
    /// </summary>
    public static class LogManager
    {
        /// <summary>
        /// Logs the exception to the configured listeners.
        /// </summary>
        /// <param name="ex"></param>
        public static void Log(Exception ex)
        {
            if (ex == null)
                return;

            // Only the type name and message are written; the stack trace is not traced.
            Trace.TraceError("{0}: {1}", ex.GetType().FullName, ex.Message);
        }

        /// <summary>
        /// Logs a warning message.
        /// </summary>
        /// <param name="message"></param>
        /// <param name="args"></param>
        public static void Log(string message, params object[] args)
        {
            // Empty messages are dropped so nothing is formatted for them.
            if (String.IsNullOrEmpty(message))
                return;

            // The message is a composite format string, so stray braces in it throw a
            // FormatException when args are applied.
            Trace.TraceWarning(String.Format(message, args));
        }

        /// <summary>
        /// Logs a debugging message.
        /// </summary>
        /// <remarks>This method is compiled only for debug versions of Wisej.</remarks>
        [Conditional("DEBUG")]
        internal static void Debug(string message, params object[] args)
        {
            if (String.IsNullOrEmpty(message))
                return;

            Trace.TraceInformation(message, args);
        }

        /// <summary>
        /// Like Debug, but writes only when condition is true; calls are removed when DEBUG is not
        /// defined.
        /// </summary>
        [Conditional("DEBUG")]
        internal static void DebugIf(bool condition, string message, params object[] args)
        {
            if (condition)
            {
                if (String.IsNullOrEmpty(message))
                    return;

                Trace.TraceInformation(message, args);
            }
        }
    }
}
