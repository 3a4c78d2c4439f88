namespace Wisej.Web {
	using System;
	using System.ComponentModel;
	using System.ComponentModel.Design;
	using System.Diagnostics.CodeAnalysis;
	using System.Threading.Tasks;
	using Wisej.Base;
	using Wisej.Design;

	/// <summary>
	/// Provides a set of dialog boxes for use in selecting files, colors, fonts, and other common tasks.
	/// </summary>
	[ToolboxItem(true)]
	[ToolboxItemFilter("Wisej.Web")]
	[ApiCategory("Common Dialogs")]
	public abstract class CommonDialog : Component {

		/// <summary>
		/// Created on the first show and reused by later shows until Dispose.
		/// </summary>
		private Form dialogUI;

		private object _tag;
		private Type _dialogTemplate;
		private FormWindowState _windowState;

		/// <summary>
		/// Resets all dialog properties to their default values.
		/// </summary>
		public abstract void Reset();

		/// <summary>
		/// When overridden in a derived class, creates the user interface hosting 
		/// the content and returns it.
		/// </summary>
		/// <returns></returns>
		protected abstract Form CreateUI();

		private string _title = string.Empty;

		/// <summary>
		/// Initializes a new instance of the CommonDialog class.
		/// </summary>
		public CommonDialog() {
		}


		/// <summary>
		/// Initializes a new instance of the CommonDialog class.
		/// </summary>
		public CommonDialog(IContainer container) : this() {
			// A null container is rejected before registering, so the dialog is always disposed
			// with its container.
			if (container == null) {
				throw new ArgumentNullException("container");
			}

			container.Add(this);
		}

		/// <summary>
		/// Occurs when the user clicks on a Help button on a common dialog box.
		/// </summary>
		[SRDescription(nameof(SR.CommonDialogHelpRequested))]
		public event EventHandler HelpRequested {
			add => Events.AddHandler(nameof(HelpRequested), value);
			remove => Events.RemoveHandler(nameof(HelpRequested), value);
		}

		/// <summary>
		/// Raises the HelpRequested event.
		/// Calls the method used by the form to display the Help event handler of the form itself.
		/// </summary>
		protected virtual void OnHelpRequested(EventArgs e) {
			var handler = (EventHandler)Events[nameof(HelpRequested)];

			handler?.Invoke(this, e);
		}

		/// <summary>
		/// A string that can be set by a user for use as an identifier for wherever the dialog's 
		/// derived class is used.
		/// </summary>
		[Bindable(true)]
		[DefaultValue(null)]
		[Localizable(false)]
		[TypeConverter(typeof(StringConverter))]
		[SRCategory(nameof(SR.CatData))]
		[SRDescription(nameof(SR.ControlTagDescr))]
		public object Tag {
			get {
				return _tag;
			}

			set {
				_tag = value;
			}
		}

		/// <summary>
		/// The title of the common dialog box.
		/// </summary>
		[DefaultValue("")]
		[Localizable(true)]
		[SRCategory(nameof(SR.CatAppearance))]
		[SRDescription(nameof(SR.CommonDialogTitleDescr))]
		public virtual string Title {
			get {
				return _title;
			}

			set {
				// Null is stored as an empty string, so Title never returns null.
				_title = value ?? string.Empty;
			}
		}

		/// <summary>
		/// The type of the user interface container to be used for the UI.
		/// Must be a 0-arg constructable type that derives from Form and 
		/// implement a constructor that accepts the CommonDialog instance as argument.
		/// </summary>
		[ApiCategory("Common Dialogs")]
		[TypeConverter("Wisej.Design.CommonDialogTemplateTypeConverter, Wisej.Framework.Design, Version=3.0.0.0, Culture=neutral, PublicKeyToken=17bef35e11b84171")]
		[SRCategory(nameof(SR.CatAppearance))]
		[ResponsiveProperty()]
		[DefaultValue(null)]
		[SRDescription(nameof(SR.CommonDialogDialogTemplateDescr))]
		public virtual Type DialogTemplate {
			get {
				return _dialogTemplate;
			}

			set {
				_dialogTemplate = value;
			}
		}

		/// <summary>
		/// The window state of the hosting container.
		/// </summary>
		[DefaultValue(FormWindowState.Normal)]
		[SRCategory(nameof(SR.CatAppearance))]
		[SRDescription(nameof(SR.CommonDialogDialogWindowStateDescr))]
		[ResponsiveProperty()]
		public FormWindowState WindowState {
			get {
				return _windowState;
			}

			set {
				_windowState = value;
			}
		}

		/// <summary>
		/// Runs a common dialog box set as modal.
		/// </summary>
		public DialogResult ShowDialog()
			=> ShowDialog(null, null);

		/// <summary>
		/// Runs a common dialog box set as modal.
		/// </summary>
		public DialogResult ShowDialog(Action<DialogResult> onclose = null)
			=> ShowDialog(null, onclose);

		/// <summary>
		/// Runs a common dialog box with the specified owner.
		/// </summary>
		/// <param name="owner">The top-level window that will own the modal dialog box.</param>
		/// <returns></returns>
		public DialogResult ShowDialog(Form owner)
			=> ShowDialog(owner, null);

		/// <summary>
		/// Runs a common dialog box with the specified owner.
		/// </summary>
		/// <param name="owner">The top-level window that will own the modal dialog box.</param>
		/// <returns></returns>
		public DialogResult ShowDialog(Form owner, Action<DialogResult> onclose = null) {
			// CreateUI runs only once; later calls show the same form again with the state it had.
			if (this.dialogUI == null) {
				this.dialogUI = CreateUI();
			}

			Action<Form, DialogResult> block = null;
			if (onclose != null) {
				// Wraps the callback so it gets only the result, not the form.
				block = (Form f, DialogResult d) => onclose(d);
			}

			// A CreateUI that returns null counts as a cancelled dialog and shows nothing.
			if (this.dialogUI == null)
				return DialogResult.Cancel;

			return this.dialogUI.ShowDialog(owner, block);
		}

		/// <summary>
		/// Runs the dialog box without blocking the current thread.
		/// </summary>
		/// <param name="owner">The owner of the dialog.</param>
		public Task<DialogResult> ShowDialogAsync(Form owner = null) {
			if (this.dialogUI == null) {
				this.dialogUI = this.CreateUI();
			}

			// Same null rule as ShowDialog: a cancelled result, already completed.
			if (this.dialogUI == null)
				return Task.FromResult(DialogResult.Cancel);

			return this.dialogUI.ShowDialogAsync(owner);
		}


		/// <summary>
		/// Performs the necessary cleanup work associated with disposing of a common dialog box.
		/// </summary>
		/// <param name="disposing">true if Dispose was called; otherwise, false.</param>
		protected override void Dispose(bool disposing) {
			if (disposing) {
				// Clears the reference so a show after disposal builds a fresh form instead of
				// reusing the disposed one.
				dialogUI?.Dispose();
				dialogUI = null;
			}

			base.Dispose(disposing);
		}
	}
}
