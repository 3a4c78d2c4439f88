using System;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using Wisej.Base;
using Wisej.Core;

namespace Wisej.Web
{
	/// <summary>
	/// Represents a Toast notification.
	/// </summary>
	[System.ComponentModel.ApiCategory("Notifications")]
	public class Toast : Component
	{
		#region Properties

		bool _autoDispose;
		/// <summary>
		/// The default of 5000 ms means the Toast closes itself after 5 seconds. The remarks state
		/// that -1 keeps it open until clicked.
		/// </summary>
		int _autoCloseDelay = 5000;
		bool _allowHtml;
		ContentAlignment _alignment = ContentAlignment.TopRight;
		string _text = String.Empty;
		string _icon = String.Empty;
		Color _backColor;
		Color _foreColor;

		#endregion

		#region Events

		/// <summary>
		/// Occurs when the user clicks on the Toast.
		/// </summary>
		public event EventHandler Click;

		/// <summary>
		/// Raises the <see cref="Click"/> event.
		/// </summary>
		/// <param name="e">A <see cref="EventArgs"/> object containing information about the event.</param>
		protected virtual void OnClick(EventArgs e)
		{
			Click?.Invoke(this, e);
		}

		/// <summary>
		/// Occurs when the Toast is closed.
		/// </summary>
		public event EventHandler Closed;

		/// <summary>
		/// Raises the <see cref="Closed"/> event.
		/// </summary>
		/// <param name="e">A <see cref="EventArgs"/> object containing information about the event.</param>
		protected virtual void OnClosed(EventArgs e)
		{
			Closed?.Invoke(this, e);
		}
		#endregion
		/// <summary>
		/// Initializes a new instance of the class.
		/// </summary>
		/// <param name="text">The initial text for the Toast.</param>
		/// <param name="icon">The initial icon for the Toast.</param>
		public Toast(string text = "", string icon = "")
		{
			// Unlike the Text and IconSource setters, the constructor stores its arguments as
			// given, without turning null into an empty string.
			_text = text;
			_icon = icon;
		}

		/// <summary>
		/// Gets or sets whether the Toast should be disposed once closed.
		/// </summary>
		/// <remarks>When <see langword="true"/> the Toast will be disposed automatically when closed, either manually or automatically.</remarks>
		public virtual bool AutoDispose
		{
			get
			{
				return this._autoDispose;
			}
			set
			{
				// Setting this only changes the field; it is also what Dispose and the "close"
				// event check.
				this._autoDispose = value;
			}
		}

		/// <summary>
		/// Gets or sets the interval in milliseconds to wait before closing the Toast automatically.
		/// </summary>
		/// <remarks>
		/// If -1, the Toast will remain open until the user clicks on it.
		/// </remarks>
		public virtual int AutoCloseDelay
		{
			get
			{
				return this._autoCloseDelay;
			}
			set
			{
				// No Update is requested here either.
				this._autoCloseDelay = value;
			}
		}

		/// <summary>
		/// Gets or sets whether the Toast content should be handled as Html.
		/// </summary>
		/// <value>
		/// If <see langword="true"/> [allow HTML]; otherwise, <see langword="false"/>.
		/// The default value is <see langword="false"/>.
		/// </value>
		/// <remarks>
		/// When <see langword="true"/> HTML tags will be interpreted as actual HTML and will be blended with the content. 
		/// When <see langword="false"/> HTML tags will be treated as literal text and displayed with the content.
		/// </remarks>
		public virtual bool AllowHtml
		{
			get
			{
				return this._allowHtml;
			}
			set
			{
				// Update is requested only on a real change, so setting the same value again
				// causes no client update.
				if (this._allowHtml != value)
				{
					this._allowHtml = value;
					this.Update();
				}
			}
		}

		/// <summary>
		/// Gets or sets the alignment of the text inside of the Toast.
		/// </summary>
		public virtual ContentAlignment Alignment
		{
			get { return this._alignment; }
			set
			{
				// No Update is requested here, unlike the styling setters.
				this._alignment = value;
			}
		}

		/// <summary>
		/// Gets or sets the text of the Toast.
		/// </summary>
		public virtual string Text
		{
			get
			{
				return this._text;
			}
			set
			{
				// Null is normalised to an empty string, so the comparison below and ToString
				// never see null coming from this setter.
				value = value ?? String.Empty;
				if (this._text != value)
				{
					this._text = value;
					this.Update();
				}
			}
		}

