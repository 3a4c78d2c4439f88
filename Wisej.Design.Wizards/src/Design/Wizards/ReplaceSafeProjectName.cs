using System.Collections.Generic;
using System.Windows.Forms;
using EnvDTE;
using Microsoft.VisualStudio.TemplateWizard;

namespace Wisej.Design.Wizards {
    // Replaces the $safeprojectname$ parameter in the templates with the
    // assembly name of the active project, keeping the generated files
    // in sync with the actual assembly name.
    public class ReplaceSafeProjectName : IWizard {
        public void RunStarted(object automationObject, Dictionary<string, string> replacementsDictionary, WizardRunKind runKind, object[] customParams) {
            DTE dte = automationObject as DTE;
            if (dte != null) {
                // Only the first active project is used. With none, or when the automation object
                // is not a DTE, $safeprojectname$ keeps the value the template engine set.
                foreach (Project project in (System.Collections.IEnumerable)dte.ActiveSolutionProjects) {
                    // AssemblyName can differ from the project name: a project MyApp with
                    // AssemblyName MyApp.Web yields MyApp.Web.
                    replacementsDictionary["$safeprojectname$"] = (string)project.Properties.Item("AssemblyName").Value;
                    break;
                }
            }
        }

        public bool ShouldAddProjectItem(string filePath) {
            return true;
        }

        public void BeforeOpeningFile(ProjectItem projectItem) {
        }

        public void ProjectFinishedGenerating(Project project) {
        }

        public void ProjectItemFinishedGenerating(ProjectItem projectItem) {
        }

        public void RunFinished() {
        }
    }
}
