using System;
using System.ComponentModel;
using System.Linq;
using System.IO;
using Wisej.Web;

namespace Wisej.Core
{
	/// <summary>
	/// Implements an <see cref="IFileSystemProvider"/> on a local directory.
	/// </summary>
	[ApiCategory("General")]
	public class FileSystemProvider : IFileSystemProvider
	{
		private string _root = "";
		private string _mappedRoot = "";
		private string _name = "";
		private System.Drawing.Image _icon;
		/// <summary>
		/// Icon and IconSource clear each other when changed, so at most one of them is set. By
		/// default only this SVG source is set.
		/// </summary>
		private string _iconSource = "resource.wx/icon-storage.svg";

		/// <summary>
		/// Initializes a new instance of the <see cref="FileSystemProvider"/> class.
		/// </summary>
		public FileSystemProvider() { }

		/// <summary>
		/// Initializes a new instance of the <see cref="FileSystemProvider"/> class.
		/// </summary>
		/// <param name="root">
		/// The root directory.
		/// </param>
		/// <param name="name">
		/// The name of the virtual root directory.
		/// </param>
		public FileSystemProvider(string root, string name) : this()
		{
			// Null and empty are both rejected, and both are reported with ArgumentNullException.
			if (root == null || root == "")
				throw new ArgumentNullException("root");
			if (name == null || name == "")
				throw new ArgumentNullException("name");

			// Root is set before Name. Setting Root also resolves and caches the physical root
			// through Application.MapPath, so the provider can map paths as soon as it is
			// constructed.
			this.Root = root;
			this.Name = name;
		}

		/// <summary>
		/// Gets or sets the root directory.
		/// </summary>
		/// <remarks>The value can be a fully qualified path, a relative path, or a mapped path:
		/// /folder or /folder/
		/// c:\folder or /c:/folder/
		/// ~/folder or ~\folder
		/// </remarks>
		public string Root
		{
			get { return _root; }
			set
			{
				// Empty is rejected like null. Every step below keeps the rule that both _root and
				// _mappedRoot end in exactly one separator. For example, "~/data//" becomes
				// "~/data" followed by one platform separator, so removing Root.Length characters
				// in MapPath leaves no leading separator.
				if (value == null || value == "")
					throw new ArgumentNullException("value");

				// fix missmatched separators.
				_root = value.Replace('\\', Path.DirectorySeparatorChar);

				// the root must end with a single separator.
				_root = _root.TrimEnd('/', '\\') + Path.DirectorySeparatorChar;

				// cache the full path to the root directory.
				_mappedRoot = Wisej.Web.Application.MapPath(_root);

				// make certain that we have a separator.
				_mappedRoot = _mappedRoot.TrimEnd('/', '\\') + Path.DirectorySeparatorChar;

			}
		}

		/// <summary>
		/// Gets or sets the name of this virtual root directory.
		/// </summary>
		public string Name
		{
			get { return _name; }
			set
			{
				// Name is stored as a bare segment, so "/docs/" becomes "docs". Contains and
				// MapPath match it as the first segment of a virtual path.
				if (value == null || value == "")
					throw new ArgumentNullException("value");

				// remove any starting or trailing separator.
				_name = value.Trim('/', '\\');
			}
		}


		/// <summary>
		/// Gets or sets the icon.
		/// </summary>
		[DefaultValue(null)]
		public System.Drawing.Image Icon
		{
			get { return _icon; }
			set
			{
				// Assigning a different image drops the default source, so an explicit Icon wins
				// over the default SVG.
				if (_icon != value)
				{
					_icon = value;
					// reset the default.
					_iconSource = null;
				}
			}
		}

