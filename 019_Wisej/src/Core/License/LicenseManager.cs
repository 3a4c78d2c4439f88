using System;
using System.Linq;
using System.IO;
using System.Net.NetworkInformation;
using System.Reflection;
using System.Security.AccessControl;
using System.Security.Principal;
using System.Threading;
using Wisej.Base;

namespace Wisej.Core.License
{
	/// <summary>
	/// Wisej licensing manager.
	/// </summary>
	internal static class LicenseManager
	{
		/// <summary>
		/// Checks whether the license is valid or not.
		/// </summary>
		/// <param name="key">License key. Pass null or an empty string to validate the license on file only.</param>
		/// <param name="assembly">Assembly to be licensed.</param>
		/// <returns>An instance of the LicenseInfo class if the license is valid or null.</returns>
		public static LicenseInfo CheckLicense(string key, Assembly assembly)
		{
			if (assembly == null)
				throw new ArgumentNullException("assembly");

			// flag dirty.
			bool dirty = false;
			// Set when Activate ran in this call, so the later steps don't hit the server a second
			// time for a key it just checked.
			bool justActivated = false;
			LicenseInfo license = null;

			// assembly release date.
			var assemblyReleaseDate = ReleaseDateAttribute.Get(assembly);

			// license type of this assembly.
			LicenseType assemblyLicenseType = LicenseTypeAttribute.Get(assembly);

			#region Step 1 - read the license from a file on disk

			// read the license from the file on disk.
			license = LicenseManager.Read(assemblyLicenseType);

			#endregion

			#region Step 2 - (re)activate the license if null or a new license key

			// perform this check once per run.
			if (!string.IsNullOrEmpty(key))
			{
				// different key than the license on file, activate this key.
				if (license == null || key != license.Key)
				{
					// activate the new license.
					license = Activate(key, assemblyLicenseType);

					// flag that we just activated the key, don't validate it twice.
					justActivated = true;
				}
			}

			#endregion

			#region Step 3 - validate the license once per run

			// if we have a license file...
			if (license != null)
			{
				// validate the license once per run (ignore license activation which already includes validation).
				if (Interlocked.CompareExchange(ref LicenseManager.PerformLicenseValidation, 0, 1) == 1 && !justActivated)
					LicenseManager.Validate(license, assemblyLicenseType);

				#endregion

				#region Step 4 - validate license type

				// if the license info comes from a server, validate the license
				// type against the assembly license type to block licenses that
				// were misused to activate wrong products.
				if (!license.IsBeta && !license.IsTrial && license.LicenseType != assemblyLicenseType)
				{
					// mis-matched license type activation, deactivate the license.
					if (license.LicenseType != LicenseType.Invalid)
					{
						// wrong license file.
						dirty = true;
						// A server-issued license for another product type is disabled and saved
						// so the mismatch persists on disk.
						license.Valid = false;
						license.Status = LicenseStatus.WrongProductName;
					}
				}
				#endregion

				#region Step 5 - validate reported license status

				// recheck... maybe the license was already disabled or expired.
				if (license.Valid)
				{
					// trial and beta check against the expiration date.
					if (license.IsTrial || license.IsBeta)
					{
						// expiration date can be null.
						if (license.ExpirationDate < DateTime.Now)
						{
							// disable the license.
							dirty = true;
							license.Valid = false;
							license.Status = LicenseStatus.Expired;
						}
					}
					else
					{
						// MAC and release date checks apply only to paid licenses; a failure here
						// leaves the license valid with SystemError so the app keeps running.
						try
						{
							// validate the MAC address.
							if (!LicenseManager.ValidateMAC(license.MAC))
							{
								// mismatched MAC address, the server will tell if it's a valid change.
								dirty = true;
								license.Valid = false;
								license.Status = LicenseStatus.Moved;
							}
							else if (license.ExpirationDate < assemblyReleaseDate)
							{
								// validate the updates release date.
								// disable the license, the server will tell if it's a valid update.
								dirty = true;
								license.Valid = false;
								license.Status = LicenseStatus.Expired;
							}
						}
						catch (Exception ex)
						{
							LogManager.Log(ex);

							// important: couldn't validate the license.
							// continue to let the app run but make sure to store the last exception.
							license.Status = LicenseStatus.SystemError;
							license.LastException = ex.GetBaseException().Message;
						}
					}
				}
			}

			#endregion

			#region Step 6 - if not valid try again

			// if the license is still not valid try again.
			if (license != null && !license.Valid)
			{
				// specific status triggers an activation with the server.
				switch (license.Status)
				{
					// Moved falls back to the stored license as valid when the server keeps the
					// new MAC, so a network card change doesn't block the app.
					case LicenseStatus.Moved:
						{
							// we need to activate with the server
							// to get the new MAC address.
							try
							{
								var newLicense = LicenseManager.Activate(license.Key, assemblyLicenseType);
								if (newLicense.Valid)
									license = newLicense;
								else
									license.Valid = true;
							}
							catch (Exception ex)
							{
								LogManager.Log(ex);

								// important: we do have a license but we couldn't reach the server
								// to validate the new MAC address.
								// continue to let the app run but make sure to store the last exception.
								license.Valid = true;
								license.Status = LicenseStatus.NetworkError;
								license.LastException = ex.GetBaseException().Message;
							}

							break;
						}

					// The local expiration date can already cover this release date, e.g. a
					// license renewed on disk after the last check; then it is re-enabled without
					// a server call.
					case LicenseStatus.Expired:
						{
							// the user puts a new update in the folder but the local license is expired
							// re-validate the license against the server to get the new expiration date.
							if (license.ExpirationDate >= assemblyReleaseDate)
							{
								dirty = true;
								license.Status = LicenseStatus.Valid;
								license.Valid = true;
							}
							else if (!justActivated)
								LicenseManager.Validate(license, assemblyLicenseType);

							break;
						}

					case LicenseStatus.Revoked:
						{
							// validate again the license against the server to make sure we didn't need
							// to revoke the license.
							if (!justActivated)
								LicenseManager.Validate(license, assemblyLicenseType);
							break;
						}

					// Errors from an earlier run trigger a new activation; a failed retry keeps
					// the old license and its error status.
					case LicenseStatus.NetworkError:
					case LicenseStatus.SystemError:
						{
							// validate again the license against the server.
							var newLicense = LicenseManager.Activate(license.Key, assemblyLicenseType);
							if (newLicense.Valid)
								license = newLicense;
							break;
						}
				}
			}

			#endregion

			#region Step 7 - save the license if it changed

			// save a dirty license.
			if (dirty && license != null)
			{
				// save to disk.
				try { LicenseManager.Save(license, assemblyLicenseType); }
				catch { } // ignore access denied in dirty mode (could have not created the folder).
			}
			#endregion

			// Null only when no key was given and no readable license file exists.
			return license;
		}

