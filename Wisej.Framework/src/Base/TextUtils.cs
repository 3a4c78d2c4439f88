namespace Wisej.Base;

using System;
using System.Drawing;
using System.Globalization;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading.Tasks;

using Wisej.Core;
using Wisej.Web;

/// <summary>
///  Miscellaneous text and font related utility functions
/// </summary>
[ApiCategory("General")]
public static class TextUtils {

	#region Text

	#region Escape text

	// Escapes html chars, and optionally translates non HTML strings that have &'s in them
	// Ampersands "&" typically are converted to either "&amp;" or "&lt;u&gt;".  For example, this function translates "Cats & Dogs"
	// to be "Cats &amp; Dogs".  Useful for escaping html controls such as Datagrid column headers and button text, etc.
	//
	// Parameters -
	// allowHTML - when TRUE, will not escape HTML brackets
	// useMnemonic - when TRUE, &'s are translated to underlines or &amp;'amps.
	// translateNewLines - when TRUE, "\r", "\r\n", "\n" are converted to <br/>; when allowHTML is TRUE only if the text has no '<'
	/// <summary>
	///     Replaces characters in a string that have special meaning in web applications with their entity equivalents and
	///     optionally preserves embedded HTML.
	/// </summary>
	public static string EscapeText(string text, bool allowHtml = false) {
		if (string.IsNullOrEmpty(text))
			return string.Empty;

		return EscapeTextInternal(text, allowHtml, false, false);
	}

	/// <summary>
	///     Replaces characters in a string that have special meaning in web applications with their entity equivalents and
	///     preserves embedded HTML, and optionally translates non HTML strings that have & ampersands in them.
	/// </summary>
	public static string EscapeText(string text, bool allowHtml, bool useMnemonic, bool translateNewLines) {
		if (string.IsNullOrEmpty(text))
			return string.Empty;

		return EscapeTextInternal(text, allowHtml, useMnemonic, translateNewLines);
	}

	/// <summary>
	/// Returns the character associated with the mnemonic (shortcut) for the specified text.
	/// </summary>
	public static string GetMnemonic(string text) {
		return GetMnemonicInternal(text);
	}

	/// <summary>
	///     Returns the size of the specified text.  GenericTypographic.
	/// </summary>
	/// <param name="text">The <see cref="string" /> whose size will be returned.</param>
	/// <param name="font">The <see cref="Font" /> that will be used to measure the text.</param>
	public static Size MeasureText(string text, Font font) {
		return MeasureText(text, font, StringFormat.GenericTypographic);
	}

	/// <summary>
	///     Returns the size of the specified text. An dictated by the specified <see cref="StringFormat" />.
	/// </summary>
	/// <param name="text">The <see cref="string" /> whose size will be returned.</param>
	/// <param name="font">The <see cref="Font" /> that will be used to measure the text.</param>
	/// <param name="format">A dictating <see cref="StringFormat" />.</param>
	public static Size MeasureText(this string text, Font font, StringFormat format) {
		if (font is null)
			throw new ArgumentNullException("font");

		if (string.IsNullOrEmpty(text))
			return Size.Empty;

		font = Wisej.Web.Application.Theme.TranslateFont(font);

		try {
			// Input is capped at MAX_TEXTMEASURE_SIZE characters before measuring, so longer text
			// is sized as if it were cut at 32000 characters.
			if (text.Length > TextUtils.MAX_TEXTMEASURE_SIZE)
				text = text.Substring(0, TextUtils.MAX_TEXTMEASURE_SIZE);

			// Size.Ceiling rounds each fractional dimension up, so 10.2 x 14.7 becomes 11 x 15.
			return Size.Ceiling(MeasureString(text, font, Size.Empty, format));
		}
		catch (Exception e) {
			LogManager.Log(e);
			return Size.Empty;
		}
	}

	/// <summary>
	///     Returns the size of the specified text that fits inside the area specified by the layoutArea parameter.
	/// </summary>
	/// <param name="text">The <see cref="String" /> whose size will be returned.</param>
	/// <param name="font">The <see cref="Font" /> that will be used to measure the text.</param>
	/// <param name="layoutArea"></param>
	public static Size MeasureText(string text, Font font, Size layoutArea) {
		return MeasureText(text, font, layoutArea, StringFormat.GenericTypographic);
	}

