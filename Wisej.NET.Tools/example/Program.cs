// Example that plays the IDE's part for the ResX custom tool: it stands in for the IDE's project
// (the owning .csproj found beside or above the .resx), creates the generator by its registered class
// name, sites it on the .resx item, and writes what Generate returns to X.Designer.cs.
namespace Wisej.NET.Tools.Example
{
    using System;
    using System.IO;
    using System.Reflection;
    using System.Runtime.InteropServices;

    using Microsoft.VisualStudio;
    using Microsoft.VisualStudio.OLE.Interop;
    using Microsoft.VisualStudio.Shell.Interop;

    public static class Program
    {
        public static int Main(string[] args)
        {
            if (args.Length < 1)
            {
                Console.Error.WriteLine("usage: ResXGen.exe X.resx [Namespace]");
                return 2;
            }

            string resxPath = Path.GetFullPath(args[0]);
            string projectFile = FindProject(Path.GetDirectoryName(resxPath));
            string defaultNamespace = args.Length > 1 ? args[1] : DefaultNamespace(projectFile, resxPath);

            string output = Run(resxPath, defaultNamespace, projectFile, Console.Out);
            Console.WriteLine(output != null ? "wrote " + output : "no code for " + resxPath);
            return 0;
        }

        /// <summary>
        /// Runs the custom tool on resxPath as the IDE does and returns the path of the file written,
        /// or null when the tool returned no code.
        /// </summary>
        public static string Run(string resxPath, string defaultNamespace, string projectFile, TextWriter log)
        {
            Type type = Assembly.Load("Wisej.NET.Tools").GetType("Wisej.NET.Tools.ResXFileCodeGenerator", true);
            object tool = Activator.CreateInstance(type, true);
            IVsSingleFileGenerator generator = (IVsSingleFileGenerator)tool;
            ((IObjectWithSite)tool).SetSite(new ProjectItemSite(new ProjectHierarchy(projectFile, defaultNamespace)));

            ErrorHandler.ThrowOnFailure(generator.DefaultExtension(out string extension));

            IntPtr[] buffer = new IntPtr[1];
            ErrorHandler.ThrowOnFailure(generator.Generate(resxPath, File.ReadAllText(resxPath), defaultNamespace,
                buffer, out uint size, new LogProgress(resxPath, log)));
            if (size == 0)
                return null;

            byte[] code = new byte[size];
            Marshal.Copy(buffer[0], code, 0, code.Length);
            Marshal.FreeCoTaskMem(buffer[0]);

            string outputPath = Path.ChangeExtension(resxPath, extension);
            File.WriteAllBytes(outputPath, code);
            return outputPath;
        }

        // As the IDE names it: the project's name followed by the folders from the project to the file.
        private static string DefaultNamespace(string projectFile, string filePath)
        {
            if (projectFile == null)
                return "";

            string folders = Path.GetDirectoryName(filePath).Substring(Path.GetDirectoryName(projectFile).Length);
            return Path.GetFileNameWithoutExtension(projectFile) + folders.Replace(Path.DirectorySeparatorChar, '.');
        }

        private static string FindProject(string directory)
        {
            for (; directory != null; directory = Path.GetDirectoryName(directory))
            {
                string[] projects = Directory.GetFiles(directory, "*.csproj");
                if (projects.Length > 0)
                    return projects[0];
            }
            return null;
        }
    }

    /// <summary>
    /// The site the IDE gives a custom tool: the browse object of the input file's project item.
    /// </summary>
    [ComVisible(true)]
    public class ProjectItemSite : IVsBrowseObject
    {
        private readonly IVsHierarchy hierarchy;

        public ProjectItemSite(IVsHierarchy hierarchy)
        {
            this.hierarchy = hierarchy;
        }

        public int GetProjectItem(out IVsHierarchy pHier, out uint pItemid)
        {
            pHier = this.hierarchy;
            pItemid = ProjectHierarchy.ItemId;
            return VSConstants.S_OK;
        }
    }

    /// <summary>
    /// The project hierarchy holding the input file: answers the two properties the tool asks for,
    /// the project's automation object and the item's default namespace.
    /// </summary>
    [ComVisible(true)]
    public class ProjectHierarchy : IVsHierarchy
    {
        public const uint ItemId = 1;

        private readonly FileProject project;
        private readonly string defaultNamespace;

        public ProjectHierarchy(string projectFile, string defaultNamespace)
        {
            this.project = projectFile != null ? new FileProject(projectFile) : null;
            this.defaultNamespace = defaultNamespace;
        }

