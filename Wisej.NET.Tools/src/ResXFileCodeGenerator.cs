/*
 * Generates the strongly typed code file for a .resx item inside Visual Studio, acting as a
 * single-file custom tool. GenerateCode reads the resources with ResXResourceReader and builds a
 * CodeDom unit with StronglyTypedResourceBuilder in the item's default namespace. When the owning
 * project references a Wisej assembly of major version 4, or its project file names one, the
 * generated ResourceManager field, property and local are retyped to the Wisej ResourceManager
 * before the source is written out as UTF-8 bytes. Rename and parameter refactoring notifications
 * are passed on to the Resource Editor's IVsRefactorNotify service, which is looked up lazily.
 */
namespace Wisej.NET.Tools
{
    using System;
    using System.CodeDom;
    using System.CodeDom.Compiler;
    using System.Collections;
    using System.Drawing;
    using System.Globalization;
    using System.IO;
    using System.Resources;
    using System.Resources.Tools;
    using System.Runtime.InteropServices;
    using System.Text.RegularExpressions;

    using Microsoft.VisualStudio;
    using Microsoft.VisualStudio.OLE.Interop;
    using Microsoft.VisualStudio.Shell;
    using Microsoft.VisualStudio.Shell.Design;
    using Microsoft.VisualStudio.Shell.Interop;

    using EnvDTE;

#pragma warning disable 618 // This file references legacy VSLangProj interop assemblies.
    using VSLangProj;
#pragma warning restore 618

    /// <summary>
    /// GeneratorRegKeyName is the name a project item's Custom Tool property uses to select this
    /// generator. ProvideObject registers the COM class by assembly path, and the Guid attribute
    /// fixes its CLSID.
    /// </summary>
    [ComVisible(true)]
    [CodeGeneratorRegistration(typeof(ResXFileCodeGenerator),
        "Wisej.NET ResX File Code Generator",
        "{FAE04EC1-301F-11D3-BF4B-00C04F79EFBC}", GeneratesDesignTimeSource = true,
        GeneratorRegKeyName = "ResXFileCodeGenerator")]
    [CodeGeneratorRegistration(typeof(ResXFileCodeGenerator),
        "Wisej.NET ResX File Code Generator",
        "{164B10B9-B200-11D0-8C61-00A0C91E29D5}",
        GeneratesDesignTimeSource = true, GeneratorRegKeyName = "ResXFileCodeGenerator")]
    [ProvideObject(typeof(ResXFileCodeGenerator), RegisterUsing = RegistrationMethod.CodeBase)]
    [Guid("246D63EC-7CEC-42B4-8199-83E7E2BCBBB5")]
    internal class ResXFileCodeGenerator : BaseCodeGeneratorWithSite, IVsRefactorNotify
    {

        /// <summary>
        /// The CodeDom type names are compared as exact strings, so only a reference written with
        /// this full name is retyped.
        /// </summary>
        private const string RESOURCE_MANAGER_TYPENAME = "System.Resources.ResourceManager";
        private const string RESOURCE_MANAGER_WISEJ_TYPENAME = "Wisej.Resources.ResourceManager";

        // This RefactorNotifyImplementer property returns an instance of Resource Editor's implementation of
        // IVsRefactorNotify. We return that instead of implementing our own, so that we get the correct behavior
        // when a resource name is modified using Code Modifier (i.e. you can rename a resource using the
        // Resource Editor and our code file will get the correct change).
        private IVsRefactorNotify refactorNotifyImplementer;
        /// <summary>
        /// Resolved on first use through the global OLE service provider. If that provider is
        /// unavailable, the field stays null and the lookup is tried again on the next access.
        /// </summary>
        private IVsRefactorNotify RefactorNotifyImplementer
        {
            get
            {
                if (this.refactorNotifyImplementer == null)
                {
                    Microsoft.VisualStudio.OLE.Interop.IServiceProvider oleServiceProvider = Package.GetGlobalService(typeof(Microsoft.VisualStudio.OLE.Interop.IServiceProvider)) as Microsoft.VisualStudio.OLE.Interop.IServiceProvider;
                    if (oleServiceProvider != null)
                    {
                        ServiceProvider serviceProvider = new ServiceProvider(oleServiceProvider);
                        // The result is null if the Resource Editor service is not registered, and
                        // the forwarding methods then report E_UNEXPECTED.
                        this.refactorNotifyImplementer = serviceProvider.GetService(ResourceEditorRefactorNotifyService) as IVsRefactorNotify;
                    }
                }
                return this.refactorNotifyImplementer;
            }
        }

