namespace Wisej.Web {
  /// <summary>
  /// Outcome reported when a binding transfer completes; DataError and Exception separate data
  /// errors from other errors.
  /// </summary>
  public enum BindingCompleteState
  {
	  /// <summary>
	  /// The binding operation completed without exception or error condition.
	  /// </summary>
	  Success,

	  /// <summary>
	  /// A data-related exception ocured while updating the value.
	  /// </summary>
	  DataError,

	  /// <summary>
	  /// A non-data exception occured while updating the value.
	  /// </summary>
	  Exception,
  }
}
