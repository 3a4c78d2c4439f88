using Wisej.Base;
using Wisej.Core;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;

namespace Wisej.Web
{
	/// <summary>
	///  Provides methods to extend a control to add the ability to animate
	///  the control.
	/// </summary>
	[ToolboxItem(true)]
	[ToolboxBitmap(typeof(Animation))]
	[ApiCategory("Extenders")]
	[ProvideProperty("Animation", typeof(Control))]
	[SRDescription(nameof(SR.DescriptionAnimation))]
	public class Animation : Component, IExtenderProvider
	{
		#region Events

		/// <summary>
		/// Occurs when the animation starts.
		/// </summary>
		public event AnimationEventHandler Start
		{
			add
			{
				Events.AddHandler(nameof(Start), value);
				((IWisejComponent)this).IsDirty = true;
			}
			remove
			{
				Events.RemoveHandler(nameof(Start), value);
				((IWisejComponent)this).IsDirty = true;
			}
		}

		/// <summary>
		/// Occurs when the animation ends.
		/// </summary>
		public event AnimationEventHandler End
		{
			add
			{
				Events.AddHandler(nameof(End), value);
				((IWisejComponent)this).IsDirty = true;
			}
			remove
			{
				Events.RemoveHandler(nameof(End), value);
				((IWisejComponent)this).IsDirty = true;
			}
		}

		/// <summary>
		/// Raises the Start event.
		/// </summary>
		/// <param name="e">An AnimationEventArgs object that contains the event arguments.</param>
		public virtual void OnStart(AnimationEventArgs e)
		{
			((AnimationEventHandler)Events[nameof(Start)])?.Invoke(this, e);
		}

		/// <summary>
		/// Raises the End event.
		/// </summary>
		/// <param name="e"> An AnimationEventArgs object that contains the event arguments.</param>
		public virtual void OnEnd(AnimationEventArgs e)
		{
			((AnimationEventHandler)Events[nameof(End)])?.Invoke(this, e);
		}

		#endregion

		#region Constructors

		/// <summary>
		///  Instantiates a new instance of this class.
		/// </summary>
		public Animation()
		{
			// initialize Animation properties.
			animations = new Dictionary<Control, Properties>();
		}

		/// <summary>
		///  Instantiates a new instance of this class with the specified container.
		/// </summary>
		public Animation(IContainer container)
			: this() /* invokes the other constructor first*/
		{
			// The container takes ownership of this component, so disposing the container also
			// disposes it and clears all animations.
			if (container == null)
				throw new ArgumentNullException(nameof(container));

			container.Add(this);
		}

		#endregion

		#region Properties

		/// <summary>
		///  Gets or sets the Animation tag value.
		/// </summary>
		[DefaultValue(null)]
		[Localizable(false)]
		[SRCategory(nameof(SR.CatData))]
		[SRDescription(nameof(SR.ControlTagDescr))]
		[TypeConverter(typeof(StringConverter))]
		public object Tag
		{
			get => _tag;
			set => _tag = value;
		}

