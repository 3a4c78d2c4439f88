using System.ComponentModel.Design;
using System.Drawing.Design;
using Wisej.Core.Design;

namespace Wisej.Web.Design
{
	/// <summary>
	/// UserPopup designer.
	/// </summary>
	internal class UserPopupDocumentDesigner : UserControlDocumentDesigner
	{
	}
}