        public ResXFileCodeGenerator()
            : base()
        {
        }

        /// <summary>
        /// Prefixes the base extension so that, for example, ".cs" becomes ".Designer.cs". An empty
        /// extension is left unchanged, and a failing HRESULT from the base is returned before any
        /// change is made.
        /// </summary>
        public override int DefaultExtension(out string extension)
        {
            extension = string.Empty;
            int hr = base.DefaultExtension(out extension);
            if (hr < 0)
            {
                return hr;
            }

            if (!string.IsNullOrEmpty(extension))
            {
                extension = ".Designer" + extension;
            }
            return VSConstants.S_OK;
        }

        // called by IVsSingleFileGenerator::Generate
        protected override byte[] GenerateCode(string inputFileName, string inputFileContent)
        {
            // Empty content and culture-specific files such as "Strings.de.resx" produce no code.
            // Only the neutral "Strings.resx" gets a class.
            if (String.IsNullOrEmpty(inputFileContent) || IsLocalizedFile(inputFileName))
            {
                // Empty resx
                if (this.CodeGeneratorProgress != null)
                {
                    int hr = this.CodeGeneratorProgress.Progress(100, 100);
                    if (hr < 0)
                    {
                        ErrorHandler.ThrowOnFailure(hr);
                    }
                }
                // Progress is still reported as complete before returning null, so the IDE sees
                // the run as finished.
                return null;
            }
            else
            {
                // parse the resource, creating an entry in the hashtable
                //
                Hashtable resourceList = new Hashtable(StringComparer.OrdinalIgnoreCase);
                // Keeps each resource's position in the .resx, keyed by the same case-insensitive
                // name, so build problems can point at the right line. Two names that differ only
                // in case make Hashtable.Add throw.
                Hashtable resourceErrors = new Hashtable(StringComparer.OrdinalIgnoreCase);

                // Encoding.UTF8 makes the writer emit a byte-order mark at the start of the output
                // stream.
                StreamWriter writer = new StreamWriter(new MemoryStream(), System.Text.Encoding.UTF8);

                using (ResXResourceReader reader = ResXResourceReader.FromFileContents(inputFileContent))
                {
                    if (reader != null)
                    {
                        // With UseResXDataNodes, each entry comes back as a ResXDataNode, which
                        // exposes its position and defers value creation to GetValue.
                        reader.UseResXDataNodes = true;
                        // File-reference resources are resolved relative to the folder that holds
                        // the .resx, not the process's current directory.
                        reader.BasePath = Path.GetFullPath(Path.GetDirectoryName(inputFileName));
                    }

                    foreach (DictionaryEntry entry in reader)
                    {
                        // Without UseResXDataNodes the entry value would not be a ResXDataNode,
                        // and this cast would throw.
                        ResXDataNode node = (ResXDataNode)entry.Value;
                        // The builder is given the node's value, so each property is typed by the
                        // resource's own type (string, int, Bitmap...) on every runtime's builder.
                        resourceList.Add(entry.Key, node.GetValue((System.ComponentModel.Design.ITypeResolutionService)null));
                        // GetNodePosition yields a Point whose Y is the line and X the column,
                        // which is how they are passed to GeneratorError below.
                        resourceErrors.Add(entry.Key, node.GetNodePosition());
                    }
                }

                // Tell the strongly typed class generator that the resource is in the same space as the
                // class it's contained in.
                //
                string resourcesNamespace = GetResourcesNamespace();

                // The class name comes from the file name without extension, for example
                // "Strings.resx" gives "Strings".
                string resourceFileName = Path.GetFileNameWithoutExtension(inputFileName);

                // Passing true makes the generated class internal. When no default namespace is
                // found, the overload without a resources namespace is used. Names that cannot
                // become valid property names are returned in unmatchable instead of producing a
                // property.
                CodeCompileUnit codeCompileUnit = resourcesNamespace == null
                    ? StronglyTypedResourceBuilder.Create(resourceList, resourceFileName, this.FileNameSpace, this.CodeProvider, true, out string[] unmatchable)
                    : StronglyTypedResourceBuilder.Create(resourceList, resourceFileName, this.FileNameSpace, resourcesNamespace, this.CodeProvider, true, out unmatchable);

                // The retyping must happen after Create and before the code is written, because it
                // edits the CodeDom tree in place.
                if (this.IsWisejNETProject())
                    ReplaceResourceManager(codeCompileUnit);

                if (this.CodeGeneratorProgress != null)
                {
                    // Any unmatchable names?
                    // Spit them out as errors (so they show up in the error window)
                    //
                    for (int i = 0; i < unmatchable.Length; i++)
                    {
                        string name = unmatchable[i];
                        // The lookup uses the case-insensitive table filled above, keyed by the
                        // unmatchable name itself.
                        Point pos = (Point)resourceErrors[name];

                        this.CodeGeneratorProgress.GeneratorError(1,
                            1,
                            string.Format("Cannot create property for resource {0}", name),
                            (uint)pos.Y,
                            (uint)pos.X);
                    }

                    // Progress is reported as a fraction of 100: 70 after the unmatchable names
                    // are reported, 75 before code generation, and 100 when done.
                    this.CodeGeneratorProgress.Progress(70, 100);
                }

                if (this.CodeGeneratorProgress != null)
                {
                    this.CodeGeneratorProgress.Progress(75, 100);
                }

                // Generate the source code and write it to the output file
                this.CodeProvider.CreateGenerator().GenerateCodeFromCompileUnit(codeCompileUnit, writer, null);

                // Flush tells the CodeDom that we're out of stuff to say, so 
                // it needs to finish up what it's saying and put the period on the end. It'
                // important to call it before you pull the code out.
                if (this.CodeGeneratorProgress != null)
                {
                    // Only this final progress call's HRESULT is checked, and a failure is turned
                    // into an exception.
                    int hr = this.CodeGeneratorProgress.Progress(100, 100);
                    if (hr < 0)
                    {
                        ErrorHandler.ThrowOnFailure(hr);
                    }
                }

                this.UpdateGlobalObject(inputFileName);

                // The writer is not disposed, because disposing it would close the MemoryStream
                // that StreamToBytes still reads.
                writer.Flush();

                return StreamToBytes(writer.BaseStream);
            }
        }

