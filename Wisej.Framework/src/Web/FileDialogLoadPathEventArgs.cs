namespace Wisej.Web;

using System;
using System.ComponentModel;

/// <summary>
/// Provides data for the LoadPath event in the FileDialog control.
/// </summary>
[ApiCategory("Common Dialogs")]	public class FileDialogLoadPathEventArgs : CancelEventArgs {

	/// <summary>
	/// Initializes a new instance of the FileDialogLoadPathEventArgs class with the specified path.
	/// </summary>
	/// <param name="path">The path to load</param>
	/// <param name="isDirectory">Flag indicating whether the path is a directory or not.</param>
	public FileDialogLoadPathEventArgs(string path, bool isDirectory)
		: base(false) {
		// Both null and empty paths are rejected, so Path is never empty.
		if (string.IsNullOrEmpty(path)) {
			throw new ArgumentNullException(nameof(path));
		}
		this.Path = path;
		this.IsDirectory = isDirectory;

		// -1 and MinValue mean the size or time was not supplied; handlers set real values.
		this.FileSize = -1;
		this.CreationTime = DateTime.MinValue;
		this.LastWriteTime = DateTime.MinValue;
	}

	/// <summary>
	/// Gets the path being loaded.
	/// </summary>
	public string Path {
		get;
		private set;
	}

	/// <summary>
	/// Gets whether the path being loaded is a directory.
	/// </summary>
	public bool IsDirectory {
		get;
		private set;
	}

	/// <summary>
	/// Gets or sets the image source to be used for the item.
	/// </summary>
	public string ImageSource {
		get;
		set;
	}

	/// <summary>
	/// Gets or sets the file size.
	/// </summary>
	public long FileSize {
		get;
		set;
	}

	/// <summary>
	/// Gets or sets the creation time of the file.
	/// </summary>
	public DateTime CreationTime {
		get;
		set;
	}

	/// <summary>
	/// Gets or set the last write time of the file.
	/// </summary>
	public DateTime LastWriteTime {
		get;
		set;
	}
}
