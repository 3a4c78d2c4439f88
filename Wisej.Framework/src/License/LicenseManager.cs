using System;
using System.IO;
using System.Reflection;
using System.Net.NetworkInformation;
using System.Threading;
using Wisej.Core;
using System.Net;

namespace Wisej.License
{
	/// <summary>
	/// Reads, activates, validates and saves license files for the Developer and Server license
	/// types. All file access is serialized on _locker.
	/// </summary>
	internal static class LicenseManager
	{
		static object _locker = new object();
		/// <summary>
		/// Used with Interlocked.CompareExchange so the first server validation runs once per
		/// process; 1 means it is still pending.
		/// </summary>
		static int PerformLicenseValidation = 1;
		static string _appStartupPath;
		static string _licenseFileFolder = null;

		const string EDD_URL = "https://license.wisej.example/?edd_action={0}&license={1}&mac={2}&url={3}";

		public static LicenseInfo CheckLicense(string key, Assembly assembly)
		{
			if (assembly == null)
				throw new ArgumentNullException("assembly");

			// detect changes.
			bool changed = false;
			// Set once the server has been contacted in this call, so no later branch contacts it
			// again.
			bool updated = false;

			// read the local license.
			LicenseInfo license = null;

			var releaseDate = ReleaseDateAttribute.Get(assembly);
			var licenseType = LicenseTypeAttribute.Get(assembly);

			license = LicenseManager.Read(licenseType);
			if (!string.IsNullOrEmpty(key))
			{
				// Keys are compared in lower case, so a key that differs only by case does not
				// trigger a new activation.
				key = key.ToLowerInvariant();
				if (license == null || key != license.Key)
				{
					updated = true;
					// Activate returns a license object even when the server is unreachable, with
					// the failure recorded in its status.
					license = Activate(key, licenseType);
				}
			}

			if (license != null)
			{
				// once perform the license validation if it has not been done before. 
				// also perform the validation every time the key is different than null. (the user clicked on "Update License"). 
				if ((Interlocked.CompareExchange(ref PerformLicenseValidation, 0, 1) == 1 || key != null && licenseType == LicenseType.Developer) && !updated)
				{
					updated = true;
					//check with the server to see if there are any updates.
					LicenseManager.Validate(license, licenseType);
				}

				// correct license type?
				if (!LicenseManager.IsCorrectLicense(license, licenseType))
				{
					// changed marks a status computed locally, which is saved at the end.
					changed = true;
					license.Valid = false;
					if (license.LicenseType == LicenseType.WJExpress)
						license.Status = LicenseStatus.Invalid;
					else
						license.Status = LicenseStatus.WrongProductName;
				}

				if (license.Valid)
				{
					if (license.IsTrial || license.IsBeta)
					{
						// evaluate trial/beta license expiration.
						if (license.ExpirationDate < DateTime.Now)
						{
							changed = true;
							license.Valid = false;
							license.Status = LicenseStatus.Expired;
						}
					}
					else
					{
						// evaluate and perform action only if license is valid.
						try
						{
							// A license bound to another physical address is marked Moved and
							// reactivated below.
							if (!ValidateMAC(license.MAC))
							{
								changed = true;
								license.Valid = false;
								license.Status = LicenseStatus.Moved;
							}
							else
							{
								// evaluate expiration information only if 
								// for this versio of the assembly.
								if (license.ExpirationDate < releaseDate)
								{
									// Non-trial licenses expire only against this assembly's
									// release date. A license that ends after the build was
									// released keeps working past its own expiration.
									changed = true;
									license.Valid = false;
									license.Status = LicenseStatus.Expired;
								}
							}
						}
						catch (Exception ex)
						{
							Log(ex);

							// Valid stays true here, so the license still works and the status
							// switch below is skipped.
							license.Status = LicenseStatus.SystemError;
							license.LastException = ex.GetBaseException().Message;
						}
					}
				}

				// perform other actions based on the license status.
				if (!license.Valid)
				{
					switch (license.Status)
					{
						case LicenseStatus.Moved:
							// license is not valid: moved: (re)activate.
							try
							{
								// If reactivation does not give a valid license, the old one is
								// kept and forced valid while its status stays Moved.
								var activatedLicense = Activate(license.Key, licenseType);
								if (activatedLicense.Valid)
									license = activatedLicense;
								else
									license.Valid = true;
							}
							catch (Exception ex)
							{
								Log(ex);

								// revert the status back to valid.
								license.Valid = true;
								// A failed reactivation does not lock the user out. The license
								// stays valid with a NetworkError status.
								license.Status = LicenseStatus.NetworkError;
								license.LastException = ex.GetBaseException().Message;
							}
							break;

						case LicenseStatus.Expired:
							// license expired: check if the assembly they are trying 
							// to run is expired. if it's not expired let it run.
							if (license.ExpirationDate >= releaseDate &&
								!license.IsBeta &&
								!license.IsTrial)
							{
								// Only non-trial, non-beta licenses that outlive the release date
								// are restored. This also covers an Expired status that came from
								// the file or the server.
								changed = true;
								license.Status = LicenseStatus.Valid;
								license.Valid = true;
							}
							else if (!updated)
							{
								// Otherwise the server is asked once whether the license has been
								// renewed.
								updated = true;
								LicenseManager.Validate(license, licenseType);
							}
							break;

						case LicenseStatus.Revoked:
							// revoked license: perform the license revalidation. 
							// it might have been updated.
							if (!updated)
							{
								updated = true;
								LicenseManager.Validate(license, licenseType);
							}
							break;

						// Reached only when the license is already invalid with one of these
						// statuses. Only a valid result replaces it; otherwise the current license
						// is kept.
						case LicenseStatus.NetworkError:
						case LicenseStatus.SystemError:
							// try to reactivate.
							// if it fails revert to the last status.
							var reactivated = Activate(license.Key, licenseType);
							if (reactivated.Valid)
								license = reactivated;
							break;
					}
				}

				// always save to license file when the license file is
				// not found or is has changed.
				if (changed && license != null)
				{
					// Save throws for types other than Developer and Server; that failure and any
					// other is only logged.
					try
					{
						LicenseManager.Save(license, licenseType);
					}
					catch (Exception ex)
					{
						Log(ex);
					}
				}
			}

			return license;
		}