		/// <summary>
		/// Deletes any Wisej license files.
		/// </summary>
		public static void DeleteLicense()
		{
			// Each file is deleted on its own so one locked or missing file doesn't stop the rest.
			lock (_locker)
			{
				foreach (LicenseType licenseType in Enum.GetValues(typeof(LicenseType)))
				{
					// delete the application license.
					try
					{
						var licenseFile = GetFilePath(licenseType, LicenseFileApplicationFolder);
						if (!string.IsNullOrEmpty(licenseFile) && File.Exists(licenseFile))
							File.Delete(licenseFile);
					}
					catch { }

					// delete the system license.
					try
					{
						var licenseFile = GetFilePath(licenseType, LicenseFileSystemFolder);
						if (!string.IsNullOrEmpty(licenseFile) && File.Exists(licenseFile))
							File.Delete(licenseFile);
					}
					catch { }
				}
			}
		}

		#region License API

		/// <summary>
		/// Never returns null: network or parsing failures return a license built without a
		/// response, carrying the error status and message.
		/// </summary>
		private static LicenseInfo Activate(string key, LicenseType licenseType)
		{
			if (string.IsNullOrEmpty(key))
				throw new ArgumentNullException("key");

			LicenseInfo license = null;
			try
			{
				// activate the license with the server.
				var response = PerformAction("activate_license", key);

				// create a new license instance.
				license = new LicenseInfo(key, response);

				// save to disk.
				LicenseManager.Save(license, licenseType);

				return license;
			}
			catch (System.Net.WebException ex)
			{
				LogManager.Log(ex);

				// important: we do have a license but we couldn't reach the server
				// to validate the new MAC address.
				// continue to let the app run but make sure to store the last exception.
				if (license == null)
					license = new LicenseInfo(key, null);

				license.Status = LicenseStatus.NetworkError;
				license.LastException = ex.GetBaseException().Message;
				return license;
			}
			catch (Exception ex)
			{
				LogManager.Log(ex);

				// important: possible corrupted response or local system error.
				// continue to let the app run but make sure to store the last exception.
				if (license == null)
					license = new LicenseInfo(key, null);

				license.Status = LicenseStatus.SystemError;
				license.LastException = ex.GetBaseException().Message;
				return license;
			}
		}
		/// <summary>
		/// Uses the first interface that is up and has a physical address; returns empty when none,
		/// and the exception message on failure, which then goes to the server as the mac value.
		/// </summary>
		private static string ReadMAC()
		{
			try
			{
				var mac = string.Empty;

				var nics = NetworkInterface.GetAllNetworkInterfaces();
				foreach (var nic in nics)
				{
					if (nic.OperationalStatus == OperationalStatus.Up)
					{
						mac = nic.GetPhysicalAddress()?.ToString();
						if (!string.IsNullOrEmpty(mac))
							break;
					}
				}

				return mac;
			}
			catch (Exception ex)
			{
				LogManager.Log(ex);
				return ex.GetBaseException().Message;
			}
		}
		/// <summary>
		/// Matches against any interface with a physical address, up or not, so a card that is down
		/// doesn't count as a move.
		/// </summary>
		private static bool ValidateMAC(string mac)
		{
			var nics = Array.FindAll(NetworkInterface.GetAllNetworkInterfaces(), n => !string.IsNullOrEmpty(n.GetPhysicalAddress()?.ToString() ?? ""));

			if (nics.Length == 0)
			{
				// if the device has no physical address skip the check.
				return true;
			}

			foreach (var nic in nics)
			{
				if (string.Equals(mac, nic.GetPhysicalAddress()?.ToString(), StringComparison.InvariantCulture))
					return true;
			}

			return false;
		}

