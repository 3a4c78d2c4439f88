using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows;
using System.Windows.Forms;
using Wisej.Base;
using Wisej.Core;

namespace Wisej.Web
{
	[ToolboxBitmap(typeof(SplitButton))]
	public class SplitButton : Button
	{
		#region Declarations

		private Orientation _orientation;

		#endregion

		#region Properties

		/// <summary>
		/// Gets or sets the orientation of the arrow displayed on the Wisej.Web.SplitButton.
		/// </summary>
		[DefaultValue(Orientation.Horizontal)]
		[SRCategory(nameof(SR.CatAppearance))]
		[SRDescription(nameof(SR.SplitButtonOrientationDescr))]
		public new Orientation Orientation
		{
			get { return _orientation; }
			set
			{
				if (_orientation != value)
				{
					_orientation = value;
					// Update is called only when the value changes, so assigning the same
					// orientation sends nothing new to the client.
					Update();
				}
			}
		}

		#endregion

		#region Internals

		internal override int GetDownArrowWidth()
		{
			var theme = this.GetTheme();
			var appearanceKey = ((IWisejControl)this).AppearanceKey;
			var insets = ClientThemeReader.GetInsets(theme, appearanceKey + "/arrow", "default", true);
			// The theme may size the arrow or only its icon, so the larger of the two is taken.
			var m = Math.Max(
				ClientThemeReader.GetWidth(theme, appearanceKey + "/arrow", "default"),
				ClientThemeReader.GetWidth(theme, appearanceKey + "/arrow/icon", "default"));
			// The arrow part is never narrower than 24 pixels; otherwise it is the wider of the
			// arrow and its icon, plus horizontal insets and 4. For example, widths 16 and 12 with
			// insets of 3 and 3 give 16 + 6 + 4 = 26.
			return Math.Max(24, m + insets.Horizontal + 4);
		}

		#endregion

		#region IWisejControl

		/// <summary>
		/// Returns the default appearance key when none is specified.
		/// </summary>
		string IWisejControl.AppearanceKey => this.AppearanceKey ?? "splitbutton";

		#endregion

		#region Overrides

		protected override void OnWebRender(dynamic config)
		{
			base.OnWebRender(config);

			// add the component's specific class in front.
			config.className = "wisej.web.SplitButton";

			// The padding is sent as innerPadding below.
			config.Delete("padding");

			// Reset unnecessary properties.
			config.Delete("showArrow");
			config.Delete("repeat");

			// Add the specific properties.
			config.innerPadding = this.Padding;
			// Sent along with the other settings so the client can point the arrow horizontally or
			// vertically.
			config.orientation = this.Orientation;
		}

		#endregion
	}
}
