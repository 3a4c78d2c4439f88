using System;

namespace Wisej.Web {
	/// <summary>
	/// <see cref="System.Windows.Forms.ConvertEventArgs"/> implementation.
	/// </summary>
	public class ConvertEventArgs : EventArgs {
		System.Windows.Forms.ConvertEventArgs source;
		private object _value;

		/// <summary>
		/// Keeping source lets Value changes flow back into the WinForms args.
		/// </summary>
		internal ConvertEventArgs(System.Windows.Forms.ConvertEventArgs source)
			: this(source.Value, source.DesiredType) {
			this.source = source;
		}

		/// <summary>
		/// Creates a new instance of this object.
		/// </summary>
		/// <param name="value"></param>
		/// <param name="desiredType"></param>
		public ConvertEventArgs(object value, Type desiredType) {
			_value = value;
			this.DesiredType = desiredType;
		}

		/// <summary>
		/// Gets the desired data type.
		/// </summary>
		public virtual Type DesiredType { get; private set; }

		/// <summary>
		/// Gets or sets a value.
		/// </summary>
		public virtual object Value {
			get {
				return _value;
			}
			set {
				_value = value;
				// Only Value is written through. DesiredType and args built with the public
				// constructor stay local.
				if (source != null) {
					source.Value = value;
				}
			}
		}

	}

}
