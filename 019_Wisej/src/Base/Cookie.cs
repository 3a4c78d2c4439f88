using System.Globalization;
using System.Text;
using System.Web;

namespace Wisej.Base
{
	/// <summary>
	/// A Cookie is a bit of text stored on the client browser.  They are often used 
	/// to identify a user.
	/// </summary>
	public class Cookie
	{
		bool _changed;
		string _name;
		string _path = "/";
		string _domain;
		/// <summary>
		/// MinValue means no Expires attribute, i.e. a session cookie.
		/// </summary>
		System.DateTime _expires = System.DateTime.MinValue;
		bool _secure;
		string _value;

		/// <summary>
		/// Initializes an instance of the Cookie class.
		/// </summary>
		public Cookie()
		{
			this.New = true;
		}

		/// <summary>
		/// Initializes an instance of the Cookie class with the specified
		/// name and value.
		/// </summary>
		/// <param name="name">The name of the cookie to create</param>
		/// <param name="value">The initial value for the cookie</param>
		public Cookie(string name, string value)
		{
			if(name == null)
				throw new System.ArgumentNullException("name");

			this.New = true;
			_name = name;
			_value = value;
		}

		/// <summary>
		/// Initializes an instance of the Cookie class with the specified
		/// name and value.
		/// </summary>
		/// <param name="name">The name of the cookie to create</param>
		/// <param name="value">The initial value for the cookie</param>
		public Cookie(string name, string value, string domain)
		{
			if(name == null)
				throw new System.ArgumentNullException("name");

			this.New = true;
			_name = name;
			_value = value;
			_domain = domain;
		}

		/// <summary>
		/// Initializes an instance of the Cookie class with the specified
		/// name and value and expiration date.
		/// </summary>
		/// <param name="name">The name of the cookie to create.</param>
		/// <param name="value">The initial value for the cookie.</param>
		/// <param name="expires">The date and time at which the 
		/// cookie expires.</param>
		public Cookie(string name, string value, System.DateTime expires)
		{
			if(name == null)
				throw new System.ArgumentNullException("name");

			this.New = true;
			_name = name;
			_value = value;
			_expires = expires;
		}

		/// <summary>
		/// Initializes an instance of the Cookie class with the specified
		/// name and value and expiration date.
		/// </summary>
		/// <param name="name">The name of the cookie to create.</param>
		/// <param name="value">The initial value for the cookie.</param>
		/// <param name="expires">The date and time at which the 
		/// cookie expires.</param>
		public Cookie(string name, string value, string domain, System.DateTime expires)
		{
			if(name == null)
				throw new System.ArgumentNullException("name");

			this.New = true;
			_name = name;
			_value = value;
			_expires = expires;
			_domain = domain;
		}

		/// <summary>
		/// Initializes an instance of the Cookie class based on an existing HttpCookie.
		/// </summary>
		/// <param name="httpCookie">The inner cookie.</param>
		internal Cookie(HttpCookie httpCookie)
		{
			if (httpCookie == null)
				throw new System.ArgumentNullException("httpCookie");

			// Cookies from the request are not new, so removing them must send an expired cookie
			// to the browser.
			this.New = false;
			_name = httpCookie.Name;
			_path = httpCookie.Path;
			_value = httpCookie.Value;
			_domain = httpCookie.Domain;
			_secure = httpCookie.Secure;
			_expires = httpCookie.Expires;
		}

		/// <summary>
		/// Gets the CookieCollection that owns this Cookie.
		/// </summary>
		internal CookieCollection Owner { get; set; }

		/// <summary>
		/// Flag that indicates the Cookie is new.
		/// </summary>
		internal bool New { get; set; }

		/// <summary>
		/// Flag that indicates if this cookie is marked as deleted.
		/// </summary>
		internal bool Deleted { get; set; }

		/// <summary>
		/// Flag that indicates if this cookie is marked dirty and needs to be serialized.
		/// </summary>
		internal bool Changed
		{
			get
			{
				return _changed;
			}
			set
			{
				// Only a real change flags the owner, so clearing an unchanged flag doesn't force
				// a render.
				if (_changed != value)
				{
					if (this.Owner != null)
						this.Owner.Changed = true;

					_changed = value;
				}
			}
		}

