using Wisej.Base;
using Wisej.Core;
using System;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Drawing;

namespace Wisej.Web
{
	/// <summary>
	/// Represents a common dialog box that allows the user to specify a filename to save a file as.
	/// </summary>
	[ApiCategory("Common Dialogs")]
	[SRDescription("DescriptionSaveFileDialog")]
	[ToolboxBitmap(typeof(System.Windows.Forms.Control), "SaveFileDialog.bmp")]
	public class SaveFileDialog : FileDialog
	{
		private bool _createPrompt;
		/// <summary>
		/// By default the dialog asks before overwriting but not before creating. Reset restores
		/// both values.
		/// </summary>
		private bool _overwritePrompt = true;

		/// <summary>
		/// Initializes a new instance of the <see cref="SaveFileDialog"/> class.
		/// </summary>
		public SaveFileDialog()
		{
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="SaveFileDialog"/> class with a container.
		/// </summary>
		/// <param name="container">The container.</param>
		public SaveFileDialog(System.ComponentModel.IContainer container)
			: this()
		{
			if (container == null) throw new ArgumentNullException("container");

			container.Add(this);
		}

		/// <summary>
		/// Gets or sets a value indicating whether the dialog box prompts the user for permission to create a file if the user specifies a file that does not exist.
		/// </summary>
		/// <returns>
		/// true if the dialog box prompts the user before creating a file if the specified file does not exist; otherwise false. The default value is false.
		/// </returns>
		[SRCategory("CatBehavior")]
		[DefaultValue(false)]
		[SRDescription("SaveFileDialogCreatePrompt")]
		public bool CreatePrompt
		{
			get { return this._createPrompt; }
			set { this._createPrompt = value; }
		}

		/// <summary>
		/// Gets or sets a value indicating whether the Save As dialog box displays a warning if the user specifies a file name that already exists.
		/// </summary>
		/// <returns>
		/// true if the dialog box prompts the user for confirmation to overwrite a file if the specified file already exists; otherwise false. The default value is true.
		/// </returns>
		[SRCategory("CatBehavior")]
		[DefaultValue(true)]
		[SRDescription("SaveFileDialogOverWritePrompt")]
		public bool OverwritePrompt
		{
			get { return this._overwritePrompt; }
			set { this._overwritePrompt = value; }
		}

		/// <summary>
		/// Processes the results of the file save dialog.
		/// </summary>
		/// <param name="fileNames">A list of file names.</param>
		/// <returns>
		/// true if the file names are valid; otherwise, false.
		/// </returns>
		public override bool ProcessFileNames(string[] fileNames)
		{
			// The base validation runs first. The overwrite and create prompts are only shown for
			// names that pass it.
			if (!base.ProcessFileNames(fileNames))
				return false;

			// Check if any files will be overwritten by saving
			// if create prompt is specified and file doesn't exist, 
			// return false and fire cancel event
			// if prompt for overwrite and file exists, return false (fire cancel event)
			if (this.CreatePrompt || this.OverwritePrompt)
			{
				// Files are checked in order, and the first refusal returns false, so later files
				// get no prompt.
				foreach (string fileName in fileNames)
				{
					// Existence is tested through the root provider used by OpenFile, or with
					// File.Exists on the name as given when no provider matches.
					var provider = this.GetRoot(fileName);
					if (provider != null ? provider.Exists(fileName) : File.Exists(fileName))
					{
						// An existing file is accepted without a prompt when OverwritePrompt is
						// false. A missing file is accepted without a prompt when CreatePrompt is
						// false.
						if (this.OverwritePrompt && !this.PromptFileOverwrite(fileName))
							return false;
					}
					else if (this.CreatePrompt && !this.PromptFileCreate(fileName))
						return false;
				}
			}
			return true;
		}

		/// <summary>
		/// Prompts the user when the specified file already exists.
		/// </summary>
		/// <param name="fileName">The name of the file to prompt for overwriting.</param>
		/// <returns>
		/// True if the user confirms the overwriting of the existing file, otherwise false.
		/// </returns>
		protected virtual bool PromptFileOverwrite(string fileName)
		{
			var result = MessageBox.Show(
				SR.GetString("FileDialogOverwritePrompt", fileName),
				this.Title,
				MessageBoxButtons.YesNo,
				MessageBoxIcon.Warning);

			// Only Yes counts as consent. Any other result cancels the save.
			return result == DialogResult.Yes;
		}

		/// <summary>
		/// Requests confirmation from user for creating a non-existing file.
		/// </summary>
		/// <param name="fileName">The name of the file.</param>
		/// <returns>
		/// <b>true</b> if the user confirms to create a non-existing file, otherwise <b>false</b>.
		/// </returns>
		protected virtual bool PromptFileCreate(string fileName)
		{
			var result = MessageBox.Show(
				SR.GetString("FileDialogCreatePrompt", fileName),
				this.Title,
				MessageBoxButtons.YesNo,
				MessageBoxIcon.Warning);

			// Only Yes counts as consent to create the file.
			return result == DialogResult.Yes;
		}

		/// <summary>
		/// Creates a writable <see cref="Stream"/> for the file selected in the dialog box.
		/// </summary>
		public Stream OpenFile()
		{
			var filePath = this.FileName;
			// An empty name is rejected before any root lookup.
			if (string.IsNullOrEmpty(filePath))
				throw new ArgumentNullException("FileName");

			var provider = this.GetRoot(filePath);
			if (provider == null)
				throw new InvalidOperationException(SR.GetString("FileDialogFileNotFound", filePath));

			// FileMode.Create truncates an existing file or creates a new one, and the stream is
			// opened for both reading and writing.
			return provider.OpenFileStream(filePath, FileMode.Create, FileAccess.ReadWrite);
		}

		/// <summary>
		/// Resets the properties to their default values.
		/// </summary>
		public override void Reset()
		{
			// The base reset runs first, then the prompt flags are restored to their declared
			// defaults.
			base.Reset();

			this.CreatePrompt = false;
			this.OverwritePrompt = true;
		}
	}
}
