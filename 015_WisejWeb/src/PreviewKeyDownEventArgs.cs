using System;

namespace Wisej.Web
{
	/// <summary>
	/// Provides data for the Control.PreviewKeyDown event.
	/// </summary>
	public class PreviewKeyDownEventArgs : EventArgs
	{
		public PreviewKeyDownEventArgs(Keys keyData)
		{
			this.KeyData = keyData;
		}

		/// <summary>
		/// Gets a value indicating whether the ALT key was pressed.
		/// </summary>
		public bool Alt
		{
			get
			{
				// Each modifier is a separate flag bit, so masking tests one modifier regardless
				// of the others.
				return (this.KeyData & Keys.Alt) == Keys.Alt;
			}
		}

		/// <summary>
		/// Gets a value indicating whether the CTRL key was pressed.
		/// </summary>
		public bool Control
		{
			get
			{
				return (this.KeyData & Keys.Control) == Keys.Control;
			}
		}

		/// <summary>
		/// Gets or sets a value indicating whether the key event should be passed on 
		/// to the underlying control.
		/// </summary>
		public bool IsInputKey { get; set; }

		/// <summary>
		/// Gets the keyboard code for a KeyDown or KeyUp event.
		/// </summary>
		public Keys KeyData { get; private set; }

		/// <summary>
		/// Gets the keyboard value for a KeyDown or KeyUp event.
		/// </summary>
		public int KeyValue
		{
			get
			{
				// Keeps the low 16 bits, which drops the modifier flags. For example, Control+A
				// (0x20041) gives 0x41.
				return ((int)this.KeyData & 0x0000FFFF);
			}
		}

		/// <summary>
		/// Gets the modifier flags for a KeyDown or KeyUp event.
		/// </summary>
		/// <remarks>
		/// This shows which modifier keys (Control, Shift, and/or Alt) were pressed.
		/// </remarks>
		public Keys Modifiers
		{
			get
			{
				return this.KeyData & Keys.Modifiers;
			}
		}

		/// <summary>
		/// Gets a value indicating whether the SHIFT key was pressed.
		/// </summary>
		public bool Shift
		{
			get
			{
				return (this.KeyData & Keys.Shift) == Keys.Shift;
			}
		}

		/// <summary>
		/// Gets the keyboard code for a KeyDown or KeyUp event.
		/// </summary>
		public Keys KeyCode
		{
			get
			{
				Keys keyCode = this.KeyData & Keys.KeyCode;
				// A masked code that has no named Keys member is reported as None rather than as a
				// raw number.
				if (!Enum.IsDefined(typeof(Keys), (int)keyCode))
				{
					return Keys.None;
				}
				return keyCode;
			}
		}

		public override string ToString()
		{
			string str = base.ToString();
			// Appends the key details to the type name for tracing.
			return str + ", KeyValue: " + this.KeyValue.ToString() + ", KeyData: " + this.KeyData.ToString() + ", Modifiers: " + this.Modifiers.ToString();
		}
	}
}
