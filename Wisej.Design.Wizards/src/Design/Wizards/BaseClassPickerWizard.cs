using EnvDTE;
using EnvDTE80;
using Microsoft.VisualStudio.TemplateWizard;
using Wisej.Design;
using System.Collections.Generic;
using System.Windows.Forms;

namespace Wisej.Design.Wizards
{
	/// <summary>
	/// Allows to select a base class for the new item.
	/// </summary>
	public class BaseClassPickerWizard : IWizard
	{
		private DialogResult DialogResult = DialogResult.Cancel;
		/// <summary>
		/// Static, so one dialog instance is reused by every run of this wizard and keeps its state
		/// between items.
		/// </summary>
		static BaseClassPickerUI dialog;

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
			if(dialog == null)
				dialog = new BaseClassPickerUI();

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
			// Starts as Cancel, so no item is added unless RunStarted ended with OK and a selected
			// type.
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
