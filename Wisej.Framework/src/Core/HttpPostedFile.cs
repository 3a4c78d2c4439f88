using System;
using System.IO;
using Microsoft.AspNetCore.Http;

namespace Wisej.Core
{
	/// <summary>
	/// Provides access to an individual file uploaded by the client.
	/// </summary>
	[ApiCategory("General")]
	public class HttpPostedFile
	{
		private IFormFile _file;

		internal HttpPostedFile(IFormFile file, DateTime lastModified)
		{
			this._file = file;
			this.LastModified = lastModified;
		}

		/// <summary>
		/// Gets the name of the file on the client.
		/// </summary>
		public string FileName
		{
			get { return this._file.FileName; }
		}

		/// <summary>
		/// Gets the MIME content type of the file sent by the client.
		/// </summary>
		public string ContentType
		{
			get { return this._file.ContentType; }
		}

		/// <summary>
		/// Gets the size of the uploaded file, in bytes.
		/// </summary>
		public int ContentLength
		{
			get { return (int)this._file.Length; }
		}

		/// <summary>
		/// Gets the last modified time of the file on the client.
		/// </summary>
		public DateTime LastModified { get; private set; }

		/// <summary>
		/// Gets a <see cref="Stream"/> over the content of the uploaded file.
		/// </summary>
		public Stream InputStream
		{
			get { return this._file.OpenReadStream(); }
		}
	}
}
