using System.Drawing;
using Wisej.Base;
using Wisej.Core;

namespace System
{
	/// <summary>
	/// Provides extension methods for the Font objects.
	/// </summary>
	[ApiCategory("Extensions")]
	public static class FontExtensions
	{
		/// <summary>
		/// Returns true if the font is a theme font instead of a regular font.
		/// </summary>
		/// <param name="font"></param>
		public static bool IsThemeFont(this Font font)
		{
			return ClientThemeReader.IsThemeFont(font);
		}

		/// <summary>
		/// Changes the current font style.
		/// </summary>
		/// <param name="font"></param>
		/// <param name="style"></param>
		public static Font Change(this Font font, FontStyle style)
		{
			return Change(font, font.Size, style, font.Unit);
		}

		/// <summary>
		/// Changes the current font size.
		/// </summary>
		/// <param name="font"></param>
		/// <param name="size"></param>
		public static Font Change(this Font font, float size)
		{
			return Change(font, size, font.Style, font.Unit);
		}

		/// <summary>
		/// Changes the current font size.
		/// </summary>
		/// <param name="font"></param>
		/// <param name="size"></param>
		public static Font Change(this Font font, float size, GraphicsUnit unit)
		{
			return Change(font, size, font.Style, unit);
		}

		/// <summary>
		/// Changes the current font size and style.
		/// </summary>
		/// <param name="font"></param>
		/// <param name="size"></param>
		/// <param name="style"></param>
		/// <param name="unit"></param>
		public static Font Change(this Font font, float size, FontStyle style, GraphicsUnit unit)
		{
			// The new Font is built from the family, so only a theme font name on the source must
			// be carried over afterward.
			var cf = new Font(font.FontFamily, size, style, unit);
			if (IsThemeFont(font))
			{
				// Substring(1) drops the first character of OriginalFontName before it is stored
				// again, unlike Copy, which keeps the whole name.
				PlatformLayer.SetOriginalFontName(cf, font.OriginalFontName.Substring(1));
			}
			return cf;
		}

		/// <summary>
		/// Copies the current font.
		/// </summary>
		/// <param name="font"></param>
		public static Font Copy(this Font font)
		{
			// Clone alone does not keep the theme font name, so it is set again on the copy.
			var cf = (Font)font.Clone();
			if (IsThemeFont(font))
			{
				PlatformLayer.SetOriginalFontName(cf, font.OriginalFontName);
			}
			return cf;
		}
	}
}
