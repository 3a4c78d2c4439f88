using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Text;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using System.Windows.Forms;
using Wisej.Core;

namespace Wisej.Base
{
	/// <summary>
	/// Provides text utility functions to process texts on the server.
	/// </summary>
	public static class TextUtils
	{

		// locker for getting the bitmap.
		private static object _textUtilsLocker = new object();

		// used for measuring texts. 
		// every thread has its own instance.
		[ThreadStatic]
		private static Graphics _deviceContext;

		[ThreadStatic]
		private static Bitmap _deviceBitmap;

		/// <summary>
		/// Returns the DeviceContext object for the current thread.
		/// </summary>
		private static Graphics DeviceContext
		{
			get
			{
				if (_deviceContext == null)
				{
					// The field is [ThreadStatic], so each thread sees its own null and creates
					// its own Graphics; the lock only makes the creation itself run one at a time.
					lock (_textUtilsLocker)
					{
						if (_deviceContext == null)
						{
							// A 1x1 bitmap is only needed to create a Graphics for measuring; it
							// is kept, like the Graphics, for the life of the thread.
							_deviceBitmap = new Bitmap(1, 1);
							_deviceContext = Graphics.FromImage(_deviceBitmap);
						}
					}
				}

				return _deviceContext;
			}
		}

		/// <summary>
		/// Escapes the specified text and transforms the newlines to "&lt;BR/&gt;".
		/// </summary>
		/// <param name="text"></param>
		/// <param name="allowHtml"></param>
		/// <returns></returns>
		public static string EscapeText(string text, bool allowHtml = false)
		{
			if (String.IsNullOrEmpty(text))
				return String.Empty;

			return EscapeTextInternal(text, allowHtml, false, false);
		}

		/// <summary>
		/// Escapes the specified text.
		/// </summary>
		/// <param name="text"></param>
		/// <param name="allowHtml">True to encode the "&lt;" and "&gt;" html tags. </param>
		/// <param name="useMnemonic"></param>
		/// <param name="translateNewLines"></param>
		/// <returns></returns>
		public static string EscapeText(string text, bool allowHtml, bool useMnemonic, bool translateNewLines)
		{
			if (String.IsNullOrEmpty(text))
				return String.Empty;

			return EscapeTextInternal(text, allowHtml, useMnemonic, translateNewLines);
		}

		/// <summary>
		/// Gets the mnemonic character from a text with "&amp;" ins.
		/// </summary>
		/// <param name="text"></param>
		/// <returns></returns>
		public static string GeMnemonic(string text)
		{
			return TextUtils.GetMnemonicInternal(text);
		}

		/// <summary>
		/// Measures the specified text using the specified font.
		/// </summary>
		/// <param name="text"></param>
		/// <param name="font"></param>
		/// <returns></returns>
		/// <remarks>Use this method in synchronous contexts. Use <see cref="MeasureTextAsync"/> in asynchronous contexts.</remarks>
		public static Size MeasureText(string text, Font font)
		{
			if (font == null)
				throw new ArgumentNullException("font");

			if (String.IsNullOrEmpty(text))
				return Size.Empty;

			// Theme fonts are replaced by a newly created font, which this method must dispose;
			// any other font is used as given and left to the caller.
			Font newFont = TranslateFont(font, out var mustDispose);

			try
			{
				// temporary fix - https://stackoverflow.com/questions/11412956/what-is-the-maximum-length-of-string-i-can-pass-to-e-graphics-measurestring
				if (text.Length > 32000)
				{
					// Long texts are cut to 32000 characters before measuring, so the size
					// returned for a longer text covers only its first 32000 characters.
					text = text.Substring(0, 32000);
				}

				var size = DeviceContext.MeasureString(text, newFont ?? font);
				return size.ToSize();
			}
			catch (Exception ex)
			{
				LogManager.Log(ex);
				// Measuring errors are logged and reported as an empty size rather than thrown.
				return Size.Empty;
			}
			finally
			{
				if (mustDispose)
					newFont?.Dispose();
			}
		}

