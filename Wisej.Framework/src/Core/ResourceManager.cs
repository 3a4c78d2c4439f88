using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Net.Mime;
using System.Reflection;
using System.Text;
using System.Web;
using NUglify;
using CodeSettings = NUglify.JavaScript.CodeSettings;
using CssSettings = NUglify.Css.CssSettings;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Http.Extensions;
using Microsoft.AspNetCore.Http.Features;
using Microsoft.Net.Http.Headers;
using Wisej.Base;

namespace Wisej.Core {
	/// <summary>
	/// Implements the routes that return the loader, the bundled platform
	/// scripts and style sheets, the local or embedded resource files,
	/// the image properties of components and the downloads.
	/// </summary>
	internal class ResourceManager : IDisposable {

		/// <summary>
		/// Creates a new instance for the specified <see cref="HttpContext"/>.
		/// </summary>
		/// <param name="context"></param>
		public ResourceManager(Microsoft.AspNetCore.Http.HttpContext context) {

			this.Context = new WisejContext(context);
		}

		/// <summary>
		/// Gets or sets the current <see cref="WisejContext"/>.
		/// </summary>
		internal WisejContext Context {
			get; private set;
		}

		/// <summary>
		/// Gets the <see cref="ServiceType" /> handled by this instance.
		/// </summary>
		internal ServiceType Service {
			get; private set;
		}

		/// <summary>
		/// Processes the requested <see cref="ServiceType" /> and renders its response.
		/// </summary>
		/// <param name="service"></param>
		internal void Process(ServiceType service) {

			this.Service = service;

			if (service == ServiceType.None)
				return;

			try {

				switch (service) {
					case ServiceType.Start:

						this.ReturnWisejLoader();
						break;

					case ServiceType.Property:

						this.ReturnComponentResource();
						break;

					case ServiceType.Download:

						this.ReturnFile();
						break;

					case ServiceType.Resource:

						this.ReturnResource();
						break;
				}
			}
			catch (Exception ex) {

				LogManager.Log(ex);
			}
		}

		/// <summary>
		/// Returns the requested resource by its name.
		/// </summary>
		private void ReturnResource() {

			var request = this.Context.Request;
			if (request != null) {

				var name = Path.GetFileName((string)request.Path);
				if (name == "resource.wx")
					name = request.Query["f"];

				switch (name) {

					case "init":
						this.ReturnWisejResourcesList();
						return;

					case "wisej.js":
					case "wisej.min.js":
						this.ReturnWisejScripts(false);
						return;

					case "wisej-ext.js":
					case "wisej-ext.min.js":
						this.ReturnWisejScripts(true);
						return;

					case "wisej.css":
					case "wisej.min.css":
						this.ReturnWisejStyleSheets(false);
						return;

					case "wisej-ext.css":
					case "wisej-ext.min.css":
						this.ReturnWisejStyleSheets(true);
						return;

					case "wisej-worker.js":
						this.ReturnWisejWorker();
						return;

					case "wisej-offline.js":
						this.ReturnWisejOffline();
						return;
				}

				this.ReturnFileResource();
			}
		}

		/// <summary>
		/// Returns the wisej-loader.js.
		/// </summary>
		private void ReturnWisejLoader() {

			var request = this.Context.Request;
			var response = this.Context.Response;

			response.ContentType = "text/javascript";

			var platform = Wisej.Web.Application.Platform;
			var debug = WisejConfiguration.DebugMode;
			var js = ResourceManager.Cache.Get(debug ? "wisej-loader.js" : "wisej-loader.min.js", () => {

				using (var reader = new StreamReader(typeof(ResourceManager).Assembly.GetManifestResourceStream("Wisej.Platform.Wisej-Loader.js"))) {

					var source = reader.ReadToEnd();
					source = source.Replace("{version}", platform.Version.ToString());
					if (!debug) {

						source = MinifyJs(source);
					}

					return source;
				}
			}, false);

			var config = this.Context.Configuration;
			if (config == null) {

				// invalid application configuration. go home.
				response.StatusCode = 500;

				var statusFeature = response.HttpContext.Features.Get<IHttpResponseFeature>();
				if (statusFeature != null) {

					statusFeature.ReasonPhrase = "Cannot load the configuration file for " + request.GetDisplayUrl();
				}

				return;
			}

			var options = new {
				config.Loader,
				config.EnablePWA,
				config.OfflineUrl,
				config.ShowLoader,
				config.ResponseTimeout,
				config.BrowserCheck,
				config.NotSupportedUrl,
			};

			js = js.Replace("\"options\"", WisejSerializer.Serialize(options, WisejSerializerOptions.CamelCase));

			response.WriteAsync(js).Wait();
		}

		/// <summary>
		/// Returns the JavaScript code for the service Worker.
		/// </summary>
		private void ReturnWisejOffline() {

			var response = this.Context.Response;
			var js = ResourceManager.Cache.Get("Wisej-Offline.js", () => {

				using (var reader = new StreamReader(typeof(ResourceManager).Assembly.GetManifestResourceStream("Wisej.Platform.Wisej-Offline.js"))) {

					var source = reader.ReadToEnd();
					return source;
				}
			}, false);

			response.ContentType = "text/javascript";
			response.WriteAsync(js).Wait();
		}

		/// <summary>
		/// Returns the JavaScript code for the service Worker.
		/// </summary>
		private void ReturnWisejWorker() {

			var response = this.Context.Response;
			var config = this.Context.Configuration;

			if(config == null) {

				// invalid application configuration. go home.
				var request = this.Context.Request;
				response.StatusCode = 500;

				var statusFeature = response.HttpContext.Features.Get<IHttpResponseFeature>();
				if(statusFeature != null) {

					statusFeature.ReasonPhrase = "Cannot load the configuration file for " + request.GetDisplayUrl();
				}

				return;
			}

			var wisejVersion = Wisej.Web.Application.Platform.Version.ToString();
			var appVersion = Wisej.Web.Application.GetMainAssembly(config)?.GetCustomAttributes<AssemblyFileVersionAttribute>().FirstOrDefault()?.Version ?? "1.0.0.0";
			var js = ResourceManager.Cache.Get("Wisej-Worker.js", () => {

				using(var reader = new StreamReader(typeof(ResourceManager).Assembly.GetManifestResourceStream("Wisej.Platform.Wisej-Worker.js"))) {

					var source = reader.ReadToEnd();
					return source;
				}
			}, false);

			js = js.Replace("{app-version}", appVersion);
			js = js.Replace("{wisej-version}", wisejVersion);
			js = js.Replace("{offline-files}", this.GetOfflineFiles());

			response.ContentType = "text/javascript";
			response.WriteAsync(js).Wait();
		}

		/// <summary>
		/// Returns a list of all platform's resources.
		/// </summary>
		private void ReturnWisejResourcesList() {

			var response = this.Context.Response;
			response.ContentType = "application/json";
			try {

				var platform = Wisej.Web.Application.Platform;
				var debug = WisejConfiguration.DebugMode;
				var resources = ResourceManager.Cache.Get("Wisej.Resources", () => {

					var sb = new StringBuilder();

					var version = platform.Version.ToString();
					sb.Append("[");

					if (platform.JavaScripts != null && platform.JavaScripts.Length > 0) {

						sb.Append("\"");
						sb.Append(String.Join("?v=" + version + "\",\"", platform.JavaScripts));
						sb.Append($"?v={version}\"");
					}

					if (platform.StyleSheets != null && platform.StyleSheets.Length > 0) {

						sb.Append(",\"");
						sb.Append(String.Join("?v=" + version + "\",\"", platform.StyleSheets));
						sb.Append($"?v={version}\"");
					}

					sb.Append("]");

					return sb.ToString();

				}, false);

				response.WriteAsync(resources).Wait();
			}
			catch (UnauthorizedAccessException ex) {

				LogManager.Log(ex);
				var error = WisejSerializer.Serialize(new {
					error = SR.GetString("InitializationFailure", ex.Message)
				}, WisejSerializerOptions.CamelCase);
				response.WriteAsync(error).Wait();
			}
		}

		/// <summary>
		/// Returns the bundled wisej.js file.
		/// </summary>
		private void ReturnWisejScripts(bool extensions) {

			var request = this.Context.Request;
			var response = this.Context.Response;
			var debug = WisejConfiguration.DebugMode;

			// update the wisej.js cache file. 
			var fileName = ResourceManager.SaveWisejScripts(false, debug, extensions);
			var lastModified = GetLastModified(fileName);
			var eTag = GetETag(fileName, lastModified);

			// check whether the client has already the file cached and return
			// Not Modified status if so.
			if(IsCachedVersionValid(request, lastModified, eTag)) {

				SendNotModifiedResponse(response, lastModified, eTag);
				return;
			}

			response.ContentType = "text/javascript";

			// check if we can return a gzip encoded file.
			var acceptedEncoding = HttpHandler.GetAcceptedEncoding(request.Headers);
			if (acceptedEncoding.HasFlag(EncodingType.GZip) && File.Exists(fileName + "z")) {

				fileName += "z";
				response.Headers.Add(HeaderNames.ContentEncoding, "gzip");
			}

			response.Headers.Add(HeaderNames.CacheControl, "private");
			response.Headers.Add(HeaderNames.LastModified, lastModified.ToUniversalTime().ToString("R", CultureInfo.InvariantCulture));
			response.Headers.Add(HeaderNames.ETag, eTag);
			response.SendFileAsync(fileName).Wait();
		}

