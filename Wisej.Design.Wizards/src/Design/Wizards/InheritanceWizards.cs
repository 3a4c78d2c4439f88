/*
 * Shows a picker of types derived from a fixed base type. It puts the chosen type's full name into
 * $baseclass$ and accepts items only after OK with a selection. Each subclass fixes the base type
 * through the internal constructor: Desktop, Form, Page or UserControl. Dialogs are cached per
 * base type in a static dictionary, so all wizards for one base type share a single dialog.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using EnvDTE;
using Microsoft.VisualStudio.TemplateWizard;

namespace Wisej.Design.Wizards {
    public abstract class InheritanceWizardBase : IWizard {
        public Type BaseType { get; private set; }
        /// <summary>
        /// Keyed by base type; an entry is created on first use and kept for the life of the
        /// process.
        /// </summary>
        private static Dictionary<Type, InheritancePickerUI> dialogs = new Dictionary<Type, InheritancePickerUI>();

        /// <summary>
        /// Starts at Cancel, so no item is added unless RunStarted reaches OK.
        /// </summary>
        DialogResult DialogResult = DialogResult.Cancel;

        /// <summary>
        /// Internal, so code outside this assembly must subclass to get a base type.
        /// </summary>
        internal InheritanceWizardBase(Type baseType) {
            this.BaseType = baseType;
        }

        public void RunStarted(object automationObject, Dictionary<string, string> replacementsDictionary, WizardRunKind runKind, object[] customParams) {
            
            // Reuses the dialog already built for this base type; otherwise creates one with
            // BaseType set and stores it.
            if (!dialogs.TryGetValue(this.BaseType, out var dialog)) {
                dialog = new InheritancePickerUI {
                    BaseType = this.BaseType
                };
                dialogs[this.BaseType] = dialog;
            }

            DialogResult = dialog.ShowDialog(automationObject);
            if (DialogResult == DialogResult.OK) {
                // OK without a selected type falls back to Cancel, so no item is generated while
                // $baseclass$ is still missing.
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

    /// <summary>
    /// Each of these subclasses only supplies its base type, so all the behaviour comes from
    /// InheritanceWizardBase.
    /// </summary>
    public class InheritedDesktopWizard : InheritanceWizardBase {
        public InheritedDesktopWizard() :
            base(typeof(Wisej.Web.Desktop)) {
        }
    }

    public class InheritedFormWizard : InheritanceWizardBase {
        public InheritedFormWizard() :
            base(typeof(Wisej.Web.Form)) {
        }
    }

    public class InheritedPageWizard : InheritanceWizardBase {
        public InheritedPageWizard() :
            base(typeof(Wisej.Web.Page)) {
        }
    }

    public class InheritedUserControlWizard : InheritanceWizardBase {
        public InheritedUserControlWizard() :
            base(typeof(Wisej.Web.UserControl)) {
        }
    }
}