	/// <summary>
	///     Returns the size of the specified text that fits inside the area specified by the layoutArea parameter. In
	///     accordance to the specified <see cref="StringFormat" />.
	/// </summary>
	/// <param name="text">The <see cref="String" /> whose size will be returned.</param>
	/// <param name="font">The <see cref="Font" /> that will be used to measure the text.</param>
	/// <param name="layoutArea"></param>
	/// <param name="format">A dictating <see cref="StringFormat" />.</param>
	public static Size MeasureText(this string text, Font font, Size layoutArea, StringFormat format) {
		if (font is null)
			throw new ArgumentNullException("font");

		if (string.IsNullOrEmpty(text))
			return Size.Empty;

		font = Wisej.Web.Application.Theme.TranslateFont(font);

		try {
			if (text.Length > TextUtils.MAX_TEXTMEASURE_SIZE)
				text = text.Substring(0, TextUtils.MAX_TEXTMEASURE_SIZE);

			return Size.Ceiling(MeasureString(text, font, layoutArea, format));
		}
		catch (Exception e) {
			LogManager.Log(e);
			return layoutArea;
		}
	}

	/// <summary>
	/// Measures and returns the rendering size of a piece of text using a specified font.
	/// </summary>
	/// <param name="text">The text to measure.</param>
	/// <param name="allowHtml">Specifies whether the text contains html or not.</param>
	/// <param name="font">The font to use for measurements.</param>
	/// <param name="callback">The callback function invoked when the rendering size is available.</param>
	public static void MeasureText(string text, bool allowHtml, Font font, Action<Size> callback) {
		MeasureText(text, allowHtml, font, 0, callback);
	}

	/// <summary>
	/// Measures and returns the rendering size of a piece of text using a specified font.
	/// </summary>
	/// <param name="text">The text to measure.</param>
	/// <param name="allowHtml">Specifies whether the text contains html or not.</param>
	/// <param name="font">The font to use for measurements.</param>
	/// <param name="width">An optionl constrained width for multiline text.</param>
	/// <returns>Async <see cref="System.Drawing.Size"/> containing the rendering width and height.</returns>
	public static Task<Size> MeasureTextAsync(string text, bool allowHtml, Font font, int width = 0) {
		if (font is null)
			throw new ArgumentNullException("font");

		if (string.IsNullOrEmpty(text))
			return Task.FromResult(Size.Empty);

		// In the async path newlines become <br/>, while the callback overload passes false. The
		// two can measure multi-line text differently.
		text = EscapeTextInternal(text, allowHtml, false, true);

		TaskCompletionSource<Size> tcs = new TaskCompletionSource<Size>();
		// The size comes back from the browser. A null result gives Size.Empty, and missing width
		// or height fields count as 0.
		Application.Call("measureText", (result) => {
			if (result is Exception error) {
				tcs.SetException(error);
			}
			else {
				if (result != null)
					tcs.SetResult(new Size((int)(((dynamic)result).width ?? 0), (int)(((dynamic)result).height ?? 0)));
				else
					tcs.SetResult(Size.Empty);
			}
			return;
		}, text, font, width);

		return tcs.Task;
	}

	/// <summary>
	/// Measures and returns the rendering size of a piece of text using a specified font.
	/// </summary>
	/// <param name="text">The text to measure.</param>
	/// <param name="allowHtml">Specifies whether the text contains html or not.</param>
	/// <param name="font">The font to use for measurements.</param>
	/// <param name="width">An optionl constrained width for multiline text.</param>
	/// <param name="callback">The callback function invoked when the rendering size is available.</param>
	public static void MeasureText(string text, bool allowHtml, Font font, int width, Action<Size> callback) {
		if (callback is null)
			throw new ArgumentNullException("callback");

		if (font is null)
			throw new ArgumentNullException("font");

		if (string.IsNullOrEmpty(text)) {
			callback(Size.Empty);
			return;
		}

		text = EscapeTextInternal(text, allowHtml, false, false);

		Application.Call("measureText", (result) => {
			if (result != null)
				callback(new Size((int)(((dynamic)result).width ?? 0), (int)(((dynamic)result).height ?? 0)));
			else
				callback(Size.Empty);
		}, text, font, width);
	}

