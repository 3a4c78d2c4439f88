/*
 * Reads resource bytes for the designer, either from a file under the project folder or from a
 * manifest resource of a loaded assembly. Initialize must run first. It builds a cache of project
 * assemblies that carry manifest resources and hooks AppDomain events, so assemblies loaded later
 * join the cache and requests from the assembly defining WisejConfiguration can be resolved from
 * the project's output folder. A lookup takes the first path segment as the assembly key and turns
 * the rest into a file path or a dotted manifest name.
 */
using EnvDTE;
using System;
using System.Collections.Generic;
using System.ComponentModel.Design;
using System.IO;
using System.Linq;
using System.Reflection;
using Wisej.Core;

namespace Wisej.Design
{
    internal static class EmbeddedResourceManager
    {
        static private DTE dte;
        /// <summary>
        /// Preloaded entries are keyed by the assembly string the project reports, and later loads
        /// by simple assembly name. The field is null until Initialize builds it.
        /// </summary>
        static private Dictionary<string, Assembly> AssemblyCache;

        /// <summary>
        /// Gets the byte array content of the resource that is embedded into one of the referenced assemblies or local files.
        /// </summary>
        /// <param name="resourcePath">The path to the embedded resource.</param>
        /// <returns></returns>
        public static byte[] GetEmbeddedResource(string resourcePath)
        {
            // Returns null here only when the cache exists and is empty; a cache that was never
            // built falls through to the lookups below.
            if (AssemblyCache?.Count < 1)
                return null;

            var resourceParts = resourcePath.Split('/', '\\');
            // For "App/Images/a.png", when App matches the configured assembly name, the bytes
            // come from <ProjectPath>\Images\a.png; otherwise App becomes the assembly key.
            var assemblyName = resourceParts.Length > 1 ? resourceParts[0] : null;

            // Wisej 3 -> resource is a path.
            if (assemblyName == WisejConfiguration.AssemblyName)
                return GetEmbeddedResourceFromFile(Path.Combine(WisejConfiguration.ProjectPath, string.Join("\\", resourceParts, 1, resourceParts.Length - 1)));

            // Wisej 2 -> resource is a manifest entry.
            // Replace dash "-" and spaces " " in the directory and file names with underscore "_".
            // This is to support legacy file naming convention for embedded resources.
            for (int i = 1, limit = resourceParts.Length - 1; i < limit; i++)
            {
                // Only the segments between the first and the last are rewritten. For
                // "MyLib/My-Folder/icon-1.png" the manifest name becomes "My_Folder.icon-1.png",
                // and the last segment keeps its dashes and spaces.
                resourceParts[i] = resourceParts[i].Replace("-", "_");
                resourceParts[i] = resourceParts[i].Replace(" ", "_");
            }
            var resourceName = string.Join(".", resourceParts, 1, resourceParts.Length - 1);

            return GetEmbeddedResourceFromAssembly(assemblyName, resourceName);
        }

        private static byte[] GetEmbeddedResourceFromFile(string filePath)
        {
            if (File.Exists(filePath))
                return File.ReadAllBytes(filePath);

            return null;
        }

        private static byte[] GetEmbeddedResourceFromAssembly(string assemblyName, string resourceName)
        {
            if (assemblyName != null && AssemblyCache != null && AssemblyCache.TryGetValue(assemblyName, out var assembly) && assembly.IsDynamic == false)
            {
                // An exact case-insensitive match wins. Otherwise the first name in manifest order
                // that ends with "." plus the requested name is taken, so "Images.a.png" also
                // finds "MyLib.Images.a.png".
                var endResourceName = "." + resourceName;
                var manifestResources = assembly.GetManifestResourceNames();
                var foundResource =
                    manifestResources.FirstOrDefault(n => n.Equals(resourceName, StringComparison.InvariantCultureIgnoreCase)) ??
                    manifestResources.FirstOrDefault(o => o.EndsWith(endResourceName, StringComparison.InvariantCultureIgnoreCase));

                if (foundResource != null)
                {
                    using (var resourceStream = assembly.GetManifestResourceStream(foundResource))
                    using (var reader = new BinaryReader(resourceStream))
                        return reader.ReadBytes((int)resourceStream.Length);
                }
            }

            return null;
        }