		/// <summary>
		///  Gets the collection of custom animation names.
		/// </summary>
		[SRCategory(nameof(SR.CatBehavior))]
		[SRDescription(nameof(SR.AnimationCustomAnimationsDescr))]
		[Editor("Wisej.Design.CustomAnimationsEditor, Wisej.Framework.Design, Version=3.0.0.0, Culture=neutral, PublicKeyToken=17bef35e11b84171", "System.Drawing.Design.UITypeEditor, System.Drawing, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		public List<string> CustomAnimations
		{
			get
			{
				if (_customAnimations == null)
					_customAnimations = new List<string>();

				return _customAnimations;
			}
		}

		#endregion

		#region Methods

		/// <summary>
		///  Returns the animation properties for the specified control.
		/// </summary>
		[SRCategory(nameof(SR.CatAppearance))]
		[SRDescription(nameof(SR.AnimationAnimationDescr))]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		public Properties GetAnimation(Control control)
		{
			return GetAnimationProperties(control);
		}

		/// <summary>
		/// Sets the animation properties for the specified control.
		/// </summary>
		/// <param name="control">The control to animate.</param>
		/// <param name="properties">The animation properties to assign to the control.</param>
		private void SetAnimation(Control control, Properties properties)
		{
			if (control == null)
				throw new ArgumentNullException(nameof(control));

			if (properties == null)
				throw new ArgumentNullException(nameof(properties));

			lock (animations)
			{
				// Owner and Control are replaced so a Properties object assigned from elsewhere
				// renders with this control's id and notifies this extender of later changes.
				properties.Owner = this;
				properties.Control = control;
				animations[control] = properties;
			}

			Update();
		}

		/// <summary>
		/// Returns whether the animation properties of the specified control have a name to serialize.
		/// </summary>
		private bool ShouldSerializeAnimation(Control control)
		{
			// Checking first keeps serialization from creating an empty entry for every control
			// the designer asks about.
			if (!HasAnimationProperties(control))
				return false;

			// Only an animation with a name is worth serializing; the other settings alone have no
			// effect.
			return !string.IsNullOrEmpty(GetAnimationProperties(control).Name);
		}

		/// <summary>
		/// Removes the Animation properties for the specified control.
		/// </summary>
		public void ResetAnimation(Control control)
		{
			if (control == null)
				throw new ArgumentNullException(nameof(control));

			lock (animations)
			{
				if (animations.TryGetValue(control, out Properties properties))
				{
					animations.Remove(control);
					// An animation with no trigger event can only have been started through Run,
					// so it may still be playing in the client and is stopped explicitly when its
					// settings are removed.
					if (string.IsNullOrEmpty(properties.Event))
						Call("stop", control);
					Update();
				}

				// The handler is detached even when the control had no entry, so calling this for
				// any control leaves no Disposed subscription from this extender behind.
				control.Disposed -= Control_Disposed;
			}
		}

		/// <summary>
		/// Clears all the Animation properties.
		/// </summary>
		public void Clear()
		{
			lock (animations)
			{
				// The entries are copied to a list first so the handlers can be detached from each
				// control while the dictionary itself is cleared right after.
				animations.ToList().ForEach(o =>
				{
					o.Key.Disposed -= Control_Disposed;
					o.Key.ControlCreated -= Control_Created;
				});
				animations.Clear();
				Update();
			}
		}

		/// <summary>
		/// Returns whether the specified object can be extended.
		/// </summary>
		public virtual bool CanExtend(object extendee)
		{
			return extendee is Control;
		}

		/// <summary>
		/// Runs or restarts the animation if it has one configured.
		/// </summary>
		/// <param name="control">The Control to run the animation on.</param>
		public void Run(Control control)
		{
			// When the control has no animation name there is nothing to run, and the call returns
			// without contacting the client.
			var properties = GetAnimationProperties(control);
			if (properties == null || string.IsNullOrEmpty(properties.Name))
				return;

			// IMPORTANT: _always_ send the full properties because in the client a new
			// Animation.Animation object is assigned to the "animation" member. Else
			// only the properties assigned to the client would be used, which could not
			// be the properties currently used by the control.
			Call("run", GetAnimationProperties(control).Render());
		}

		/// <summary>
		/// Releases the resources used by the Animation object.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing)
				Clear();

			base.Dispose(disposing);
		}

		/// <summary>
		/// Returns whether or not any animations properties for the control have been set. 
		/// </summary>
		private bool HasAnimationProperties(Control control)
		{
			if (control == null)
				throw new ArgumentNullException(nameof(control));

			if (animations != null)
			{
				lock (animations)
				{
					return animations.ContainsKey(control);
				}
			}
			return false;
		}

		/// <summary>
		/// Returns the animation properties for the specified control, creating them when missing.
		/// </summary>
		private Properties GetAnimationProperties(Control control)
		{
			if (control == null)
				throw new ArgumentNullException(nameof(control));

			lock (animations)
			{
				if (!animations.TryGetValue(control, out Properties properties))
				{
					// Getting properties for a control that has none creates and registers a
					// default, empty entry, so calling GetAnimation or Run on an unanimated
					// control still adds it to the dictionary.
					properties = new Properties(this, control);
					animations.Add(control, properties);
					// Unsubscribing first keeps the handler from being attached twice when the
					// same control gets new properties again after being reset or removed.
					control.Disposed -= Control_Disposed;
					control.Disposed += Control_Disposed;
					Update();
				}

				return properties;
			}
		}

		/// <summary>
		/// Control disposed event handler.
		/// </summary>
		private void Control_Disposed(object sender, EventArgs e)
		{
			// When a control is disposed its entry is dropped and both handlers are detached, so
			// the dictionary never keeps a disposed control and its properties alive.
			var control = ((Control)sender);
			control.Disposed -= Control_Disposed;
			control.ControlCreated -= Control_Created;
			if (animations != null)
			{
				lock (animations)
				{
					animations.Remove(control);
				}
			}
		}

		/// <summary>
		/// Control created event handler.
		/// </summary>
		private void Control_Created(object sender, EventArgs e)
		{
			((Control)sender).ControlCreated -= Control_Created;
			Update();
		}

		/// <summary>
		/// Raises the <see cref="Wisej.Core.WisejComponent.WebRender"/> event.
		/// </summary>
		/// <param name="config">The object that contains the properties to send to the client.</param>
		protected override void OnWebRender(dynamic config)
		{
			base.OnWebRender((object)config);

			config.className = "wisej.web.extender.Animation";
			if (_customAnimations != null && _customAnimations.Count > 0)
				config.custom = _customAnimations.ToArray();

			if (animations != null)
			{
				lock (animations)
				{
					if (animations.Count > 0)
					{
						// Only controls that are already created and have both a name and a
						// trigger event are sent with the configuration; animations with no event
						// run only through Run, which sends them on demand.
						config.animations = animations
							.Where(o => o.Key.Created && !string.IsNullOrEmpty(o.Value.Name) && !string.IsNullOrEmpty(o.Value.Event))
							.Select(o => o.Value.Render()).ToArray();

						// Controls not created yet are left out above, so a ControlCreated handler
						// is hooked to render the component again once they exist; removing it
						// before adding keeps it attached only once across repeated renders.
						animations.Where(o => !o.Key.Created).ToList().ForEach(o =>
						{
							o.Key.ControlCreated -= Control_Created;
							o.Key.ControlCreated += Control_Created;
						});
					}
					else
					{
						config.animations = null;
					}
				}
			}

			// if there are event handlers, send them over.
			if (Events[nameof(Start)] != null || Events[nameof(End)] != null)
			{
				// only send the events that are really attached, default is none.
				var handlers = new WiredEvents();
				// Both start and end are wired whenever either handler is attached, so the client
				// may fire an event that has no server handler; OnStart and OnEnd ignore it when
				// the handler is null.
				handlers.Add("start(Animation)", "end(Animation)");
				config.wiredEvents = handlers;
			}
		}

		/// <summary>
		/// Processes the events fired by the client.
		/// </summary>
		protected override void OnWebEvent(WisejEventArgs e)
		{
			var type = e.Type;

			switch (type)
			{
				case "start":
					// The client reports start and end through these event types; any other type
					// goes to the base handling.
					OnStart(new AnimationEventArgs(e));
					break;
				case "end":
					OnEnd(new AnimationEventArgs(e));
					break;
				default:
					base.OnWebEvent(e);
					break;
			}
		}

		#endregion

		#region Fields

		/// <summary>
		///  Contains all the controls and their respective Animation property values.
		/// </summary>
		private Dictionary<Control, Properties> animations;

		private object _tag;

		/// <summary>
		/// List of extra animations.
		/// </summary>
		private List<string> _customAnimations;
		#endregion

		#region Properties

		/// <summary>
		/// Animation properties object.
		/// </summary>
		[TypeConverter(typeof(Properties.ExpandableObjectConverter))]
		[ApiCategory("Extenders/Animation")]
		public class Properties
		{
			#region Constructors

			/// <summary>
			/// Default constructor for the designer.
			/// </summary>
			public Properties()
			{
			}

			internal Properties(Animation owner, Control control)
			{
				Owner = owner;
				Control = control;
			}

			#endregion

			#region Properties

			private string _name = string.Empty;
			/// <summary>
			/// The name of the animation.
			/// </summary>
			[DefaultValue("")]
			[SRDescription(nameof(SR.AnimationNameDescr))]
			[TypeConverter(typeof(AnimationNameConverter))]
			public string Name
			{
				get => _name;
				set
				{
					// Null is stored as an empty string so the comparison and the emptiness checks
					// elsewhere never see null.
					value ??= string.Empty;
					if (_name != value)
					{
						_name = value;
						Update();
					}
				}
			}

			private string _event = string.Empty;
			/// <summary>
			/// Name of the event that starts the animation.
			/// By default the widget animates when its Visible property changes. 
			/// When another event is specified in this property, it causes the animation to start. 
			/// </summary>
			[DefaultValue("")]
			[SRDescription(nameof(SR.AnimationEventDescr))]
			[TypeConverter(typeof(AnimationEventConverter))]
			public string Event
			{
				get => _event;
				set
				{
					// Null becomes empty, which means no trigger event: the animation then runs
					// only when started through Run.
					value ??= string.Empty;
					if (_event != value)
					{
						_event = value;
						Update();
					}
				}
			}

			private int _duration;
			/// <summary>
			/// The duration in milliseconds of one iteration of the animation.
			/// </summary>
			[DefaultValue(0)]
			[SRDescription(nameof(SR.AnimationDurationDescr))]
			public int Duration
			{
				get => _duration;
				set
				{
					// Zero is allowed; negative durations are rejected.
					if (value < 0)
						throw new ArgumentOutOfRangeException(nameof(Duration), SR.GetString(nameof(SR.InvalidArgument), nameof(Duration), value));

					_duration = value;
					Update();
				}
			}

			private int _repeat;
			/// <summary>
			/// The value -1 means repeat forever.
			/// </summary>
			[DefaultValue(0)]
			[SRDescription(nameof(SR.AnimationRepeatDescr))]
			public int Repeat
			{
				get => _repeat;
				set
				{
					// -1 means repeat forever, 0 is the default, and anything below -1 is
					// rejected.
					if (value < -1)
						throw new ArgumentOutOfRangeException(nameof(Repeat), SR.GetString(nameof(SR.InvalidArgument), nameof(Repeat), value));

					_repeat = value;
					Update();
				}
			}

			private int _keep = -1;
			/// <summary>
			/// The time in milliseconds to keep the animation active after its effect has ended and before returning the element to its original state.
			/// -1 unspecified, 0 keep forever.
			/// </summary>
			[DefaultValue(-1)]
			[SRDescription(nameof(SR.AnimationKeepDescr))]
			public int Keep
			{
				get => _keep;
				set
				{
					// -1 means unspecified and 0 keeps the effect forever, so only values below -1
					// are rejected.
					if (value < -1)
						throw new ArgumentOutOfRangeException(nameof(Keep), SR.GetString(nameof(SR.InvalidArgument), nameof(Keep), value));

					_keep = value;
					Update();
				}
			}

			private int _delay;
			/// <summary>
			/// The delay in milliseconds before starting the animation.
			/// </summary>
			[DefaultValue(0)]
			[SRDescription(nameof(SR.AnimationDelayDescr))]
			public int Delay
			{
				get => _delay;
				set
				{
					// A delay of zero starts the animation at once; negative delays are rejected.
					if (value < 0)
						throw new ArgumentOutOfRangeException(nameof(Delay), SR.GetString(nameof(SR.InvalidArgument), nameof(Delay), value));

					_delay = value;
					Update();
				}
			}

			private AnimationTiming _timing;
			/// <summary>
			/// Gets or sets how to progress the animation across its duration.
			/// </summary>
			[DefaultValue(AnimationTiming.Default)]
			[SRDescription(nameof(SR.AnimationTimingDescr))]
			public AnimationTiming Timing
			{
				get => _timing;
				set
				{
					if (_timing != value)
					{
						_timing = value;
						Update();
					}
				}
			}

			private bool _reverse;
			/// <summary>
			/// Reverses the animation when it ends.
			/// </summary>
			[DefaultValue(false)]
			[SRDescription(nameof(SR.AnimationReverseDescr))]
			public bool Reverse
			{
				get => _reverse;
				set
				{
					if (_reverse != value)
					{
						_reverse = value;
						Update();
					}
				}
			}

			#endregion

			#region Methods

			private Animation owner;

			private Control control;

			internal Animation Owner
			{
				get => owner;
				set => owner = value;
			}

			internal Control Control
			{
				get => control;
				set => control = value;
			}

			public void Run()
			{
				// The owner must be set, otherwise this throws; Properties obtained from the
				// extender always have one.
				owner.Run(control);
			}

			private void Update()
			{
				// A Properties created by the designer constructor has no owner until SetAnimation
				// assigns one, so changes made before then notify nothing.
				owner?.Update();
			}

			static string TranslateTiming(AnimationTiming timing)
			{
				// Default and any unknown value map to null, leaving the timing curve to the
				// client.
				return timing switch
				{
					AnimationTiming.Default => null,
					AnimationTiming.Ease => "ease",
					AnimationTiming.EaseIn => "ease-in",
					AnimationTiming.EaseOut => "ease-out",
					AnimationTiming.EaseInOut => "ease-in-out",
					AnimationTiming.Linear => "linear",
					_ => null,
				};
			}

			/// <summary>
			/// The member order matches the numbered list above, as the client reads the values by
			/// position; reordering the members breaks the mapping.
			/// </summary>
			internal object Render()
			{
				// 0 = component_id
				// 1 = animation
				// 2 = keep
				// 3 = event
				// 4 = delay
				// 5 = repeat
				// 6 = reverse
				// 7 = duration
				// 8 = timing
				return new
				{
					((IWisejComponent)control).Id,
					Name,
					Keep,
					Event,
					Delay,
					Repeat,
					Reverse,
					Duration,
					Timing = TranslateTiming(Timing)
				};
			}

			internal class ExpandableObjectConverter : System.ComponentModel.ExpandableObjectConverter
			{
				public override object ConvertTo(ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value, Type destinationType)
				{
					if (destinationType == typeof(string))
						return "(...)";

					return base.ConvertTo(context, culture, value, destinationType);
				}

				public override PropertyDescriptorCollection GetProperties(ITypeDescriptorContext context, object value, Attribute[] attributes)
				{
					// Sets the order the properties are listed in the designer; Keep is not in the
					// list.
					return base.GetProperties(context, value, attributes).Sort(new string[] { nameof(Name), nameof(Event), nameof(Duration), nameof(Timing), nameof(Repeat), nameof(Delay), nameof(Reverse) });
				}
			}

			internal class AnimationNameConverter : StringConverter
			{
				private static string[] StandardAnimations = new[] { "fadeIn", "fadeOut", "bounce", "tada", "blink", "slideLeftIn", "slideRightIn", "slideLeftOut", "slideRightOut", "popIn", "popOut", "shrinkHeight", "growHeight", "shrinkWidth", "growWidth", "shrink", "grow", "slideUpIn", "slideUpOut", "slideDownIn", "slideDownOut" };
				private static StandardValuesCollection StandardValues = new(StandardAnimations);

				public override bool GetStandardValuesSupported(ITypeDescriptorContext context)
				{
					return true;
				}

				public override StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
				{
					if ((context?.Instance) is Properties props)
					{
						var anim = props.Owner;

						// Custom names are listed first and the standard ones are appended, with
						// duplicates removed by Union.
						if (anim.CustomAnimations?.Count > 0)
							return new StandardValuesCollection(anim.CustomAnimations.Union(StandardAnimations).ToArray());
					}

					return StandardValues;
				}

				public override bool GetStandardValuesExclusive(ITypeDescriptorContext context)
				{
					// Not exclusive, so any name can be typed even if it is not in the list.
					return false;
				}
			}

			internal class AnimationEventConverter : StringConverter
			{
				private static string[] StandardEvents = new[] { "appear", "disappear", "close", "mouseover", "mousedown", "mouseup", "mouseout", "click", "dblclick", "focus", "blur", "pointerover", "pointerdown", "pointerup", "tap", "dbltap", "activated", "deactivated", "focusin", "focusout" };
				private static StandardValuesCollection StandardValues = new(StandardEvents);

				public override bool GetStandardValuesSupported(ITypeDescriptorContext context)
				{
					return true;
				}

				public override StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
				{
					return StandardValues;
				}

				public override bool GetStandardValuesExclusive(ITypeDescriptorContext context)
				{
					// Not exclusive, so any client event name can be entered besides the listed
					// ones.
					return false;
				}
			}

			#endregion
		}
		#endregion
	}
}
