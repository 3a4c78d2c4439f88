namespace Wisej.Design
{
	/// <summary>
	/// Root designer of a class derived directly from Wisej.Web.Control, designed as a document.
	/// </summary>
	internal class ControlDocumentDesigner : DocumentDesigner
	{
	}
}
