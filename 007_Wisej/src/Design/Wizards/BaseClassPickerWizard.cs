/*
 * Shows a base-class picker dialog when an item template runs, then passes the chosen type's full
 * name to the template as $baseclass$. The item is added only when the dialog ends with OK and a
 * type is selected. One dialog instance is kept in a static field and reused by every run in the
 * process.
 */
using System.Collections.Generic;
using System.Windows.Forms;
using EnvDTE;
using Microsoft.VisualStudio.TemplateWizard;

namespace Wisej.Design.Wizards {
    public class BaseClassPickerWizard : IWizard {
        /// <summary>
        /// Starts at Cancel, so ShouldAddProjectItem refuses the item unless RunStarted sets OK.
        /// </summary>
        DialogResult DialogResult = DialogResult.Cancel;

        /// <summary>
        /// Created on the first run and then shared by every wizard instance.
        /// </summary>
        private static BaseClassPickerUI dialog = null;

        public void RunStarted(object automationObject, Dictionary<string, string> replacementsDictionary, WizardRunKind runKind, object[] customParams) {
            if (dialog == null)
                dialog = new BaseClassPickerUI();

            DialogResult = dialog.ShowDialog(automationObject);
            if (DialogResult == DialogResult.OK) {
                // OK with no selection is turned into Cancel, so no item is generated while
                // $baseclass$ is still unset.
                if (dialog.SelectedType != null)
                    replacementsDictionary["$baseclass$"] = dialog.SelectedType.FullName;
                else
                    DialogResult = DialogResult.Cancel;
            }
        }

        public bool ShouldAddProjectItem(string filePath) {
            return DialogResult == DialogResult.OK;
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
