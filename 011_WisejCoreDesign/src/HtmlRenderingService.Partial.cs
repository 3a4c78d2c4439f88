/*
 * Design-time rendering service bound to one Wisej control. The constructor collects Visual Studio
 * services from the control's site, starts the local HTTP server, builds the settings and the
 * default theme, and creates the HtmlRenderer. Each time the designer host is activated, the
 * project's theme, path, assembly name and namespace are pushed into the global configuration.
 * Loading an assembly that carries Wisej resources clears the resource cache, rebuilds the
 * settings and reloads the renderer. Render adds design-mode extender data to the config before
 * handing off to the renderer, and the service disposes itself together with the control.
 */
using EDTE = EnvDTE;
using Wisej.Base;
using Wisej.Core;
using System;
using System.Drawing;
using System.IO;
using System.Web.Hosting;
using System.Reflection;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Runtime.CompilerServices;
using System.Windows.Forms;

namespace Wisej.Core.Design
{
    internal class HtmlRenderingService : IDisposable, IHtmlRenderingService
    {
        private EDTE.DTE dte;
        private IDesignerHost host;
        private IWisejControl control;
        private HtmlRenderer renderer;
        private HtmlRendererSettings settings;
        private System.Web.UI.Design.IWebApplication webApplication;
        private IExtenderListService extenderListService;

        public HtmlRenderingService(IWisejControl control)
        {
            this.control = control;
            // Requires the control to be sited. Initialize below depends on this host.
            this.host = (IDesignerHost)((IComponent)control).Site.GetService(typeof(IDesignerHost));
            Initialize();

            // hook the designer's owner control's destructor.
            ((Control)control).Disposed += Owner_Disposed;

            // Order matters here: LoadSettings needs Platform, and LoadDefaultTheme reads the
            // settings it creates.
            this.Platform = control.Platform;
            this.LoadSettings();
            this.LoadDefaultTheme();

            renderer = new HtmlRenderer(settings, this.Theme);
            // Runs on every activation, so whichever designer is active resets the shared static
            // configuration.
            this.host.Activated += Host_Activated;

            // An AppDomain-wide subscription, removed in Dispose.
            AppDomain.CurrentDomain.AssemblyLoad += CurrentDomain_AssemblyLoad;
        }

        private void Host_Activated(object sender, EventArgs e)
        {
            try
            {
        Wisej.Base.ApplicationBase.Theme = this.Theme;

                WisejConfiguration.WebApplication = webApplication;
                if (webApplication != null)
                    WisejConfiguration.ProjectPath = webApplication.RootProjectItem.PhysicalPath;

                if (dte != null)
                {
                    // Throws when there is no active document. The catch below absorbs this and
                    // skips the remaining updates.
                    EDTE.Project project = dte.ActiveDocument.ProjectItem.ContainingProject;
                    WisejConfiguration.AssemblyName = project.Properties.Item("AssemblyName").Value;
                    WisejConfiguration.DefaultNamespace = project.Properties.Item("DefaultNamespace").Value;

                    // Falls back to the folder of the project file plus a separator, e.g.
                    // "App\App.csproj" gives "App\".
                    if (webApplication == null || String.IsNullOrEmpty(WisejConfiguration.ProjectPath))
                        WisejConfiguration.ProjectPath = Path.GetDirectoryName(project.FullName) + Path.DirectorySeparatorChar;
                }

                ClientTheme.ProjectPath = WisejConfiguration.ProjectPath;
            }
            catch
            {
                // ignore all the errors here because there is no place to display it.
            }
        }

        private void Initialize()
        {
            WisejConfiguration.DesignMode = true;

            if (host != null)
            {
                dte = (EDTE.DTE)host.GetService(typeof(EDTE.DTE));
                webApplication = (System.Web.UI.Design.IWebApplication)host.GetService(typeof(System.Web.UI.Design.IWebApplication));
            }

            // May be null, and Render checks for that before collecting extenders.
            extenderListService = (IExtenderListService)((IComponent)control).Site.GetService(typeof(IExtenderListService));

            HttpInternalServer.Start();
            ClientThemeReader.SvgRenderer = SvgRenderer.Render;
        }

        private void CurrentDomain_AssemblyLoad(object sender, AssemblyLoadEventArgs args)
        {
            // load and restart the renderer when the wisej core assembly is loaded in or updated.
            if (WisejResourcesAttribute.HasResources(args.LoadedAssembly))
            {
                // Clearing the cache lets the rebuilt surface and resources come from the newly
                // loaded assembly. The current Theme is kept and only its mixins are reapplied.
                LoadSettings(true);
                this.Theme.ApplyThemeMixins(true);
                this.renderer.Load(this.settings.DesignerUrl);
            }
        }

        public bool IsDisposed
        {
            get;
            private set;
        }

        public ClientPlatform Platform
        {
            get;
            private set;
        }

        public ClientTheme Theme
        {
            get;
            private set;
        }

        private void LoadDefaultTheme()
        {
            this.Theme = this.settings.DefaultTheme;
        }

        private void LoadSettings(bool clearCache = false)
        {
            if (clearCache)
            {
                Wisej.Core.ResourceManager.Cache.Clear();
            }

            // Each call rewrites the design surface file and resets the global debug mode.
            this.settings = new HtmlRendererSettings(this.control, this.Platform);
        }

        public void LoadTheme(string name)
        {
            var theme = ClientTheme.GetInstance(name);
            // A reference comparison: only a different instance reloads the renderer and persists
            // the name.
            if (theme != this.Theme)
            {
                this.Theme = theme;
                this.Theme.ApplyThemeMixins(true);

                renderer.LoadTheme(theme);
                // The settings setter writes the theme name to the registry.
                this.settings.DefaultTheme = theme;
            }
        }

        public void Render(IWisejControl control, DynamicObject config, Action<Image, object> callback)
        {
            if (this.extenderListService != null)
            {
                var providers = this.extenderListService.GetExtenderProviders();
                if (providers != null && providers.Length > 0)
                {
                    List<object> extenders = null;

                    for (int i = 0; i < providers.Length; i++)
                    {
                        // Only providers implementing IWisejExtenderProvider count, and null
                        // results are skipped. The list is created only when the first extender is
                        // found.
                        if (providers[i] is IWisejExtenderProvider provider)
                        {
                            var extender = provider.RenderDesignMode((IWisejComponent)control);
                            if (extender != null)
                            {
                                if (extenders == null)
                                    extenders = new List<object>();
                                extenders.Add(extender);
                            }
                        }
                    }

                    // Null-conditional: an uncreated list compares as false, so "extenders" is
                    // left out of config.
                    if (extenders?.Count > 0)
                    {
                        // Mutates the caller's config object before it reaches the renderer.
                        config["extenders"] = extenders.ToArray();
                    }
                }
            }

            this.renderer.Render(control, config, callback);
        }

        private void Owner_Disposed(object sender, EventArgs e)
        {
            this.Dispose();
        }

        public void Dispose()
        {
            // Guards against running twice, e.g. from the control's Disposed event and an explicit
            // call.
            if (this.IsDisposed) return;

            try
            {
                // Set before cleanup so the service counts as disposed even if the renderer
                // throws.
                this.IsDisposed = true;

                this.renderer.Dispose();
                this.renderer = null;

                AppDomain.CurrentDomain.AssemblyLoad -= CurrentDomain_AssemblyLoad;
            }
            catch
            {
                // ignore cleainig up errors.
            }
        }
    }
}
