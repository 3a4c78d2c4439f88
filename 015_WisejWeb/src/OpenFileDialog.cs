/*
 * Defaults to requiring selected files to exist, optionally allows multiple selection, exposes
 * chosen names without directories, and opens the chosen file read-only through the provider that
 * GetRoot matches.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using Wisej.Base;
using Wisej.Core;

namespace Wisej.Web {
	/// <summary>
	/// Prompts the user to open a file. Provides the user an interface to browse 
	/// the directory structure and select a file to open.
	/// </summary>
	[ToolboxBitmap(typeof(System.Windows.Forms.OpenFileDialog))]
	[SRDescription("DescriptionOpenFileDialog")]
	public class OpenFileDialog : FileDialog {

		private bool _multiSelect;

		public OpenFileDialog() {
			// Starts true, which matches DefaultValue(true) and Reset.
			CheckFileExists = true;
		}

		public OpenFileDialog(IContainer container) : this() {
			if (container == null) { throw new ArgumentNullException("container"); }
			container.Add(this);
		}

		[DefaultValue(true)]
		[SRDescription("OFDcheckFileExistsDescr")]
		public override bool CheckFileExists {
			get {
				return base.CheckFileExists;
			}
			set {
				base.CheckFileExists = value;
			}
		}
		[DefaultValue(false)]
		[SRCategory("CatBehavior")]
		[SRDescription("OFDmultiSelectDescr")]
		public bool Multiselect {
			get {
				return _multiSelect;
			}
			set {
				_multiSelect = value;
			}
		}

		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public string SafeFileName {
			get {
				// Keeps only the text after the last separator, so "docs/a.txt" gives "a.txt".
				return Path.GetFileName(FileName);
			}
		}
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public string[] SafeFileNames {
			get {
				var fileNames = FileNames;

				// Null or empty FileNames yields an empty array, never null.
				if (fileNames == null || fileNames.Length == 0)
					return new string[0];

				var safeFileNames = new string[fileNames.Length];
				for (var i = 0; i < safeFileNames.Length; i++)
					safeFileNames[i] = Path.GetFileName(fileNames[i]);

				return safeFileNames;
			}
		}



		public Stream OpenFile() {
			var fileName = FileName;
			if (string.IsNullOrEmpty(fileName)) {
				throw new ArgumentNullException("FileName");
			}
			// With no matching provider this throws rather than falling back to File access.
			var provider = GetRoot(fileName);
			if (provider == null) {
				throw new InvalidOperationException(Wisej.Base.SR.GetString("FileDialogFileNotFound", new object[] {
					fileName
				}));
			}
			// Opens an existing file for read only; the caller owns the returned stream.
			return provider.OpenFileStream(fileName, FileMode.Open, FileAccess.Read);
		}

		public override void Reset() {
			// Runs before the assignments below, so these two values end at this dialog's
			// defaults.
			base.Reset();
			Multiselect = false;
			CheckFileExists = true;
		}

	}
}