		/// <summary>
		/// Checks if the cached version sent by the client is still valid.
		/// </summary>
		/// <param name="request"></param>
		/// <param name="lastModified"></param>
		/// <param name="eTag"></param>
		/// <returns></returns>
		private static bool IsCachedVersionValid(Microsoft.AspNetCore.Http.HttpRequest request, DateTime lastModified, string eTag) {

			// check whether the client has already the file cached and return
			// Not Modified status if so.
			if (lastModified == DateTime.MaxValue) return false; // this is a dynamic assembly
			try {

				var ifNoneMatch = request.Headers["If-None-Match"];
				if (ifNoneMatch.Count > 0) {

					return ifNoneMatch[0] == eTag;
				}

				var ifModifiedSince = request.Headers["If-Modified-Since"];

				if (ifModifiedSince.Count > 0 &&
					DateTime.TryParse(ifModifiedSince, CultureInfo.InvariantCulture, DateTimeStyles.AdjustToUniversal, out var ifModifiedSinceDate)) {

					return
						ifModifiedSinceDate.Year >= lastModified.Year &&
						ifModifiedSinceDate.Month >= lastModified.Month &&
						ifModifiedSinceDate.Day >= lastModified.Day &&
						ifModifiedSinceDate.Hour >= lastModified.Hour &&
						ifModifiedSinceDate.Minute >= lastModified.Minute &&
						ifModifiedSinceDate.Second >= lastModified.Second;
				}
			}
			catch (Exception ex) {

				LogManager.Log(ex);
			}

			return false;
		}

		/// <summary>
		/// Sends the 304 Not Modified response to the client.
		/// </summary>
		/// <param name="response"></param>
		/// <param name="lastModified"></param>
		/// <param name="eTag"></param>
		private static void SendNotModifiedResponse(Microsoft.AspNetCore.Http.HttpResponse response, DateTime lastModified, string eTag) {

			// return 304 (Not Modified)
			response.StatusCode = 304;
			response.Headers.Add(HeaderNames.CacheControl, "private");
			response.Headers.Add(HeaderNames.LastModified, lastModified.ToUniversalTime().ToString("R", CultureInfo.InvariantCulture));
			response.Headers.Add(HeaderNames.ETag, eTag);
		}

		/// <summary>
		/// Returns the bundled wisej.css file.
		/// </summary>
		private void ReturnWisejStyleSheets(bool extensions) {

			var request = this.Context.Request;
			var response = this.Context.Response;
			var designMode = false;
			var debug = WisejConfiguration.DebugMode;

			// update the wisej.css cache file. 
			var fileName = ResourceManager.SaveWisejStyleSheets(designMode, debug, extensions);
			var lastModified = GetLastModified(fileName);
			var eTag = GetETag(fileName, lastModified);

			// check whether the client has already the file cached and return
			// Not Modified status if so.
			if (IsCachedVersionValid(request, lastModified, eTag)) {

				SendNotModifiedResponse(response, lastModified, eTag);
				return;
			}

			response.ContentType = "text/css";

			// check if we can return a gzip encoded file.
			var acceptedEncoding = HttpHandler.GetAcceptedEncoding(request.Headers);
			if (acceptedEncoding.HasFlag(EncodingType.GZip) && File.Exists(fileName + "z")) {

				fileName += "z";
				response.Headers.Add(HeaderNames.ContentEncoding, "gzip");
			}

			response.Headers.Add(HeaderNames.CacheControl, "private");
			response.Headers.Add(HeaderNames.LastModified, lastModified.ToUniversalTime().ToString("R", CultureInfo.InvariantCulture));
			response.Headers.Add(HeaderNames.ETag, eTag);
			response.SendFileAsync(fileName).Wait();
		}

		/// <summary>
		/// Streams the bytes of an image component property to the client.
		/// </summary>
		private void ReturnComponentResource() {

			var request = this.Context.Request;
			var response = this.Context.Response;
			var q = request.Query["x"];
			if (String.IsNullOrEmpty(q)) return;

			dynamic query = ResourceManager.FromBase64(q);
			if (query != null && SessionManager.Restore(this.Context, null, ResponseManager.ServiceType.None) != null) {

				try {

					if (!ResourceManager.ValidateRequest(this.Context, Session.Current)) {

						response.StatusCode = 404;
						return;
					}

					var c = ComponentManager.GetComponent((string)query.id);
					if (c != null) {

						var p = TypeDescriptor.GetProperties(c)[(string)query.name];
						if (p != null && (p.PropertyType == typeof(Image) || p.PropertyType.IsSubclassOf(typeof(Image)))) {

							// check if it defines the Postback tag.
							if (PostbackPropertyAttribute.IsPostbackProperty(p)) {

								var value = (p.GetValue(c) as Image);
								if (value != null) {

									lock (value) {

										try {

											// get the image encoder.
											var format = ResourceManager.GetImageFormat(value);
											var mediaType = ResourceManager.GetImageMediaType(value);

											response.ContentType = mediaType;
											response.Headers["Cache-Control"] = "private, max-age=86400";


											using (var buffer = new MemoryStream()) {

												try {

													value.Save(buffer, format);
												}
												catch {
												}

												// write to the response stream.
												buffer.Position = 0L;
												buffer.CopyToAsync(response.Body).Wait();
											}
										}
										catch (Exception ex) {

											LogManager.Log(ex);
										}
										finally {

											// dispose the image when requested.
											if (query.dispose) {

												value.Dispose();
											}
										}
									}
								}

								return;
							}
						}
					}
					response.StatusCode = 404;
				}
				finally {

					Session.Current = null;
				}
			}
		}

		/// <summary>
		/// Streams a file to the client as <see cref="HttpResponse.ContentType"/> with the specified file name.
		/// </summary>
		private void ReturnFile() {

			var request = this.Context.Request;
			var response = this.Context.Response;
			dynamic x = ResourceManager.FromBase64(request.Query["x"]);
			if (x != null && SessionManager.Restore(this.Context, null, ResponseManager.ServiceType.None) != null) {

				try {

					if (!ResourceManager.ValidateRequest(this.Context, Session.Current)) {

						response.StatusCode = 404;
						return;
					}

					string file = x.path ?? "";
					string name = x.name ?? "";
					bool inline = x.open ?? false;
					int callback = x.id ?? -1;

					// Return a content file from the content root.
					if (!string.IsNullOrEmpty(file) && file.Length > 2) {

						if (file.StartsWith("~")) {

							// returns the file relative to the site content folder.
							file = Path.Combine(ResourceManager.GetRootPath(), file.Substring(2));
						}
						else if (file.StartsWith("!")) {

							// returns the file from the process temporary folder.
							file = Path.Combine(ResourceManager.GetTempPath(), ResourceManager.TEMP_NAME, file.Substring(2));
						}
					}

					// check if the file is inside the site scope.
					if (!this.IsTempFile(file)) {

						if (this.IsProhibitedDownload(file)) {

							response.StatusCode = 404;
							return;
						}
					}

					if (File.Exists(file)) {

						// get the content type.
						response.ContentType = MimeTypes.GetMimeType(name);

						var inlineOrAttachment = inline ? "inline" : "attachment";

						response.Headers.Add(HeaderNames.ContentDisposition, new System.Net.Mime.ContentDisposition() { FileName = name, DispositionType = inlineOrAttachment }.ToString());
						response.SendFileAsync(file).Wait();

						// fire the download callback if any.
						Wisej.Web.Application.InvokeDownloadCallback(callback, name);

						// clean up temp files.
						this.CleanUpTempFiles(file);

					}
					else {

						// file is missing.
						response.StatusCode = 404;
					}
				}
				finally {

					Session.Current = null;
				}
			}
		}

