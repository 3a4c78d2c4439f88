using System.Drawing.Design;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Design;
using System;
using System.IO;
using Wisej.Base;
using Wisej.Core;

namespace Wisej.Web
{
	/// <summary>
	/// Serves as the base class for the <see cref="OpenFileDialog"/> and  <see cref="SaveFileDialog"/> classes. 
	/// This class cannot be instantiated. Therefore, you cannot add a FileDialog to a Form in the designer.
	/// </summary>
	[DefaultEvent(nameof(FileOk))]
	[DefaultProperty(nameof(FileName))]
	public abstract class FileDialog : CommonDialog
	{
		#region Constructors

		/// <summary>
		/// Initializes a new instance of the FileDialog class. 
		/// </summary>
		public FileDialog()
		{
		}

		/// <summary>
		/// Initializes a new instance of the FileDialog class. 
		/// </summary>
		public FileDialog(IContainer container) : this()
		{
			if (container == null)
				throw new ArgumentNullException(nameof(container));

			container.Add(this);
		}

		#endregion

		#region Events

		[SRDescription(nameof(SR.FDfileOkDescr))]
		public event CancelEventHandler FileOk
		{
			add
			{
				Events.AddHandler(nameof(FileOk), value);
			}
			remove
			{
				Events.RemoveHandler(nameof(FileOk), value);
			}
		}

		protected virtual void OnFileOk(CancelEventArgs e)
		{
			var handler = (CancelEventHandler)Events[nameof(FileOk)];
			handler?.Invoke(this, e);
		}

		#endregion

		#region Fields

		private FileDialogRootCollection _roots;
		private bool _addExtension = true;

		private string _defaultExtension = "";

		private string _fileName = "";
		private string[] _fileNames = new string[] { };
		private string _filter = "";
		private int _filterIndex = 1;
		private string _initialDirectory = "";
		private bool _checkFileExists = false;
		private bool _showHelp;

		#endregion

		#region Properties

		/// <summary>
		/// Gets the list of file system providers to be used on the client-side.
		/// </summary>
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		public FileDialogRootCollection Roots
		{
			get
			{
				// Created on first access and owned by this dialog.
				return this._roots ?? (this._roots = new FileDialogRootCollection(this));
			}
		}

		/// <summary>
		/// Gets or sets a value indicating whether the dialog box automatically adds an extension to a file name if the user omits the extension.
		/// </summary>
		[DefaultValue(true)]
		[SRCategory(nameof(SR.CatBehavior))]
		[SRDescription(nameof(SR.FDaddExtensionDescr))]
		public bool AddExtension
		{
			get
			{
				return this._addExtension;
			}
			set
			{
				this._addExtension = value;
			}
		}

		/// <summary>
		/// Gets or sets a value indicating whether the dialog box displays a warning if the user specifies a file name that does not exist. 
		/// </summary>
		[DefaultValue(false)]
		[SRCategory(nameof(SR.CatBehavior))]
		[SRDescription(nameof(SR.FDcheckFileExistsDescr))]
		public virtual bool CheckFileExists
		{
			get
			{
				return _checkFileExists;
			}
			set
			{
				_checkFileExists = value;
			}
		}

		/// <summary>
		/// Gets or sets the default file name extension.
		/// </summary>
		[DefaultValue("")]
		[SRCategory(nameof(SR.CatBehavior))]
		[SRDescription(nameof(SR.FDdefaultExtDescr))]
		public virtual string DefaultExtension
		{
			get
			{
				return this._defaultExtension;
			}
			set
			{
				this._defaultExtension = value ?? "";
			}
		}

		/// <summary>
		/// Gets or sets a string containing the file name selected in the file dialog box. 
		/// </summary>
		[DefaultValue("")]
		[SRCategory(nameof(SR.CatData))]
		[SRDescription(nameof(SR.FDfileNameDescr))]
		public string FileName
		{
			get
			{
				return this._fileName;
			}
			set
			{
				this._fileName = value ?? "";
			}
		}

		/// <summary>
		/// Gets the first <see cref="FileSystemProvider"/> that matches the selected file name.
		/// </summary>
		[Browsable(false)]
		public IFileSystemProvider FileSystem
		{
			get
			{
				return this.GetRoot(this.FileName);
			}
		}

		/// <summary>
		/// Gets or sets a string containing the file names selected in the file dialog box. 
		/// </summary>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[SRDescription(nameof(SR.FDFileNamesDescr))]
		public string[] FileNames
		{
			get
			{
				return this._fileNames;
			}
			set
			{
				this._fileNames = value ?? new string[0];
			}
		}

		/// <summary>
		/// Gets or sets the current file name filter string, which determines the choices that appear in the "Save as file type" or "Files of type" box in the dialog box. 
		/// </summary>
		[DefaultValue("")]
		[Localizable(true)]
		[SRCategory(nameof(SR.CatBehavior))]
		[SRDescription(nameof(SR.FDfilterDescr))]
		public string Filter
		{
			get
			{
				return this._filter;
			}
			set
			{
				this._filter = value ?? "";
			}
		}

		/// <summary>
		/// Gets or sets the index of the filter currently selected in the file dialog box.
		/// </summary>
		[DefaultValue(1)]
		[SRCategory(nameof(SR.CatBehavior))]
		[SRDescription(nameof(SR.FDfilterIndexDescr))]
		public int FilterIndex
		{
			get
			{
				return this._filterIndex;
			}
			set
			{
				this._filterIndex = value;
			}
		}

