/*
 * Runs the new-project wizard as the IDE would. Run hands RunStarted a null DTE and lets
 * IdeDouble.Answer act on the targets dialog once it shows modally. The chosen frameworks, docker
 * and viewport options come back as template replacements, and ShouldAddProjectItem then filters
 * template files such as the Dockerfile.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;
using Microsoft.VisualStudio.TemplateWizard;
using Wisej.Design.Wizards;
using Xunit;

namespace Wisej.Tests.Wizards
{
    // The new-project wizard as the IDE runs it: RunStarted shows the targets dialog, the user picks,
    // and the choices become the template's replacements.
    [Collection("Wizard dialogs")]
    public class StartupTargetsWizardTests
    {
        private static Dictionary<string, string> Run(StartupTargetsWizard wizard, Action<StartupTargetsWizardUI> user)
        {
            var replacements = new Dictionary<string, string>();
            // The DTE is null because this wizard is driven only by the dialog and the
            // replacements map.
            IdeDouble.Answer(user, () => wizard.RunStarted(null, replacements, WizardRunKind.AsNewProject, new object[0]));
            return replacements;
        }

        [Fact]
        public void Default_choices_target_the_newest_framework_without_docker()
        {
            var wizard = new StartupTargetsWizard();
            var replacements = Run(wizard, ui => IdeDouble.Click(ui, "buttonOK"));

            // Pressing OK untouched yields a single target, docker off and an empty viewport tag.
            Assert.Equal("net481", replacements["$targetframeworks$"]);
            Assert.Equal("false", replacements["$dockersupport$"]);
            Assert.Equal("", replacements["$viewportmetatag$"]);
            // With docker off the Dockerfile is dropped by its path, while other template files
            // are still added.
            Assert.False(wizard.ShouldAddProjectItem(@"C:\Templates\App\Dockerfile"));
            Assert.True(wizard.ShouldAddProjectItem(@"C:\Templates\App\Program.cs"));
        }

        [Fact]
        public void Installed_sdk_docker_and_viewport_choices_reach_the_template()
        {
            // one SDK band of .NET 8 twice and a .NET 6 SDK, which the dialog does not offer.
            var programFiles = Path.Combine(Path.GetTempPath(), "sdks-" + Guid.NewGuid().ToString("N"));
            foreach (var band in new[] { "6.0.100", "8.0.100", "8.0.204" })
                Directory.CreateDirectory(Path.Combine(Path.Combine(programFiles, "dotnet\\sdk"), band));
            // The wizard looks for installed SDKs through ProgramW6432, so it is pointed at the
            // temp tree; the variable is process-wide, which test parallelization being disabled
            // keeps from leaking into other tests.
            Environment.SetEnvironmentVariable("ProgramW6432", programFiles);
            try
            {
                var wizard = new StartupTargetsWizard();
                var replacements = Run(wizard, ui =>
                {
                    ((ComboBox)ui.Controls["comboBoxFramework"]).SelectedIndex = 1;
                    // The core list is built from the SDK folders just created, giving two
                    // entries.
                    Assert.Equal(2, ((ComboBox)ui.Controls["comboBoxCore"]).Items.Count);
                    IdeDouble.Check(ui, "checkBoxAddDocker");
                    IdeDouble.Check(ui, "checkBoxViewport");
                    IdeDouble.Click(ui, "buttonOK");
                });

                // Picking index 1 with the SDKs found yields these three targets joined with
                // semicolons.
                Assert.Equal("net48;net8.0-windows;net8.0", replacements["$targetframeworks$"]);
                Assert.Equal("true", replacements["$dockersupport$"]);
                Assert.StartsWith("<meta name=\"viewport\"", replacements["$viewportmetatag$"]);
                Assert.True(wizard.ShouldAddProjectItem(@"C:\Templates\App\Dockerfile"));
            }
            finally
            {
                // The variable is cleared and the temp tree deleted even when an assertion inside
                // the dialog failed.
                Environment.SetEnvironmentVariable("ProgramW6432", null);
                Directory.Delete(programFiles, true);
            }
        }

        [Fact]
        public void Cancel_stops_the_project()
        {
            // The user's part succeeds, so Answer has no failure to swallow and the cancellation
            // exception thrown by RunStarted reaches the caller.
            Assert.Throws<WizardCancelledException>(() => Run(new StartupTargetsWizard(), ui => IdeDouble.Click(ui, "buttonCancel")));
        }
    }
}
