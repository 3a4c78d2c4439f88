namespace Wisej.Base {
	/// <summary>The <see cref="Wisej.Base"/> namespace provides support functions for the larger Wisej.NET system and the code that it takes to build a <see cref="Wisej.Web.Page"/> (the Wisej.NET object that maps directly to an actual Web page).</summary>
	internal class NamespaceDoc {}
}