		/// <summary>
		/// Streams a wisej js file to the client.
		/// </summary>
		private void ReturnFileResource() {

			var context = this.Context;
			var request = context.Request;
			var response = context.Response;

			var resource = GetRequestPath(request);
			if (string.IsNullOrEmpty(resource)) {

				response.StatusCode = 404;
				return;
			}

			// check if it's allowed resource type.
			if (!IsAllowedResource(resource)) {

				response.StatusCode = 404;
				return;
			}

			// get the file or stream for the resource.
			var resourcePath = GetFileResourcePath(resource);
			if (string.IsNullOrEmpty(resourcePath)) {

				response.StatusCode = 404;
				return;
			}

			// this takes the slowest branch to keep the server cache 
			// offline ready.
			var type = MimeTypes.GetMimeType(resourcePath);
			var acceptedEncoding = HttpHandler.GetAcceptedEncoding(request.Headers);
			var cacheControl = context.Configuration.EmbeddedResourcesCacheControl;

			// server caching uses If-None-Match and If-Modified-Since headers
			// to validate the server cached version of the resource.
			if (cacheControl == "server") {

				var lastModified = GetLastModified(resourcePath);
				var eTag = GetETag(resourcePath, lastModified);

				if (IsCachedVersionValid(request, lastModified, eTag)) {

					SendNotModifiedResponse(response, lastModified, eTag);
					return;
				}

				if (acceptedEncoding.HasFlag(EncodingType.GZip) && File.Exists(resourcePath + "z")) {

					resourcePath += "z";
					response.Headers.Add(HeaderNames.ContentEncoding, "gzip");
				}

				response.ContentType = type;
				response.Headers.Add(HeaderNames.CacheControl, "private");
				response.Headers.Add(HeaderNames.LastModified, lastModified.ToUniversalTime().ToString("R", CultureInfo.InvariantCulture));
				response.Headers.Add(HeaderNames.ETag, eTag);
				response.SendFileAsync(resourcePath).Wait();

				return;
			}

			// browser caching and etag is handled by file path and the browser's disk cache.
			if (acceptedEncoding.HasFlag(EncodingType.GZip) && File.Exists(resourcePath + "z")) {

				resourcePath += "z";
				response.Headers[HeaderNames.ContentEncoding] = "gzip";
			}

			if (cacheControl == "browser") {

				// keep it in cache for a year.
				cacheControl = "private, max-age=2628000";
			}

			response.ContentType = type;
			response.Headers[HeaderNames.CacheControl] = cacheControl;
			response.SendFileAsync(resourcePath).Wait();
		}

		/// <summary>
		/// Retrieves and returns the resource path from the full url.
		/// </summary>
		/// <param name="request"></param>
		/// <returns></returns>
		private static string GetRequestPath(Microsoft.AspNetCore.Http.HttpRequest request) {

			var resource = (string)request.Path;
			// remove virtual path.
			var names = resource.Split('/');
			for (var ii = 0; ii < names.Length; ii++) {

				if (names[ii].EndsWith("resource.wx")) {

					resource = String.Join("/", names, ii + 1, names.Length - (ii + 1));
					break;
				}
			}

			return resource;
		}

		/// <summary>
		/// Loads all assemblies in the bin folders and in the application folders.
		/// </summary>
		/// <param name="rootPath">The website root path. Can be null.</param>
		private static IEnumerable<Assembly> LoadAllAssemblies(string rootPath) {

			if (string.IsNullOrEmpty(rootPath))
				yield break;

			var files = Directory.GetFiles(rootPath, "*.dll").Union(Directory.GetFiles(AppDomain.CurrentDomain.BaseDirectory, "*.dll"));
			foreach (var file in files) {

				var assemblyName = Path.GetFileNameWithoutExtension(file);
				Assembly assembly = null;

				try {
					assembly = Assembly.Load(assemblyName);
				}
				catch {
				}

				if (assembly == null) {

					try {
						assembly = Assembly.LoadFrom(file);
					}
					catch {
					}
				}

				if (assembly != null) {

					yield return assembly;
				}
			}
		}

		/// <summary>
		/// Returns the configured output path.
		/// </summary>
		/// <returns></returns>
		internal static string GetOutputPath() {

			return WisejConfiguration.OutputPath ?? "";
		}

		/// <summary>
		/// Releases all the resources used by this instance.
		/// </summary>
		public void Dispose() {

			try {

				this.Context = null;
			}
			catch { }
		}

		/// <summary>
		/// Checks whether the request belongs to the session.
		/// </summary>
		/// <param name="context"></param>
		/// <param name="session"></param>
		/// <returns></returns>
		internal static bool ValidateRequest(WisejContext context, Session session) {

			if (context == null || session == null)
				return false;

			var resourceId = session.ResourceId;
			try {

				if (!context.Configuration.ValidateResources)
					return true;

				return context.Cookies[resourceId] == session.ClientId;
			}
			catch (Exception ex) {

				LogManager.Log(ex);
			}

			return false;
		}

		/// <summary>
		/// Serializes the value and encodes it into a base 64 string.
		/// </summary>
		/// <param name="value"></param>
		/// <returns></returns>
		internal static string ToBase64(object value) {

			var json = WisejSerializer.Serialize(value, WisejSerializerOptions.CamelCase);
			return Convert.ToBase64String(Encoding.Unicode.GetBytes(json));
		}

		/// <summary>
		/// Decodes a base 64 string and parses it into an object.
		/// </summary>
		/// <param name="base64"></param>
		/// <returns></returns>
		internal static dynamic FromBase64(string base64) {

			if (string.IsNullOrEmpty(base64) || base64.Length > MAX_BASE64_LENGTH)
				return null;

			try {

				var bytes = Convert.FromBase64String(base64);
				return WisejSerializer.Parse(Encoding.Unicode.GetString(bytes));
			}
			catch (Exception ex) {

				LogManager.Log(ex);
				return null;
			}
		}

		/// <summary>
		/// Returns the list of the files to make available offline.
		/// </summary>
		/// <returns></returns>
		private string GetOfflineFiles() {

			try {

				var sb = new StringBuilder();
				var rootPath = ResourceManager.GetRootPath();
				var offlinePath = Path.Combine(rootPath, OFFLINE_DIR);

				foreach (var page in new [] { "default.html", "Default.html" }) {

					if (File.Exists(Path.Combine(rootPath, page))) {

						sb.Append("    '");
						sb.Append(page);
						sb.Append("',\r\n");
					}
				}

				if (Directory.Exists(offlinePath)) {

					foreach (var file in Directory.GetFiles(offlinePath, "*.*", SearchOption.AllDirectories)) {

						sb.Append("    '");
						sb.Append(file.Substring(rootPath.Length + 1).Replace('\\', '/'));
						sb.Append("',\r\n");
					}
				}

				return sb.ToString().Trim();
			}
			catch {
			}

			return "";
		}

		/// <summary>
		/// Returns the file path of the wisej.js file.
		/// </summary>
		/// <param name="designMode"></param>
		/// <returns></returns>
		public static string SaveWisejScripts(bool designMode, bool debugMode, bool extensions) {

			var fileName = default(string);
			if (designMode | debugMode) {

				// design or debug mode, ignore the cache and regenerate the
				// wisej.js every time we get called. wisej.js contains only
				// the non-minified versions of the platform javascript files.
				fileName = extensions ? "wisej-ext.js" : "wisej.js";
			}
			else {

				// release mode and not debug, return the existing version
				// if it exists. wisej.js contains the minified versions of 
				// the platform's javascript files.
				fileName = extensions ? "wisej-ext.min.js" : "wisej.min.js";
			}

			if(designMode) {

				// check if the assemblies were recompiled.
				var lastWrite = ResourceManager.GetAssemblyLastWriteTime(typeof(ResourceManager).Assembly);
				if (lastWrite > __designAssemblyLastVersion) {

					// cached version is invalid.
					// force the cache and return the content in the bin location.
					ResourceManager.Cache.Remove(fileName);
					__resourceAssemblies = null;
					__designAssemblyLastVersion = lastWrite;
				}

				// bug #9197 check if the number of assemblies has changed
				// designer methods like serDevice recompile the site but not the Wisej.Framework
				// which breaks the logic of the previous check.
				// this will check if any assembly is added or removed.
				var assemblies = GetResourceAssemblies().Count();
				if (assemblies > __designAssemblyCount) {

					ResourceManager.Cache.Remove(fileName);
					__resourceAssemblies = null;
					__designAssemblyCount = assemblies;
				}
			}

			fileName = ResourceManager.Cache.Get(fileName, () => {

				IEnumerable<Assembly> assemblies = null;

				var tempFileName = Path.Combine(ResourceManager.GetTempPath(), fileName);
				GZipStream gpijsStream = null;
				FileStream gzipFileStream = null;

				using (var tempFileStream = new FileStream(tempFileName, FileMode.Create, FileAccess.ReadWrite)) {

					if (!designMode) {
						gzipFileStream = new FileStream(Path.Combine(ResourceManager.GetTempPath(), fileName + "z"), FileMode.Create, FileAccess.Write);
						gpijsStream = new GZipStream(gzipFileStream, CompressionLevel.Optimal);
					}

					// determine which assemblies to process.
					assemblies = extensions ? ResourceManager.GetNonCoreResourceAssemblies() : ResourceManager.GetCoreResourceAssemblies();

					LogManager.Log("Bundling {0}: {1}", fileName, String.Join(", ", assemblies.Select(a => a.GetName().Name).ToArray()));

					var js = GetWisejScripts(assemblies, designMode, debugMode);

					tempFileStream.Write(js, 0, js.Length);
					if (!designMode) {

						gpijsStream.Write(js, 0, js.Length);
					}
				}

				if (!designMode) {
					gpijsStream.Dispose();
					gzipFileStream.Dispose();
				}

				return tempFileName;

			}, true);

			return fileName;
		}

