using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.IO;
using System.Text;
using System.Net.Mime;
using System.Diagnostics;
using System.Reflection;
using Wisej.Base;
using System.Web.Compilation;
using System.Drawing;
using System.ComponentModel;
using System.IO.Compression;
using System.Security.Cryptography;
using System.Globalization;
using Microsoft.Ajax.Utilities;

namespace Wisej.Core
{
	#region ResourceManager

	/// <summary>
	/// Manages all request for AJAX resources: images, scripts, style sheets...
	/// </summary>
	internal class ResourceManager : IDisposable
	{
		#region Constructors
		/// <summary>
		/// Constructor.
		/// </summary>
		/// <param name="context"></param>
		public ResourceManager(HttpContext context)
		{
			this.Context = new WisejContext(context);
		}

		#endregion

		#region Properties

		/// <summary>
		/// Returns the context of the current request.
		/// </summary>
		internal WisejContext Context
		{
			get;
			private set;
		}

		/// <summary>
		/// Returns the service being processed.
		/// </summary>
		internal ServiceType Service
		{
			get;
			private set;
		}

		/// <summary>
		/// Checks if the resource is designer temp file.
		/// </summary>
		/// <param name="filePath"></param>
		/// <returns></returns>
		bool IsTempFile(string filePath)
		{
			var tempPath = Path.Combine(GetTempPath(), TEMP_NAME);
			// Only files directly in the Temp folder match. Files in its subfolders do not.
			return Path.GetDirectoryName(Path.GetFullPath(filePath)) == tempPath;
		}

		/// <summary>
		/// Checks if the resource is considered secure and can be downloaded by the clients.
		/// </summary>
		/// <param name="filePath"></param>
		/// <returns></returns>
		bool IsProhibitedDownload(string filePath)
		{
			// resolve relative segments before checking the location.
			filePath = Path.GetFullPath(filePath);

			// protect the web.config from possible download.
			var extension = Path.GetExtension(filePath).ToLowerInvariant();
			// These extensions are refused wherever the file is located.
			if (Array.IndexOf(ProhibitedFileTypes, extension) > -1)
				return true;

			var appPath = GetApplicationPath();
			if (!string.IsNullOrEmpty(appPath))
				appPath = Path.GetFullPath(appPath).TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar);

			// protect the /bin/ and /app_Data/ subdirectories.
			var directory = Path.GetDirectoryName(filePath);
			// This walks up the parent folders and rejects any folder named bin or App_Data. For
			// example, with app "C:\site" and file "C:\site\bin\x\a.png", it checks "x" and then
			// "bin". It stops at the application folder, so a bin folder above the app does not
			// block anything. The do-while always checks the file's own folder.
			do
			{
				var directoryName = Path.GetFileName(directory);
				if (string.Equals("bin", directoryName, StringComparison.InvariantCultureIgnoreCase))
					return true;

				if (string.Equals("App_Data", directoryName, StringComparison.InvariantCultureIgnoreCase))
					return true;

				directory = Path.GetDirectoryName(directory);
			}
			while (!string.IsNullOrEmpty(directory) 
				&& directory.Length > appPath.Length 
				&& directory.StartsWith(appPath, StringComparison.OrdinalIgnoreCase));

			if (!IsInApplicationPath(filePath, appPath) && !IsTempFile(filePath))
				return true;

			return false;
		}

		/// <summary>
		/// Checks if the full path is located within the application folder.
		/// </summary>
		/// <param name="fullPath"></param>
		/// <param name="appPath"></param>
		/// <returns></returns>
		static bool IsInApplicationPath(string fullPath, string appPath)
		{
			if (string.IsNullOrEmpty(appPath))
				return true;

			// Appending the separator keeps "C:\site2\a.png" from counting as inside "C:\site". An
			// empty appPath accepts every path.
			return fullPath.StartsWith(appPath + Path.DirectorySeparatorChar, StringComparison.OrdinalIgnoreCase);
		}

		#endregion

		#region Methods
		/// <summary>
		/// Disposes the resource manager.
		/// </summary>
		public void Dispose()
		{
			try
			{
                this.Context = null;
			}
			catch /* ignore */
			{ }
		}

		/// <summary>
		/// Performs the resource request.
		/// </summary>
		/// <param name="service"></param>
		internal void Process(ServiceType service)
		{
			this.Service = service;

			// None does nothing and leaves the response untouched.
			if (service == ServiceType.None)
				return;

			try
			{
				switch (service)
				{
					case ServiceType.Start:
						ReturnWisejLoader();
						break;

					case ServiceType.Property:
						ReturnComponentResource();
						break;

					case ServiceType.Download:
						ReturnFile();
						break;

					case ServiceType.Resource:
					{
						var request = this.Context.Request;
                        if (request != null)
                        {
                            // The last path segment selects the handler. Any name not listed is
                            // served as a file resource.
                            switch (Path.GetFileName(request.Path))
                            {
                                case "init":
                                    ReturnWisejResourcesList();
                                    break;

                                case "wisej.js":
                                case "wisej.min.js":
                                    ReturnWisejScripts();
                                    break;

                                case "wisej.css":
                                case "wisej.min.css":
                                    ReturnWisejStyleSheets();
                                    break;

                                default:
                                    ReturnFileResource();
                                    break;
                            }
                        }

                        break;
					}
				}
			}
			catch (Exception ex)
			{
				// Every exception is logged and none reaches the caller.
				LogManager.Log(ex);
			}
		}

		#region Wisej Files

		/// <summary>
		/// Returns the client-side resources used to create the Wisej.platform object.
		/// </summary>
		void ReturnWisejLoader()
		{
			var debugMode = WisejConfiguration.DebugMode;
			var filename = debugMode ? "wisej-loader.js" : "wisej-loader.min.js";

			var request = this.Context.Request;
			var response = this.Context.Response;

			response.ContentType = "text/javascript";

			var script = ResourceManager.Cache.Get(filename, () =>
			{
				// load the embedded resource.
				using (var reader = new StreamReader(typeof(ResourceManager).Assembly.GetManifestResourceStream("Wisej.Core.Platform.Wisej-Loader.js")))
				{
					var content = reader.ReadToEnd();

					if (!debugMode)
						content = MinifyJs(content);
							
					return content;
				};
			}, false);

			// set the configuration.
			dynamic o = new DynamicObject(4);
			var configuration = this.Context.Configuration;
			o.showLoader = configuration.ShowLoader;
			o.timeout = configuration.ResponseTimeout;
			o.browserCheck = configuration.BrowserCheck;
			o.notSupportedUrl = (string)configuration.NotSupportedUrl;

			// replace options with the serialized json object.
			script = script.Replace("\"options\"", WisejSerializer.Serialize(o));

			response.Output.Write(script);
		}

