namespace Wisej.Web {
	using System;
	using System.Collections.Generic;
	using System.ComponentModel;
	using System.Text;
	using Wisej.Core;
	using Wisej.Base;
	using System.Diagnostics.CodeAnalysis;

	/// <summary>
	/// Specifies the base class used for displaying dialog boxes.
	/// </summary>
	[DefaultProperty(nameof(Title))]
	[DefaultEvent(nameof(FileOk))]
	[ApiCategory("Common Dialogs")]
	[SuppressMessage("Microsoft.Naming", "CA1720:IdentifiersShouldNotContainTypeNames", MessageId = "file", Justification = "Following WinForms's naming convention.")]
	public abstract class FileDialog : CommonDialog {

		#region Fields

		/// <summary>
		/// Made lazily by Roots, so a dialog that never uses roots allocates no collection.
		/// </summary>
		private FileDialogRootCollection _roots;
		private bool _checkFileExists;
		private bool _showHelp;
		private bool _addExtension = true;

		private string _defaultExtension = "";
		private string _fileName = "";
		private string[] _fileNames = new string[0];
		private string _filter = "";

		private int _filterIndex = 1;
		private string _initialDirectory = "";

		#endregion

		/// <summary>
		/// Initializes a new instance of the FileDialog class.
		/// </summary>
		public FileDialog() {
		}

		/// <summary>
		/// Initializes a new instance of the FileDialog class.
		/// </summary>
		public FileDialog(IFileSystemProvider[] roots) {
			// The roots array may not be null; elements are added as given.
			if (roots == null) {
				throw new ArgumentNullException("roots");
			}

			this.Roots.AddRange(roots);
		}

		/// <summary>
		/// Initializes a new instance of the FileDialog class.
		/// </summary>
		public FileDialog(IContainer container) : base(container) {
		}

		#region Events

		/// <summary>
		/// Occurs when the user clicks on the Open or Save button on a file dialog box.
		/// </summary>
		[SRDescription(nameof(SR.FDfileOkDescr))]
		public event CancelEventHandler FileOk {
			add => Events.AddHandler(nameof(FileOk), value);
			remove => Events.RemoveHandler(nameof(FileOk), value);
		}

		/// <summary>
		/// Raises the FileOk event.
		/// </summary>
		protected virtual void OnFileOk(CancelEventArgs e) {
			var handler = (CancelEventHandler)Events[nameof(FileOk)];
			handler?.Invoke(this, e);
		}

		/// <summary>
		/// Occurs right before the file dialog reads the contents of a directory.
		/// </summary>
		[SRDescription(nameof(SR.CommonDialogLoadPath))]
		public event FileDialogLoadPathEventHandler LoadPath {
			add => Events.AddHandler(nameof(LoadPath), value);
			remove => Events.RemoveHandler(nameof(LoadPath), value);
		}

		/// <summary>
		/// Raises the LoadPath event.
		/// </summary>
		protected internal virtual void OnLoadPath(FileDialogLoadPathEventArgs e) {
			var handler = (FileDialogLoadPathEventHandler)Events[nameof(LoadPath)];
			handler?.Invoke(this, e);
		}

		#endregion

		#region Properties

		/// <summary>
		/// The collection of file system sources.
		/// </summary>
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		public FileDialogRootCollection Roots {
			get {
				// Creates the collection on first access and keeps it, so all callers share one
				// instance.
				return this._roots = this._roots ?? new FileDialogRootCollection(this);
			}
		}

		/// <summary>
		/// Indicates whether the dialog captures the file extensions automatically 
		/// if not typed by the user. Default true.
		/// </summary>
		[DefaultValue(true)]
		[SRCategory(nameof(SR.CatBehavior))]
		[SRDescription(nameof(SR.FDaddExtensionDescr))]
		public bool AddExtension {
			get {
				return this._addExtension;
			}

			set {
				this._addExtension = value;
			}
		}

