namespace Wisej.Web
{
	/// <summary>
	/// Implemented by the objects that keep their optional property values in a <see cref="PropertyStore"/>.
	/// </summary>
	internal interface IHasPropertyStore
	{
		/// <summary>
		/// The store of the property values; null until the first value is stored.
		/// </summary>
		PropertyStore Properties { get; set; }
	}
}
