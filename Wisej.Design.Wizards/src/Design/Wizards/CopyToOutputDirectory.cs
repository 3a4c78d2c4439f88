/*
 * A template wizard whose only work is in ProjectItemFinishedGenerating, which sets the
 * BuildAction and CopyToOutputDirectory properties of the generated item; the other IWizard
 * members are empty, and ShouldAddProjectItem returns true, so no item is filtered out.
 */
using EnvDTE;
using EnvDTE80;
using Microsoft.VisualStudio.TemplateWizard;
using Wisej.Design;
using System.Collections.Generic;
using System.Windows.Forms;

namespace Wisej.Design.Wizards
{
	/// <summary>
	/// Copies the file to the output directory.
	/// </summary>
	public class CopyToOutputDirectory : IWizard
	{
		public void ProjectItemFinishedGenerating(ProjectItem projectItem)
		{
			projectItem.Properties.Item("BuildAction").Value = 2;
			projectItem.Properties.Item("CopyToOutputDirectory").Value = 2;
		}

		#region Empty methods

		public bool ShouldAddProjectItem(string filePath)
		{
			return true;
		}

		public void BeforeOpeningFile(ProjectItem projectItem)
		{
		}

		public void ProjectFinishedGenerating(Project project)
		{
		}

		public void RunFinished()
		{
		}

		public void RunStarted(object automationObject, Dictionary<string, string> replacementsDictionary, WizardRunKind runKind, object[] customParams)
		{
		}

		#endregion
	}
}