		/// <summary>
		/// Gets or sets the initial directory displayed by the file dialog box.
		/// </summary>
		[DefaultValue("")]
		[SRCategory(nameof(SR.CatData))]
		[SRDescription(nameof(SR.FDinitialDirDescr))]
		public virtual string InitialDirectory
		{
			get
			{
				return this._initialDirectory;
			}
			set
			{
				this._initialDirectory = value ?? "";
			}
		}

		/// <summary>
		/// Gets or sets a value indicating whether the dialog box includes a Help button. 
		/// </summary>
		[DefaultValue(false)]
		[SRCategory(nameof(SR.CatBehavior))]
		[SRDescription(nameof(SR.FDshowHelpDescr))]
		public virtual bool ShowHelp
		{
			get
			{
				return this._showHelp;
			}
			set
			{
				this._showHelp = value;
			}
		}
		/// <summary>
		/// Gets or sets the file dialog box title.
		/// </summary>
		[DefaultValue("")]
		[Localizable(true)]
		[SRCategory(nameof(SR.CatAppearance))]
		[SRDescription(nameof(SR.FDtitleDescr))]
		public override string Title
		{
			get
			{
				return base.Title;
			}
			set
			{
				base.Title = value;
			}
		}

		#endregion
		#region Methods
		/// <summary>
		/// Processes and validates the file names selected by the user.
		/// </summary>
		public virtual bool ProcessFileNames(string[] fileNames)
		{
			// An empty or null selection is accepted without changing FileName or FileNames.
			if (fileNames == null || fileNames.Length == 0)
				return true;

			// Only the first name gets the default extension; FileNames keeps the names exactly as
			// given.
			string fileName = fileNames.Length > 0 ? fileNames[0] : string.Empty;

			// process the file name, extension and filters.
			if (this.AddExtension && !string.IsNullOrEmpty(fileName) && !string.IsNullOrEmpty(this.DefaultExtension) && !Path.HasExtension(fileName))
				fileName = Path.ChangeExtension(fileName, this.DefaultExtension);

			// check that the files exist.
			if (this.CheckFileExists)
			{
				// The first name with no matching root, or missing from its root, stops
				// processing; FileName and FileNames keep their earlier values.
				for (int i = 0; i < fileNames.Length; i++)
				{
					string name = i == 0 ? fileName : fileNames[i];
					var root = this.GetRoot(name);
					if (root == null || !root.Exists(name))
					{
						this.PromptFileNotFound(name);
						return false;
					}
				}
			}

			// save the client validated file names and names.
			this.FileNames = fileNames;
			this.FileName = fileName;

			return true;
		}

		/// <summary>
		/// Displays a warning when the specified file does not exist.
		/// </summary>
		protected virtual void PromptFileNotFound(string fileName)
		{
			MessageBox.Show(
				SR.GetString("FileDialogFileNotFound", fileName),
				this.Title,
				MessageBoxButtons.OK, MessageBoxIcon.Warning
			);
		}

		/// <summary>
		/// Roots are matched on the directory part of the name, in collection order, and the first
		/// root that contains it wins; an empty name gives null.
		/// </summary>
		protected IFileSystemProvider GetRoot(string fileName)
		{
			if (!string.IsNullOrEmpty(fileName))
			{
				var fileDirectory = Path.GetDirectoryName(fileName);
				foreach (var root in this.Roots)
				{
					if (root.Contains(fileDirectory))
						return root;
				}
			}

			return null;
		}

		/// <summary>
		/// Creates the common dialog user interface.
		/// </summary>
		protected override Form CreateUI()
		{
			// A custom template type must have a public constructor that takes this dialog as its
			// only argument.
			var form = this.DialogTemplate == null ?
				new FileDialogUI(this) :
				(Form)System.Activator.CreateInstance(this.DialogTemplate, this);

			// attach to form closed event.
			form.FormClosing += Form_FormClosing;

			return form;
		}

		/// <summary>
		/// Setting Cancel in a FileOk handler keeps the form open so the user can pick again.
		/// </summary>
		private void Form_FormClosing(object sender, FormClosingEventArgs e)
		{
			// raise the FileOk only when users clicks OK.
			if (((Form)sender).DialogResult == DialogResult.OK)
			{
				var eventArgs = new CancelEventArgs();
				this.OnFileOk(eventArgs);
				e.Cancel = eventArgs.Cancel;
			}
		}

		/// <summary>
		/// Resets all properties to their default values.
		/// </summary>
		public override void Reset()
		{
			Title = "";
			ShowHelp = false;
			InitialDirectory = "";
			Filter = "";
			FilterIndex = 1;
			// The Roots collection is not cleared by Reset.
			this.FileNames = new string[0];
			this.FileName = "";
			this.AddExtension = true;
			this.DefaultExtension = "";
			this.CheckFileExists = false;
		}

		/// <summary>
		/// Returns a representation of this dialog.
		/// </summary>
		public override string ToString()
		{
			return base.ToString() + ": Title: " + Title + ", FileName: " + this.FileName;
		}

		#endregion
	}

	/// <summary>
	/// Represents the collection of <see cref="FileSystemProvider"/> objects that a <see cref="FileDialog"/> object can access.
	/// </summary>
	[Editor("Wisej.Web.Design.FileDialogRootCollectionEditor, Wisej.Web.Design", typeof(UITypeEditor))]
	public class FileDialogRootCollection : List<IFileSystemProvider>
	{
		private FileDialog owner;

		internal FileDialogRootCollection(FileDialog owner)
		{
			this.owner = owner;
		}
	}
}