		/// <summary>
		/// Gets or sets the URL, in SVG or PNG format, of an icon to use for this file system.
		/// </summary>
		[DefaultValue("resource.wx/icon-storage.svg")]
		[TypeConverter("Wisej.Design.ImageSourceConverter, Wisej.Framework.Design, Version=3.0.0.0, Culture=neutral, PublicKeyToken=17bef35e11b84171")]
		[Editor("Wisej.Design.ImageSourceEditor, Wisej.Framework.Design, Version=3.0.0.0, Culture=neutral, PublicKeyToken=17bef35e11b84171", "System.Drawing.Design.UITypeEditor, System.Drawing, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")]
		public string IconSource
		{
			get { return _iconSource; }
			set
			{
				// An empty string is stored as null, so "" and null both mean that no source is
				// set.
				value = (value == "" ? null : value);
				if (_iconSource != value)
				{
					_iconSource = value;
					// reset the default.
					_icon = null;
				}
			}
		}

		/// <summary>
		/// Creates a directory.
		/// <param name="path">The directory to create.</param>
		/// </summary>
		/// <exception cref="ArgumentNullException">
		/// Thrown if the <paramref name="path"/> is null.
		/// </exception>
		/// <exception cref="IOException">
		/// Thrown if the <paramref name="path"/> is invalid.
		/// </exception>
		/// <exception cref="ObjectDisposedException">
		/// Thrown if the <see cref="IFileSystemProvider"/> was disposed.
		/// </exception>
		public void CreateDirectory(string path)
		{
			// Every operation rejects a null path and then resolves it through MapPath. An empty
			// path maps to the physical root directory itself.
			if (path == null)
				throw new ArgumentNullException("path");

			path = MapPath(path);
			Directory.CreateDirectory(path);
		}

		/// <summary>
		/// Deletes the directory.
		/// <param name="path">The directory to delete.</param>
		/// <param name="recursive">Specify if the directory is to be deleted without providing notice.</param>
		/// </summary>
		/// <exception cref="ArgumentNullException">
		/// Thrown if the <paramref name="path"/> is null.
		/// </exception>
		/// <exception cref="IOException">
		/// Thrown if the <paramref name="path"/> is invalid.
		/// </exception>
		/// <exception cref="ObjectDisposedException">
		/// Thrown if the <see cref="IFileSystemProvider"/> was disposed.
		/// </exception>
		public void DeleteDirectory(string path, bool recursive)
		{
			if (path == null)
				throw new ArgumentNullException("path");

			path = MapPath(path);
			// With recursive false, Directory.Delete fails on a directory that is not empty.
			Directory.Delete(path, recursive);
		}

		/// <summary>
		/// Deletes the file.
		/// <param name="path">The file to delete.</param>
		/// </summary>
		/// <exception cref="ArgumentNullException">
		/// Thrown if the <paramref name="path"/> is null.
		/// </exception>
		/// <exception cref="IOException">
		/// Thrown if the <paramref name="path"/> is invalid.
		/// </exception>
		/// <exception cref="ObjectDisposedException">
		/// Thrown if the <see cref="IFileSystemProvider"/> was disposed.
		/// </exception>
		public void DeleteFile(string path)
		{
			if (path == null)
				throw new ArgumentNullException("path");

			path = MapPath(path);
			File.Delete(path);
		}

		/// <summary>
		/// Returns the creation time of the directory or file.
		/// </summary>
		/// <param name="path">The directory or file path.</param>
		/// <returns>The date of creation of the requested directory or file.</returns>
		/// <exception cref="ArgumentNullException">
		/// Thrown if the <paramref name="path"/> is null.
		/// </exception>
		/// <exception cref="IOException">
		/// Thrown if the <paramref name="path"/> is invalid.
		/// </exception>
		/// <exception cref="ObjectDisposedException">
		/// Thrown if the <see cref="IFileSystemProvider"/> was disposed.
		/// </exception>
		public DateTime GetCreationTime(string path)
		{
			if (path == null)
				throw new ArgumentNullException("path");

			path = MapPath(path);
			// File.GetCreationTime also accepts directories. The value is in local time.
			return File.GetCreationTime(path);
		}

