namespace Wisej.Web;

using System;
using System.Collections.Generic;
using System.ComponentModel;
using Wisej.Core;

/// <summary>
/// The FileSystem source collection.
/// </summary>
[ApiCategory("Common Dialogs")]
[Editor("Wisej.Design.FileDialogRootCollectionEditor, Wisej.Framework.Design, Version=3.0.0.0, Culture=neutral, PublicKeyToken=17bef35e11b84171", "System.Drawing.Design.UITypeEditor, System.Drawing, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")]
public class FileDialogRootCollection : List<IFileSystemProvider> {
		private CommonDialog owner;

		/// <summary>
		/// Internal, so only a dialog creates the collection and links itself as owner.
		/// </summary>
		internal FileDialogRootCollection(CommonDialog owner) {
			this.owner = owner;
		}

		/// <summary>
		/// Returns the translated file path for the requested virtual path.
		/// Looks into each filesystem root for a match and returns the translated path or 
		/// the default if none matched.
		/// </summary>
		/// <param name="filePath"></param>
		/// <returns></returns>
		public string MapPath(string filePath) {
			if (!string.IsNullOrEmpty(filePath)) {

				// The first root that contains the path translates it; if none does, or the path
				// is null or empty, the input is returned unchanged.
				foreach (var root in this) {
					if (root.Contains(filePath)) {
						filePath = root.MapPath(filePath);
						break;
					}
				}
			}

			return filePath;
		}
}
