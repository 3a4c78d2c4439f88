using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.Linq;
using Wisej.Base;
using Wisej.Core;

namespace Wisej.Web {
	/// <summary>
	/// Defines the Animation component.
	/// </summary>
	[ToolboxItem(true)]
	[ToolboxBitmap(typeof(Animation))]
	[ProvideProperty("Animation", typeof(Control))]
	[SRDescription("DescriptionAnimation")]
	public class Animation : Component, IExtenderProvider {

		#region Class Properties

		/// <summary>
		/// Maps each extended control to its settings; always accessed under a lock on this
		/// dictionary.
		/// </summary>
		private Dictionary<Control, Properties> animations;
		private object _tag;
		private List<string> _customAnimations;

		#endregion

		#region Constructors

		/// <summary>
		/// Initializes a new instance of the <see cref="Animation"/> class.
		/// </summary>
		public Animation() {
			// Created here so every later lock(animations) has a non-null object to lock on.
			this.animations = new Dictionary<Control, Properties>();
			}

		/// <summary>
		/// Initializes a new instance of the <see cref="Animation"/> class.
		/// </summary>
		/// <param name="container">An <see cref="IContainer"/> to add this component to.</param>
		public Animation(IContainer container) : this() {
            if (container == null)
                throw new ArgumentNullException("container");

            container.Add(this);
			}

		#endregion

		#region Events

		/// <summary>
		/// Occurs when the animation starts.
		/// </summary>
		public event AnimationEventHandler Start {
			add {
				// Marking the component dirty re-renders it, so the client learns whether start
				// and end must be sent back.
				Events.AddHandler("Start", value);
                ((IWisejComponent)this).IsDirty = true;
				}
			remove {
				Events.RemoveHandler("Start", value);
                ((IWisejComponent)this).IsDirty = true;
            }
		}

		/// <summary>
		/// Occurs when the animation has ended.
		/// </summary>
		public event AnimationEventHandler End {
			add {
				Events.AddHandler("End", value);
                ((IWisejComponent)this).IsDirty = true;
				}
			remove {
				Events.RemoveHandler("End", value);
                ((IWisejComponent)this).IsDirty = true;
            }
		}

		/// <summary>
		/// Raises the <see cref="Animation.Start"/> event.
		/// </summary>
		/// <param name="e">An <see cref="AnimationEventArgs"/> that contains the event data.</param>
		public virtual void OnStart(AnimationEventArgs e) {
			var handler = (AnimationEventHandler)Events["Start"];
			if (handler != null) {
				handler(this, e);
				}
			}

		/// <summary>
		/// Raises the <see cref="Animation.End"/> event.
		/// </summary>
		/// <param name="e">An <see cref="AnimationEventArgs"/> that contains the event data.</param>
		public virtual void OnEnd(AnimationEventArgs e) {
			var handler = (AnimationEventHandler)Events["End"];
			if (handler != null) {
				handler(this, e);
				}
			}
		#endregion

		#region Properties

		/// <summary>
		/// Gets and sets an user-defined object that contains arbitrary information about the component. The default value is null.
		/// </summary>
		[DefaultValue(null)]
		[Localizable(false)]
		[SRCategory("CatData")]
		[SRDescription("ControlTagDescr")]
		[TypeConverter(typeof(StringConverter))]
		public new object Tag {
			get { return _tag; }
			set { _tag = value; }
			}



		/// <summary>
		/// List of custom animations.
		/// </summary>
		[SRCategory("CatBehavior")]
		[SRDescription("AnimationCustomAnimationsDescr")]
		[Editor("Wisej.Web.Design.CustomAnimationsEditor, Wisej.Web.Design", typeof(System.Drawing.Design.UITypeEditor))]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		public List<string> CustomAnimations {
			get {
				// Created on first read, so OnWebRender checks the field and does not allocate a
				// list just to find it empty.
				if (this._customAnimations == null)
					this._customAnimations = new List<string>();

				return this._customAnimations;
				}
			}
		#endregion

