using EnvDTE;
using EnvDTE80;
using Microsoft.VisualStudio.TemplateWizard;
using Wisej.Design;
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace Wisej.Design.Wizards
{
	/// <summary>
	/// Base class to inherit to create visual inheritance wizards.
	/// </summary>
	public abstract class InheritanceWizardBase : IWizard
	{
		/// <summary>
		/// Starts as Cancel, so no item is added unless RunStarted ended with OK and a selected
		/// type.
		/// </summary>
		private DialogResult DialogResult = DialogResult.Cancel;


		/// <summary>
		/// Gets the base type of the new control, the referenced control
		/// or component for delegation.
		/// </summary>
		public Type BaseType
		{
			get; private set;
		}

		/// <summary>
		/// One dialog per base type, shared by all wizard instances and kept for the life of the
		/// process, so each type's dialog keeps its own state.
		/// </summary>
		static Dictionary<Type, InheritancePickerUI> dialogs = new Dictionary<Type, InheritancePickerUI>();

		/// <summary>
		/// Initializes a new instance of the <see cref="InheritanceWizardBase"/> class.
		/// </summary>
		/// <param name="baseType"></param>
		internal InheritanceWizardBase(Type baseType)
		{
			// Fixed at construction; it selects the cached dialog and is the type the dialog
			// offers choices for.
			this.BaseType = baseType;
		}

		/// <summary>
		/// Fires before the item is added to the project.
		/// Instantiates the form to pick the item version.
		/// </summary>
		/// <param name="automationObject">The automation object.</param>
		/// <param name="replacementsDictionary">The replacements dictionary.</param>
		/// <param name="runKind">Kind of the run.</param>
		/// <param name="customParams">The custom parameters.</param>
		public void RunStarted(object automationObject, Dictionary<string, string> replacementsDictionary, WizardRunKind runKind, object[] customParams)
		{
			InheritancePickerUI dialog;

			// The dialog is created and cached only on the first run for this base type.
			if(!dialogs.TryGetValue(BaseType, out dialog))
			{
				dialog = new InheritancePickerUI
				{
					BaseType = this.BaseType
				};
				dialogs[BaseType] = dialog;
			}

			DialogResult = dialog.ShowDialog(automationObject);
			if(DialogResult == DialogResult.OK)
			{
				// OK with no selected type counts as a cancel, so no item is added and $baseclass$
				// is left unset.
				if(dialog.SelectedType != null)
					replacementsDictionary["$baseclass$"] = dialog.SelectedType.FullName;
				else
					DialogResult = DialogResult.Cancel;
			}
		}

		/// <summary>
		/// Determines whether should add project item.
		/// </summary>
		/// <param name="filePath">The file path of the item template.</param>
		/// <returns>True if the user has chosen a version, false otherwise.</returns>
		public bool ShouldAddProjectItem(string filePath)
		{
			return DialogResult == DialogResult.OK;
		}

		#region Empty methods

		public void BeforeOpeningFile(ProjectItem projectItem)
		{
		}

		public void ProjectFinishedGenerating(Project project)
		{
		}

		public void ProjectItemFinishedGenerating(ProjectItem projectItem)
		{
		}

		public void RunFinished()
		{
		}

		#endregion
	}
}
