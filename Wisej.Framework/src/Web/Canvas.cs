using System;
using System.ComponentModel;
using System.Drawing;
using System.Web;
using System.Windows.Forms;
using Wisej.Base;
using System.Text;
using Wisej.Core;

namespace Wisej.Web
{

	/// <summary>
	/// Provides an area for rendering and manipulating dynamic shapes, images and text .
	/// </summary>
	[ToolboxItem(true)]
	[ToolboxBitmap(typeof(Canvas))]
	[Designer("Wisej.Design.ViewerControlDesigner, Wisej.Framework.Design, Version=3.0.0.0, Culture=neutral, PublicKeyToken=17bef35e11b84171")]
	public class Canvas
		: Wisej.Web.Control, IWisejControl, IWisejHandler
	{

		/// <summary>
		/// Multiplier from degrees to radians, pi divided by 180. Example: 90 degrees times this
		/// gives about 1.5708 radians.
		/// </summary>
		const double DEGREESTORADIANS = 0.01745329251994329577;

		#region Fields

		/// <summary>
		/// Holds the pending drawing commands in call order until a handler request or design
		/// render takes them and clears the list.
		/// </summary>
		private SynchronizedList<object> actions;
		#endregion //Fields

		#region Constructor


		/// <summary>
		/// Creates a new instance of Canvas. 
		/// </summary>
		public Canvas()
		{
			// remove the default 0 value for TabStop
			// so that the editor shows the correct value
			this.TabStop = false;

			// disable the user from selecting this control.
			this.SetStyle(ControlStyles.Selectable, false);

			// The list is created once here and reused; the serializers take its contents and then
			// clear it, and it is never replaced.
			this.actions = new SynchronizedList<object>(-1, null, this);
		}

		#endregion //Constructor

		#region Events

		/// <summary>
		/// Occurs when the value of the <see cref="Control.AutoSize"/> property changes.
		/// </summary>
		/// <remarks>
		/// This event is not enabled for this control.
		/// </remarks>
		[Browsable(false)]
		[EditorBrowsable(EditorBrowsableState.Never)]
		public new event EventHandler AutoSizeChanged
		{
			add { base.AutoSizeChanged += value; }
			remove { base.AutoSizeChanged -= value; }
		}

		/// <summary>
		/// Occurs when the value of the <see cref="Control.BackgroundImage"/> property changes.
		/// </summary>
		/// <remarks>
		/// This event is not enabled for this control.
		/// </remarks>
		[Browsable(false)]
		[EditorBrowsable(EditorBrowsableState.Never)]
		public new event EventHandler BackgroundImageChanged
		{
			add { base.BackgroundImageChanged += value; }
			remove { base.BackgroundImageChanged -= value; }
		}

		/// <summary>
		/// Occurs when the value of the <see cref="Control.BackgroundImageLayout"/> property changes.
		/// </summary>
		/// <remarks>
		/// This event is not enabled for this control.
		/// </remarks>
		[Browsable(false)]
		[EditorBrowsable(EditorBrowsableState.Never)]
		public new event EventHandler BackgroundImageLayoutChanged
		{
			add { base.BackgroundImageLayoutChanged += value; }
			remove { base.BackgroundImageLayoutChanged -= value; }
		}

		/// <summary>
		/// Occurs when the value of the <see cref="Control.Font"/> property changes.
		/// </summary>
		/// <remarks>
		/// This event is not enabled for this control.
		/// </remarks>
		[Browsable(false)]
		[EditorBrowsable(EditorBrowsableState.Never)]
		public new event EventHandler FontChanged
		{
			add { base.FontChanged += value; }
			remove { base.FontChanged -= value; }
		}

		/// <summary>
		/// Occurs when the value of the <see cref="Control.BackColor"/> property changes.
		/// </summary>
		/// <remarks>
		/// This event is not enabled for this control.
		/// </remarks>
		[Browsable(false)]
		[EditorBrowsable(EditorBrowsableState.Never)]
		public new event EventHandler BackColorChanged
		{
			add { base.BackColorChanged += value; }
			remove { base.BackColorChanged -= value; }
		}

		/// <summary>
		/// Occurs when the value of the <see cref="Control.ForeColor"/> property changes.
		/// </summary>
		/// <remarks>
		/// This event is not enabled for this control.
		/// </remarks>
		[Browsable(false)]
		[EditorBrowsable(EditorBrowsableState.Never)]
		public new event EventHandler ForeColorChanged
		{
			add { base.ForeColorChanged += value; }
			remove { base.ForeColorChanged -= value; }
		}

		/// <summary>
		/// Occurs when the <see cref="Control.ImeMode"/> property has changed.
		/// </summary>
		/// <remarks>
		/// This event is not enabled for this control.
		/// </remarks>
		[Browsable(false)]
		[EditorBrowsable(EditorBrowsableState.Never)]
		public new event EventHandler ImeModeChanged
		{
			add { base.ImeModeChanged += value; }
			remove { base.ImeModeChanged -= value; }
		}

		/// <summary>
		/// Occurs when the <see cref="Control.Text"/> property value changes.
		/// </summary>
		/// <remarks>
		/// This event is not enabled for this control.
		/// </remarks>
		[Browsable(false)]
		[EditorBrowsable(EditorBrowsableState.Never)]
		public new event EventHandler TextChanged
		{
			add { base.TextChanged += value; }
			remove { base.TextChanged -= value; }
		}

		/// <summary>
		/// Occurs when the <see cref="Control.TabIndex"/> property value changes.
		/// </summary>
		/// <remarks>
		/// This event is not enabled for this control.
		/// </remarks>
		[Browsable(false)]
		[EditorBrowsable(EditorBrowsableState.Never)]
		public new event EventHandler TabIndexChanged
		{
			add { base.TabIndexChanged += value; }
			remove { base.TabIndexChanged -= value; }
		}

		/// <summary>
		/// Occurs when the <see cref="Control.TabStop"/> property value changes.
		/// </summary>
		/// <remarks>
		/// This event is not enabled for this control.
		/// </remarks>
		[Browsable(false)]
		[EditorBrowsable(EditorBrowsableState.Never)]
		public new event EventHandler TabStopChanged
		{
			add { base.TabStopChanged += value; }
			remove { base.TabStopChanged -= value; }
		}

		/// <summary>
		/// Occurs when the control is entered.
		/// </summary>
		/// <remarks>
		/// This event is not enabled for this control.
		/// </remarks>
		[Browsable(false)]
		[EditorBrowsable(EditorBrowsableState.Never)]
		public new event EventHandler Enter
		{
			add { base.Enter += value; }
			remove { base.Enter -= value; }
		}

		/// <summary>
		/// Occurs when the control is left.
		/// </summary>
		/// <remarks>
		/// This event is not enabled for this control.
		/// </remarks>
		[Browsable(false)]
		[EditorBrowsable(EditorBrowsableState.Never)]
		public new event EventHandler Leave
		{
			add { base.Leave += value; }
			remove { base.Leave -= value; }
		}

		/// <summary>
		/// Occurs when the value of the <see cref="RightToLeft"/> property changes.
		/// </summary>
		/// <remarks>
		/// This event is not enabled for this control.
		/// </remarks>
		[Browsable(false)]
		[EditorBrowsable(EditorBrowsableState.Never)]
		public new event EventHandler RightToLeftChanged
		{
			add { base.RightToLeftChanged += value; }
			remove { base.RightToLeftChanged -= value; }
		}

		/// <summary>
		/// Occurs when a key is pressed while the control has focus.
		/// </summary>
		/// <remarks>
		/// This event is not enabled for this control.
		/// </remarks>
		[Browsable(false)]
		[EditorBrowsable(EditorBrowsableState.Never)]
		public new event KeyEventHandler KeyDown
		{
			add { base.KeyDown += value; }
			remove { base.KeyDown -= value; }
		}

		/// <summary>
		/// Occurs when a key is pressed when the control has focus.
		/// </summary>
		/// <remarks>
		/// This event is not enabled for this control.
		/// </remarks>
		[Browsable(false)]
		[EditorBrowsable(EditorBrowsableState.Never)]
		public new event KeyPressEventHandler KeyPress
		{
			add { base.KeyPress += value; }
			remove { base.KeyPress -= value; }
		}

		/// <summary>
		/// Occurs when a key is released while the control has focus.
		/// </summary>
		/// <remarks>
		/// This event is not enabled for this control.
		/// </remarks>
		[Browsable(false)]
		[EditorBrowsable(EditorBrowsableState.Never)]
		public new event KeyEventHandler KeyUp
		{
			add { base.KeyUp += value; }
			remove { base.KeyUp -= value; }
		}

		/// <summary>
		/// Occurs when the value of the <see cref="Control.CausesValidation"/> property changes.
		/// </summary>
		/// <remarks>
		/// This event is not enabled for this control.
		/// </remarks>
		[Browsable(false)]
		[EditorBrowsable(EditorBrowsableState.Never)]
		public new event EventHandler CausesValidationChanged
		{
			add { base.CausesValidationChanged += value; }
			remove { base.CausesValidationChanged -= value; }
		}

		/// <summary>
		/// Occurs after the control has been validated.
		/// </summary>
		/// <remarks>
		/// This event is not enabled for this control.
		/// </remarks>
		[Browsable(false)]
		[EditorBrowsable(EditorBrowsableState.Never)]
		public new event EventHandler Validated
		{
			add { base.Validated += value; }
			remove { base.Validated -= value; }
		}

		/// <summary>
		/// Occurs when the control is validating.
		/// </summary>
		/// <remarks>
		/// This event is not enabled for this control.
		/// </remarks>
		[Browsable(false)]
		[EditorBrowsable(EditorBrowsableState.Never)]
		public new event CancelEventHandler Validating
		{
			add { base.Validating += value; }
			remove { base.Validating -= value; }
		}

		/// <summary>
        /// Occurs when the Canvas needs to redraw the content.
        /// </summary>
        public event EventHandler Redraw
        {
            add { base.AddHandler("Redraw", value); }
            remove { base.RemoveHandler("Redraw", value); }
        }

        /// <summary>
        /// Raises the <see cref="Redraw"/> event.
        /// </summary>
        /// <param name="e">An <see cref="EventArgs"/> that contains the event data.</param>
        protected virtual void OnRedraw(EventArgs e)
        {
            (Events["Redraw"] as EventHandler)?.Invoke(this, e);
        }
		#endregion

		#region Properties

		/// <summary>
		/// Gets and sets the background image for the control.
		/// </summary>
		/// <value>An <see cref="Image"/> that represents
		/// the background image of the control.
		/// </value>
		/// <remarks>
		/// This property is not used for this control.
		/// </remarks>
		[Browsable(false)]
		[EditorBrowsable(EditorBrowsableState.Never)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public override Image BackgroundImage
		{
			get { return base.BackgroundImage; }
			set { base.BackgroundImage = value; }
		}

		/// <summary>
		/// Gets and sets the image source for the background image for the control.		
		/// </summary>
		/// <value>An <see cref="String"/> that represents the url or base64 representation of an image source.
		/// If the value starts with data: it's a base64 image.
		/// </value>
		/// <remarks>
		/// This property is not used for this control.
		/// </remarks>
		[Browsable(false)]
		[EditorBrowsable(EditorBrowsableState.Never)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public override string BackgroundImageSource
		{
			get { return base.BackgroundImageSource; }
			set { base.BackgroundImageSource = value; }
		}

		/// <summary>
		/// Gets or sets the background image layout as defined in the <see cref="ImageLayout"/> enumeration.
		/// </summary>
		/// <value>One of the values of <see cref="ImageLayout"/> .</value>
		/// <remarks>
		/// This property is not used for this control.
		/// </remarks>
		[Browsable(false)]
		[EditorBrowsable(EditorBrowsableState.Never)]
		public override ImageLayout BackgroundImageLayout
		{
			get { return base.BackgroundImageLayout; }
			set { base.BackgroundImageLayout = value; }
		}

		/// <summary>
		/// Gets or sets whether clicking on the control causes validation.
		/// </summary>
		/// <value>true when validation is performed on a click after a drag;
		/// otherwise, false.
		/// </value>
		/// <remarks>
		/// This property is not used for this control.
		/// </remarks>
		[Browsable(false)]
		[EditorBrowsable(EditorBrowsableState.Never)]
		public new bool CausesValidation
		{
			get { return base.CausesValidation; }
			set { base.CausesValidation = value; }
		}

		/// <summary>
		/// Gets or sets a value indicating whether the control can respond to user interaction.
		/// </summary>
		/// <value>true if the control can respond to user interaction; otherwise, false. 
		/// The default is true.</value>
		/// <remarks>
		/// This property is not used for this control.
		/// </remarks>
		[Browsable(false)]
		[EditorBrowsable(EditorBrowsableState.Never)]
		public new bool Enabled
		{
			get { return base.Enabled; }
			set { base.Enabled = value; }
		}

		/// <summary>
		/// Get or sets a value indicating whether the user can give the focus to this control using the <i>TAB</i> key.
		/// </summary>
		/// <value>
		/// true if the user can give the focus to the control using the <i>TAB</i> key; 
		/// otherwise, false. The default is false.
		/// </value>
		/// <remarks>
		/// This property is not used for this control.
		/// </remarks>
		[Browsable(false)]
		[EditorBrowsable(EditorBrowsableState.Advanced)]
		[DefaultValue(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public override bool TabStop
		{
			get { return base.TabStop; }
			set { base.TabStop = value; }
		}

		/// <summary>
		/// Gets or sets whether the <see cref="Canvas" /> can get focus.
		/// </summary>
		/// <value>
		/// true if the control will capture user interaction via keyboard and mouse; otherwise, false.
		/// The default is false.
		/// </value>
		/// <remarks>
		/// This property is not used for this control.
		/// </remarks>
		[Browsable(false)]
		[EditorBrowsable(EditorBrowsableState.Advanced)]
		[DefaultValue(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public override bool Focusable
		{
			get { return base.Focusable; }
			set { base.Focusable = value; }
		}

		/// <summary>
		/// Gets and sets the current tab order of the <see cref="Canvas"/> control. .
		/// </summary>
		/// <value>the tab index of this control</value>
		/// <remarks>
		/// This property is not used for this control.
		/// </remarks>
		[Browsable(false)]
		[EditorBrowsable(EditorBrowsableState.Never)]
		[DefaultValue(0)]
		public override int TabIndex
		{
			get { return base.TabIndex; }
			set { base.TabIndex = value; }
		}

		/// <summary>
		/// Gets or sets the text associated with this control.
		/// </summary>
		/// <value>The text associated with this control.</value>
		/// <remarks>
		/// This property is not used for this control.
		/// </remarks>
		[Browsable(false)]
		[EditorBrowsable(EditorBrowsableState.Never)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public override string Text
		{
			get { return base.Text; }
			set { base.Text = value; }
		}

		/// <summary>
		/// Gets or sets the foreground <see cref="Color"/> of the control.
		/// </summary>
		/// <value>A <see cref="Color"/> that represents the foreground color of the control.
		/// The default is the value of the ForeColor property of the
		/// control's container.
		/// </value>
		/// <remarks>
		/// This property is not used for this control.
		/// </remarks>
		[Browsable(false)]
		[EditorBrowsable(EditorBrowsableState.Never)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public override Color ForeColor
		{
			get { return base.ForeColor; }
			set { base.ForeColor = value; }
		}

		/// <summary>
		/// Gets or sets the background <see cref="Color"/> of the control.
		/// </summary>
		/// <value>A <see cref="Color"/> that represents the background color of the control.
		/// The default is the value of the BackColor property of the
		/// control's container.
		/// </value>
		/// <remarks>
		/// This property is not used for this control.
		/// </remarks>
		[Browsable(false)]
		[EditorBrowsable(EditorBrowsableState.Never)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public override Color BackColor
		{
			get { return base.BackColor; }
			set { base.BackColor = value; }
		}

		/// <summary>
		/// Gets or sets the font of the text displayed by the control.
		/// </summary>
		/// <value>The <see cref="Font" /> to apply to the text displayed by the control.
		/// The default is the value of the Font property of the
		/// control's container.
		/// </value>
		/// <remarks>
		/// This property is not used for this control.
		/// </remarks>
		[Browsable(false)]
		[EditorBrowsable(EditorBrowsableState.Never)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public override Font Font
		{
			get { return base.Font; }
			set { base.Font = value; }
		}

		/// <summary>
		/// Gets or sets whether the control supports drag'n drop.
		/// </summary>
		/// <value>true if the control supports drag operations; otherwise, false. 
		/// The default is false.</value>
		/// <remarks>
		/// This property always return false for this control.
		/// </remarks>
		[Browsable(false)]
		[EditorBrowsable(EditorBrowsableState.Never)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public override bool AllowDrag { get { return false; } set { } }

		/// <summary>
		/// Gets or sets whether the control will accept dropped items from a control.
		/// </summary>
		/// <value>true if the control accepts dropped items; otherwise, false 
		/// The default value is false.</value>
		/// <remarks>
		/// This property always return false for this control.
		/// </remarks>
		[Browsable(false)]
		[EditorBrowsable(EditorBrowsableState.Never)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public override bool AllowDrop { get { return false; } set { } }

		/// <summary>
		/// Gets or sets a value indicating whether the text should be displayed from right to left.
		/// </summary>
		/// <value>The <see cref="RightToLeft"/> value. The default is RightToLeft.Inherit.</value>
		/// <remarks>
		/// This property always return <see cref="RightToLeft.No"/>.
		/// </remarks>
		[Browsable(false)]
		[EditorBrowsable(EditorBrowsableState.Never)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public override RightToLeft RightToLeft { get { return RightToLeft.No; } set { } }

		/// <summary>
		/// Gets or sets the <see cref="AccessibleRole">accessible role</see> of the control.
		/// </summary>
		/// <value>
		/// The accesible role for the control.
		/// </value>
		/// <remarks>
		/// This property always return <see cref="AccessibleRole.Default"/>.
		/// </remarks>
		[Browsable(false)]
		[EditorBrowsable(EditorBrowsableState.Never)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public override AccessibleRole AccessibleRole { get { return AccessibleRole.Default; } set { } }

		/// <summary>
		/// Gets or sets the accessible name of the <see cref="Canvas"/>.
		/// </summary>
		/// <value>
		/// The accessible name of the <see cref="Canvas"/>.
		/// </value>
		/// <remarks>
		/// This property always return <see cref="String.Empty"/>.
		/// </remarks>
		[Browsable(false)]
		[EditorBrowsable(EditorBrowsableState.Never)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public string AccessibleName { get { return string.Empty; } set { } }

		/// <summary>
		/// Gets or sets the accessible description of the <see cref="Canvas"/>.
		/// </summary>
		/// <value>
		/// The accessible description of the <see cref="Canvas"/>.
		/// </value>
		/// <remarks>
		/// This property always return <see cref="String.Empty"/>.
		/// </remarks>
		[Browsable(false)]
		[EditorBrowsable(EditorBrowsableState.Never)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public string AccessibleDescription { get { return string.Empty; } set { } }

		bool liveUpdate = false;

		/// <summary>
		/// Gets/sets whether the operations are sent live to the client.
		/// </summary>
		/// <remarks>
		/// Set this property to true to send the
		/// operations live to the client.  By default they are batched and sent once
		/// per request.
		/// </remarks>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public bool LiveUpdate
		{
			get { return this.liveUpdate; }
			set { this.liveUpdate = value; }
		}

		BorderStyle borderStyle = BorderStyle.None;

		/// <summary>
		/// Gets or sets a value indicating whether the canvas has a border.
		/// </summary>
		/// <value>
		/// Default is None.
		/// </value>
		[DefaultValue(BorderStyle.None)]
		[SRCategory(nameof(SR.CatAppearance))]
		[SRDescription(nameof(SR.CanvasBorderStyleDescr))]
		public virtual BorderStyle BorderStyle
		{
			get => this.borderStyle;
			set
			{
				// Refreshes only on a real change, which re-renders with the new border.
				if (this.borderStyle != value)
				{
					this.borderStyle = value;
					Refresh();
					OnStyleChanged(EventArgs.Empty);
				}
			}
		}


		#region Context.2d Properties

		private object fillStyle = null;
		/// <summary>
		///  Gets or sets the color to use inside shapes.
		/// </summary>
		/// <remarks>
		/// This property can accept a Color, a simple string containing a color,
		/// the output of the <see cref="CreateLinearGradient"/>, 
		/// <see cref="CreateRadialGradient"/> or <see cref="CreatePattern"/>.
		/// </remarks>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public object FillStyle
		{
			get { return this.fillStyle; }
			set
			{
				// Compared with object.Equals, so anonymous gradient or pattern objects with equal
				// values also count as unchanged and are not sent again.
				if (!object.Equals(this.fillStyle, value))
				{
					this.fillStyle = value;
					AddCall("setFillStyle", value);
				}
			}
		}


		private float globalApha = 1.0f;
		/// <summary>
		///  Gets/sets the current alpha or transparency value of the canvas.
		/// </summary>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public float GlobalAlpha
		{
			get { return this.globalApha; }
			set
			{
				// Values outside 0 to 1 throw before either the field or the client changes.
				// Example: 1.5 throws, 0.5 is accepted.
				if (value < 0.0f || value > 1.0f)
					throw new ArgumentOutOfRangeException("GlobalAlpha", SR.GetString(SR.InvalidBoundArgument, "GlobalAlpha", value, 0, 1));
				this.globalApha = value;
				// No equality check, so assigning the same alpha still queues a command.
				AddPropertySet("globalAlpha", value);
			}
		}

		private Font textFont = null;
		/// <summary>
		///  Gets/sets a string containing CSS font shorthand.
		/// </summary>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[Localizable(false)]
		public Font TextFont
		{
			get { return this.textFont; }
			set
			{
				// This compares references, so a different Font instance describing the same font
				// is still sent.
				if (this.textFont != value)
				{
					this.textFont = value;
					AddCall("setFontStyle", value);
				}
			}
		}

		private CanvasTextAlign textAlign = CanvasTextAlign.Start;
		/// <summary>
		///  Gets/sets text alignment setting.
		/// </summary>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public CanvasTextAlign TextAlign
		{
			get { return this.textAlign; }
			set
			{
				if (this.textAlign != value)
				{
					this.textAlign = value;
					AddPropertySet("textAlign", value);
				}
			}
		}

		CanvasTextBaseline textBaseline = CanvasTextBaseline.Alphabetic;
		/// <summary>
		///  Gets/sets baseline alignment setting.
		/// </summary>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public CanvasTextBaseline TextBaseline
		{
			get { return this.textBaseline; }
			set
			{
				// With no equality check, every assignment queues a command, including repeats of
				// the same value.
				this.textBaseline = value;
				AddPropertySet("textBaseline", value);
			}
		}

		private object strokeStyle = null;
		/// <summary>
		/// Gets or sets the color or style to use for the lines around shapes.
		/// </summary>
		/// <remarks>
		/// This property can accept a Color, a simple string containing a color,
		/// the output of the <see cref="CreateLinearGradient"/>, 
		/// <see cref="CreateRadialGradient"/> or <see cref="CreatePattern"/>.
		/// </remarks>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public object StrokeStyle
		{
			get { return this.strokeStyle; }
			set
			{
				// Every assignment is queued; unlike FillStyle, an equal value is not filtered
				// out.
				this.strokeStyle = value;
				AddCall("setStrokeStyle", value);
			}
		}


		private Color shadowColor = Color.Empty;
		/// <summary>
		/// Gets/sets the color to use for shadows. 
		/// </summary>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public Color ShadowColor
		{
			get { return this.shadowColor; }
			set { this.shadowColor = value; AddPropertySet("shadowColor", value); }
		}

		private int shadowBlur = 0;
		/// <summary>
		/// Gets/sets the current level of blur applied to shadows. 
		/// </summary>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public int ShadowBlur
		{
			get { return this.shadowBlur; }
			set
			{
				this.shadowBlur = value;
				AddPropertySet("shadowBlur", value);
			}
		}

		private int shadowOffsetX = 0;
		/// <summary>
		/// Gets/sets the current horizontal offset of shadows. 
		/// </summary>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public int ShadowOffsetX
		{
			get { return this.shadowOffsetX; }
			set
			{
				this.shadowOffsetX = value;
				AddPropertySet("shadowOffsetX", value);
			}
		}

		private int shadowOffsetY = 0;
		/// <summary>
		/// Gets/sets the current vertical offset of shadows. 
		/// </summary>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public int ShadowOffsetY
		{
			get { return this.shadowOffsetY; }
			set
			{
				this.shadowOffsetY = value;
				AddPropertySet("shadowOffsetY", value);
			}
		}

		private int lineWidth = 1;
		/// <summary>
		/// Gets/sets the current line width. 
		/// </summary>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public int LineWidth
		{
			get { return this.lineWidth; }
			set
			{
				this.lineWidth = value;
				AddPropertySet("lineWidth", value);
			}
		}

		private int miterLimit = 10;
		/// <summary>
		/// Gets/sets the current miter limit ratio.
		/// </summary>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public int MiterLimit
		{
			get { return this.miterLimit; }
			set
			{
				this.miterLimit = value;
				AddPropertySet("miterLimit", value);
			}
		}

		private CanvasLineCap lineCap = CanvasLineCap.Butt;
		/// <summary>
		/// Gets or sets the style for the end caps for line.
		/// </summary>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public CanvasLineCap LineCap
		{
			get { return this.lineCap; }
			set
			{
				this.lineCap = value;
				AddPropertySet("lineCap", value);
			}
		}

		private CanvasLineJoin lineJoin = CanvasLineJoin.Miter;
		/// <summary>
		/// Gets or sets the style used when joining lines.
		/// </summary>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public CanvasLineJoin LineJoin
		{
			get { return this.lineJoin; }
			set
			{
				this.lineJoin = value;
				AddPropertySet("lineJoin", value);
			}
		}

		private float lineDashOffset = 0;
		/// <summary>
		/// Gets/sets the current line dash offset, for "marching ants" effect.
		/// </summary>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public float LineDashOffset
		{
			get { return this.lineDashOffset; }
			set
			{
				this.lineDashOffset = value;
				AddPropertySet("lineDashOffset", value);
			}
		}

		private int[] lineDashSegments = new int[0];

		private CanvasCompositeOperation globalCompositeOperation = CanvasCompositeOperation.SourceOver;
		/// <summary>
		/// Gets or sets how the source and destination colors are combined.
		/// </summary>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public CanvasCompositeOperation GlobalCompositeOperation
		{
			get { return this.globalCompositeOperation; }
			set
			{
				if (this.globalCompositeOperation != value)
				{
					this.globalCompositeOperation = value;
					// Sent as the lower-case hyphenated name the client expects, not the enum's
					// own name.
					AddPropertySet("globalCompositeOperation", Translate(value));
				}
			}
		}
		#endregion Context.2d Properties

		#endregion //Properties

		#region Context.2d Methods

		#region Coordinate System

		/// <summary>
		/// Creates a linear gradient of the same axis along the entire canvas of the control.
		/// </summary>
		/// <param name="x0">X coordinate of the gradient's starting point.</param>
		/// <param name="y0">Y coordinate of the gradient's starting point.</param>
		/// <param name="x1">X coordinate of the gradient's ending point.</param>
		/// <param name="y1">Y coordinate of the gradient's ending point.</param>
		/// <param name="colorStops">An array of <see cref="Color"/> values or string colors, between 0.0 (represents the start) and 1.0 (represents the end).</param>
		/// <returns>
		/// An object that can be assigned to the <see cref="FillStyle"/> or <see cref="StrokeStyle"/>
		/// properties.
		/// </returns>
		public object CreateLinearGradient(int x0, int y0, int x1, int y1, object[] colorStops)
		{
			// Only builds a descriptor; nothing reaches the client until the object is assigned to
			// FillStyle or StrokeStyle.
			return new {
				type = "linear",
				x0,
				y0,
				x1,
				y1,
				colorStops
			};
		}

		/// <summary>
		/// Creates a radial gradient between two circles..
		/// </summary>
		/// <param name="x0">The x-axis location of the start circle.</param>
		/// <param name="y0">The y-axis location of the start circle.</param>
		/// <param name="r0">The radius of the start circle.</param>
		/// <param name="x1">The x-axis location of the end circle.</param>
		/// <param name="y1">The y-axis location of the end circle.</param>
		/// <param name="r1">The radius of the end circle.</param>
		/// <param name="colorStops">An array of <see cref="Color"/> values or string colors, between 0.0 (represents the start) and 1.0 (represents the end).</param>
		/// <returns>
		/// An object that can be assigned to the <see cref="FillStyle"/> or <see cref="StrokeStyle"/>
		/// properties.
		/// </returns>
		public object CreateRadialGradient(int x0, int y0, float r0, int x1, int y1, float r1, object[] colorStops)
		{
			return new {
				type = "radial",
				x0,
				y0,
				r0,
				x1,
				y1,
				r1,
				colorStops
			};
		}

		/// <summary>
		/// Creates a pattern from an image using a repetition pattern.
		/// </summary>
		/// <param name="image">The image to use as pattern.</param>
		/// <param name="repeat">The repetition pattern.</param>
		/// <returns>
		/// An object that can be assigned to the <see cref="FillStyle"/> or <see cref="StrokeStyle"/>
		/// properties.
		/// </returns>
		public object CreatePattern(Image image, CanvasRepeatPattern repeat)
		{
			return new
			{
				type = "pattern",
				src = ResourceManager.GetImageBase64(image),
				repeat = Translate(repeat)
			};
		}
		
		/// <summary>
		/// Creates a pattern from an image using a repetition pattern.
		/// </summary>
		/// <param name="imageSource">The url or base64 containing the image to use as pattern.</param>
		/// <param name="repeat">The repetition pattern.</param>
		/// <returns>
		/// An object that can be assigned to the <see cref="FillStyle"/> or <see cref="StrokeStyle"/>
		/// properties.
		/// </returns>
		public object CreatePattern(string imageSource, CanvasRepeatPattern repeat)
		{
			// The source string is passed through unchanged, whether it holds a URL or a data URI.
			return new
			{
				type = "pattern",
				src = imageSource,
				repeat = Translate(repeat)
			};
		}

		/// <summary>
		/// Scales the CI multiplying the current transformation by the matrix with one scalings along each axis.
		/// </summary>
		/// <param name="scaleWidth">The scaling along the x axis.</param>
		/// <param name="scaleHeight">The scaling along the y axis.</param>
		public void Scale(float scaleWidth, float scaleHeight)
		{
			AddMethodCall("scale", scaleWidth, scaleHeight);
		}

		/// <summary>
		/// Scales the CI multiplying the current transformation by the matrix with one scalings along each axis.
		/// </summary>
		/// <param name="scale">The scaling values along the x and y axis.</param>
		public void Scale(SizeF scale)
		{
			this.Scale(scale.Width, scale.Height);
		}

		/// <summary>
		/// Rotates the coordinate system clockwise by the specified number of degrees.
		/// </summary>
		/// <param name="degrees">The degrees of rotation. 0 to 359. Values less than 0 and greater than 359 are not enforced.</param>
		public void Rotate(float degrees)
		{
			// The client expects radians while this API takes degrees. Example: Rotate(180) sends
			// about 3.1416.
			AddMethodCall("rotate", degrees * DEGREESTORADIANS);
		}

		/// <summary>
		/// Translate coordinate system by the specified location.
		/// </summary>
		/// <param name="x">The horizontal translation.</param>
		/// <param name="y">The vertical translation.</param>
		public void Translate(int x, int y)
		{
			AddMethodCall("translate", x, y);
		}

		/// <summary>
		/// Translate coordinate system by the specified location.
		/// </summary>
		/// <param name="location">The <see cref="Point"/> used to translate the CI coordinate system.</param>
		public void Translate(Point location)
		{
			Translate(location.X, location.Y);
		}

		/// <summary>
		/// Multiplies the current transformation matrix with the matrix
		/// </summary>
		/// <param name="scaleWidth">The scaling along the x axis, when scaling.</param>
		/// <param name="skewHoriz">The skewing along the x axis, when scaling.</param>
		/// <param name="skewVert">The skewing along the y axis, when scaling.</param>
		/// <param name="scaleHeight">The scaling along the y axis, when scaling.</param>
		/// <param name="x">The horizontal translation (moving the axes).</param>
		/// <param name="y">The vertical translation (moving the axes).</param>
		public void Transform(float scaleWidth, float skewHoriz, float skewVert, float scaleHeight, int x, int y)
		{
			AddMethodCall("transform", scaleWidth, skewHoriz, skewVert, scaleHeight, x, y);
		}

		/// <summary>
		/// Resets (overrides) the current transformation to the identity matrix, and then invokes a transformation described by the arguments of this method.
		/// </summary>
		/// <param name="scaleWidth">The scaling along the x axis, when scaling.</param>
		/// <param name="skewHoriz">The skewing along the x axis, when scaling.</param>
		/// <param name="skewVert">The skewing along the y axis, when scaling.</param>
		/// <param name="scaleHeight">The scaling along the y axis, when scaling.</param>
		/// <param name="x">The horizontal translation (moving the axes).</param>
		/// <param name="y">The vertical translation (moving the axes).</param>
		public void SetTransform(float scaleWidth, float skewHoriz, float skewVert, float scaleHeight, int x, int y)
		{
			AddMethodCall("setTransform", scaleWidth, skewHoriz, skewVert, scaleHeight, x, y);
		}
		#endregion Coordinate System

		#region Drawing Images

		/// <summary>
		/// Draws the specified image using its original size at the specified location.
		/// </summary>
		/// <param name="image">The <see cref="Image"/> to draw.</param>
		/// <param name="x">The x-coordinate of the upper-left corner of the drawn image.</param>
		/// <param name="y">The y-coordinate of the upper-left corner of the drawn image.</param>
		public void DrawImage(Image image, int x, int y)
		{
			if (image == null)
				throw new ArgumentNullException(nameof(image));

			// The image is encoded as base64 on every call, so drawing the same image repeatedly
			// sends it each time.
			AddCall("drawImage", ResourceManager.GetImageBase64(image), x, y);
		}

		/// <summary>
		/// Draws the specified image using its original size at the specified location.
		/// </summary>
		/// <param name="image">The <see cref="Image"/> to draw.</param>
		/// <param name="location">The <see cref="Point"/> destination in the CI coordinate system.</param>
		public void DrawImage(Image image, Point location)
		{
			DrawImage(image, location.X, location.Y);
		}

		/// <summary>
		/// Draws the specified image at the specified location and with the specified size.
		/// </summary>
		/// <param name="image">The <see cref="Image"/> to draw.</param>
		/// <param name="x">The x-coordinate of the upper-left corner of the drawn image.</param>
		/// <param name="y">The y-coordinate of the upper-left corner of the drawn image.</param>
		/// <param name="width">The width of the drawn image.</param>
		/// <param name="height">The height of the drawn image.</param>
		public void DrawImage(Image image, int x, int y, int width, int height)
		{
			if (image == null)
				throw new ArgumentNullException(nameof(image));

			AddCall("drawImage", ResourceManager.GetImageBase64(image), x, y, width, height);
		}

		/// <summary>
		/// Draws the specified image at the specified location and with the specified size.
		/// </summary>
		/// <param name="image">The <see cref="Image" /> to draw.</param>
		/// <param name="rect">The <see cref="Rectangle" /> in which to draw the image.</param>
		public void DrawImage(Image image, Rectangle rect)
		{
			DrawImage(image, rect.X, rect.Y, rect.Width, rect.Height);
		}

		/// <summary>
		/// Draws the specified portion of the specified <see cref="Image"/> at the specified location and with the specified size.
		/// </summary>
		/// <param name="image">The <see cref="Image"/> to draw.</param>
		/// <param name="clipX">The x-coordinate of the upper-left corner of portion of the image to draw.</param>
		/// <param name="clipY">The y-coordinate of the upper-left corner of portion of the image to draw.</param>
		/// <param name="clipWidth">Width of portion of the image to draw.</param>
		/// <param name="clipHeight">Height of portion of the image to draw.</param>
		/// <param name="x">The x-coordinate of the upper-left corner of the drawn image.</param>
		/// <param name="y">The y-coordinate of the upper-left corner of the drawn image.</param>
		/// <param name="width">The width of the drawn image.</param>
		/// <param name="height">The height of the drawn image.</param>
		public void DrawImage(Image image, int clipX, int clipY, int clipWidth, int clipHeight, int x, int y, int width, int height)
		{
			if (image == null)
				throw new ArgumentNullException(nameof(image));

			AddCall("drawImage", 
				ResourceManager.GetImageBase64(image), 
				clipX, clipY, clipWidth, clipHeight, 
				x, y, width, height);
		}

		/// <summary>
		/// Draws the specified portion of the specified <see cref="Image"/> at the specified location and with the specified size.
		/// </summary>
		/// <param name="image">The <see cref="Image"/> to draw.</param>
		/// <param name="clipRect">A <see cref="Rectangle"/> that specifies the portion of the image object to draw.</param>
		/// <param name="imageRect">The <see cref="Rectangle" /> in which to draw the image.</param>
		public void DrawImage(Image image, Rectangle clipRect, Rectangle imageRect)
		{
			this.DrawImage(image, 
				clipRect.X, clipRect.Y, clipRect.Width, clipRect.Height, 
				imageRect.X, imageRect.Y, imageRect.Width, imageRect.Height);
		}

		/// <summary>
		/// Draws the specified image using its original size at the specified location.
		/// </summary>
		/// <param name="imageSource">The url or base64 image to draw.</param>
		/// <param name="x">The x-coordinate of the upper-left corner of the drawn image.</param>
		/// <param name="y">The y-coordinate of the upper-left corner of the drawn image.</param>
		public void DrawImage(string imageSource, int x, int y)
		{
			if (imageSource == null)
				throw new ArgumentNullException(nameof(imageSource));

			AddCall("drawImage", imageSource, x, y);
		}

		/// <summary>
		/// Draws the specified image using its original size at the specified location.
		/// </summary>
		/// <param name="imageSource">The <see cref="Image"/> to draw.</param>
		/// <param name="location">The <see cref="Point"/> destination in the CI coordinate system.</param>
		public void DrawImage(string imageSource, Point location)
		{
			DrawImage(imageSource, location.X, location.Y);
		}

		/// <summary>
		/// Draws the specified image at the specified location and with the specified size.
		/// </summary>
		/// <param name="imageSource">The url or base64 image to draw.</param>
		/// <param name="x">The x-coordinate of the upper-left corner of the drawn image.</param>
		/// <param name="y">The y-coordinate of the upper-left corner of the drawn image.</param>
		/// <param name="width">The width of the drawn image.</param>
		/// <param name="height">The height of the drawn image.</param>
		public void DrawImage(string imageSource, int x, int y, int width, int height)
		{
			if (imageSource == null)
				throw new ArgumentNullException(nameof(imageSource));

			AddCall("drawImage", imageSource, x, y, width, height);
		}

		/// <summary>
		/// Draws the specified image at the specified location and with the specified size.
		/// </summary>
		/// <param name="imageSource">The url or base64 image to draw.</param>
		/// <param name="rect">The <see cref="Rectangle" /> in which to draw the image.</param>
		public void DrawImage(string imageSource, Rectangle rect)
		{
			DrawImage(imageSource, rect.X, rect.Y, rect.Width, rect.Height);
		}

		/// <summary>
		/// Draws the specified portion of the specified <see cref="Image"/> at the specified location and with the specified size.
		/// </summary>
		/// <param name="imageSource">The url or base64 image to draw.</param>
		/// <param name="clipX">The x-coordinate of the upper-left corner of portion of the image to draw.</param>
		/// <param name="clipY">The y-coordinate of the upper-left corner of portion of the image to draw.</param>
		/// <param name="clipWidth">Width of portion of the image to draw.</param>
		/// <param name="clipHeight">Height of portion of the image to draw.</param>
		/// <param name="x">The x-coordinate of the upper-left corner of the drawn image.</param>
		/// <param name="y">The y-coordinate of the upper-left corner of the drawn image.</param>
		/// <param name="width">The width of the drawn image.</param>
		/// <param name="height">The height of the drawn image.</param>
		public void DrawImage(string imageSource, int clipX, int clipY, int clipWidth, int clipHeight, int x, int y, int width, int height)
		{
			if (imageSource == null)
				throw new ArgumentNullException(nameof(imageSource));

			AddCall("drawImage",
				imageSource,
				clipX, clipY, clipWidth, clipHeight,
				x, y, width, height);
		}

		/// <summary>
		/// Draws the specified portion of the specified <see cref="Image"/> at the specified location and with the specified size.
		/// </summary>
		/// <param name="imageSource">The url or base64 image to draw.</param>
		/// <param name="clipRect">A <see cref="Rectangle"/> that specifies the portion of the image object to draw.</param>
		/// <param name="imageRect">The <see cref="Rectangle" /> in which to draw the image.</param>
		public void DrawImage(string imageSource, Rectangle clipRect, Rectangle imageRect)
		{
			this.DrawImage(imageSource,
				clipRect.X, clipRect.Y, clipRect.Width, clipRect.Height,
				imageRect.X, imageRect.Y, imageRect.Width, imageRect.Height);
		}

		#endregion Drawing Images

		#region Using Text

		/// <summary>
		/// Draws filled text at the given location according to the current text state.
		/// </summary>
		/// <param name="text">The text to draw</param>
		/// <param name="x">The x-axis location of the left edge of the text.</param>
		/// <param name="y">The y-axis location of the baseline of the text.</param>
		public void FillText(string text, int x, int y)
		{
			AddMethodCall("fillText", text, x, y);
		}

		/// <summary>
		/// Draws filled text at the given location according to the current text state.
		/// </summary>
		/// <param name="text">The text to draw.</param>
		/// <param name="location">The <see cref="Point"/> representing the x-axis and y-axis location.</param>
		public void FillText(string text, Point location)
		{
			FillText(text, location.X, location.Y);
		}

		/// <summary>
		/// Strokes the given text with the current text state.
		/// </summary>
		/// <param name="text">The text to draw.</param>
		/// <param name="x">The x-axis location of the left edge of the text.</param>
		/// <param name="y">The y-axis location of the baseline of the text.</param>
		public void StrokeText(string text, int x, int y)
		{
			AddMethodCall("strokeText", text, x, y);
		}

		/// <summary>
		/// Strokes the given text with the current text state.
		/// </summary>
		/// <param name="text">The text to draw.</param>
		/// <param name="location">The <see cref="Point"/> representing the x-axis and y-axis location.</param>
		public void StrokeText(string text, Point location)
		{
			StrokeText(text, location.X, location.Y);
		}

		#endregion Using Text

		#region Drawing Rectangles

		/// <summary>
		/// Draws the path of a rectangle with inputs. This method starts a new path with the identified shape. 
		/// </summary>
		/// <param name="rect">The Rectangle representing the x-axis location,
		/// y-axis location, x-axis width and y-axis height of the rectangle.</param>
		public void Rect(Rectangle rect)
		{
			Rect(rect.X, rect.Y, rect.Width, rect.Height);
		}

		/// <summary>
		/// Draws the path of a rectangle with inputs. This method starts a new path with the identified shape. 
		/// </summary>
		/// <param name="x">The x-axis location value for the rectangle in the canvas.</param>
		/// <param name="y">The y-axis location value for the rectangle in the canvas.</param>
		/// <param name="width">The x-axis value representing the width of the rectangle.</param>
		/// <param name="height">The y-axis value representing the height of the rectangle.</param>
		public void Rect(int x, int y, int width, int height)
		{
			AddMethodCall("rect", x, y, width, height);
		}

		/// <summary>
		/// Paints the output from a specified rectangle area of the contxt pixel buffer a onto the active layer.
		/// </summary>
		/// <param name="rect">The Rectangle representing the x-axis location,
		/// y-axis location, x-axis width and y-axis height of the rectangle.</param>
		public void FillRect(Rectangle rect)
		{
			FillRect(rect.X, rect.Y, rect.Width, rect.Height);
		}

		/// <summary>
		/// Paints the output from a specified rectangle area of the context pixel buffer onto the active layer. 
		/// </summary>
		/// <param name="x">The x-axis location value in the active layer.</param>
		/// <param name="y">The y-axis location value in the active layer.</param>
		/// <param name="width">The positive x-axis value representing the width.</param>
		/// <param name="height">The positive y-axis value representing the height.</param>
		public void FillRect(int x, int y, int width, int height)
		{
			AddMethodCall("fillRect", x, y, width, height);
		}

		/// <summary>
		/// Strokes the specified rectangle area of the CI.
		/// </summary>
		/// <param name="rect">The Rectangle representing the x-axis location,
		/// y-axis location, x-axis width and y-axis height of the rectangle.</param>
		public void StrokeRect(Rectangle rect)
		{
			StrokeRect(rect.X, rect.Y, rect.Width, rect.Height);
		}

		/// <summary>
		/// Strokes the specified rectangle area of the CI.
		/// </summary>
		/// <param name="x">The x-axis location value in the Canvas.</param>
		/// <param name="y">The y-axis location value in the Canvas.</param>
		/// <param name="width">The positive x-axis value representing the width.</param>
		/// <param name="height">The positive y-axis value representing the height.</param>
		public void StrokeRect(int x, int y, int width, int height)
		{
			AddMethodCall("strokeRect", x, y, width, height);
		}

		/// <summary>
		/// Clears the pixels to transparent black in the specified rectangle area of the context pixel buffer.
		/// </summary>
		/// <param name="rect">Specifies x, y, width and height of the rectangle with a RectangleI Object</param>
		public void ClearRect(Rectangle rect)
		{
			ClearRect(rect.X, rect.Y, rect.Width, rect.Height);

		}

		/// <summary>
		/// Clears the pixels to transparent black in the specified rectangle area of the context pixel buffer.
		/// </summary>
		/// <param name="x">The x-axis location value in the Canvas.</param>
		/// <param name="y">The y-axis location value in the Canvas.</param>
		/// <param name="width">The x-axis value representing the width.</param>
		/// <param name="height">The y-axis value representing the height.</param>
		public void ClearRect(int x, int y, int width, int height)
		{
			AddMethodCall("clearRect", x, y, width, height);
		}

		#endregion Drawing Rectangles

		#region Paths

		/// <summary>
		/// Strokes (outlines) the path including all subpaths currently defined for the canvas.
		/// </summary>
		public void Stroke()
		{
			AddMethodCall("stroke");
		}

		/// <summary>
		/// Fills the path and all subpaths(including all subpaths currently defined for the canvas) with the current FillStyle.
		/// </summary>
		public void Fill()
		{
			AddMethodCall("fill");
		}

		/// <summary>
		/// Begins a new path and the current path is discarded.
		/// </summary>
		public void BeginPath()
		{
			AddMethodCall("beginPath");
		}

		/// <summary>
		/// Moves the "pen" to the point specified without drawing.
		/// </summary>
		/// <param name="x">The target x coordinate.</param>
		/// <param name="y">The target y coordinate.</param>
		public void MoveTo(int x, int y)
		{
			AddMethodCall("moveTo", x, y);
		}

		/// <summary>
		/// Moves the "pen" to the point specified without drawing.
		/// </summary>
		/// <param name="location">The <see cref="Point" /> that specifies the coordinates where the "pen" moves to.</param>
		public void MoveTo(Point location)
		{
			MoveTo(location.X, location.Y);
		}

		/// <summary>
		/// Sets the current path to the intersection of the current path with current path.
		/// </summary>
		public void Clip()
		{
			AddMethodCall("clip");
		}

		/// <summary>
		/// Adds a point to the path, connecting the previous point with a straight line.
		/// </summary>
		/// <param name="x">The target x coordinate.</param>
		/// <param name="y">The target y coordinate.</param>
		public void LineTo(int x, int y)
		{
			AddMethodCall("lineTo", x, y);
		}

		/// <summary>
		/// Adds a point to the path, connecting the previous point with a straight line.
		/// </summary>
		/// <param name="location">The <see cref="Point" /> that specifies the coordinates where the path should be connected with.</param>
		public void LineTo(Point location)
		{
			LineTo(location.X, location.Y);
		}

		/// <summary>
		/// Draws an arc centered at (x, y) with the specified radius going from startAngle to endAngle, the path is either clockwise or counterclockwise; otherwise, false.
		/// </summary>
		/// <param name="x">The x-axis location for the center of the arc.</param>
		/// <param name="y">The y-axis location for the center of the arc.</param>
		/// <param name="radius">The radius of the arc.</param>
		/// <param name="startAngle">The angle, in degrees, at which the arc starts. 0 degrees are at the three o'clock position of the arc's circle.</param>
		/// <param name="endAngle">The angle, in degrees, at which the arc ends. 0 degrees are at the three o'clock position of the arc's circle.</param>
		public void Arc(int x, int y, int radius, float startAngle, float endAngle, bool counterClockwise = false)
		{
			// Both angles are converted the same way. Example: startAngle 0 and endAngle 360 send
			// 0 and about 6.2832, a full circle.
			AddMethodCall("arc", x, y, radius, startAngle * DEGREESTORADIANS, endAngle * DEGREESTORADIANS, counterClockwise);
		}

		/// <summary>
		/// Draws an arc centered at (x, y) with the specified radius going from startAngle to endAngle, the path is either clockwise or counterclockwise; otherwise, false.
		/// </summary>
		/// <param name="location">The <see cref="Point" /> representing the x-axis location for the center of the arc and the y-axis location for the center of the arc.</param>
		/// <param name="radius">The radius of the arc.</param>
		/// <param name="startAngle">The angle, in degrees, at which the arc starts. 0 degrees are at the three o'clock position of the arc's circle.</param>
		/// <param name="endAngle">The angle, in degrees, at which the arc ends. 0 degrees are at the three o'clock position of the arc's circle.</param>
		public void Arc(Point location, int radius, float startAngle, float endAngle, bool counterClockwise = false)
		{
			Arc(location.X, location.Y, radius, startAngle, endAngle, counterClockwise);
		}

		/// <summary>
		/// Adds an arc to the path which is centered at (x, y) position with radius r starting at startAngle and ending at endAngle going in the given direction by counterclockwise (defaulting to clockwise).
		/// </summary>
		/// <param name="x1">The x-axis location for the first tangent point of the arc.</param>
		/// <param name="y1">The y-axis location for the first tangent point of the arc.</param>
		/// <param name="x2">The x-axis location for the second tangent point on the arc.</param>
		/// <param name="y2">The y-axis location for the second tangent point on the arc.</param>
		/// <param name="radius">The radius of the arc.</param>
		public void ArcTo(int x1, int y1, int x2, int y2, int radius)
		{
			AddMethodCall("arcTo", x1, y1, x2, y2, radius);
		}

		/// <summary>
		/// Adds an arc to the path which is centered at (x, y) position with radius r starting at startAngle and ending at endAngle going in the given direction by counterclockwise (defaulting to clockwise).
		/// </summary>
		/// <param name="location1">The <see cref="Point" /> representing the location of the first tangent point of the arc.</param>
		/// <param name="location2">The <see cref="Point" /> representing the location of the second tangent point of the arc.</param>
		/// <param name="radius">The radius of the arc.</param>
		public void ArcTo(Point location1, Point location2, int radius)
		{
			ArcTo(location1.X, location1.Y, location2.X, location2.Y, radius);
		}

		/// <summary>
		/// Creates a quadratic Bezier curve. 
		/// </summary>
		/// <param name="cpx">The x-axis location for the control point.</param>
		/// <param name="cpy">The y-axis location for the control point.</param>
		/// <param name="x">The x-axis location for the ending point.</param>
		/// <param name="y">The y-axis location for the ending point.</param>
		public void QuadraticCurveTo(int cpx, int cpy, int x, int y)
		{
			AddMethodCall("quadraticCurveTo", cpx, cpy, x, y);
		}

		/// <summary>
		/// Creates a cubic Bezier curve.
		/// </summary>
		/// <param name="cp1x">The x-axis location for the first control point.</param>
		/// <param name="cp1y">The y-axis locaiton for the first control point.</param>
		/// <param name="cp2x">The x-axis locaiton for the second control point.</param>
		/// <param name="cp2y">The y-axis location for the second control point.</param>
		/// <param name="x">The x-axis location for the ending point.</param>
		/// <param name="y">The y-axis location for the ending point.</param>
		public void BezierCurveTo(int cp1x, int cp1y, int cp2x, int cp2y, int x, int y)
		{
			AddMethodCall("bezierCurveTo", cp1x, cp1y, cp2x, cp2y, x, y);
		}

		/// <summary>
		/// Closes the current path programmatically. This way if a shape is being drawn and not finished, the method can finalize the path.
		/// </summary>
		public void ClosePath()
		{
			AddMethodCall("closePath");
		}
		#endregion Paths

		#region Drawing State

		/// <summary>
		/// Pushes the state grouping to the saved state stack.
		/// </summary>
		public void Save()
		{
			AddMethodCall("save");
		}

		/// <summary>
		/// Restores the state to the past state.
		/// </summary>
		public void Restore()
		{
			AddMethodCall("restore");
		}

		/// <summary>
		/// Modifies the current set of dash segments. 
		/// </summary>
		/// <param name="segments">An Array of integers that represents the length of the edges.</param>
		public void SetLineDash(int[] segments)
		{
			// This compares references, so passing the same array instance after changing its
			// contents sends nothing.
			if (this.lineDashSegments != segments)
			{
				// Null becomes an empty array, which clears the dash pattern into a solid line.
				segments = segments ?? new int[0];
				this.lineDashSegments = segments;
				// The array is wrapped so params does not spread its elements into separate
				// arguments; the client receives one array argument.
				AddMethodCall("setLineDash", new object[] { segments });
			}
		}

		/// <summary>
		/// Gets an array of integers of odd length that represents the length of the alternating "on" and "off" intervals of the stroke
		/// </summary>
		/// <returns>An array of integers of odd length that represents the length of the alternating "on" and "off" intervals of the stroke</returns>
		public int[] GetLineDash()
		{
			// Returns the stored array itself, so changes made by the caller do not reach the
			// client.
			return this.lineDashSegments;
		}

		#endregion Drawing State

		#endregion Context.2d Operations

		#region Common

		/// <summary>
		/// Adds an action to the actions list.
		/// </summary>
		/// <param name="name"></param>
		/// <param name="args"></param>
		private void AddCall(string name, params object[] args)
		{
			// With LiveUpdate on, the command is sent directly through Call and never enters the
			// queue, so it is not replayed by the next handler request.
			if (this.liveUpdate)
			{
				Call(name, args);
			}
			else
			{
				((IWisejComponent)this).IsDirty = true;
				// Each queued entry holds a client method name and its argument array, serialized
				// in order; the browser replays them in that same order, so queue order is drawing
				// order.
				dynamic action = new DynamicObject();
				action.name = name;
				action.args = args;
				this.actions.Add(action);
			}
		}

		/// <summary>
		/// Adds an action to the actions list. 
		/// </summary>
		/// <param name="args"></param>
		private void AddMethodCall(params object[] args)
		{
			// Wraps a direct call on the client drawing context: the first element of args is the
			// context method name and the rest are its arguments.
			AddCall("callMethod", args);
		}

		/// <summary>
		/// Adds an action to the actions list.
		/// </summary>
		/// <param name="args"></param>
		private void AddPropertySet(params object[] args)
		{
			// Wraps a property assignment on the client drawing context: args holds the property
			// name followed by its value.
			AddCall("setProperty", args);
		}

		/// <summary>
		/// Translates the repeat value to a string suitable for the client control.
		/// </summary>
		/// <param name="value">The <see cref="CanvasRepeatPattern"/> value.</param>
		/// <returns>The string representation.</returns>
		private string Translate(CanvasRepeatPattern value)
		{
			switch(value)
			{
				case CanvasRepeatPattern.Repeat:
					return "repeat";
				case CanvasRepeatPattern.RepeatX:
					return "repeat-x";
				case CanvasRepeatPattern.RepeatY:
					return "repeat-y";
				case CanvasRepeatPattern.NoRepeat:
					return "no-repeat";
				default:
					// Unknown values fall back to plain "repeat".
					return "repeat";
			}

		}

		/// <summary>
		/// Translates the composite operation value to a string suitable for the client control.
		/// </summary>
		/// <param name="value">The <see cref="CanvasCompositeOperation"/> value.</param>
		/// <returns>The string representation.</returns>
		private string Translate(CanvasCompositeOperation value)
		{
			switch (value)
			{
				case CanvasCompositeOperation.Copy:
					return "copy";
				case CanvasCompositeOperation.DestinationAtop:
					return "destination-atop";
				case CanvasCompositeOperation.DestinationIn:
					return "destination-in";
				case CanvasCompositeOperation.DestinationOut:
					return "destination-out";
				case CanvasCompositeOperation.DestinationOver:
					return "destination-over";
				case CanvasCompositeOperation.Lighter:
					return "lighter";
				case CanvasCompositeOperation.SourceAtop:
					return "source-atop";
				case CanvasCompositeOperation.SourceIn:
					return "source-in";
				case CanvasCompositeOperation.SourceOut:
					return "source-out";
				case CanvasCompositeOperation.Xor:
					return "xor";
				default:
					// Unknown values and SourceOver both map to "source-over", the default mode.
					return "source-over";
			}

		}

		/// <summary>
		/// Restores the backing fields to the defaults declared at their fields, without queuing
		/// any command. It must match the state of a fresh client context, otherwise the
		/// compare-before-queue setters would skip needed commands. lineDashOffset is not reset
		/// here.
		/// </summary>
		private void ResetState()
		{
			this.globalApha = 1.0f;
			this.lineDashSegments = new int[0];
			this.fillStyle = null;
			this.strokeStyle = null;
			this.lineWidth = 1;
			this.miterLimit = 10;
			this.shadowBlur = 0;
			this.shadowColor = Color.Empty;
			this.shadowOffsetX = 0;
			this.shadowOffsetY = 0;
			this.textFont = null;
			this.lineCap = CanvasLineCap.Butt;
			this.lineJoin = CanvasLineJoin.Miter;
			this.textAlign = CanvasTextAlign.Start;
			this.textBaseline = CanvasTextBaseline.Alphabetic;
			this.globalCompositeOperation = CanvasCompositeOperation.SourceOver;
		}

		/// <summary>
		/// Renders the client component.
		/// </summary>
		protected override void OnWebRender(dynamic config)
		{
			base.OnWebRender((object)config);

			IWisejComponent component = this;

			config.className = "wisej.web.Canvas";
			// The border is sent with every render, so the client keeps it in step even though
			// drawing commands come separately.
			config.borderStyle = this.BorderStyle;

			// In the designer there is no handler round trip, so Redraw runs immediately and the
			// resulting actions are embedded in the render config.
			if (component.DesignMode)
			{
				// Resets state before raising Redraw so compare-before-queue setters emit their
				// commands even when a previous design render left the same values.
				ResetState();
				// Forced off so the designer's Redraw calls are queued into the config instead of
				// being sent through Call.
				this.liveUpdate = false;
				this.OnRedraw(EventArgs.Empty);

				// When Redraw queued nothing, a placeholder icon and the control name are shown
				// instead of an empty surface.
				if (this.actions.Count == 0)
				{
					config.designIcon = GetDesignHtml5Icon();
					config.designLabel = this.Name;
				}
				else
				{
					config.actions = this.actions.ToArray();
					// Cleared after copying so the next design render starts from an empty queue.
					this.actions.Clear();
				}
			}
			else
			{
				// A newly created component has no client side yet, so live calls would have
				// nothing to reach; the commands go through the queue instead.
				if (((IWisejComponent)this).IsNew)
					this.liveUpdate = false;

				// pass the location of the handler to the browser.
				config.actions = this.GetPostbackURL() + "&v=" + DateTime.Now.Ticks;
			}
		}

		/// <summary>
		/// Locates the html5-32.png icon from Wisej.Web.Design and returns it
		/// base64 encoded for the designer.
		/// </summary>
		private string GetDesignHtml5Icon()
		{
			// Any failure to find or load the icon falls back to null, so the designer just shows
			// no icon.
			try
			{
				// The type is looked up by name only to locate the design assembly that holds the
				// icon resource; when that assembly is absent the lookup returns null.
				var designerClass = System.Type.GetType("Wisej.Design.PanelDesigner, Wisej.Framework.Design, Version=3.0.0.0, Culture=neutral, PublicKeyToken=17bef35e11b84171");
				if (designerClass != null)
				{
					var resourcePath = Wisej.Core.ResourceManager.GetResourcePath("html5-32.png", null, designerClass.Assembly);
					if (!string.IsNullOrEmpty(resourcePath))
					{
						// The image is disposed once encoded, which releases the lock on the file.
						using (var image = System.Drawing.Image.FromFile(resourcePath))
						{
							return Wisej.Core.ResourceManager.GetImageBase64(image);
						}
					}
				}
			}
			catch
			{
			}
			return null;
		}

		#endregion Common

		#region IWisejHandler

		/// <summary>
		/// Responses from this handler may be compressed, since a serialized action list with
		/// embedded images can be large.
		/// </summary>
		bool IWisejHandler.Compress => true;

		/// <summary>
		/// Serves the queued drawing commands to the browser, which fetches them from the URL
		/// placed in config.actions at render time. State is reset first so the Redraw handlers
		/// start from default property values, matching a freshly cleared client context, and the
		/// queue is cleared after writing so the next request does not replay old commands.
		/// </summary>
		void IWisejHandler.ProcessRequest(Wisej.Core.HttpContext context)
		{
			// The setters that compare against the stored value before queuing (FillStyle,
			// TextFont, TextAlign, GlobalCompositeOperation) would otherwise skip commands whose
			// value matches what a previous redraw left behind.
			ResetState();

			// Redraw handlers run here, inside the handler request, so every drawing call they
			// make is queued into the actions list rather than sent live, unless LiveUpdate is
			// set.
			this.OnRedraw(EventArgs.Empty);

			// When no handler queued anything, nothing is written and the response body stays
			// empty.
			if (this.actions.Count > 0)
			{
				context.Response.ContentType = "application/json";
				context.Response.Write(WisejSerializer.Serialize(actions, WisejSerializerOptions.None));
				this.actions.Clear();
			}
		}

		#endregion IWisejHandler
	}

}