	/// <summary>
	/// Defines a method that can be called repetively without the overhead of converting strings.
	/// </summary>
	public static Func<string, Font, Size, StringFormat, SizeF> MeasureString = MeasureStringInternal;

	/// <summary>
	/// Each thread gets its own Graphics, because one instance must not be used from several
	/// threads at once. Since the field is per thread, the lock and the double check only guard
	/// creation.
	/// </summary>
	[ThreadStatic]
	private static Graphics? _deviceContext = null;

	[ThreadStatic]
	private static Bitmap? _deviceBitmap = null;

	private static Graphics DeviceContext {
		get {
			if (_deviceContext is null) {
				lock (_textUtilsLocker) {
					if (_deviceContext is null) {
						// The 1x1 bitmap only provides a measuring surface. It is kept alive for
						// as long as the Graphics that was created from it.
						_deviceBitmap = new Bitmap(1, 1);
						_deviceContext = Graphics.FromImage(_deviceBitmap);
					}
				}
			}
			return _deviceContext;
		}
	}

	#endregion

	#region Convert to string

	/// <summary>
	/// Defines a method that can be called repetively without the overhead of converting strings.
	/// </summary>
	public static Func<object, object, string> ConvertToString = ConvertToStringInternal;

	internal static string ConvertToText(object owner, object value, int maxLength) {
		if (value == null)
			return null;

		string text = TextUtils.ConvertToString(owner, value);
		// maxLength of zero or less means no limit.
		if (maxLength > 0 && text?.Length > maxLength)
			text = text.Substring(0, maxLength);

		return text;
	}

	#endregion

	#region Measure string

	private static SizeF MeasureStringInternal(string text, Font font, Size layoutArea, StringFormat format) {
		// normalize the line feeds to CRLF for correct measurement.
		if (text.IndexOf('\r') > -1)
			text = TextUtils.NormalizeCR.Replace(text, "\r\n");

		var dc = DeviceContext;

		return dc.MeasureString(text, font, layoutArea, format);
	}

	private static string ConvertToStringInternal(object owner, object value) {
		if (value is null)
			return null;

		if (value is string)
			return (string)value;

		// Dates use a fixed invariant format, so the text does not depend on the server culture.
		if (value is DateTime)
			return ((DateTime)value).ToString("yyyy-MM-ddTHH:mm:ss.fff", CultureInfo.InvariantCulture);

		return Convert.ToString(value);
	}

	#endregion

	#region Misc

	internal static string EscapeTextInternal(string text) {
		if (string.IsNullOrEmpty(text))
			return string.Empty;

		// '&' must be replaced before '<' and '>'; otherwise the '&' in the new "&lt;" and "&gt;"
		// would be escaped again.
		if (text.IndexOfAny(HTML_ENCODING_CHARS) > -1)
			text = text.Replace("&", "&amp;").Replace("<", "&lt;").Replace(">", "&gt;");

		return text;
	}

