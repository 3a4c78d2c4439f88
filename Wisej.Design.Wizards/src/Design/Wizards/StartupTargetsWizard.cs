/*
 * A Visual Studio template wizard that shows the options dialog before the project is generated
 * and aborts generation if the dialog is not accepted with OK. The choices reach the template as
 * replacement tokens. The Docker choice is also kept for ShouldAddProjectItem, which filters out
 * Dockerfile items. RunFinished then tidies the IDE through the DTE captured in RunStarted, with
 * each step in its own try so one failure does not skip the rest.
 */
using System;
using System.Collections.Generic;
using EnvDTE;
using Microsoft.VisualStudio.TemplateWizard;
using Microsoft.Win32;
using File = System.IO.File;

namespace Wisej.Design.Wizards
{
	public class StartupTargetsWizard : IWizard
	{
		private DTE dte;
		private string targetFrameworks;
		private bool addDockerSupport;
		private bool addViewportMetaTag;

		#region IWizard

		public void RunStarted(object automationObject, Dictionary<string, string> replacementsDictionary, WizardRunKind runKind, object[] customParams)
		{
			// Null when the automation object is not a DTE, in which case RunFinished does
			// nothing.
			this.dte = automationObject as DTE;

			using var ui = new StartupTargetsWizardUI();
			// WizardCancelledException tells Visual Studio to stop creating the project.
			if (ui.ShowDialog() != System.Windows.Forms.DialogResult.OK)
				throw new WizardCancelledException();

			this.targetFrameworks = ui.TargetFrameworks;
			this.addDockerSupport = ui.AddDockerSupport;
			this.addViewportMetaTag = ui.AddViewportMetaTag;

			replacementsDictionary["$targetframeworks$"] = this.targetFrameworks;
			replacementsDictionary["$dockersupport$"] = this.addDockerSupport ? "true" : "false";
			// The tag carries a trailing line break and indentation so the template line that
			// follows stays aligned. The empty string removes the placeholder entirely.
			replacementsDictionary["$viewportmetatag$"] = this.addViewportMetaTag ? "<meta name=\"viewport\" content=\"width=device-width, initial-scale = 1\">\r\n    " : "";
		}

		public void RunFinished()
		{
			if (this.dte != null)
			{
				// close all document windows except the solution explorer.
				try
				{
					foreach (Window window in this.dte.Windows)
					{
						// close all windows except the solution explorer.
						if (window.Type != vsWindowType.vsWindowTypeSolutionExplorer)
							window.Close(vsSaveChanges.vsSaveChangesNo);
					}
				}
				catch { }

				// force WebBrowser to run in IE11 compatibility mode instead of IE8.
				try
				{
					var keyName = @"Software\Microsoft\Internet Explorer\Main\FeatureControl\FEATURE_BROWSER_EMULATION";
					var key = Registry.CurrentUser.CreateSubKey(keyName);
					// The value is keyed by the process name devenv.exe, so it applies only to
					// Visual Studio.
					key.SetValue("devenv.exe", 11000, RegistryValueKind.DWord);
				}
				catch { }

				// open the Visual Studio Start page.
				try
				{
					VisualStudio.NavigateToStartPage(this.dte);
				}
				catch { }

				// open the Solution Explorer.
				try
				{
					this.dte.ExecuteCommand("View.SolutionExplorer", "");
				}
				catch { }
			}
		}

		public bool ShouldAddProjectItem(string filePath)
		{
			// Any path ending in "Dockerfile" is dropped unless Docker support was chosen, and
			// every other item is always added.
			if (filePath.EndsWith("Dockerfile") && !this.addDockerSupport)
				return false;

			return true;
		}

		/// <summary>
		/// IWizard requires these callbacks, and this wizard takes no action in them.
		/// </summary>
		public void BeforeOpeningFile(ProjectItem projectItem)
		{
		}

		public void ProjectFinishedGenerating(Project project)
		{
		}

		public void ProjectItemFinishedGenerating(ProjectItem projectItem)
		{
		}
		#endregion
	}
}