		/// <summary>
		/// Deletes all the license files.
		/// </summary>
		public static void DeleteLicense()
		{
			// Clears all three locations, including the application folder, which Save never
			// writes to.
			lock (_locker)
			{
				try
				{
					foreach (var licenseType in new LicenseType[] { LicenseType.Developer, LicenseType.Server })
					{
						var allFiles = new string[] {
											GetFilePath(licenseType, LicenseFileApplicationFolder),
											GetFilePath(licenseType, LicenseFileSystemFolder),
											GetFilePath(licenseType, Path.GetTempPath())
											};

						foreach (var filePath in allFiles)
						{
							try
							{
								// GetFilePath gives null for an unknown folder. Each file is
								// deleted on its own, so one locked file does not stop the rest.
								if (!string.IsNullOrEmpty(filePath) && File.Exists(filePath))
									File.Delete(filePath);
							}
							catch { }
						}
					}
				}
				catch (Exception ex)
				{
					Log(ex);
				}
			}
		}

		/// <summary>
		/// Only an empty key throws. Network failures give NetworkError and other failures give
		/// SystemError. If saving fails after a good response, the activated license is still
		/// returned, marked SystemError.
		/// </summary>
		static LicenseInfo Activate(string key, LicenseType licenseType)
		{
			if (string.IsNullOrEmpty(key))
				throw new ArgumentNullException("key");

			LicenseInfo license = null;
			try
			{
				// activate.
				var machineName = GetMachineName(licenseType);
				var response = PerformAction("activate_license", key, machineName);
				license = new LicenseInfo(key, response);

				LicenseManager.Save(license, licenseType);

				return license;
			}
			catch (WebException wex)
			{
				Log(wex);

				// we already checked for the existence of the license so it's really the webserver that's down, but is ok. 
				if (license == null)
					license = new LicenseInfo(key, null);

				// mark it as network error.
				license.Status = LicenseStatus.NetworkError;
				license.LastException = wex.GetBaseException().Message;

				return license;
			}
			catch (Exception ex)
			{
				Log(ex);

				// any other error, return the sytem error.
				if (license == null)
					license = new LicenseInfo(key, null);

				license.Status = LicenseStatus.SystemError;
				license.LastException = ex.GetBaseException().Message;

				return license;
			}
		}

