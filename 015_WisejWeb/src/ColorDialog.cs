using System.ComponentModel;
using System.Drawing;
using Wisej.Base;

namespace Wisej.Web
{
	/// <summary>
	/// Prompts the user to select a color from a predefined set of system colors or from a custom color.
	/// </summary>
	[DefaultProperty("Color")]
	[SRDescription(nameof(SR.DescriptionColorDialog))]
	[ToolboxBitmap(typeof(System.Windows.Forms.ColorDialog))]
	public class ColorDialog : CommonDialog
	{
		#region Fields

		private Color _color;
		/// <summary>
		/// Null means the preset pane keeps its own colors; a non-null array replaces them when the
		/// UI is built.
		/// </summary>
		private Color[] _customColors;

		#endregion

		#region Constructors

		/// <summary>
		/// Initializes a new instance of the ColorDialog class. 
		/// </summary>
		public ColorDialog() : base()
		{
		}

		/// <summary>
		/// Initializes a new instance of the ColorDialog class. 
		/// </summary>
		public ColorDialog(IContainer container) : this()
		{
			if (container == null)
				throw new System.ArgumentNullException("container");
			container.Add(this);
		}

		#endregion

		#region Properties

		/// <summary>
		/// Gets or sets the color selected by the user.
		/// </summary>
		[DefaultValue(typeof(Color), "")]
		[SRCategory(nameof(SR.CatData))]
		[SRDescription(nameof(SR.CDcolorDescr))]
		public Color Color
		{
			get
			{
				return _color;
			}
			set
			{
				_color = value;
			}
		}

		/// <summary>
		/// Gets or sets the set of custom colors shown in the dialog box.
		/// </summary>
		[DefaultValue(null)]
		[SRCategory(nameof(SR.CatAppearance))]
		[SRDescription(nameof(SR.CDcustomColorsDescr))]
		public Color[] CustomColors
		{
			get
			{
				return _customColors;
			}
			set
			{
				_customColors = value;
			}
		}

		#endregion

		#region Methods

		/// <summary>
		/// Creates the common dialog user interface.
		/// </summary>
		protected override Form CreateUI()
		{
			// With no DialogTemplate the built-in ColorDialogUI is used; otherwise the template
			// type must have a public constructor that takes this ColorDialog as its only
			// argument.
			if (this.DialogTemplate == null)
				return new ColorDialogUI(this);

			return (Form)System.Activator.CreateInstance(this.DialogTemplate, this);
		}

		/// <summary>
		/// Resets the properties to their default values.
		/// </summary>
		public override void Reset()
		{
			// Only Color is reset, so CustomColors and Title keep whatever they held before Reset.
			Color = Color.Empty;
		}

		/// <summary>
		/// Returns a representation of this dialog.
		/// </summary>
		public override string ToString()
		{
			return base.ToString() + ": Title: " + Title + ", Color: " + this.Color;
		}

		#endregion
	}
}
