/*
 * Drives the theme builder's private members by reflection. Call looks methods up on the builder
 * type itself, so a null target reaches static ones, while Field and Run use the runtime type of
 * any target. Each test gets a new instance: the constructor writes Test.theme into a fresh temp
 * folder and forces the window handle, and Dispose disposes the builder and deletes the folder.
 * Open, Select, GridRoot and SaveAs chain in that order: load the theme, pick a tree node, walk
 * the property grid, then write and reparse the JSON.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Wisej.Core;
using Wisej.License;
using Wisej.ThemeBuilder;
using Wisej.ThemeBuilder.Editors;
using Wisej.ThemeBuilder.Preview;
using Xunit;
using Builder = Wisej.ThemeBuilder.ThemeBuilder;

namespace Wisej.Tests.ThemeBuilder
{
    // The theme builder's jobs on its own main window, under Xvfb and without a licence: the check
    // refuses and closes the window; the editing jobs run on a window that was never shown.
    public class ThemeBuilderTests : IDisposable
    {
        /// <summary>
        /// A minimal theme: one colour, one font, one appearance with a default state whose
        /// backgroundColor names the colour "primary", and empty stylesheet rules.
        /// </summary>
        private const string ThemeJson = @"{
            ""name"": ""Test"",
            ""colors"": { ""primary"": ""#007bff"" },
            ""fonts"": { ""default"": { ""size"": 14, ""family"": [""Arial""] } },
            ""images"": { ""baseUrl"": """" },
            ""appearances"": {
                ""button"": { ""states"": { ""default"": { ""styles"": { ""backgroundColor"": ""primary"" }, ""properties"": {} } } }
            },
            ""stylesheet"": { ""rules"": [] }
        }";

        /// <summary>
        /// The "N" format gives 32 hex digits without hyphens, so each test instance writes into
        /// its own folder.
        /// </summary>
        private readonly string folder = Path.Combine(Path.GetTempPath(), "themes-" + Guid.NewGuid().ToString("N"));
        private readonly Builder builder = new Builder();

        public ThemeBuilderTests()
        {
            Directory.CreateDirectory(folder);
            File.WriteAllText(Path.Combine(folder, "Test.theme"), ThemeJson);
            // creating the window's handle sets up the theme folder and the default theme.
            var handle = builder.Handle;
        }

        public void Dispose()
        {
            builder.Dispose();
            Directory.Delete(folder, true);
        }

        /// <summary>
        /// Only non-public members are searched, so a public method name yields null here and the
        /// Invoke fails.
        /// </summary>
        private static object Call(object target, string name, params object[] args) =>
            typeof(Builder).GetMethod(name, BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Static).Invoke(target, args);

        private T Field<T>(string name) => Field<T>(builder, name);

        private static T Field<T>(object target, string name) =>
            (T)target.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(target);

        private static void Run(object target, string name, params object[] args) =>
            target.GetType().GetMethod(name, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(target, args);

        // Opens the test theme as the Open button does and shows it in the tree.
        private ClientTheme Open()
        {
            // LoadThemeFromFile is found on the builder type and invoked with a null target, so it
            // must be static.
            var theme = (ClientTheme)Call(null, "LoadThemeFromFile", Path.Combine(folder, "Test.theme"));
            // CurrentTheme is set through the type, so it is shared by every builder instance and
            // each Open replaces it before UpdateTheme refills the tree.
            Builder.CurrentTheme = theme;
            builder.UpdateTheme();
            return theme;
        }

        // Selects the tree node at the path, which shows it in the property grid.
        private ThemeTreeNode Select(string path)
        {
            TreeNodeCollection nodes = Field<ThemeTree>("themeTree").Nodes;
            TreeNode node = null;
            // Each path segment is looked up by node key one level deeper, e.g.
            // "Appearances/button/default" walks three levels; an unknown key gives a null node
            // and the next step throws.
            foreach (var name in path.Split('/'))
            {
                node = nodes[name];
                nodes = node.Nodes;
            }
            Field<ThemeTree>("themeTree").SelectedNode = node;
            return (ThemeTreeNode)node;
        }

        private GridItem GridRoot()
        {
            var item = Field<ThemeTreeProperties>("themeTreeProperties").SelectedGridItem;
            // The selected grid item can sit at any depth, so the walk climbs through Parent until
            // it reaches the root.
            while (item.Parent != null)
                item = item.Parent;
            return item;
        }

        private static GridItem Item(GridItem parent, string label) =>
            parent.GridItems.Cast<GridItem>().First(o => o.Label == label);

        private dynamic SaveAs(ClientTheme theme, string name)
        {
            // SaveTheme writes to the theme's own FilePath, so the path is set first; the file
            // name also becomes the saved name, as the test expecting "Saved" shows.
            theme.FilePath = Path.Combine(folder, name + ".theme");
            Call(builder, "SaveTheme", theme);
            // The file is read back and parsed so the assertions see exactly what was written, not
            // the in-memory theme.
            return WisejSerializer.Parse(File.ReadAllText(theme.FilePath));
        }

        [Fact]
        public void Without_a_licence_the_check_shows_the_registration_and_closing_it_closes_the_builder()
        {
            // Precondition: no licence is found for the builder assembly, so the check takes its
            // no-licence path.
            Assert.Null(LicenseManager.CheckLicense(null, typeof(Builder).Assembly));

            var closed = false;
            builder.FormClosed += (s, e) => closed = true;
            // what the window runs when it is shown.
            Call(builder, "CheckDeveloperLicense", false);
            // DoEvents lets the queued window messages run so the licence form is actually open
            // before it is searched for.
            Application.DoEvents();

            var licenseForm = Application.OpenForms.OfType<LicenseForm>().Single();
            Assert.Contains(licenseForm.Controls.Cast<Control>(), o => o is LicenseRegistrationPanel);

            // Closing the registration form with no licence closes the builder as well, which
            // FormClosed records once the messages are pumped.
            licenseForm.Close();
            Application.DoEvents();
            Assert.True(closed);
        }

        [Fact]
        public void While_the_licence_window_is_open_the_tree_and_tool_strip_take_no_input()
        {
            Call(builder, "CheckDeveloperLicense", false);
            Application.DoEvents();
            var licenseForm = Application.OpenForms.OfType<LicenseForm>().Single();

            Assert.False(Field<ThemeTree>("themeTree").Enabled);
            Assert.False(Field<ToolStrip>("toolStrip").Enabled);
            licenseForm.Close();
        }

        [Fact]
        public void A_colour_and_a_property_edited_in_the_grid_are_saved_as_json()
        {
            var theme = Open();

            Select("Colors");
            var primary = Item(GridRoot(), "primary");
            // The value is set through the property descriptor on the parent's value, the object
            // that owns the colour properties, as the grid does on edit.
            primary.PropertyDescriptor.SetValue(primary.Parent.Value, "#ff0000");

            Select("Appearances/button/default");
            // The value is typed text; "[1, 2]" for padding is saved as four entries, the last two
            // null.
            Call(builder, "AddNewProperty", Item(GridRoot(), "properties"), "padding", "[1, 2]");
            Call(builder, "AddNewStyle", Item(GridRoot(), "styles"), "opacity", "0.5");

            var json = SaveAs(theme, "Saved");

            Assert.Equal("Saved", (string)json.name);
            Assert.Equal("#ff0000", (string)json.colors.primary);
            var state = json.appearances.button.states["default"];
            // Parsed JSON numbers may arrive as integers or doubles, so each is converted to
            // double while nulls stay null.
            Assert.Equal(new object[] { 1.0, 2.0, null, null }, ((Array)state.properties.padding).Cast<object>().Select(o => o == null ? null : (object)Convert.ToDouble(o)));
            Assert.Equal(0.5, Convert.ToDouble(state.styles.opacity));
            // A successful save clears the builder's Modified flag.
            Assert.False(builder.Modified);
        }

        [Fact]
        public void Appearances_and_states_are_added_renamed_and_saved()
        {
            var theme = Open();

            // The typed text "My Button" is stored under the key "my-button" and kept as the
            // appearance's text, which is why the next call selects "Appearances/my-button".
            Call(builder, "AddNewElement", Select("Appearances"), "My Button", ThemePropertyType.Appearance);
            Call(builder, "AddNewElement", Select("Appearances/my-button"), "hovered", ThemePropertyType.State);

            var state = Select("Appearances/my-button/hovered");
            // The label-edit handler is called directly with a null sender; the new label "Pressed
            // Down" replaces the key "hovered" with "pressed-down".
            Call(builder, "themeTree_AfterLabelEdit", null, new NodeLabelEditEventArgs(state, "Pressed Down"));

            var json = SaveAs(theme, "Elements");
            var appearance = json.appearances["my-button"];
            Assert.Equal("My Button", (string)appearance.text);
            Assert.NotNull(appearance.states["pressed-down"]);
            Assert.Null(appearance.states["hovered"]);
        }

        [Fact]
        public void Typed_values_are_read_as_numbers_booleans_text_arrays_or_filled_groups()
        {
            // A null property passes no definition; otherwise the definition is taken from
            // ThemeUtils.Properties by name.
            object Translate(string text, string property) =>
                Call(builder, "TranslateValue", text, property == null ? null : ThemeUtils.Properties[property]);

            // "12" becomes the float 12, "true" a boolean, quoted text loses its quotes, unquoted
            // text keeps its spaces, blank text gives null, array items keep their text after the
            // comma (" x"), and "4" for padding fills all four sides.
            Assert.Equal(12f, Translate("12", null));
            Assert.Equal(true, Translate("true", null));
            Assert.Equal("abc", Translate("\"abc\"", null));
            Assert.Equal(" abc ", Translate(" abc ", null));
            Assert.Null(Translate("  ", null));
            Assert.Equal(new object[] { 1f, " x" }, Translate("[1, x]", null));
            Assert.Equal(new object[] { 4f, 4f, 4f, 4f }, Translate("4", "padding"));
        }

        [Fact]
        public void A_missing_file_typed_in_the_image_editor_leaves_the_image_as_it_was()
        {
            using (var editor = new ImageEditorUI(null) { SelectedImage = "icon.png" })
            {
                var file = Field<TextBox>(editor, "imageFile");
                file.Text = Path.Combine(folder, "missing.png");
                // Modified is set as typing would set it, so the leave handler treats the text as
                // a user edit.
                file.Modified = true;
                Run(editor, "imageFile_Leave", file, EventArgs.Empty);

                Assert.Equal("icon.png", editor.SelectedImage);
            }
        }

        [Fact]
        public void A_preview_address_without_a_scheme_leaves_the_page_as_it_was()
        {
            var preview = Field<PreviewBrowser>("previewBrowser");
            Field<ToolStripTextBox>(preview, "url").Text = "www.example.com";
            // The handler is invoked directly, so no focus change or shown window is needed.
            Run(preview, "url_LostFocus", null, EventArgs.Empty);

            Assert.Null(preview.Url);
        }

        [Fact]
        public void The_engine_picked_while_the_preview_floats_shows_on_its_tab_when_docked()
        {
            var preview = Field<PreviewBrowser>("previewBrowser");
            var tab = Field<TabPage>("tabBrowser");
            using (var window = new Form())
            {
                // Attaching to a separate form makes the preview float; the engine is picked there
                // and the preview is docked back onto its tab before the form is disposed.
                preview.Attach(window);
                Run(preview, "browserExplorer_Click", null, EventArgs.Empty);
                preview.Attach(tab);
            }

            Assert.Equal("explorer", tab.ImageKey);
        }
    }
}
