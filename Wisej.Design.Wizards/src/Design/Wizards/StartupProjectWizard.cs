using System;
using System.Collections.Generic;
using System.Windows.Forms;
using EnvDTE;
using Microsoft.Win32;
using Microsoft.VisualStudio.TemplateWizard;

namespace Wisej.Design.Wizards {
    /// <summary>
    /// This wizard post-processes things when a project is created from the template.
    /// </summary>
    public class StartupProjectWizard : IWizard {

        /// <summary>
        /// Captured in RunStarted and used only in RunFinished. It stays null when the automation
        /// object is not a DTE, and then RunFinished does nothing.
        /// </summary>
        private DTE dte;

        public void RunStarted(object automationObject, Dictionary<string, string> replacementsDictionary, WizardRunKind runKind, object[] customParams) {
            this.dte = automationObject as DTE;
        }

        public void RunFinished() {
            if (dte != null) {
                // Each cleanup step has its own empty catch, so a failure in one step never skips
                // the later ones.
                try {
                    // close all windows but let the Solution Explorer stay open.
                    // helps avoid any issue with the designer since it's the first time
                    // the user opens it and vs might still have a pending document 
                    // open that is not the project's designer.
                    foreach (Window window in this.dte.Windows) {
                        // Windows are closed without saving, so unsaved changes in them are
                        // discarded.
                        if (window.Type != vsWindowType.vsWindowTypeSolutionExplorer)
                            window.Close(vsSaveChanges.vsSaveChangesNo);
                    }
                } catch {
                }

                // Written under HKCU, so no elevation is needed. CreateSubKey also opens the key
                // when it already exists.
                try {
                    // always ensure that the browser control hosted in devenv.exe
                    // runs in IE11 emulation mode.
                    Registry.CurrentUser.CreateSubKey(
                        "Software\\Microsoft\\Internet Explorer\\Main\\FeatureControl\\FEATURE_BROWSER_EMULATION")
                        .SetValue("devenv.exe", 11000, RegistryValueKind.DWord);
                } catch {
                }

                try {
                    VisualStudio.NavigateToStartPage(dte);
                } catch {
                }

                try {
                    // Runs last so the Solution Explorer is shown after the windows were closed
                    // and the start page opened.
                    dte.ExecuteCommand("View.SolutionExplorer", "");
                } catch {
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
    }
}