		/// <summary>
		/// Returns the client-side platform resources.
		/// </summary>
		void ReturnWisejResourcesList()
		{
			var response = this.Context.Response;
			response.ContentType = "application/json";

			try
			{
				var platform = Wisej.Base.ApplicationBase.Platform;
				
				var debugMode = WisejConfiguration.DebugMode;
				
				// This single key is cached for the life of the process. The list is built once
				// with whatever debug mode was in effect at the time.
				var cacheKey = "Wisej.Resources";
				var wisejjs = debugMode ? "wisej.js" : "wisej.min.js";
				var wisejcss = debugMode ? "wisej.css" : "wisej.min.css";

				var platformResources = ResourceManager.Cache.Get(cacheKey, () =>
				{
					var sb = new StringBuilder();

					// add the platform scripts.
					sb.Append('[');
					if (platform.JavaScripts != null)
					{
						foreach (var script in platform.JavaScripts)
						{
							sb.Append('\"');
							sb.Append(script);
							// The version is appended with "&" when the URL already has a query,
							// e.g. "lib/x.js?a=1" becomes "lib/x.js?a=1&v=<version>".
							sb.Append(script.Contains("?") ? "&" : "?");
							sb.Append("v=");
							sb.Append(platform.Version.ToString());
							sb.Append("\",");
						}
					}

					// add the wisej.js resource.
					sb.Append('\"');
					sb.Append("resource.wx");
					sb.Append('/');
					sb.Append(wisejjs);
					sb.Append("?v=");
					sb.Append(platform.Version.ToString());
					sb.Append("\",");

					if (platform.StyleSheets != null)
					{
						foreach (var style in platform.StyleSheets)
						{
							sb.Append('\"');
							sb.Append(style);
							sb.Append(style.Contains("?") ? "&" : "?");
							sb.Append("v=");
							sb.Append(platform.Version.ToString());
							sb.Append("\",");
						}
					}

					// add the wisej.css resource.
					sb.Append('\"');
					sb.Append("resource.wx");
					sb.Append('/');
					sb.Append(wisejcss);
					sb.Append("?v=");
					sb.Append(platform.Version.ToString());
					// The last entry has no trailing comma, which keeps the array valid JSON, e.g.
					// ["lib/a.js?v=1","resource.wx/wisej.min.js?v=1","resource.wx/wisej.min.css?v=1"].
					sb.Append('\"');
					sb.Append(']');

					return sb.ToString();
				}, false);

				response.Output.Write(platformResources);
			}
			catch(UnauthorizedAccessException ex)
			{
				LogManager.Log(ex);

				// return the initialization error.
				var result = WisejSerializer.Serialize(
					new { error = SR.GetString("InitializationFailure", ex.Message) },
					WisejSerializerOptions.CamelCase);
				response.Write(result);
			}
		}


		static int __designAssemblyCount = 0;
		static DateTime __designAssemblyLastVersion = DateTime.MinValue;

		/// <summary>
		/// Prepares the client-side scripts when DESIGN_MODE is turned on.
		/// </summary>
		/// <param name="designMode"></param>
		/// <param name="debugMode"></param>
		/// <returns></returns>
		public static string SaveWisejScripts(bool designMode, bool debugMode)
		{
			// select the name of the script.
			string name = null;
			if (designMode)
				name = "wisej.js";
			else
				name = debugMode ? "wisej.js" : "wisej.min.js";

			// check if any assembly was recompiled.
			if (designMode)
			{
				// In design mode the bundle is rebuilt when this assembly has a newer write time
				// than the last build.
				var lastVersion = File.GetLastWriteTime(typeof(ResourceManager).Assembly.Location);
				if (lastVersion > __designAssemblyLastVersion)
				{
					ResourceManager.Cache.Remove(name);
					__designAssemblyLastVersion = lastVersion;
				}

				// check if the number of assemblies changed.
				var assemblies = ResourceManager.GetResourceAssemblies().Count();
				// The bundle is rebuilt only when the assembly count grows. A drop in the count
				// does not invalidate it.
				if (assemblies > __designAssemblyCount)
				{
					ResourceManager.Cache.Remove(name);
					__designAssemblyCount = assemblies;
				}
			}

			// build the file.
			string filePath;
			filePath = ResourceManager.Cache.Get(name, () =>
			{
				IEnumerable<Assembly> assemblies = null;
				// This assigns the captured outer variable. The value returned by Cache.Get
				// overwrites it afterwards anyway.
				filePath = Path.Combine(ResourceManager.GetTempPath(), name);
				var gzFilePath = Path.Combine(ResourceManager.GetTempPath(), name + "z");

				// build and minify the file.
				GZipStream gzStream = null;
				FileStream gzFileStream = null;
				// FileMode.Create truncates any previous bundle with the same name.
				using (var stream = new FileStream(filePath, FileMode.Create, FileAccess.ReadWrite))
				{
					// create a gzipped copy.
					if (!designMode)
					{
						gzFileStream = new FileStream(gzFilePath, FileMode.Create, FileAccess.Write);
						gzStream = new GZipStream(gzFileStream, CompressionLevel.Optimal, false);
					}

					// 2. Wisej Core assemblies.
					assemblies = ResourceManager.GetCoreResourceAssemblies();
					LogManager.Log("Bundling JS core assemblies: {0}", string.Join(", ", assemblies.Select(a => a.GetName().Name).ToArray()));
					foreach (var asm in assemblies)
					{
						var bytes = GetWisejScripts(asm, true, designMode, debugMode);
						stream.Write(bytes, 0, bytes.Length);

						// write to the gz file.
						if (!designMode)
							gzStream.Write(bytes, 0, bytes.Length);
					}

					// 3. Other assemblies.
					assemblies = ResourceManager.GetNonCoreResourceAssemblies();
					LogManager.Log("Bundling JS extension assemblies: {0}", string.Join(", ", assemblies.Select(a => a.GetName().Name).ToArray()));
					foreach (var asm in assemblies)
					{
						var bytes = GetWisejScripts(asm, false, designMode, debugMode);
						stream.Write(bytes, 0, bytes.Length);

						// write to the gz file.
						if (!designMode)
							gzStream.Write(bytes, 0, bytes.Length);
					}
				}

				// The GZipStream must be disposed before its file stream, because disposing it
				// writes the gzip trailer. The file would be truncated without it.
				if(!designMode)
				{
					gzStream.Dispose();
					gzFileStream.Dispose();
				}

				return filePath;
			}, true);

			if (designMode)
				filePath = filePath + "?v=" + __designAssemblyLastVersion.Ticks + "." + __designAssemblyCount;

			return filePath;
		}

		/// <summary>
		/// Returns the client-side scripts to the browser.
		/// </summary>
		void ReturnWisejScripts()
		{
			var request = this.Context.Request;
			var response = this.Context.Response;

            // get the path of the file to transfer.
            var debugMode = WisejConfiguration.DebugMode;
			// Requests always use the non-design bundle. The design-mode variant comes only from
			// direct calls to SaveWisejScripts.
			var designMode = false;
			var filePath = ResourceManager.SaveWisejScripts(designMode, debugMode);

			// check the last modified date to decide if we need to send back the resource.
			var lastModified = GetLastModified(filePath);
			// The ETag and the last-modified time come from the uncompressed file, even when the
			// ".jsz" sibling is the one transmitted.
			var eTag = GetETag(filePath, lastModified);
			if (IsCachedVersionValid(request, lastModified, eTag))
			{
				SendNotModifiedResponse(response, lastModified, eTag);
				return;
			}

			response.ContentType = "text/javascript";

			var encoding = HttpHandler.GetAcceptedEncodig(request.Headers);
			// The gzip sibling is the same path with "z" appended, e.g. "wisej.min.js" becomes
			// "wisej.min.jsz". It is sent only if the browser accepts gzip and the file exists.
			if((encoding & EncodingType.GZip) == EncodingType.GZip && File.Exists(filePath + "z"))
			{
				filePath = filePath + "z";
				response.AppendHeader("Content-Encoding", "gzip");
			}

			// The server may cache the response, and so may the browser, but no shared proxy may.
			response.Cache.SetCacheability(HttpCacheability.ServerAndPrivate);
			response.Cache.SetLastModified(lastModified);
			response.Cache.SetETag(eTag);
			response.TransmitFile(filePath);
			response.Flush();
		}

