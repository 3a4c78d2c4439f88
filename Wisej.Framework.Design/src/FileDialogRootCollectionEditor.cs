using System.ComponentModel.Design;
using System.Windows.Forms;
using Wisej.Core;
using Wisej.Web;
using Wisej.Core.Design;

namespace Wisej.Design
{
	using Wisej.Web;
	/// <summary>
	/// Defines a collection editor for collections of <see cref="FileDialogRootCollection"/>.
	/// </summary>
	internal class FileDialogRootCollectionEditor : CollectionEditorBase<IFileSystemProvider, FileDialogRootCollection>
	{
	}
}
