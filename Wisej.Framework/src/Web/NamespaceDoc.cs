namespace Wisej.Web
{
	using System.Web;
	using System.Windows.Forms;

	/// <summary>
	/// Needed to generate the documentation. Do not remove.
	/// </summary>
	class NamespaceDoc
	{
	}
}