		/// <summary>
		/// Gets the modified date of an assembly's file.
		/// </summary>
		/// <param name="assembly"></param>
		/// <returns></returns>
		internal static DateTime GetAssemblyLastWriteTime(Assembly assembly) {

			try {

				// if the file doesn't exist or if it's a dynamic assembly, ignore it.
				if (assembly != null && !string.IsNullOrEmpty(assembly.Location))
					return File.GetLastWriteTime(assembly.Location);
			}
			catch {
				// does not exist.
			}

			// always bypass it for assemblies with no files
			// this could be Razor compiled dynamic assemblies.
			// which are skipped in the cache check logic.
			return DateTime.Now;
		}

		/// <summary>
		/// Merges all js resources in a single file.
		/// </summary>
		/// <param name="designMode"></param>
		/// <returns></returns>
		private static byte[] GetWisejScripts(IEnumerable<Assembly> assemblies, bool designMode, bool debugMode) {

			// get all the javascript files from the embedded resources.
			// both minified js and html resources are cached. 
			var scripts = new List<ScriptEntry>();
			foreach (var assembly in assemblies) {

				var attribute = WisejResourcesAttribute.GetAttribute(assembly);
				if (attribute != null) {

					var rootName = attribute.RootName;
					if (rootName == null)
						rootName = TryAssemblyForRootNamespace(assembly);

					var firstFile = true;
					foreach (var file in assembly.GetManifestResourceNames().Where(o => o.EndsWith(".js") && IsResourceFile(o, rootName)).OrderBy(o => o, StringComparer.OrdinalIgnoreCase)) {

						var fileName = "," + GetFileName(file) + ",";
						if (attribute.ExcludeList.Contains(fileName))
							continue;

						if (designMode && file.Contains(".Wisej-"))
							continue;

						using (var stream = assembly.GetManifestResourceStream(file)) {

							if (stream != null) {

								var minify = !debugMode && !file.EndsWith(".min.js") && !file.EndsWith("-min.js");

								using (var reader = new StreamReader(stream)) {

									var script = reader.ReadToEnd().Trim();
									var source = ResourceManager.ReadSource(script, firstFile);

									if (minify && !ResourceManager.ReadMinifyOff(script)) {

										source = ResourceManager.MinifyJs(source);
									}

									scripts.Add(new ScriptEntry() { FileName = file, Source = source, Requires = ResourceManager.ReadRequires(script) });
									firstFile = false;
								}
							}
						}
					}
				}
			}

			using (var buffer = new MemoryStream()) {

				// process the requirements.
				var entry = default(ScriptEntry);
				var index = 0;
				while (scripts.Count > 0 && index < scripts.Count) {

					entry = scripts[index];

					// does this entry need previous entries?
					if (entry.Requires?.Length > 0 && scripts.FindIndex(o => Array.Find(entry.Requires, a => o.FileName.EndsWith(a)) != null) > -1) {

						index++;
					}
					else {

						scripts.Remove(entry);

						var bytes = Encoding.UTF8.GetBytes(entry.Source);
						buffer.Write(bytes, 0, bytes.Length);
						buffer.Write(ResourceManager.CRLF, 0, ResourceManager.CRLF.Length);
						index = 0;
					}
				}

				return buffer.ToArray();
			}
		}

		/// <summary>
		/// Loads the js file content and skips all the initial comments if keepHeader is false.
		/// </summary>
		/// <param name="script"></param>
		/// <param name="keepHeader"></param>
		/// <returns></returns>
		private static string ReadSource(string script, bool keepHeader) {

			if (string.IsNullOrEmpty(script))
				return string.Empty;

			if (!keepHeader) {

				if (script.StartsWith("//")) {

					// skip comments at the beginning of the file.
					// this keeps only the first comment.
					for (var ii = script.IndexOf("\n", StringComparison.Ordinal); ii > -1; ii = script.IndexOf("\n", ii + 1, StringComparison.Ordinal)) {

						if (script.Length < ii + 3)
							break;

						if (script[ii + 1] == '\r' || script[ii + 1] == '\n')
							continue;

						if (script[ii + 1] == '/' && script[ii + 2] == '/')
							continue;

						script = script.Substring(ii + 1);
						break;
					}
				}
				else if (script.StartsWith("/*", StringComparison.Ordinal)) {

					var ii = script.IndexOf("*/", StringComparison.Ordinal);
					if (ii > -1) {

						script = script.Substring(ii + 2);
					}
				}
			}

			script += "\r\n";
			return script;
		}

		/// <summary>
		/// Checks if minification has been disabled.
		/// </summary>
		/// <param name="script"></param>
		/// <returns></returns>
		private static bool ReadMinifyOff(string script) {

			if (script.StartsWith("//#Minify=Off")) {

				return true;
			}

			return false;
		}

		/// <summary>
		/// Reads the resource dependencies for dependency sorting.
		/// </summary>
		/// <param name="script"></param>
		/// <returns></returns>
		private static string[] ReadRequires(string script) {

			if (script.StartsWith("//#Requires=")) {

				var ii = script.IndexOf("\n", StringComparison.Ordinal);
				if (ii > -1) {

					return script.Substring("//#Requires=".Length, ii - "//#Requires=".Length).Trim().Split(',');
				}
			}

			return null;
		}

		/// <summary>
		/// The default namespace for the resources included in a project is the assembly name
		/// with the dashes replaced with underscores.
		/// </summary>
		/// <param name="assembly"></param>
		/// <returns></returns>
		private static string TryAssemblyForRootNamespace(Assembly assembly) {

			return assembly.GetName().Name.Replace("-", "_");
		}

		/// <summary>
		/// Returns a file's name removing unnecessary segments 
		/// like namespaces and minified versions.
		/// </summary>
		/// <param name="name"></param>
		/// <returns></returns>
		private static string GetFileName(string name) {

			var index = name.LastIndexOf('.', name.LastIndexOf('.') - 1);
			if (index > -1) {

				if (name.Substring(index + 1, 4) == "min.")
					index = name.LastIndexOf('.', index - 1);
				name = name.Substring(index + 1);
			}
			return name;
		}

		/// <summary>
		/// Gets the last modification date of the file.
		/// </summary>
		/// <param name="filePath"></param>
		/// <returns></returns>
		private static DateTime GetLastModified(string filePath) {

			try {

				return File.GetLastWriteTimeUtc(filePath);
			}
			catch (Exception ex) {

				LogManager.Log(ex);
			}

			// bypass checks for inexistent files, these would be dynamic assemblies.
			return DateTime.MaxValue;
		}

		/// <summary>
		/// Calculates the ETag of a file given its full path and last modification time.
		/// </summary>
		/// <param name="filePath"></param>
		/// <param name="lastModified"></param>
		/// <returns></returns>
		private static string GetETag(string filePath, DateTime lastModified) {

			return $"{filePath.GetHashCode().ToString("X8")}-{lastModified.Ticks.ToString("X16")}";
		}

		/// <summary>
		/// Checks whether a resource file is part of the platform.
		/// </summary>
		/// <param name="name"></param>
		/// <param name="rootName"></param>
		/// <returns></returns>
		private static bool IsResourceFile(string name, string rootName) {

			return name.StartsWith(rootName + ".Platform.", StringComparison.InvariantCultureIgnoreCase) ||
				name.StartsWith(rootName + ".Resources.", StringComparison.InvariantCultureIgnoreCase);
		}

		/// <summary>
		/// Returns the file path of the wisej.css file.
		/// </summary>
		/// <param name="designMode"></param>
		/// <param name="debugMode"></param>
		/// <returns></returns>
		public static string SaveWisejStyleSheets(bool designMode, bool debugMode, bool extensions) {

			var fileName = default(string);

			if (designMode | debugMode) {

				fileName = extensions ? "wisej-ext.css" : "wisej.css";
			}
			else {

				fileName = extensions ? "wisej-ext.min.css" : "wisej.min.css";
			}

			fileName = ResourceManager.Cache.Get(fileName, () => {

				IEnumerable<Assembly> assemblies = null;

				var tempFileName = Path.Combine(ResourceManager.GetTempPath(), fileName);
				GZipStream gpijsStream = null;
				FileStream gzipFileStream = null;

				using (var tempFileStream = new FileStream(tempFileName, FileMode.Create, FileAccess.Write)) {

					if (!designMode) {
						gzipFileStream = new FileStream(Path.Combine(ResourceManager.GetTempPath(), fileName + "z"), FileMode.Create, FileAccess.Write);
						gpijsStream = new GZipStream(gzipFileStream, CompressionLevel.Optimal);
					}

					// determine which assemblies to process.
					assemblies = extensions ? ResourceManager.GetNonCoreResourceAssemblies() : ResourceManager.GetCoreResourceAssemblies();

					LogManager.Log("Bundling {0}: {1}", fileName, String.Join(", ", assemblies.Select(a => a.GetName().Name).ToArray()));

					var css = GetWisejStyleSheets(assemblies, designMode, debugMode);

					tempFileStream.Write(css, 0, css.Length);
					if (!designMode)
						gpijsStream.Write(css, 0, css.Length);
				}

				if (!designMode) {

					gpijsStream.Dispose();
					gzipFileStream.Dispose();
				}

				return tempFileName;

			}, true);

			return fileName;
		}