		/// <summary>
		/// Measures the specified text using the specified font.
		/// </summary>
		/// <param name="text"></param>
		/// <param name="font"></param>
		/// <param name="layoutArea">Maximum layout area of the text.</param>
		/// <returns></returns>
		/// <remarks>Use this method in synchronous contexts. Use <see cref="MeasureTextAsync"/> in asynchronous contexts.</remarks>
		public static Size MeasureText(string text, Font font, Size layoutArea)
		{
			if (font == null)
				throw new ArgumentNullException("font");

			if (String.IsNullOrEmpty(text))
				return Size.Empty;

			Font newFont = TranslateFont(font, out var mustDispose);

			try
			{
				// temporary fix - https://stackoverflow.com/questions/11412956/what-is-the-maximum-length-of-string-i-can-pass-to-e-graphics-measurestring
				if (text.Length > 32000)
				{
					text = text.Substring(0, 32000);
				}

				var size = DeviceContext.MeasureString(text, newFont ?? font, layoutArea);
				return size.ToSize();
			}
			catch (Exception ex)
			{
				LogManager.Log(ex);
				// On error the whole layout area is returned as the size, unlike the overload
				// without a layout area, which returns an empty size.
				return layoutArea;
			}
			finally
			{
				if (mustDispose)
					newFont?.Dispose();
			}
		}

		#region Measuring in the client

		/// <summary>
		/// Measures the specified text using the specified font.
		/// </summary>
		/// <param name="text"></param>
		/// <param name="allowHtml"></param>
		/// <param name="font"></param>
		/// <param name="callback"></param>
		public static void MeasureText(
			string text,
			bool allowHtml,
			Font font,
			Action<Size> callback)
		{
			MeasureText(text, allowHtml, font, 0, callback);
		}

		/// <summary>
		/// Measures the specified text using the specified font.
		/// </summary>
		/// <param name="text"></param>
		/// <param name="allowHtml"></param>
		/// <param name="font"></param>
		/// <param name="width">Maximum width for wrapping the text or 0.</param>
		public static Task<Size> MeasureTextAsync(string text,
			bool allowHtml,
			Font font,
			int width = 0)
		{
			if (font == null)
				throw new ArgumentNullException("font");

			if (String.IsNullOrEmpty(text))
				return Task.FromResult(Size.Empty); ;

			text = TextUtils.EscapeTextInternal(text, allowHtml, false, false);

			var tcs = new TaskCompletionSource<Size>();

			// The text is measured in the browser, so the task completes only when the client
			// answers; an Exception result faults the task, and a null result gives an empty size.
			ApplicationBase.Call("measureText", new Action<dynamic>((result) =>
			 {
				 // set the exception.
				 if (result is Exception)
				 {
					 tcs.SetException((Exception)result);
					 return;
				 }

				 // set the result.
				 if (result != null)
				 {
					 // Missing width or height values in the client reply are taken as 0.
					 tcs.SetResult(
						 new System.Drawing.Size(
							 result.width ?? 0,
							 result.height ?? 0));
				 }
				 else
					 tcs.SetResult(Size.Empty);
			 }),
			  new object[] { text, font, width });

			return tcs.Task;
		}

		/// <summary>
		/// Measures the specified text using the specified font.
		/// </summary>
		/// <param name="text"></param>
		/// <param name="allowHtml"></param>
		/// <param name="font"></param>
		/// <param name="width">Maximum width for wrapping the text or 0.</param>
		/// <param name="callback"></param>
		public static void MeasureText(
			string text,
			bool allowHtml,
			Font font,
			int width,
			Action<Size> callback)
		{
			if (callback == null)
				throw new ArgumentNullException("callback");

			if (font == null)
				throw new ArgumentNullException("font");

			if (String.IsNullOrEmpty(text))
			{
				callback(Size.Empty);
				return;
			}

			text = TextUtils.EscapeTextInternal(text, allowHtml, false, false);

			// Unlike MeasureTextAsync, an Exception result has no branch of its own: it is not
			// null, so it reaches the width and height lookup.
			ApplicationBase.Call("measureText", new Action<dynamic>((result) =>
			{
				if (result != null)
				{
					callback(
						new System.Drawing.Size(
							result.width ?? 0,
							result.height ?? 0));
				}
				else
					callback(Size.Empty);
			}),
			  new object[] { text, font, width });
		}

		#endregion

		#region Character Casing

