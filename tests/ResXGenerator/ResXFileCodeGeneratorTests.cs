/*
 * Runs the resx custom tool through Program.Run, which takes the resx path, a namespace, an
 * optional project file and a log writer, and checks the Designer.cs file it writes beside the
 * resx, or that it writes none. xUnit makes a new instance for each test, so each test gets its
 * own temp folder, and Dispose deletes it. The helpers write a resx holding a string, an int and a
 * bitmap, and a project file with one reference line.
 */
using System;
using System.CodeDom.Compiler;
using System.Drawing;
using System.IO;
using System.Reflection;
using System.Resources;
using Microsoft.CSharp;
using Wisej.NET.Tools.Example;
using Xunit;

namespace Wisej.Tests.ResXGenerator
{
    // Runs the custom tool as the IDE does (through the example that plays the IDE's part).
    public class ResXFileCodeGeneratorTests : IDisposable
    {
        /// <summary>
        /// The N-format GUID keeps each instance's folder apart from the others.
        /// </summary>
        private readonly string dir = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "resxgen-" + Guid.NewGuid().ToString("N"))).FullName;

        public void Dispose() => Directory.Delete(this.dir, true);

        private string WriteResx(string name)
        {
            string path = Path.Combine(this.dir, name);
            // The writer saves the file when the using block disposes it, so the path is returned
            // only after the file is complete.
            using (var writer = new ResXResourceWriter(path))
            {
                writer.AddResource("Greeting", "Hello");
                writer.AddResource("Count", 42);
                writer.AddResource("Logo", new Bitmap(2, 2));
            }
            return path;
        }

        private string WriteProject(string reference)
        {
            string path = Path.Combine(this.dir, "MyApp.csproj");
            // An empty reference leaves an empty ItemGroup, so the project names no Wisej
            // framework.
            File.WriteAllText(path, "<Project Sdk=\"Microsoft.NET.Sdk\">\n  <ItemGroup>\n    " + reference + "\n  </ItemGroup>\n</Project>\n");
            return path;
        }

        [Fact]
        public void Resx_gives_a_compiling_typed_class_in_the_item_namespace()
        {
            // Program.Run returns the path of the generated file, or null when no code is
            // generated.
            string output = Program.Run(WriteResx("Strings.resx"), "MyApp.Properties", WriteProject(""), TextWriter.Null);

            Assert.Equal(Path.Combine(this.dir, "Strings.Designer.cs"), output);
            // The file is compiled against System and System.Drawing only, so the generated code
            // can need no other assembly.
            var options = new CompilerParameters(new[] { "System.dll", "System.Drawing.dll" }) { GenerateInMemory = true };
            CompilerResults results = new CSharpCodeProvider().CompileAssemblyFromFile(options, output);
            Assert.Empty(results.Errors);

            Type type = results.CompiledAssembly.GetType("MyApp.Properties.Strings", true);
            // The resource properties are looked up as static non-public members.
            const BindingFlags flags = BindingFlags.Static | BindingFlags.NonPublic;
            Assert.Equal(typeof(string), type.GetProperty("Greeting", flags).PropertyType);
            Assert.Equal(typeof(int), type.GetProperty("Count", flags).PropertyType);
            Assert.Equal(typeof(Bitmap), type.GetProperty("Logo", flags).PropertyType);
            var manager = (ResourceManager)type.GetProperty("ResourceManager", flags).GetValue(null);
            Assert.Equal("MyApp.Properties.Strings", manager.BaseName);
        }

        /// <summary>
        /// A culture suffix such as de or de-DE gives no code. In Main.Strings.resx, Main is not
        /// read as a culture.
        /// </summary>
        [Theory]
        [InlineData("Strings.de.resx", false)]
        [InlineData("Strings.de-DE.resx", false)]
        [InlineData("Main.Strings.resx", true)]
        public void Only_resx_files_without_a_culture_give_code(string name, bool generated)
        {
            string output = Program.Run(WriteResx(name), "MyApp", null, TextWriter.Null);

            Assert.Equal(generated, output != null);
            Assert.Equal(generated ? 1 : 0, Directory.GetFiles(this.dir, "*.cs").Length);
        }

        [Theory]
        [InlineData("<PackageReference Include=\"Wisej-4\" Version=\"4.0.1\" />", true)]
        [InlineData("<Reference Include=\"Wisej.Framework, Version=4.0.0.0, Culture=neutral\" />", true)]
        [InlineData("<PackageReference Include=\"Wisej-3\" Version=\"3.5.0\" />", false)]
        public void Wisej_4_project_gets_the_framework_resource_manager(string reference, bool wisej4)
        {
            string code = File.ReadAllText(Program.Run(WriteResx("Strings.resx"), "MyApp", WriteProject(reference), TextWriter.Null));

            Assert.Equal(wisej4, code.Contains("new Wisej.Resources.ResourceManager(\"MyApp.Strings\""));
            Assert.Equal(!wisej4, code.Contains("System.Resources.ResourceManager"));
        }
    }
}
