using Wisej.Base;
using Wisej.Core;
using System;
using System.ComponentModel;
using System.IO;
using System.Drawing;

namespace Wisej.Web
{
	/// <summary>
	/// Represents a common dialog box that displays the available files and folder that the user can open.
	/// </summary>
	[ApiCategory("Common Dialogs")]
	[SRDescription("DescriptionOpenFileDialog")]
	[ToolboxBitmap(typeof(System.Windows.Forms.Control), "OpenFileDialog.bmp")]
	public class OpenFileDialog : FileDialog
	{
		private bool _multiSelect = false;

		/// <summary>
		/// Initializes a new instance of the <see cref="OpenFileDialog"/> class.
		/// </summary>
		public OpenFileDialog()
		{
			// Open dialogs check existence by default, matching DefaultValue(true) on the override
			// and the value restored by Reset.
			this.CheckFileExists = true;
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="OpenFileDialog"/> class with a container.
		/// </summary>
		/// <param name="container">The container.</param>
		public OpenFileDialog(System.ComponentModel.IContainer container)
			: this()
		{
			if (container == null) throw new ArgumentNullException("container");

			container.Add(this);
		}

		/// <summary>
		/// Gets or sets a value indicating whether the dialog box displays a warning if the user specifies a file name that does not exist.
		/// </summary>
		/// <returns>
		/// true if the dialog box displays a warning if the user specifies a file name that does not exist; otherwise, false. The default value is true.
		/// </returns>
		[DefaultValue(true)]
		[SRDescription("OFDcheckFileExistsDescr")]
		public override bool CheckFileExists
		{
			get { return base.CheckFileExists; }
			set { base.CheckFileExists = value; }
		}

		/// <summary>
		/// Gets or sets a value indicating whether the dialog box allows multiple files to be selected.
		/// </summary>
		/// <returns>
		/// true if the dialog box allows multiple files to be selected; otherwise, false. The default value is false.
		/// </returns>
		[SRCategory("CatBehavior")]
		[DefaultValue(false)]
		[SRDescription("OFDmultiSelectDescr")]
		public bool Multiselect
		{
			get { return this._multiSelect; }
			set { this._multiSelect = value; }
		}

		/// <summary>
		/// Gets the file name and extension for the file selected in the dialog box.
		/// </summary>
		/// <returns>
		/// The file name and extension for the file selected in the dialog box.
		/// The file name does not include the path.
		/// </returns>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public string SafeFileName
		{
			// Only the last path segment is kept. With a backslash separator, "Docs\a.txt" gives
			// "a.txt".
			get { return Path.GetFileName(this.FileName); }
		}

		/// <summary>
		/// Gets the file names and extensions for all the selected files in the dialog box.
		/// </summary>
		/// <returns>
		/// An array that contains the file names and extensions for all the selected files in the dialog box.
		/// The file names do not include the path.
		/// </returns>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public string[] SafeFileNames
		{
			get
			{
				string[] fileNames = this.FileNames;
				// Null or empty FileNames gives an empty array, never null.
				if (fileNames == null || fileNames.Length == 0)
				{
					return new string[0];
				}
				string[] safeFileNames = new string[fileNames.Length];
				for (int i = 0; i < safeFileNames.Length; i++)
				{
					safeFileNames[i] = Path.GetFileName(fileNames[i]);
				}
				return safeFileNames;
			}
		}

		/// <summary>
		/// Opens a read-only <see cref="Stream"/> for the file selected in the dialog box.
		/// </summary>
		public Stream OpenFile()
		{
			var filePath = this.FileName;
			// An empty name is rejected before any root lookup.
			if (string.IsNullOrEmpty(filePath))
				throw new ArgumentNullException("FileName");

			// If no root claims the file, the method throws InvalidOperationException rather than
			// returning null.
			var provider = this.GetRoot(filePath);
			if (provider == null)
				throw new InvalidOperationException(SR.GetString("FileDialogFileNotFound", filePath));

			// FileMode.Open with FileAccess.Read requests read-only access and no creation mode.
			return provider.OpenFileStream(filePath, FileMode.Open, FileAccess.Read);
		}

		/// <summary>
		/// Resets the properties to their default values.
		/// </summary>
		public override void Reset()
		{
			// The base reset runs first, then CheckFileExists is put back to true, overriding
			// whatever default the base applied.
			base.Reset();

			this.Multiselect = false;
			this.CheckFileExists = true;
		}
	}
}