        /// <summary>
        /// Can run more than once. dte is replaced on each call, but the cache is built and the
        /// handlers attached only on the first call, under the lock the load handler also takes.
        /// </summary>
        internal static void Initialize(DTE dte, IServiceProvider provider)
        {
            if (dte == null || provider == null)
                return;

            EmbeddedResourceManager.dte = dte;

            lock (typeof(EmbeddedResourceManager))
            {
                // try to load the assemblies from the project only the first time.
                if (AssemblyCache == null)
                {
                    PreloadReferencedAssemblies(dte, provider);

                    AppDomain.CurrentDomain.AssemblyLoad += CurrentDomain_AssemblyLoad;

                    AppDomain.CurrentDomain.AssemblyResolve += CurrentDomain_AssemblyResolve;
                }
            }
        }

        /// <summary>
        /// Each project assembly string is loaded through the type resolution service. A failure
        /// skips only that assembly, and only assemblies with at least one manifest resource are
        /// cached.
        /// </summary>
        private static void PreloadReferencedAssemblies(DTE dte, IServiceProvider provider)
        {
            AssemblyCache = new Dictionary<string, Assembly>();

            // get the assemblies from the project.
            var projectAssemblies = VisualStudio.GetAssemblies(dte);

            // use the type resolution service to load the project assemblies.
            var typeResolution = (ITypeResolutionService)provider.GetService(typeof(ITypeResolutionService));
            if (projectAssemblies != null && projectAssemblies.Count > 0 && typeResolution != null)
            {
                foreach (var assemblyPath in projectAssemblies)
                {
                    try
                    {
                        var assembly = typeResolution.GetAssembly(new AssemblyName(assemblyPath));
                        if (assembly != null && HasEmbeddedResources(assembly))
                            AssemblyCache[assemblyPath] = assembly;
                    }
                    catch
                    {
                    }
                }
            }
        }

        /// <summary>
        /// Dynamic assemblies are rejected before GetManifestResourceNames is called, since that
        /// call is not supported on them.
        /// </summary>
        private static bool HasEmbeddedResources(Assembly assembly)
        {
            return assembly != null && !assembly.IsDynamic && assembly.GetManifestResourceNames().Count() > 0;
        }

        /// <summary>
        /// Acts only for requests from the assembly that defines WisejConfiguration, looking for
        /// &lt;name&gt;.dll in the project's output folder. Returning null leaves resolution to
        /// other handlers.
        /// </summary>
        private static Assembly CurrentDomain_AssemblyResolve(object sender, ResolveEventArgs args)
        {
            if (args.RequestingAssembly == typeof(Wisej.Core.WisejConfiguration).Assembly)
            {
                var assemblyName = new AssemblyName(args.Name).Name;
                var assemblyDll = Path.Combine(ResourceManager.GetRootPath(), ResourceManager.GetOutputPath(), assemblyName) + ".dll";
                if (File.Exists(assemblyDll))
                    return VisualStudio.LoadDynamicAssembly(dte, assemblyDll);
            }

            return null;
        }

        /// <summary>
        /// Attached only after the dictionary exists, so AssemblyCache is non-null here. A later
        /// assembly with the same simple name replaces the earlier entry.
        /// </summary>
        private static void CurrentDomain_AssemblyLoad(object sender, AssemblyLoadEventArgs args)
        {
            lock (typeof(EmbeddedResourceManager))
            {
                if (HasEmbeddedResources(args.LoadedAssembly))
                {
                    var assembly = args.LoadedAssembly;
                    var name = assembly.GetName().Name;
                    AssemblyCache[name] = assembly;
                }
            }
        }
    }
}