		/// <summary>
		/// Extracts all wisej-specific scripts from an assembly.
		/// </summary>
		/// <param name="asm"></param>
		/// <returns></returns>
		static byte[] GetWisejScripts(Assembly asm, bool core, bool designMode, bool debugMode)
		{
			using (var stream = new MemoryStream())
			{
				// load the assembly and get the resgistered namespace.
				var attr = WisejResourcesAttribute.GetAttribute(asm);
				if (attr != null)
				{
					var resources = asm.GetManifestResourceNames();
					string rootName = attr.RootName ?? asm.GetName().Name;
					// Resources are sorted by name so that the bundle order is the same on every
					// build.
					foreach (var jsFile in resources.Where(o => o.EndsWith(".js") && IsResourceFile(o, rootName)).OrderBy(o => o))
					{
						// skip the resource if in exclude list.
						var jsFileName = "," + GetFileName(jsFile) + ",";
						if (attr.ExcludeList.Contains(jsFileName))
							continue;

						// the assembly contains resources under our root namespace.
						// make sure we're not in design mode and stream the designer resources.
						if (designMode && jsFile.Contains(".Wisej-"))
							continue;

						using (var data = asm.GetManifestResourceStream(jsFile))
						{
							// double-safe check.
							if (data == null)
								continue;

							// don't minify the .min resources or when in debugging mode.
							var minify = !debugMode && !jsFile.EndsWith(".min.js") && !jsFile.EndsWith("-min.js");

							using (var reader = new StreamReader(data))
							{
								var js = reader.ReadToEnd();

								if (minify)
								{
									try
									{
										// minify the script.
										js = MinifyJs(js);
										var content = Encoding.UTF8.GetBytes(js);
										stream.Write(content, 0, content.Length);
									}
									catch (Exception e)
									{
										LogManager.Log(e);

										// failed to minify, stream the non-minified version.
										var content = Encoding.UTF8.GetBytes(js);
										stream.Write(content, 0, content.Length);

										// add a couple extra line ends.
										stream.Write(CRLF, 0, CRLF.Length);
									}
								}
								else
								{
									// write the non-minified version of the script.
									var content = Encoding.UTF8.GetBytes(js);
									stream.Write(content, 0, content.Length);

									// add a couple extra line ends.
									stream.Write(CRLF, 0, CRLF.Length);
								}
							}

						}
					}
				}

				// return the whole array.
				return stream.ToArray();
			}
		}

		/// <summary>
		/// Returns a shortened version of the resource name.
		/// </summary>
		/// <param name="name"></param>
		/// <returns></returns>
		static string GetFileName(string name)
		{
			// shorten the name when not in debug.
			var lastDot = name.LastIndexOf('.', name.LastIndexOf('.') - 1);
			if (lastDot > -1)
			{
				// skip the min.js if present.
				if (name.Substring(lastDot + 1, 4) == "min.")
					lastDot = name.LastIndexOf('.', lastDot - 1);

				name = name.Substring(lastDot + 1);
			}

			return name;
		}

		/// <summary>
		/// Checks if the version in cache is still valid.
		/// </summary>
		/// <param name="request"></param>
		/// <param name="lastModified"></param>
		/// <param name="eTag"></param>
		/// <returns></returns>
		static bool IsCachedVersionValid(HttpRequest request, DateTime lastModified, string eTag)
		{
			// could not retrieve the last modified date.
			// always return the content.
			if (lastModified == DateTime.MaxValue)
				return false;

			// if the browser specified the if-none-match header then use it.
			try
			{
				var val = request.Headers["If-None-Match"];
				// If-None-Match takes priority. When it is present, If-Modified-Since is not
				// checked at all.
				if (val != null && val.Length > 0)
					return val == eTag;

				// check if the browser requested the file since last modification.
				val = request.Headers["If-Modified-Since"];
				if (val != null)
				{
					DateTime ifModifiedSince;
					// lastModified is UTC (from GetLastWriteTimeUtc), so the header date is
					// converted to UTC before the comparison.
					var bests = DateTimeStyles.AdjustToUniversal;
					if (DateTime.TryParse(val, CultureInfo.InvariantCulture, bests, out ifModifiedSince))
					{
						// note: lastModified from download always ignores milliseconds.
						return
							ifModifiedSince.Year >= lastModified.Year &&
							ifModifiedSince.Month >= lastModified.Month &&
							ifModifiedSince.Day >= lastModified.Day &&
							ifModifiedSince.Hour >= lastModified.Hour &&
							ifModifiedSince.Minute >= lastModified.Minute &&
							ifModifiedSince.Second >= lastModified.Second;
					}
				}
			}
			catch (Exception e)
			{
				LogManager.Log(e);
			}

			return false;
		}

		/// <summary>
		/// Sends a 304 'Not Modified' response to signal to the browser that it can use the version in cache.
		/// </summary>
		/// <param name="response"></param>
		/// <param name="lastModified"></param>
		/// <param name="eTag"></param>
		static void SendNotModifiedResponse(HttpResponse response, DateTime lastModified, string eTag)
		{
			response.StatusCode = 304;
			// A 304 must carry no body. The cache headers are repeated so the browser keeps its
			// validators.
			response.SuppressContent = true;
			response.Cache.SetCacheability(HttpCacheability.ServerAndPrivate);
			response.Cache.SetLastModified(lastModified);
			response.Cache.SetETag(eTag);
		}

		/// <summary>
		/// Returns the 'last modified timestamp' of a file specified on disk or an assembly.
		/// </summary>
		static DateTime GetLastModified(string filePath)
		{
			try
			{
                return File.GetLastWriteTimeUtc(filePath);
			}
			catch (Exception e)
			{
				LogManager.Log(e);
			}

			// MaxValue marks an unreadable timestamp. IsCachedVersionValid treats it as stale, so
			// the content is always sent.
			return DateTime.MaxValue;
		}

		/// <summary>
		/// Builds a unique identifier for the content of a file based on timestamp.
		/// </summary>
		/// <param name="filePath"></param>
		/// <param name="lastModified"></param>
		/// <returns></returns>
		static string GetETag(string filePath, DateTime lastModified)
		{
			// The ETag is the path hash as 8 hex digits, a dash, and the write-time ticks as 16
			// hex digits. Any change to the write time gives a new tag.
			return filePath.GetHashCode().ToString("X8") + "-" + lastModified.Ticks.ToString("X16");
		}

        /// <summary>
		/// Checks if the resource is part of a resource package.
		/// </summary>
		/// <param name="name"></param>
		/// <param name="rootName"></param>
		/// <returns></returns>
        static bool IsResourceFile(string name, string rootName)
        {
            return name.StartsWith(rootName + ".Platform.", StringComparison.InvariantCultureIgnoreCase) ||
                   name.StartsWith(rootName + ".Resources.", StringComparison.InvariantCultureIgnoreCase);
        }

        #endregion

