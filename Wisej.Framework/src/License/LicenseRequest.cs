/*
 * Serves an HTML page describing the framework assembly and the current license, but only to
 * requests from the local machine. The template is read once from an embedded resource and cached
 * in a static field; each request fills its own copy by replacing brace-delimited placeholders. An
 * empty template or a non-local client gets a 404 with no body. If filling fails, the status
 * becomes 503 but the page is still written.
 */
using System;
using System.IO;
using System.Reflection;
using Wisej.Core;
using Wisej.Web;


namespace Wisej.License {
	/// <summary>
	/// Handles requests to display info about the
	/// current license.
	/// </summary>
	internal static class LicenseRequest {

		static string _licenseInfoHtml;

		/// <summary>
		/// Returns the LicenseInfoHtml formatted with the current license details.
		/// </summary>
		private static string LicenseInfoHtml {
			get {
				// The resource is read on first use only; later requests reuse the cached text for
				// the life of the app domain.
				if (_licenseInfoHtml == null) {
					using (var reader = new StreamReader(typeof(LicenseRequest).Assembly.GetManifestResourceStream("Wisej.Resources.LicenseInfo.html"))) {
						_licenseInfoHtml = reader.ReadToEnd();
					}
				}

				return _licenseInfoHtml;
			}
		}

		/// <summary>
		/// Processes the License server request.
		/// </summary>
		/// <param name="context"></param>
		internal static void Process(HttpContext context) {
			var httpRequest = context.Request;
			var httpResponse = context.Response;

			// check if we are configured to show the license manager.
			var html = LicenseInfoHtml;
			if (string.IsNullOrEmpty(html)) {
				httpResponse.StatusCode = 404;
				return;
			}

			// license request can be located only on the local machine.
			if (!httpRequest.IsLocal) {
				httpResponse.StatusCode = 404;
				return;
			}

			var licenseKey = WisejConfiguration.LicenseKey;
			var license = Wisej.Web.Application.CurrentLicense;
			// With no license cached on the application, the configured key is checked against the
			// Application assembly; otherwise the existing license only has its signature
			// re-validated.
			if (license == null)
				license = LicenseManager.CheckLicense(licenseKey, typeof(Wisej.Web.Application).Assembly);
			else
				license.ValidateLicenseSignature();

			// Falls back to an empty-key license so the placeholder replacements below still have
			// an object to read.
			if (license == null)
				license = new LicenseInfo("", null);

			// Any exception from the assembly reads or replacements below lands in the catch.
			try {

				// Wisej info.
				var assembly = typeof(LicenseRequest).Assembly;
				var type = LicenseTypeAttribute.Get(assembly);
				var releaseDate = ReleaseDateAttribute.Get(assembly);
				var version = assembly.GetName().Version;
				var fileSize = new FileInfo(assembly.Location).Length;
				var fileVersion = System.Diagnostics.FileVersionInfo.GetVersionInfo(assembly.Location).FileVersion;

				html = html.Replace("{Wisej/LicenseType}", type.ToString());
				html = html.Replace("{Wisej/ReleaseDate}", releaseDate.ToString());
				html = html.Replace("{Wisej/Version}", fileVersion.ToString());
				html = html.Replace("{Wisej/FileSize}", fileSize.ToString());

				// License info.
				html = html.Replace("{Key1}", licenseKey);
				html = html.Replace("{Key2}", license.Key);
				html = html.Replace("{Name}", license.CustomerName);
				html = html.Replace("{Email}", license.CustomerEmail);
				html = html.Replace("{LicenseType}", license.LicenseType.ToString());
				html = html.Replace("{Valid}", license.Valid.ToString());
				html = html.Replace("{Status}", license.Status.ToString());
				html = html.Replace("{LastError}", license.LastException);
				html = html.Replace("{Expiration}", license.ExpirationDate.ToString());
				html = html.Replace("{LicensePath}", license.FilePath);
				html = html.Replace("{SystemPath}", LicenseManager.LicenseFileSystemFolder);
				html = html.Replace("{ApplicationPath}", LicenseManager.LicenseFileApplicationFolder);
				html = html.Replace("{TempPath}", Path.GetTempPath());
				// The same base64 text feeds both the plain-text data link and the visible field.
				html = html.Replace("{DownloadHref}", "data:text/plain;charset=utf-8," + license.ToBase64String());
				html = html.Replace("{Base64}", license.ToBase64String());
			}
			catch {

				// something is wrong.
				httpResponse.StatusCode = 503;
			}

			// Also runs after a 503, so a partly filled template is returned.
			httpResponse.Write(html);
		}
	}
}