		/// <summary>
		/// Merges all css resources in a single file.
		/// </summary>
		/// <returns></returns>
		private static byte[] GetWisejStyleSheets(IEnumerable<Assembly> assemblies, bool designMode, bool debugMode) {

			// get all the css files from the embedded resources.
			using (var buffer = new MemoryStream()) {

				foreach (var assembly in assemblies) {

					var attribute = WisejResourcesAttribute.GetAttribute(assembly);
					if (attribute != null) {

						var rootName = attribute.RootName;
						if (rootName == null)
							rootName = TryAssemblyForRootNamespace(assembly);

						foreach (var file in assembly.GetManifestResourceNames().Where(o => o.EndsWith(".css") && IsResourceFile(o, rootName)).OrderBy(o => o, StringComparer.OrdinalIgnoreCase)) {

							var fileName = "," + GetFileName(file) + ",";
							if (attribute.ExcludeList.Contains(fileName))
								continue;

							using (var stream = assembly.GetManifestResourceStream(file)) {

								if (stream != null) {

									var minify = !debugMode && !file.EndsWith(".min.css") && !file.EndsWith("-min.css");

									using (var reader = new StreamReader(stream)) {

										var css = reader.ReadToEnd();

										if (minify) {

											try {
												var minified = ResourceManager.MinifyCss(css);
												var bytes = Encoding.UTF8.GetBytes(minified);
												buffer.Write(bytes, 0, bytes.Length);
												continue;
											}
											catch (Exception ex) {

												LogManager.Log(ex);
												var bytes = Encoding.UTF8.GetBytes(css);
												buffer.Write(bytes, 0, bytes.Length);
												buffer.Write(ResourceManager.CRLF, 0, ResourceManager.CRLF.Length);
												continue;
											}
										}

										var normalBytes = Encoding.UTF8.GetBytes(css);
										buffer.Write(normalBytes, 0, normalBytes.Length);
										buffer.Write(ResourceManager.CRLF, 0, ResourceManager.CRLF.Length);
									}
								}
							}
						}
					}
				}

				return buffer.ToArray();
			}
		}

		/// <summary>
		/// Minifies the javascript content.
		/// </summary>
		/// <param name="js"></param>
		/// <returns></returns>
		private static string MinifyJs(string js) {

			if (string.IsNullOrEmpty(js))
				return string.Empty;

			if (WisejConfiguration.MinificationDisabled)
				return js;

			try {
				var js_settings = new CodeSettings {
					TermSemicolons = true,
					PreserveImportantComments = false
				};
				return Uglify.Js(js, js_settings).Code;
			}
			catch (Exception ex) {

				LogManager.Log(ex);
				return js;
			}
		}

		/// <summary>
		/// Minifies the CSS content.
		/// </summary>
		/// <param name="css"></param>
		/// <returns></returns>
		private static string MinifyCss(string css) {

			if (string.IsNullOrEmpty(css))
				return string.Empty;

			if (WisejConfiguration.MinificationDisabled)
				return css;

			try {

				var css_settings = new CssSettings();
				return Uglify.Css(css, css_settings).Code;
			}
			catch (Exception ex) {

				LogManager.Log(ex);
			}

			return css;
		}

		/// <summary>
		/// Deletes the file if is the temp file and check if the temp folder
		/// must be cleaned up.
		/// </summary>
		/// <param name="filePath"></param>
		private void CleanUpTempFiles(string filePath) {

			try {

				// delete the current file when done.
				if (this.IsTempFile(filePath)) {

					try {
						File.Delete(filePath);
					}
					catch {
					}
				}

				// check to run a cleanup of old files.
				var now = DateTime.Now.ToUniversalTime();
				if ((now - _lastTempCleanupRun).TotalMinutes <= TEMP_FILES_LIFETIME_MIN)
					return;

				lock (typeof(ResourceManager)) {

					if ((now - _lastTempCleanupRun).TotalMinutes <= TEMP_FILES_LIFETIME_MIN)
						return;

					_lastTempCleanupRun = now;

					// delete old temp files that didn't play nice.
					foreach (var otherFile in Directory.GetFiles(Path.Combine(ResourceManager.GetTempPath(), ResourceManager.TEMP_NAME))) {

						try {

							var info = new FileInfo(otherFile);
							if ((now - info.CreationTimeUtc).TotalMinutes > TEMP_FILES_LIFETIME_MIN)
								info.Delete();
						}
						catch {
						}
					}
				}
			}
			catch {
			}
		}

		/// <summary>
		/// Checks if the file is inside the temporary files root directory.
		/// </summary>
		/// <param name="filePath"></param>
		/// <returns></returns>
		private bool IsTempFile(string filePath) {

			if (string.IsNullOrEmpty(filePath))
				return false;

			var tempFolder = Path.Combine(ResourceManager.GetTempPath(), ResourceManager.TEMP_NAME);
			return Path.GetDirectoryName(filePath) == tempFolder;
		}

		/// <summary>
		/// Checks if the file contains disallowed content or is on a disallowed path.
		/// </summary>
		/// <param name="filePath"></param>
		/// <returns></returns>
		private bool IsProhibitedDownload(string filePath) {

			// resolve relative segments like "..".
			if (!string.IsNullOrEmpty(filePath))
				filePath = Path.GetFullPath(filePath);

			// check the resource types.
			var ext = Path.GetExtension(filePath).ToLowerInvariant();
			if (Array.IndexOf(ProhibitedFileTypes, ext) > -1) {

				return true;
			}

			// check the bin and App_Data
			var folder = Path.GetDirectoryName(filePath);
			if (string.Equals("bin", Path.GetFileName(folder), StringComparison.InvariantCultureIgnoreCase)) {

				return true;
			}

			if (string.Equals("App_Data", Path.GetFileName(folder), StringComparison.InvariantCultureIgnoreCase)) {

				return true;
			}

			if (!filePath.StartsWith(ResourceManager.GetRootPath()) && !this.IsTempFile(filePath)) {

				return true;
			}

			return false;
		}

		/// <summary>
		/// Checks if the resource type is allowed for delivery.
		/// </summary>
		/// <param name="path"></param>
		/// <returns></returns>
		internal static bool IsAllowedResource(string path) {

			var ext = Path.GetExtension(path).ToLowerInvariant();
			if (Array.IndexOf(ResourceManager.AllowedResourceTypes, ext) > -1) {

				return true;
			}
			return false;
		}

		/// <summary>
		/// Returns the resource path from the relative resource path.
		/// </summary>
		/// <param name="resource"></param>
		/// <returns></returns>
		internal static string GetFileResourcePath(string resource) {

			if (string.IsNullOrEmpty(resource))
				return null;

			var rootPath = ResourceManager.GetRootPath();
			var resourceName = Path.GetFileName(resource);
			var resourcePath = Path.GetDirectoryName(resource);
			var debug = WisejConfiguration.DebugMode;

			var path = Path.Combine(rootPath, resourcePath, resourceName);
			if (File.Exists(path)) {

				if (!debug) {

					var ext = Path.GetExtension(resourceName).ToLowerInvariant();
					if (ext.Equals(".js", StringComparison.InvariantCultureIgnoreCase) ||
						ext.Equals(".css", StringComparison.InvariantCultureIgnoreCase)) {

						// in release mode replace the js and css files with 
						// the .min. extension if any.
						if (!resourceName.EndsWith(".min" + ext) && !resourceName.EndsWith("-min" + ext)) {

							// first try the ".min." format.
							var minPath = Path.Combine(rootPath, resourcePath, Path.ChangeExtension(resourceName, ".min" + ext));
							if (File.Exists(minPath)) {

								path = minPath;
							}
							else {

								// then try the "-min." format.
								minPath = Path.Combine(rootPath, resourcePath, Path.ChangeExtension(resourceName, "-min" + ext));
								if (File.Exists(minPath)) {

									path = minPath;
								}
							}
						}
					}
				}

				return path;
			}

			var folders = resource.Split(new char[] { '/', '\\' });

			// the first folder is supposedly an assembly name.
			var assemblyName = folders.Length > 1 ? folders[0] : null;

			try {

				if (string.IsNullOrEmpty(assemblyName)) {

					// no assembly then search the embedded resources and files.
					var assembly = ResourceManager.FindEmbeddedResource(AppDomain.CurrentDomain.GetAssemblies(), null, ref resourceName);
					if (assembly != null) {

						var path2 = resource.ToLower();
						var fullName = ResourceManager.Cache.Get("Temp/" + path2, () => {

							return ResourceManager.SaveEmbeddedResourceToTempPath(assembly, resourceName);
						}, true);

						// monitor the timestamp of the current assembly and 
						// reload the extracted file if the source assembly has changed.
						// this handles the situation where a user keeps the application
						// open while a new compilation occurs. (this happens during development only.)
						if (!string.IsNullOrEmpty(fullName) &&
							File.GetLastWriteTime(fullName) < ResourceManager.GetAssemblyLastWriteTime(assembly)) {

							fullName = ResourceManager.SaveEmbeddedResourceToTempPath(assembly, resourceName);
						}

						return fullName;
					}
				}
				else {

					// search for the file in the assembly and return the stream if found.
					var assembly = ResourceManager.TryLoadAssembly(assemblyName);

					// create the full resource name from the remaining parts.
					for (int ii = 1, l = folders.Length - 1; ii < l; ii++) {

						folders[ii] = folders[ii].Replace("-", "_");
						folders[ii] = folders[ii].Replace(" ", "_");
					}
					resourceName = string.Join(".", folders, 1, folders.Length - 1);
					assembly = (assembly != null ? ResourceManager.FindEmbeddedResource(assembly, ref resourceName) : ResourceManager.FindEmbeddedResource(AppDomain.CurrentDomain.GetAssemblies(), resourcePath, ref resourceName));
					if (assembly != null) {

						var path2 = resource.ToLower();
						var fullName = ResourceManager.Cache.Get("Temp/" + path2, () => {

							return ResourceManager.SaveEmbeddedResourceToTempPath(assembly, resourceName);

						}, true);

						// monitor the timestamp of the current assembly and 
						// reload the extracted file if the source assembly has changed.
						// this handles the situation where a user keeps the application
						// open while a new compilation occurs. (this happens during development only.)
						if (!string.IsNullOrEmpty(fullName) &&
							File.GetLastWriteTime(fullName) < ResourceManager.GetAssemblyLastWriteTime(assembly)) {

							fullName = ResourceManager.SaveEmbeddedResourceToTempPath(assembly, resourceName);
						}

						return fullName;
					}
				}
			}
			catch (Exception ex) {

				LogManager.Log(ex);
			}

			return null;
		}