        #region Wisej CSS
        /// <summary>
        /// Prepares the client-side stylesheet when DESIGN_MODE is turned on.
        /// </summary>
        /// <param name="designMode"></param>
        /// <returns></returns>
        public static string SaveWisejStyleSheets(bool designMode, bool debugMode)
		{
			// select the name of the stylesheet.
			string name = null;
			if (designMode)
				name = "wisej.css";
			else
				name = debugMode ? "wisej.css" : "wisej.min.css";

			// build the file.
			string filePath;
			filePath = ResourceManager.Cache.Get(name, () =>
			{
				IEnumerable<Assembly> assemblies = null;
				filePath = Path.Combine(ResourceManager.GetTempPath(), name);
				var gzFilePath = Path.Combine(ResourceManager.GetTempPath(), name + "z");

				// build and minify the file.
				GZipStream gzStream = null;
				FileStream gzFileStream = null;
				using (var stream = new FileStream(filePath, FileMode.Create, FileAccess.Write))
				{
					// create a GZipped copy.
					if (!designMode)
					{
						gzFileStream = new FileStream(gzFilePath, FileMode.Create, FileAccess.Write);
						gzStream = new GZipStream(gzFileStream, CompressionLevel.Optimal, false);
					}

					// 2. Wisej Core assemblies.
					assemblies = ResourceManager.GetCoreResourceAssemblies();
					LogManager.Log("Bundling CSS in core assemblies: {0}", string.Join(", ", assemblies.Select(a => a.GetName().Name).ToArray()));
					foreach (var asm in assemblies)
					{
						var bytes = GetWisejStyleSheets(asm, true, designMode, debugMode);
						stream.Write(bytes, 0, bytes.Length);

						// write to the gz file.
						if (!designMode)
							gzStream.Write(bytes, 0, bytes.Length);
					}

					// 3. Other assemblies.
					assemblies = ResourceManager.GetNonCoreResourceAssemblies();
					LogManager.Log("Bundling CSS in extension assemblies: {0}", string.Join(", ", assemblies.Select(a => a.GetName().Name).ToArray()));
					foreach (var asm in assemblies)
					{
						var bytes = GetWisejStyleSheets(asm, false, designMode, debugMode);
						stream.Write(bytes, 0, bytes.Length);

						// write to the gz file.
						if (!designMode)
							gzStream.Write(bytes, 0, bytes.Length);
					}
				}

				if (!designMode)
				{
					gzStream.Dispose();
					gzFileStream.Dispose();
				}

				return filePath;
			}, true);

			// always revalidate.
			return filePath;
		}

		/// <summary>
		/// Returns the client-side stylesheet to the browser.
		/// </summary>
		void ReturnWisejStyleSheets()
		{
			var request = this.Context.Request;
			var response = this.Context.Response;

			var designMode = false;
			var debugMode = WisejConfiguration.DebugMode;
			var filePath = designMode ? ResourceManager.SaveWisejStyleSheets(designMode, debugMode) :
								ResourceManager.SaveWisejStyleSheets(designMode, debugMode);

			// check the last modified date to decide if we need to send back the resource.
			var lastModified = GetLastModified(filePath);
			var eTag = GetETag(filePath, lastModified);
			if (IsCachedVersionValid(request, lastModified, eTag))
			{
				SendNotModifiedResponse(response, lastModified, eTag);
				return;
			}

			response.ContentType = "text/css";

			var encoding = HttpHandler.GetAcceptedEncodig(request.Headers);
			if ((encoding & EncodingType.GZip) == EncodingType.GZip && File.Exists(filePath + "z"))
			{
				filePath = filePath + "z";
				response.AppendHeader("Content-Encoding", "gzip");
			}

			response.Cache.SetCacheability(HttpCacheability.ServerAndPrivate);
			response.Cache.SetLastModified(lastModified);
			response.Cache.SetETag(eTag);
			response.TransmitFile(filePath);
			response.Flush();
		}

		/// <summary>
		/// Extracts all wisej-specific style sheets from an assembly.
		/// </summary>
		/// <param name="asm"></param>
		/// <returns></returns>
		static byte[] GetWisejStyleSheets(Assembly asm, bool core, bool designMode, bool debugMode)
		{
			using (var stream = new MemoryStream())
			{
				// load the assembly and get the resgistered namespace.
				var attr = WisejResourcesAttribute.GetAttribute(asm);
				if (attr != null)
				{
					var resources = asm.GetManifestResourceNames();
					string rootName = attr.RootName ?? asm.GetName().Name;
					foreach (var cssFile in resources.Where(o => o.EndsWith(".css") && IsResourceFile(o, rootName)).OrderBy(o => o))
					{
						// skip the resource if in exclude list.
						var cssFileName = "," + GetFileName(cssFile) + ",";
						if (attr.ExcludeList.Contains(cssFileName))
							continue;

						using (var data = asm.GetManifestResourceStream(cssFile))
						{
							// double-safe check.
							if (data == null)
								continue;

							// don't minify the .min resources or when in debugging mode.
							var minify = !debugMode && !cssFile.EndsWith(".min.css") && !cssFile.EndsWith("-min.css");

							using (var reader = new StreamReader(data))
							{
								var css = reader.ReadToEnd();
								if (minify)
								{
									try
									{
										// minify the stylesheet.
										css = MinifyCss(css);
										var content = Encoding.UTF8.GetBytes(css);
										stream.Write(content, 0, content.Length);
									}
									catch (Exception e)
									{
										LogManager.Log(e);

										// failed to minify, stream the non-minified version.
										var content = Encoding.UTF8.GetBytes(css);
										stream.Write(content, 0, content.Length);

										// add some extra line ends.
										stream.Write(CRLF, 0, CRLF.Length);
									}
								}
								else
								{
									// write the non-minified version of the stylesheet.
									var content = Encoding.UTF8.GetBytes(css);
									stream.Write(content, 0, content.Length);

									// add a couple extra line ends.
									stream.Write(CRLF, 0, CRLF.Length);
								}
							}

						}
					}
				}

				// return the whole array.
				return stream.ToArray();
			}
		}

		/// <summary>
		/// Minifies a Javascript script.
		/// </summary>
		/// <param name="js"></param>
		/// <returns></returns>
		static string MinifyJs(string js)
		{
			var minifier = new Microsoft.Ajax.Utilities.Minifier();
			// TermSemicolons ends the minified output with a semicolon. Minified scripts are
			// concatenated without separators, so this keeps the joint between two files valid.
			var settings = new CodeSettings() { TermSemicolons = true, PreserveImportantComments = false };
			js = minifier.MinifyJavaScript(js, settings);
			return js;
		}

		/// <summary>
		/// Minifies a CSS stylesheet.
		/// </summary>
		/// <param name="css"></param>
		/// <returns></returns>
		static string MinifyCss(string css)
		{
			var minifier = new Microsoft.Ajax.Utilities.Minifier();
			var settings = new CssSettings();
			css = minifier.MinifyStyleSheet(css, settings);
			return css;
		}

		#endregion

		/// <summary>
		/// Returns a component resource.
		/// </summary>
		void ReturnComponentResource()
		{
			var request = this.Context.Request;
			var response = this.Context.Response;

            // get the query string.
            var x = request["x"];
			if (string.IsNullOrEmpty(x))
				return;

			// the decoded 64bit x should be a JSON like: {"id":"control_1","version":"1","dispose":false,"name":"image"}
			dynamic obj = FromBase64(x);
			if (obj != null)
			{
				// Auto-Restore the session state.
				var session = SessionManager.Restore(this, null, true);
				if (session != null)
				{
					try
					{
						var id = (string)obj.id;

						var component = ComponentManager.GetComponent(id);
						if (component != null)
						{
							var name = (string)obj.name;

							var item = TypeDescriptor.GetProperties(component)[name];
							if (item != null)
							{
								var image = item.GetValue(component) as System.Drawing.Image;
								if (image != null)
								{
									// Images are locked while being saved so two requests can't
									// encode the same image at the same time. GetImageBase64 takes
									// the same lock.
									lock (image)
									{
										try
										{
											var format = GetImageFormat(image);
											var mediaType = GetImageMediaType(image);

											response.ContentType = mediaType;
											response.Cache.SetCacheability(HttpCacheability.Private);
											// The image may be cached privately by the browser for
											// 24 hours.
											response.Cache.SetMaxAge(new TimeSpan(24, 0, 0));
											image.Save(response.OutputStream, format);
											return;
										}
										catch (Exception ex)
										{
											LogManager.Log(ex);
											return;
										}
										finally
										{
											// images created/downloaded on the fly are deleted
											// once they're streamed to the browser;
											if (obj.dispose)
												image.Dispose();
										}
									}
								}
							}
						}

						// resource not found.
						response.StatusCode = 404;
					}
					finally
					{
						Session.Current = null;
					}
				}
			}
		}

