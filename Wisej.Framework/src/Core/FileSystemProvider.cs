/*
 * Maps virtual paths such as "Name\sub\file" onto a physical Root directory and performs file and
 * directory operations there. Each path-taking operation first passes its argument through
 * FixPath. FixPath strips the provider name, joins the rest to Root and then calls EnsureInRoot,
 * which throws UnauthorizedAccessException when the resolved path falls outside Root. Icon and
 * IconSource replace each other, so setting one clears the other.
 */
using System;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Windows.Forms;

namespace Wisej.Core
{
	/// <summary>
	/// Default file system provider.
	/// </summary>
	public class FileSystemProvider : IFileSystemProvider
	{
		private string _root;
		private string _name;
		private System.Drawing.Image _icon;
		private string _iconSource;

		public FileSystemProvider()
		{
			// Root and Name stay null until the properties are set or the two-argument constructor
			// is used.
			this.IconSource = "resource.wx/icon-storage.svg";
		}

		public FileSystemProvider(string root, string name) : this()
		{
			if (root == null || root == "")
				throw new ArgumentNullException("root");

			if (name == null || name == "")
				throw new ArgumentNullException("name");

			// A relative root throws IOException, so Root is always an absolute path when set
			// through this constructor.
			if (Path.IsPathRooted(root) && System.IO.Directory.GetAccessControl(root) != null)
			{
				this.Root = root;
				this.Name = name;
			}
			else
				throw new System.IO.IOException();
		}

		/// <summary>
		/// Root path of the provider.
		/// </summary>
		public string Root
		{
			get
			{
				return _root;
			}
			set
			{
				if (value == null || value == "")
					throw new ArgumentNullException("value");

				_root = value;

				// make sure that the root path ends with the directory separator.
				if (!_root.EndsWith(System.IO.Path.DirectorySeparatorChar.ToString()))
					_root = _root + System.IO.Path.DirectorySeparatorChar.ToString();
			}
		}

		/// <summary>
		/// System name of the file system provider.
		/// </summary>
		public string Name
		{
			get
			{
				return _name;
			}
			set
			{
				if (value == null || value == "")
					throw new ArgumentNullException("value");

				_name = value;
			}
		}

		[DefaultValue(null)]
		public System.Drawing.Image Icon
		{
			get
			{
				return _icon;
			}

			set
			{
				// Assigning a different image drops any IconSource, so at most one of the two is
				// set.
				if (_icon != value)
				{
					_icon = value;
					_iconSource = null;
				}
			}
		}

		[DefaultValue("resource.wx/icon-storage.svg")]
		public string IconSource
		{
			get
			{
				return _iconSource;
			}
			set
			{
				// An empty string is treated as null, so assigning "" clears the source; if the
				// source was set before, the image is cleared too.
				value = (value == "") ? (null) : (value);
				if (_iconSource != value)
				{
					_iconSource = value;
					_icon = null;
				}
			}
		}

		/// <summary>
		/// Creates a path.
		/// </summary>
		/// <param name="path">The virtual path to create, for example, "/provider/path/".</param>
		public void CreateDirectory(string path)
		{
			if (path == null)
				throw new ArgumentNullException("path");

			path = FixPath(path);
			Directory.CreateDirectory(path);
		}

		/// <summary>
		/// Deletes a path.
		/// </summary>
		/// <param name="path">The virtual path to delete, for example, "/provider/path/".. </param>
		public void DeleteDirectory(string path, bool recursive)
		{
			if (path == null)
				throw new ArgumentNullException("path");

			path = FixPath(path);
			Directory.Delete(path, recursive);
		}

		public void DeleteFile(string path)
		{
			if (path == null)
				throw new ArgumentNullException("path");

			path = FixPath(path);
			File.Delete(path);
		}

		public DateTime GetCreationTime(string path)
		{
			if (path == null)
				throw new ArgumentNullException("path");

			path = FixPath(path);
			return File.GetCreationTime(path);
		}

		public DateTime GetLastWriteTime(string path)
		{
			if (path == null)
				throw new ArgumentNullException("path");

			path = FixPath(path);
			return File.GetLastWriteTime(path);
		}

		public bool Exists(string path)
		{
			if (path == null)
				throw new ArgumentNullException("path");

			path = FixPath(path);
			return File.Exists(path);
		}

		public FileAttributes GetAttributes(string path)
		{
			if (path == null)
				throw new ArgumentNullException("path");

			path = FixPath(path);
			return File.GetAttributes(path);
		}