		/// <summary>
		/// Returns the last write time of the directory or file.
		/// </summary>
		/// <param name="path">The directory or file path.</param>
		/// <returns>The last write time of the requested directory or file.</returns>
		/// <exception cref="ArgumentNullException">
		/// Thrown if the <paramref name="path"/> is null.
		/// </exception>
		/// <exception cref="IOException">
		/// Thrown if the <paramref name="path"/> is invalid.
		/// </exception>
		/// <exception cref="ObjectDisposedException">
		/// Thrown if the <see cref="IFileSystemProvider"/> was disposed.
		/// </exception>
		public DateTime GetLastWriteTime(string path)
		{
			if (path == null)
				throw new ArgumentNullException("path");

			path = MapPath(path);
			return File.GetLastWriteTime(path);
		}

		/// <summary>
		/// Gets a value indicating whether the specified file or directory exists.
		/// </summary>
		/// <param name="path">The directory or file path.</param>
		/// <returns>A value indicating if the file or directory exists.</returns>
		/// <exception cref="ArgumentNullException">
		/// Thrown if the <paramref name="path"/> is null.
		/// </exception>
		/// <exception cref="IOException">
		/// Thrown if the <paramref name="path"/> is invalid.
		/// </exception>
		/// <exception cref="ObjectDisposedException">
		/// Thrown if the <see cref="IFileSystemProvider"/> was disposed.
		/// </exception>
		public bool Exists(string path)
		{
			if (path == null)
				throw new ArgumentNullException("path");

			path = MapPath(path);
			// A path counts as existing when it names either a file or a directory.
			return File.Exists(path) || Directory.Exists(path);
		}

		/// <summary>
		/// Retrives the attributes associated with the file or directory.
		/// </summary>
		/// <param name="path">The directory or file path.</param>
		/// <returns>The <see cref="FileAttributes"/> associated with the file or directory.</returns>
		/// <exception cref="ArgumentNullException">
		/// Thrown if the <paramref name="path"/> is null.
		/// </exception>
		/// <exception cref="IOException">
		/// Thrown if the <paramref name="path"/> is invalid.
		/// </exception>
		/// <exception cref="ObjectDisposedException">
		/// Thrown if the <see cref="IFileSystemProvider"/> was disposed.
		/// </exception>
		public FileAttributes GetAttributes(string path)
		{
			if (path == null)
				throw new ArgumentNullException("path");

			path = MapPath(path);
			// Directories are accepted too and come back with FileAttributes.Directory set.
			return File.GetAttributes(path);
		}

		/// <summary>
		/// Gets the size of a file.
		/// </summary>
		/// <param name="path">The file path.</param>
		/// <returns>The size of the file.</returns>
		/// <exception cref="ArgumentNullException">
		/// Thrown if the <paramref name="path"/> is null.
		/// </exception>
		/// <exception cref="IOException">
		/// Thrown if the <paramref name="path"/> is invalid.
		/// </exception>
		/// <exception cref="ObjectDisposedException">
		/// Thrown if the <see cref="IFileSystemProvider"/> was disposed.
		/// </exception>
		public long GetFileSize(string path)
		{
			if (path == null)
				throw new ArgumentNullException("path");

			path = MapPath(path);

			// FileInfo.Length throws when the path is missing or names a directory.
			return new FileInfo(path).Length;
		}

		/// <summary>
		/// Renames the file.
		/// </summary>
		/// <param name="path">The file path.</param>
		/// <param name="newName">The new name.</param>
		/// <exception cref="ArgumentNullException">
		/// Thrown if the <paramref name="path"/> or <paramref name="newName"/> are null.
		/// </exception>
		/// <exception cref="IOException">
		/// Thrown if the <paramref name="path"/> is invalid.
		/// </exception>
		/// <exception cref="ObjectDisposedException">
		/// Thrown if the <see cref="IFileSystemProvider"/> was disposed.
		/// </exception>
		public void RenameFile(string path, string newName)
		{
			if (path == null)
				throw new ArgumentNullException("path");
			if (newName == null)
				throw new ArgumentNullException("newName");

			path = MapPath(path);

			var fi = new FileInfo(path);
			// newName is combined with the file's current directory, so a plain name renames the
			// file in place.
			fi.MoveTo(Path.Combine(fi.DirectoryName, newName));
		}


