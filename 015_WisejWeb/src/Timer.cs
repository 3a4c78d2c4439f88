using System;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using Wisej.Base;
using Wisej.Design;


namespace Wisej.Web
{
	/// <summary>
	/// Implements a timer that raises an event at user-defined intervals.
	/// </summary>
	[DefaultEvent("Tick")]
	[DefaultProperty("Interval")]
	[ToolboxItem(true)]
	[ToolboxBitmap(typeof(System.Windows.Forms.Timer))]
	[SRDescription("DescriptionTimer")]
	public class Timer : Component
	{
		private bool _enabled;
		/// <summary>
		/// Matches the DefaultValue(1000) attribute on Interval, so the designer does not serialize
		/// the default.
		/// </summary>
		private int _interval = 1000;
		private object _tag;

		/// <summary>
		/// Initializes a new instance of the <see cref="Timer"/> class.
		/// </summary>
		public Timer()
		{
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="Timer"/> class with the specified container.
		/// </summary>
		/// <param name="container">An <see cref="IContainer"/> that represents the container for the 
		/// timer component.</param>
		public Timer(IContainer container) : this()
		{
			if (container == null)
			{
				throw new ArgumentNullException("container");
			}

			// Adding to the container ties this timer's disposal to the container's.
			container.Add(this);
		}

		/// <summary>
		/// Occurs when the specified timer interval has elapsed and the timer is enabled.
		/// </summary>
		[SRCategory("CatBehavior")]
		[SRDescription("TimerTimerDescr")]
		public event EventHandler Tick;

		/// <summary>
		/// Raises the <see cref="E:Tick"/> event.
		/// </summary>
		/// <param name="e">An <see cref="EventArgs"/> that contains the event data.</param>
		protected virtual void OnTick(EventArgs e)
		{
			if (Tick != null)
			{
				Tick(this, e);
			}
		}

		/// <summary>
		/// Gets or sets a value indicating whether the timer is running.
		/// </summary>
		[DefaultValue(false)]
		[SRCategory("CatBehavior")]
		[SRDescription("TimerEnabledDescr")]
		public virtual bool Enabled
		{
			get { return _enabled; }
			set
			{
				// Update runs only on a real change, so setting the same value again does not
				// resend the configuration.
				if (_enabled != value)
				{
					this._enabled = value;
					this.Update();
				}
			}
		}

		/// <summary>
		/// Gets or sets the time, in milliseconds, before the <see cref="E:Tick" /> event is raised relative to the last occurrence of the <see cref="E:Tick" /> event.
		/// </summary>
		[DefaultValue(1000)]
		[SRCategory("CatBehavior")]
		[SRDescription("TimerIntervalDescr")]
		public int Interval
		{
			get { return _interval; }
			set
			{
				// Zero and negative values are rejected before any state changes, so a failed set
				// leaves the previous interval in place.
				if (value < 1)
				{
					throw new ArgumentOutOfRangeException("Interval", SR.GetString("TimerInvalidInterval", value));
				}

				if (_interval != value)
				{
					this._interval = value;
					this.Update();
				}
			}
		}

		/// <summary>
		/// Gets or sets an object that contains data about the component.
		/// </summary>
		[Bindable(true)]
		[DefaultValue(null)]
		[Localizable(false)]
		[SRCategory("CatData")]
		[SRDescription("ControlTagDescr")]
		[TypeConverter(typeof(System.ComponentModel.StringConverter))]
		public Object Tag
		{
			get { return _tag; }
			set { _tag = value; }
		}

		/// <summary>
		/// Releases the resources used by the <see cref="Timer"/>.
		/// </summary>
		/// <param name="disposing">true to release both managed and unmanaged resources; false to release only unmanaged resources.</param>
		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				// Going through Enabled rather than the field triggers Update, so the browser-side
				// timer is told to stop before the component is released.
				this.Enabled = false;
			}

			base.Dispose(disposing);
		}

		/// <summary>
		/// Starts the timer.
		/// </summary>
		public void Start()
		{
			this.Enabled = true;
		}

		/// <summary>
		/// Stops the timer.
		/// </summary>
		public void Stop()
		{
			this.Enabled = false;
		}

		/// <summary>
		/// Returns a <see cref="T:System.String"/> that represents the current <see cref="T:System.Object"/>.
		/// </summary>
		/// <returns>A <see cref="T:System.String"/> that represents the current <see cref="T:System.Object"/>.</returns>
		public override string ToString()
		{
			return base.ToString() + ", Interval: " + this.Interval;
		}

		private void ProcessIntervalWebEvent(Wisej.Core.WisejEventArgs e)
		{
			// A tick request can still arrive from the client after the timer was disabled on the
			// server; dropping it here keeps Tick from firing while Enabled is false.
			if (!this.Enabled)
				return;

			OnTick(EventArgs.Empty);
		}

		/// <summary>
		/// Handles the event sent to the component from the client and raises the 
		/// appropriate server side event.
		/// </summary>
		protected override void OnWebEvent(Wisej.Core.WisejEventArgs e)
		{
			switch (e.Type)
			{
				case "interval":
					this.ProcessIntervalWebEvent(e);
					break;
				default:
					// Event types other than "interval" are left to the base class.
					base.OnWebEvent(e);
					break;
			}
		}

		protected override void OnWebRender(dynamic config)
		{
			base.OnWebRender(config);

			config.className = "wisej.web.Timer";
			config.enabled = this.Enabled;
			// Values below 100 are sent to the browser as 100, so an Interval of 20 still ticks
			// about every 100 ms on the client; the property keeps the raw value.
			config.interval = System.Math.Max(this.Interval, 100);

			config.wiredEvents = new WiredEvents();
			// Wiring "interval" is what makes the client send the tick events that OnWebEvent
			// routes to ProcessIntervalWebEvent.
			config.wiredEvents.Add("interval");
		}
	}
}