		/// <summary>
		/// Gets and sets the name of the cookie.
		/// </summary>
		public string Name
		{
			get
			{
				return _name ?? string.Empty;
			}
			set
			{
				if (_name != value)
				{
					_name = value;
					this.Changed = true;
				}
			}
		}

		/// <summary>
		/// The URL path for this cookie
		/// </summary>
		public string Path
		{
			get
			{
				return _path ?? string.Empty;
			}
			set
			{
				if (_path != value)
				{
					_path = value;
					this.Changed = true;
				}
			}
		}

		/// <summary>
		/// Gets and sets the domain of the cookie.
		/// </summary>
		public string Domain
		{
			get
			{
				return _domain ?? string.Empty;
			}
			set
			{
				// Domain and Secure flag a change even when the value is the same.
				_domain = value;
				this.Changed = true;
			}
		}

		/// <summary>
		/// Gets and sets the expiration date for the Cookie.  Setting the
		/// date to System.DateTime.MinValue causes the Cookie to never expire.
		/// </summary>
		public System.DateTime Expires
		{
			get
			{
				return _expires;
			}
			set
			{
				if (_expires != value)
				{
					_expires = value;
					this.Changed = true;
				}
			}
		}

		/// <summary>
		/// Indicates if the Cookie is only valid for an SSL connection.
		/// </summary>
		public bool Secure
		{
			get
			{
				return _secure;
			}
			set
			{
				_secure = value;
				this.Changed = true;
			}
		}

		/// <summary>
		/// Gets and sets the cookie's string value.
		/// </summary>
		public string Value
		{
			get
			{
				return _value ?? string.Empty;
			}
			set
			{
				if (_value != value)
				{
					_value = value;
					this.Changed = true;
				}
			}
		}

		/// <summary>
		/// Overrides Object.ToString to return the cookie's name and value.
		/// </summary>
		/// <returns>The cookie's string representation.</returns>
		public override string ToString()
		{
			return "Name=" + this.Name + "; Value=" + this.Value;
		}

		/// <summary>
		/// Returns a string that includes the name, the value, and the 
		/// cookie options, if set.
		/// </summary>
		/// <returns>
		/// A string that serializes a Cookie object value into a format 
		/// suitable for being sent in an Http response.
		/// </returns>
		protected internal virtual string ToServerString()
		{
			var sb = new StringBuilder();
			sb.Append(this.Name);
			sb.Append('=');

			// A deleted cookie has no value and an expiry in the past so the browser drops it. Its
			// domain and path are kept to match the original cookie.
			if (this.Deleted)
			{
				sb.Append("; Expires=Thu, 01 Jan 1970 00:00:00 UTC");

				if (this.Domain != "")
					sb.Append("; Domain=").Append(this.Domain);

				if (this.Path != "")
					sb.Append("; Path=").Append(this.Path);
			}
			else
			{
				// The value is JavaScript-escaped, not URL-encoded, for the client script that
				// applies it.
				sb.Append(HttpUtility.JavaScriptStringEncode(this.Value));

				if (_expires != System.DateTime.MinValue)
				{
					sb.Append("; Expires=");
					var date = _expires.ToUniversalTime();
					// Example: 5 March 2024 14:00 local at UTC+1 renders as "Tue, 05-Mar-2024
					// 13:00:00 GMT".
					sb.Append(date.ToString("ddd, dd-MMM-yyyy HH':'mm':'ss 'GMT'",
						DateTimeFormatInfo.InvariantInfo));
				}

				if (this.Secure)
					sb.Append("; Secure");

				if (this.Domain != "")
				{
					sb.Append("; Domain=");
					sb.Append(this.Domain);
				}

				if (this.Path != "")
				{
					sb.Append("; Path=");
					sb.Append(this.Path);
				}
			}

			return sb.ToString();
		}
	}
}
