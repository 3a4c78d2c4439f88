using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Wisej.Core;

namespace Wisej.Base
{
	/// <summary>
	/// Represents a collection of cookies.
	/// </summary>
	[ApiCategory("General")]
	public sealed class CookieCollection : IList<Cookie>
	{
		#region Internal

		/// <summary>
		/// Builds the collection from the request cookies, skipping the session id cookie so user
		/// code can neither see nor overwrite it. A null or empty request collection gives an empty
		/// list.
		/// </summary>
		internal CookieCollection(Microsoft.AspNetCore.Http.IRequestCookieCollection httpCookies)
		{
			this.cookies = new SynchronizedList<Cookie>(-1, null, this);

			if (httpCookies != null && httpCookies.Count > 0)
			{
				foreach (var httpCookie in httpCookies)
				{
					if (httpCookie.Key == "Wisej.SessionId")
						continue;

					var cookie = new Cookie(httpCookie.Key, httpCookie.Value);
					// Owner is set so later changes to the cookie can be traced back to this
					// collection.
					cookie.Owner = this;
					cookies.Add(cookie);
				}
			}
		}

		internal bool Changed { get; set; }

		#endregion

		#region Properties

		/// <summary>
		/// Gets or sets the value of a cookie in the collection based on the cookie name.
		/// </summary>
		/// <param name="name">The name of a cookie in the collection, or null if the cookie name does not exist in the collection.</param>
		public string this[string name]
		{
			get
			{
				if (name == null)
					throw new ArgumentNullException("name");

				var cookie = cookies.Where(o => string.Equals(o.Name, name)).FirstOrDefault();

				return cookie?.Value;
			}
			set
			{
				if (name == null)
					throw new ArgumentNullException("name");

				// Assigning null through the indexer deletes the cookie instead of storing a null
				// value.
				if (value == null)
				{
					this.Remove(name);
					return;
				}

				var cookie = cookies.Where(o => string.Equals(o.Name, name)).FirstOrDefault();
				if (cookie == null)
				{
					cookie = new Cookie(name, value);
				}
				else
				{
					cookie.Value = value;
				}
				// AddInternal runs for both new and existing cookies so Changed is raised and any
				// pending deletion of the same name is cancelled.
				this.AddInternal(cookie);
			}
		}

		/// <summary>
		/// Gets the <see cref="Cookie"/> at the specified index.
		/// </summary>
		public Cookie this[int index]
		{
			get { return cookies[index]; }
		}

		/// <summary>
		/// Gets the number of <see cref="Cookie"/> instances in the <see cref="CookieCollection"/>.
		/// </summary>
		public int Count
		{
			get { return cookies.Count; }
		}

		#endregion

		#region Public Methods

		/// <summary>
		/// Gets the specified cookie.
		/// </summary>
		/// <param name="name">The name of the <see cref="Cookie"/> to find. Must not be null.</param>
		/// <returns>The <see cref="Cookie"/> or <b>null</b> if it was not found.</returns>
		public Cookie Get(string name)
		{
			int index = IndexOf(name);
			if (index <= -1)
				return null;
			return cookies[index];
		}

		/// <summary>
		/// Adds a <see cref="Cookie"/> instance to the <see cref="CookieCollection"/>.
		/// </summary>		
		/// <param name="cookie">The <see cref="Cookie"/> instance to add to the <see cref="CookieCollection"/>. Must not be null.</param>
		public void Add(Cookie cookie)
		{
			if (cookie == null)
				throw new ArgumentNullException("cookie");

			// Adding the same instance twice is a no-op, so Changed is not raised again.
			if (cookies.Contains(cookie))
				return;

			AddInternal(cookie);
		}

		/// <summary>
		/// Adds a <see cref="Cookie"/> instance to the <see cref="CookieCollection"/>.
		/// </summary>
		/// <param name="name">The name of the <see cref="Cookie"/> instance to add. Must not be null..</param>
		/// <param name="value">The value for the <see cref="Cookie"/> instance to add.</param>		
		public Cookie Add(string name, string value)
		{
			if (name == null)
				throw new ArgumentNullException("name");

			return this.AddInternal(new Cookie(name, value));
		}

		/// <summary>
		/// Adds a <see cref="Cookie"/> instance to the <see cref="CookieCollection"/>.
		/// </summary>
		/// <param name="name">The name of the <see cref="Cookie"/> instance to add.</param>
		/// <param name="value">The value for the <see cref="Cookie"/> instance to add.</param>		
		/// <param name="domain">The domain for the <see cref="Cookie"/> instance to add.</param>
		public Cookie Add(string name, string value, string domain)
		{
			if (name == null)
				throw new ArgumentNullException("name");

			return this.AddInternal(new Cookie(name, value, domain));
		}

