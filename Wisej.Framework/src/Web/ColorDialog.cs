using System;
using System.Drawing;
using System.ComponentModel;
using System.Drawing.Design;
using Wisej.Base;
using Wisej.Design;

namespace Wisej.Web
{
	/// <summary>
	/// Represents a common dialog box that displays available colors along with controls that 
	/// enable the user to define custom colors.
	/// </summary>
	/// <remarks>
	/// The ColorDialog component returns the user's color selection in the Color property.  
	/// The CustomColors property can save or restore user custom color choices.
	/// </remarks>
	[ApiCategory("Common Dialogs")]
	[DefaultProperty("Color")]
	[SRDescription("DescriptionColorDialog")]
	[ToolboxBitmap(typeof(System.Windows.Forms.Control), "ColorDialog.bmp")]
	public class ColorDialog : CommonDialog
	{
		private System.Drawing.Color _color;
		private System.Drawing.Color[] _customColors;

		/// <summary>
		/// Initializes a new instance of the <see cref="ColorDialog"/> class.
		/// </summary>
		public ColorDialog()
		{
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="ColorDialog"/> class with the
		/// specified container.
		/// </summary>
		public ColorDialog(IContainer container) : this()
		{
			// Adding to the container ties the dialog's disposal to the container.
			if (container == null)
				throw new ArgumentNullException("container");

			container.Add(this);
		}
		
		/// <summary>
		/// Gets or sets the color selected by the user.
		/// </summary>
		[SRCategory("CatData"), SRDescription("CDcolorDescr")]
		[DefaultValue(typeof(Color), "")]
		public Color Color
		{
			get { return this._color; }
			set { this._color = value; }
		}

		[SRCategory("CatAppearance"), SRDescription("CDcustomColorsDescr")]
		[DefaultValue(null)]
		public Color[] CustomColors
		{
			// The stored array itself is returned and kept, so later changes to it by the caller
			// show up in the dialog.
			get { return this._customColors; }
			set { this._customColors = value; }
		}

		protected override Form CreateUI()
		{
			// DialogTemplate must be a Form type with a public constructor that accepts this
			// dialog. Otherwise CreateInstance or the cast throws.
			if (DialogTemplate == null)
				return new ColorDialogUI(this);
			else
				return (Form)Activator.CreateInstance(DialogTemplate, this);
		}

		public override void Reset()
		{
			this.Color = Color.Empty;
		}

		public override string ToString()
		{
			return base.ToString() + ": Title: " + this.Title + ", Color: " + this.Color;
		}
	}
}