		/// <summary>
		/// Sends to file to the client for download.
		/// </summary>
		void ReturnFile()
		{
			var request = this.Context.Request;
			var response = this.Context.Response;

			// get the query string.
			var x = request["x"];
			if (string.IsNullOrEmpty(x))
				return;

			// the decoded 64bit x should be a JSON like: {"file":"filename.png", "name":"Foobar.png"}
			dynamic obj = FromBase64(x);
			if (obj != null)
			{
				var filePath = (string)obj.file;
				var fileName = (string)obj.name;
				var disposition = (string)obj.target;

				// Files directly inside the temp folder are always allowed. Every other path must
				// pass the extension, bin/App_Data and application-folder checks.
				if (!IsTempFile(filePath) && IsProhibitedDownload(filePath))
				{
					response.StatusCode = 404;
					return;
				}

				if (File.Exists(filePath))
				{
					// The MIME type is taken from the URL-encoded name's extension.
					fileName = HttpUtility.UrlEncode(fileName);
					response.ClearContent();
					response.ContentType = MimeTypes.GetMimeType(fileName);
					response.AppendHeader("Content-Disposition", new ContentDisposition()
					{
						FileName = fileName,
						DispositionType = (disposition != null) ? "inline" : "attachment"
					}.ToString());

					response.TransmitFile(filePath);
					response.Flush();

					// delete automatically if in the platform temporary directory.
					try
					{
						// Temp files are one-shot: they are deleted after being sent, so a
						// repeated request returns 404. A failure to delete is ignored.
						if (IsTempFile(filePath))
							File.Delete(filePath);
					}
					catch { }

					return;
				}
			}

			response.StatusCode = 404;
		}

		#region Wisej Files

		/// <summary>
		/// Returns a resource embedded in a dependant assembly or in the web site's root directory.
		/// </summary>
		void ReturnFileResource()
		{
			var request = this.Context.Request;
			var response = this.Context.Response;

			var path = GetRequestPath(request);
			if (string.IsNullOrEmpty(path))
			{
				response.StatusCode = 404;
				return;
			}

			// only pre-defined resource types are allowed to be
			// served (css, js, html, images)
			if (!IsAllowedResource(path))
			{
				response.StatusCode = 404;
				return;
			}

			var filePath = GetFileResourcePath(path);
			if (string.IsNullOrEmpty(filePath))
			{
				response.StatusCode = 404;
				return;
			}

			// check the last modified date to decide if we need to send back the resource.
			var lastModified = GetLastModified(filePath);
			var eTag = GetETag(filePath, lastModified);
			if (IsCachedVersionValid(request, lastModified, eTag))
			{
				SendNotModifiedResponse(response, lastModified, eTag);
				return;
			}

			var mimeType = MimeTypes.GetMimeType(filePath);
			var encoding = HttpHandler.GetAcceptedEncodig(request.Headers);

			// check if a .gz version exists on disk then return it to the browser. 
			// the .gz version is up-to-date since we created it before compiling.
			if((encoding & EncodingType.GZip) == EncodingType.GZip && File.Exists(filePath + "z"))
			{
				filePath += "z";
				response.AppendHeader("Content-Encoding", "gzip");
			}
			else
			{
				// Without a gzip sibling on disk, the output is compressed on the fly according to
				// the accepted encoding.
				HttpHandler.CompressOutput(encoding, response);
			}

			response.ContentType = mimeType;
			response.Cache.SetCacheability(HttpCacheability.ServerAndPrivate);
			response.Cache.SetLastModified(lastModified);
			response.Cache.SetETag(eTag);
			response.TransmitFile(filePath);
			response.Flush();
		}
		#endregion

		/// <summary>
		/// Returns the resource path from the request.
		/// </summary>
		/// <param name="request"></param>
		/// <returns></returns>
		static string GetRequestPath(HttpRequest request)
		{
			// map the request path to the
			// actual physical path when the 
			// site uses rewrite rules.
			var path = request.Path;
			var parts = path.Split('/');
			for (int i = 0; i < parts.Length; i++)
			{
				// EndsWith also matches segments that merely end with "resource.wx".
				if (parts[i].EndsWith("resource.wx"))
				{
					// Everything after the "resource.wx" segment is kept, e.g.
					// "/app/resource.wx/Images/a.png" becomes "Images/a.png". Without that segment
					// the full request path is returned unchanged.
					path = string.Join("/", parts, i + 1, parts.Length - i - 1);
                    break;
				}
			}

			return path;
		}

		/// <summary>
		/// Checks if the resource type is allowed to be served to the browser.
		/// </summary>
		/// <param name="path"></param>
		/// <returns></returns>
		internal static bool IsAllowedResource(string path)
		{
			var extension = Path.GetExtension(path).ToLowerInvariant();
			// Only extensions in AllowedResourceTypes are served. Everything else gets a 404.
			if (Array.IndexOf(AllowedResourceTypes, extension) > -1)
				return true;

			return false;
		}

