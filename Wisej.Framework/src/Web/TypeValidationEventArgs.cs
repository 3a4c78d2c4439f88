namespace Wisej.Web
{
	using System;

	/// <summary>
	/// Provides data for the TypeValidationCompleted event of a <see cref="MaskedTextBox"/>.
	/// </summary>
	public class TypeValidationEventArgs : EventArgs
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="TypeValidationEventArgs"/> class.
		/// </summary>
		/// <param name="validatingType">The type used to parse the text.</param>
		/// <param name="isValidInput">true when the text was parsed successfully.</param>
		/// <param name="returnValue">The value parsed from the text.</param>
		/// <param name="message">The message describing the result of the validation.</param>
		public TypeValidationEventArgs(Type validatingType, bool isValidInput, object returnValue, string message)
		{
			this.ValidatingType = validatingType;
			this.IsValidInput = isValidInput;
			this.ReturnValue = returnValue;
			this.Message = message;
		}

		/// <summary>
		/// Gets or sets whether the validation chain stops; when true the control keeps the focus.
		/// </summary>
		public bool Cancel { get; set; }

		/// <summary>
		/// Gets whether the text was parsed successfully.
		/// </summary>
		public bool IsValidInput { get; private set; }

		/// <summary>
		/// Gets the message describing the result of the validation.
		/// </summary>
		public string Message { get; private set; }

		/// <summary>
		/// Gets the value parsed from the text.
		/// </summary>
		public object ReturnValue { get; private set; }

		/// <summary>
		/// Gets the type used to parse the text.
		/// </summary>
		public Type ValidatingType { get; private set; }
	}
}
