/*
 * Static helpers over the DTE automation object. The static constructor finds a loaded
 * Microsoft.VisualStudio.Shell.<number> assembly and keeps its ServiceProvider type.
 * GetServiceProvider builds one provider from the first DTE it is given and caches it. Type
 * discovery and dynamic assemblies go through that provider and DynamicTypeService. Project
 * queries go through GetCurrentProject, which tries the Solution Explorer selection before the
 * active document. Most methods return null or an empty list on a missing input and swallow
 * exceptions instead of throwing.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing.Design;
using System.IO;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Windows.Forms.Design;
using Microsoft.VisualStudio.Shell.Design;
using Microsoft.VisualStudio.Shell.Interop;
using VSLangProj;

namespace Wisej.Design {
    /// <summary>
    /// Portable methods for the Visual Studio DTE object.
    /// </summary>
    public static class VisualStudio {

        /// <summary>
        /// Created on the first successful Log call and reused afterwards; dynamic because the
        /// Output window is reached late-bound.
        /// </summary>
        private static dynamic outputPane;
        /// <summary>
        /// Stays null if no matching Shell assembly was loaded when the class initialized;
        /// GetServiceProvider then returns null, and the type methods return empty lists.
        /// </summary>
        private static Type serviceProviderType;
        /// <summary>
        /// Built from the first non-null DTE passed in and reused for every later call, whatever
        /// dte those calls pass.
        /// </summary>
        private static IServiceProvider serviceProvider;

        /// <summary>
        /// ctor.
        /// </summary>
        static VisualStudio() {

            // Runs once, before the class is first used, so Shell assemblies loaded after that
            // point are not seen.
            VisualStudio.LoadVisualStudioShellAssemblies();
        }

        /// <summary>
        /// Navigates Visual Studio to the "Start Page" if it hasn't been shown already.
        /// </summary>
        public static void NavigateToStartPage(EnvDTE.DTE dte) {
            if (dte == null)
                return;

            var version = Version.Parse(FileVersionInfo.GetVersionInfo(typeof(VisualStudio).Assembly.Location).FileVersion);
            var startPage = $"https://startpage.example/StartupPage/{version.Major}.{version.Minor}/Welcome.html";
            try {

                // Probes the page with a 3-second timeout and navigates only on HTTP 200; error
                // statuses and timeouts throw from GetResponse and are swallowed below.
                var wr = WebRequest.Create(startPage);
                wr.Timeout = 3000;
                using (var response = (HttpWebResponse)wr.GetResponse()) {

                    if (response != null && response.StatusCode == HttpStatusCode.OK) {
                        dte.ItemOperations.Navigate(startPage, EnvDTE.vsNavigateOptions.vsNavigateOptionsDefault);
                    }
                }

            } catch {
            }
        }

        /// <summary>
        /// Returns the list of types reflected into the current assembly of the project.
        /// </summary>
        public static IList<Type> GetTypes(EnvDTE.DTE dte, Type baseType) {

            if (dte == null)
                return new Type[0];

            // collect the types from all the projects in the solution.
            var serviceProvider = GetServiceProvider(dte);
            if (serviceProvider == null)
                return new Type[0];

            // get the type resolution service wrapper.
            var typeService = (DynamicTypeService)serviceProvider.GetService(typeof(DynamicTypeService));
            if (typeService == null)
                return new Type[0];

            var list = new List<Type>();
            // Walks every project in the solution, not only the current one.
            foreach (EnvDTE.Project project in dte.Solution.Projects) {

                var hierarchy = GetIVsHierarchy(serviceProvider, project);
                if (hierarchy == null)
                    continue;

                var discovery = typeService.GetTypeDiscoveryService(hierarchy);
                if (discovery == null)
                    continue;
                try {
                    // Passing false for excludeGlobalTypes also includes types from global
                    // assemblies; a failure in one project is swallowed and the loop continues.
                    foreach (Type type in discovery.GetTypes(baseType, false)) {
                        // Removes types found through several projects; Contains is a linear
                        // search, so the cost grows with the square of the result count.
                        if (!list.Contains(type))
                            list.Add(type);
                    }
                } catch {
                }
            }

            return list;
        }

        /// <summary>
        /// Returns the list of project references.
        /// </summary>
        public static IList<string> GetAssemblies(EnvDTE.DTE dte) {

            if (dte == null)
                return new string[0];

            var list = new List<string>();
            var serviceProvider = GetServiceProvider(dte);
            // Null when there is no current project or its Object is not a VSProject; either case,
            // or a missing provider, gives an empty list.
            var vsproject = GetCurrentProject(dte)?.Object as VSLangProj.VSProject;
            if (serviceProvider == null || vsproject == null)
                return list;

            // Drops references named Wisej.Framework* and those whose public key token matches any
            // of the three listed tokens, ignoring case; an exception on one reference skips only
            // that reference.
            foreach (Reference reference in vsproject.References) {
                try {
                    if (reference.Name.StartsWith("Wisej.Framework"))
                        continue;
                    if (string.Equals(reference.PublicKeyToken, "b03f5f7f11d50a3a", StringComparison.InvariantCultureIgnoreCase))
                        continue;
                    if (string.Equals(reference.PublicKeyToken, "b77a5c561934e089", StringComparison.InvariantCultureIgnoreCase))
                        continue;
                    if (string.Equals(reference.PublicKeyToken, "31BF3856AD364E35", StringComparison.InvariantCultureIgnoreCase))
                        continue;

                    list.Add(reference.Name);
                } catch {
                }
            }

            return list;
        }

        /// <summary>
        /// Returns the dynamic assembly reflected from the current project.
        /// </summary>
        public static Assembly LoadDynamicAssembly(EnvDTE.DTE dte, string filePath) {

            // Returns null if the file is missing, no provider or DynamicTypeService is available,
            // or CreateDynamicAssembly throws.
            if (File.Exists(filePath)) {

                var serviceProvider = GetServiceProvider(dte);
                if (serviceProvider != null) {

                    // get the type resolution service wrapper.
                    var typeService = (DynamicTypeService)serviceProvider.GetService(typeof(DynamicTypeService));
                    if (typeService != null) {
                        try {
                            return typeService.CreateDynamicAssembly(filePath);
                        } catch {
                        }
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Returns the embedded resources of type "Embedded Resources".
        /// </summary>
        public static IList<string> GetEmbeddedResources(EnvDTE.DTE dte) {

            if (dte != null) {
                var project = GetCurrentProject(dte);
                if (project != null) {
                    var embedded = new List<string>();
                    // The empty starting path means top-level files are listed by their bare name.
                    AddEmbeddedItems(embedded, "", project.ProjectItems);
                    return embedded;
                }
            }
            return new string[0];
        }

        private static void AddEmbeddedItems(IList<string> list, string path, EnvDTE.ProjectItems items) {

            foreach (EnvDTE.ProjectItem item in items) {

                try {
                    // Folders recurse with a longer relative path, so logo.png inside an Images
                    // folder is listed as "Images\logo.png"; files are kept only when their
                    // BuildAction value equals 3.
                    if (item.Kind == EnvDTE.Constants.vsProjectItemKindPhysicalFolder) {
                        AddEmbeddedItems(list, Path.Combine(path, item.Name), item.ProjectItems);
                    }
                    else if (item.Kind == EnvDTE.Constants.vsProjectItemKindPhysicalFile &&
                        3 == (int)item.Properties.Item("BuildAction").Value) {
                        list.Add(Path.Combine(path, item.Name));
                    }
                } catch {
                }
            }
        }

        /// <summary>
        /// Closes all the DTE Document windows currently open.
        /// </summary>
        /// <param name="cancel">Closes the windows without saving the changes.</param>
        public static void CloseAllDesigners(EnvDTE.DTE dte, bool cancel) {

            if (dte == null)
                return;
            try {
                var windows = dte.Windows;
                // DTE collections are 1-based; walking backwards keeps indexes valid as windows
                // close.
                for (var i = windows.Count; i >= 1; i--) {
                    var w = windows.Item(i);
                    if (w.Kind == "Document") {
                        // cancel=true discards unsaved changes and cancel=false prompts; an
                        // exception stops the loop, leaving the remaining windows open.
                        w.Close(cancel ? EnvDTE.vsSaveChanges.vsSaveChangesNo : EnvDTE.vsSaveChanges.vsSaveChangesPrompt);
                    }
                }
            } catch {
            }
        }

        /// <summary>
        /// Logs an error to the VS "Wisej Designer" output window pane.
        /// </summary>
        public static void Log(EnvDTE.DTE dte, string error) {

            if (dte == null)
                return;
            try {
                dynamic outputWnd = dte.Windows.Item(EnvDTE.Constants.vsWindowKindOutput).Object;
                if (outputPane == null) {
                    // The pane is added once and cached; if the Output window lookup throws, the
                    // message is dropped.
                    outputPane = outputWnd.OutputWindowPanes.Add("Wisej Designer");
                }
                outputPane.OutputString(error + "\r\n");
            } catch {
            }
        }

        /// <summary>
        /// Returns the AssemblyName for the current project.
        /// </summary>
        public static string GetAssemblyName(EnvDTE.DTE dte) {
            if (dte == null)
                return null;

            // The "as string" cast gives null for a non-string value, and any exception also gives
            // null.
            try {
                var project = GetCurrentProject(dte);
                if (project != null)
                    return project.Properties.Item("AssemblyName").Value as string;
            } catch {
            }
            return null;
        }

        /// <summary>
        /// Returns the DefaultNamespace for the current project.
        /// </summary>
        public static string GetDefaultNamespace(EnvDTE.DTE dte) {
            if (dte == null)
                return null;

            try {
                var project = GetCurrentProject(dte);
                if (project != null)
                    return project.Properties.Item("DefaultNamespace").Value as string;
            } catch {
            }
            return null;
        }

        /// <summary>
        /// Returns the OutputPath of the active configuration for the current project.
        /// </summary>
        public static string GetOutputPath(EnvDTE.DTE dte) {
            if (dte == null)
                return null;

            try {
                var project = GetCurrentProject(dte);
                // A missing configuration manager or active configuration yields null through the
                // null-conditional chain.
                if (project != null)
                    return project.ConfigurationManager?.ActiveConfiguration?.Properties.Item("OutputPath").Value as string;
            } catch {
            }
            return null;
        }

        /// <summary>
        /// Returns the directory of the current project.
        /// </summary>
        public static string GetProjectPath(EnvDTE.DTE dte) {
            if (dte == null)
                return null;

            try {
                var project = GetCurrentProject(dte);
                // FullName is the project file's path, so this returns the folder that contains
                // it.
                if (project != null)
                    return System.IO.Path.GetDirectoryName(project.FullName);
            } catch {
            }
            return null;
        }

        /// <summary>
        /// Adds an existing item to the current project.
        /// </summary>
        public static void AddExistingItem(EnvDTE.DTE dte, string path) {

            if (dte == null)
                return;
            try {
                // Goes through DTE ItemOperations rather than GetCurrentProject; failures are
                // swallowed.
                dte.ItemOperations.AddExistingItem(path);
            } catch {
            }
        }

        #region Portable Helpers

        private static void LoadVisualStudioShellAssemblies() {
            try {
                // get the first loaded assembly
                Assembly assembly = AppDomain.CurrentDomain.GetAssemblies().FirstOrDefault(a => {
                    string name = a.GetName().Name;
                    if (name.StartsWith("Microsoft.VisualStudio.Shell.")) {
                        name = name.Substring("Microsoft.VisualStudio.Shell.".Length);
                        float v = 0;
                        if (float.TryParse(name, out v)) {
                            return true;
                        }
                    }
                    return false;
                });

                if (assembly != null)
                    serviceProviderType = assembly.GetType("Microsoft.VisualStudio.Shell.ServiceProvider");
            } catch {
            }
        }

        private static IServiceProvider GetServiceProvider(EnvDTE.DTE dte) {
            if (serviceProvider == null && serviceProviderType != null && dte != null) {
                // Created through reflection with the DTE as the constructor argument, so this
                // code binds to no fixed Shell assembly version.
                serviceProvider = (IServiceProvider)Activator.CreateInstance(serviceProviderType, new object[] { dte });
            }
            return serviceProvider;
        }

        /// <summary>
        /// Gets the IVsHierarchy container for the associated EnvDTE.Project object.
        /// </summary>
        private static IVsHierarchy GetIVsHierarchy(IServiceProvider provider, EnvDTE.Project project) {
            IVsHierarchy hierarchy = null;

            if (null == provider)
                throw new ArgumentNullException("provider");

            if (null == project)
                throw new ArgumentNullException("project");

            // A missing solution service returns null, which GetTypes treats as a project to skip.
            IVsSolution solution = (IVsSolution)provider.GetService(typeof(IVsSolution));
            if (null == solution)
                return null;

            // The returned HRESULT is not checked; callers handle a null hierarchy by skipping the
            // project.
            solution.GetProjectOfUniqueName(project.UniqueName, out hierarchy);

            return hierarchy;
        }

        /// <summary>
        /// Returns the currently active project by examining the active document
        /// or the selected item in the Solution Explorer.
        /// </summary>
        private static EnvDTE.Project GetCurrentProject(EnvDTE.DTE dte) {

            if (dte == null)
                return null;

            var selectedItems = dte.SelectedItems;

            // given priority to the selected item in the Solution Explorer, even if 
            // the selected item is not a Wisej form.
            if (selectedItems != null) {
                if (selectedItems.Count > 0) {
                    // Only the first selected item counts; a selected node with no ProjectItem
                    // falls through to the active document.
                    var project = selectedItems.Item(1).ProjectItem?.ContainingProject;
                    if (project != null)
                        return project;
                }
            }

            // try to get the project from the active document.
            var activeDocument = dte.ActiveDocument;
            if (activeDocument != null) {
                var project = activeDocument.ProjectItem?.ContainingProject;
                if (project != null)
                    return project;
            }
            return null;
        }

        #endregion
    }
}