		/// <summary>
		/// Returns the path of the requested application file.
		/// </summary>
		/// <param name="resource"></param>
		/// <returns></returns>
		internal static string GetFileResourcePath(string resource)
		{
			if (string.IsNullOrEmpty(resource))
				return null;

            // convert a relative path to the path of the application.
            var appPath = GetApplicationPath();

            // check if the resource is a physical file.
            var resourceName = Path.GetFileName(resource);
			var resourcePath = Path.GetDirectoryName(resource);
            var debugMode = WisejConfiguration.DebugMode;

            var filePath = Path.Combine(appPath, resourcePath, resourceName);
            if (File.Exists(filePath))
			{
				// for backwards compatibility, if debugging is turned off,
				// use the resource.min.? version of javascript and css files.
				// this would not be used in most of the cases since the 
				// stylesheet and scripts are streamed from the resource
				// manager and not requested by the browser.
				if (debugMode == false)
				{
					var extension = Path.GetExtension(resourceName).ToLowerInvariant();
					if (extension.Equals(".js", StringComparison.InvariantCultureIgnoreCase) ||
						extension.Equals(".css", StringComparison.InvariantCultureIgnoreCase))
					{
						if (!resourceName.EndsWith(".min" + extension) && !resourceName.EndsWith("-min" + extension))
						{
							// try to find resource.min.ext or resource-min.ext
							var min = Path.Combine(appPath, resourcePath, Path.ChangeExtension(resourceName, ".min" + extension));
							// A minified sibling replaces the requested file when it exists, e.g.
							// "js/app.js" is served as "js/app.min.js".
							if (File.Exists(min))
							{
								filePath = min;
							}
							else
							{
								min = Path.Combine(appPath, resourcePath, Path.ChangeExtension(resourceName, "-min" + extension));
								if (File.Exists(min))
									filePath = min;
							}
						}
					}
				}

				return filePath;
			}

            // check if the resource is part of a dependant assembly.
            // or if the path is {root namespace}/{resourcename}/{resourceName} or {{root namespace}.}{rootresourcename}/{resourceName}
            if (!resourcePath.Contains('\\') || !resourcePath.Contains('/'))
			{
                try
                {
                    // root namespace resource - {root resource}\{resourceName}
                    if (resourcePath.Length == 0)
                    {
                        var asms = FindEmbeddedResource(AppDomain.CurrentDomain.GetAssemblies(), null, ref resourceName);
                        if (asms != null)
                        {
                            // The key is lowercased so requests that differ only in case share one
                            // temp file.
                            var tempKey = resource.ToLower();

                            // return the cached version.
                            var fileName = ResourceManager.Cache.Get("Temp/" + tempKey, () =>
                            {
                                return SaveEmbeddedResourceToTempPath(asms, resourceName);
                            }, true);

                            // compare assembly dates to see if we need to re-write the temp file.
                            if (fileName != null && File.GetLastWriteTime(fileName) < File.GetLastWriteTime(asms.Location))
                            {
                                fileName = SaveEmbeddedResourceToTempPath(asms, resourceName);
                            }

                            return fileName;
                        }
                    }

                    // resource in /bin folder but not included in the loaded assemblies - \bin\{root namespace}\{resourceName}
                    // (when /bin/__Partners/*.dll)
                    else
                    {
                        var asm = Assembly.LoadWithPartialName(resourcePath);
                        if (asm == null)
                        {
                            // If the assembly is not loaded by name, it is loaded from
                            // bin\{resourcePath}.dll. A load failure falls through to searching
                            // the loaded assemblies.
                            var dependant = Path.Combine(GetApplicationPath(), "bin", resourcePath) + ".dll";
                            try
                            {
                                asm = Assembly.LoadFrom(dependant);
                            }
                            catch { }
                        }

                        // resource in /bin folder (when /bin/*.dll)
                        var asms = asm != null ?
                            FindEmbeddedResource(asm, ref resourceName) :
                            FindEmbeddedResource(AppDomain.CurrentDomain.GetAssemblies(), resourcePath, ref resourceName);

                        if (asms != null)
                        {
                            var tempKey = resource.ToLower();

                            // return the cached version.
                            var fileName = ResourceManager.Cache.Get("Temp/" + tempKey, () =>
                            {
                                return SaveEmbeddedResourceToTempPath(asms, resourceName);
                            }, true);

                            // compare assembly dates to see if we need to re-write the temp file.
                            if (fileName != null && File.GetLastWriteTime(fileName) < File.GetLastWriteTime(asms.Location))
                            {
                                fileName = SaveEmbeddedResourceToTempPath(asms, resourceName);
                            }

                            return fileName;
                        }
                    }
                }
                catch (Exception ex)
                {
                    LogManager.Log(ex);
                }
            }

			return null;
		}

		/// <summary>
		/// Returns the assembly and resource name for an embedded resource.
		/// </summary>
		/// <param name="assemblies"></param>
		/// <param name="assemblyName"></param>
		/// <param name="name"></param>
		/// <returns></returns>
		static Assembly FindEmbeddedResource(IEnumerable<Assembly> assemblies, string assemblyName, ref string name)
		{
			var resourceName = name;
			var endResourceName = "." + name;
			foreach (var asms in assemblies)
			{
				// Dynamic assemblies are skipped because they can't list manifest resources.
				if (!asms.IsDynamic)
				{
					var resources = asms.GetManifestResourceNames();
					// A resource matches by its exact name or by ending in "." + name, e.g.
					// "Wisej.Web.Resources.icon.png" matches "icon.png". The first assembly that
					// matches wins.
					name = resources.FirstOrDefault((o) => string.IsNullOrEmpty(assemblyName) ? 
						(resourceName.Equals(o, StringComparison.InvariantCultureIgnoreCase) || o.EndsWith(endResourceName, StringComparison.InvariantCultureIgnoreCase)) : 
						o.StartsWith(assemblyName) && (resourceName.Equals(o, StringComparison.InvariantCultureIgnoreCase) || o.EndsWith(endResourceName, StringComparison.InvariantCultureIgnoreCase)));
                 
					// The ref parameter now holds the full manifest name that the caller must use
					// to open the stream.
					if (name != null)
						return asms;
				}
			}

			// On failure the ref name is set to null, so callers must not reuse it.
			name = null;
			return null;
		}

        /// <summary>
        /// Returns the assembly and resource name for an embedded resource.
        /// </summary>
        /// <param name="assembly"></param>
        /// <param name="name"></param>
        /// <returns></returns>
        static Assembly FindEmbeddedResource(Assembly assembly, ref string name)
        {
            if (assembly == null)
                return null;

            var resourceName = name;
            var endResourceName = "." + name;

                var resources = assembly.GetManifestResourceNames();
                name = resources.FirstOrDefault((o) => resourceName.Equals(o, StringComparison.InvariantCultureIgnoreCase) || o.EndsWith(endResourceName, StringComparison.InvariantCultureIgnoreCase));

                if (name != null)
                    return assembly;

            name = null;
            return null;
        }

        /// <summary>
        /// Saves an embedded resource into the temp path.
        /// </summary>
        /// <param name="assembly"></param>
        /// <param name="resourceName"></param>
        /// <returns></returns>
        static string SaveEmbeddedResourceToTempPath(Assembly assembly, string resourceName)
		{
            var debugMode = WisejConfiguration.DebugMode;

			using (var stream = assembly.GetManifestResourceStream(resourceName))
			{
				if (stream != null)
				{
                    // save it to a temporary location
                    var extension = Path.GetExtension(resourceName);
					// Temp copies go in a subfolder named after the assembly, so resources with
					// the same name from different assemblies don't collide.
					var filePath = Path.Combine(ResourceManager.GetTempPath(assembly.GetName().Name), resourceName);

					if((extension == ".js" || extension == ".css") && !debugMode)
					{
						if (!resourceName.EndsWith(".min" + extension) && !resourceName.EndsWith("-min" + extension))
						{
                            var code = "";

                            // peek the first bytes to detect a gzipped resource.
                            if (stream.ReadByte() == 0x1f && stream.ReadByte() == 0x8b)
                            {
                                // item is already compressed, decompress it.
                                stream.Position = 0;

                                using (var zipper = new GZipStream(stream, CompressionMode.Decompress))
                                {
                                    using (var reader = new StreamReader(zipper, Encoding.UTF8))
                                    {
                                        code = reader.ReadToEnd();
                                    }
                                }
							}
							else
							{
								stream.Position = 0;
                                using(var reader = new StreamReader(stream))
                                {
                                    code = reader.ReadToEnd();
                                }
							}

							// minify the resource.
							if(extension == ".js")
								code = MinifyJs(code);
							else
								code = MinifyCss(code);

							byte[] jsBytes = Encoding.UTF8.GetBytes(code);

							// The minified output gets a ".min" name, e.g. "app.js" becomes
							// "app.min.js", and its gzip copy becomes "app.min.jsz".
							filePath = Path.ChangeExtension(filePath, ".min" + extension);

							using (var fs = new FileStream(filePath, FileMode.Create, FileAccess.Write))
							{
								using (var gzfs = new FileStream(filePath + "z", FileMode.Create, FileAccess.Write))
								{
									// write the minified code to the target file.
									fs.Write(jsBytes, 0, jsBytes.Length);

									// write the minified code to the gz target file.
									using (var zipper = new GZipStream(gzfs, CompressionLevel.Optimal, false))
									{
										zipper.Write(jsBytes, 0, jsBytes.Length);
										// Returning inside the nested usings disposes the
										// GZipStream first, which writes the gzip trailer, and
										// then the two file streams.
										return filePath;
									}
								}
							}
						}
                    }

					// check if the input stream is already compressed.
					if (stream.ReadByte() == 0x1f && stream.ReadByte() == 0x8b)
					{
						// decompress to the target file and copy the compressed stream as is.
                        stream.Position = 0;

						using (var zipper = new GZipStream(stream, CompressionMode.Decompress))
						{
							using (var fs = new FileStream(filePath, FileMode.Create, FileAccess.Write))
							{
								// The target file gets the decompressed content, while the "z"
								// file gets the original compressed bytes unchanged, so both
								// siblings hold the same resource.
								zipper.CopyTo(fs, 1024);

								using (var gzfs = new FileStream(filePath + "z", FileMode.Create, FileAccess.Write))
								{
									stream.Position = 0;
									stream.CopyTo(gzfs);
									return filePath;
								}
							}
						}
                    }

					stream.Position = 0;
					using (var fs = new FileStream(filePath, FileMode.Create, FileAccess.Write))
					{
						stream.CopyTo(fs, 1024);

						using (var gzfs = new FileStream(filePath + "z", FileMode.Create, FileAccess.Write))
						{
							using (var zipper = new GZipStream(gzfs, CompressionLevel.Optimal, false))
							{
								stream.Position = 0;
								// Position must go back to 0 because the plain copy above consumed
								// the stream.
								stream.CopyTo(zipper, 1024);
								return filePath;
							}
						}
					}
				}
			}

			return null;
		}
		#endregion

