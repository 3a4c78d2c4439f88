using System;
using System.Globalization;
using System.Text;
using System.Windows.Forms;
using Microsoft.Web.WebView2.Core;
using Microsoft.Web.WebView2.WinForms;

namespace Wisej.Design {
	partial class WebBrowserRendererEdge {

		/// <summary>
		/// Provides a method that can encode the script parameters.
		/// </summary>
		public static Func<string, string> EncodeScriptParam { get; set; } = new Func<string, string>(str => {
			// Escapes backslash first so the escapes added for quotes and control characters are
			// not escaped again; the result is meant for a single-quoted JavaScript string.
			return str.Replace("\\", "\\\\").Replace("'", "\\'").Replace("\t", "\\t").Replace("\r", "\\r").Replace("\n", "\\n");
		});

		/// <summary>
		/// Returns the javascript code to execute a javascript method with the specified arguments.
		/// </summary>
		public static string GetScriptForJavascriptMethodWithArgs(string methodName, params Object[] args) {
			var scriptCode = new StringBuilder();
			scriptCode.Append(methodName);
			scriptCode.Append("(");
			if (args.Length > 0) {
				for (var i = 0; i < args.Length; i++) {
					var arg = args[i];
					if (arg == null) {
						scriptCode.Append("null");
					}
					else if (IsNumeric(arg)) {
						scriptCode.Append(Convert.ToString(args[i], CultureInfo.InvariantCulture));
					}
					else if (arg is Boolean) {
						scriptCode.Append(args[i].ToString().ToLowerInvariant());
					}
					else {
						scriptCode.Append("'");
						scriptCode.Append(EncodeScriptParam(arg.ToString()));
						scriptCode.Append("'");
					}
					scriptCode.Append(", ");
				}
				// Removes the trailing ", " after the last argument.
				scriptCode.Remove(scriptCode.Length - 2, 2);
			}

			scriptCode.Append(");");
			return scriptCode.ToString();
		}

		/// <summary>
		/// Returns true if the object is a number.
		/// </summary>
		private static bool IsNumeric(object value) {
			// Char is not listed, so a char argument is emitted as a quoted string.
			return value is sbyte
						|| value is byte
						|| value is short
						|| value is ushort
						|| value is int
						|| value is uint
						|| value is long
						|| value is ulong
						|| value is float
						|| value is double
						|| value is decimal;
		}

	}
}
