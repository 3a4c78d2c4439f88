using System;
using System.ComponentModel;
using Microsoft.AspNetCore.Http;

namespace Wisej.Core
{
	/// <summary>
	/// Encapsulates all HTTP-specific information about an individual HTTP request.
	/// </summary>
	[ApiCategory("General")]
	[System.CLSCompliant(false)]
	public class HttpContext
	{
		private HttpRequest _request;
		private HttpResponse _response;
		private HttpCookieCollection _cookies;
		private Microsoft.AspNetCore.Http.HttpContext _context;

		/// <summary>
		/// The wrappers below are created lazily, on first access, and then cached for the life of
		/// this context.
		/// </summary>
		internal HttpContext(Microsoft.AspNetCore.Http.HttpContext context)
		{
			this._context = context;
		}

		/// <summary>
		/// Gets a reference to the native platform's context object.
		/// </summary>
		[EditorBrowsableAttribute(EditorBrowsableState.Advanced)]
		public object Native
		{
			get
			{
				return this._context;
			}
		}

		/// <summary>
		/// Gets the HttpRequest object for the current HTTP request.
		/// </summary>
		public HttpRequest Request
		{
			get
			{
				// Each wrapper is built once per context, so repeated access returns the same
				// instance.
				return _request ?? (_request = new HttpRequest(this, this._context.Request));
			}
		}

		/// <summary>
		/// Gets the HttpResponse object for the current HTTP response.
		/// </summary>
		public HttpResponse Response
		{
			get
			{
				return _response ?? (_response = new HttpResponse(this, this._context.Response));
			}
		}

		/// <summary>
		/// Gets the HttpCookie object for the current HTTP cookie.
		/// </summary>
		public HttpCookieCollection Cookies
		{
			get
			{
				// The collection is built over both the native request and response, so it can
				// read incoming cookies and write outgoing ones.
				return _cookies ?? (_cookies = new HttpCookieCollection(_context.Request, _context.Response));
			}
		}
	}
}
