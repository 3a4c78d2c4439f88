/*
 * Shows the targets dialog modally and, from inside its loop, selects framework index 0 and
 * presses OK, records whether the dialog stayed open, then cancels.
 */
using System.Windows.Forms;
using Wisej.Design.Wizards;
using Xunit;

namespace Wisej.Tests.Wizards
{
    [Collection("Wizard dialogs")]
    public class StartupTargetsWizardUITests
    {
        [Fact]
        public void OK_without_any_framework_keeps_the_dialog_open()
        {
            using (var dialog = new StartupTargetsWizardUI())
            {
                var stillOpen = false;
                var result = DialogResult.None;
                IdeDouble.Answer<StartupTargetsWizardUI>(ui =>
                {
                    ((ComboBox)ui.Controls["comboBoxFramework"]).SelectedIndex = 0;
                    IdeDouble.Click(ui, "buttonOK");
                    // This is read right after the click; the modal loop is still running, so a
                    // visible dialog without an OK result means OK was refused.
                    stillOpen = ui.Visible && ui.DialogResult != DialogResult.OK;
                    IdeDouble.Click(ui, "buttonCancel");
                }, () => result = dialog.ShowDialog());

                // Only the Cancel click ends the dialog, so ShowDialog returns Cancel.
                Assert.Equal(DialogResult.Cancel, result);
                Assert.True(stillOpen);
            }
        }
    }
}
