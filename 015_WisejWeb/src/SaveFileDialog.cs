using System;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using Wisej.Base;
using Wisej.Core;

namespace Wisej.Web {

	/// <summary>
	/// Prompts the user to select a location for saving a file. Provides the user an interface 
	/// to browse the directory structure and select or enter the name of a file to save to.
	/// </summary>
	[ToolboxBitmap(typeof(System.Windows.Forms.SaveFileDialog))]
	[SRDescription("DescriptionSaveFileDialog")]
	public class SaveFileDialog : FileDialog {

		private bool _createPrompt;
		/// <summary>
		/// Overwrite confirmation is on by default, matching the DefaultValue attribute and Reset.
		/// </summary>
		private bool _overwritePrompt = true;

		public SaveFileDialog() {
		}

		public SaveFileDialog(IContainer container) : this() {
			if (container == null) { throw new ArgumentNullException("container"); }
			container.Add(this);
		}

		[DefaultValue(false)]
		[SRCategory("CatBehavior")]
		[SRDescription("SaveFileDialogCreatePrompt")]
		public bool CreatePrompt {
			get {
				return _createPrompt;
			}
			set {
				_createPrompt = value;
			}
		}
		[DefaultValue(true)]
		[SRCategory("CatBehavior")]
		[SRDescription("SaveFileDialogOverWritePrompt")]
		public bool OverwritePrompt {
			get {
				return _overwritePrompt;
			}
			set {
				_overwritePrompt = value;
			}
		}

		public override bool ProcessFileNames(string[] fileNames) {
			var result = base.ProcessFileNames(fileNames);
			// Base validation runs first; no prompt is shown for names it rejects.
			if (!result)
				return false;

			// Each name is checked in order and the first answer of No cancels the whole
			// selection, so later files are not prompted.
			if (CreatePrompt || OverwritePrompt) {
				foreach (var f in fileNames) {
					// Existence is tested through the root provider used by OpenFile, or with
					// File.Exists on the name as given when no provider matches.
					var provider = GetRoot(f);
					if (provider != null ? provider.Exists(f) : File.Exists(f)) {
						// It already exists.
						if (OverwritePrompt) {
							if (!PromptFileOverwrite(f))
								return false;
						}
					} else {
						// It doesn't already exist.
						if (CreatePrompt) {
							if (!PromptFileCreate(f))
								return false;
						}
					}
				}
			}

			return true;
		}

		/// <summary>
		/// Overridable so a subclass can replace the Yes/No message box; returning true accepts the
		/// file.
		/// </summary>
		protected virtual bool PromptFileOverwrite(string fileName) {
			return MessageBox.Show(Wisej.Base.SR.GetString("FileDialogOverwritePrompt", new object[] {
				fileName
			}), Title, MessageBoxButtons.YesNo, MessageBoxIcon.Warning) == DialogResult.Yes;
		}

		protected virtual bool PromptFileCreate(string fileName) {
			return MessageBox.Show(Wisej.Base.SR.GetString("FileDialogCreatePrompt", new object[] {
				fileName
			}), Title, MessageBoxButtons.YesNo, MessageBoxIcon.Warning) == DialogResult.Yes;
		}

		/// <summary>
		/// Opens the file selected by the user with read/write permission.
		/// </summary>
		public Stream OpenFile() {
			var fileName = FileName;
			if (string.IsNullOrEmpty(fileName)) {
				throw new ArgumentNullException("FileName");
			}
			var provider = GetRoot(fileName);
			if (provider == null) {
				throw new InvalidOperationException(
					Wisej.Base.SR.GetString("FileDialogFileNotFound",
					new object[] {
					fileName
					}));
			}
			// Create mode truncates an existing file to zero length or creates a new one, so
			// confirmation must come beforehand from ProcessFileNames.
			return provider.OpenFileStream(fileName, FileMode.Create, FileAccess.ReadWrite);
		}

		public override void Reset() {
			base.Reset();
			CreatePrompt = false;
			OverwritePrompt = true;
		}
	}
}
