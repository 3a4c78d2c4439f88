using System;
using System.ComponentModel;
using System.Drawing;

using Wisej.Base;
using Wisej.Core;
using Wisej.Design;

namespace Wisej.Web
{

	/// <summary>
	/// Implements a timer that raises an event at user-defined intervals. This control is designed for a single-threaded 
	/// environment where UI or context thread is always the thread your application expects to be running on.
	/// </summary>
	///	<remarks>
	/// <para>The <see cref="Wisej.Web.Timer">Timer</see> control is suitable for Wisej applications.</para>
	/// </remarks>

	[ToolboxItem(true)]
	[ApiCategory(@"Other Components")]
	[ToolboxBitmapAttribute(typeof(System.Windows.Forms.Control), "Timer.bmp")]
	[SRDescription("DescriptionTimer"), DefaultEvent("Tick")]
	[DefaultProperty("Interval")]
	public class Timer : Component
	{
		private bool _enabled;
		private object _tag;
		private bool _restart;
		private int _interval = 1000;

		/// <summary>
		/// Initialzies a new <see cref="Timer"/> instance.
		/// </summary>
		public Timer()
			: base()
		{
		}

		/// <summary>
		/// Initialzies a new <see cref="Timer"/> instance with a container.
		/// </summary>
		public Timer(System.ComponentModel.IContainer container)
			: this()
		{
			if (container == null)
			{
				throw new ArgumentNullException(nameof(container));
			}
			// Adding to the container lets the container dispose the timer, which in turn stops
			// it.
			container.Add(this);
		}

		/// <summary>
		/// Occurs when the specified timer interval has elapsed and the timer is enabled.
		/// </summary>
		[SRCategory("CatBehavior")]
		[SRDescription("TimerTimerDescr")]
		public event EventHandler Tick;

		/// <summary>
		/// Raises the <see cref="Tick"/> event.
		/// </summary>
		protected virtual void OnTick(System.EventArgs e) => Tick?.Invoke(this, e);

		/// <summary>
		/// Gets or sets a value indicating whether the timer is running. Default value is <b>false</b>.
		/// </summary>
		[DefaultValue(false)]
		[SRCategory("CatBehavior")]
		[SRDescription("TimerEnabledDescr")]
		public virtual bool Enabled
		{
			get => _enabled;
			set
			{
				// Set on every assignment, even when the value is unchanged, so calling Start on a
				// running timer still asks the client to restart its countdown on the next render.
				_restart = value;
				if (_enabled != value)
				{
					_enabled = value;
					Update();
				}
			}
		}

		/// <summary>
		/// Gets or sets the time, in milliseconds, between ticks. Default value is <b>1000</b>.
		/// </summary>
		[DefaultValue(1000)]
		[SRCategory("CatBehavior")]
		[SRDescription("TimerIntervalDescr")]
		public int Interval
		{
			get => _interval;
			set
			{
				// minimum of 1 millisecond.
				if (value < 1)
				{
					throw new ArgumentOutOfRangeException(nameof(Interval), SR.GetString("TimerInvalidInterval", value));
				}
				if (_interval != value)
				{
					_interval = value;
					Update();
				}
			}
		}

		/// <summary>
		/// Gets or sets the object that contains data about the control.
		/// </summary>
		[SRCategory("CatData")]
		[Bindable(true)]
		[SRDescription("ControlTagDescr")]
		[DefaultValue(null)]
		[Localizable(false)]
		[TypeConverter(typeof(StringConverter))]
		public object Tag
		{
			get => _tag;
			set => _tag = value;
		}

		/// <summary>
		/// Releases the unmanaged resources used by the <see cref="Timer"/> and optionally releases the managed resources.
		/// </summary>
		/// <param name="disposing">
		/// <b>true</b> to release both managed and unmanaged resources; <b>false</b> to release only unmanaged resources.
		/// </param>
		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				// Disabling before the base dispose sends one last update, so the client stops
				// ticking for a component that no longer exists.
				this.Enabled = false;
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// Starts the timer.
		/// </summary>
		public void Start() => Enabled = true;

		/// <summary>
		/// Stops the timer.
		/// </summary>
		public void Stop() => Enabled = false;

		/// <summary>
		/// Restarts the timer.
		/// </summary>
		public void Restart()
		{
			// Sets the field directly instead of going through Enabled, so Update runs even when
			// the timer was already enabled and the restart flag reaches the client.
			_enabled = true;
			_restart = true;
			Update();
		}

		/// <summary>
		/// Returns a string that represents the current object.
		/// </summary>
		public override string ToString() => base.ToString() + ", Interval: " + Interval;

		/// <summary>
		/// Processes the web event sent by the client.
		/// </summary>
		private void ProcessIntervalWebEvent(WisejEventArgs e)
		{
			// ignore the event raised by the client when the timer is disabled.
			if (!Enabled)
			{
				return;
			}

			OnTick(EventArgs.Empty);
		}

		/// <summary>
		/// Raised when an event is received from the client.
		/// </summary>
		protected override void OnWebEvent(WisejEventArgs e)
		{
			if (e.Type == "interval")
			{
				this.ProcessIntervalWebEvent(e);
				return;
			}

			base.OnWebEvent(e);
		}

		/// <summary>
		/// Called at the start of rendering to wire up the object and send 
		/// the property values and the sinked events.
		/// </summary>
		protected override void OnWebRender(dynamic config)
		{
			base.OnWebRender((object)config);

			config.className = "wisej.web.Timer";

			config.enabled = this.Enabled;

			// The client never ticks faster than every 100 ms even though Interval accepts values
			// down to 1; e.g. Interval 20 is sent as 100, while Interval 250 is sent unchanged.
			config.interval = Math.Max(this.Interval, 100);

			// restart the timer on the client-side.
			if (_restart)
			{
				// The flag is cleared once the restart call is queued, so a later render without a
				// new Start or Restart does not reset the client countdown again.
				Call("restart");
				_restart = false;
			}

			// Only the "interval" event is wired, which is the one OnWebEvent turns into Tick.
			config.wiredEvents = new WiredEvents();
			config.wiredEvents.Add("interval");
		}
	}
}
