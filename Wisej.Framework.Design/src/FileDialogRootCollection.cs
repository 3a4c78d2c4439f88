using System.Collections.Generic;
using System.ComponentModel.Design;
using Wisej.Core;
using Wisej.Core.Design;

namespace Wisej.Design
{
	using Wisej.Web;
	/// <summary>
	/// This class is needed to pass and retrieve the "Roots" context
	/// to the the <see cref="FileDialogRootCollectionEditor"/> editor.
	/// </summary>
	internal class FileDialogRootCollection : List<IFileSystemProvider>
	{
	}
}
