using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Web;

using Wisej.Core;

namespace Wisej.Base
{
	/// <summary>
	/// An ordered, synchronized collection of Cookie objects.
	/// </summary>
	public sealed class CookieCollection : IList<Cookie>
	{
		SynchronizedList<Cookie> cookies;
		SynchronizedList<Cookie> deleted;

		/// <summary>
		/// Initializes a new instance of the CookieCollection class.
		/// </summary>
		/// <param name="httpCookies">The http cookies to load.</param>
		internal CookieCollection(HttpCookieCollection httpCookies)
		{
			this.cookies = new SynchronizedList<Cookie>(-1, null, this);

			if (httpCookies != null && httpCookies.Count > 0)
			{
				for (int i = 0; i < httpCookies.Count; i++)
				{
					var httpCookie = httpCookies[i];

					// MUST ignore the Wisej.SessionId cookie.
					if (httpCookie.Name == "Wisej.SessionId")
						continue;

					var cookie = new Cookie(httpCookie);
					cookie.Owner = this;
					this.cookies.Add(cookie);
				}
			}
		}

		/// <summary>
		/// Flag that indicates that the cookie collection was changed since the last
		/// serialization to the client.
		/// </summary>
		internal bool Changed { get; set; }

		/// <summary>
		/// Gets or sets the value of the cookie with the specified name.
		/// If a cookie with the specified name does not exist in the collection, this property retrieves null.
		/// </summary>
		public string this[string name]
		{
			get
			{
				if (name == null)
					throw new ArgumentNullException("name");

				var cookie = this.cookies.FirstOrDefault(o => string.Equals(o.Name, name));
				return cookie?.Value;
			}
			set
			{
				if (name == null)
					throw new ArgumentNullException("name");

				if (value == null)
				{
					Remove(name);
					return;
				}

				var cookie = this.cookies.FirstOrDefault(o => string.Equals(o.Name, name));
				// Assigning an existing name changes that cookie in place and keeps its options.
				if (cookie == null)
					cookie = new Cookie(name, value);
				else
					cookie.Value = value;

				this.AddInternal(cookie);
			}
		}

		/// <summary>
		/// Gets the cookie at the specified index.
		/// If a cookie at the specified index does not exist in the collection, throws.
		/// </summary>
		public Cookie this[int index]
		{
			get
			{
				return this.cookies[index];
			}
		}

		/// <summary>
		/// Gets the number of cookie objects in the collection.
		/// </summary>
		public int Count
		{
			get
			{
				return this.cookies.Count;
			}
		}

		/// <summary>
		/// Gets the specified cookie from the collection.
		/// </summary>
		public Cookie Get(string name)
		{
			int z = this.IndexOf(name);
			if (z > -1)
				return this.cookies[z];

			return null;
		}

		/// <summary>
		/// Adds a Cookie object to the cookie collection.
		/// </summary>
		public void Add(Cookie cookie)
		{
			if (cookie == null)
				throw new ArgumentNullException("cookie");

			if (this.cookies.Contains(cookie))
				return;

			this.AddInternal(cookie);
		}

		/// <summary>
		/// Adds a new instance of the Cookie class to the cookie collection 
		/// using the specified name and value.
		/// </summary>
		public Cookie Add(string name, string value)
		{
			if (name == null)
				throw new ArgumentNullException("name");

			return this.AddInternal(new Cookie(name, value));
		}

		/// <summary>
		/// Adds a new instance of the Cookie class to the cookie collection 
		/// using the specified name and value.
		/// </summary>
		public Cookie Add(string name, string value, string domain)
		{
			if (name == null)
				throw new ArgumentNullException("name");

			return this.AddInternal(new Cookie(name, value, domain));
		}

		/// <summary>
		/// Adds a new instance of the Cookie class to the cookie collection using the specified name,
		/// value, and expiration date.
		/// </summary>
		public Cookie Add(string name, string value, System.DateTime expires)
		{
			if (name == null)
				throw new ArgumentNullException("name");

			return this.AddInternal(new Cookie(name, value, expires));
		}

		/// <summary>
		/// Adds a new instance of the Cookie class to the cookie collection using the specified name,
		/// value, and expiration date.
		/// </summary>
		public Cookie Add(string name, string value, string domain, System.DateTime expires)
		{
			if (name == null)
				throw new ArgumentNullException("name");

			return this.AddInternal(new Cookie(name, value, domain, expires));
		}

		/// <summary>
		/// Internal helper method to add a cookie to the collection.
		/// </summary>
		private Cookie AddInternal(Cookie cookie)
		{
			if (this.cookies.Contains(cookie) == false)
			{
				// remove existing cookies with
				// the same name.
				this.cookies.RemoveAll(o => string.Equals(o.Name, cookie.Name));

				this.cookies.Add(cookie);
			}

			// remove delete status if a cookie with the same name was deleted.
			this.deleted?.RemoveAll(o => string.Equals(o.Name, cookie.Name));

			this.Changed = true;
			cookie.Owner = this;

			return cookie;
		}

