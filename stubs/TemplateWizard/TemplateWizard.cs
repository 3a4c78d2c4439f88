// Stand-in for the IDE's template wizard interface (IWizard, WizardRunKind, WizardCancelledException),
// which no package serves. It holds only what the template wizards implement and throw: the IDE (or an
// example playing its part) calls RunStarted, ShouldAddProjectItem, ProjectItemFinishedGenerating,
// BeforeOpeningFile, ProjectFinishedGenerating and RunFinished, in that order.
using System;
using System.Collections.Generic;
using EnvDTE;

namespace Microsoft.VisualStudio.TemplateWizard
{
    /// <summary>
    /// How the template is being run: as a new project, a new item or a multi-project template.
    /// </summary>
    public enum WizardRunKind
    {
        AsNewProject,
        AsNewItem,
        AsMultiProject
    }

    /// <summary>
    /// A custom step of a project or item template.
    /// </summary>
    public interface IWizard
    {
        /// <summary>
        /// Runs before the template is expanded; the wizard may change the replacement values.
        /// </summary>
        void RunStarted(object automationObject, Dictionary<string, string> replacementsDictionary, WizardRunKind runKind, object[] customParams);

        /// <summary>
        /// Asked for each file of the template; false leaves the file out.
        /// </summary>
        bool ShouldAddProjectItem(string filePath);

        void ProjectItemFinishedGenerating(ProjectItem projectItem);

        void BeforeOpeningFile(ProjectItem projectItem);

        void ProjectFinishedGenerating(Project project);

        /// <summary>
        /// Runs after every item was generated.
        /// </summary>
        void RunFinished();
    }

    /// <summary>
    /// Thrown from a wizard to stop the template run, as when the user cancels its dialog.
    /// </summary>
    public class WizardCancelledException : Exception
    {
        public WizardCancelledException()
            : base("The wizard was cancelled.")
        {
        }
    }
}
