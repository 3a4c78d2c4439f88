using System;

namespace Wisej.Web {

	/// <summary>
	/// Defines the arguments passed to the <see cref="Widget.ServerCallback"/> event handler.
	/// </summary>
	public class WidgetEventArgs : EventArgs {

		/// <summary>
		/// Initializes a new instance of the <see cref="WidgetEventArgs"/> class.
		/// </summary>
		/// <param name="type">The <see cref="WidgetEventArgs"/> type.</param>
		/// <param name="data">The <see cref="WidgetEventArgs"/> data.</param>
		public WidgetEventArgs(string type, object data) {
			// The values are stored as given, and null is allowed for both; the properties are
			// read-only outside this class.
			this.Type = type;
			this.Data = data;
		}

		/// <summary>
		/// Gets the <see cref="WidgetEventArgs"/> data.
		/// </summary>
		public object Data { get; private set; }

		/// <summary>
		/// Gets the <see cref="WidgetEventArgs"/> type.
		/// </summary>
		public string Type { get; private set; }
	}
}
