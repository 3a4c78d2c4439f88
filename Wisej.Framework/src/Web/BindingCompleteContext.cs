namespace Wisej.Web {
  /// <summary>
  /// Direction of the binding transfer that just completed.
  /// </summary>
  public enum BindingCompleteContext
  {
	  /// <summary>
	  /// From the data source to the control.
	  /// </summary>
	  ControlUpdate = 0,
	  /// <summary>
	  /// From the control to the data source.
	  /// </summary>
	  DataSourceUpdate = 1,
  }
}
