using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using Wisej.Base;
using Wisej.Core;

namespace Wisej.Web {

	/// <summary>
	/// Class to add a client side styled pop up user message to a control.
	/// </summary>
	[ToolboxItem(true)]
	[ToolboxBitmap(typeof(HelpTip))]
	[ProvideProperty("HelpTip", typeof(Control))]
	[SRDescription("DescriptionHelpTip")]
	public class HelpTip : Component, IExtenderProvider {
		#region class fields

		private bool _active = true;
		/// <summary>
		/// Maps each extended control to its tip text; every read and write takes a lock on this
		/// dictionary.
		/// </summary>
		private Dictionary<Control, string> helptips;
		private int _autoPopDelay;
		private int _initialDelay;

		#endregion

		#region Constructors and Destructors

		/// <summary>
		/// Creates a new HelpTip instance.
		/// </summary>
		public HelpTip() {
			this.helptips = new Dictionary<Control, string>();
		}

		/// <summary>
		/// Creates a new HelpTip instance and places it in a container.
		/// </summary>
		/// <param name="container">The Container to place this HelpTip in.</param>
		public HelpTip(IContainer container)
			: this() {
			if (container == null) {
				throw new ArgumentNullException("container");
			}

			container.Add(this);
		}

		#endregion Constructors and Destructors

		#region Public Properties

		/// <summary>
		/// Gets or sets a value indicating whether floating help tips are displayed for the controls automatically on mouse over.
		/// </summary>
		/// <value>True to activate all floating help tips; otherwise, false.</value>
		[DefaultValue(true)]
		[SRDescription("HelpTipActiveDescr")]
		public bool Active {
			get {
				return this._active;
			}
			set {
				if (this._active != value) {
					this._active = value;
					this.Update();
				}
			}
		}

		[DefaultValue(0)]
		[RefreshProperties(RefreshProperties.All)]
		[SRDescription("HelpTipAutoPopDelayDescr")]
		public int AutoPopDelay {
			get {
				return this._autoPopDelay;
			}
			// Zero is accepted and is the default; only negative values throw.
			set {
				if (value < 0) {
					throw new ArgumentOutOfRangeException(
						"AutoPopDelay",
						SR.GetString(SR.InvalidLowBoundArgumentEx, "AutoPopDelay", value));
				}

				if (this._autoPopDelay != value) {
					this._autoPopDelay = value;
					this.Update();
				}
			}
		}

		[DefaultValue(0)]
		[RefreshProperties(RefreshProperties.All)]
		[SRDescription("HelpTipInitialDelayDescr")]
		public int InitialDelay {
			get {
				return this._initialDelay;
			}
			// Same rule as AutoPopDelay: negative values throw, zero is the default.
			set {
				if (value < 0) {
					throw new ArgumentOutOfRangeException(
						"InitialDelay",
						SR.GetString(SR.InvalidLowBoundArgumentEx, "InitialDelay", value));
				}

				if (this._initialDelay != value) {
					this._initialDelay = value;
					this.Update();
				}
			}
		}

		private Color _backColor;
		/// <summary>
		/// The background color for help tips.
		/// </summary>
		[DefaultValue(typeof(Color), "")]
		[SRDescription("HelpTipBackColorDescr")]
		public Color BackColor {
			get {
				return this._backColor;
			}
			set {
				if (this._backColor != value) {
					this._backColor = value;
					this.Update();
				}
			}
		}

		/// <summary>
		/// The foreground color for help tips.
		/// </summary>
		private Color _foreColor;
		[DefaultValue(typeof(Color), "")]
		[SRDescription("HelpTipForeColorDescr")]
		public Color ForeColor {
			get {
				return this._foreColor;
			}
			set {
				if (this._foreColor != value) {
					this._foreColor = value;
					this.Update();
				}
			}
		}

		private object _tag;
		[
		DefaultValue(null),
		Localizable(false),
		SRCategory("CatData"),
		SRDescription("ControlTagDescr"),
		TypeConverter(typeof(StringConverter))
		]
		public object Tag {
			get {
				return this._tag;
			}
			// Stored only; unlike the other properties, changing it does not call Update.
			set {
				this._tag = value;
			}
		}

		private ToolTipIcon _helpTipIcon;
		/// <summary>
		/// The default icon for the help tips.
		/// </summary>
		[DefaultValue(ToolTipIcon.Default)]
		[SRDescription("HelpTipHelpTipIconDescr")]
		public ToolTipIcon HelpTipIcon {
			get {
				return this._helpTipIcon;
			}
			set {
				if (this._helpTipIcon != value) {
					this._helpTipIcon = value;
					this.Update();
				}
			}
		}

		private bool _allowHtml;
		/// <summary>
		/// When this property is true, the help tip text can contain HTML code.
		/// </summary>
		[
		DefaultValue(false),
		SRCategory("CatAppearance"),
		SRDescription("AllowHtmlDescr")
		]
		public bool AllowHtml {
			get {
				return this._allowHtml;
			}
			set {
				if (this._allowHtml != value) {
					this._allowHtml = value;
					this.Update();
				}
			}
		}

