using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using Microsoft.AspNetCore.Http;

namespace Wisej.Core
{
	/// <summary>
	/// Wraps the HTTP response sent back to the client.
	/// </summary>
	[ApiCategory("General")]
	[System.CLSCompliant(false)]
	public class HttpResponse
	{
		private HttpContext _context;
		private Microsoft.AspNetCore.Http.HttpResponse _response;

		internal HttpResponse(HttpContext context, Microsoft.AspNetCore.Http.HttpResponse response)
		{
			this._context = context;
			this._response = response;
		}

		/// <summary>
		/// Gets or sets the HTTP status code of the output returned to the client.
		/// </summary>
		public int StatusCode
		{
			get { return this._response.StatusCode; }
			set { this._response.StatusCode = value; }
		}

		/// <summary>
		/// Gets or sets the HTTP MIME type of the output.
		/// </summary>
		public string ContentType
		{
			get { return this._response.ContentType; }
			set { this._response.ContentType = value; }
		}

		/// <summary>
		/// Adds an HTTP header to the output.
		/// </summary>
		/// <param name="name">The name of the header.</param>
		/// <param name="value">The value of the header.</param>
		public void AppendHeader(string name, string value)
		{
			this._response.Headers.Append(name, value);
		}

		/// <summary>
		/// Writes the string to the output.
		/// </summary>
		/// <param name="text">The text to write.</param>
		public void Write(string text)
		{
			this._response.WriteAsync(text ?? "").Wait();
		}

		/// <summary>
		/// Writes the image to the output, encoded in the specified format.
		/// </summary>
		/// <param name="image">The image to write.</param>
		/// <param name="format">The format used to encode the image.</param>
		public void TransmitImage(Image image, ImageFormat format)
		{
			using (var buffer = new MemoryStream())
			{
				image.Save(buffer, format);
				buffer.Position = 0L;
				buffer.CopyToAsync(this._response.Body).Wait();
			}
		}
	}
}
