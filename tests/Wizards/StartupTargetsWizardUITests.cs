using Wisej.Design.Wizards;
using Xunit;

namespace Wisej.Tests.Wizards
{
    public class StartupTargetsWizardUITests
    {
        [Fact]
        public void Loaded_dialog_targets_the_newest_framework_by_default()
        {
            using (var dialog = new StartupTargetsWizardUI())
            {
                dialog.Shown += (s, e) => dialog.Close();
                dialog.ShowDialog();

                Assert.True(dialog.AddNet48Support);
                Assert.Equal("net481", dialog.TargetFrameworks.Split(';')[0]);
            }
        }
    }
}