        public int GetProperty(uint itemid, int propid, out object pvar)
        {
            pvar = null;
            if (itemid == VSConstants.VSITEMID_ROOT && propid == (int)__VSHPROPID.VSHPROPID_ExtObject)
                pvar = this.project;
            else if (itemid == ItemId && propid == (int)__VSHPROPID.VSHPROPID_DefaultNamespace)
                pvar = this.defaultNamespace;
            return pvar != null ? VSConstants.S_OK : VSConstants.E_NOTIMPL;
        }

        public int SetSite(Microsoft.VisualStudio.OLE.Interop.IServiceProvider psp) => VSConstants.E_NOTIMPL;
        public int GetSite(out Microsoft.VisualStudio.OLE.Interop.IServiceProvider ppSP) { ppSP = null; return VSConstants.E_NOTIMPL; }
        public int QueryClose(out int pfCanClose) { pfCanClose = 1; return VSConstants.S_OK; }
        public int Close() => VSConstants.S_OK;
        public int GetGuidProperty(uint itemid, int propid, out Guid pguid) { pguid = Guid.Empty; return VSConstants.E_NOTIMPL; }
        public int SetGuidProperty(uint itemid, int propid, ref Guid rguid) => VSConstants.E_NOTIMPL;
        public int SetProperty(uint itemid, int propid, object var) => VSConstants.E_NOTIMPL;
        public int GetNestedHierarchy(uint itemid, ref Guid iidHierarchyNested, out IntPtr ppHierarchyNested, out uint pitemidNested) { ppHierarchyNested = IntPtr.Zero; pitemidNested = 0; return VSConstants.E_NOTIMPL; }
        public int GetCanonicalName(uint itemid, out string pbstrName) { pbstrName = null; return VSConstants.E_NOTIMPL; }
        public int ParseCanonicalName(string pszName, out uint pitemid) { pitemid = 0; return VSConstants.E_NOTIMPL; }
        public int Unused0() => VSConstants.E_NOTIMPL;
        public int AdviseHierarchyEvents(IVsHierarchyEvents pEventSink, out uint pdwCookie) { pdwCookie = 0; return VSConstants.E_NOTIMPL; }
        public int UnadviseHierarchyEvents(uint dwCookie) => VSConstants.E_NOTIMPL;
        public int Unused1() => VSConstants.E_NOTIMPL;
        public int Unused2() => VSConstants.E_NOTIMPL;
        public int Unused3() => VSConstants.E_NOTIMPL;
        public int Unused4() => VSConstants.E_NOTIMPL;
    }

    /// <summary>
    /// The project's automation object: only its file path, which the tool reads to detect the framework.
    /// </summary>
    [ComVisible(true)]
    public class FileProject : EnvDTE.Project
    {
        public FileProject(string fullName)
        {
            this.FullName = fullName;
        }

        public string FullName { get; }
        public object Object => null;

        public string Name { get => Path.GetFileNameWithoutExtension(this.FullName); set => throw new NotSupportedException(); }
        public string FileName => this.FullName;
        public bool IsDirty { get => false; set => throw new NotSupportedException(); }
        public EnvDTE.Projects Collection => null;
        public void SaveAs(string NewFileName) => throw new NotSupportedException();
        public EnvDTE.DTE DTE => null;
        public string Kind => "{FAE04EC0-301F-11D3-BF4B-00C04F79EFBC}";
        public EnvDTE.ProjectItems ProjectItems => null;
        public EnvDTE.Properties Properties => null;
        public string UniqueName => this.FullName;
        public object get_Extender(string ExtenderName) => null;
        public object ExtenderNames => new string[0];
        public string ExtenderCATID => "";
        public bool Saved { get => true; set => throw new NotSupportedException(); }
        public EnvDTE.ConfigurationManager ConfigurationManager => null;
        public EnvDTE.Globals Globals => null;
        public void Save(string FileName = "") => throw new NotSupportedException();
        public EnvDTE.ProjectItem ParentProjectItem => null;
        public EnvDTE.CodeModel CodeModel => null;
        public void Delete() => throw new NotSupportedException();
    }

    /// <summary>
    /// The IDE's progress sink: errors and warnings go to the log in the compiler's format.
    /// </summary>
    public class LogProgress : IVsGeneratorProgress
    {
        private readonly string file;
        private readonly TextWriter log;

        public LogProgress(string file, TextWriter log)
        {
            this.file = file;
            this.log = log;
        }

        public int GeneratorError(int fWarning, uint dwLevel, string bstrError, uint dwLine, uint dwColumn)
        {
            this.log.WriteLine("{0}({1},{2}): {3}: {4}", this.file, dwLine, dwColumn, fWarning != 0 ? "warning" : "error", bstrError);
            return VSConstants.S_OK;
        }

        public int Progress(uint nComplete, uint nTotal) => VSConstants.S_OK;
    }
}
