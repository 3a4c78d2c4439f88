using System.ComponentModel.Design;
using Wisej.Core.Design;

namespace Wisej.Web.Design
{
	/// <summary>
	/// Root designer for user controls.
	/// </summary>
	internal class UserControlDocumentDesigner : RootDesigner
	{
	}
}
