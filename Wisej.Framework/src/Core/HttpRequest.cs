using System;
using System.ComponentModel;
using System.Net;

namespace Wisej.Core
{
	/// <summary>
	/// Wraps the HTTP values sent by a client during a web request.
	/// </summary>
	[ApiCategory("General")]
	[System.CLSCompliant(false)]
	public class HttpRequest
	{
		private HttpContext _context;
		private HttpFileCollection _files;
		private Microsoft.AspNetCore.Http.HttpRequest _request;

		internal HttpRequest(HttpContext context, Microsoft.AspNetCore.Http.HttpRequest request)
		{
			this._context = context;
			this._request = request;
		}

		/// <summary>
		/// Gets the value of the specified key from the query string or, when missing, from the posted form.
		/// </summary>
		/// <param name="key">The name of the value to return.</param>
		public string this[string key]
		{
			get
			{
				var value = this._request.Query[key];
				if (value.Count == 0 && this._request.HasFormContentType)
					value = this._request.Form[key];

				return value.Count == 0 ? null : value.ToString();
			}
		}

		/// <summary>
		/// Gets a value indicating whether the request is from the local computer.
		/// </summary>
		public bool IsLocal
		{
			get
			{
				var connection = this._request.HttpContext.Connection;
				var remoteAddress = connection.RemoteIpAddress;
				if (remoteAddress == null)
					return false;

				return IPAddress.IsLoopback(remoteAddress) || remoteAddress.Equals(connection.LocalIpAddress);
			}
		}

		/// <summary>
		/// Gets the collection of files uploaded by the client, or null when the request is not a form post.
		/// </summary>
		public HttpFileCollection Files
		{
			get
			{
				if (this._files == null && this._request.HasFormContentType)
					this._files = new HttpFileCollection(this._request);

				return this._files;
			}
		}
	}
}
