/*
 * Runs the project wizards against automation doubles built by IdeDouble. PropertiesOf answers the
 * Properties indexer from a name map, and Value builds a Property that returns a fixed value and
 * hands any assignment to a callback. The first test feeds a DTE whose active project exposes an
 * assembly name; the second feeds a ProjectItem and records what the wizard writes into its
 * properties.
 */
using System;
using System.Collections.Generic;
using EnvDTE;
using Microsoft.VisualStudio.TemplateWizard;
using Wisej.Design.Wizards;
using Xunit;

namespace Wisej.Tests.Wizards
{
    // The wizards that read or set the IDE's project objects, run against automation objects that
    // answer as the IDE's do.
    public class ProjectItemWizardTests
    {
        private static EnvDTE.Properties PropertiesOf(Dictionary<string, Property> items)
        {
            // The indexer's first argument is the property name; a name missing from the map
            // throws KeyNotFoundException from the dictionary.
            return IdeDouble.Fake<EnvDTE.Properties>(new Dictionary<string, object> { ["Item"] = (Func<object[], object>)(a => items[(string)a[0]]) });
        }

        private static Property Value(object value, Action<object> set = null)
        {
            // The set callback runs only when the wizard assigns the value, so a property that is
            // only read can leave it null.
            return IdeDouble.Fake<Property>(new Dictionary<string, object>
            {
                ["get_Value"] = value,
                ["set_Value"] = (Func<object[], object>)(a => { set(a[0]); return null; })
            });
        }

        [Fact]
        public void Safe_project_name_is_the_assembly_name_of_the_active_project()
        {
            var project = IdeDouble.Fake<Project>(new Dictionary<string, object>
            {
                ["get_Properties"] = PropertiesOf(new Dictionary<string, Property> { ["AssemblyName"] = Value("MyApp.Web") })
            });
            // ActiveSolutionProjects is answered with an object array holding the one project, the
            // shape the IDE returns.
            var dte = IdeDouble.Fake<DTE>(new Dictionary<string, object> { ["get_ActiveSolutionProjects"] = new object[] { project } });
            var replacements = new Dictionary<string, string> { ["$safeprojectname$"] = "MyApp" };

            new ReplaceSafeProjectName().RunStarted(dte, replacements, WizardRunKind.AsNewItem, new object[0]);
            Assert.Equal("MyApp.Web", replacements["$safeprojectname$"]);

            // without the IDE's automation object the template engine's value stays.
            replacements["$safeprojectname$"] = "MyApp";
            // A plain object is not a DTE, so the wizard leaves the replacement it was given
            // untouched.
            new ReplaceSafeProjectName().RunStarted(new object(), replacements, WizardRunKind.AsNewItem, new object[0]);
            Assert.Equal("MyApp", replacements["$safeprojectname$"]);
        }

        [Fact]
        public void Generated_items_become_content_copied_to_the_output()
        {
            var set = new Dictionary<string, object>();
            var item = IdeDouble.Fake<ProjectItem>(new Dictionary<string, object>
            {
                ["get_Properties"] = PropertiesOf(new Dictionary<string, Property>
                {
                    ["BuildAction"] = Value(0, v => set["BuildAction"] = v),
                    ["CopyToOutputDirectory"] = Value(0, v => set["CopyToOutputDirectory"] = v)
                })
            });

            new CopyToOutputDirectory().ProjectItemFinishedGenerating(item);

            // Both properties start at 0 and the wizard must assign each the value 2; the map
            // stays empty if a setter is never called.
            Assert.Equal(2, set["BuildAction"]);
            Assert.Equal(2, set["CopyToOutputDirectory"]);
        }
    }
}
