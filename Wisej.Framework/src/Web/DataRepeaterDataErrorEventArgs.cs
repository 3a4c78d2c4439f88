namespace Wisej.Web
{
	using System;

	/// <summary>
	/// Provides data for the DataError event of a DataRepeater control.
	/// </summary>
	[ApiCategory("Containers/DataRepeater")]
	public class DataRepeaterDataErrorEventArgs :
		EventArgs
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="DataRepeaterDataErrorEventArgs"/> class.
		/// </summary>
		/// <param name="item">The item.</param>
		/// <param name="control">The control.</param>
		/// <param name="property">The property name.</param>
		/// <param name="ex">The exception.</param>
		public DataRepeaterDataErrorEventArgs(
			DataRepeaterItem item,
			Control control,
			string property,
			Exception ex)
		{
			// The exception is the only argument checked; item, control and property may be null,
			// so handlers must not assume they are set.
			if (ex == null)
				throw new ArgumentNullException("ex");

			Exception = ex;
			Control = control;
			// Defaults to false, so the error is treated as handled unless a handler sets it to
			// true to have the original exception rethrown. Because the property is settable, the
			// value left by the last handler is the one seen by the raiser.
			ThrowException = false;
			DataRepeaterItem = item;
			PropertyName = property;
		}

		/// <summary>
		/// Gets the control containing the invalid value that caused the error.
		/// </summary>
		/// <value>
		/// The control.
		/// </value>
		public Control Control { get; private set; }

		/// <summary>
		/// Gets an instance of DataRepeaterItem about the item detail where the error occurs.
		/// </summary>
		/// <value>
		/// The data repeater item.
		/// </value>
		public DataRepeaterItem DataRepeaterItem { get; private set; }

		/// <summary>
		/// Gets the exception that triggered the error event.
		/// </summary>
		/// <value>
		/// The exception.
		/// </value>
		public Exception Exception { get; private set; }

		/// <summary>
		/// Gets the datasource property to which the control is bound.
		/// </summary>
		/// <value>
		/// Property name.
		/// </value>
		public string PropertyName { get; private set; }

		/// <summary>
		/// Gets or sets a value indicating whether to continue processing.
		/// </summary>
		/// <value>
		///   <c>true</c> stop the processing and throws the original exception; otherwise, <c>false</c>.
		/// </value>
		public bool ThrowException { get; set; }
	}
}