		public long GetFileSize(string path)
		{
			if (path == null)
				throw new ArgumentNullException("path");

			path = FixPath(path);
			return new System.IO.FileInfo(path).Length;
		}

		public void RenameFile(string path, string newName)
		{
			if (path == null)
				throw new ArgumentNullException("path");

			if (newName == null)
				throw new ArgumentNullException("newName");

			path = FixPath(path);
			FileInfo fi = new FileInfo(path);
			// The new name is joined to the file's own directory, and EnsureInRoot rejects names
			// such as "..\..\x" whose full path leaves Root.
			fi.MoveTo(EnsureInRoot(System.IO.Path.Combine(fi.DirectoryName, newName)));
		}

		public void RenameDirectory(string path, string newName)
		{
			if (path == null)
				throw new ArgumentNullException("path");

			if (newName == null)
				throw new ArgumentNullException("newName");

			path = FixPath(path);
			DirectoryInfo di = new DirectoryInfo(path);
			// Trailing separators are trimmed first so that GetDirectoryName returns the parent:
			// "C:\data\a\" becomes "C:\data\a", whose parent "C:\data" is then combined with
			// newName.
			di.MoveTo(EnsureInRoot(System.IO.Path.Combine(System.IO.Path.GetDirectoryName(path.TrimEnd(System.IO.Path.DirectorySeparatorChar, System.IO.Path.AltDirectorySeparatorChar)), newName)));
		}

		public string[] GetDirectories(string path, string pattern, SearchOption searchOption = SearchOption.TopDirectoryOnly)
		{
			if (path == null)
				throw new ArgumentNullException("path");

			path = FixPath(path);

			// A null pattern is passed on as an empty string.
			string[] directories = System.IO.Directory.GetDirectories(path, pattern ?? "", searchOption);
			return directories;
		}

		public string[] GetFiles(string path, string pattern, SearchOption searchOption = SearchOption.TopDirectoryOnly)
		{
			if (path == null)
				throw new ArgumentNullException("path");

			path = FixPath(path);

			string[] files = System.IO.Directory.GetFiles(path, pattern ?? "", searchOption);
			return files;
		}

		public Stream OpenFileStream(string path, FileMode mode, FileAccess access)
		{
			if (path == null)
				throw new ArgumentNullException("path");

			path = FixPath(path);
			return new FileStream(path, mode, access);
		}

		/// <summary>
		/// Checkes whether the virtual path contains this file storage.
		/// </summary>
		/// <param name="path"></param>
		/// <returns></returns>
		public bool Contains(string path)
		{
			if (string.IsNullOrEmpty(path))
				return false;
			// The match ignores case and needs the separator after Name: with Name "Docs",
			// "docs\a.txt" matches, but "Docs" alone and "DocsX\a" do not.
			return path.StartsWith(this.Name + System.IO.Path.DirectorySeparatorChar, StringComparison.InvariantCultureIgnoreCase);
		}

		/// <summary>
		/// Maps a virtual path to a real one.
		/// </summary>
		/// <param name="path"></param>
		/// <returns></returns>
		public string MapPath(string path)
		{
			return this.FixPath(path);
		}

		private string FixPath(string path)
		{
			// A null path becomes empty, so it maps to Root itself.
			path = path ?? "";

			// is the path already mapped?
			if (path.StartsWith(this.Root))
				return EnsureInRoot(path);

			// remove the provider's portion.
			if (this.Contains(path))
				path = path.Substring(this.Name.Length + 1);

			// A leading separator is removed because Path.Combine drops the first argument when
			// the second is rooted, which would lose Root. Trace with Root "C:\data\" and Name
			// "Docs": "Docs\a\b.txt" becomes "a\b.txt", which maps to "C:\data\a\b.txt".
			if (path.IndexOf(System.IO.Path.DirectorySeparatorChar) == 0)
				path = path.Substring(1);

			// combine with the root path.
			return EnsureInRoot(System.IO.Path.Combine(this.Root, path));
		}

		private string EnsureInRoot(string path)
		{
			var root = System.IO.Path.GetFullPath(this.Root);
			var full = System.IO.Path.GetFullPath(path);
			// Both paths are fully resolved and compared ordinally, ignoring case. The second test
			// admits Root itself given without its trailing separator, such as "C:\data" against
			// "C:\data\".
			if (!full.StartsWith(root, StringComparison.OrdinalIgnoreCase) &&
				!string.Equals(full + System.IO.Path.DirectorySeparatorChar, root, StringComparison.OrdinalIgnoreCase))
				throw new UnauthorizedAccessException();

			// The path is returned as it was built, not in its resolved full form.
			return path;
		}

	}
}
