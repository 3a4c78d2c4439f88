/*
 * Serves a local-only diagnostic HTML page that describes the framework assembly and the active
 * license. Process reads an embedded template once through LicenseInfoHtml. It answers 404 when
 * the template is empty, the caller is remote or no license is loaded. Otherwise it replaces each
 * brace-delimited placeholder with values from assembly attributes, the configured key, the
 * current license and the license folders, then writes the result.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Web;
using Wisej.Base;
using Wisej.Core.License;

namespace Wisej.Core
{
	/// <summary>
	/// Provides the implementation for the LicenseRequest pseudo page.
	/// </summary>
	internal static class LicenseRequest
	{
		private static string _licenseInfoHtml;
		private static string LicenseInfoHtml
		{
			get
			{
				// The template is read from the embedded resource on first access and cached in
				// _licenseInfoHtml for later requests.
				if (_licenseInfoHtml == null)
				{
					using (var reader = new StreamReader(typeof(LicenseRequest).Assembly.GetManifestResourceStream("Wisej.Core.Resources.LicenseInfo.html")))
					{
						_licenseInfoHtml = reader.ReadToEnd();
					}
				}

				return _licenseInfoHtml;
			}
		}

		/// <summary>
		/// Generates the pseudo HTML.
		/// </summary>
		/// <param name="context"></param>
		internal static void Process(HttpContext context)
		{
			var request = context.Request;
			var response = context.Response;

			var html = LicenseInfoHtml;
			if (String.IsNullOrEmpty(html))
			{
				response.StatusCode = 404; // not found
				return;
			}

			// no access from remote.
			if (!request.IsLocal)
			{
				response.StatusCode = 404; // not found
				return;
			}

			// get the license key in the web.config.
			var licenseKey = WisejConfiguration.LicenseKey;

			// get the current license information.
			var licenseInfo = Wisej.Base.ApplicationBase.CurrentLicense;
			// Without a loaded license there is nothing to report, so the page answers with the
			// same 404 as a remote request.
			if (licenseInfo == null)
			{
				response.StatusCode = 404; // not found
				return;
			}

			// Any exception while reading attributes, the file size or license fields sets 503,
			// but the template is still written below with the placeholders replaced before the
			// failure.
			try
			{
				var assembly = typeof(LicenseRequest).Assembly;
				var licenseType = LicenseTypeAttribute.Get(assembly);
				var releaseDate = ReleaseDateAttribute.Get(assembly);
				var assemblyVersion = assembly.GetName().Version;
				// assembly.Location is the on-disk path of the loaded assembly, and its length is
				// reported in bytes.
				var assemblyFileSize = new FileInfo(assembly.Location).Length;
				var assemblyFileVersion = FileVersionInfo.GetVersionInfo(assembly.Location).FileVersion;

				// product.
				html = html.Replace("{Wisej/LicenseType}", licenseType.ToString());
				html = html.Replace("{Wisej/ReleaseDate}", releaseDate.ToString());
				html = html.Replace("{Wisej/Version}", assemblyFileVersion.ToString());
				html = html.Replace("{Wisej/FileSize}", assemblyFileSize.ToString());
				// license setting in web.config
				html = html.Replace("{Key1}", licenseKey);

				// key of the current license
				html = html.Replace("{Key2}", licenseInfo.Key);

				// open license file
				html = html.Replace("{Name}", licenseInfo.CustomerName);
				html = html.Replace("{Email}", licenseInfo.CustomerEmail);
				html = html.Replace("{LicenseType}", licenseInfo.LicenseType.ToString());
				html = html.Replace("{Valid}", licenseInfo.Valid.ToString());
				html = html.Replace("{Status}", licenseInfo.Status.ToString());
				html = html.Replace("{LastError}", licenseInfo.LastException);
				// A MaxUsers of 0 is shown as "Unlimited", while 25 is shown as "25".
				html = html.Replace("{MaxUsers}", licenseInfo.MaxUsers == 0 ? "Unlimited" : licenseInfo.MaxUsers.ToString());
				html = html.Replace("{Expiration}", licenseInfo.ExpirationDate.ToString());

				// paths
				html = html.Replace("{LicensePath}", licenseInfo.FilePath);
				html = html.Replace("{SystemPath}", LicenseManager.LicenseFileSystemFolder);
				html = html.Replace("{ApplicationPath}", LicenseManager.LicenseFileApplicationFolder);
				html = html.Replace("{TempPath}", Path.GetTempPath());

				html = html.Replace("{Base64}", licenseInfo.ToBase64String());
			}
			catch
			{
				response.StatusCode = 503; // service unavailable.
			}

			// This runs after both the success path and the catch path.
			response.Write(html);
		}
	}
}