		/// <summary>
		/// The value returned by the CheckFileExists property.
		/// </summary>
		[DefaultValue(false)]
		[SRCategory(nameof(SR.CatBehavior))]
		[SRDescription(nameof(SR.FDcheckFileExistsDescr))]
		public virtual bool CheckFileExists {
			get {
				return this._checkFileExists;
			}

			set {
				this._checkFileExists = value;
			}
		}

		/// <summary>
		/// The default file name extension.
		/// </summary>
		[DefaultValue("")]
		[SRCategory(nameof(SR.CatBehavior))]
		[SRDescription(nameof(SR.FDdefaultExtDescr))]
		public virtual string DefaultExtension {
			get {
				return this._defaultExtension;
			}

			set {
				this._defaultExtension = value ?? "";
			}
		}

		/// <summary>
		/// A string containing the file name selected in the file dialog box.
		/// </summary>
		[DefaultValue("")]
		[SRCategory(nameof(SR.CatData))]
		[SRDescription(nameof(SR.FDfileNameDescr))]
		public string FileName {
			get {
				return this._fileName;
			}

			set {
				this._fileName = value ?? "";
			}
		}

		/// <summary>
		/// Returns the file system that contains the selected file.
		/// </summary>
		[Browsable(false)]
		public IFileSystemProvider FileSystem {
			get {
				// Null when FileName is empty or no root contains it.
				return this.GetRoot(FileName);
			}
		}

		/// <summary>
		/// An array of strings containing the file names of all selected 
		/// files in the dialog box.
		/// </summary>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[SRDescription(nameof(SR.FDFileNamesDescr))]
		public string[] FileNames {
			get {
				return this._fileNames;
			}

			set {
				// Null becomes an empty array, so callers can read Length without a null check.
				this._fileNames = value ?? new string[0];
			}
		}

		/// <summary>
		/// The current file name filter string, which determines the choices that appear in the 
		/// "Save as file type" or "Files of type" box in the dialog box.
		/// </summary>
		[DefaultValue("")]
		[Localizable(true)]
		[SRCategory(nameof(SR.CatBehavior))]
		[SRDescription(nameof(SR.FDfilterDescr))]
		public string Filter {
			get {
				return this._filter;
			}

			set {
				this._filter = value ?? "";
			}
		}

		/// <summary>
		/// The index of the filter currently selected in the file dialog box.
		/// </summary>
		[DefaultValue(1)]
		[SRCategory(nameof(SR.CatBehavior))]
		[SRDescription(nameof(SR.FDfilterIndexDescr))]
		public int FilterIndex {
			get {
				return this._filterIndex;
			}

			set {
				this._filterIndex = value;
			}
		}

		/// <summary>
		/// The initial directory displayed by the file dialog box.
		/// The path can be relative to the webapp directory (e.g.: "home" or "home/downloads") or absolute (e.g.: "filesystem://myroot/downloads").
		/// </summary>
		[DefaultValue("")]
		[SRCategory(nameof(SR.CatData))]
		[SRDescription(nameof(SR.FDinitialDirDescr))]
		public virtual string InitialDirectory {
			get {
				return this._initialDirectory;
			}

			set {
				this._initialDirectory = value ?? "";
			}
		}

		/// <summary>
		/// The value returned by the ShowHelp property.
		/// </summary>
		[DefaultValue(false)]
		[SRCategory(nameof(SR.CatBehavior))]
		[SRDescription(nameof(SR.FDshowHelpDescr))]
		public virtual bool ShowHelp {
			get {
				return this._showHelp;
			}

			set {
				this._showHelp = value;
			}
		}

		/// <summary>
		/// The file, save, or open dialog box title.
		/// </summary>
		[DefaultValue("")]
		[Localizable(true)]
		[SRCategory(nameof(SR.CatAppearance))]
		[SRDescription(nameof(SR.FDtitleDescr))]
		public override string Title {
			get {
				return base.Title;
			}

			set {
				base.Title = value;
			}
		}

		#endregion

