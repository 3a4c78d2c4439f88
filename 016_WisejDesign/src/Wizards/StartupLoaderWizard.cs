using EnvDTE;
using EnvDTE80;
using Microsoft.VisualStudio.TemplateWizard;
using Wisej.Design;
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;

namespace Wisej.Design.Wizards
{
	/// <summary>
	/// Used for installer project to add a startup loader.
	/// </summary>
	public class StartupLoaderWizard : IWizard
	{
		String templatePath;
		String loaderFullPath = null;
		private DialogResult DialogResult = DialogResult.Cancel;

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
			// customParams[0] must be the template file path; its directory is where the dialog
			// looks.
			templatePath = Path.GetDirectoryName((string)customParams[0]);

			using(var dialog = new StartupLoaderWizardUI())
			{
				DialogResult = dialog.ShowDialog(automationObject, templatePath);
				// loaderFullPath stays null unless the user confirmed with OK.
				if(DialogResult == DialogResult.OK)
					loaderFullPath = dialog.LoaderFullPath;
			}
		}

		/// <summary>
		/// Determines whether should add project item.
		/// </summary>
		/// <param name="filePath">The file path of the item template.</param>
		/// <returns>True if the user has chosen a version, false otherwise.</returns>
		public bool ShouldAddProjectItem(string filePath)
		{
			// Because items are generated only after OK, ProjectItemFinishedGenerating runs with
			// loaderFullPath set.
			return DialogResult == DialogResult.OK;
		}

		/// <summary>
		/// Replaces the file of the new project item with the selected loader file.
		/// </summary>
		/// <param name="projectItem">The generated project item.</param>
		public void ProjectItemFinishedGenerating(ProjectItem projectItem)
		{
			var name = projectItem.Name;
			string path = projectItem.Properties.Item("FullPath").Value;
			// Overwrites the file generated from the template with the chosen loader, keeping the
			// item's name and path.
			System.IO.File.Copy(this.loaderFullPath, path, true);
		}

		#region Empty methods

		public void BeforeOpeningFile(ProjectItem projectItem)
		{
		}

		public void ProjectFinishedGenerating(Project project)
		{
		}

		public void RunFinished()
		{
		}

		#endregion
	}
}