		static string GetMachineName(LicenseType licenseType)
		{
			// add the information about the websitename for online stores.
			var machinename = Environment.MachineName;
			try
			{
				// Any license type whose name contains "Server" appends WEBSITE_SITE_NAME when it
				// is set, e.g. "HOST (mysite)".
				if (licenseType.ToString().IndexOf("Server") > -1)
				{
					var websitename = Environment.GetEnvironmentVariable("WEBSITE_SITE_NAME");
					if (!string.IsNullOrEmpty(websitename))
						machinename = machinename + " (" + websitename + ")";
				}
			}
			catch { }

			return machinename;
		}

		/// <summary>
		/// Reads the MAC address of the network card.
		/// </summary>
		static string ReadMAC()
		{
			try
			{
				string mac = string.Empty;
				// The first interface that is up and has a non-empty address wins, so the result
				// follows the adapter enumeration order.
				foreach (var adapter in NetworkInterface.GetAllNetworkInterfaces())
				{
					if (adapter.OperationalStatus == OperationalStatus.Up)
					{
						mac = adapter.GetPhysicalAddress()?.ToString();

						if (!string.IsNullOrEmpty(mac))
							break;
					}
				}

				return mac;
			}
			catch (Exception ex)
			{
				Log(ex);
				// On failure the exception message is sent in place of the address.
				return ex.GetBaseException().Message;
			}
		}

		/// <summary>
		/// Checks if the current server's MAC adress is still valid.
		/// Used to check for VM Live Migrations.
		/// </summary>
		/// <param name="mac"></param>
		/// <returns>true if the mac is valid.</returns>
		static bool ValidateMAC(string mac)
		{
			// Unlike ReadMAC, interfaces count whatever their operational status. The stored
			// address matches if any of them has it, compared case-sensitively.
			var interfaces = NetworkInterface.GetAllNetworkInterfaces();
			var validInterfaces = Array.FindAll(interfaces, (n) =>
			{
				var add = n.GetPhysicalAddress()?.ToString() ?? "";
				return !string.IsNullOrEmpty(add);
			});

			// if no valid interfaces, ignore the MAC that we return false positives on cloud servers.
			if (validInterfaces.Length == 0)
				return true;

			foreach (NetworkInterface ni in validInterfaces)
			{
				if (string.Equals(mac, ni.GetPhysicalAddress()?.ToString(), StringComparison.InvariantCulture))
					return true;
			}

			return false;
		}

		/// <summary>
		/// Contacts the server to check if the license is still valid.
		/// </summary>
		/// <param name="license"></param>
		/// <param name="licenseType"></param>
		public static void Validate(LicenseInfo license, LicenseType licenseType)
		{
			if (license == null)
				throw new ArgumentNullException("license");

			try
			{
				// ask the server to validate the license.
				var machineName = GetMachineName(licenseType);
				// The response updates the license in place. Any failure leaves it untouched and
				// nothing is saved.
				var response = PerformAction("check_license", license.Key, machineName);
				license.LoadResponse(response);
			}
			catch (Exception ex)
			{
				// any other errors just netowrk or whatever just return the original license
				// so it will run in trial for a few days.
				Log(ex);
				return;
			}

			try
			{
				// save the license file as soon as it's updated.
				LicenseManager.Save(license, licenseType);
			}
			catch (Exception ex)
			{
				Log(ex);
			}
		}

