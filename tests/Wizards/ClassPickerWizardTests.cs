using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using Microsoft.VisualStudio.TemplateWizard;
using Wisej.Design.Wizards;
using Xunit;

namespace Wisej.Tests.Wizards
{
    // The new-item wizards that ask for a base class, as the IDE runs them: RunStarted shows the class
    // picker over a solution without projects, the user picks, and the class becomes $baseclass$.
    [Collection("Wizard dialogs")]
    public class ClassPickerWizardTests
    {
        private static Dictionary<string, string> Run(IWizard wizard, Action<ListView> user, string button = "buttonOK")
        {
            var replacements = new Dictionary<string, string>();
            var dte = IdeDouble.Fake<EnvDTE.DTE>(new Dictionary<string, object>());
            // the IDE calls wizards on its UI thread, where the picker's awaits come back.
            var context = SynchronizationContext.Current;
            SynchronizationContext.SetSynchronizationContext(new UiThread());
            try
            {
                IdeDouble.Answer<ClassPickerDialogBase>(ui =>
                {
                    // the classes load in the background once the dialog is shown.
                    var list = (ListView)ui.Controls["listView"];
                    var deadline = DateTime.Now.AddSeconds(30);
                    while ((list.Items.Count == 0 || ui.Controls["pictureBoxLoader"].Visible) && DateTime.Now < deadline)
                        Application.DoEvents();
                    user(list);
                    IdeDouble.Click(ui, button);
                }, () => wizard.RunStarted(dte, replacements, WizardRunKind.AsNewItem, new object[0]));
            }
            finally
            {
                SynchronizationContext.SetSynchronizationContext(context);
            }
            return replacements;
        }

        private static void Pick(ListView list, string name)
        {
            list.Items.Cast<ListViewItem>().First(i => i.Text == name).Selected = true;
            Assert.Equal(name, ((ClassPickerDialogBase)list.FindForm()).SelectedType?.Name);
        }

        [Fact]
        public void Picked_base_class_becomes_baseclass()
        {
            var wizard = new BaseClassPickerWizard();
            var replacements = Run(wizard, list => Pick(list, "Button"));

            Assert.Equal("Wisej.Web.Button", replacements["$baseclass$"]);
            Assert.True(wizard.ShouldAddProjectItem("MyControl.cs"));
        }

        [Fact]
        public void Inherited_form_offers_forms_only()
        {
            var wizard = new InheritedFormWizard();
            var replacements = Run(wizard, list =>
            {
                Assert.All(list.Items.Cast<ListViewItem>(), i => Assert.True(typeof(Wisej.Web.Form).IsAssignableFrom((Type)i.Tag)));
                Pick(list, "Form");
            });

            Assert.Equal("Wisej.Web.Form", replacements["$baseclass$"]);
            Assert.True(wizard.ShouldAddProjectItem("MyForm.cs"));
        }

        [Fact]
        public void Cancel_adds_no_item()
        {
            var wizard = new InheritedUserControlWizard();
            var replacements = Run(wizard, list => Pick(list, "UserControl"), "buttonCancel");

            Assert.False(replacements.ContainsKey("$baseclass$"));
            Assert.False(wizard.ShouldAddProjectItem("MyView.cs"));
        }

        // Posts to the calling thread's message loop (Mono's WindowsFormsSynchronizationContext posts
        // to the thread that first used it, which need not be this test's).
        private class UiThread : SynchronizationContext
        {
            private readonly Control control = new Control();

            public UiThread() => this.control.CreateControl();

            public override void Post(SendOrPostCallback d, object state) => this.control.BeginInvoke(d, state);

            public override void Send(SendOrPostCallback d, object state) => this.control.Invoke(d, state);
        }
    }
}