		#region Support Methods

		/// <summary>
		/// Tries to load an assembly by its name.
		/// </summary>
		/// <param name="assemblyName"></param>
		/// <returns></returns>
		private static Assembly TryLoadAssembly(string assemblyName) {

			if (string.IsNullOrEmpty(assemblyName) ||
				string.Equals(assemblyName, "bin", StringComparison.InvariantCultureIgnoreCase))
				return null;

			Assembly assembly = null;
			lock (QuickAssemblyCache) {

				if (QuickAssemblyCache.TryGetValue(assemblyName, out assembly)) {

					return assembly;
				}
			}

			// try to find the business assemblies in the app domain first.
			foreach (var o in AppDomain.CurrentDomain.GetAssemblies()) {

				if (o.GetName().Name == assemblyName) {

					assembly = o;
					break;
				}
			}

			// try any assembly that is referenced.
			if (assembly == null) {

				try {
					assembly = Assembly.Load(assemblyName);
				}
				catch {
				}
			}

			// try loading the assembly from the bin or output path.
			if (assembly == null) {

				var index = 0;
				var assemblyFileName = assemblyName + ".dll";

				string fileName, path;

				// try the physical location of the Wisej.Framework assembly,
				// if that fails, try the site output/bin folder.
				var filePath = Assembly.GetExecutingAssembly().Location;
				if (string.IsNullOrEmpty(filePath)) {

					filePath = AppDomain.CurrentDomain.BaseDirectory;
						
				}
				var folderPath = Path.GetDirectoryName(filePath);

				// try the two options.
				do {

					try {
						switch (index) {

							// folder of the executing assembly.
							case 0:

								fileName = assemblyFileName;
								path = Path.Combine(folderPath, fileName);
								break;

							// output folder
							case 1:

								fileName = assemblyFileName;
								path = Path.Combine(ResourceManager.GetRootPath(), ResourceManager.GetOutputPath(), fileName);
								break;

							default:
								path = null;
								break;
						}

						if (File.Exists(path)) {

							// found the file, load the assembly from the file.
							assembly = Assembly.LoadFrom(path);
						}
					}
					catch (Exception ex) {

						LogManager.Log(ex);
					}

					if (assembly != null)
						break;

				} while (++index < 2);
			}

			// add the last found assembly to the quick cache.
			if (assembly != null) {

				lock (QuickAssemblyCache) {

					if (!QuickAssemblyCache.ContainsKey(assemblyName)) {

						QuickAssemblyCache.Add(assemblyName, assembly);
					}
				}
			}

			return assembly;
		}

		/// <summary>
		/// Tries to find the resource in any of the assemblies.
		/// If found, sets the name to the full resource name and returns the assembly.
		/// If not found, sets the name to null and returns null.
		/// </summary>
		/// <param name="name"></param>
		/// <param name="assemblies"></param>
		/// <returns></returns>
		private static Assembly FindEmbeddedResource(IEnumerable<Assembly> assemblies, string assemblyName, ref string name) {

			var resourceName = name;
			var endResourceName = "." + name;
			foreach (var assembly in assemblies) {

				// skip dynamic assemblies like Razor pages.
				if (assembly.IsDynamic)
					continue;

				var names = assembly.GetManifestResourceNames();
				name = names.FirstOrDefault(n => n.Equals(resourceName, StringComparison.InvariantCultureIgnoreCase)) ??
					names.FirstOrDefault(o => o.EndsWith(endResourceName, StringComparison.InvariantCultureIgnoreCase));
				if (name != null) {
					return assembly;
				}
			}

			name = null;
			return null;
		}

		/// <summary>
		/// Tries to find the resource in the assembly.
		/// If found, sets the name to the full resource name and returns the assembly.
		/// If not found, sets the name to null and returns null.
		/// </summary>
		/// <param name="name"></param>
		/// <param name="assembly"></param>
		/// <returns></returns>
		private static Assembly FindEmbeddedResource(Assembly assembly, ref string name) {

			if (assembly == null)
				return null;

			// skip dynamic assemblies.
			if (assembly.IsDynamic)
				return null;

			var resourceName = name;
			var endResourceName = "." + name;
			var names = assembly.GetManifestResourceNames();
			name = names.FirstOrDefault(o => resourceName.Equals(o, StringComparison.InvariantCultureIgnoreCase) || o.EndsWith(endResourceName, StringComparison.InvariantCultureIgnoreCase));
			if (name != null) {
				return assembly;
			}

			name = null;
			return null;
		}

		/// <summary>
		/// Extracts an embedded resource to the temp folder.
		/// </summary>
		/// <param name="assembly"></param>
		/// <param name="resourceName"></param>
		/// <returns>The full path of the saved file.</returns>
		private static string SaveEmbeddedResourceToTempPath(Assembly assembly, string resourceName) {

			// skip saving dynamic assembly resources like Razor pages
			// they can't be opened with assembly.GetManifestResourceStream
			// and the assembly doesn't have a Location.
			if (assembly.IsDynamic)
				return null;

			var debug = WisejConfiguration.DebugMode;
			using (var reader = assembly.GetManifestResourceStream(resourceName)) {

				if (reader != null) {

					var ext = Path.GetExtension(resourceName);
					var path = Path.Combine(ResourceManager.GetTempPath(assembly.GetName().Name), resourceName);

					if (ext == ".js" || ext == ".css") {

						if (!debug &&
							resourceName.EndsWith(".min" + ext) == false &&
							resourceName.EndsWith("-min" + ext) == false) {

							var source = string.Empty;
							if (reader.ReadByte() == 0x1f && reader.ReadByte() == 0x8b) {

								reader.Position = 0L;
								using (var gzip = new GZipStream(reader, CompressionMode.Decompress))
								using (var gzipReader = new StreamReader(gzip, Encoding.UTF8)) {

									source = gzipReader.ReadToEnd();
								}
							}
							else {

								reader.Position = 0L;
								using (var sourceReader = new StreamReader(reader))
									source = sourceReader.ReadToEnd();
							}

							if (ext == ".js") {

								if (!ResourceManager.ReadMinifyOff(source)) {
									source = ResourceManager.MinifyJs(source);
								}
							}
							else {
								source = ResourceManager.MinifyCss(source);
							}

							var sourceBytes = Encoding.UTF8.GetBytes(source);
							path = Path.ChangeExtension(path, ".min" + ext);

							// normal version.
							using (var output = new FileStream(path, FileMode.Create, FileAccess.Write)) {

								using (var outputGZ = new FileStream(path + "z", FileMode.Create, FileAccess.Write)) {

									output.Write(sourceBytes, 0, sourceBytes.Length);
									using (var gz = new GZipStream(outputGZ, CompressionLevel.Optimal)) {
										gz.Write(sourceBytes, 0, sourceBytes.Length);
									}
								}
							}

							return path;
						}
					}

					// uncompress the an embedded GZip resource.
					if (reader.ReadByte() == 0x1f && reader.ReadByte() == 0x8b) {

						reader.Position = 0L;
						using (var gzip = new GZipStream(reader, CompressionMode.Decompress)) {

							using (var output = new FileStream(path, FileMode.Create, FileAccess.Write)) {

								// uncompressed version.
								gzip.CopyTo(output);

								using (var outputGZ = new FileStream(path + "z", FileMode.Create, FileAccess.Write)) {

									reader.Position = 0L;
									reader.CopyTo(outputGZ);
								}
							}

							return path;
						}
					}

					reader.Position = 0L;
					using (var output = new FileStream(path, FileMode.Create, FileAccess.Write)) {

						reader.CopyTo(output);

						using (var outputGZ = new FileStream(path + "z", FileMode.Create, FileAccess.Write)) {

							using (var gz = new GZipStream(outputGZ, CompressionLevel.Optimal)) {

								// compress and save the gzipped version.
								reader.Position = 0L;
								reader.CopyTo(gz);
							}
						}
					}

					return path;
				}
			}

			return null;
		}

