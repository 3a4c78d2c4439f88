using System;
using System.IO;
using System.Web;

namespace Wisej.Core
{
    /// <summary>
    /// Registered as an IIS/ASP.NET module, it redirects extension-less URLs to the application
    /// whose JSON configuration file is found on disk.
    /// </summary>
    public class HttpModule : IHttpModule
    {
        private static string ASP_EXTENSION = ".aspx";
        private static string MVC_EXTENSION = ".cshtml";

        #region IHttpModule Members

        /// <summary>
        /// Attaches the request handler to the application.
        /// </summary>
        /// <param name="app"></param>
        public void Init(HttpApplication app)
        {
            app.BeginRequest += app_BeginRequest;
        }

        /// <summary>
        /// Rewrites requests that map to an application.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void app_BeginRequest(object sender, EventArgs e)
        {
            try
            {
                // look for a path that maps to a wisej application
                // and rewrite it to the correct wisej core
                // when passed the url/Default and that corresponds to 
                // a directory, we assume the entire url is an application path.
                HttpApplication app = (HttpApplication)sender;
                HttpRequest request = app.Request;
                // Path excludes the query string, so the extension checks only ever see the file
                // part of the URL.
                string path = request.Path;

                // ignore extensions like .gif,.png etc.

                if (!Path.HasExtension(path))
                {
                    // Physical root of the web application; FindRoute stops climbing when it
                    // reaches this folder.
                    string basePath = request.MapPath("~/");

                    string relativeUrl = path;
                    string url = request.MapPath(relativeUrl);

                    // try to find a configuration file
                    // stop at root url/.
                    // first look for an .json file with the same name in the same directory.
                    // if not found, look for Default.json in the same directory.

                    // did we hit an application?
                    string applicationConfigurationFile = FindApplication(url);
                    if (applicationConfigurationFile != null)
                    {
                        var configuration = Configuration.GetInstance(applicationConfigurationFile);
                        if (configuration != null && !string.IsNullOrEmpty(configuration.Url))
                        {
                            // rebaseClientPath keeps relative URLs in the page resolving against
                            // the address the user typed, not the rewritten one.
                            app.Context.RewritePath(configuration.Url, rebaseClientPath: true);
                        }
                    }
                    else
                    {
                        // no config file, go find it in the parent folders.
                        var routeConfigurationFile = FindRoute(url, basePath);
                        if (routeConfigurationFile != null)
                        {
                            Configuration configuration = Configuration.GetInstance(routeConfigurationFile);
                            if (configuration != null && !string.IsNullOrEmpty(configuration.Url))
                            {
                                // allow only the configured routes.
                                if (IsAllowedRoute(request, url, configuration.AllowedRoutes))
                                {
                                    var wisejUrl = configuration.Url;

                                    // Unlike the direct application match, this rewrite does not
                                    // rebase the client path.
                                    app.Context.RewritePath(wisejUrl);
                                }
                            }
                        }
                    }


                }
                else if (path.EndsWith(ASP_EXTENSION) || path.EndsWith(MVC_EXTENSION))
                {
                    // Page and view requests get their session restored before the page runs.
                    SessionManager.Restore(request);
                }
            }
            catch (Exception ex)
            {
                // Any failure is logged and swallowed, so the request always continues unchanged.
                LogManager.Log(ex);
            }
        }

        /// <summary>
        /// Determines if the route is included in the AllowedRoutes list in the configuration.
        /// AllowedRoutes is a list of application sub folders that are allowed.
        /// </summary>
        /// <param name="request"></param>
        /// <param name="route"></param>
        /// <param name="allowedRoutes"></param>
        /// <returns></returns>
        private bool IsAllowedRoute(HttpRequest request, string route, string[] allowedRoutes)
        {
            // A null or empty list allows nothing, so a parent configuration without AllowedRoutes
            // never captures subfolder requests.
            if (allowedRoutes != null && allowedRoutes.Length > 0)
            {
                for (int i = 0; i < allowedRoutes.Length; i++)
                {
                    // This is a plain prefix test on the physical path, so an entry "app" also
                    // matches a folder like "app2".
                    if (route.StartsWith(request.MapPath("~/" + allowedRoutes[i])))
                        return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Tries to find the json configuration file that tells us
        /// this directory is an application.
        /// </summary>
        /// <param name="path"></param>
        /// <param name="basePath"></param>
        /// <returns></returns>
        private static string FindRoute(string path, string basePath)
        {
            try
            {
                // Recursion is limited to extension-less paths, the same ones BeginRequest
                // handles.
                if (Path.HasExtension(path))
                    return null;

                // The candidate file is named after the folder, e.g. "C:\site\app" becomes
                // "C:\site\app.json".
                string file = Path.ChangeExtension(path, ".json");

                if (File.Exists(file))
                    return file; // relative file path.

                file = Path.Combine(path, "Default.json");

                if (File.Exists(file))
                    return file; // relative file path.

                // don't search over the top of the base path.
                if ((path + Path.DirectorySeparatorChar) == basePath)
                    return null;

                var parent = Directory.GetParent(path);
                if (parent == null)
                    return null;

                // Recurse into the parent folder, which ends at basePath or at the drive root.
                return FindRoute(parent.ToString(), basePath);
            }
            catch (Exception ex)
            {
                LogManager.Log(ex);
                // File-system errors, such as an invalid path, count as "not found".
                return null;
            }
        }

        /// <summary>
        /// Tries to find the json configuration file with the same name of the folder or the Default.json.
        /// The folder name || Default.json is what user types in the browser to load the application.
        /// </summary>
        /// <param name="path"></param>
        /// <returns></returns>
        private static string FindApplication(string path)
        {
            try
            {
                if (Path.HasExtension(path))
                    return null;

                string file = Path.ChangeExtension(path, ".json");

                if (File.Exists(file))
                    return file; // relative file path.

                file = Path.Combine(path, "Default.json");

                if (File.Exists(file))
                    return file; // relative file path.

                // look no further.
                return null;
            }
            catch (Exception ex)
            {
                LogManager.Log(ex);
                return null;
            }
        }

        public void Dispose()
        { }

        #endregion

    }
}