		const string TEMP_NAME = "Temp";

		static readonly string[] CoreAssemblies = new string[] { "Wisej.Core", "Wisej.Web" };
		static readonly string[] AllowedResourceTypes = new string[] { ".css", ".js", ".html", ".jpg", ".png", ".gif", ".svg", ".bmp", ".jpeg" };
		static readonly string[] ProhibitedFileTypes = new string[] { ".json", ".config", ".dll" };
		static readonly byte[] CRLF = Encoding.UTF8.GetBytes("\r\n");

        #region Utility

        /// <summary>
        /// Encodes an object to Base64.
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        internal static string ToBase64(object value)
        {
            var s = WisejSerializer.Serialize(value, WisejSerializerOptions.CamelCase);
            // Encoding.Unicode is used here and in FromBase64. Both must use the same encoding for
            // the round trip to work.
            var bytes = Encoding.Unicode.GetBytes(s);
            return Convert.ToBase64String(bytes);
        }

        /// <summary>
        /// Decodes an object from Base64.
        /// </summary>
        /// <param name="base64"></param>
        /// <returns></returns>
        internal static object FromBase64(string base64)
        {
            // Malformed Base64 throws here. For requests, the catch in Process logs it.
            byte[] bytes = Convert.FromBase64String(base64);
            var s = Encoding.Unicode.GetString(bytes);
            return WisejSerializer.Parse(s);
        }

		/// <summary>
		/// Returns a Base64 representation of an image.
		/// </summary>
		/// <param name="image"></param>
		/// <returns></returns>
		public static string GetImageBase64(System.Drawing.Image image)
		{
			if (image == null)
				return null;

			try
			{
				lock (image)
				{
					using (var ms = new MemoryStream())
					{
						var format = GetImageFormat(image);
						var mediaType = GetImageMediaType(image);
						
						// save the image into memory.
						image.Save(ms, format);

						// convert the bytes into a Base64 image. 
						var base64 = Convert.ToBase64String(ms.GetBuffer(), 0, (int)ms.Length);
						return "data:" + mediaType + ";base64," + base64;
					}
				}
			}
			catch (Exception e)
			{
				LogManager.Log(e);
			}

			return null;
		}

		/// <summary>
		/// Returns a Base64 representation of a SVG file.
		/// </summary>
		/// <param name="svg"></param>
		/// <returns></returns>
		public static string GetSvgBase64(string svg)
		{
			if (svg == null)
				return null;

			try
			{
				var base64 = Convert.ToBase64String(Encoding.UTF8.GetBytes(svg));
				return "data:image/svg+xml;base64," + base64;
			}
			catch (Exception e)
			{
				LogManager.Log(e);
			}

			return null;
		}

		/// <summary>
		/// Returns the media type of an image.
		/// </summary>
		/// <param name="image"></param>
		/// <returns></returns>
		internal static string GetImageMediaType(System.Drawing.Image image)
		{
			var format = image.RawFormat;
			if (format.Equals(System.Drawing.Imaging.ImageFormat.Png))
				return "image/png";
			if (format.Equals(System.Drawing.Imaging.ImageFormat.Gif))
				return "image/gif";
			if (format.Equals(System.Drawing.Imaging.ImageFormat.Jpeg))
				return "image/jpeg";
			// BMP images are re-encoded as PNG by GetImageFormat, so the PNG media type matches
			// the bytes sent.
			if (format.Equals(System.Drawing.Imaging.ImageFormat.Bmp))
				return "image/png";

			return "image/png";
		}

		/// <summary>
		/// Returns the image format.
		/// </summary>
		/// <param name="image"></param>
		/// <returns></returns>
		internal static System.Drawing.Imaging.ImageFormat GetImageFormat(System.Drawing.Image image)
		{
			var format = image.RawFormat;
			if (format.Equals(System.Drawing.Imaging.ImageFormat.Png))
				return System.Drawing.Imaging.ImageFormat.Png;
			if (format.Equals(System.Drawing.Imaging.ImageFormat.Gif))
				return System.Drawing.Imaging.ImageFormat.Gif;
			if (format.Equals(System.Drawing.Imaging.ImageFormat.Jpeg))
				return System.Drawing.Imaging.ImageFormat.Jpeg;
			if (format.Equals(System.Drawing.Imaging.ImageFormat.Tiff))
				return System.Drawing.Imaging.ImageFormat.Tiff;
			// BMP is converted to PNG before sending.
			if (format.Equals(System.Drawing.Imaging.ImageFormat.Bmp))
				return System.Drawing.Imaging.ImageFormat.Png;

			return System.Drawing.Imaging.ImageFormat.Png;
		}

		/// <summary>
		/// Returns a component property resource.
		/// </summary>
		/// <param name="id"></param>
		/// <param name="propertyName"></param>
		/// <returns></returns>
		internal static string GetComponentResourceUrl(string id, string propertyName, string version, bool dispose)
		{
			var session = Session.Current;
			if (session == null)
				return string.Empty;

			var x = ToBase64(new { id = id, version = version, dispose = dispose, name = propertyName });
			// The x value is the Base64 JSON that ReturnComponentResource decodes. Without a
			// current session an empty string is returned.
			return "component.wx?sid=" + session.Id + "&x=" + x;
		}

		/// <summary>
		/// Returns the content of a global resource (incl. those from WPF)
		/// </summary>
		/// <param name="name"></param>
		/// <param name="folder"></param>
		/// <returns></returns>
		public static string GetResourceContent(string name, string folder, Assembly assembly)
		{
			using (var stream = GetResourceStream(name, folder, assembly))
			using (var reader = new StreamReader(stream))
				return reader.ReadToEnd();
		}

		/// <summary>
		/// Returns the content of a global resource (incl. those from WPF)
		/// </summary>
		/// <param name="name"></param>
		/// <param name="folder"></param>
		/// <returns></returns>
		public static Stream GetResourceStream(string name, string folder, Assembly assembly)
		{
            // return the file stream.
            return new FileStream(GetResourcePath(name, folder, assembly), FileMode.Open, FileAccess.Read);
		}