		/// <summary>
		/// Adds a <see cref="Cookie"/> instance to the <see cref="CookieCollection"/>.
		/// </summary>
		/// <param name="name">The name of the <see cref="Cookie"/> instance to add.</param>
		/// <param name="value">The value for the <see cref="Cookie"/> instance to add.</param>		
		/// <param name="expires">The date and time for the <see cref="Cookie"/> instance to add.</param>
		public Cookie Add(string name, string value, DateTime expires)
		{
			if (name == null)
				throw new ArgumentNullException("name");

			return this.AddInternal(new Cookie(name, value, expires));
		}

		/// <summary>
		/// Adds a <see cref="Cookie"/> instance to the <see cref="CookieCollection"/>.
		/// </summary>
		/// <param name="name">The name of the <see cref="Cookie"/> instance to add.</param>
		/// <param name="value">The value for the <see cref="Cookie"/> instance to add.</param>		
		/// <param name="domain">The domain for the <see cref="Cookie"/> instance to add.</param>
		/// <param name="expires">The date and time for the <see cref="Cookie"/> instance to add.</param>
		public Cookie Add(string name, string value, string domain, DateTime expires)
		{
			if (name == null)
				throw new ArgumentNullException("name");

			return this.AddInternal(new Cookie(name, value, domain, expires));
		}

		/// <summary>
		/// Adds a cookie to the colletion
		/// </summary>
		private Cookie AddInternal(Cookie cookie)
		{
			// Names are kept unique: adding a cookie drops every other cookie with the same name.
			// Matching is ordinal and case-sensitive.
			if (!cookies.Contains(cookie))
			{
				// remove all the existing ones with the same name.
				cookies.RemoveAll(o => string.Equals(o.Name, cookie.Name));
				// add the new one.
				cookies.Add(cookie);
			}

			// A name queued for deletion and added again in the same round trip must not be sent
			// as deleted, or the reply would expire the cookie just set.
			if (deleted != null)
			{
				// remove the cookie from the deleted collection because we reused it.
				deleted.RemoveAll(o => string.Equals(o.Name, cookie.Name));
			}

			this.Changed = true;

			cookie.Owner = this;

			return cookie;
		}

		/// <summary>
		/// Removes all <see cref="Cookie"/> instances from the <see cref="CookieCollection"/>.
		/// </summary>
		public void Clear()
		{
			Changed = true;

			if (deleted == null)
				deleted = new SynchronizedList<Cookie>();

			// Cleared cookies move to the deleted list so Render can send them to the browser as
			// deletions.
			foreach (var cookie in cookies)
				cookie.Deleted = true;
			deleted.AddRange(cookies);
			cookies.Clear();
		}

		/// <summary>
		/// Determines if the <see cref="CookieCollection"/> contains a specific <see cref="Cookie"/> instance.
		/// </summary>		
		/// <param name="cookie">The <see cref="Cookie"/> instance to locate in the <see cref="CookieCollection"/>.</param>
		public bool Contains(Cookie cookie)
		{
			return cookies.Contains(cookie);
		}

		/// <summary>
		/// Retrieves the index of a specified <see cref="Cookie"/> instance is the <see cref="CookieCollection"/>.
		/// </summary>
		/// <param name="cookie">The <see cref="Cookie"/> instance to locate in the <see cref="CookieCollection"/>.</param>
		/// <returns>The index of a specified <see cref="Cookie"/> instance in the <see cref="CookieCollection"/>.</returns>
		public int IndexOf(Cookie cookie)
		{
			return cookies.IndexOf(cookie);
		}

		/// <summary>
		/// Retrieves the index of the <see cref="Cookie"/> instance with the specified name in the <see cref="CookieCollection"/>.
		/// </summary>
		/// <param name="name">The name of the <see cref="Cookie"/> to retrieve the index for.</param>
		/// <returns>The index of the <see cref="Cookie"/> instance with the specified name in the <see cref="CookieCollection"/>.</returns>
		public int IndexOf(string name)
		{
			// Returns -1 when no cookie has this name; a null name matches only cookies whose name
			// is null.
			return cookies.FindIndex(o => string.Equals(o.Name, name));
		}

		/// <summary>
		/// Removes the specified <see cref="Cookie"/> instance from the <see cref="CookieCollection"/>.
		/// </summary>
		/// <param name="cookie">The <see cref="Cookie"/> instance to remove from the <see cref="CookieCollection"/>.</param>
		public bool Remove(Cookie cookie)
		{
			if (cookie == null)
				throw new ArgumentNullException("cookie");

			// A cookie that has never been rendered is unknown to the browser, so it is only
			// dropped; one it already holds is marked Deleted and queued so Render sends its
			// removal.
			if (cookie.New)
			{
				cookies.Remove(cookie);
			}
			else
			{
				if (deleted == null)
					deleted = new SynchronizedList<Cookie>();

				cookie.Deleted = true;
				deleted.Add(cookie);
				cookies.Remove(cookie);
			}

			Changed = true;

			// Always returns true, even when the instance was not in the collection.
			return true;
		}

