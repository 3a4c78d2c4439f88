using System;

namespace Wisej.Web
{
	/// <summary>
	/// Provides data for the <see cref="Control.PreviewKeyDown"/> event.
	/// </summary>
	[ApiCategory("General/Control")]
	public class PreviewKeyDownEventArgs : System.EventArgs
	{

		/// <summary>
		/// Initializes a new instance of <see cref="PreviewKeyDownEventArgs"/>.
		/// </summary>
		/// <param name="keyData">A <see cref="Keys"/> that represents the key that was pressed.</param>
		public PreviewKeyDownEventArgs(Keys keyData)
		{
			this.KeyData = keyData;
		}

		#region Properties

		//*********************************************************************/
		/// <summary>
		/// Gets a value indicating whether the ALT key was pressed.
		/// </summary>
		public bool Alt
		{
			// Each modifier test masks KeyData with its flag, so other bits in the value do not
			// affect the result.
			get { return (this.KeyData & Keys.Alt) == Keys.Alt; }
		}

		//*********************************************************************/
		/// <summary>
		/// Gets a value indicating whether the CTRL key was pressed.
		/// </summary>
		public bool Control
		{
			get { return (this.KeyData & Keys.Control) == Keys.Control; }
		}

		//*********************************************************************/
		/// <summary>
		/// Gets or sets a value indicating whether the key event should be sent to the control.
		/// </summary>
		public bool IsInputKey { get; set; }

		//*********************************************************************/
		/// <summary>
		/// Gets the key data.
		/// </summary>
		public Keys KeyData { get; private set; }

		//*********************************************************************/
		/// <summary>
		/// Gets the key value. 
		/// </summary>
		public int KeyValue
		{
			// Masking with KeyCode removes the modifier bits; for example Control plus A yields
			// the code of A alone.
			get { return ((int)KeyData) & (int)Keys.KeyCode; }
		}

		//*********************************************************************/
		/// <summary>
		/// Gets an Integer representing the Shift, Ctrl, and Alt modifier flags.
		/// </summary>
		public Keys Modifiers
		{
			// Only the modifier bits remain, so the key code is dropped.
			get { return this.KeyData & Keys.Modifiers; }
		}

		//*********************************************************************/
		/// <summary>
		/// Gets a value indicating whether the SHIFT key was pressed.
		/// </summary>
		public bool Shift
		{
			get { return (this.KeyData & Keys.Shift) == Keys.Shift; }
		}

		//*********************************************************************/
		/// <summary>
		/// Gets the keyboard code, or <see cref="Keys.None"/> when the code is not a known key.
		/// </summary>
		public Keys KeyCode
		{
			get
			{
				// A masked value that matches no defined Keys member is reported as None, not as a
				// raw number.
				var keyCode = this.KeyData & Keys.KeyCode;
				if (!Enum.IsDefined(typeof(Keys), (int)keyCode))
					return Keys.None;

				return keyCode;
			}
		}

		#endregion

		#region Methods

		//*********************************************************************/
		/// <include file='doc\MouseEventArgs.uex' path='docs/doc[@for="MouseEventArgs.ToString"]/*' />
		public override String ToString()
		{
			// KeyValue may be a raw number even when KeyCode reports None.
			return String.Concat(base.ToString(), ", KeyValue: ", this.KeyValue, ", KeyData: ", this.KeyData, ", Modifiers: ", this.Modifiers);
		}
		#endregion
	}
}
