using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Design.Serialization;
using System.Drawing;
using System.Drawing.Design;
using System.Linq;
using Wisej.Base;
using Wisej.Core;

namespace Wisej.Web
{
	/// <summary>
	/// Represents a small pop-up window that displays a brief description of a control.
	/// </summary>
	[ToolboxItem(true)]
	[ToolboxBitmap(typeof(System.Windows.Forms.ToolTip))]
	[ProvideProperty("ToolTip", typeof(Control))]
	[SRDescription("DescriptionToolTip")]
	public class ToolTip
		: Component, IExtenderProvider
	{
		#region Fields

		private Dictionary<Control, string> tooltips;

		private bool _active = true;
		private int _automaticDelay = 500;
		private int _autoPopDelay = 5000;
		private int _initialDelay = 500;
		private object _tag;
		private ToolTipIcon _toolTipIcon;
		private bool _allowHtml;
		private Placement? _alignment;

		#endregion

		#region Constructors

		/// <summary>
		///  Initializes a new instance of ToolTip.
		/// </summary>
		public ToolTip()
		{
			tooltips = new Dictionary<Control, string>();
		}

		/// <summary>
		///  Initializes a new instance of ToolTip and adds it to the specified container.
		/// </summary>
		public ToolTip(IContainer container)
			: this()
		{
			if (container == null)
			{
				throw new ArgumentNullException(nameof(container));
			}

			container.Add(this);
		}

		#endregion

		#region Public Properties

		/// <summary>
		///  Gets or sets a value indicating whether this is the active ToolTip.
		/// </summary>
		[DefaultValue(true)]
		[SRDescription("ToolTipActiveDescr")]
		public bool Active
		{
			get { return _active; }
			set
			{
				if (_active != value)
				{
					_active = value;
					Update();
				}
			}
		}

		/// <summary>
		///  Gets or sets the amount of time (in milliseconds) your pointer
		///  must remain stationary within a window area before the ToolTip window appears.
		/// </summary>
		[DefaultValue(500)]
		[RefreshProperties(RefreshProperties.All)]
		[SRDescription("ToolTipAutomaticDelayDescr")]
		public int AutomaticDelay
		{
			get { return _automaticDelay; }
			set
			{
				if (value < 0)
					throw new ArgumentOutOfRangeException(nameof(AutomaticDelay),
						SR.GetString("InvalidLowBoundArgumentEx",
						nameof(AutomaticDelay),
						value));

				if (_automaticDelay != value)
				{
					// Setting AutomaticDelay also resets the other two delays, so set it before
					// InitialDelay or AutoPopDelay or their values are overwritten. For example,
					// 500 gives InitialDelay 500 and AutoPopDelay 5000.
					_automaticDelay = value;
					_initialDelay = value;
					_autoPopDelay = value * 10;
					Update();
				}
			}
		}

		/// <summary>
		///  Gets or sets the amount of time (in milliseconds) the ToolTip window will remain visible
		///  when the pointer is stationary within a window area.
		/// </summary>
		[RefreshProperties(RefreshProperties.All)]
		[SRDescription("ToolTipAutoPopDelayDescr")]
		public int AutoPopDelay
		{
			get { return _autoPopDelay; }
			set
			{
				if (value < 0)
					throw new ArgumentOutOfRangeException(nameof(AutoPopDelay),
						SR.GetString("InvalidLowBoundArgumentEx",
						nameof(AutoPopDelay),
						value));

				if (_autoPopDelay != value)
				{
					_autoPopDelay = value;
					Update();
				}
			}
		}

		/// <summary>
		/// AutoPopDelay is saved by the designer only when it differs from ten times
		/// AutomaticDelay, which is the value AutomaticDelay would give it anyway.
		/// </summary>
		private bool ShouldSerializeAutoPopDelay()
		{
			return _autoPopDelay != _automaticDelay * 10;
		}

		private void ResetAutoPopDelay()
		{
			_autoPopDelay = _automaticDelay * 10;
		}

		/// <summary>
		///  Gets or sets the amount of time (in milliseconds) your pointer
		///  must remain stationary within a window area before the ToolTip window appears.
		/// </summary>
		[RefreshProperties(RefreshProperties.All)]
		[SRDescription("ToolTipInitialDelayDescr")]
		public int InitialDelay
		{
			get { return _initialDelay; }
			set
			{
				if (value < 0)
					throw new ArgumentOutOfRangeException(nameof(InitialDelay),
						SR.GetString("InvalidLowBoundArgumentEx",
						nameof(InitialDelay),
						value));

				if (_initialDelay != value)
				{
					_initialDelay = value;
					Update();
				}
			}
		}

		/// <summary>
		/// InitialDelay is saved only when it differs from AutomaticDelay, which is the value
		/// AutomaticDelay would give it.
		/// </summary>
		private bool ShouldSerializeInitialDelay()
		{
			return _initialDelay != _automaticDelay;
		}

		private void ResetInitialDelay()
		{
			_initialDelay = _automaticDelay;
		}
		/// <summary>
		///  Gets or sets the data object that contains data about the control.
		/// </summary>
		/// <value>
		///  An object that contains data about the control.
		///  The default is a null reference (Nothing in Visual Basic).
		/// </value>
		[Localizable(false), SRCategory(nameof(SR.CatData)), DefaultValue(null)]
		[SRDescription(nameof(SR.ControlTagDescr))]
		[TypeConverter(typeof(StringConverter))]
		public object Tag
		{
			get { return _tag; }
			set { _tag = value; }
		}

		/// <summary>
		///  Gets or sets a value indicating whether to include an icon in a ToolTip.
		/// </summary>
		[SRDescription("ToolTipToolTipIconDescr")]
		[DefaultValue(ToolTipIcon.Default)]
		public ToolTipIcon ToolTipIcon
		{
			get
			{
				return _toolTipIcon;
			}
			set
			{
				if (_toolTipIcon != value)
				{
					_toolTipIcon = value;
					Update();
				}
			}
		}

		/// <summary>
		///  Gets or sets a value indicating whether to use the tooltip as plain text or html.
		/// </summary>
		[SRCategory(nameof(SR.CatAppearance))]
		[DefaultValue(false)]
		[SRDescription(nameof(SR.AllowHtmlDescr))]
		public bool AllowHtml
		{
			get
			{
				return _allowHtml;
			}
			set
			{
				if (_allowHtml != value)
				{
					_allowHtml = value;
					Update();
				}
			}
		}

		/// <summary>
		///  Gets or sets a value indicating the tooltip preferred alignment.
		/// </summary>
		[SRCategory(nameof(SR.CatLayout))]
		[DefaultValue(null)]
		[SRDescription("ToolTipAlignmentDescr")]
		public Placement? Alignment
		{
			get => _alignment;
			set
			{
				if (_alignment != value)
				{
					_alignment = value;
					Update();
				}
			}
		}
		#endregion Public Properties

		#region Public Methods

		/// <returns>
		///  True if this object can be extended to a ToolTip in the specified designer.
		/// </returns>
		public bool CanExtend(object target)
		{
			// Only Controls get the designer's ToolTip property.
			return target is Control;
		}

		#endregion Public Methods

		#region Extender Provider

		[DefaultValue("")]
		[Localizable(true)]
		[DisplayName("ToolTip")]
		[Editor("System.ComponentModel.Design.MultilineStringEditor, System.Design, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a", typeof(UITypeEditor))]
		[SRDescription("ToolTipToolTipDescr")]
		public string GetToolTip(Control control)
		{
			if (control == null)
			{
				throw new ArgumentNullException(nameof(control));
			}

			// Stays empty for a control with no entry. TryGetValue sets the out value to null when
			// the key is missing, so the empty default is restored then.
			string toolTipForControl = string.Empty;

			if (tooltips != null)
			{
				lock (tooltips)
				{
					// The lock matches the one in SetToolTip, Clear and OnWebRender, which change
					// or read the same dictionary.
					if (!tooltips.TryGetValue(control, out toolTipForControl))
						toolTipForControl = string.Empty;
				}
			}

			return toolTipForControl;
		}

		/// <summary>
		///  Removes all the defined ToolTips.
		/// </summary>
		public void Clear()
		{
			if (tooltips != null)
			{
				lock (tooltips)
				{
					// detach the handlers from all the controls.
					tooltips.ToList().ForEach(o =>
					{
						o.Key.Disposed -= Control_Disposed;
						o.Key.ControlCreated -= Control_Created;
					});

					tooltips.Clear();
				}

				// Re-renders so the browser drops the hints that were removed.
				Update();
			}
		}

		/// <summary>
		///  Adds a ToolTip for the specified control.
		/// </summary>
		public void SetToolTip(Control control, string caption)
		{
			if (control == null)
			{
				throw new ArgumentNullException(nameof(control));
			}

			lock (tooltips)
			{
				// An empty or null caption removes the entry, so GetToolTip returns the default
				// again instead of storing an empty hint.
				if (string.IsNullOrEmpty(caption))
				{
					tooltips.Remove(control);
					control.Disposed -= Control_Disposed;
				}
				else
				{
					tooltips[control] = caption;
					// Removing before adding keeps one Disposed subscription when the same
					// control's caption is set more than once.
					control.Disposed -= Control_Disposed;
					control.Disposed += Control_Disposed;
				}
			}
			Update();
		}

		/// <summary>
		/// Drops the entry for a control that goes away so the dictionary does not keep it alive,
		/// and detaches both handlers.
		/// </summary>
		private void Control_Disposed(object sender, EventArgs e)
		{
			var control = (Control)sender;
			control.Disposed -= Control_Disposed;
			control.ControlCreated -= Control_Created;
			lock (tooltips)
			{
				tooltips.Remove(control);
			}
		}

		/// <summary>
		/// Fires once per control: the handler removes itself, then re-renders so the newly created
		/// control's hint is sent.
		/// </summary>
		private void Control_Created(object sender, EventArgs e)
		{
			((Control)sender).ControlCreated -= Control_Created;
			Update();
		}
		#endregion Extender Provider

		/// <summary>
		///  Remove all of the ToolTips from the form.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				// Clear detaches every control handler, so disposed tooltips are not kept alive by
				// the controls they extended.
				Clear();
			}

