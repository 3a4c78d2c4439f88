using System;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using Wisej.Core;
using Wisej.Design;

namespace Wisej.Web
{
	/// <summary>
	/// Represents the image used to paint the mouse pointer.
	/// </summary>
	[TypeConverter("Wisej.Design.CursorConverter, Wisej.Framework.Design, Version=3.0.0.0, Culture=neutral, PublicKeyToken=17bef35e11b84171")]
	[ApiCategory("General")]
    public sealed class Cursor
	{
		/// <summary>
		/// This constructor is used for the standard pointers, where css is a bare CSS keyword and
		/// not a url() value. It is the only constructor that sets Name, so custom cursors keep a
		/// null Name.
		/// </summary>
		internal Cursor(string name, string css)
		{
			this.Css = css;
			this.Name = name;
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="Cursor"/> class based on the contents of
		/// the specified image.
		/// </summary>
		public Cursor(Image image) : this(image, Int32.MinValue, Int32.MinValue)
		{

		}

		/// <summary>
		/// Initializes a new instance of the <see cref="Cursor"/> class based on the file path,
		/// url or theme image name specified in source.
		/// </summary>
		public Cursor(string source) : this(source, Int32.MinValue, Int32.MinValue)
		{

		}

		/// <summary>
		/// Initializes a new instance of the <see cref="Cursor"/> class based on the contents of
		/// the specified <see cref="Stream"/>.
		/// </summary>
		public Cursor(Stream stream) : this(stream, Int32.MinValue, Int32.MinValue)
		{

		}

		/// <summary>
		/// Initializes a new instance of the <see cref="Cursor"/> class based on the contents of
		/// the specified image and the specified hot spot on the image.
		/// </summary>
		public Cursor(Image image, int x, int y)
		{
			if (image == null)
				throw new ArgumentNullException(nameof(image));

			var css = ResourceManager.GetImageBase64(image);

			// Int32.MinValue in either coordinate means no hot spot, so only the image URL is
			// emitted. The trailing "auto" is the fallback the browser uses when it cannot load
			// the image.
			if (x == int.MinValue || y == int.MinValue)
				this.Css = $"url({css}), auto";
			else
				this.Css = $"url({css}) {x} {y}, auto";
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="Cursor"/> class based on the contents of
		/// the specified stream and the specified hot spot on the image.
		/// </summary>
		public Cursor(Stream stream, int x, int y)
		{
			if (stream == null)
				throw new ArgumentNullException(nameof(stream));

			// The buffer is sized from Length, so the stream must be seekable and is assumed to be
			// positioned at its start. A single Read call is assumed to fill the whole buffer.
			var bytes = new byte[stream.Length];
			stream.Read(bytes, 0, bytes.Length);

			var css = Convert.ToBase64String(bytes);

			// The bytes are always labelled image/cur regardless of their actual format. With a
			// hot spot of 4, 2 the value becomes "url(data:image/cur;base64,...) 4 2, auto".
			if (x == int.MinValue || y == int.MinValue)
				this.Css = $"url(data:image/cur;base64,{css}), auto";
			else
				this.Css = $"url(data:image/cur;base64,{css}) {x} {y}, auto";
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="Cursor"/> class based on the file path,
		/// url or theme image name specified in source.
		/// The current <see cref="Application.Theme"/> will be used to load the image.
		/// The hot spot is specified by the X and Y positions.
		/// </summary>
		public Cursor(string source, int x, int y)
		{
			if (source == null)
				throw new ArgumentNullException(nameof(source));

			var resourcePath = source;
			
			// A source containing no slash or backslash is treated as a theme image name. Anything
			// else is passed through unchanged as a path or URL.
			if (!resourcePath.Contains("/") && !resourcePath.Contains("\\"))
			{
				// if it's not in the form of url/path/file.gif (could also be a true url or absolute)
				// then it's an image in the factory generated theme.
				var theme = Application.Theme;

				if (theme != null)
				{
					// lookup generated images.
					resourcePath = theme.Images[source];

					// A name the theme does not define yields null or empty, and then the source
					// is used as it was given.
					if (!string.IsNullOrEmpty(resourcePath))
					{
						// if it's a remote image we're done. Otherwise we need to resolve it because it's cached
						// by name in the theme's images.
						if (!resourcePath.StartsWith("data:image"))
						{
							// image path relative to the app's base url.
							if (Uri.TryCreate(resourcePath, UriKind.RelativeOrAbsolute, out var imageUri))
							{
								// resolve the image URL relative to the theme's base url.
								string baseUrl = theme.Images["baseUrl"] ?? "";
								// The relative URI is combined with baseUrl only when baseUrl
								// parses as absolute. Otherwise the relative form is kept.
								if (!imageUri.IsAbsoluteUri && !string.IsNullOrEmpty(baseUrl)
									&& Uri.TryCreate(baseUrl, UriKind.Absolute, out var baseUri))
								{
									// The result of TryCreate is ignored. If combining fails,
									// imageUri is set to null and the ToString call below would
									// throw.
									Uri.TryCreate(baseUri, imageUri, out imageUri);
								}

								resourcePath = imageUri.ToString();
							}
						}
					}
					else
						resourcePath = source;
				}
			}

			if (x == int.MinValue || y == int.MinValue)
				this.Css = $"url({resourcePath}), auto";
			else
				this.Css = $"url({resourcePath}) {x} {y}, auto";
		}

		/// <summary>
		/// Name of the <see cref="Cursor"/>.
		/// </summary>
		public string Name { get; private set; }

		/// <summary>
		/// Css of the cursor.
		/// </summary>
		internal string Css
		{
			get;
			private set;
		}

		/// <summary>
		/// Gets the position of the mouse cursor in screen coordinates.
		/// </summary>
		public static Point Position => Application.TheApp?.MousePosition ?? Point.Empty;

		/// <summary>
		/// Returns the name of the current <see cref="Cursor"/>
		/// </summary>
		/// 
		/// <returns>Name of the current <see cref="Cursor"/></returns>
		public override string ToString()
		{
			// For cursors built from an image, stream or source, Name is null and this returns
			// just "Cursor: ".
			return $"Cursor: {this.Name}";
		}

	}
}