		#endregion
		#region Static Methods

		/// <summary>
		/// Encodes the svg into a base 64 encoded string.
		/// </summary>
		/// <param name="svg"></param>
		/// <returns></returns>
		public static string GetSvgBase64(string svg) {

			if(svg == null)
				return null;

			try {

				var imageBytes = Convert.ToBase64String(Encoding.UTF8.GetBytes(svg));
				return "data:image/svg+xml;base64," + imageBytes;
			}
			catch (Exception ex) {

				LogManager.Log(ex);
				return null;
			}
		}

		/// <summary>
		/// Returns the base 64 data url of an image.
		/// </summary>
		/// <param name="image"></param>
		/// <returns></returns>
		public static string GetImageBase64(Image image) {

			if (image == null)
				return null;

			try {

				lock (image) {

					using (var stream = new MemoryStream()) {

						// get the original image encoding, if it can't get 
						// it from the image, defaults to png.
						var format = ResourceManager.GetImageFormat(image);
						var type = ResourceManager.GetImageMediaType(image);

						try {

							image.Save(stream, format);
						}
						catch { }

						var imageBytes = Convert.ToBase64String(stream.GetBuffer(), 0, (int)stream.Length);
						return "data:" + type + ";" + "base64," + imageBytes;
					}
				}
			}
			catch (Exception ex) {

				LogManager.Log(ex);
			}

			return null;
		}

		/// <summary>
		/// Returns the image media type.
		/// </summary>
		/// <param name="image"></param>
		/// <returns></returns>
		internal static string GetImageMediaType(Image image) {

			var format = image.RawFormat;

			// get the image encoder.
			if (format.Equals(System.Drawing.Imaging.ImageFormat.Png))
				return "image/png";

			if (format.Equals(System.Drawing.Imaging.ImageFormat.Gif))
				return "image/gif";

			if (format.Equals(System.Drawing.Imaging.ImageFormat.Jpeg))
				return "image/jpeg";

			if (format.Equals(System.Drawing.Imaging.ImageFormat.Bmp))
				return "image/png";

			return "image/png";
		}

		/// <summary>
		/// Returns a safe image format to use with libgdiplus.
		/// </summary>
		/// <param name="image"></param>
		/// <returns></returns>
		internal static System.Drawing.Imaging.ImageFormat GetImageFormat(Image image) {

			var format = image.RawFormat;

			// get the image encoder.
			if (format.Equals(System.Drawing.Imaging.ImageFormat.Png))
				return System.Drawing.Imaging.ImageFormat.Png;

			if (format.Equals(System.Drawing.Imaging.ImageFormat.Gif))
				return System.Drawing.Imaging.ImageFormat.Gif;

			if (format.Equals(System.Drawing.Imaging.ImageFormat.Jpeg))
				return System.Drawing.Imaging.ImageFormat.Jpeg;

			if (format.Equals(System.Drawing.Imaging.ImageFormat.Tiff))
				return System.Drawing.Imaging.ImageFormat.Tiff;

			if (format.Equals(System.Drawing.Imaging.ImageFormat.Bmp))
				return System.Drawing.Imaging.ImageFormat.Png;

			return System.Drawing.Imaging.ImageFormat.Png;
		}

		/// <summary>
		/// Returns the url to get a component's property.
		/// </summary>
		/// <param name="id"></param>
		/// <param name="propertyName"></param>
		/// <param name="version"></param>
		/// <param name="dispose">If true, the image property is disposed when returned.</param>
		/// <returns></returns>
		internal static string GetComponentResourceUrl(string id, string propertyName, string version, bool dispose) {

			var session = Session.Current;
			if (session == null)
				return string.Empty;

			var encoded = ToBase64(new {
				id,
				version,
				dispose,
				name = propertyName
			});

			return "component.wx?res=" + session.ResourceId + "&x=" + encoded;
		}
		
		/// <summary>
		/// Gets the full path of any resource.
		/// </summary>
		/// <param name="name">The name of the resource or file to retrieve.</param>
		/// <param name="folder">(Optional) relative folder to root or the root-relative path where the resource is packed.</param>
		/// <param name="assembly">(Optional) An instance of the assembly containing the resource.</param>
		/// <returns></returns>
		public static string GetResourcePath(string name, string folder, Assembly assembly) {

			return GetResourcePath(name, folder, assembly, true);
		}

		/// <summary>
		/// Gets the full path of any resource.
		/// </summary>
		/// <param name="name">The name of the resource or file to retrieve.</param>
		/// <param name="folder">(Optional) relative folder to root or the root-relative path where the resource is packed.</param>
		/// <param name="assembly">(Optional) An instance of the assembly containing the resource.</param>
		/// <param name="throwIfNotFound">If true, throws an exception if the resource is not found, otherwise returns null. The default is true.</param>
		/// <returns></returns>
		public static string GetResourcePath(string name, string folder, Assembly assembly, bool throwIfNotFound) {

			// check if the resource is a file.
			if (folder != null) {

				var root = ResourceManager.GetRootPath();
				var path = Path.Combine(folder, name);
				if (!Path.IsPathRooted(path)) {

					path = Path.Combine(root, path);
				}

				if (File.Exists(path)) {

					// found it.
					return path;
				}
			}

			// search for the embedded resource in the assembly or in all loaded assemblies.
			// this will report a file resource with the same name, but save the file 
			// in the temp folder.
			var resourceName = name;
			assembly = (assembly != null ? ResourceManager.FindEmbeddedResource(assembly, ref resourceName) : ResourceManager.FindEmbeddedResource(GetResourceAssemblies(), null, ref resourceName));
			if (assembly != null) {

				// resource found, save its content and return the path.
				var resource = Path.Combine(folder ?? "", resourceName);
				var path = ResourceManager.Cache.Get("Temp/" + resource, () => {

					return ResourceManager.SaveEmbeddedResourceToTempPath(assembly, resourceName);

				}, true);

				if (!string.IsNullOrEmpty(path)) {

					// monitor the timestamp of the current assembly and 
					// reload the extracted file if the source assembly has changed.
					// this handles the situation where a user keeps the application
					// open while a new compilation occurs. (this happens during development only.)
					try {

						if (!string.IsNullOrEmpty(assembly.Location) &&
							File.GetLastWriteTime(path) < ResourceManager.GetAssemblyLastWriteTime(assembly)) {

							path = ResourceManager.SaveEmbeddedResourceToTempPath(assembly, resourceName);
						}
					}
					catch {
					}

					// found it.
					return path;
				}
			}

			// throw an exception if not found.
			if (throwIfNotFound) {

				throw new ApplicationException("Couldn't find file or resource: " + name);
			}
			else
				return null;
		}

		/// <summary>
		/// Gets the embedded resource content of the requested embedded resource.
		/// </summary>
		/// <param name="name">The name of the resource or file to retrieve.</param>
		/// <param name="folder">(Optional) relative folder to root or the root-relative path where the resource is packed.</param>
		/// <param name="assembly">(Optional) An instance of the assembly containing the resource.</param>
		/// <returns></returns>
		public static string GetResourceContent(string name, string folder, Assembly assembly) {

			using (var stream = ResourceManager.GetResourceStream(name, folder, assembly))
			using (var sr = new StreamReader(stream)) {

				return sr.ReadToEnd();
			}
		}

		/// <summary>
		/// Gets the embedded resource stream of the requested embedded resource.
		/// </summary>
		/// <param name="name">The name of the resource or file to retrieve.</param>
		/// <param name="folder">(Optional) relative folder to root or the root-relative path where the resource is packed.</param>
		/// <param name="assembly">(Optional) An instance of the assembly containing the resource.</param>
		/// <returns></returns>
		public static Stream GetResourceStream(string name, string folder, Assembly assembly) {

			return GetResourceStream(name, folder, assembly, true);
		}

		/// <summary>
		/// Gets the embedded resource stream of the requested embedded resource.
		/// </summary>
		/// <param name="name">The name of the resource or file to retrieve.</param>
		/// <param name="folder">(Optional) relative folder to root or the root-relative path where the resource is packed.</param>
		/// <param name="assembly">(Optional) An instance of the assembly containing the resource.</param>
		/// <param name="throwIfNotFound">If true, throws an exception if the resource is not found, otherwise returns null. The default is true.</param>
		/// <returns></returns>
		public static Stream GetResourceStream(string name, string folder, Assembly assembly, bool throwIfNotFound) {

			// check if the resource is a file.
			var file = ResourceManager.GetResourcePath(name, folder, assembly, throwIfNotFound);
			if (file != null) {

				return new FileStream(file, FileMode.Open, FileAccess.Read);
			}
			else
				return null;
		}