			base.Dispose(disposing);
		}

		public override string ToString()
		{
			return base.ToString() + " InitialDelay: " + InitialDelay.ToString();
		}

		#region Wisej Methods

		protected override void OnWebRender(dynamic config)
		{
			base.OnWebRender((object)config);

			config.className = "wisej.web.extender.ToolTip";
			config.active = Active;
			config.icon = this.ToolTipIcon;
			config.popDelay = this.AutoPopDelay;
			config.alignment = this.Alignment;
			config.initialDelay = this.InitialDelay;

			lock (tooltips)
			{
				// only created controls are passed to the client.
				if (tooltips.Count > 0)
				{
					// Only controls that already exist in the browser have an Id to attach a hint
					// to, so the rest are held back and picked up by the ControlCreated handler
					// below.
					config.tooltips =       tooltips
						.Where(o => o.Key.Created)
						.Select(o => new
						{
							id = ((IWisejComponent)o.Key).Id,
							tip = TextUtils.EscapeText(o.Value, this.AllowHtml, false, true)
						}).ToArray();

					// add an handler on ControlCreated for each control that is
					// not created and send the message only after each control is created.
					tooltips.Where(o => !o.Key.Created)
						.ToList()
						.ForEach(o =>
						{
							var c = o.Key;
							// Detaching before attaching keeps a single subscription when the
							// screen is rendered again before the control is created, so Update is
							// not called twice.
							c.ControlCreated -= Control_Created;
							c.ControlCreated += Control_Created;
						});
				}
			}
		}
		#endregion
	}
}