		/// <summary>
		/// Renames the directory.
		/// </summary>
		/// <param name="path">The directory path.</param>
		/// <param name="newName">The new name.</param>
		/// <exception cref="ArgumentNullException">
		/// Thrown if the <paramref name="path"/> or <paramref name="newName"/> are null.
		/// </exception>
		/// <exception cref="IOException">
		/// Thrown if the <paramref name="path"/> is invalid.
		/// </exception>
		/// <exception cref="ObjectDisposedException">
		/// Thrown if the <see cref="IFileSystemProvider"/> was disposed.
		/// </exception>
		public void RenameDirectory(string path, string newName)
		{
			if (path == null)
				throw new ArgumentNullException("path");
			if (newName == null)
				throw new ArgumentNullException("newName");

			path = MapPath(path);

			var di = new DirectoryInfo(path);
			// Trailing separators are trimmed first because GetDirectoryName of "a\b\" returns
			// "a\b", not the parent "a". Without the trim, the directory would be moved into
			// itself under the new name.
			di.MoveTo(Path.Combine(Path.GetDirectoryName(path.TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar)), newName));
		}

		/// <summary>
		/// Returns the list of directories in the path that match the specified filter and option.
		/// The paths must be relative to the root directory of the file system provider.
		/// </summary>
		/// <param name="path">The root directory.</param>
		/// <param name="pattern">The search pattern.</param>
		/// <param name="searchOption">Specify whether to search only the current directory or all directories.</param>
		/// <returns>The list of directories that match the path, option, and filter.</returns>
		/// <exception cref="ArgumentNullException">
		/// Thrown if the <paramref name="path"/> is null.
		/// </exception>
		/// <exception cref="IOException">
		/// Thrown if the <paramref name="path"/> is invalid.
		/// </exception>
		/// <exception cref="ObjectDisposedException">
		/// Thrown if the <see cref="IFileSystemProvider"/> was disposed.
		/// </exception>
		public string[] GetDirectories(string path, string pattern, SearchOption searchOption = SearchOption.TopDirectoryOnly)
		{
			if (path == null)
				throw new ArgumentNullException("path");

			// A null pattern is passed on as an empty string. The results come back as physical
			// paths and are turned back into virtual paths that start with Name.
			return Directory
				.GetDirectories(MapPath(path), pattern ?? "", searchOption)
				.Where(d => !String.IsNullOrEmpty(d))
				.Select((d) => VirtualPath(d))
				.ToArray();
		}

		/// <summary>
		/// Gets the list of files in the path that match the specified filter and option.
		/// The paths must be relative to the root directory of the file system provider.
		/// </summary>
		/// <param name="path">The root directory.</param>
		/// <param name="pattern">The search pattern.</param>
		/// <param name="searchOption">Specify whether to search only the current directory or all directories.</param>
		/// <returns>The list of file names that match the path, option, and filter.</returns>
		/// <exception cref="ArgumentNullException">
		/// Thrown if the <paramref name="path"/> is null.
		/// </exception>
		/// <exception cref="IOException">
		/// Thrown if the <paramref name="path"/> is invalid.
		/// </exception>
		/// <exception cref="ObjectDisposedException">
		/// Thrown if the <see cref="IFileSystemProvider"/> was disposed.
		/// </exception>
		public string[] GetFiles(string path, string pattern, SearchOption searchOption = SearchOption.TopDirectoryOnly)
		{
			if (path == null)
				throw new ArgumentNullException("path");

			// Same rules as GetDirectories: a null pattern becomes empty, and results are virtual
			// paths prefixed with Name.
			return Directory
				.GetFiles(MapPath(path), pattern ?? "", searchOption)
				.Where(f => !String.IsNullOrEmpty(f))
				.Select((f) => VirtualPath(f))
				.ToArray();
		}

