namespace Wisej.Web {

	using System;
	using System.ComponentModel;
	using System.Drawing;
	using System.IO;
	using Wisej.Core;

	/// <summary>
	/// Cross-platform cursor definition for WiseJ.
	/// </summary>
	[TypeConverterAttribute("Wisej.Web.Design.CursorConverter, Wisej.Web.Design")]
	public sealed class Cursor {

		/// <summary>
		/// Only this constructor sets Name. Cursors built from an image, stream or path keep Name
		/// null, so ToString gives "Cursor: ".
		/// </summary>
		internal Cursor(string name, string css) {
			this.Css = css;
			this.Name = name;
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="Cursor" /> from the specified image.
		/// </summary>
		/// <param name="image">The <see cref="Image"/> from which to create the <see cref="Cursor"/>.</param>
		public Cursor(Image image) : this(image, Int32.MinValue, Int32.MinValue) {
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="Cursor" /> from the specified image.
		/// </summary>
		/// <param name="source">Path to the image to use for the cursor.</param>
		public Cursor(string source) : this(source, Int32.MinValue, Int32.MinValue) {
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="Cursor" /> from the specified stream.
		/// </summary>
		/// <param name="stream">A <see cref="Stream"/> that contains a .cur or an .ani file.</param>
		public Cursor(Stream stream) : this(stream, -2147483648, -2147483648) {
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="Cursor" /> from the specified image.
		/// </summary>
		/// <param name="image">The <see cref="Image"/> from which to create the <see cref="Cursor"/>.</param>
		/// <param name="x">The x-coordinate of the cursor's hot spot.</param>
		/// <param name="y">The y-coordinate of the cursor's hot spot.</param>
		public Cursor(Image image, int x, int y) {

			// The image is embedded as a base64 source string, so the cursor does not depend on a
			// URL being reachable.
			if (image == null)
				throw new ArgumentNullException(nameof(image));

			var src = ResourceManager.GetImageBase64(image);

			// Int32.MinValue in either coordinate is the "no hot spot" marker used by the shorter
			// constructors. Any other pair, for example x=4 and y=6, gives "url(src) 4 6, auto".
			// The trailing "auto" is the CSS fallback cursor.
			if (x == Int32.MinValue || y == Int32.MinValue)
				Css = $"url({src}), auto";
			else
				Css = $"url({src}) {x} {y}, auto";
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="Cursor" /> from the specified stream.
		/// </summary>
		/// <param name="stream">A <see cref="Stream"/> that contains a .cur or an .ani file.</param>
		/// <param name="x">The x-coordinate of the cursor's hot spot.</param>
		/// <param name="y">The y-coordinate of the cursor's hot spot.</param>
		public Cursor(Stream stream, int x, int y) {

			if (stream == null)
				throw new ArgumentNullException(nameof(stream));

			// The buffer is sized from stream.Length, so the stream must support Length. The bytes
			// read start at the current position.
			var imageBytes = new byte[stream.Length];

			stream.Read(imageBytes, 0, imageBytes.Length);

			// The bytes are wrapped as an image/cur data URI whatever the file format.
			var base64String = Convert.ToBase64String(imageBytes);

			if (x == Int32.MinValue || y == Int32.MinValue)
				Css = $"url(data:image/cur;base64,{base64String}), auto";
			else
				Css = $"url(data:image/cur;base64,{base64String}) {x} {y}, auto";
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="Cursor" /> from the specified file.
		/// </summary>
		/// <param name="source">Path to the custom cursor</param>
		/// <param name="x">The x-coordinate of the cursor's hot spot.</param>
		/// <param name="y">The y-coordinate of the cursor's hot spot.</param>
		public Cursor(string source, int x, int y) {

			if (source == null)
				throw new ArgumentNullException(nameof(source));

			var src = source;

			// if the source is a resource key.
			if (!(src.Contains("/") || src.Contains("\\"))) {
				// With no application theme the key is used as the URL unchanged.
				var theme = Application.Theme;
				if (theme != null) {

					// get the path of the theme image or cursor using the
					// application theme image list.
					src = theme.Images[source];
					// An unknown key falls back to the original source string.
					if (!String.IsNullOrEmpty(src)) {
						// Data URIs from the theme are used as they are. Other values may be
						// combined with the theme's "baseUrl" when relative.
						if (!src.StartsWith("data:image")) {
							Uri uri = null;
							if (Uri.TryCreate(src, UriKind.RelativeOrAbsolute, out uri)) {
								string baseUrl = theme.Images["baseUrl"] ?? "";
								if (!uri.IsAbsoluteUri && !String.IsNullOrEmpty(baseUrl) &&
									Uri.TryCreate(baseUrl, UriKind.Absolute, out var burl)) {
									Uri.TryCreate(burl, uri, out uri);
								}
								src = uri.ToString();
							}
						}
					} else {
						src = source;
					}
				}
			}

			if (x == Int32.MinValue || y == Int32.MinValue)
				Css = $"url({src}), auto";
			else
				Css = $"url({src}) {x} {y}, auto";
		}


		/// <summary>
		/// Gets the cursor identifier.
		/// </summary>
		/// <value>The cursor identifier</value>
		public string Name { get; }

		/// <summary>
		/// Gets the CSS equivalent of this cursor.
		/// </summary>
		internal string Css { get; }

		/// <summary>
		/// Gets the current position of the mouse on the web client.
		/// </summary>
		public static Point Position {
			get {
				var app = Application.Current;
				// Without a current application there is no client, so the position is
				// Point.Empty.
				if (app == null)
					return Point.Empty;
				return app.MousePosition;
			}
		}

		/// <summary>
		/// Returns a string that represents the current object.
		/// </summary>
		public override string ToString() {
			return "Cursor: " + Name;
		}
	}
}
