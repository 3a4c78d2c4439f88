using System.ComponentModel.Design;
using System.Windows.Forms.Design;
using Wisej.Web;
using Wisej.Base;

namespace Wisej.Design
{
	/// <summary>
	/// Provides design-time support for an instance of the UserPopup class.
	/// </summary>
	internal class UserPopupDocumentDesigner : UserControlDocumentDesigner
	{
	}
}
