using System.Drawing;
using System.IO;

namespace Wisej.Core
{
	/// <summary>
	/// A file system root used by the file dialogs.
	/// </summary>
	public interface IFileSystemProvider
	{
		/// <summary>
		/// Name of the root shown to the user.
		/// </summary>
		string Name { get; }

		/// <summary>
		/// Icon of the root, or null.
		/// </summary>
		Image Icon { get; }

		/// <summary>
		/// Source of the icon of the root, or null.
		/// </summary>
		string IconSource { get; }

		/// <summary>
		/// Returns true when the path belongs to this root.
		/// </summary>
		bool Contains(string path);

		/// <summary>
		/// Maps the path to the physical path.
		/// </summary>
		string MapPath(string path);

		/// <summary>
		/// Returns true when the file or directory exists.
		/// </summary>
		bool Exists(string path);

		/// <summary>
		/// Returns the attributes of the file or directory.
		/// </summary>
		FileAttributes GetAttributes(string path);

		/// <summary>
		/// Returns the directories in the path that match the pattern.
		/// </summary>
		string[] GetDirectories(string path, string pattern, SearchOption searchOption = SearchOption.TopDirectoryOnly);

		/// <summary>
		/// Returns the files in the path that match the pattern.
		/// </summary>
		string[] GetFiles(string path, string pattern, SearchOption searchOption = SearchOption.TopDirectoryOnly);

		/// <summary>
		/// Opens the file.
		/// </summary>
		Stream OpenFileStream(string path, FileMode mode, FileAccess access);
	}
}