        /// <summary>
        /// Detects whether the owning project references Wisej 4.
        /// Uses a hybrid approach:
        ///  1. Enumerate VSProject.References
        ///  2. Fall back to parsing the project file directly via regex
        /// </summary>
        /// <returns>True if the project targets Wisej 4; false for Wisej 3 or any error.</returns>
        private bool IsWisejNETProject()
        {
            // Any exception other than the four rethrown in the handler is swallowed, and the
            // project is treated as not matching.
            try
            {
                // A null project, for example when the site does not expose IVsBrowseObject, means
                // the standard ResourceManager is kept.
                Project project = this.GetOwningProject();
                if (project == null)
                    return false;

                // Approach 1: VSProject.References (works for all projects)
                if (project.Object is VSProject vsProject && vsProject.References != null)
                {
                    // A reference matches when its name starts with "Wisej." and its major version
                    // is exactly 4. "Wisej.Framework" 4.0 matches, 3.x does not.
                    foreach (Reference reference in vsProject.References)
                    {
                        if (reference.Name != null &&
                            reference.Name.StartsWith("Wisej.") &&
                            reference.MajorVersion == 4)
                        {
                            // The first match ends the search, so the project file is read only
                            // when no reference qualifies.
                            return true;
                        }
                    }
                }

                // Approach 2: Direct project file parsing (SDK-style projects with NuGet)
                return ProjectFileReferencesWisej4(project.FullName);
            }
            catch (System.Exception ex)
            {
                if (ex is System.NullReferenceException ||
                    ex is System.StackOverflowException ||
                    ex is System.OutOfMemoryException ||
                    ex is System.Threading.ThreadAbortException)
                    throw;
            }
            return false;
        }

