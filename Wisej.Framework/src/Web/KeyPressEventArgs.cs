/*
 * Key press data with a writable character and Handled flag.
 */
namespace Wisej.Web
{
	using System;

	[ApiCategory("General/Control")]
	public class KeyPressEventArgs : EventArgs
	{
		public KeyPressEventArgs(char keyChar)
		{
			KeyChar = keyChar;
		}

		public char KeyChar { get; set; }

		public bool Handled { get; set; }

		/// <summary>
		/// Characters below '!', such as space or Enter, print as '#' plus their code, for example
		/// '#13'.
		/// </summary>
		public override string ToString()
			=> base.ToString() + ", KeyChar: '" + (this.KeyChar >= '!' ? this.KeyChar.ToString() : "#" + (int)this.KeyChar) + "'";
	}
}