		/// <summary>
		/// Checks if the license is correct for the current type of runtime assembly.
		/// </summary>
		/// <param name="license"></param>
		/// <param name="licenseType"></param>
		/// <returns></returns>
		static bool IsCorrectLicense(LicenseInfo license, LicenseType licenseType)
		{
			// simplest of the cases.
			if (license.LicenseType == licenseType)
				return true;

			// any type of trial or beta license can be used on both
			// assembly types (framework or server).
			if (license.IsBeta || license.IsTrial)
				return true;

			// wj express can only be used on the server assembly, a special case. this license is worse than trial one. 
			if (license.LicenseType == LicenseType.WJExpress)
				return false;

			if (licenseType == LicenseType.PremiumExtension || licenseType == LicenseType.Developer)
			{
				// check for supported developer licenses.
				switch (license.LicenseType)
				{
					// Student licenses are accepted for both developer and server assemblies.
					case LicenseType.Student:
					case LicenseType.Developer:
					case LicenseType.PPJWebDeveloper:
					case LicenseType.CommunityDeveloper:
					case LicenseType.EnterpriseDeveloper:
					case LicenseType.EnterpriseDeveloper3Pack:
					case LicenseType.EnterpriseDeveloper5Pack:
					case LicenseType.EnterpriseDeveloper10Pack:
					case LicenseType.ProfessionalDeveloper:
					case LicenseType.ProfessionalDeveloper3Pack:
					case LicenseType.ProfessionalDeveloper5Pack:
					case LicenseType.ProfessionalDeveloper10Pack:
					case LicenseType.TechnologyPartnerDeveloper:
						return true;
				}
			}
			else if (licenseType == LicenseType.PremiumExtension || licenseType == LicenseType.Server)
			{
				// check for supported server licenses.
				switch (license.LicenseType)
				{
					case LicenseType.CustomServer:
					case LicenseType.Hybrid:
					case LicenseType.Server:
					case LicenseType.Student:
					case LicenseType.CommunityServer:
					case LicenseType.EnterpriseServer:
					case LicenseType.DataCenterServer:
					case LicenseType.ProfessionalServer:
					case LicenseType.TechnologyPartnerServer:
					case LicenseType.TechnologyPartnerDesktop:
					case LicenseType.TechnologyPartnerEmbedded:
					case LicenseType.ExpressServer:
					case LicenseType.StandardServer:
					case LicenseType.AdvancedServer:
					case LicenseType.DataCenterT1Server:
					case LicenseType.DataCenterT2Server:
					case LicenseType.DataCenterT3Server:
						return true;
				}
			}

			return false;
		}

		/// <summary>
		/// Saves the license to the license file.
		/// </summary>
		/// <param name="license"></param>
		/// <param name="licenseType"></param>
		internal static void Save(LicenseInfo license, LicenseType licenseType)
		{
			if (license == null)
				throw new ArgumentNullException("license");

			lock (_locker)
			{
				string[] allFiles = null;
				// Writes go first to the common application data folder, then to the temp folder.
				// The application folder is read but never written.
				if (licenseType == LicenseType.Developer || licenseType == LicenseType.Server)
				{
					allFiles = new string[] {
											GetFilePath(licenseType, LicenseFileSystemFolder),
											GetFilePath(licenseType, Path.GetTempPath())
											};
				}
				else
				{
					throw new InvalidOperationException("Invalid license type: " + licenseType.ToString());
				}

				if (allFiles != null && allFiles.Length > 0)
				{
					for (int i = 0; i < allFiles.Length; i++)
					{
						string filePath = allFiles[i];
						try
						{
							LicenseInfo.SaveToFile(license, filePath);
							// Stops after the first successful write; if every write fails, the
							// failures are only logged.
							break;
						}
						catch (Exception ex)
						{
							Log(ex);
						}
					}
				}
			}
		}

		/// <summary>
		/// Reads the license from the license file.
		/// </summary>
		/// <param name="licenseType"></param>
		/// <returns></returns>
		internal static LicenseInfo Read(LicenseType licenseType)
		{
			lock (_locker)
			{
				string[] allFiles = null;
				if (licenseType == LicenseType.Developer || licenseType == LicenseType.Server)
				{
					allFiles = new string[] {
											GetFilePath(licenseType, LicenseFileApplicationFolder),
											GetFilePath(licenseType, LicenseFileSystemFolder),
											GetFilePath(licenseType, Path.GetTempPath())
											};
				}
				else
				{
					throw new InvalidOperationException("Invalid license type: " + licenseType.ToString());
				}

				// read the most recently saved license.
				LicenseInfo license = null;
				if (allFiles != null && allFiles.Length > 0)
				{
					// Of the existing files, the most recently written one wins. An unreadable
					// newer file is skipped and does not clear an older result.
					var best = DateTime.MinValue;
					for (int i = 0; i < allFiles.Length; i++)
					{
						string filePath = allFiles[i];
						if (File.Exists(filePath))
						{
							try
							{
								// read the license.
								var fileLastWriteTime = File.GetLastWriteTime(filePath);
								// Strictly greater, so on equal times the earlier path in the list
								// wins, which is the application folder.
								if (fileLastWriteTime > best)
								{
									license = LicenseInfo.ReadFromFile(filePath);
									best = fileLastWriteTime;
								}
							}
							catch (Exception ex)
							{
								Log(ex);
							}
						}
					}
				}

				return license;
			}
		}

