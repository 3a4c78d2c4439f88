using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using Wisej.Base;

namespace Wisej.Web
{
	/// <summary>
	/// Provides the base class for all dialog boxes.
	/// </summary>
	[ToolboxItem(true)]
	[ToolboxItemFilter("Wisej.Web", ToolboxItemFilterType.Require)]
	public abstract class CommonDialog : Component
	{
		#region Fields

		Form dialogUI;
		string _title = String.Empty;
		Type _dialogTemplate;
		object _tag;

		#endregion
		#region Constructors

		/// <summary>
		/// Initializes a new instance of the CommonDialog class. 
		/// </summary>
		public CommonDialog() : base()
		{
		}

		/// <summary>
		/// Initializes a new instance of the CommonDialog class. 
		/// </summary>
		public CommonDialog(IContainer container) : this()
		{
			if (container == null)
			{
				throw new ArgumentNullException("container");
			}
			container.Add(this);
		}

		#endregion

		#region Events

		/// <summary>
		/// Occurs when the user clicks the Help button on a common dialog box. 
		/// </summary>
		[SRDescription(nameof(SR.CommonDialogHelpRequested))]
		public event EventHandler HelpRequested
		{
			add
			{
				Events.AddHandler(nameof(HelpRequested), value);
			}
			remove
			{
				Events.RemoveHandler(nameof(HelpRequested), value);
			}
		}

		/// <summary>
		/// Raises the <see cref="HelpRequested"/> event.
		/// </summary>
		protected virtual void OnHelpRequested(EventArgs e)
		{
			// Handlers are stored in the component's Events list under the event name, so a
			// subclass must use the same key to reach them.
			var handler = (EventHandler)Events[nameof(HelpRequested)];
			handler?.Invoke(this, e);
		}

		#endregion

		#region Properties 
		/// <summary>
		/// Gets or sets the text that appears in the title bar of the dialog box.
		/// </summary>
		[DefaultValue("")]
		[Localizable(true)]
		[SRCategory(nameof(SR.CatAppearance))]
		[SRDescription(nameof(SR.CommonDialogTitleDescr))]
		public virtual string Title
		{
			get
			{
				return _title;
			}
			set
			{
				// Null is stored as an empty string, so Title is never null.
				_title = value ?? string.Empty;
			}
		}

		/// <summary>
		/// Gets or sets the User Control to use to render this dialog box.
		/// </summary>
		[DefaultValue(null)]
		[SRCategory(nameof(SR.CatAppearance))]
		[SRDescription(nameof(SR.CommonDialogDialogTemplateDescr))]
		[TypeConverter("Wisej.Web.Design.CommonDialogTemplateTypeConverter, Wisej.Web.Design")]
		public virtual Type DialogTemplate
		{
			get
			{
				return _dialogTemplate;
			}
			set
			{
				_dialogTemplate = value;
			}
		}

		/// <summary>
		/// Gets or sets the object that contains data about the control.
		/// </summary>
		[SRCategory(nameof(SR.CatData))]
		[Localizable(false)]
		[Bindable(true)]
		[SRDescription(nameof(SR.ControlTagDescr))]
		[DefaultValue(null)]
		[TypeConverter(typeof(StringConverter))]
		public object Tag
		{
			get
			{
				return _tag;
			}
			set
			{
				_tag = value;
			}
		}

		#endregion

		#region Methods

		/// <summary>
		/// Resets all properties to their default values.
		/// </summary>
		public abstract void Reset();

		/// <summary>
		/// Creates the common dialog user interface.
		/// </summary>
		protected abstract Form CreateUI();

		/// <summary>
		/// Runs a common dialog box. 
		/// </summary>
		public DialogResult ShowDialog()
		{
			return this.ShowDialog(null);
		}

		/// <summary>
		/// Runs a common dialog box.
		/// </summary>
		public DialogResult ShowDialog(Form owner)
		{
			// The UI is built once and reused on later calls, so state left on the form carries
			// over between calls.
			if (this.dialogUI == null)
				this.dialogUI = this.CreateUI();

			// A CreateUI that returns null makes ShowDialog report Cancel without showing
			// anything.
			if (this.dialogUI == null)
				return DialogResult.Cancel;

			return this.dialogUI.ShowDialog(owner);
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				// The cached UI belongs to this dialog and is disposed with it.
				if (this.dialogUI != null)
					this.dialogUI.Dispose();
				this.dialogUI = null;
			}
			base.Dispose(disposing);
		}

		#endregion
	}
}
