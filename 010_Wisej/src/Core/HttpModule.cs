using System;
using System.ComponentModel;
using System.IO;
using System.Web;

namespace Wisej.Core {
	/// <summary>
	/// Handles the Wisej HttpModule
	/// </summary>
	[EditorBrowsable(EditorBrowsableState.Never)]
	public class HttpModule : System.Web.IHttpModule {

		/// <summary>
		/// Registers the HttpModule
		/// </summary>
		public static void Start() {
			System.Web.HttpApplication.RegisterModule(typeof(HttpModule));
		}

		/// <summary>
		/// Initializes the HttpModule
		/// </summary>
		public void Init(HttpApplication app) {
			app.BeginRequest += app_BeginRequest;
		}

		private static string ASP_EXTENSION = ".aspx";
		private static string MVC_EXTENSION = ".cshtml";

		/// <summary>
		/// Handles BeginRequest event
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void app_BeginRequest(object sender, EventArgs e) {
			try {
				HttpApplication app = (HttpApplication)sender;
				HttpRequest request = app.Request;

				string path = request.Path;

				// skip the health check requests unless the request is a .wx request.
				if (!request.FilePath.EndsWith(".wx")) {
					// Only direct requests are checked: no referrer, or a referrer equal to the
					// requested URL.
					if (request.UrlReferrer == null || request.UrlReferrer.PathAndQuery == request.RawUrl) {
						try {
							// A skipped health check ends here, with no path rewrite or session
							// restore.
							if (HealthCheck.SkipServer(app.Context))
								return;
						}
						catch (Exception ex) {
							LogManager.Log(ex);
							throw;
						}
					}
				}

				// Only extension-less paths are mapped to an application or route file.
				if (!Path.HasExtension(path)) {
					string input = request.MapPath(path);
					string appPath = request.ApplicationPath;
					if (appPath != "/")
						appPath += "/";

					// check if it already points to an app.
					string appJson = FindApplication(input);
					if (appJson != null) {
						Configuration application = Configuration.GetInstance(appJson);
						if (application != null && !String.IsNullOrEmpty(application.Url)) {
							app.Context.RewritePath(application.Url, rebaseClientPath: true);
						}
					}
					else {
						string basePath = request.MapPath("~/");
						string routePath = FindRoute(input, basePath);
						if (routePath != null) {
							Configuration application = Configuration.GetInstance(routePath);
							// The rewrite needs the requested physical path to fall under an
							// allowed route; a null or empty list rejects every route.
							if (application != null && !String.IsNullOrEmpty(application.Url) && IsAllowedRoute(request, input, application.AllowedRoutes)) {
								var url = application.Url;
								app.Context.RewritePath(url);
							}
						}
					}
				}
				else if (path.EndsWith(ASP_EXTENSION) || path.EndsWith(MVC_EXTENSION)) {
					SessionManager.Restore(request);
				}
			}
			catch (Exception ex) {
				// Errors are logged and swallowed, so the request goes on unrewritten.
				LogManager.Log(ex);
			}
		}

		/// <summary>
		/// Checks if the route has ben explicitly allowed by configuration.
		/// </summary>
		/// <param name="request"></param>
		/// <param name="route"></param>
		/// <param name="allowedRoutes"></param>
		/// <returns></returns>
		bool IsAllowedRoute(HttpRequest request, string route, string[] allowedRoutes) {
			if (allowedRoutes != null && allowedRoutes.Length > 0) {
				for (int i = 0; i < allowedRoutes.Length; i++) {
					// Case-insensitive prefix match on physical paths: an allowed route "admin"
					// also matches a request for "administration".
					if (route.StartsWith(request.MapPath("~/" + allowedRoutes[i]), StringComparison.InvariantCultureIgnoreCase))
						return true;
				}
			}
			return false;
		}

		//
		// Goes through the directory and its parents checking for the route app.json. If not found, it returns null.
		//
		static string FindRoute(string path, string basePath) {
			string file;

			try {
				if (Path.HasExtension(path))
					return null;

				// filename must be the same name as the directory with an .json extension.
				file = Path.ChangeExtension(path, ".json");
				if (File.Exists(file))
					return file;

				// check if the filename is the default json file.
				file = Path.Combine(path, WisejConfiguration.DEFAULT_JSON);
				if (File.Exists(file))
					return file;

				// the base directory is sacred. 
				if ($"{path}{Path.DirectorySeparatorChar}" == basePath)
					return null;

				var parent = Directory.GetParent(path);
				if (parent == null)
					return null;

				// Walks up one directory per call until a file is found, the root is reached, or
				// there is no parent.
				return FindRoute(parent.ToString(), basePath);

			}
			catch (Exception ex) {
				LogManager.Log(ex);
				return null;
			}
		}

		//
		// Goes through the directory checking for the route app.json. If not found, it returns null.
		//
		static string FindApplication(string path) {

			try {
				if (Path.HasExtension(path))
					return null;

				// filename must be the same name as the directory with an .json extension.
				string file = Path.ChangeExtension(path, ".json");
				if (File.Exists(file))
					return file;

				// check if the filename is the default json file.
				file = Path.Combine(path, WisejConfiguration.DEFAULT_JSON);
				if (File.Exists(file))
					return file;

				return null;
			}
			catch (Exception ex) {
				LogManager.Log(ex);
				return null;
			}
		}

		/// <summary>
		/// Disposes the HttpModule resources.
		/// </summary>
		public void Dispose() {
		}
	}
}