        /// <summary>
        /// Gets the Project owning the CodeDom generator for the selected file.
        /// </summary>
        private EnvDTE.Project GetOwningProject()
        {
            // The generator's site is queried for IVsBrowseObject, which identifies the project
            // item being generated.
            Guid serviceId = typeof(IVsBrowseObject).GUID;
            this.GetSite(ref serviceId, out IntPtr sitePointer);
            if (sitePointer == IntPtr.Zero)
                return null;

            IVsBrowseObject browseObject = Marshal.GetObjectForIUnknown(sitePointer) as IVsBrowseObject;
            // GetSite hands back an AddRef'd pointer. The runtime wrapper holds its own reference,
            // so the raw one is released here to keep the count balanced.
            Marshal.Release(sitePointer);
            if (browseObject == null)
                return null;

            browseObject.GetProjectItem(out IVsHierarchy hierarchy, out uint itemid);
            if (hierarchy == null)
                return null;

            // The ExtObject of the hierarchy root, not of the .resx item, is the DTE Project that
            // IsWisejNETProject inspects.
            hierarchy.GetProperty(VSConstants.VSITEMID_ROOT, (int)__VSHPROPID.VSHPROPID_ExtObject, out object obj);
            return obj as EnvDTE.Project;
        }

        /// <summary>
        /// Checks whether a project file (.csproj) references Wisej 4.
        /// Handles the SDK-style format where NuGet PackageReferences aren't yet
        /// recorded in VSProject.References during CodeDom generation.
        /// </summary>
        private static bool ProjectFileReferencesWisej4(string projectFile)
        {
            // A missing or unnamed project file counts as no match, not as an error.
            if (string.IsNullOrEmpty(projectFile) || !File.Exists(projectFile))
                return false;

            // Any IO exception here reaches IsWisejNETProject's handler, which swallows it and
            // returns false.
            string content = File.ReadAllText(projectFile);

            // SDK-style NuGet: <PackageReference Include="Wisej-4" ... />
            if (Regex.IsMatch(content,
                @"<PackageReference\s+Include\s*=\s*""Wisej-4[""\-]",
                RegexOptions.IgnoreCase))
            {
                // Matches Include="Wisej-4" and Include="Wisej-4-..." but not "Wisej-40", because
                // the character after the 4 must be a quote or a hyphen.
                return true;
            }

            // Classic assembly reference: <Reference Include="Wisej.Framework, Version=4.*" />
            if (Regex.IsMatch(content,
                @"<Reference\s+Include\s*=\s*""Wisej\.[^""]*Version=4\.",
                RegexOptions.IgnoreCase))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Walks every namespace, type and member of the compile unit. Each field is checked, but
        /// only a property named "ResourceManager" is checked among properties.
        /// </summary>
        private void ReplaceResourceManager(CodeCompileUnit codeCompileUnit)
        {
            foreach (System.CodeDom.CodeNamespace cns in codeCompileUnit.Namespaces)
            {
                foreach (CodeTypeDeclaration ctd in cns.Types)
                {
                    foreach (CodeTypeMember ctm in ctd.Members)
                    {
                        if (ctm is CodeMemberField cmf)
                        {
                            ReplaceField(cmf);
                            // Fields are never treated as properties, so the property check below
                            // is skipped for them.
                            continue;
                        }
                        if (ctm is CodeMemberProperty cmp && cmp.Name == "ResourceManager")
                        {
                            // After the ResourceManager property is rewritten, the rest of that
                            // type's members are not visited. Any field declared after it keeps
                            // its original type.
                            if (ReplaceProperty(cmp))
                                break;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Retypes a field in place only when its type is exactly System.Resources.ResourceManager,
        /// and reports whether it changed anything.
        /// </summary>
        private bool ReplaceField(CodeMemberField field)
        {
            if (field.Type.BaseType == RESOURCE_MANAGER_TYPENAME)
            {
                field.Type.BaseType = RESOURCE_MANAGER_WISEJ_TYPENAME;
                return true;
            }
            return false;
        }

        /// <summary>
        /// Changes the property's own type first. It then looks for the builder's lazy-creation
        /// shape: the first getter statement is an if whose first true statement declares a
        /// ResourceManager local. Returns true only when that local was retyped as well.
        /// </summary>
        private bool ReplaceProperty(CodeMemberProperty property)
        {
            if (property.Type.BaseType == RESOURCE_MANAGER_TYPENAME)
            {
                property.Type.BaseType = RESOURCE_MANAGER_WISEJ_TYPENAME;
                if (property.GetStatements.Count > 0)
                {
                    if (property.GetStatements[0] is CodeConditionStatement ifst &&
                        ifst.TrueStatements.Count > 0 &&
                        ifst.TrueStatements[0] is CodeVariableDeclarationStatement cvds &&
                        cvds.Type.BaseType == RESOURCE_MANAGER_TYPENAME)
                    {
                        cvds.Type.BaseType = RESOURCE_MANAGER_WISEJ_TYPENAME;
                        ((CodeObjectCreateExpression)cvds.InitExpression).CreateType.BaseType = RESOURCE_MANAGER_WISEJ_TYPENAME;
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Returns the default namespace that the hierarchy reports for the .resx item itself. The
        /// result is null when the site, the browse object or the hierarchy is missing, or when a
        /// non-fatal exception occurs.
        /// </summary>
        protected string GetResourcesNamespace()
        {
            string resourcesNamespace = null;
            try
            {
                Guid serviceId = typeof(IVsBrowseObject).GUID;
                this.GetSite(ref serviceId, out IntPtr sitePointer);
                if (sitePointer != IntPtr.Zero)
                {
                    IVsBrowseObject browseObject = Marshal.GetObjectForIUnknown(sitePointer) as IVsBrowseObject;
                    Marshal.Release(sitePointer);
                    if (browseObject != null)
                    {
                        browseObject.GetProjectItem(out IVsHierarchy hierarchy, out uint itemid);
                        if (hierarchy != null)
                        {
                            // This queries the item's id, not VSITEMID_ROOT, so the namespace
                            // belongs to this item, unlike the project lookup in GetOwningProject.
                            hierarchy.GetProperty(itemid, (int)__VSHPROPID.VSHPROPID_DefaultNamespace, out object namespaceObject);
                            resourcesNamespace = namespaceObject as string;
                        }
                    }
                }
            }
            catch (System.Exception ex)
            {
                if (ex is System.NullReferenceException ||
                    ex is System.StackOverflowException ||
                    ex is System.OutOfMemoryException ||
                    ex is System.Threading.ThreadAbortException)
                    throw;
            }

            return resourcesNamespace;
        }

        /// <summary>
        /// A file counts as localized when the part between the last two dots is a culture name
        /// CultureInfo accepts, so "Strings.de.resx" gives "de" and true. A leading-dot name such
        /// as ".de.resx" gives false, because the dot must come after position 0.
        /// </summary>
        private static bool IsLocalizedFile(string fileName)
        {
            if (!string.IsNullOrEmpty(fileName) && fileName.EndsWith(".resx", StringComparison.OrdinalIgnoreCase))
            {
                string strippedFileName = fileName.Substring(0, fileName.Length - ".resx".Length);
                if (!string.IsNullOrEmpty(strippedFileName))
                {
                    int lastIndexOfDot = strippedFileName.LastIndexOf('.');
                    if (lastIndexOfDot > 0)
                    {
                        string extension = strippedFileName.Substring(lastIndexOfDot + 1);
                        if (!string.IsNullOrEmpty(extension))
                        {
                            try
                            {
                                // Only whether the constructor throws matters; the instance itself
                                // is discarded.
                                new CultureInfo(extension);
                            }
                            catch (ArgumentException)
                            {
                                return false;
                            }
                            return true;
                        }
                    }
                }
            }
            return false;
        }

        #region IVsRefactorNotify

        // The ResourceEditor service guid
        static readonly Guid ResourceEditorRefactorNotifyService = new Guid("0407F754-C199-403e-B89B-1D8E1FF3DC79");

        /// <summary>
        /// Each IVsRefactorNotify member here forwards its arguments unchanged to the Resource
        /// Editor's implementation. When that implementation cannot be found, the member returns
        /// E_UNEXPECTED instead.
        /// </summary>
        int IVsRefactorNotify.OnAddParams(IVsHierarchy phier, uint itemId, string lpszRQName, uint cParams, uint[] rgszParamIndexes, string[] rgszRQTypeNames, string[] rgszParamNames)
        {
            if (this.RefactorNotifyImplementer == null)
            {
                return VSConstants.E_UNEXPECTED;
            }
            return this.RefactorNotifyImplementer.OnAddParams(phier, itemId, lpszRQName, cParams, rgszParamIndexes, rgszRQTypeNames, rgszParamNames);
        }

        int IVsRefactorNotify.OnBeforeAddParams(IVsHierarchy phier, uint itemId, string lpszRQName, uint cParams, uint[] rgszParamIndexes, string[] rgszRQTypeNames, string[] rgszParamNames, out Array prgAdditionalCheckoutVSITEMIDS)
        {
            if (this.RefactorNotifyImplementer == null)
            {
                // Out parameters must be assigned before returning, so the checkout list is null
                // on the failure path.
                prgAdditionalCheckoutVSITEMIDS = null;
                return VSConstants.E_UNEXPECTED;
            }
            return this.RefactorNotifyImplementer.OnBeforeAddParams(phier, itemId, lpszRQName, cParams, rgszParamIndexes, rgszRQTypeNames, rgszParamNames, out prgAdditionalCheckoutVSITEMIDS);
        }

        int IVsRefactorNotify.OnBeforeGlobalSymbolRenamed(IVsHierarchy phier, uint itemId, uint cRQNames, string[] rglpszRQName, string lpszNewName, out Array prgAdditionalCheckoutVSITEMIDS)
        {
            if (this.RefactorNotifyImplementer == null)
            {
                prgAdditionalCheckoutVSITEMIDS = null;
                return VSConstants.E_UNEXPECTED;
            }
            return this.RefactorNotifyImplementer.OnBeforeGlobalSymbolRenamed(phier, itemId, cRQNames, rglpszRQName, lpszNewName, out prgAdditionalCheckoutVSITEMIDS);
        }

        int IVsRefactorNotify.OnBeforeRemoveParams(IVsHierarchy phier, uint itemId, string lpszRQName, uint cParamIndexes, uint[] rgParamIndexes, out Array prgAdditionalCheckoutVSITEMIDS)
        {
            if (this.RefactorNotifyImplementer == null)
            {
                prgAdditionalCheckoutVSITEMIDS = null;
                return VSConstants.E_UNEXPECTED;
            }
            return this.RefactorNotifyImplementer.OnBeforeRemoveParams(phier, itemId, lpszRQName, cParamIndexes, rgParamIndexes, out prgAdditionalCheckoutVSITEMIDS);
        }

        int IVsRefactorNotify.OnBeforeReorderParams(IVsHierarchy phier, uint itemId, string lpszRQName, uint cParamIndexes, uint[] rgParamIndexes, out Array prgAdditionalCheckoutVSITEMIDS)
        {
            if (this.RefactorNotifyImplementer == null)
            {
                prgAdditionalCheckoutVSITEMIDS = null;
                return VSConstants.E_UNEXPECTED;
            }
            return this.RefactorNotifyImplementer.OnBeforeReorderParams(phier, itemId, lpszRQName, cParamIndexes, rgParamIndexes, out prgAdditionalCheckoutVSITEMIDS);
        }

        int IVsRefactorNotify.OnGlobalSymbolRenamed(IVsHierarchy phier, uint itemId, uint cRQNames, string[] rglpszRQName, string lpszNewName)
        {
            if (this.RefactorNotifyImplementer == null)
            {
                return VSConstants.E_UNEXPECTED;
            }
            return this.RefactorNotifyImplementer.OnGlobalSymbolRenamed(phier, itemId, cRQNames, rglpszRQName, lpszNewName);
        }

        int IVsRefactorNotify.OnRemoveParams(IVsHierarchy phier, uint itemId, string lpszRQName, uint cParamIndexes, uint[] rgParamIndexes)
        {
            if (this.RefactorNotifyImplementer == null)
            {
                return VSConstants.E_UNEXPECTED;
            }
            return this.RefactorNotifyImplementer.OnRemoveParams(phier, itemId, lpszRQName, cParamIndexes, rgParamIndexes);
        }

        int IVsRefactorNotify.OnReorderParams(IVsHierarchy phier, uint itemId, string lpszRQName, uint cParamIndexes, uint[] rgParamIndexes)
        {
            if (this.RefactorNotifyImplementer == null)
            {
                return VSConstants.E_UNEXPECTED;
            }
            return this.RefactorNotifyImplementer.OnReorderParams(phier, itemId, lpszRQName, cParamIndexes, rgParamIndexes);
        }

        #endregion

        /// <summary>
        /// Asks the hierarchy service for its site, wraps it in a ServiceProvider that is disposed
        /// on exit, and looks up the GlobalObjectProviderFactory.
        /// </summary>
        private void UpdateGlobalObject(string filename)
        {
            try
            {
                // A missing hierarchy, a failing GetSite HRESULT or a null provider all end the
                // method silently.
                if (!(GetService(typeof(IVsHierarchy)) is IVsHierarchy hierarchy) ||
                    hierarchy.GetSite(out Microsoft.VisualStudio.OLE.Interop.IServiceProvider serviceProvider) < VSConstants.S_OK ||
                    serviceProvider == null)
                {
                    return;
                }

                using (ServiceProvider serviceProvider2 = new ServiceProvider(serviceProvider))
                {
                    if (!(serviceProvider2.GetService(typeof(GlobalObjectProviderFactory)) is GlobalObjectProviderFactory globalObjectProviderFactory))
                        return;

                    GlobalObjectProvider[] providers = globalObjectProviderFactory.GetProviders();
                    for (int i = 0; i < providers.Length; i++)
                    {
                    }
                }
            }
            catch (System.Exception ex)
            {
                // As in the other handlers, only the four listed exceptions propagate. Everything
                // else is swallowed so that code generation still returns its output.
                if (ex is System.NullReferenceException ||
                    ex is System.StackOverflowException ||
                    ex is System.OutOfMemoryException ||
                    ex is System.Threading.ThreadAbortException)
                    throw;
            }
        }
    }
}
