using System;
using System.Drawing;
using Svg;

namespace Wisej.ThemeBuilder
{
	/// <summary>
	/// Renders SVG markup to a bitmap with the Svg library, optionally recolored.
	/// </summary>
	internal static class SvgRenderer
	{
		/// <summary>
		/// Converts the svg to an image of the specific size; with a color, every filled shape
		/// takes that color.
		/// </summary>
		public static Image Render(string svg, Size size, string color = null)
		{
			if (svg == null)
				throw new ArgumentNullException("svg");
			if (size.IsEmpty)
				throw new ArgumentOutOfRangeException("size");

			try
			{
				var document = SvgDocument.FromSvg<SvgDocument>(svg);
				if (!string.IsNullOrEmpty(color))
				{
					var paint = new SvgColourServer(ColorTranslator.FromHtml(color));
					document.Fill = paint;
					foreach (var element in document.Descendants())
					{
						if (element is SvgVisualElement shape && shape.Fill != null && shape.Fill != SvgPaintServer.None)
							shape.Fill = paint;
					}
				}

				var result = document.Draw(size.Width, size.Height);
				// marks the bitmap as produced from SVG for code that checks it.
				result.Tag = "svg";
				return result;
			}
			catch
			{
				return null;
			}
		}
	}
}
