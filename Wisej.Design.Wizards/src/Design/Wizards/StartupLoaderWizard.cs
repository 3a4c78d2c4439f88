using System.Collections.Generic;
using System.Windows.Forms;
using EnvDTE;
using Microsoft.VisualStudio.TemplateWizard;

namespace Wisej.Design.Wizards {
    public class StartupLoaderWizard : IWizard {
        private DialogResult DialogResult = DialogResult.Cancel;

        private string templatePath;
        private string loaderFullPath;

        public void RunStarted(object automationObject, Dictionary<string, string> replacementsDictionary, WizardRunKind runKind, object[] customParams) {
            // get the template path and create an instance of the form that 
            // might show a screen that offers the user a choice of source.        
            this.templatePath = System.IO.Path.GetDirectoryName((string)customParams[0]);

            // customParams must hold at least one element, and the picker gets the folder of the
            // first one.
            using (var ui = new StartupLoaderWizardUI()) {
                this.DialogResult = ui.ShowDialog(automationObject, this.templatePath);
                if (this.DialogResult == DialogResult.OK) {
                    // loaderFullPath is set only on OK. On cancel ShouldAddProjectItem rejects
                    // every item, so the copy below never runs with a null path.
                    this.loaderFullPath = ui.LoaderFullPath;
                }
            }
        }

        public bool ShouldAddProjectItem(string filePath) {
            return this.DialogResult == DialogResult.OK;
        }

        public void BeforeOpeningFile(ProjectItem projectItem) {
        }

        public void ProjectFinishedGenerating(Project project) {
        }

        public void ProjectItemFinishedGenerating(ProjectItem projectItem) {
            // replace the generated file with the selected loader.
            var name = projectItem.Name;
            string fileName = (string)projectItem.Properties.Item("FullPath").Value;
            // Overwrites the file the template just generated with the chosen loader. The third
            // argument allows replacing the existing file.
            System.IO.File.Copy(this.loaderFullPath, fileName, true);
        }

        public void RunFinished() {
        }
    }
}