		/// <summary>
		/// Server errors are logged and leave the license unchanged; a failed save is ignored.
		/// </summary>
		public static void Validate(LicenseInfo license, LicenseType licenseType)
		{
			if (license == null)
				throw new ArgumentNullException("license");

			try
			{
				var response = PerformAction("check_license", license.Key);
				license.LoadResponse(response);
			}
			catch (Exception ex)
			{
				LogManager.Log(ex);
				return;
			}
			try
			{
				// save to disk.
				Save(license, licenseType);
			}
			catch { } // ignore access denied in dirty mode (could have not created the folder).
		}
		/// <summary>
		/// Writes every candidate location; each failure is only logged, so the call succeeds even
		/// if no file was written.
		/// </summary>
		public static void Save(LicenseInfo license, LicenseType licenseType)
		{
			if (license == null)
				throw new ArgumentNullException("license");

			lock (LicenseManager._locker)
			{
				string[] files = null;

				switch (licenseType)
				{
					case LicenseType.Developer:

						// dev license can be stored globally (all versions) and
						// in the temp path if writing in the system folder is not permitted.
						files = new string[] {
							GetFilePath(licenseType, LicenseFileSystemFolder),
							GetFilePath(licenseType, Path.GetTempPath())
						};
						break;

					case LicenseType.Server:

						// server licenses were first stored in the application folder
						// accepting only one key per executable. (new license model is: 0-100 servers)
						files = new string[] {
							GetFilePath(licenseType, LicenseFileSystemFolder),
							GetFilePath(licenseType, LicenseFileApplicationFolder),
							GetFilePath(licenseType, Path.GetTempPath())
						};
						break;

					default:
						throw new InvalidOperationException("Invalid license type: " + licenseType);
				}

				if (files != null)
				{
					for (int i = 0; i < files.Length; i++)
					{
						var filepath = files[i];
						try
						{
							LicenseInfo.SaveToFile(license, filepath);
						}
						catch (Exception ex)
						{
							// limited permissions.
							LogManager.Log(ex);
						}
					}
				}
			}
		}
		/// <summary>
		/// Candidate order matches Save; the file with the newest write time wins, and unreadable
		/// files are skipped.
		/// </summary>
		internal static LicenseInfo Read(LicenseType licenseType)
		{
			lock (LicenseManager._locker)
			{
				string[] files = null;

				switch (licenseType)
				{
					case LicenseType.Developer:
						// dev license can be stored globally (all versions) and
						// in the temp path if writing in the system folder is not permitted.
						files = new string[]
						{
							GetFilePath(licenseType, LicenseFileSystemFolder),
                            GetFilePath(licenseType, Path.GetTempPath())
						};
						break;

					case LicenseType.Server:
						// server licenses were first stored in the application folder
						// accepting only one key per executable. (new license model is: 0-100 servers)
						files = new string[]
						{
							GetFilePath(licenseType, LicenseFileSystemFolder),
							GetFilePath(licenseType, LicenseFileApplicationFolder),
							GetFilePath(licenseType, Path.GetTempPath())
						};
						break;

					default:
						throw new InvalidOperationException("Invalid license type: " + licenseType);
				}

				LicenseInfo license = null;

				// apply the latest license among the ones we found.
				if (files != null && files.Length > 0)
				{
					var lastDate = DateTime.MinValue;
					for (int i = 0; i < files.Length; i++)
					{
						var filepath = files[i];

						if (File.Exists(filepath))
						{
							// if more than one license file exists, read the one with 
							// the latest update.
							try
							{
								var lastWriteDate = File.GetLastWriteTime(filepath);
								if (lastWriteDate > lastDate)
								{
									license = LicenseInfo.ReadFromFile(filepath);
									lastDate = lastWriteDate;
								}
							}
							catch { } // ignore invalid license files.
						}
					}
				}
				return license;
			}
		}

