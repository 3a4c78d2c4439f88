namespace Wisej.Web {
  /// <summary>
  /// OnPropertyChanged is 0 and is therefore the default.
  /// </summary>
  public enum ControlUpdateMode
  {
	  /// <summary>
	  /// The control's bound property is updated immediately when the bound property value changes.
	  /// </summary>
	  OnPropertyChanged,

	  /// <summary>
	  /// The control's bound property is never updated.
	  /// </summary>
	  Never,
  }
}
