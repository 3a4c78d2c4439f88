using System;
using System.IO;
using System.Threading.Tasks;

using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Http.Extensions;
using Microsoft.AspNetCore.WebUtilities;
using Microsoft.Extensions.Primitives;

namespace Wisej.Core
{
    /// <summary>
    /// Provides an ASP.NET middleware handler for Wisej.NET requests.
    /// </summary>
    [CLSCompliant(false)]
    public class WisejMiddleware
    {
        private readonly RequestDelegate _next;
        private readonly IApplicationBuilder _app;
        private HttpHandler _httpHandler = null;
        private IHostingEnvironment _env;

        [ThreadStatic]
        internal static Microsoft.AspNetCore.Http.HttpContext HttpContext;

        #region WisejMiddleware

        /// <summary>
        /// Constructor.
        /// </summary>
        public WisejMiddleware(RequestDelegate next, IApplicationBuilder app)
        {
            _app = app;
            _next = next;
        }

        #endregion

        #region Invocation

        /// <summary>
        /// Process the http request.
        /// </summary>
        public Task Invoke(Microsoft.AspNetCore.Http.HttpContext context, IHostingEnvironment env)
        {
            _env = env;

            // The context is stored per thread so static code running on this thread can reach the
            // current request.
            HttpContext = context;

            // A true result means BeginRequest has already produced the response, so the pipeline
            // stops here.
            if (BeginRequest(context))
                return Task.CompletedTask;

            // if this is a WebSocket or Http(s) request, process the request with the Wisej interface.
            if (GetFileExtension(context.Request.Path.Value) == ".wx")
                return ProcessWisejRequest(context);

            return _next(context);
        }

        /// <summary>
        /// Process a Wisej application request.
        /// </summary>
        /// <param name="context"></param>
        /// <returns></returns>
        private Task ProcessWisejRequest(Microsoft.AspNetCore.Http.HttpContext context)
        {
            // The handler is created on first use and then shared by every later request through
            // this middleware instance.
            if (_httpHandler == null)
                _httpHandler = new HttpHandler();

            if (context.WebSockets.IsWebSocketRequest)
                return _httpHandler.ProcessWebSocketRequest(context);
            else
                return _httpHandler.ProcessHttpRequest(context);
        }


        /// <summary>
        /// Returns the file extension of a request URL.
        /// </summary>
        /// <param name="url"></param>
        /// <returns></returns>
        private static string GetFileExtension(string url)
        {
            // Only the path up to the first segment that has an extension is kept, so
            // "/app/index.wx/extra" yields ".wx", the same result as "/app/index.wx".
            var parts = url.Split('/');
            for (int i = 0; i < parts.Length; i++)
            {
                if (System.IO.Path.HasExtension(parts[i]))
                {
                    // The segments after the one with an extension are dropped before the
                    // extension is read.
                    url = string.Join("/", parts, 0, i + 1);
                    break;
                }
            }
            return System.IO.Path.GetExtension(url);
        }

        /// <summary>
        /// Maps the path to the web root folder.
        /// </summary>
        /// <param name="path"></param>
        /// <returns></returns>
        private string MapPath(string path)
        {
            var root = _env.WebRootPath;
            if (string.IsNullOrEmpty(path))
                return root;

            // strip the leading slash.
            if (path.StartsWith("/"))
                path = path.Substring(1);
            else if (path.StartsWith("~/"))
                path = path.Substring(2);

            // GetFullPath normalizes the combined path, so mapped paths can be compared by prefix
            // in IsAllowedRoute.
            return System.IO.Path.GetFullPath(System.IO.Path.Combine(root, path));
        }

        #endregion

        #region Request Handlers

