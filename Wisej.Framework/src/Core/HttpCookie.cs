using System.Collections.Specialized;
using Microsoft.AspNetCore.Http;
using System;
using Microsoft.Extensions.Primitives;

namespace Wisej.Core
{
	/// <summary>
	/// Represents an individual HTTP cookie.
	/// </summary>
	[ApiCategory("General")]
	public class HttpCookie
	{
		private string _name;
		private string _value;
		private string _domain;
		private string _path;
		private bool _secure;
		private bool _httpOnly;
		private DateTime _expires;
		private SameSiteMode _sameSite;

		private NameValueCollection _values;
		private CookieOptions _options;

		/// <summary>
		/// Initializes a new instance of the HttpCookie class
		/// </summary>
		public HttpCookie(string name)
		{
			this._name = name;
		}

		/// <summary>
		/// Initializes a new instance of the HttpCookie class using the specified cookie name and value.
		/// </summary>
		public HttpCookie(string name, string value)
		{
			this._name = name;
			this._value = value;
		}

		internal CookieOptions Options
		{
			get
			{
				// The options are captured once, on first use. Changes made to Path, Secure,
				// Domain, Expires, HttpOnly or SameSite after that point are not reflected.
				if (_options is null)
				{
					_options = new CookieOptions();
					_options.Path = this._path;
					_options.Secure = this._secure;
					_options.Domain = this._domain;
					// When Expires is never set, this is DateTime.MinValue and the cookie has no expiry.
					if (this._expires != DateTime.MinValue)
						_options.Expires = new DateTimeOffset(this._expires);
					_options.HttpOnly = this._httpOnly;
					_options.SameSite = (Microsoft.AspNetCore.Http.SameSiteMode)this._sameSite;
				}
				return _options;
			}
		}

		/// <summary>
		/// Gets the cookie name.
		/// </summary>
		public string Name
		{
			get { return _name; }
			set { _name = value; }
		}

		/// <summary>
		/// Gets the virtual path to transmit with the cookie.
		/// </summary>
		public string Path
		{
			get { return _path; }
			set { _path = value; }
		}

		/// <summary>
		/// Gets a Boolean value indicating whether to transmit the cookie using Secure Sockets Layer (SSL)—that is, over HTTPS only.
		/// </summary>
		public bool Secure
		{
			get { return _secure; }
			set { _secure = value; }
		}

		/// <summary>
		/// Gets a value indicating whether a cookie is accessible by client-side script.
		/// </summary>
		public bool HttpOnly
		{
			get { return _httpOnly; }
			set { _httpOnly = value; }
		}

		/// <summary>
		/// Gets or sets the domain to associate the cookie with.
		/// </summary>
		public string Domain
		{
			get { return _domain; }
			set { _domain = value; }
		}

		/// <summary>
		/// Gets or sets the expiration date and time for the cookie.
		/// </summary>
		public DateTime Expires
		{
			get { return _expires; }
			set { _expires = value; }
		}

		#region Values

		/// <summary>
		/// Gets or sets an individual cookie value.
		/// </summary>
		public string Value
		{
			get { return _values != null ? ValuesToString() : _value; }
			set { _value = value; _values = null; }
		}

		private string ValuesToString()
		{
			var sb = new System.Text.StringBuilder();
			bool first = true;
			for (int i = 0; i < _values.Count; i++)
			{
				string key = _values.GetKey(i);
				string[] vals = _values.GetValues(i) ?? new string[] { null };
				foreach (string v in vals)
				{
					if (!first)
						sb.Append('&');
					first = false;
					if (key != null)
						sb.Append(key).Append('=');
					sb.Append(v);
				}
			}
			return sb.ToString();
		}

		/// <summary>
		/// Gets or sets a value to specify the SameSite behavior of the cookie instance.
		/// </summary>
		public SameSiteMode SameSite
		{
			get { return _sameSite; }
			set { _sameSite = value; }
		}

		/// <summary>
		/// Gets a value indicating whether an HttpCookie instance contains a keyed list of collections.
		/// </summary>
		public bool HasKeys
		{
			get
			{
				return Values.HasKeys();
			}
		}

		/// <summary>
		/// Gets a collection that represents the cookie values.
		/// </summary>
		public NameValueCollection Values
		{
			get
			{
				if (_values == null)
				{
					// The values are parsed from Value once and then cached. Setting Value
					// afterwards discards the cache so they are parsed again.
					_values = FillFromString(Value);
				}
				return _values;
			}
		}

		/// <summary>
		/// Gets a specified member of a group of key/value pairs in an HttpCookie instance.
		/// </summary>
		public string this[string key]
		{
			get
			{
				return Values[key];
			}
			set
			{
				Values[key] = value;
			}
		}

		#endregion

		/// <summary>
		/// Parses "a=1&amp;b=2" into pairs split on '&amp;'. Only the first '=' in each pair
		/// separates key from value, so "a=1=2" gives key "a" and value "1=2". A pair without '='
		/// is stored under a null key, and an empty or null string yields an empty collection.
		/// </summary>
		NameValueCollection FillFromString(string s)
		{
			NameValueCollection c = new NameValueCollection();
			int s_length = (s != null) ? s.Length : 0;
			for (int pos = 0; pos < s_length; pos++)
			{
				int startPos = pos;
				int nextEqual = -1;
				for (; pos < s_length; pos++)
				{
					char ch = s[pos];
					if (ch == '=')
					{
						if (nextEqual < 0)
						{
							nextEqual = pos;
						}
					}
					else if (ch == '&')
					{
						break;
					}
				}
				string key = null;
				string value = null;
				if (nextEqual >= 0)
				{
					key = s.Substring(startPos, nextEqual - startPos);
					value = s.Substring(nextEqual + 1, pos - nextEqual - 1);
				}
				else
				{
					value = s.Substring(startPos, pos - startPos);
				}
				c.Add(key, value);
				// A trailing '&' adds one empty value under a null key, so "a=1&" gives two
				// entries.
				if ((pos == s_length - 1) && (s[pos] == '&'))
				{
					c.Add(null, String.Empty);
				}
			}
			return c;
		}
	}
}