        /// <summary>
        /// Returns the path of a global resource (incl. those from WPF)
        /// </summary>
        /// <param name="name"></param>
        /// <param name="folder"></param>
        /// <returns></returns>
        public static string GetResourcePath(string name, string folder, Assembly assembly)
        {
            // return the physical file.
            if (folder != null)
            {
                // convert a relative path to our application's folder.
                var appPath = GetApplicationPath();

                var filePath = Path.Combine(folder, name);
                if (!Path.IsPathRooted(filePath))
                    filePath = Path.Combine(appPath, filePath);

                if (File.Exists(filePath))
                    return filePath;
            }

            // find the resource in the embedded resource assemblies.
            assembly = assembly != null ?
                FindEmbeddedResource(assembly, ref name) :
                FindEmbeddedResource(GetResourceAssemblies(), null, ref name);

            if (assembly != null)
            {
                // A null folder adds no prefix, so the key is just the resource name.
                var tempKey = Path.Combine(folder ?? "", name);

                // return the cached version.
                var filePath = ResourceManager.Cache.Get("Temp/" + tempKey, () =>
                {
                    return SaveEmbeddedResourceToTempPath(assembly, name);
                }, true);

                // compare assembly dates to see if we need to re-write the temp file.
                if (filePath != null)
                {
                    // The temp copy is rewritten when the assembly is newer than it.
                    if (File.GetLastWriteTime(filePath) < File.GetLastWriteTime(assembly.Location))
                        filePath = SaveEmbeddedResourceToTempPath(assembly, name);

                    return filePath;
                }
            }

            // The exception is thrown only when neither a physical file nor an embedded resource
            // was found.
            throw new ApplicationException("Couldn't find file or resource: " + name);
        }

        /// <summary>
        /// Returns all assemblies with embedded resources for Wisej. 
        /// </summary>
        /// <returns></returns>
        static internal IEnumerable<Assembly> GetResourceAssemblies()
		{
			try
			{
				// with HttpContext.
				return AppDomain.CurrentDomain.GetAssemblies().Union(BuildManager.GetReferencedAssemblies().Cast<Assembly>())
							.Where(o => WisejResourcesAttribute.HasResources(o));
			}
			catch
			{
				// without HttpContext (as an embedded Web.)
				return AppDomain.CurrentDomain.GetAssemblies()
							.Where(o => WisejResourcesAttribute.HasResources(o));
			}
		}

		/// <summary>
		/// Returns all assemblies with embedded resources that match the Wisej Core selection.
		/// </summary>
		/// <returns></returns>
		static internal IEnumerable<Assembly> GetCoreResourceAssemblies()
		{
			var assemblies = GetResourceAssemblies().Where(o => CoreAssemblies.Contains(o.GetName().Name));
			// If no core assembly is found by name, this assembly is used as the core.
			if (assemblies.Count() == 0)
				assemblies = new Assembly[] { typeof(ResourceManager).Assembly };

			return assemblies;
		}

		/// <summary>
		/// Returns all assemblies with embedded resources that don't match the Wisej Core selection.
		/// </summary>
		/// <returns></returns>
		static internal IEnumerable<Assembly> GetNonCoreResourceAssemblies()
		{
			return GetResourceAssemblies().Where(o => !CoreAssemblies.Contains(o.GetName().Name));
		}

		/// <summary>
		/// Returns the full path where temporary resources are stored by Wisej.
		/// </summary>
		/// <returns></returns>
		static internal string GetTempPath(string subdir = "")
		{
			// BaseDirectory ends with a separator, so GetDirectoryName only strips it, e.g.
			// "C:\sites\myapp\" gives the folder name "myapp". Each app then gets its own temp
			// folder.
			var name = Path.GetFileName(Path.GetDirectoryName(AppDomain.CurrentDomain.BaseDirectory));
			var tempPath = Path.Combine(Path.GetTempPath(), @"Wisej\", name, subdir);

			if (!Directory.Exists(tempPath))
				Directory.CreateDirectory(tempPath);

			return tempPath;
		}

		/// <summary>
		/// Returns a file name for a file saved to the TEMP directory.
		/// </summary>
		/// <param name="extension"></param>
		/// <returns></returns>
		static internal string GetTempFilePath(string extension)
		{
			// create the temp sub-folder if not there already.
			var tempPath = Path.Combine(GetTempPath(), TEMP_NAME);
			if (!Directory.Exists(tempPath))
				Directory.CreateDirectory(tempPath);

			// create the temp file name.	
			var fileName = Guid.NewGuid().ToString() + extension;
			var filePath = Path.Combine(tempPath, fileName);
			// A new GUID is drawn until the name is unused.
			while (File.Exists(filePath))
			{
				// ensure a unique name.
				fileName = Guid.NewGuid().ToString() + extension;
				filePath = Path.Combine(tempPath, fileName);
			}

			return filePath;
		}

		/// <summary>
		/// Returns the full path to the application root folder.
		/// </summary>
		/// <returns></returns>
		static internal string GetApplicationPath()
		{
			// In design mode files resolve against the project folder instead of the running base
			// directory.
			return WisejConfiguration.DesignMode ? WisejConfiguration.ProjectPath : Path.GetDirectoryName(AppDomain.CurrentDomain.BaseDirectory);
		}

		#endregion


		/// <summary>
		/// Defines the different resource services.
		/// </summary>
		internal enum ServiceType
		{
			/// <summary>
			/// No service.
			/// </summary>
			None,
			/// <summary>
			/// Returns the client-side resources used to create the Wisej.platform object.
			/// </summary>
			Start,
			/// <summary>
			/// Returns a component resource used in the control properties.
			/// </summary>
			Property,
			/// <summary>
			/// Returns a filer or a file resource.
			/// </summary>
			Resource,
			/// <summary>
			/// Sends a file back to the client for donwloading.
			/// </summary>
			Download,
			/// <summary>
			/// Replies to a client-side heath check.
			/// </summary>
			HealthCheck,
			/// <summary>
			/// Returns a license package with debugging information.
			/// </summary>
			License
        }

        #region Cache

        /// <summary>
        /// Cached items.
        /// </summary>
        internal static class Cache
        {
            /// <summary>
            /// This one static dictionary holds script text, bundle paths and "Temp/" keys for the
            /// whole process.
            /// </summary>
            static Dictionary<string, string> cache = new Dictionary<string, string>();

            public static string Get(string name, Func<string> callback, bool checkFileExists)
            {
                string value = null;

                lock (cache)
                {
                    // The lookup and the build both run inside one process-wide lock, so a value
                    // is built at most once even under concurrent requests. The cost is that every
                    // build blocks all other cache reads until it finishes.
                    var exists = cache.TryGetValue(name, out value);
                    // With checkFileExists the stored value is a file path. If that file was
                    // deleted from disk, the entry counts as missing and the callback builds it
                    // again.
                    if (exists && checkFileExists)
                        exists = File.Exists(value);

                    if (!exists && callback != null)
                    {
                        value = callback();
                        // A null result is not stored, so a failed build is retried on the next
                        // call instead of being remembered.
                        if (value != null)
                            cache[name] = value;
                    }
                }

                return value;
            }

            public static void Set(string name, string value)
            {
                lock (cache)
                {
                    // Set overwrites any existing entry without building anything.
                    cache[name] = value;
                }
            }


            /// <summary>
            /// Clears an item from the cache.
            /// </summary>
            /// <param name="name"></param>
            public static void Remove(string name)
            {
                lock (cache)
                {
                    cache.Remove(name);
                }
            }

            /// <summary>
            /// Clears all the caches.
            /// </summary>
            public static void Clear()
            {
                lock (cache)
                {
                    cache.Clear();
                }
            }
        }

        #endregion
    }


	#endregion
}