	internal static string EscapeTextInternal(string text, bool allowHtml, bool useMnemonic, bool translateNewLines) {
		if (string.IsNullOrEmpty(text))
			return string.Empty;

		// Mnemonic handling only runs for plain text. Splitting on '&' makes every odd-indexed
		// piece follow an ampersand, so "&&" gives an empty piece that becomes a literal '&'. For
		// example, "Save && E&xit" becomes "Save &amp; E<u>x</u>it".
		if (useMnemonic && !allowHtml) {
			bool doneUnderline = false;
			bool handleMnemonic = false;
			String[] strArray = text.Split('&');
			if (strArray.Length > 1) {
				var sb = new StringBuilder();
				for (int i = 0; i < strArray.Length; i++) {
					if (handleMnemonic) {
						if (strArray[i].Length == 0) {
							sb.Append('&');
						}
						else if (Char.IsWhiteSpace(strArray[i][0])) {
							sb.Append('&');
							sb.Append(EscapeTextInternal(strArray[i]));
							handleMnemonic = !handleMnemonic;
						}
						else if (doneUnderline) {
							sb.Append(EscapeTextInternal(strArray[i]));
						}
						else {
							sb.Append("<u>");
							sb.Append(strArray[i].Substring(0, 1));
							sb.Append("</u>");
							sb.Append(EscapeTextInternal(strArray[i].Substring(1)));
							doneUnderline = true;
						}
					}
					else {
						sb.Append(EscapeTextInternal(strArray[i]));
					}
					// Toggling here, together with the extra toggle on the empty and whitespace
					// branches, keeps the flag in step with the piece parity. An empty piece
					// therefore consumes the next '&' as its pair.
					handleMnemonic = !handleMnemonic;
				}
				// This returns early, so newline translation is never applied when mnemonics were
				// processed.
				return sb.ToString();
			}
		}

		if (!allowHtml) {
			text = EscapeTextInternal(text);

			if (translateNewLines) {
				// "\r\n" is replaced first so that a CRLF pair yields a single <br/> and not two.
				text = text.Replace("\r\n", "<br/>");
				text = text.Replace("\r", "<br/>");
				text = text.Replace("\n", "<br/>");
			}
		}
		else if (translateNewLines) {
			// With HTML allowed, newlines are translated only when the text has no '<'. This
			// avoids inserting <br/> into markup that already controls its own layout.
			if (text.IndexOf('<') < 0) {
				text = text.Replace("\r\n", "<br/>");
				text = text.Replace("\r", "<br/>");
				text = text.Replace("\n", "<br/>");
			}
		}

		return text;
	}

	internal static string ApplyCharacterCasing(string text, CharacterCasing casing) {
		if (casing == CharacterCasing.Normal || string.IsNullOrEmpty(text))
			return text;

		switch (casing) {
			case CharacterCasing.Upper:
				text = text.ToUpper();
				break;

			case CharacterCasing.Lower:
				text = text.ToLower();
				break;

			case CharacterCasing.Capitalize:
				var sb = new StringBuilder();
				// Splitting on single spaces keeps runs of spaces as empty words, and each one
				// gets its space back below. The final Trim removes the trailing space added after
				// the last word, along with any leading or trailing spaces in the input.
				foreach (var word in text.Split(' ')) {
					if (word.Length != 0) {
						if (Char.IsWhiteSpace(word[0]))
							sb.Append(word);
						else {
							sb.Append(Char.ToUpper(word[0]));
							if (word.Length > 1)
								sb.Append(word.Substring(1).ToLower());
						}
					}
					sb.Append(' ');
				}
				text = sb.ToString().Trim();
				break;
		}

		return text;
	}

	internal static string GetMnemonicInternal(string text) {
		if (!string.IsNullOrEmpty(text)) {
			bool handleMnemonic = false;
			String[] strArray = text.Split('&');
			for (int i = 0; i < strArray.Length; i++) {
				// This uses the same pairing rules as EscapeTextInternal: "&&" is a literal, and
				// '&' followed by whitespace is skipped. It returns the first character after the
				// first valid marker, or null when there is none.
				if (handleMnemonic && strArray[i].Length > 0) {
					if (Char.IsWhiteSpace(strArray[i][0]))
						handleMnemonic = !handleMnemonic;
					else
						return strArray[i].Substring(0, 1);
				}
				handleMnemonic = !handleMnemonic;
			}
		}
		return null;
	}

	internal static int GetFontHeight(Font font) {
		var dc = DeviceContext;
		return (int)Math.Ceiling(font.GetHeight(dc));
	}

	#endregion

	#endregion

	#region Fields

	private static object _textUtilsLocker = new object();
	private static Regex NormalizeCR = new Regex(@"(\r\n|\r|\n)", RegexOptions.Compiled);
	private static readonly char[] HTML_ENCODING_CHARS = new char[] { '&', '>', '<' };

	internal const int MAX_TEXTMEASURE_SIZE = 32000;
	#endregion
}