		/// <summary>
		/// Gets or sets the icon of the Toast.
		/// </summary>
		public virtual string IconSource
		{
			get
			{
				return this._icon;
			}
			set
			{
				value = value ?? String.Empty;
				if (this._icon != value)
				{
					this._icon = value;
					this.Update();
				}
			}
		}

		/// <summary>
		/// Gets or sets the background <see cref="Color"/> of the Toast.
		/// </summary>
		public virtual Color BackColor
		{
			get
			{
				return this._backColor;
			}
			set
			{
				if (this._backColor != value)
				{
					this._backColor = value;
					this.Update();
				}
			}
		}

		/// <summary>
		/// Gets or sets the text <see cref="Color"/> of the Toast.
		/// </summary>
		public virtual Color ForeColor
		{
			get
			{
				return this._foreColor;
			}
			set
			{
				if (this._foreColor != value)
				{
					this._foreColor = value;
					this.Update();
				}
			}
		}

		#region Methods

		/// <summary>
		/// Show the Toast.
		/// </summary>
		public Toast Show()
		{
			// Show refuses a disposed Toast. Close has no such check.
			if (IsDisposed)
				throw new ObjectDisposedException(this.ToString());

			this.Call("show");

			// Returning this lets a call chain straight off the constructor, as in new
			// Toast("Saved").Show().
			return this;
		}

		/// <summary>
		/// Closes the Toast.
		/// </summary>
		public void Close()
		{
			this.Call("close");
		}

		/// <summary>
		/// Releases all resources used by the Toast.
		/// </summary>
		/// <param name="disposing">
		/// Indicates whether this method is called by the Dispose method or by the finalizer.
		/// </param>
		protected override void Dispose(bool disposing)
		{
			// Unregistering happens only for AutoDispose toasts, and only on an explicit Dispose,
			// never from the finalizer.
			if (disposing && this.AutoDispose)
			{
				ComponentManager.Unregister(this);
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// Returns a <see cref="string"/> containing the name and the text of the Toast.
		/// </summary>
		/// <returns>A String containing the name and text of the control.</returns>
		public override string ToString()
		{
			// For example, Text "Saved" gives "Wisej.Web.Toast [Saved]". This string is also the
			// message of the exception thrown by Show.
			return this.GetType().FullName + " [" + Text + "]";
		}

		#endregion

		#region Event handlers

		/// <summary>
		/// Raises the <see cref="T:Wisej.Core.WisejControl.WebEvent" /> event.
		/// </summary>
		/// <param name="e">The <see cref="T:Wisej.Core.WisejEventArgs" /> instance containing the event data.</param>
		protected override void OnWebEvent(WisejEventArgs e)
		{
			switch (e.Type)
			{
				case "close":
					this.OnClosed(EventArgs.Empty);
					// Closed is raised before any disposal, so handlers still see a live Toast
					// whose Text and other properties are readable.
					if (this.AutoDispose)
						this.Dispose();
					break;
				case "tap":
					this.OnClick(EventArgs.Empty);
					break;
			}
			// The base handler always runs afterwards, even when the Toast was just disposed
			// above.
			base.OnWebEvent(e);
		}

		#endregion

		#region Web rendering

		/// <summary>
		/// Renders the client component.
		/// </summary>
		/// <param name="config">Dynamic configuration object.</param>
		protected override void OnWebRender(dynamic config)
		{
			base.OnWebRender((object)config);
			config.className = "wisej.web.Toast";
			config.icon = this.IconSource;
			config.alignment = this.Alignment;
			config.autoDispose = this.AutoDispose;
			config.autoCloseDelay = this.AutoCloseDelay;
			config.backgroundColor = this.BackColor;
			config.textColor = this.ForeColor;
			// AllowHtml decides whether Text is passed through as markup or escaped so tags show
			// as literal text.
			config.label = TextUtils.EscapeTextInternal(this.Text, this.AllowHtml, false, true);
			// Only "close" and "tap" are wired. These are the two types OnWebEvent handles; any
			// other client event type never reaches it from here.
			config.wiredEvents = new WiredEvents();
			config.wiredEvents.Add("close", "tap");
		}
		#endregion
	}
}