		/// <summary>
		/// Gets the list of all assemblies that contain Wisej platform resources.
		/// </summary>
		internal static IEnumerable<Assembly> GetResourceAssemblies() {

			var assemblies = AppDomain.CurrentDomain.GetAssemblies()
				.Union(ResourceManager.LoadAllAssemblies(ResourceManager.GetRootPath()))
				.Where(o => WisejResourcesAttribute.HasResources(o));

			if (WisejConfiguration.DesignMode) {

				try {
					// order assemblies so that the newest is last and overrides any older version.
					// this is helpful in design-mode when  the developer adds a new control library
					// and uses it without restarting the host. This code will find the dlls in the 
					// site folders and use them in place of what was in AppDomain.
					// we don't have to worry about part of the code being stale because we collect
					// only the platform files that are embedded resources and make a bundle out of 
					// them. 
					assemblies = assemblies.OrderByDescending(a => File.GetLastWriteTime(a.Location));

					// remove duplicates applying the order to the remaining occurrences.
					assemblies = assemblies
						.GroupBy(a => a.FullName)
						.Select(g => g.First())
						.OrderBy(f => f.FullName);
				}
				catch {
				}
			}

			return assemblies;
		}

		/// <summary>
		/// Returns the assemblies of all platform libraries.
		/// </summary>
		internal static IEnumerable<Assembly> GetCoreResourceAssemblies() {

			var assemblies = GetResourceAssemblies().Where(o => ResourceManager.CoreAssemblies.Contains(o.GetName().Name));

			if (assemblies.Count() == 0) {

				assemblies = new [] { typeof(ResourceManager).Assembly };
			}

			return assemblies;
		}

		/// <summary>
		/// Returns the assemblies of all non-platform libraries.
		/// </summary>
		internal static IEnumerable<Assembly> GetNonCoreResourceAssemblies() {

			return GetResourceAssemblies().Where(o => !ResourceManager.CoreAssemblies.Contains(o.GetName().Name));
		}

		/// <summary>
		/// Returns the path of the temp folder:
		/// %Temp%/Wisej 3/Applications/{applicationid}/{subdirs}
		/// </summary>
		/// <param name="subdir">(Optional) A subdirectory inside the "Applications" folder.</param>
		/// <returns></returns>
		internal static string GetTempPath(string subdir = "") {
			
			// initialize the one and only. This needs to be a singleton for embedded
			// resource flushing to work properly and always pick up the latest assembly.
			if (_tempPath == null) {

				lock (typeof(ResourceManager)) {

					if (_tempPath == null) {

						var basePath = WisejConfiguration.TempPath;

						// We always create a new folder for each process even if it's running
						// in IIS mode.
						if (WisejConfiguration.DesignMode || System.Diagnostics.Process.GetCurrentProcess()?.ProcessName == "devenv") {

							// Visual Studio is not a process that we own, running inside VS above
							// the worker process. When VS is killed by the developer all the 
							// temp files will be left behind and nobody will remove them.
							// This folder will include all the designer's temp files with a subdir for each AppDomain.
							basePath = Path.Combine(Path.GetTempPath(), "Wisej 3", "VisualStudio", "IDE");
						}
						else {

							// as a process run by Wisej
							// use the application id to isolate the process files.
							var appId = WisejContext.GetApplicationId();
							if (string.IsNullOrEmpty(basePath))
								basePath = Path.Combine(Path.GetTempPath(), "Wisej 3", "Applications", appId);
							else
								basePath = Path.Combine(basePath, "Applications", appId);
						}

						if (!Directory.Exists(basePath)) {

							Directory.CreateDirectory(basePath);
						}

						ResourceManager._tempPath = basePath;
					}
				}
			}

			// make sure it's not deleted or removed.
			if (!Directory.Exists(ResourceManager._tempPath)) {

				lock (typeof(ResourceManager)) {

					if (!Directory.Exists(ResourceManager._tempPath)) {

						Directory.CreateDirectory(ResourceManager._tempPath);
					}
				}
			}

			// select the sub-folder.
			if (!string.IsNullOrEmpty(subdir)) {

				lock (typeof(ResourceManager)) {

					var path = Path.Combine(ResourceManager._tempPath, subdir);
					if (!Directory.Exists(path)) {

						try {

							Directory.CreateDirectory(path);
							return path;
						}
						catch (Exception ex) {

							// did not suceed.
							LogManager.Log(ex);
						}
					}
					else
						return path;
				}
			}

			return ResourceManager._tempPath;
		}

		/// <summary>
		/// Returns a new unique temp file path.
		/// </summary>
		/// <param name="extension"></param>
		/// <returns></returns>
		internal static string GetTempFilePath(string extension) {

			var folder = Path.Combine(ResourceManager.GetTempPath(), ResourceManager.TEMP_NAME);
			if (!Directory.Exists(folder)) {

				Directory.CreateDirectory(folder);
			}

			var fileName = Guid.NewGuid().ToString() + extension;
			var filePath = Path.Combine(folder, fileName);

			while (File.Exists(filePath)) {

				fileName = Guid.NewGuid().ToString() + extension;
				filePath = Path.Combine(folder, fileName);
			}

			return filePath;
		}

		/// <summary>
		/// Returns the root path of the current site.
		/// </summary>
		/// <returns></returns>
		internal static string GetRootPath() {

			if (WisejConfiguration.DesignMode)
				return WisejConfiguration.ProjectPath;

			return WisejContext.RootPath;
		}

		#endregion

		/// <summary>
		/// In-memory cache.
		/// </summary>
		internal static class Cache {

			/// <summary>
			/// In-memory store.
			/// </summary>
			private static Dictionary<string, string> cache = new Dictionary<string, string>();

			/// <summary>
			/// gets a cache item.
			/// </summary>
			/// <param name="name"></param>
			/// <returns></returns>
			public static string Get(string name, Func<string> callback, bool checkFileExists) {

				var value = default(string);

				lock (cache) {

					var present = cache.TryGetValue(name, out value);

					if (present && checkFileExists) {

						// check if the temp file was deleted.
						// force re-caching.
						present = File.Exists(value);
					}

					// object is not in cache.
					if (present == false && callback != null) {

						try {

							value = callback();
							if (value != null)
								cache[name] = value;
							return value;
						}
						catch {

							if (checkFileExists && File.Exists(value)) {

								return value;
							}

							throw;
						}
					}
				}

				return value;
			}

			/// <summary>
			/// Sets a value in the cache, replacing any existing value.
			/// </summary>
			/// <param name="name"></param>
			/// <param name="value"></param>
			public static void Set(string name, string value) {

				lock (cache) {

					cache[name] = value;
				}
			}

			/// <summary>
			/// Clears the cache for a file.
			/// </summary>
			public static void Remove(string name) {

				lock (cache) {

					cache.Remove(name);
				}
			}

			/// <summary>
			/// Clears all the items.
			/// </summary>
			public static void Clear() {

				lock (cache) {

					cache.Clear();
				}
			}
		}

		// platform assemblies and file types allowed or prohibited for delivery.
		private static readonly string[] CoreAssemblies = new [] { "Wisej.Framework" };
		private static readonly string[] AllowedResourceTypes = new [] { ".css", ".js", ".html", ".jpg", ".png", ".gif", ".svg", ".bmp", ".jpeg", ".tif", ".tiff", ".ttf", ".eot", ".woff", ".woff2", ".wav", ".properties", ".webp" };
		private static readonly string[] ProhibitedFileTypes = new [] { ".config", ".dll", ".ini", ".exe", ".so" };
		private static readonly byte[] CRLF = Encoding.UTF8.GetBytes("\r\n");
		private static DateTime _lastTempCleanupRun = DateTime.MinValue;
		private static Dictionary<string, Assembly> QuickAssemblyCache = new Dictionary<string, Assembly>();

		private static string _tempPath = null;

		/// <summary>
		/// Temporary resource info.
		/// </summary>
		private struct ScriptEntry {

			public string FileName;
			public string Source;
			public string[] Requires;
		}

		/// <summary>
		/// Defines the Base64 decoding operation to handle.
		/// </summary>
		internal enum ServiceType {

			/// <summary>
			/// No base64 query string.
			/// </summary>
			None = 0,

			/// <summary>
			/// The wisej-loader service.
			/// </summary>
			Start = 1,

			/// <summary>
			/// Returns the bytes of a component's property.
			/// </summary>
			Property = 2,

			/// <summary>
			/// The resource.wx service.
			/// </summary>
			Resource = 3,

			/// <summary>
			/// The download service.
			/// </summary>
			Download = 4,

			/// <summary>
			/// The license service.
			/// </summary>
			License = 5
		}

		// cached number of embedded resources assemblies.
		private static int __designAssemblyCount = 0;

		// last time the Wisej.Framework assembly was rebuilt.
		// cached asemblies are clear when rebuilt in design mode.
		private static DateTime __designAssemblyLastVersion = default(DateTime);

		// cached resource assemblies.
		private static IEnumerable<Assembly> __resourceAssemblies = null;

		// temp folder cleanup interval.
		private const int TEMP_FILES_LIFETIME_MIN = 10;
		private const int MAX_BASE64_LENGTH = 2048;
		private const string TEMP_NAME = "Temp";
		private const string OFFLINE_DIR = "Offline";
	}
}
