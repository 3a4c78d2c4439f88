using System.Windows.Forms;
using System.Windows.Forms.VisualStyles;

namespace Wisej.Design.Controls
{
	/// <summary>
	/// A ToolStrip drawn by the system renderer with no border.
	/// </summary>
	internal class ToolStripWithoutBorder : ToolStrip
	{
		#region Constructor

		/// <summary>
		/// Construct a new instance.
		/// </summary>
		public ToolStripWithoutBorder()
		{
			// CustomRenderer switches off visual styles through the static
			// ToolStripManager.VisualStylesEnabled setting. This affects every tool strip in the
			// process, not only this one.
			this.Renderer = new CustomRenderer();
		}

		#endregion

		#region Dispose

		/// <summary>
		/// Performs application-defined tasks associated with 
		/// freeing and resetting the object.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				// The overflow drop-down is a separate control, so it is disposed together with
				// the strip. The as-cast skips any other kind of drop-down.
				var diposable = this.OverflowButton.DropDown as ToolStripOverflow;
				if (diposable != null)
				{
					diposable.Dispose();
				}
			}

			base.Dispose(disposing);
		}

		#endregion

		/// <summary>
		/// The custom renderer.
		/// </summary>
		internal class CustomRenderer : ToolStripSystemRenderer
		{
			/// <summary>
			/// Construct a new instance.
			/// </summary>
			public CustomRenderer() : base()
			{
				//If false the tool strip will appear with theming turned off.
				ToolStripManager.VisualStylesEnabled = false;
			}

			/// <summary>
			/// Raises the OnRenderToolStripBorder event.
			/// </summary>
			/// <param name="e">Event arguments.</param>
			protected override void OnRenderToolStripBorder(ToolStripRenderEventArgs e)
			{
				// do not render border.
			}
		}

	}
}
