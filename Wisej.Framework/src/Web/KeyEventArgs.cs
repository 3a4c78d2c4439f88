/*
 * Key event data that stores one Keys value combining a key code with modifier flags and derives
 * every other property from it by masking.
 */
namespace Wisej.Web
{
	using System;
	using System.Windows.Forms;
	using Wisej.Core;

	[ApiCategory("General/Control")]
	public class KeyEventArgs : EventArgs
	{

		public KeyEventArgs(Keys keyData)
		{
			KeyData = keyData;
		}

		public virtual bool Alt => (KeyData & Keys.Alt) == Keys.Alt;

		public bool Control => (KeyData & Keys.Control) == Keys.Control;

		public bool Handled { get; set; }

		public Keys KeyCode
		{
			get
			{
				// Codes that are not named Keys members come back as None.
				Keys keyCode = KeyData & Keys.KeyCode;
				if (!Enum.IsDefined(typeof(Keys), (int)keyCode))
				{
					return Keys.None;
				}
				return keyCode;
			}
		}

		/// <summary>
		/// Low 16 bits as an int; with Ctrl+A, KeyValue is 65, KeyCode is A and Modifiers is
		/// Control.
		/// </summary>
		public int KeyValue => unchecked((int)KeyData & 0xffff);

		public Keys KeyData { get; private set; }

		public Keys Modifiers => KeyData & Keys.Modifiers;

		public virtual bool Shift => (KeyData & Keys.Shift) == Keys.Shift;

		/// <summary>
		/// These read KeyData directly, so an override of the virtual Shift or Alt does not change
		/// them.
		/// </summary>
		public bool IsShiftPressed() => KeyData.HasFlag(Keys.Shift);
		public bool IsCtrlPressed() => KeyData.HasFlag(Keys.Control);
		public bool IsAltPressed() => KeyData.HasFlag(Keys.Alt);

		public override string ToString()
			=> base.ToString() + ", KeyValue: " + this.KeyValue + ", KeyData: " + this.KeyData + ", Modifiers: " + this.Modifiers;
	}
}