		/// <summary>
		/// Returns the file path to the WJ license file for the specified folder.
		/// </summary>
		/// <param name="licenseType"></param>
		/// <param name="folder"></param>
		/// <returns></returns>
		static string GetFilePath(LicenseType licenseType, string folder)
		{
			// the path is optional.
			if (!string.IsNullOrEmpty(folder))
			{
				string fileName = null;
				switch (licenseType)
				{
					case LicenseType.Developer:
						fileName = "wisej-developer.lic";
						break;

					case LicenseType.Server:
						fileName = "wisej-server.lic";
						break;

					default:
						// Other types throw only when a folder is given; an empty folder returns
						// null before this point.
						throw new InvalidOperationException("Invalid license type: " + licenseType.ToString());
				}

				// the file name too is optiona.
				if (!string.IsNullOrEmpty(fileName))
				{
					var fullPath = Path.Combine(folder, fileName);
					return fullPath;
				}
			}
			return null;
		}

		/// <summary>
		/// Returns the folder used to store the wj license in the system drive.
		/// </summary>
		internal static string LicenseFileSystemFolder
		{
			get
			{
				// The folder is cached even when creating it fails, so creation is tried once per
				// process.
				if (_licenseFileFolder == null)
				{
					lock (_locker)
					{
						if (_licenseFileFolder == null)
						{
							var folder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "TalleLia", "Wisej");
							try
							{
								if (!Directory.Exists(folder))
									Directory.CreateDirectory(folder);
							}
							catch (Exception ex)
							{
								Log(ex);
							}
							_licenseFileFolder = folder;
						}
					}
				}
				return _licenseFileFolder;
			}
		}

		internal static string LicenseFileApplicationFolder
		{
			get
			{
				if (_appStartupPath == null)
				{
					lock (_locker)
					{
						if (_appStartupPath == null)
						{
							// While StartupPath is null, the lookup repeats on every access.
							_appStartupPath = Web.Application.StartupPath;
						}
					}
				}
				return _appStartupPath;
			}
		}

		internal static int WebClientTimeout
		{
			get
			{
				// Configured in milliseconds. A missing or unparsable value gives 20000, and the
				// floor is 3000, e.g. "500" gives 3000.
				var timeout = 0;
				if (!int.TryParse(WisejConfiguration.LicenseManagerTimeout, out timeout))
					timeout = 20000;

				timeout = Math.Max(timeout, 3000); // not less than 3 secs.
				return timeout;
			}
		}

		/// <summary>
		/// Logs any exception that is recoverable into the Wisej log.
		/// </summary>
		/// <param name="ex"></param>
		static void Log(Exception ex)
		{
			try
			{
				LogManager.Log(ex);

				var logText = $"{DateTime.Now}\r\n{ex.ToString()}\r\n" +
							$"\r\n{ex.InnerException?.ToString() ?? ""}\r\n";

				var logpath = Path.GetTempPath();
				// One file per day in the temp folder, appended. Any logging failure is swallowed
				// so logging never throws.
				File.AppendAllText(Path.Combine(logpath, $"{DateTime.Now:yyyy-MM-dd} Wisej License.log"), logText);
			}
			catch { }
		}

		#region Web actions

		/// <summary>
		/// Send the request to the server.
		/// </summary>
		/// <param name="action"></param>
		/// <param name="license"></param>
		/// <returns></returns>
		static string PerformAction(string action, string license, string machineName)
		{
			if (string.IsNullOrEmpty(action))
				throw new ArgumentNullException("action");

			if (string.IsNullOrEmpty(license))
				throw new ArgumentNullException("license");

			var wc = new WebClient();
			// Replaces the constructor default of 20000 with the configured value.
			wc.Timeout = LicenseManager.WebClientTimeout;

			// ReadMAC runs on every request, so the address sent reflects the adapters at call
			// time.
			var url = string.Format(EDD_URL, action, license, ReadMAC(), machineName);
			// A null response becomes empty, and surrounding whitespace is trimmed.
			var responseText = (wc.DownloadString(url) ?? "").Trim();

			return responseText;
		}

		/// <summary>
		/// Private web client with timeout.
		/// </summary>
		class WebClient : System.Net.WebClient
		{
			public WebClient()
			{
				this.Timeout = 20000;
			}

			public int Timeout { get; set; }

			/// <summary>
			/// The timeout is applied to each request the client creates.
			/// </summary>
			protected override WebRequest GetWebRequest(Uri address)
			{
				var request = base.GetWebRequest(address);
				request.Timeout = this.Timeout;

				return request;
			}
		}

		#endregion

	}
}