		/// <summary>
		/// Removes all cookies from the cookie collection.
		/// </summary>
		public void Clear()
		{
			this.Changed = true;

			// Clear marks every cookie deleted, including new ones, and sets their Deleted flag so
			// they render as deletions.
			if (this.deleted == null)
				this.deleted = new SynchronizedList<Cookie>(-1, null, null);

			// Mark all cookies as deleted.
			foreach (var cookie in this.cookies)
				cookie.Deleted = true;
			this.deleted.AddRange(this.cookies);

			// forget everything.
			this.cookies.Clear();
		}

		/// <summary>
		/// Determines whether the specified cookie exists in the cookie collection.
		/// </summary>
		public bool Contains(Cookie cookie)
		{
			return this.cookies.Contains(cookie);
		}

		/// <summary>
		/// Searches for the specified cookie and returns its index.
		/// </summary>
		public int IndexOf(Cookie cookie)
		{
			return this.cookies.IndexOf(cookie);
		}

		/// <summary>
		/// Searches for the cookie by name and returns its index.
		/// </summary>
		public int IndexOf(string name)
		{
			return this.cookies.FindIndex(o => string.Equals(o.Name, name));
		}

		/// <summary>
		/// Removes the specified cookie from the cookie collection.
		/// </summary>
		/// <returns>true if the cookie was removed, otherwise false</returns>
		public bool Remove(Cookie cookie)
		{
			if (cookie == null)
				throw new ArgumentNullException("cookie");

			// A new cookie never reached the browser, so dropping it needs no expired cookie.
			if (cookie.New)
			{
				// a new cookie should not be flagged as deleted.
				// remove the cookie from the collection.
				this.cookies.Remove(cookie);
			}
			else
			{
				// create the deleted list on-the-fly.
				if (this.deleted == null)
					this.deleted = new SynchronizedList<Cookie>(-1, null, null);

				// flag as deleted and move to the deleted collection.
				cookie.Deleted = true;
				this.deleted.Add(cookie);

				// remove the cookie from the collection.
				this.cookies.Remove(cookie);
			}

			this.Changed = true;

			return true;
		}

		/// <summary>
		/// Removes the specified cookie from the cookie collection.
		/// </summary>
		/// <returns>true if the cookie was removed, otherwise false.</returns>
		public bool Remove(string name)
		{
			if (string.IsNullOrEmpty(name))
				return false;

			int indexOf = this.IndexOf(name);
			if (indexOf < 0)
				return false;

			this.RemoveAt(indexOf);

			return true;
		}

		/// <summary>
		/// Removes the cookie by its index from the cookie collection.
		/// </summary>
		public void RemoveAt(int index)
		{
			if (index < 0 || index >= this.cookies.Count)
				throw new ArgumentOutOfRangeException();

			this.Remove(this.cookies[index]);
		}

		/// <summary>
		/// Copies the values of the cookie collection to a one-dimensional Array instance at the specified index.
		/// </summary>
		public void CopyTo(Cookie[] array, int index)
		{
			this.cookies.CopyTo(array, index);
		}

		#region IList Implementation

		/// <summary>
		/// Gets the cookie at the specified index.
		/// </summary>
		Cookie IList<Cookie>.this[int index]
		{
			get
			{
				return this.cookies[index];
			}
			set
			{
				throw new NotSupportedException();
			}
		}

		/// <summary>
		/// Returns false, the collection is not read-only.
		/// </summary>
		bool ICollection<Cookie>.IsReadOnly
		{
			get
			{
				return false;
			}
		}

		/// <summary>
		/// Not supported on am IList.
		/// </summary>
		void IList<Cookie>.Insert(int index, Cookie cookie)
		{
			throw new NotSupportedException();
		}

		/// <summary>
		/// Gets an enumerator for the cookie collection.
		/// </summary>
		IEnumerator IEnumerable.GetEnumerator()
		{
			return this.cookies.GetEnumerator();
		}

		/// <summary>
		/// Gets an enumerator for the cookie collection.
		/// </summary>
		public IEnumerator<Cookie> GetEnumerator()
		{
			return this.cookies.GetEnumerator();
		}

		#endregion
		static string[] Empty = new string[0];

		/// <summary>
		/// Renders the cookies to a string array.
		/// </summary>
		/// <returns></returns>
		internal object Render()
		{
			object result = null;

			// Returns null when nothing changed or nothing has a name; otherwise only changed, new
			// and deleted cookies.
			if (this.Changed == false)
				return null;

			List<string> updatedCookies = null;

			if (this.deleted != null)
			{
				foreach (var cookie in this.deleted)
				{
					if (!string.IsNullOrEmpty(cookie.Name))
					{
						if (updatedCookies == null)
							updatedCookies = new List<string>();

						updatedCookies.Add(cookie.ToServerString());
					}
				}
			}

			foreach (var cookie in this.cookies)
			{
				if (!string.IsNullOrEmpty(cookie.Name))
				{
					if (cookie.New || cookie.Changed)
					{
						if (updatedCookies == null)
							updatedCookies = new List<string>();

						updatedCookies.Add(cookie.ToServerString());
					}

					// After rendering, every named cookie counts as sent; a later Remove will then
					// send a deletion.
					cookie.New = false;
					cookie.Changed = false;
				}
			}

			this.Changed = false;
			// Deletions are sent only once.
			this.deleted?.Clear();
			this.deleted?.TrimExcess();

			if (updatedCookies != null && updatedCookies.Count > 0)
				result = updatedCookies.ToArray();

			return result;
		}
	}
}
