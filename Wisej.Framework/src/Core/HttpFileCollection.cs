using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;

namespace Wisej.Core {
	/// <summary>
	/// Provides access to the files that are uploaded by the client.
	/// </summary>
	[ApiCategory("General")]
	public class HttpFileCollection {
		private string[] _allKeys;
		private HttpPostedFile[] _files;

		/// <summary>
		/// Initializes a new instance of the <see cref="HttpFileCollection"/> class.
		/// </summary>
		/// <param name="request">The request.</param>
		internal HttpFileCollection(Microsoft.AspNetCore.Http.HttpRequest request) {
			LoadFileCollection(request);
		}

		/// <summary>
		/// Loads the file collection.
		/// </summary>
		/// <param name="request">The request.</param>
		private void LoadFileCollection(Microsoft.AspNetCore.Http.HttpRequest request) {
			// Reading Form parses the request body, so this runs once in the constructor and the
			// results are kept in the arrays.
			var formCollection = request.Form;
			var files = request.Form.Files;

			// Both arrays share the order of request.Form.Files, so an index into one always
			// matches the same file in the other.
			_allKeys = new string[files.Count];
			_files = new HttpPostedFile[files.Count];

			for (var index = 0; index < files.Count; index++) {
				// A missing or non-numeric form value leaves lastModifiedData at 0, so such a file
				// reports the Unix epoch converted to local time.
				var fileName = files[index].FileName;
				// The client sends each file's last-modified time as a form field keyed by the
				// file name, in milliseconds since the Unix epoch; for example 1000 becomes one
				// second after the epoch.
				long.TryParse(formCollection[fileName], out long lastModifiedData);
				var lastModified = System.DateTimeOffset.FromUnixTimeMilliseconds(lastModifiedData).LocalDateTime;
				
				_allKeys[index] = files[index].FileName;
				_files[index] = new HttpPostedFile(files[index], lastModified);
			}
		}

		/// <summary>
		/// Gets the number of files in the file collection.
		/// </summary>
		/// <value>The number of file objects in the collection.</value>
		public int Count {
			get { return _files.Length; }
		}

		/// <summary>
		/// Gets the names of the objects in the <see cref="HttpFileCollection" /> as an array of strings.
		/// </summary>
		/// <returns>A string array that holds the names of the items in the file collection.</returns>
		public string[] AllKeys {
			get {
				return _allKeys;
			}
		}

		/// <summary>
		/// Enables access to a member of the file collection by numerical index.
		/// </summary>
		/// <param name="index">The index of the file to retrieve from the collection.</param>
		/// <returns>An <see cref="HttpPostedFile" /> object.</returns>
		public HttpPostedFile this[int index] {
			get { return Get(index); }
		}

		/// <summary>
		/// Gets a specific file from the <see cref="HttpFileCollection" />.
		/// </summary>
		/// <param name="name">The name of the file to retrieve from the collection.</param>
		/// <returns>An <see cref="HttpPostedFile" /> object.</returns>
		public HttpPostedFile this[string name] {
			get { return Get(name); }
		}

		/// <summary>
		/// Gets all file with a given name from the file collection.
		/// </summary>
		/// <param name="name">The name of the file to return from the collection.</param>
		/// <returns>The <see cref="IList{HttpPostedFile}" /> value that represents a file in the collection.</returns>
		public IList<HttpPostedFile> GetMultiple(string name) {
			var result = new List<HttpPostedFile>();
			for (var i = 0; i < Count; ++i) {
				// Names compare ignoring case, so "A.txt" and "a.txt" are both returned here.
				if (string.Equals(GetKey(i), name, StringComparison.OrdinalIgnoreCase)) {
					result.Add(Get(i));
				}
			}
			// The returned list is read-only and is empty, not null, when nothing matches.
			return result.AsReadOnly();
		}

		/// <summary>
		/// Gets a specific file from the <see cref="HttpFileCollection" />.
		/// </summary>
		/// <param name="index">The index of the file to return from the collection.</param>
		/// <returns>An <see cref="HttpPostedFile" /> object.</returns>
		public HttpPostedFile Get(int index) {
			return _files[index];
		}

		/// <summary>
		/// Gets a specific file from the <see cref="HttpFileCollection" />.
		/// </summary>
		/// <param name="name">The name of the file to return from the collection.</param>
		/// <returns>An <see cref="HttpPostedFile" /> object.</returns>
		public HttpPostedFile Get(string name) {
			// Only the first file with a matching name is returned; use GetMultiple when several
			// uploads share a name.
			for (var i = 0; i < Count; ++i) {
				if (string.Equals(GetKey(i), name, StringComparison.OrdinalIgnoreCase)) {
					return Get(i);
				}
			}
			return null;
		}

		/// <summary>
		/// Gets the key (name) of the file at the specified index of the file collection.
		/// </summary>
		/// <param name="index">The index of the file to retrieve from the collection.</param>
		/// <returns>A <see cref="string" /> representing the file's name.</returns>
		public string GetKey(int index) {
			return _allKeys[index];
		}
	}
}