		/// <summary>
		/// Called by the dialog to make additional actions and changes to the fileNames parameters.
		/// Override ProcessFileNames to provide validation against the filter, change and/or remove the 
		/// file names captured from the user.
		/// </summary>
		/// <param name="fileNames">Array of captured file names to process.</param>
		public virtual bool ProcessFileNames(string[] fileNames) {
			// Null or empty input is accepted without change, and FileName and FileNames keep
			// their previous values.
			if (fileNames == null || fileNames.Length == 0) {

				return true;
			}

			var names = fileNames;
			var firstName = names.Length > 0 ? names[0] : string.Empty;

			// process the captured names.
			if (this.CheckFileExists && names.Length > 0) {
				// Stops at the first missing file after one prompt; no names are stored, so the
				// earlier selection stays.
				foreach (var path in names) {
					var root = this.GetRoot(path);
					// A path that no root contains counts as missing.
					if (root == null || !root.Exists(path)) {
						this.PromptFileNotFound(path);
						return false;
					}
				}
			}

			// FileName is set to the first entry, so a multiple selection reports its first item
			// there.
			this.FileNames = names;
			this.FileName = firstName;

			return true;
		}

		/// <summary>
		/// Prompts the used when one of the file names doesn't exist.
		/// </summary>
		/// <param name="fileName"></param>
		protected virtual void PromptFileNotFound(string fileName) {
			MessageBox.Show(SR.GetString(nameof(SR.FileDialogFileNotFound), fileName), this.Title, MessageBoxButtons.OK, MessageBoxIcon.Warning);
		}

		/// <summary>
		/// Returns the matching root filesystem for the specified path.
		/// </summary>
		public IFileSystemProvider GetRoot(string path) {
			if (!string.IsNullOrEmpty(path)) {
				// Roots are searched in order and the first that contains the path wins, so order
				// matters when roots overlap.
				foreach (var root in this.Roots) {
					if (root.Contains(path)) {
						return root;
					}
				}
			}

			return null;
		}

		/// <summary>
		/// Returns the physical path for the specified FileSystem file.
		/// </summary>
		/// <param name="filePath"></param>
		/// <returns></returns>
		public string MapPath(string filePath) {
			return this.Roots.MapPath(filePath);
		}

		protected override Form CreateUI() {
			// A template type must have a constructor that takes this dialog; otherwise Activator
			// throws here.
			var form = this.DialogTemplate == null ? new FileDialogUI(this) : (Form)Activator.CreateInstance(this.DialogTemplate, this);

			// used by the form to apply the validation rules for FileOk.
			form.FormClosing += this.Form_FormClosing;
			form.HelpButtonClicked += this.Form_HelpButtonClicked;

			return form;
		}

		private void Form_HelpButtonClicked(object sender, EventArgs e) {
			OnHelpRequested(e);
		}

		private void Form_FormClosing(object sender, FormClosingEventArgs e) {
			var form = (Form)sender;

			// FileOk runs only for an OK close; a handler that cancels keeps the form open.
			if (form.DialogResult == DialogResult.OK) {
				var args = new CancelEventArgs();
				this.OnFileOk(args);
				e.Cancel = args.Cancel;
			}
		}

		#region Methods

		/// <summary>
		/// Resets all dialog box options to their default values.
		/// </summary>
		public override void Reset() {
			// Roots, DialogTemplate, WindowState and Tag are not reset here.
			this.Title = "";
			this.ShowHelp = false;
			this.InitialDirectory = "";

			this.Filter = "";
			this.FilterIndex = 1;
			this.FileNames = new string[0];
			this.FileName = "";
			this.AddExtension = true;
			this.DefaultExtension = "";
			this.CheckFileExists = false;
		}

		#endregion

		/// <summary>
		/// Returns a string representation for this control.
		/// </summary>
		/// <returns>A string representation for this control.</returns>
		public override string ToString() {

			return base.ToString() + ": Title: " + this.Title + ", FileName: " + this.FileName;
		}
	}
}