		/// <summary>
		/// Opens a file as a stream.
		/// If the <paramref name="mode"/> is <see cref="FileMode.OpenOrCreate"/> and the <paramref name="access"/> flag is <see cref="FileAccess.Write"/> or <see cref="FileAccess.ReadWrite"/>
		/// the is automatically created if it doesn't exists.
		/// </summary>
		/// <param name="path">The file to open.</param>
		/// <param name="mode">Specifies whether a file is to be overwritten or opened.</param>
		/// <param name="access">Specifies the file access allowed to the stream.</param>
		/// <returns>A new <see cref="Stream"/> of the file.</returns>
		/// <exception cref="ArgumentNullException">
		/// Thrown if the <paramref name="path"/> is null.
		/// </exception>
		/// <exception cref="IOException">
		/// Thrown if the <paramref name="path"/> is invalid.
		/// </exception>
		/// <exception cref="ObjectDisposedException">
		/// Thrown if the <see cref="IFileSystemProvider"/> was disposed.
		/// </exception>
		public Stream OpenFileStream(string path, FileMode mode, FileAccess access)
		{
			if (path == null)
				throw new ArgumentNullException("path");

			path = MapPath(path);
			// The caller owns the returned stream and must dispose it.
			return new FileStream(path, mode, access);
		}

		/// <summary>
		/// Gets a value indicating whether the file system contains the specified item.
		/// </summary>
		/// <param name="path">The path of a directory or file.</param>
		/// <returns>A value indicating whether the file system contains the specified item.</returns>
		public bool Contains(string path)
		{
			// Null and empty paths are never contained.
			if (String.IsNullOrEmpty(path))
				return false;

			// fix the separators.
			path = path.Replace('/', Path.DirectorySeparatorChar);
			// Both separator kinds are normalized before comparing, so "docs/a" and "docs\a" match
			// alike.
			path = path.Replace('\\', Path.DirectorySeparatorChar);

			// this check allows the user to use "Name" directory w/o the ending slash.
			if (!path.Equals(Name, StringComparison.InvariantCultureIgnoreCase))

				return path.StartsWith(Name + Path.DirectorySeparatorChar, StringComparison.InvariantCultureIgnoreCase);

			return true;
		}

		/// <summary>
		/// Converts the virtual path to a mapped path.
		/// It also handles non-root paths.
		/// </summary>
		/// <param name="path">Path to convert.</param>
		/// <returns>The mapped path.</returns>
		public string MapPath(string path)
		{
			// Null is treated like empty and maps to the physical root.
			path = path ?? "";

			// fix the separators.
			path = path.Replace('/', Path.DirectorySeparatorChar);
			path = path.Replace('\\', Path.DirectorySeparatorChar);

			// root path.
			if (path.StartsWith(Root, StringComparison.InvariantCultureIgnoreCase))
				return Path.Combine(_mappedRoot, path.Substring(Root.Length));

			// this check allows the user to use "root" directory w/o the ending slash.
			if (path.Equals(Name, StringComparison.InvariantCultureIgnoreCase))
				path = "";

			// remove the directory name.
			else if (Contains(path))
				path = path.Substring(Name.Length + 1);

			// remove the starting independent separator.
			// ex: "/home" on mono.
			if (path.IndexOf(Path.DirectorySeparatorChar) == 0)
				path = path.Substring(1);

			// Anything left is taken as relative to the physical root.
			return Path.Combine(_mappedRoot, path);
		}

		/// <summary>
		/// Removes the mapped part of the path and builds a virtual path from the remaingin part.
		/// </summary>
		/// <param name="path">Path to convert.</param>
		/// <returns>The virtual path.</returns>
		private string VirtualPath(string path)
		{
			// fix the separators.
			path = path.Replace('\\', Path.DirectorySeparatorChar);

			// convert back to virtual path.
			return Name + Path.DirectorySeparatorChar + path.Substring(_mappedRoot.Length);
		}
	}
}
