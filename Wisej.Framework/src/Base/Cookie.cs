using System;

namespace Wisej.Base
{
    /// <summary>
    /// Represents a cookie.
    /// </summary>
    [ApiCategory("General")]
    public class Cookie
    {

        private bool _changed;
        /// <summary>
        /// DateTime.MinValue means no expiration. ToServerString then omits Expires and the cookie
        /// lasts only for the browser session.
        /// </summary>
        private DateTime _expires = DateTime.MinValue;
        private string _name;
        /// <summary>
        /// The path defaults to "/", so Path= is emitted unless the caller sets it to empty or
        /// null.
        /// </summary>
        private string _path = "/";
        private string _domain;
        private bool _secure;
        private string _value;

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="Cookie"/> class.
        /// </summary>
        /// <remarks>When the connection is closed, cookies defined without an explicit expiration date are discarded.
        /// This type of cookie is useful for small amounts of data that need to be preserved for a short while- for instance,
        /// while a user is browsing a given site. Because these cookies do not specify an expiration date, you can use them to maintain session state.</remarks>
        /// <example>This C#, ASP.NET example shows how a Cookie is used to retain the userName value across sessions.<br/>
        /// <br/>
        /// <code>
        /// using System;
        /// using Wisej.Web;
        /// 
        /// class CookieExample : Control
        /// {
        ///		private Cookie userName;
        ///		
        ///		public CookieExample() : base()
        ///		{
        ///			// Acquire an instance of a cookie using the constructor. 
        ///			userName = new Cookie();
        ///
        ///			// Add the cookie to the cookie collection. 
        ///			this.Cookies.Add(userName);
        ///			
        ///			if (!this.IsPostBack)
        ///			{ 
        ///				userName.Name = "userName";
        ///				userName.Value = textBox1.Text; 
        ///				return; 
        ///			}
        ///
        ///			// Set the cookie's properties. 
        ///			userName.Name = "userName";
        ///			userName.Value = textBox1.Text;
        ///		}
        /// }
        /// </code></example>
        public Cookie()
        {
            // Every constructor marks the cookie New. Changed stays false until a property changes
            // after construction.
            this.New = true;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="Cookie"/> class, using the specified name and value.
        /// </summary>
        /// <param name="name">An <see cref="string"/> that represents the cookie name.</param>
        /// <param name="value">An <see cref="string"/> that represents the cookie value.</param>
        /// <remarks>When the connection is closed, cookies defined without an explicit expiration date are discarded.
        /// This type of cookie is useful for small amounts of data that need to be preserved for a short while- for instance,
        /// while a user is browsing a given site. Because these cookies do not specify an expiration date, you can use them to maintain session state.</remarks>
        /// <example>This C#, ASP.NET example shows how a Cookie is used to retain the userName value across sessions.<br/>
        /// <br/>
        /// <code>
        /// using System;
        /// using Wisej.Web;
        /// 
        /// class CookieExample : Control
        /// {
        ///		private Cookie userName;
        ///		
        ///		public CookieExample() : base()
        ///		{
        ///			// Acquire an instance of a cookie using the constructor. 
        ///			userName = new Cookie("userName", textBox1.Text);
        ///
        ///			// Add the cookie to the cookie collection. 
        ///			this.Cookies.Add(userName);
        ///		}
        /// }
        /// </code></example>
        public Cookie(string name, string value)
        {
            // Only the name is validated. A null value or domain is allowed and reads back as an
            // empty string.
            if (name == null)
                throw new ArgumentNullException("name");

            this.New = true;
            _name = name;
            _value = value;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="Cookie"/> class, using the specified name, value, and domain.
        /// </summary>
        /// <param name="name">An <see cref="string"/> that represents the cookie name.</param>
        /// <param name="value">An <see cref="string"/> that represents the cookie value.</param>
        /// <param name="domain">An <see cref="string"/> that represents the cookie <see cref="Domain"/> attribute value.</param>
        /// <remarks>When the connection is closed, cookies defined without an explicit expiration date are discarded.
        /// This type of cookie is useful for small amounts of data that need to be preserved for a short while- for instance,
        /// while a user is browsing a given site. Because these cookies do not specify an expiration date, you can use them to maintain session state.</remarks>
        /// <example>This C#, ASP.NET example shows how a Cookie is used to retain the userName value across sessions.<br/>
        /// <br/>
        /// <code>
        /// using System;
        /// using Wisej.Web;
        /// 
        /// class CookieExample : Control
        /// {
        ///		private Cookie userName;
        ///		
        ///		public CookieExample() : base()
        ///		{
        ///			// Acquire an instance of a cookie using the constructor. 
        ///			userName = new Cookie("userName", textBox1.Text, "www.sample.example");
        ///
        ///			// Add the cookie to the cookie collection. 
        ///			this.Cookies.Add(userName);			
        ///		}
        /// }
        /// </code></example>
        public Cookie(string name, string value, string domain)
        {
            if (name == null)
                throw new ArgumentNullException("name");

            this.New = true;
            _name = name;
            _value = value;
            _domain = domain;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="Cookie"/> class, using the specified name, value, and expiration.
        /// </summary>
        /// <param name="name">An <see cref="string"/> that represents the cookie name.</param>
        /// <param name="value">An <see cref="string"/> that represents the cookie value.</param>
        /// <param name="expires">A DateTime that represents the cookie <see cref="Expires">Expires</see>.</param>
        /// <remarks>When the connection is closed, cookies defined without an explicit expiration date are discarded.
        /// This type of cookie is useful for small amounts of data that need to be preserved for a short while- for instance,
        /// while a user is browsing a given site. Because these cookies do not specify an expiration date, you can use them to maintain session state.</remarks>
        /// <example>This C#, ASP.NET example shows how a Cookie is used to retain the userName value for 24 hours.<br/>
        /// <br/>
        /// <code>
        /// using System;
        /// using Wisej.Web;
        ///
        /// class CookieExample : Control
        /// {
        ///		private Cookie userName;
        ///		
        ///		public CookieExample() : base()
        ///		{
        ///			// Acquire an instance of a cookie using the constructor. 
        ///			userName = new Cookie("userName", textBox1.Text, DateTime.Now.AddDays(1));
        ///
        ///			// Add the cookie to the cookie collection. 
        ///			this.Cookies.Add(userName);			
        ///		}
        /// }
        /// </code></example>
        public Cookie(string name, string value, DateTime expires)
        {
            if (name == null)
                throw new ArgumentNullException("name");

            this.New = true;
            _name = name;
            _value = value;
            _expires = expires;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="Cookie"/> class, using the specified name, value, domain, and expiration.
        /// </summary>
        /// <param name="name">An <see cref="string"/> that represents the cookie name.</param>
        /// <param name="value">An <see cref="string"/> that represents the cookie value.</param>
        /// <param name="domain">An <see cref="string"/> that represents the cookie <see cref="Domain"/>.</param>
        /// <param name="expires">A DateTime that represents the cookie <see cref="Expires">Expires</see>.</param>
        /// <remarks>When the connection is closed, cookies defined without an explicit expiration date are discarded.
        /// This type of cookie is useful for small amounts of data that need to be preserved for a short while- for instance,
        /// while a user is browsing a given site. Because these cookies do not specify an expiration date, you can use them to maintain session state.</remarks>
        /// <example>This C#, ASP.NET example shows how a Cookie is used to retain the userName value for 24 hours.<br/>
        /// <br/>
        /// <code>
        /// using System;
        /// using Wisej.Web;
        ///
        /// class CookieExample : Control
        /// {
        ///		private Cookie userName;
        ///		
        ///		public CookieExample() : base()
        ///		{
        ///			// Acquire an instance of a cookie using the constructor. 
        ///			userName = new Cookie("userName", textBox1.Text, DateTime.Now.AddDays(1));
        ///
        ///			// Add the cookie to the cookie collection. 
        ///			this.Cookies.Add(userName);			
        ///		}
        /// }
        /// </code></example>
        public Cookie(string name, string value, string domain, DateTime expires)
        {
            if (name == null)
                throw new ArgumentNullException("name");

            this.New = true;
            _name = name;
            _value = value;
            _expires = expires;
            _domain = domain;
        }

        #endregion Constructors

        #region Internal Properties

        internal CookieCollection Owner { get; set; }

        internal bool New { get; set; }

        internal bool Deleted { get; set; }

        internal bool Changed
        {
            get
            {
                return _changed;
            }
            set
            {
                // Any real transition, including a change back to false, sets Owner.Changed to
                // true. Without an owner, only the local flag changes.
                if (_changed != value)
                {
                    if (this.Owner != null)
                        this.Owner.Changed = true;
                    _changed = value;
                }
            }
        }

        #endregion Internal Properties

        #region Public Properties

        /// <summary>
        /// Gets or sets the cookie name.
        /// </summary>
        /// <value>An <see cref="string"/> that represents the cookie name.</value>
        /// <remarks>Use this property to get or set the name of a cookie.</remarks>
        public string Name
        {
            get
            {
                // A null name set through the property is stored as null but read back as an empty
                // string.
                return _name ?? string.Empty;
            }
            set
            {
                // Assigning an equal string does not mark the cookie changed.
                if (_name != value)
                {
                    _name = value;
                    this.Changed = true;
                }
            }
        }

        /// <summary>
        /// Gets or sets the virtual path to transmit with the current cookie.
        /// </summary>
        /// <value>A<see cref="string"/> that represents the virtual path to transmit with the cookie; the default value is /.</value>
        /// <remarks>
        /// Use this property to get or set the virtual path to transmit with the current cookie.
        /// </remarks>
        /// <example>The following example shows how to use <b>Path</b> to set the virtual path of a cookie that you are creating.
        /// This Cookie is transmitted when pages are requested from the path (or any subpath) of the requested resource.<br/>
        /// <br/>
        /// <code>
        /// // Acquire an instance of a cookie using the class constructor.
        /// Cookie userName = new Cookie();
        ///	userName.Path = "/myapp" // Name of the virtual directory where all .aspx pages will be stored.
        ///	
        ///	// Add the created cookie to the cookie collection.
        ///	this.Cookies.Add(userName);
        /// </code></example>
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
        /// Gets or sets the domain to associate the cookie with.
        /// </summary>
        /// <value>A System.String that represents the domain to associate the cookie with.</value>
        /// <remarks>Use this property to get or set the domain to associate the cookie with.</remarks>
        /// <example>The following example shows how to use Domain to specify that this cookie is to be passed any time a URL from the "sample.example" domain is requested.<br/>
        /// <br/>
        /// <code>
        /// // Acquire an instance of a cookie using the class constructor.
        /// Cookie userName = new Cookie();
        ///	userName.Domain = "sample.example"; // Domain name to associate with cookie.
        ///	
        ///	// Add the created cookie to the cookie collection.
        ///	this.Cookies.Add(userName);
        /// </code></example>
        public string Domain
        {
            get
            {
                return _domain ?? string.Empty;
            }
            set
            {
                // Unlike Name and Value, every assignment marks the cookie changed, even when the
                // value is the same.
                _domain = value;
                this.Changed = true;
            }
        }

        /// <summary>
        /// Gets or sets the expiration date and time for the cookie.
        /// </summary>
        /// <value>A <see cref="System.DateTime"/> that represents the expiration date and time for the cookie.</value>
        /// <remarks>
        /// Use this property to set the expiration date and time for the cookie.
        /// </remarks>
        /// <example>The following example shows how to use <b>Expires</b> to keep a cookie valid until the current date and time plus one day has elapsed.<br/>
        /// <br/>
        /// <code>
        /// // Acquire an instance of a cookie using the class constructor.
        /// Cookie userName = new Cookie();
        ///	userName.Expires = DateTime.Now.AddDays(1);
        ///	
        ///	this.Cookies.Add(userName);
        /// </code></example>
        public DateTime Expires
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
        /// Gets or sets a value indicating whether to transmit the cookie using Secure Sockets Layer (SSL)-that is, over HTTPS only.
        /// </summary>
        ///<value>A <see cref="bool"/> that indicates whether to transmit the cookie using HTTPS.</value>
        /// <remarks>Use this property to get or set a value indicating whether to transmit the cookie using Secure Sockets Layer
        /// (SSL)-that is, over HTTPS only.</remarks>
        /// <example>The following example shows how to use <b>Secure</b> to mark a cookie to be transmitted using HTTPS.<br/>
        /// <br/>
        /// <code>
        /// // Acquire an instance of a cookie using the class constructor.
        /// Cookie userName = new Cookie();
        ///	userName.Secure = true;
        ///	
        ///	// Add the created cookie to the cookie collection.
        ///	this.Cookies.Add(userName);
        /// </code></example>
        public bool Secure
        {
            get
            {
                return _secure;
            }
            set
            {
                // Every assignment marks the cookie changed, even when the value is the same.
                _secure = value;
                this.Changed = true;
            }
        }

        /// <summary>
        /// Gets or sets the virtual value of the cookie.
        /// </summary>
        /// <value>
        /// A <see cref="string"/> that represents the virtual value of the cookie; the default value is an empty string ("").
        /// </value>
        /// <remarks>
        /// Use this property to get or set the virtual value of the cookie.
        /// </remarks>
        /// <example>The following example shows how to use Value to set the value of a cookie that you are creating.<br/>
        /// <br/>
        /// <code>
        /// // Acquire an instance of a cookie using the class constructor.
        /// Cookie userName = new Cookie();
        ///	userName.Value = "user@mail.example";
        ///	
        ///	// Add the created cookie to the cookie collection.
        ///	this.Cookies.Add(userName);
        /// </code></example>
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

        #endregion Public Properties

        #region Public Methods

        /// <summary>
        /// Returns the string representation of the current instance.
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            return "Name=" + this.Name + "; " + "Value=" + this.Value;
        }

        #endregion Public Methods

        #region ICookie Interface

        /// <summary>
        /// Gets or sets the SameSite attribute for this cookie.
        /// </summary>
        /// <remarks>Use this property to get or set the SameSite attribute for the cookie.</remarks>
        /// <example>The following code shows how to use the SameSite property to set the value of a cookie to Lax.
        /// <code>
        /// cookie.SameSite = SameSiteMode.Lax;
        /// </code>
        /// The following API references can be used to ensure cookie access across sites.
        /// <list type="number">
        /// <item><description><c><a href="https://docs.microsoft.com/en-us/archive/blogs/winuiplatform/upcoming-change-to-same-site-cookie-behavior">https://docs.microsoft.com/en-us/archive/blogs/winuiplatform/upcoming-change-to-same-site-cookie-behavior</a></c></description></item>
        /// <item><description><c><a href="https://docs.microsoft.com/en-us/microsoftedge/web-platform/samesite-cookie-recommendations#attribute-interactions-in-ie-11">https://docs.microsoft.com/en-us/microsoftedge/web-platform/samesite-cookie-recommendations#attribute-interactions-in-ie-11</a></c></description></item>
        /// <item><description><c><a href="https://developers.google.com/search/blog/2020/01/get-ready-for-new-samesitenone-secure">https://developers.google.com/search/blog/2020/01/get-ready-for-new-samesitenone-secure</a></c></description></item>
        /// </list>
        /// </example>
        public SameSiteMode SameSite { get; set; }

        /// <summary>
        /// Defines the values for the SameSite attribute of a cookie.
        /// <para>Use the <see cref="Cookie.SameSite"/> property to set the value of a cookie.</para>
        /// </summary>
        [ApiCategory("General/Cookie")]
        public enum SameSiteMode
        {
            /// <summary>
            /// The SameSite attribute is not set. Behavior for when the attribute was not set may depend on the client's version of HTTP.
            /// See <c><a href="https://docs.microsoft.com/en-us/aspnet/core/security/samesite">https://docs.microsoft.com/en-us/aspnet/core/security/samesite</a></c> and
            /// <c><a href="https://tools.ietf.org/html/draft-ietf-httpbis-rfc6265bis-03">https://tools.ietf.org/html/draft-ietf-httpbis-rfc6265bis-03</a></c>
            /// for additional information.
            /// In particular, some clients might apply Lax when SameSite is unspecified.
            /// </summary>
            Unspecified = 0,
            /// <summary>
            /// SameSite is set to None. User agent will submit the cookie with same-site requests and cross-site requests.
            /// </summary>
            None = 1,
            /// <summary>
            /// SameSite is set to Lax. User agent will submit the cookie with same-site requests, and with cross-site top-level navigation requests made via GET methods.
            /// </summary>
            Lax = 2,
            /// <summary>
            /// SameSite is set to Strict. User agent will submit the cookie only with same-site requests.
            /// </summary>
            Strict = 3,
        }

        #endregion ICookie Interface

        #region Internal Methods

        /// <summary>
        /// Returns the string representation of the current instance.
        /// </summary>
        /// <returns></returns>
        protected internal virtual string ToServerString()
        {
            var sb = new System.Text.StringBuilder();

            // The name is appended as it is and the value URL-encoded, so a ';' in it can't add
            // attributes. For example: "userName=a%3Bb;Path=/".
            sb.Append(this.Name);
            sb.Append('=');

            // A deleted cookie is sent with an empty value and an expiration in 1970 so the
            // browser discards it. Only its domain and path are kept, to match the original cookie.
            if (this.Deleted)
            {
                sb.Append(";Expires=Thu, 01 Jan 1970 00:00:00 UTC");

                if (this.Domain != "")
                    sb.Append(";Domain=").Append(this.Domain);

                if (this.Path != "")
                    sb.Append(";Path=").Append(this.Path);
            }
            else
            {
                sb.Append(Uri.EscapeDataString(this.Value));

                if (_expires != DateTime.MinValue)
                {
                    sb.Append(";Expires=");
                    // ToUniversalTime treats a DateTime of Unspecified kind as local time.
                    var expires = _expires.ToUniversalTime();
                    // Formatted with invariant culture as "ddd, dd-MMM-yyyy HH:mm:ss GMT", so
                    // English day and month names are used whatever the server's culture.
                    sb.Append(expires.ToString(@"ddd, dd-MMM-yyyy HH':'mm':'ss \G\M\T", System.Globalization.DateTimeFormatInfo.InvariantInfo));
                }

                if (this.Secure)
                    sb.Append("; Secure");

                // An empty domain or path is left out of the header.
                if (this.Domain != "")
                {
                    sb.Append(";Domain=");
                    sb.Append(this.Domain);
                }

                if (this.Path != "")
                {
                    sb.Append(";Path=");
                    sb.Append(this.Path);
                }

                if (this.SameSite != SameSiteMode.Unspecified)
                {
                    sb.Append(";SameSite=");
                    // The enum name is appended as text, for example "SameSite=Lax".
                    sb.Append(this.SameSite);
                }
            }

            return sb.ToString();
        }

        #endregion Internal Methods

    }
}
