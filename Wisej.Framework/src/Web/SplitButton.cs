using System;
using System.ComponentModel;
using System.Drawing;

using Wisej.Base;
using Wisej.Core;
using Msg = Wisej.Base.SR;

using Point = System.Drawing.Point;
using Size = System.Drawing.Size;

namespace Wisej.Web
{
	/// <summary>
	/// Command button control that shows a drop-down button with sub menus.
	/// </summary>
	[ToolboxBitmap(typeof(SplitButton))]
	[ApiCategory("Buttons")]
	public class SplitButton : Button, IWisejControl
	{
		private Orientation _orientation = Orientation.Horizontal;

		/// <summary>
		/// Initializes a new instance of the <see cref="SplitButton"/> class.
		/// </summary>
		public SplitButton()
		: base()
		{
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="SplitButton"/> class.
		/// </summary>
		/// <param name="text">The text to display on the button.</param>
		/// <param name="onClick">An action to execute when the button is clicked.</param>
		public SplitButton(string text, Action<object, EventArgs> onClick = null) : this()
		{
			this.Text = text;
			// A null handler is skipped, so no Click subscription is made.
			if (onClick != null)
				this.Click += new EventHandler(onClick);
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="SplitButton"/> class.
		/// </summary>
		/// <param name="text">The text to display on the button.</param>
		/// <param name="location">The location.</param>
		/// <param name="size">The size.</param>
		/// <param name="onClick">An action to execute when the button is clicked.</param>
		public SplitButton(string text, Point location, Size size, Action<object, EventArgs> onClick = null) : this(text, onClick)
		{
			this.Location = location;
			this.Size = size;
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="SplitButton"/> class.
		/// </summary>
		/// <param name="text">The text to display on the button.</param>
		/// <param name="ImageSource">The image source.</param>
		/// <param name="location">The location.</param>
		/// <param name="size">The size.</param>
		/// <param name="onClick">An action to execute when the button is clicked.</param>
		public SplitButton(string text, string ImageSource, Point location, Size size, Action<object, EventArgs> onClick = null)
			: this(text, onClick)
		{
			this.ImageSource = ImageSource;
			this.Location = location;
			this.Size = size;
		}

		/// <summary>
		/// Gets or sets the orientation of the button.
		/// </summary>
		/// <value>The orientation.</value>
		[DefaultValue(Orientation.Horizontal)]
		[ResponsiveProperty()]
		[SRCategory(nameof(Msg.CatAppearance))]
		[SRDescription(nameof(Msg.SplitButtonOrientationDescr))]
		public Orientation Orientation
		{
			get => _orientation;
			set
			{
				// Only a real change triggers Update, so assigning the same orientation does not
				// re-render the widget.
				if (_orientation != value)
				{
					_orientation = value;
					this.Update();
				}
			}
		}

		/// <summary>
		/// Gets the width of the down arrow button according to the requiremens
		/// from the applied theme.
		/// </summary>
		internal override int GetDownArrowWidth()
		{
			var theme = this.GetTheme();
			var appearanceKey = ((IWisejControl)this).AppearanceKey;

			// Insets and widths come from the "/arrow" sub-appearance of the current key, so a
			// custom AppearanceKey must define those entries for the arrow to size from its own
			// theme.
			var ar = theme.GetInsets(appearanceKey + "/arrow", "default", true);
			var iw = Math.Max(ClientThemeReader.GetWidth(theme, appearanceKey + "/arrow", "default"), ClientThemeReader.GetWidth(theme, appearanceKey + "/arrow/icon", "default"));

			// return 24 since that's what MS has hardcoded.
			return Math.Max(24, iw + ar.Horizontal + 4);
		}

		#region IWisejControl

		/// <summary>
		/// Falls back to "splitbutton" when no appearance key is set, which also drives the theme
		/// lookups for the arrow width.
		/// </summary>
		string IWisejControl.AppearanceKey => this.AppearanceKey ?? "splitbutton";

		/// <summary>
		/// Renders the controls by writing its layout and events to the
		/// configuration object.
		/// </summary>
		/// <param name="config">The dynamic configuration object.</param>
		protected override void OnWebRender(dynamic config)
		{
			// The base render runs first so the entries set below overwrite or remove what Button
			// wrote.
			base.OnWebRender((object)config);

			config.className = "wisej.web.SplitButton";
			// Padding is sent as innerPadding instead, and showArrow is dropped because the split
			// button always draws its own arrow.
			config.Delete("padding");
			config.Delete("showArrow");
			config.innerPadding = this.Padding;
			config.orientation = this.Orientation;
		}

		#endregion
	}
}