		/// <summary>
		/// Returns null when the folder is null or empty, which SaveToFile and File.Exists receive
		/// as is.
		/// </summary>
		private static string GetFilePath(LicenseType licenseType, string folder)
		{
			if (!string.IsNullOrEmpty(folder))
			{
				string filename = null;

				switch (licenseType)
				{
					case LicenseType.Developer:
						filename = "wisej-developer.lic";
						break;

					case LicenseType.Server:
						filename = "wisej-server.lic";
						break;

					default:
						throw new InvalidOperationException("Invalid license type: " + licenseType);
				}

				if (!string.IsNullOrEmpty(filename))
					return Path.Combine(folder, filename);
			}

			return null;
		}

		#endregion

		#region Properties

		/// <summary>
		/// Built once under a double-checked lock; write access for the current user is granted
		/// only when the folder is first created, and errors there still leave the path set.
		/// </summary>
		internal static string LicenseFileSystemFolder
		{
			get
			{
				if (LicenseManager._licenseFileFolder == null)
				{
					lock (LicenseManager._locker)
					{
						if (LicenseManager._licenseFileFolder == null)
						{
							// we store the license file in the common profile
							// to share it among all the web applications on this machine.
							var licenseFolder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "TalleLia\\Wisej");

							// setup the folder with read/write permissions asap
							// so that a limited user can update the misssing license file.
							try
							{
								if (!Directory.Exists(licenseFolder))
								{
									Directory.CreateDirectory(licenseFolder);

									// the folder needs write permissions to allow
									// a limited user to add the license file.
									var ds = Directory.GetAccessControl(licenseFolder);
									var id = WindowsIdentity.GetCurrent()?.User;
									if (id != null)
									{
										var sid = new SecurityIdentifier(id.Value);

										ds.SetAccessRule(
											new FileSystemAccessRule
												(sid,
												FileSystemRights.Write,
												AccessControlType.Allow));

										Directory.SetAccessControl(licenseFolder, ds);
									}
								}
							}
							catch (Exception ex)
							{
								LogManager.Log(ex);
							}

							LicenseManager._licenseFileFolder = licenseFolder;
						}
					}
				}
				return LicenseManager._licenseFileFolder;
			}
		}

		internal static string LicenseFileApplicationFolder
		{
			get
			{
				if (LicenseManager._appStartupPath == null)
				{
					lock (LicenseManager._locker)
					{
						if (LicenseManager._appStartupPath == null)
						{
							LicenseManager._appStartupPath = ApplicationBase.StartupPath;
						}
					}
				}
				return LicenseManager._appStartupPath;
			}
		}

		#endregion

		#region EDD Edge 3.0

		static string PerformAction(string action, string license)
		{
			if (string.IsNullOrEmpty(action))
				throw new ArgumentNullException("action");

			if (string.IsNullOrEmpty(license))
				throw new ArgumentNullException("license");

			var wc = new WebClient();
			// Action, key and MAC are inserted into the query string as they are, without URL
			// encoding.
			var request = string.Format(LicenseManager.EDD_URL, action, license, ReadMAC());
			var response = wc.DownloadString(request);
			return (response ?? "").Trim();
		}

		private class WebClient : System.Net.WebClient
		{
			public WebClient()
			{
				// Milliseconds, i.e. 20 seconds per request, applied in GetWebRequest since
				// System.Net.WebClient has no timeout property.
				this.Timeout = 20 * 1000;
			}

			public int Timeout { get; set; }

			protected override System.Net.WebRequest GetWebRequest(Uri address)
			{
				var request = base.GetWebRequest(address);
				request.Timeout = this.Timeout;
				return request;
			}
		}

		#endregion

		#region Private Fields

		const string EDD_HOST = "license.vendor.example";
		const string EDD_URL = "https://" + EDD_HOST + "/?edd_action={0}&license={1}&mac={2}";

		static object _locker = new object();
		/// <summary>
		/// Starts at 1; the first CheckLicense swaps it to 0, so server validation runs once per
		/// process even with concurrent callers.
		/// </summary>
		static int PerformLicenseValidation = 1;
		static string _licenseFileFolder = null;
		static string _appStartupPath;

		#endregion
	}
}