		/// <summary>
		/// Removes the specified <see cref="Cookie"/> instance from the <see cref="CookieCollection"/>.
		/// </summary>
		/// <param name="name">The name of the <see cref="Cookie"/> instance to remove from the <see cref="CookieCollection"/>.</param>
		public bool Remove(string name)
		{
			// Null or empty names return false instead of throwing, unlike the other overloads.
			if (String.IsNullOrEmpty(name))
				return false;

			int index = IndexOf(name);
			if (index < 0)
				return false;

			this.RemoveAt(index);
			return true;
		}

		/// <summary>
		/// Removes the <see cref="Cookie"/> instance from the specified index of the <see cref="CookieCollection"/>.
		/// </summary>
		/// <param name="index">The index for the <see cref="Cookie"/> instance to remove from the <see cref="CookieCollection"/>.</param>
		public void RemoveAt(int index)
		{
			if (index < 0 || index >= this.cookies.Count)
				throw new ArgumentOutOfRangeException();

			this.Remove(cookies[index]);
		}

		/// <summary>
		/// Copies the <see cref="Cookie"/> items in the <see cref="CookieCollection"/> to the specified array starting at the specified index.
		/// </summary>
		/// <param name="array">The <see cref="Array"/> of <see cref="Cookie"/> instances to copy the <see cref="CookieCollection"/> items to.</param>
		/// <param name="index">The starting index to copy to.</param>
		public void CopyTo(Cookie[] array, int index)
		{
			this.cookies.CopyTo(array, index);
		}

		#endregion

		#region Explicit members

		Cookie IList<Cookie>.this[int index]
		{
			get
			{
				return cookies[index];
			}
			set
			{
				// Setting by index is not supported because it would skip the name uniqueness and
				// change tracking in AddInternal.
				throw new NotSupportedException();
			}
		}

		bool ICollection<Cookie>.IsReadOnly
		{
			get { return false; }
		}

		void IList<Cookie>.Insert(int index, Cookie cookie)
		{
			throw new NotSupportedException();
		}

		IEnumerator IEnumerable.GetEnumerator()
		{
			return cookies.GetEnumerator();
		}

		#endregion

		#region IEnumerable<Cookie>

		/// <summary>
		/// Gets an enumerator.
		/// </summary>
		/// <returns>The <see cref="IEnumerator"/> used to iterate the collection.</returns>
		public IEnumerator<Cookie> GetEnumerator()
		{
			return cookies.GetEnumerator();
		}

		#endregion

		#region Render

		/// <summary>
		/// Returns the lines for cookies to send back for this request, or null when nothing
		/// changed. Deletions come first, then new or changed cookies, and the tracking state is
		/// reset so the next call only reports later changes.
		/// </summary>
		internal string[] Render()
		{
			string[] cookies = null;

			// if there are no changes there is nothing to do.
			if (this.Changed == false)
				return null;

			List<string> serverCookies = null; 

			if (deleted != null)
			{
				foreach (Cookie cookie in deleted)
				{
					// ignore cookies without a name.
					if (string.IsNullOrEmpty(cookie.Name))
						continue;

					if (serverCookies == null)
						serverCookies = new List<string>();

					// Every named deleted cookie is sent, whatever its New or Changed flags.
					serverCookies.Add(cookie.ToServerString());
				}
			}

			foreach (Cookie cookie in this.cookies)
			{
				// ignore cookies without a name.
				if (string.IsNullOrEmpty(cookie.Name))
					continue;

				// send only what changed.
				if (!cookie.New && !cookie.Changed)
					continue; 

				if (serverCookies == null)
					serverCookies = new List<string>();

				serverCookies.Add(cookie.ToServerString());

				// Flags are cleared once rendered so the cookie is not sent again and a later
				// Remove queues it as a deletion.
				cookie.New = false;
				cookie.Changed = false;
			}

			Changed = false;

			// The deleted list is emptied after rendering so each deletion goes out only once.
			if (deleted != null)
			{
				deleted.Clear();
				deleted.TrimExcess();
			}

			if (serverCookies != null && serverCookies.Count > 0)
				cookies = serverCookies.ToArray();

			return cookies;
		}

		#endregion

		private SynchronizedList<Cookie> cookies;
		private SynchronizedList<Cookie> deleted;

		private static string[] Empty = new string[0];
	}
}
