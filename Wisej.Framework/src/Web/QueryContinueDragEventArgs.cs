using System;
using Wisej.Core;

namespace Wisej.Web
{
	/// <summary>
	/// Provides data for the <see cref="Control.QueryContinueDrag"/> event.
	/// </summary>
	[ApiCategory("General/Control")]
	public class QueryContinueDragEventArgs : System.EventArgs
	{
		//*********************************************************************/
		/// <summary>
		/// Initializes a new instance of the <see cref="QueryContinueDragEventArgs"/> class.
		/// </summary>
		public QueryContinueDragEventArgs(WisejEventArgs args)
		{
			// Buttons are compared for equality below, so a combination of buttons sets none of
			// the button bits.
			var buttons = args.Pointer.Button;
			var modifiers = args.Keyboard.Modifiers;

			this.Modifiers = modifiers;
			// Dragging continues by default; a handler must set Action to cancel or drop.
			this.Action = DragAction.Continue;
			this.EscapePressed = args.Keyboard.KeyCode == Keys.Escape;
			// Bits: left 1, right 2, shift 4, ctrl 8, middle 16, alt 32; for example left plus
			// shift gives 5.
			this.KeyState = (buttons == MouseButtons.Left ? 0x1 : 0) |
				(buttons == MouseButtons.Right ? 0x2 : 0) |
				(buttons == MouseButtons.Middle ? 0x10 : 0) |
				(modifiers.HasFlag(Keys.Shift) ? 0x4 : 0) |
				(modifiers.HasFlag(Keys.Control) ? 0x8 : 0) |
				(modifiers.HasFlag(Keys.Alt) ? 0x20 : 0);
		}

		//*********************************************************************/
		/// <summary>
		/// Gets or sets the allowed drag action.
		/// </summary>
		public DragAction Action { get; set; }

		//*********************************************************************/
		/// <summary>
		/// Gets a value indicating whether the ESC key was pressed.
		/// </summary>
		public bool EscapePressed { get; private set; }

		//*********************************************************************/
		/// <summary>
		/// Gets the state of the mouse buttons and the SHIFT, CTRL and ALT keys.
		/// </summary>
		public int KeyState { get; private set; }

		//*********************************************************************/
		/// <summary>
		/// Gets the modifier keys that were pressed.
		/// </summary>
		public Keys Modifiers { get; private set; }

		#region Methods

		//*********************************************************************/
		/// <include file='doc\MouseEventArgs.uex' path='docs/doc[@for="MouseEventArgs.ToString"]/*' />
		public override String ToString()
		{
			return base.ToString() + ", EscapePressed: " + EscapePressed + ", KeyState: " + KeyState;
		}

		#endregion
	}
}