		/// <summary>
		/// Applies the character casing to the source string and returns the results.
		/// </summary>
		/// <param name="text"></param>
		/// <param name="casing">0 = normal, 1 = upper, 2 = lower, 3 = title.</param>
		/// <returns></returns>
		internal static string ApplyCharacterCasing(string text, int casing)
		{
			// Casing values outside 0 to 3 fall through every branch and return the text
			// unchanged.
			if (casing == 0 || String.IsNullOrEmpty(text))
				return text;

			if (casing == 1)
				text = text.ToUpper();
			else if (casing == 2)
				text = text.ToLower();
			else if (casing == 3)
			{
				// Splits on single spaces only: runs of spaces give empty items that still add a
				// space, so inner spacing is kept, while leading and trailing spaces are lost to
				// the final Trim.
				StringBuilder sb = new StringBuilder();
				var items = text.Split(' ');

				foreach (var item in items)
				{
					if (item.Length > 0)
					{
						// An item can start with a tab or other non-space whitespace; it is
						// appended unchanged, so the word after it keeps its original casing.
						if (Char.IsWhiteSpace(item[0]))
							sb.Append(item);
						else
						{
							sb.Append(Char.ToUpper(item[0]));
							if (item.Length > 1)
								sb.Append(item.Substring(1).ToLower());
						}
					}
					sb.Append(' ');
				}

				// Trim removes the trailing space added after the last item, and also any leading
				// or trailing whitespace the input had.
				text = sb.ToString().Trim();
			}

			return text;
		}

		#endregion

		#region Html Substitutions

		/// <summary>
		/// Translates special html characters to html entities.
		/// </summary>
		/// <param name="text"></param>
		/// <returns></returns>
		internal static string EscapeTextInternal(string text)
		{
			if (String.IsNullOrEmpty(text))
				return String.Empty;

			text = text.Replace("<", "&lt;").Replace(">", "&gt;");

			return text;
		}

		/// <summary>
		/// Encodes special html characters, translates newlines and adds the &lt;u&gt; tags when looking for the mnemonic character.
		/// </summary>
		/// <param name="text"></param>
		/// <param name="allowHtml"></param>
		/// <param name="useMnemonic"></param>
		/// <param name="translateNewLines"></param>
		/// <returns></returns>
		internal static string EscapeTextInternal(string text, bool allowHtml, bool useMnemonic, bool translateNewLines)
		{
			if (String.IsNullOrEmpty(text))
				return String.Empty;

			// process the mnemonic.
			if (useMnemonic && allowHtml == false)
			{
				// Only the first '&' is examined; if it doesn't mark a mnemonic (for example "&&"
				// or "& "), no later '&' is tried and the text is escaped as a whole.
				int index = text.IndexOf('&');
				if (index > -1
					&& index < text.Length - 1
					&& text[index + 1] != '&'
					&& Char.IsWhiteSpace(text[index + 1]) == false)
				{
					// The two parts around the mnemonic are escaped separately and the '&' is
					// dropped, so "Sa&ve" becomes "Sa<u>v</u>e". This branch returns early, so new
					// lines are never translated when a mnemonic is found.
					text =
						TextUtils.EscapeTextInternal(text.Substring(0, index)) +
						"<u>" + text[index + 1] + "</u>" +
						TextUtils.EscapeTextInternal(text.Substring(index + 2));

					return text;
				}
			}

			// escape the special html characters.
			if (allowHtml == false)
			{
				text = TextUtils.EscapeTextInternal(text);

				if (translateNewLines)
					text = text.Replace(Environment.NewLine, "<br/>");
			}
			else if (translateNewLines && !text.Contains("<"))
				text = text.Replace(Environment.NewLine, "<br/>");

			return text;
		}

		/// <summary>
		/// Returns the character in the text that is preceded by the '&amp;' character.
		/// </summary>
		/// <param name="text"></param>
		/// <returns></returns>
		internal static string GetMnemonicInternal(string text)
		{
			if (!String.IsNullOrEmpty(text))
			{
				int index = text.IndexOf('&');
				if (index > -1
					&& index < text.Length - 1
					&& text[index + 1] != '&'
					&& Char.IsWhiteSpace(text[index + 1]) == false)
				{
					// Returns the character after the first '&' under the same rules
					// EscapeTextInternal uses, or null when the text has no mnemonic.
					return text[index + 1].ToString();
				}
			}

			return null;
		}


		/// <summary>
		/// Translates a Wisej font name to an actual Font instance.
		/// </summary>
		/// <param name="font"></param>
		/// <param name="mustDispose">True when the returned font is not owned by the theme.</param>
		/// <returns></returns>
		private static Font TranslateFont(Font font, out bool mustDispose)
		{
			mustDispose = false;

			// check if it's a theme font.
			if (ClientThemeReader.IsThemeFont(font) == false)
				return font;

			// The translated font is a new instance, not the one held by the theme, so the caller
			// has to dispose it.
			mustDispose = true;
			// Theme font names carry a one-character prefix, which is removed to get the key into
			// the theme font table.
			var fontName = font.OriginalFontName.Substring(1);
			var actualFont = ClientThemeReader.TranslateFont(ApplicationBase.Theme.Fonts[fontName]);
			return actualFont;
		}


		#endregion

	}

}