        /// <summary>
        /// Initializes the request and parses the request for application urls.
        /// </summary>
        /// <param name="context"></param>
        private bool BeginRequest(Microsoft.AspNetCore.Http.HttpContext context)
        {
            try
            {
                var request = context.Request;
                var response = context.Response;

                var referrer = request.GetTypedHeaders().Referer;
                var requestPath = request.Path.Value;

                // let the health check handle the request.
                if (!requestPath.EndsWith(".wx")
                    && (referrer == null || referrer.PathAndQuery == request.GetDisplayUrl()))
                {
                    try
                    {
                        if (HealthCheck.SkipServer(context))
                            return true;
                    }
                    catch (Exception ex)
                    {
                        LogManager.Log(ex);
                        // The rethrown exception is logged again by the outer catch, which then
                        // lets the request continue.
                        throw;
                    }
                }

                // if this is a request for a resource, let it go to the wwroot folder.
                if (Path.HasExtension(requestPath))
                {
                    // restore the session for ASP.NET and MVC pages.
                    if (requestPath.EndsWith(ASP_EXTENSION) || requestPath.EndsWith(MVC_EXTENSION))
                        SessionManager.Restore(request);

                    // Returning false passes the request on to the ".wx" check and then to the
                    // next middleware.
                    return false;
                }

                // a folder with a matching "[foldername].json" file or containing the default
                // configuration file defines a Wisej application; otherwise look for a custom route.
                var path = MapPath(requestPath);

                // Only the requested folder itself is checked here; parent folders are searched by
                // FindRoute only when this finds nothing.
                var applicationSettingsFile = FindApplication(path);
                if (applicationSettingsFile != null)
                {
                    // remap this application request to the root of the web from the physical directory + the logical path.
                    var configuration = Configuration.GetInstance(applicationSettingsFile, GetUri(request));
                    if (configuration != null && !String.IsNullOrEmpty(configuration.Url))
                    {
                        // the extension used to be a hard requirement. Now it's optional but we still need
                        // to serve the extension-less request but allow the runtime to redirect using the correct path.
                        // e.g. http://domain/Folder1/Folder2/Folder3/ -> http://domain/Folder1/Folder2/Folder3/index.wx
                        if (!PathEndsInSlash(request.Path) && Path.GetFileName(applicationSettingsFile) == WisejConfiguration.DEFAULT_JSON)
                        {
                            // The 301 sends the browser to the same url with "/" appended, so the
                            // application's relative urls resolve against the folder.
                            RedirectToPathWithSlash(context);
                            return true;
                        }

                        var url = configuration.Url;
                        // A leading slash is added because the configured url is assigned as a
                        // request path, e.g. "Folder1/index.wx" becomes "/Folder1/index.wx".
                        if (!url.StartsWith("/"))
                            url = "/" + url;
                        request.Path = url;
                    }
                }
                else
                {
                    // try finding an application with a custom route assigned to it.
                    var applicationConfigurationFile = FindRoute(path,
                        Path.GetFullPath(_env.WebRootPath).TrimEnd(Path.DirectorySeparatorChar) + Path.DirectorySeparatorChar);
                    if (applicationConfigurationFile != null)
                    {
                        var configuration = Configuration.GetInstance(applicationConfigurationFile, GetUri(request));
                        if (configuration != null && !String.IsNullOrEmpty(configuration.Url))
                        {
                            // A custom route is rewritten only when the physical path lies under
                            // one of the configured allowed routes; otherwise the request passes
                            // on unchanged.
                            if (IsAllowedRoute(request, path, configuration.AllowedRoutes))
                            {
                                var url = configuration.Url;
                                if (!url.StartsWith("/"))
                                    url = "/" + url;
                                request.Path = url;
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Errors here never stop the request; it continues with whatever path it has at
                // this point.
                LogManager.Log(ex);
                // ok to continue
            }

            // continue the request handling.
            return false;
        }

        private Uri GetUri(Microsoft.AspNetCore.Http.HttpRequest request)
        {
            try
            {
                // The display url is rebuilt from the request, so a malformed host or path can
                // make the Uri constructor throw.
                return new Uri(request.GetDisplayUrl());
            }
            catch (Exception ex)
            {
                LogManager.Log(ex);
            }
            // Null is returned when the url cannot be parsed, and that null is passed on to
            // Configuration.GetInstance.
            return null;
        }

        internal static void RedirectToPathWithSlash(Microsoft.AspNetCore.Http.HttpContext context)
        {
            // The status and Location header are set without a body, and the caller returns true
            // so nothing else writes to the response.
            context.Response.StatusCode = StatusCodes.Status301MovedPermanently;
            var request = context.Request;
            var url = Microsoft.AspNetCore.Http.Extensions.UriHelper.BuildAbsolute(
                request.Scheme, request.Host, request.PathBase, request.Path + "/", request.QueryString);
                context.Response.Headers[Microsoft.Net.Http.Headers.HeaderNames.Location] = url;
        }

        internal static bool PathEndsInSlash(PathString path)
        {
            // An ordinal comparison keeps the slash test independent of culture.
            return path.HasValue && path.Value.EndsWith("/", StringComparison.Ordinal);
        }

        /// <summary>
        /// Returns true if the request contains at least one of the allowed routes.
        /// </summary>
        /// <param name="request"></param>
        /// <param name="route"></param>
        /// <param name="allowedRoutes"></param>
        /// <returns></returns>
        private bool IsAllowedRoute(Microsoft.AspNetCore.Http.HttpRequest request, string route, string[] allowedRoutes)
        {
            // A null or empty list never allows any route.
            if (allowedRoutes != null && allowedRoutes.Length > 0)
            {
                for (int i = 0; i < allowedRoutes.Length; i++)
                {
                    // The allowed route is mapped the same way as the request, e.g. "reports" maps
                    // to "<webroot>/reports", which is a prefix of "<webroot>/reports/q1".
                    if (route.StartsWith(MapPath("~/" + allowedRoutes[i])))
                        return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Traverses the current path down to the webroot and returns the first
        /// file found named "[foldername].json" or the default configuration file.
        /// </summary>
        private static string FindRoute(string path, string basePath)
        {
            try
            {
                // stop at the first extension.
                if (Path.HasExtension(path))
                    return null;

                // "[foldername].json" sits next to the folder, e.g. "<webroot>/app" is checked as
                // "<webroot>/app.json"; for the webroot itself that file would be outside it.
                var isRoot = path.TrimEnd(Path.DirectorySeparatorChar) + Path.DirectorySeparatorChar == basePath;
                var file = Path.ChangeExtension(path, ".json");
                if (!isRoot && File.Exists(file))
                    return file;

                file = Path.Combine(path, WisejConfiguration.DEFAULT_JSON);
                if (File.Exists(file))
                    return file;

                // reached the root, stop here.
                if (isRoot)
                    return null;

                // Each recursive call moves one folder up, and a null parent at the drive root
                // ends the search.
                var parentDirectory = Directory.GetParent(path);
                if (parentDirectory == null)
                    return null;

                return FindRoute(parentDirectory.ToString(), basePath);
            }
            catch (Exception ex)
            {
                // Any file system error is logged and treated as if no route were found.
                LogManager.Log(ex);
            }
            return null;
        }

        /// <summary>
        /// Returns the file named "[foldername].json" or the default configuration file
        /// in the specified path, or null if neither exists.
        /// </summary>
        /// <param name="path"></param>
        /// <returns></returns>
        private static string FindApplication(string path)
        {
            try
            {
                if (Path.HasExtension(path))
                    return null;

                // The same two file names are tried as in FindRoute, but only for this one folder.
                var configurationFile = Path.ChangeExtension(path, ".json");
                if (File.Exists(configurationFile))
                    return configurationFile;

                configurationFile = Path.Combine(path, WisejConfiguration.DEFAULT_JSON);
                if (File.Exists(configurationFile))
                    return configurationFile;

                return null;
            }
            catch (Exception ex)
            {
                LogManager.Log(ex);
            }
            return null;
        }

        private static string ASP_EXTENSION = ".aspx";
        private static string MVC_EXTENSION = ".cshtml";
        #endregion
    }
}