		#region Methods

		/// <summary>
		/// Gets the animation properties for a control.
		/// </summary>
		/// <param name="control">The control.</param>
		/// <returns>The animate properties.</returns>
		[DisplayName("Animation")]
		[SRCategory("CatAppearance")]
		[SRDescription("AnimationAnimationDescr")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		public Properties GetAnimation(Control control) {
			return this.GetAnimationProperties(control);
			}

		/// <summary>
		/// Called by the designer for the extender property; takes ownership of the given settings
		/// and repoints them to this component and control.
		/// </summary>
		private void SetAnimation(Control control, Properties properties) {
            if (control == null)
                throw new ArgumentNullException("control");

            if (properties == null)
                throw new ArgumentNullException("properties");

            lock (animations) {
            properties.Owner = this;
			properties.Control = control;
				animations[control] = properties;
				}

				// Update runs outside the lock so rendering code that locks the dictionary again
				// is not entered while it is held.
				this.Update();
			}

		private bool ShouldSerializeAnimation(Control control) {
			if (!this.HasAnimationProperties(control))
				return false;


			// Settings with no effect name are not written to designer code, even when an entry
			// exists for the control.
			return !string.IsNullOrEmpty(this.GetAnimationProperties(control).Name);
			}

		/// <summary>
		/// Removes the animation properties for a control.
		/// </summary>
		/// <param name="control">The control.</param>
		public void ResetAnimation(Control control) {
			lock (animations) {
				animations.Remove(control);
				// The ControlCreated handler added during rendering stays attached here, unlike in
				// Clear and Control_Disposed.
				control.Disposed -= Control_Disposed;
				}
			}

		/// <summary>
		/// Removes all control animations.
		/// </summary>
		public void Clear() {
			lock (animations) {
				// ToList copies the entries so handlers are detached from a snapshot rather than
				// the live dictionary.
				animations.ToList().ForEach(o => {
					o.Key.Disposed -= Control_Disposed;
					o.Key.ControlCreated -= Control_Created;
					});
                animations.Clear();
				this.Update();
				}
			}

		/// <summary>
		/// Used by the designer to enable the Animation property.
		/// </summary>
		/// <param name="extendee">The extendee.</param>
		public virtual bool CanExtend(object extendee) {
			// Only controls get the Animation property in the designer.
			return (extendee is Control);
		}

        /// <summary>
        /// Immediately runs the animation specified with the <see cref="Properties.Name"/> property
        /// on the given <paramref name="control"/> and ignoring the <see cref="Properties.Event"/> property.
        /// </summary>
        /// <param name="control">The control to animate.</param>
        public void Run(Control control) {

            var properties = this.GetAnimationProperties(control);
            // Nothing is sent when no effect name is set. The lookup adds an empty entry for a
            // control not yet known.
            if (properties == null || string.IsNullOrEmpty(properties.Name))
                return;

            // Run skips the Event trigger; the settings are sent straight to the client "run"
            // method.
            this.Call("run", GetAnimationProperties(control).Render());
        } 

		#endregion

		#region Dispose

		/// <summary>
		/// Cleans up any resources being used.
		/// </summary>
		/// <param name="disposing"></param>
		/// <filterpriority>1</filterpriority>
		protected override void Dispose(bool disposing) {
			if (disposing) {
				// Clear detaches the Disposed and ControlCreated handlers, so disposed animations
				// are not kept alive by long-lived controls.
				Clear();
				}
			base.Dispose(disposing);
		}

		#endregion

		#region Private methods

		private bool HasAnimationProperties(Control control) {
            if (control == null)
                throw new ArgumentNullException("control");

            lock (animations) {
                return animations.ContainsKey(control);
                }
			}

		private Properties GetAnimationProperties(Control control) {
            if (control == null)
                throw new ArgumentNullException("control");

            Properties properties = null;
			lock (animations) {
				if (!animations.TryGetValue(control, out properties)) {
					// Reading settings for an unknown control creates and stores an empty entry,
					// so the designer can edit it in place.
					properties = new Properties(this, control);
					animations.Add(control, properties);
					// Removing before adding keeps a single Disposed handler even if the entry was
					// removed and created again.
					control.Disposed -= Control_Disposed;
					control.Disposed += Control_Disposed;
					}
				}

			return properties;
			}

		private void Control_Disposed(object sender, EventArgs e) {
			var control = (Control)sender;
			// Both handlers are detached so the dictionary drops every reference to the disposed
			// control.
			control.Disposed -= Control_Disposed;
			control.ControlCreated -= Control_Created;
			lock (animations) {
				animations.Remove(control);
				}
			}

		private void Control_Created(object sender, EventArgs e) {
			var control = (Control)sender;
			// Handled once: the control is rendered now, so the animation list is re-sent one
			// time.
			control.ControlCreated -= Control_Created;
			this.Update();
			}

		protected override void OnWebEvent(WisejEventArgs e) {

			// "start" and "end" come from the client events wired in OnWebRender; other types go
			// to the base handler.
			switch (e.Type) {
				case "start":
					this.OnStart(new AnimationEventArgs(e));
					break;
				case "end":
					this.OnEnd(new AnimationEventArgs(e));
					break;
				default:
					base.OnWebEvent(e);
					break;
				}
			}
		#endregion

		/// <summary>
		/// Called when the web object is rendering its content.
		/// </summary>
		protected override void OnWebRender(dynamic config) {

			// special handling for the animation extender.
			base.OnWebRender(config);

			// Picks the client class for this extender; it must match the client-side
			// implementation.
			config.className = "wisej.web.extender.Animation";

			lock (this.animations) {
                if (animations.Count > 0) {

                    // Only controls already created on the client with both a name and a trigger
                    // event are sent; the rest cannot be bound yet.
                    config.animations = (from a in animations
                                                        where a.Key.Created && !string.IsNullOrEmpty(a.Value.Name) && !string.IsNullOrEmpty(a.Value.Event)
                                                         select a.Value.Render()).ToArray();

                    // add to the new animations collection the candidates that
					// have not yet been created.
					animations.Where(o => !o.Key.Created).ToList()
						.ForEach(o => {
							// go back to them when they are finally created.
							o.Key.ControlCreated -= Control_Created;
							// Remove-then-add keeps one handler per control across repeated
							// renders.
							o.Key.ControlCreated += Control_Created;
							});
					}
				}

			if (_customAnimations != null && _customAnimations.Count > 0)
				config.custom = _customAnimations.ToArray();

            // Start and end events come back from the client only when server code has handlers
            // attached.
            if (Events["Start"] != null || Events["End"] != null) {
				var wiredEvents = new Wisej.Base.WiredEvents();
				wiredEvents.Add("start(Animation)", "end(Animation)");
				config.wiredEvents = wiredEvents;
				}

			}

		#region Properties sub-class

		/// <summary>
		/// Stores the animation properties for a control.
		/// </summary>
		[TypeConverter(typeof(Animation.Properties.ExpandableObjectConverter))]
        public class Properties {

			#region nested TypeConverter class

			internal class ExpandableObjectConverter : System.ComponentModel.ExpandableObjectConverter {
				public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType) {
					if (destinationType == typeof(string)) {
						// The designer grid shows a placeholder text instead of a summary of the
						// values.
						return "(...)";
						}

					return base.ConvertTo(context, culture, value, destinationType);
					}

				public override PropertyDescriptorCollection GetProperties(ITypeDescriptorContext context, object value, Attribute[] attributes) {
					// Fixes the designer order of the sub-properties instead of alphabetical
					// order.
					return base.GetProperties(context, value, attributes).Sort(new string[] { "Name", "Event", "Duration", "Timing", "Repeat", "Delay", "Reverse" });
				}
				}

			internal class AnimationNameConverter : StringConverter {
				static StandardValuesCollection values = new StandardValuesCollection(new string[] {
"fadeIn",
"fadeOut",
"bounce",
"tada",
"blink",
"slideLeftIn",
"slideRightIn",
"slideLeftOut",
"slideRightOut",
"popIn",
"popOut",
"shrinkHeight",
"growHeight",
"shrinkWidth",
"growWidth",
"shrink",
"grow",
"slideUpIn",
"slideUpOut",
"slideDownIn",
"slideDownOut"});

				public override bool GetStandardValuesSupported(ITypeDescriptorContext context) {
					return true;
					}

				public override StandardValuesCollection GetStandardValues(ITypeDescriptorContext context) {
					return values;
					}

				public override bool GetStandardValuesExclusive(ITypeDescriptorContext context) {
					// The names are suggestions only; any string is accepted, e.g. names from
					// CustomAnimations.
					return false;
					}
				}
			internal class AnimationEventConverter : StringConverter {
				static StandardValuesCollection values = new StandardValuesCollection(new string[] {
"appear",
"disappear",
"close",
"mouseover",
"mousedown",
"mouseup",
"mouseout",
"click",
"dblclick",
"focus",
"blur",
"pointerover",
"pointerdown",
"pointerup",
"tap",
"dbltap",
"activated",
"deactivated",
"focusin",
"focusout"});

				public override bool GetStandardValuesSupported(ITypeDescriptorContext context) {
					return true;
					}

				public override StandardValuesCollection GetStandardValues(ITypeDescriptorContext context) {
					return values;
					}

				public override bool GetStandardValuesExclusive(ITypeDescriptorContext context) {
					// Not exclusive, so trigger events outside this list can be typed in.
					return false;
					}
				}
			#endregion

			#region Constructors

			/// <summary>
			/// Initializes a new instance of the <see cref="Properties"/> class.
			/// </summary>
			public Properties() {
				}

			internal Properties(Animation owner, Control control) {
				this.owner = owner;
				this.control = control;
				}
			#endregion

			#region Properties

			internal Animation Owner {
				get { return this.owner; }
				set { this.owner = value; }
				}

			internal Control Control {
				get { return this.control; }
				set { this.control = value; }
				}

			#endregion

			#region Methods

			/// <summary>
			///  Immediately runs the animation specified with the <see cref="Properties.Name"/> property
			///  ignoring the <see cref="Properties.Event"/> property.
			/// </summary>
			public void Run() {

				// Throws when created with the parameterless constructor and never attached, as
				// owner is then null.
				owner.Run(control);

				}

			#endregion

			private Animation owner;
			private Control control;
			private string _name = string.Empty;
			private string _event = string.Empty;
			private int _duration;
			private int _repeat;
			/// <summary>
			/// Defaults to -1, the lowest value the Keep setter accepts.
			/// </summary>
			private int _keep = -1;
			private int _delay;
			private AnimationTiming _timing;
			private bool _reverse;

			
            /// <summary>
			/// Gets or sets the name of the CSS3 animation effect.
			/// </summary>
			[DefaultValue("")]
			[SRDescription("AnimationNameDescr")]
			[TypeConverter(typeof(AnimationNameConverter))]
			public string Name {
				get { return this._name; }
				set {
					// Null is stored as empty so the IsNullOrEmpty checks and rendering always see
					// a string.
					value = value ?? string.Empty;
					if (this._name != value) {
						this._name = value;
						this.Update();
						}
					}
				}

			/// <summary>
			/// Gets or sets the name of the CSS3 transition event that triggers the animation.
			/// </summary>
			[DefaultValue("")]
			[SRDescription("AnimationEventDescr")]
			[TypeConverter(typeof(AnimationEventConverter))]
			public string Event {
				get { return this._event; }
				set {
					value = value ?? string.Empty;
					if (this._event != value) {
						this._event = value;
						this.Update();
						}
					}
				}

			/// <summary>
			/// Gets or sets the duration of the animation in milliseconds.
			/// </summary>
			[DefaultValue(0)]
			[SRDescription("AnimationDurationDescr")]
			public int Duration {
				get { return this._duration; }
				set {
					// Unlike Name and Timing, the numeric setters update even when the value is
					// unchanged.
					if (value < 0)
						throw new ArgumentOutOfRangeException("Duration", SR.GetString("InvalidArgument", "Duration", value));

					this._duration = value;
					this.Update();
					}
				}

			/// <summary>
			/// Gets or sets the number of times the
			/// animation should be repeated or 0 to play the animation one time.
			/// </summary>
			[DefaultValue(0)]
			[SRDescription("AnimationRepeatDescr")]
			public int Repeat {
				get { return this._repeat; }
				set {
					// -1 is allowed here, unlike Duration and Delay, whose lowest value is 0.
					if (value < -1)
						throw new ArgumentOutOfRangeException("Repeat", SR.GetString("InvalidArgument", "Repeat", value));

					this._repeat = value;
					this.Update();
					}
				}


			/// <summary>
			/// Gets or sets the iteration of the animation to keep at the end of the
			/// sequence instead of normalizing back to the start.
			/// </summary>
			[DefaultValue(-1)]
			[SRDescription("AnimationKeepDescr")]
			public int Keep {
				get { return this._keep; }
				set {
					if (value < -1)
						throw new ArgumentOutOfRangeException("Keep", SR.GetString("InvalidArgument", "Keep", value));

					this._keep = value;
					this.Update();
					}
				}

			/// <summary>
			/// Gets or sets the delay before starting the animation in milliseconds.
			/// </summary>
			[DefaultValue(0)]
			[SRDescription("AnimationDelayDescr")]
			public int Delay {
				get { return this._delay; }
				set {
					if (value < 0)
						throw new ArgumentOutOfRangeException("Delay", SR.GetString("InvalidArgument", "Delay", value));

					this._delay = value;
					this.Update();
					}
				}

			/// <summary>
			/// Gets or sets the timing function that defines the pace of the effect.
			/// </summary>
			[DefaultValue(AnimationTiming.Default)]
			[SRDescription("AnimationTimingDescr")]
			public AnimationTiming Timing {
				get { return this._timing; }
				set {
					if (this._timing != value) {
						this._timing = value;
						this.Update();
						}
					}
				}

			/// <summary>
			/// Gets or sets a value indicating whether to start the animation backwards.
			/// </summary>
			[DefaultValue(false)]
			[SRDescription("AnimationReverseDescr")]
			public bool Reverse {
				get { return this._reverse; }
				set {
					if (this._reverse != value) {
						this._reverse = value;
						this.Update();
						}
					}
				}

			#region Private methods
			private void Update() {
				// Detached settings, with no owner yet, change silently; the owner re-renders once
				// they are assigned.
				this.owner?.Update();
				}

			internal object Render() {
                // The field names here are what the client reads; @event escapes the C# keyword
                // and is sent as "event".
                return new {
					id = ((IWisejComponent)this.control).Id,
					name = this._name,
					keep = this._keep,
					@event = this._event,
					delay = this._delay,
					repeat = this._repeat,
					reverse = this._reverse,
					duration = this._duration,
					timing = TranslateTiming(this._timing)
                };
				}

			private static string TranslateTiming(AnimationTiming timing) {
				switch (timing) {
					// Default returns null so no timing is sent; undefined enum values are also
					// sent as null.
					case AnimationTiming.Default: return null;
					case AnimationTiming.Ease: return "ease";
					case AnimationTiming.EaseIn: return "ease-in";
					case AnimationTiming.EaseOut: return "ease-out";
					case AnimationTiming.EaseInOut: return "ease-in-out";
					case AnimationTiming.Linear: return "linear";
					}
				return null;
				}

			#endregion
			}
			#endregion
		}
}