		private Placement _alignment = Placement.RightMiddle;
		/// <summary>
		/// Gets or sets the position of the tooltip in relation to the control it is assigned to.
		/// </summary>
		/// <value> One of the <see cref="Placement"/> values.  The default is RightMiddle.</value>
		[
		DefaultValue(Placement.RightMiddle),
		SRCategory("CatBehavior"),
		SRDescription("HelpTipAlignmentDescr")
		]
		public Placement Alignment {
			get {
				return this._alignment;
			}
			set {
				if (this._alignment != value) {
					this._alignment = value;
					this.Update();
				}
			}
		}

		#endregion Public Properties

		#region IExtenderProvider members

		/// <summary>
		/// Any Control can receive a help tip through the HelpTip extender property.
		/// </summary>
		public bool CanExtend(object target) {
			return (target is Control);
		}

		#endregion

		#region Public methods

		[DefaultValue("")]
		[Localizable(true)]
		[DisplayName("HelpTip")]
		[SRDescription("HelpTipHelpTipDescr")]
		[Editor("System.ComponentModel.Design.MultilineStringEditor, System.Design, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a", typeof(System.Drawing.Design.UITypeEditor))]
		public string GetHelpTip(Control control) {
			// A control with no entry returns an empty string rather than null, which matches the
			// designer default of "".
			if (control == null) {
				throw new ArgumentNullException("control");
			}

			string helptip = string.Empty;
			lock (helptips) {
				this.helptips.TryGetValue(control, out helptip);
			}
			return helptip ?? string.Empty;
		}

		/// <summary>
		/// Unhooks both Disposed and ControlCreated from every tracked control before emptying the
		/// map, so no control keeps calling back into this instance.
		/// </summary>
		public void Clear() {
			lock (this.helptips) {
				// detach from all the remaining controls.
				this.helptips.ToList().ForEach(o => {
					o.Key.Disposed -= this.Control_Disposed;
					o.Key.ControlCreated -= this.Control_Created;
				});

				this.helptips.Clear();

				this.Update();
			}
		}

		/// <summary>
		/// A null or empty caption removes the control's tip; any other value adds it or replaces
		/// it.
		/// </summary>
		public void SetHelpTip(Control control, string caption) {
			if (control == null) {
				throw new ArgumentNullException("control");
			}

			lock (this.helptips) {
				// remove the tooltip. 
				if (string.IsNullOrEmpty(caption)) {
					this.helptips.Remove(control);
					control.Disposed -= this.Control_Disposed;
				}

				// update the existing one for the new value or add a new one.
				else {
					this.helptips[control] = caption;
					// Removing the handler before adding it keeps at most one Disposed
					// subscription, even when the caption is set repeatedly.
					control.Disposed -= this.Control_Disposed;
					control.Disposed += this.Control_Disposed;
				}
			}

			// Called outside the lock so the client refresh does not hold the dictionary lock.
			this.Update();
		}

		#endregion

		#region Event handlers

		/// <summary>
		/// A disposed control is removed from the map without calling Update.
		/// </summary>
		private void Control_Disposed(object sender, EventArgs e) {
			var control = ((Control)sender);
			control.Disposed -= this.Control_Disposed;
			control.ControlCreated -= this.Control_Created;

			// remove this tooltip.
			lock (helptips) {
				this.helptips.Remove(control);
			}
		}

		/// <summary>
		/// The handler removes itself after one firing. OnWebRender subscribes it again if the
		/// control is still not created.
		/// </summary>
		private void Control_Created(object sender, EventArgs e) {
			((Control)sender).ControlCreated -= Control_Created;

			this.Update();
		}

		#endregion

		/// <summary>
		/// Cleans up unmanaged resources used by this <see cref="HelpTip"/> instance.
		/// </summary>
		/// <param name="disposing">If true, cleans up the resources.</param>
		protected override void Dispose(bool disposing) {
			// Clear unhooks the events of every tracked control, so a control that outlives this
			// component does not keep it reachable.
			if (disposing) {
				this.Clear();
			}
			base.Dispose(disposing);
		}

		public override string ToString() {
			return base.ToString() + " InitialDelay: " + this.InitialDelay;
		}

		protected override void OnWebRender(dynamic config) {
			base.OnWebRender(config);

			config.className = "wisej.web.extender.HelpTip";
			config.active = this.Active;
			config.icon = this.HelpTipIcon;
			config.popDelay = this.AutoPopDelay;
			config.initialDelay = this.InitialDelay;
			config.alignment = this.Alignment;
			config.textColor = this.ForeColor;
			config.backgroundColor = this.BackColor;

			// render all current controls with tips in a single message.
			lock (this.helptips) {
				if (this.helptips.Count > 0) {

					// Only created controls have a usable Id. The rest are sent later, when their
					// ControlCreated event triggers another Update.
					var tips =
						this.helptips.Where(o => o.Key.Created).Select(
							o => new { id = ((IWisejComponent)o.Key).Id, text = o.Value.EscapeText(AllowHtml) }).ToArray();

					config.helptips = tips;

					// and hook up the creation events for the controls that are not yet ready.
					this.helptips.Where(o => !o.Key.Created).ToList().ForEach(o => {
						o.Key.ControlCreated -= this.Control_Created;
						o.Key.ControlCreated += this.Control_Created;
					});
				}
			}
		}
	}
}
