using System;
using System.Collections.Generic;
using System.Linq;

namespace Wisej.Core {
	/// <summary>
	/// A collection of <see cref="HttpCookie"/> objects. 
	/// </summary>
	[ApiCategory("General")]
	public class HttpCookieCollection  {
		List<HttpCookie> _cookies;
		Microsoft.AspNetCore.Http.HttpRequest _request;
		Microsoft.AspNetCore.Http.HttpResponse _response;

		/// <summary>
		/// Initializes a new instance of the <see cref="HttpCookieCollection"/> class.
		/// </summary>
		/// <param name="request">The request.</param>
		/// <param name="response">The response.</param>
		internal HttpCookieCollection(Microsoft.AspNetCore.Http.HttpRequest request, Microsoft.AspNetCore.Http.HttpResponse response) {
			_request = request;
			_response = response;

			// The list is built here, so _cookies is never null after construction.
			EnsureCookiesCollection();
		}

		/// <summary>
		/// Gets the number of cookies in the current collection.
		/// </summary>
		/// <value>The number of cookie objects in the <see cref="HttpCookieCollection"/>. </value>
		public int Count {
			get { return _cookies.Count; }
		}

		/// <summary>
		/// Gets the cookie with the specified name.
		/// </summary>
		public HttpCookie this[string name] {
			get { return Get(name); }
		}

		/// <summary>
		/// Gets the cookie at the specified index in the collection.
		/// </summary>
		public HttpCookie this[int index] {
			get { return Get(index); }
		}

		/// <summary>
		/// Gets a <see cref="System.String"/> array that contains all keys defined in a cookie collection.
		/// </summary>
		public string[] AllKeys {
			get {
				return _cookies.Select(c => c.Name).ToArray();
			}
		}

		/// <summary>
		/// Adds a cookie to the cookie collection.
		/// </summary>
		/// <param name="cookie">The <see cref="HttpCookie"/> to add to the collection. </param>
		public void Add(HttpCookie cookie) {
			// Add keeps duplicates: a second cookie with the same name is listed twice and sent
			// twice, unlike Set.
			_cookies.Add(cookie);
			_response.Cookies.Append(cookie.Name, cookie.Value, cookie.Options);
		}

		/// <summary>
		/// Updates an existing cookie in the <see cref="HttpCookieCollection"></see> collection.
		/// </summary>
		/// <param name="cookie">The cookie to update.</param>
		public void Set(HttpCookie cookie) {
			var name = cookie.Name;
			// Names compare ignoring case, so setting "ID" replaces a cookie stored as "id".
			var index = _cookies.FindIndex(c => String.Equals(c.Name, name, StringComparison.OrdinalIgnoreCase));
			if (index < 0) {
				_cookies.Add(cookie);
			} else { 
				_cookies[index] = cookie;
			}
			// Deleting before appending adds an expiring header for the name ahead of the new
			// value, so the browser ends with the updated cookie.
			_response.Cookies.Delete(cookie.Name);
			_response.Cookies.Append(cookie.Name, cookie.Value, cookie.Options);
		}

		/// <summary>
		/// Removes a cookie from the collection.
		/// </summary>
		/// <param name="name">The name of the cookie to remove from the collection.</param>
		public void Remove(string name) {
			// The expiring cookie goes out in the response even when no cookie with this name is
			// held locally.
			_response.Cookies.Delete(name);
			_cookies?.RemoveAll(c => String.Equals(c.Name, name, StringComparison.OrdinalIgnoreCase));
		}

		/// <summary>
		/// Clears all cookies from the cookie collection.
		/// </summary>
		public void Clear() {
			foreach (var cookie in _cookies) {
				// Passing the cookie's options lets the deletion match the path and domain the
				// cookie was written with.
				_response.Cookies.Delete(cookie.Name, cookie.Options);
			}
			_cookies?.Clear();
		}

		/// <summary>
		/// Gets a cookie from the <see cref="HttpCookieCollection"/> collection.
		/// </summary>
		/// <param name="name">The name of the cookie to get.</param>
		/// <returns>An <see cref="HttpCookie"/> that represents the cookie.</returns>
		public HttpCookie Get(string name) {
			// Returns null when no cookie matches, and the first one when several share a name.
			return _cookies.FirstOrDefault(c => String.Equals(c.Name, name, StringComparison.OrdinalIgnoreCase)); 
		}

		/// <summary>
		/// Gets a cookie from the collection using its numerical index.
		/// </summary>
		/// <param name="index">The index of the cookie to get from the collection.</param>
		/// <returns>An <see cref="HttpCookie"/> that represents the cookie.</returns>
		public HttpCookie Get(int index) {
			// Throws ArgumentOutOfRangeException when index is outside 0 to Count - 1.
			return _cookies[index];
		}

		/// <summary>
		/// Gets the <see cref="System.String"/> key of a cookie at a specified index in the collection.
		/// </summary>
		/// <param name="index">The index of the cookie key to return.</param>
		/// <returns>A <see cref="String"/> value that represents the cookie key. </returns>
		public string GetKey(int index) {
			return _cookies[index].Name;
		}

		/// <summary>
		/// Ensures that the cookies collection is initialized.
		/// </summary>
		void EnsureCookiesCollection() {
			if (_cookies == null) {
				var cookies = _request.Cookies;
				// The list starts from the request cookies only, without options; later changes go
				// both to this list and to the response, so the list shows what the reply will
				// leave in place.
				_cookies = new List<HttpCookie>(cookies.Count);
				foreach (var cookie in cookies) {
					_cookies.Add(new HttpCookie(cookie.Key, cookie.Value));
				}
			}
		}
	}
}
