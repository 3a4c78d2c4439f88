using Wisej.Base;
using Wisej.Core;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.IO;
using System;

namespace Wisej.Web
{
	/// <summary>
	/// Represents a common dialog box that displays the directories on a computer and allows the user to create a new folder.
	/// </summary>
	[ApiCategory("Common Dialogs")]
	[SRDescription("DescriptionFolderBrowserDialog")]
	[DefaultProperty("SelectedPath")]
	[DefaultEvent("HelpRequest")]
	public class FolderBrowserDialog : CommonDialog
	{
		private const string _defaultDescription = "";
		private const string _defaultSelectedPath = "";
		private FileDialogRootCollection _roots = null;

		private bool _showHelp = false;

		// Fields that should be reinitialized to default values in Reset() method.
		private string _description = _defaultDescription;
		private string _selectedPath = _defaultSelectedPath;

		/// <summary>
		/// Initializes a new instance of the <see cref="FolderBrowserDialog"/> class.
		/// </summary>
		public FolderBrowserDialog()
			: base()
		{
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="FolderBrowserDialog"/> class with the specified roots.
		/// <para><note type="note">Use this constructor when you want to limit the browser's view of the file system to a specific directory.</note></para>
		/// </summary>
		/// <param name="roots">The <see cref="IFileSystemProvider"/>s to show in the browser.</param>
		/// <exception cref="ArgumentNullException">When <paramref name="roots"/> is null.</exception>
		public FolderBrowserDialog(IFileSystemProvider[] roots) : this()
		{
			// Checked before Roots is touched, so a null argument leaves no empty collection
			// behind.
			if (roots == null) throw new ArgumentNullException("roots");

			this.Roots.AddRange(roots);
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="FolderBrowserDialog"/> class with a container.
		/// </summary>
		/// <param name="container">The container.</param>
		public FolderBrowserDialog(System.ComponentModel.IContainer container)
			: base(container)
		{
		}

		/// <summary>
		/// Occurs when the <see cref="Roots"/> are loading the next folder.
		/// </summary>
		[SRDescription("CommonDialogLoadPath")]
		public event FileDialogLoadPathEventHandler LoadPath
		{
			add { Events.AddHandler("LoadPath", value); }
			remove { Events.RemoveHandler("LoadPath", value); }
		}

		/// <summary>
		/// Raises the <see cref="LoadPath"/> event.
		/// </summary>
		/// <param name="e">A <see cref="FileDialogLoadPathEventArgs"/> that contains the event data.</param>
		protected internal virtual void OnLoadPath(FileDialogLoadPathEventArgs e)
		{
			// The key must match the string used in add and remove, or handlers are never found.
			var onLoadPath = (FileDialogLoadPathEventHandler)Events["LoadPath"];

			// With no handler attached, folders load unchanged.
			onLoadPath?.Invoke(this, e);
		}

		/// <summary>
		/// Gets or sets a value indicating whether the dialog box includes a Help button.
		/// </summary>
		/// <value>
		/// <b>true</b> if the dialog box contains a Help button; otherwise, <b>false</b>. The default value is <b>false</b>.
		/// </value>
		[SRCategory("CatBehavior")]
		[DefaultValue(false)]
		[SRDescription("FDshowHelpDescr")]
		public virtual bool ShowHelp
		{
			get { return this._showHelp; }
			set { this._showHelp = value; }
		}

		/// <summary>
		/// Gets or sets the title to be displayed in the dialog box.
		/// </summary>
		/// <returns>
		/// The dialog-box title.
		/// </returns>
		[SRCategory("CatAppearance")]
		[DefaultValue("")]
		[Localizable(true)]
		[SRDescription("FDtitleDescr")]
		public override string Title
		{
			get { return base.Title; }
			set { base.Title = value; }
		}

		/// <summary>
		/// Gets or sets the description that appears above the directory tree.
		/// </summary>
		/// <returns>
		/// A description that appears above the directory tree.
		/// </returns>
		[SRCategory("CatAppearance")]
		[DefaultValue(_defaultDescription)]
		[SRDescription("FolderBrowserDialogDescription")]
		public virtual string Description
		{
			get { return this._description; }
			// Null is stored as the empty string, so the getter never returns null and the UI can
			// compare with "" directly.
			set { this._description = value ?? _defaultDescription; }
		}

		/// <summary>
		/// Gets or sets the folder that is initially selected in the dialog box.
		/// </summary>
		/// <returns>
		/// The folder that the dialog box displays as selected when it is first displayed. The default is an empty string.
		/// </returns>
		[SRCategory("CatBehavior")]
		[DefaultValue(_defaultSelectedPath)]
		[SRDescription("FolderBrowserDialogSelectedPath")]
		public virtual string SelectedPath
		{
			get { return this._selectedPath; }
			// Null is stored as the empty string, which the UI treats as "no initial selection".
			set { this._selectedPath = value ?? _defaultSelectedPath; }
		}

		/// <summary>
		/// Gets the collection of <see cref="IFileSystemProvider"/> providers to be shown in the file dialog.
		/// </summary>
		/// <value>
		/// The collection of <see cref="IFileSystemProvider"/> providers to be shown in the file dialog.
		/// </value>
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		public FileDialogRootCollection Roots
		{
			// The collection is created on first access and bound to this dialog, so Roots never
			// returns null.
			get { return this._roots ?? (this._roots = new FileDialogRootCollection(this)); }
		}

		/// <summary>
		/// Specifies a common dialog box.
		/// </summary>
		protected override Form CreateUI()
		{
			// A custom DialogTemplate must derive from Form and have a public constructor that
			// takes this dialog. Otherwise Activator.CreateInstance or the cast throws.
			Form form = this.DialogTemplate == null
				? new FolderBrowserDialogUI(this)
				: (Form)Activator.CreateInstance(this.DialogTemplate, this);

			// The form's Help button is routed to this dialog's HelpRequest through
			// OnHelpRequested. Every form created here gets its own subscription.
			form.HelpButtonClicked += Form_HelpButtonClicked;

			return form;
		}

		/// <summary>
		/// Handles the HelpButtonClicked event passed on from the Form to the FileDialog.
		/// </summary>
		private void Form_HelpButtonClicked(object sender, EventArgs e)
		{
			this.OnHelpRequested(e);
		}

		/// <summary>
		/// Returns the user selected folder name.
		/// </summary>
		internal void ProcessFolderName(string path)
		{
			// Receives the tree node's FullPath, whose segments are joined with a backslash.
			this.SelectedPath = path;
		}

		/// <summary>
		/// Resets the properties to their default values.
		/// </summary>
		public override void Reset()
		{
			// Roots and DialogTemplate are not touched, so providers added earlier survive a
			// Reset.
			this.Title = "";
			this.ShowHelp = false;
			this.Description = _defaultDescription;
			this.SelectedPath = _defaultSelectedPath;
		}

		/// <summary>
		/// Returns the <see cref="IFileSystemProvider"/> for the specified path.
		/// </summary>
		/// <param name="path">The path used to find the matching <see cref="IFileSystemProvider"/>.</param>
		/// <returns>
		/// The <see cref="IFileSystemProvider"/> for the given path or null if no match is found.
		/// </returns>
		public IFileSystemProvider GetRoot(string path)
		{
			if (!string.IsNullOrEmpty(path))
			{
				// Drop the last segment and add a trailing separator, so the match is done on the
				// containing folder. With a backslash separator, "Docs\Sub\a.txt" becomes
				// "Docs\Sub\". A name with no directory part becomes just the separator.
				path = Path.GetDirectoryName(path) + Path.DirectorySeparatorChar;
				foreach (var fileSystem in this.Roots)
				{
					// Roots are tried in collection order and the first one that contains the
					// folder wins, so the order of Roots decides which provider owns overlapping
					// paths.
					if (fileSystem.Contains(path))
						return fileSystem;
				}
			}

			// Null or empty paths, and paths that no root contains, both end here.
			return null;
		}

		/// <summary>
		/// Maps a virtual path to the absolute physical path for the matching root.
		/// </summary>
		/// <param name="folderPath">The path to resolve.</param>
		/// <returns>
		/// The absolute physical path corresponding to the specified folder path.
		/// </returns>
		public string MapPath(string folderPath)
		{
			return this.Roots.MapPath(folderPath);
		}

		/// <summary>
		/// Returns a string that represents the current object.
		/// </summary>
		/// <returns>
		/// A string that represents the current object.
		/// </returns>
		public override string ToString()
		{
			return base.ToString() + ": Title: " + this.Title + ", SelectedPath: " + this.SelectedPath;
		}
	}
}
