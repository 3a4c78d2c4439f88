namespace Wisej.Web {
	/// <summary>
	/// Specifies whether changes in a control's value are immediately pushed to the data source.
	/// </summary>
	public enum DataSourceUpdateMode
	{
		/// <summary>
		/// The data source is updated when the bound control's Validating event is called. This is the default value.
		/// </summary>
		OnValidation,

		/// <summary>
		/// The data source is updated as soon as the Property value changed event is raised.
		/// </summary>
		OnPropertyChanged,

		/// <summary>
		/// The Never value blocks pushing values back to the data source.
		/// </summary>
		Never
	}

}
