/*
 * After each project item is generated, sets that item's CopyToOutputDirectory property to the
 * unsigned value 2. Every item is accepted, and the other callbacks do nothing.
 */
using System.Collections.Generic;
using EnvDTE;
using Microsoft.VisualStudio.TemplateWizard;

namespace Wisej.Design.Wizards {
    // Copies the file to the output directory.
    public class CopyToOutputDirectory : IWizard {
        public void ProjectItemFinishedGenerating(ProjectItem projectItem) {
            // The value is passed as a uint (2u), not an int.
            projectItem.Properties.Item("CopyToOutputDirectory").Value = 2u;
        }
        public bool ShouldAddProjectItem(string filePath) {
            return true;
        }
        public void BeforeOpeningFile(ProjectItem projectItem) {
        }
        public void ProjectFinishedGenerating(Project project) {
        }
        public void RunFinished() {
        }
        public void RunStarted(object automationObject, Dictionary<string, string> replacementsDictionary, WizardRunKind runKind, object[] customParams) {
        }
    }
}
