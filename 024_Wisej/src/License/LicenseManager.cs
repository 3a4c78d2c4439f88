using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.NetworkInformation;
using System.Reflection;
using System.Security.Policy;
using System.Web.UI;
using System.Windows.Forms;
using System.Xml.Serialization;
using Wisej.Core;

namespace Wisej.License
{
    /// <summary>
    /// Reads, validates and saves the license of the application.
    /// </summary>
    internal static class LicenseManager
    {
        #region Fields

        private static object _locker = new object();
        private static string _licenseFileFolder = null;
        private static string _appStartupPath = null;

        private const string EDD_URL = "https://license.wisej.example/?edd_action={0}&license={1}&mac={2}&url={3}";

        #endregion

        #region Static public

        /// <summary>
        /// Determines the validity of the license and stores it to a file.
        /// </summary>
        /// <returns>
        /// Returns a <see cref="LicenseInfo"/> object describing the license currently in use.
        /// </returns>
        public static LicenseInfo CheckLicense(string key, Assembly assembly)
        {
            if (assembly == null)
                throw new ArgumentNullException("assembly");

            // update is set only when the license comes from the server, so only a freshly
            // validated license is written back. A valid license read from disk is returned
            // untouched.
            var update = false;
            LicenseInfo info = null;
            var releaseDate = ReleaseDateAttribute.Get(assembly);
            LicenseType licenseType = LicenseTypeAttribute.Get(assembly);

            // try to load from file.
            info = Read(licenseType);

            // is the license invalid?
            if (info == null || !info.Valid)
            {
                // the key can be sent in explicitly by called (from the form)
                // or be read from any existing license file.
                if (key == null)
                    key = info?.Key;

                // Keys are lower-cased, so a key typed in any case sends the same request and is
                // stored in one form.
                if (key != null)
                    key = key.ToLowerInvariant();

                update = true;
                // Validate throws ArgumentNullException when no key was passed and none was
                // stored. That exception is not caught here, so callers must handle it.
                info = Validate(key, licenseType);
            }

            // info is null when the server request or its parsing failed. In that case nothing is
            // saved and null is returned.
            if (info != null)
            {
                if (update)
                {
                    if (info != null)
                    {
                        // update the license file.
                        try
                        {
                            // Save logs failures for each file itself. Anything it throws here is
                            // ignored, so the validated license is still returned.
                            Save(info, licenseType);
                        }
                        catch
                        {
                        }
                    }
                }
            }

            return info;
        }

        /// <summary>
        /// Deletes the license files.
        /// </summary>
        public static void DeleteLicense()
        {
            // Uses the same lock as Read and Save, so deletion never interleaves with them.
            lock (_locker)
            {
                // GetFilePath throws for every type except Developer and Server. Those throws fall
                // into the catch blocks, so only those two types' files are deleted.
                foreach (LicenseType licenseType in Enum.GetValues(typeof(LicenseType)))
                {
                    // from the app startup folder
                    string localLicenseFile = null;
                    // Each folder has its own try, so a failure in the first folder still lets the
                    // second be tried.
                    try
                    {
                        localLicenseFile = GetFilePath(licenseType, LicenseFileApplicationFolder);
                        if (!string.IsNullOrEmpty(localLicenseFile) && File.Exists(localLicenseFile))
                        {
                            File.Delete(localLicenseFile);
                        }
                    }
                    catch
                    {
                        // ignore
                    }

                    // from the common appdata folder
                    try
                    {
                        localLicenseFile = GetFilePath(licenseType, LicenseFileSystemFolder);
                        if (!string.IsNullOrEmpty(localLicenseFile) && File.Exists(localLicenseFile))
                        {
                            File.Delete(localLicenseFile);
                        }
                    }
                    catch
                    {
                        // ignore
                    }
                }
            }
        }

        #endregion

        #region MAC functions

        /// <summary>
        /// Reads the MAC address of the first physical network card.
        /// Returns an empty string when there's no network or no network card.
        /// </summary>
        private static string ReadMAC()
        {
            try
            {
                string mac = String.Empty;

                // The first adapter that is up and reports a non-empty address wins, in the order
                // the OS lists them. PhysicalAddress.ToString gives hex digits without separators,
                // e.g. "00155D012A3B".
                foreach (NetworkInterface adapter in NetworkInterface.GetAllNetworkInterfaces())
                {
                    if (adapter.OperationalStatus == OperationalStatus.Up)
                    {
                        mac = adapter.GetPhysicalAddress()?.ToString();
                        if (!String.IsNullOrEmpty(mac))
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
        /// Validates the host MAC address against a list of network cards.
        /// A valid host has either no network cards or the mac address defined by one of the network cards.
        /// </summary>
        private static bool ValidateMAC(string mac)
        {
            // Only adapters with a non-empty physical address count.
            var adapters = Array.FindAll(NetworkInterface.GetAllNetworkInterfaces(), (n) => !string.IsNullOrEmpty(n.GetPhysicalAddress()?.ToString() ?? ""));

            // A machine with no such adapter accepts any mac, including an empty one.
            if (adapters.Length == 0)
                return true;

            foreach (NetworkInterface adapter in adapters)
            {
                // The comparison is exact and case-sensitive, so mac must be in the separator-less
                // form PhysicalAddress.ToString produces.
                if (String.Equals(mac, adapter.GetPhysicalAddress()?.ToString(), StringComparison.InvariantCulture))
                    return true;
            }

            return false;
        }

        #endregion

        #region Private

        /// <summary>
        /// Custom WebClient to increase the timeout.
        /// </summary>
        private class WebClient : System.Net.WebClient
        {
            /// <summary>
            /// Within LicenseManager this nested class hides System.Net.WebClient, so
            /// PerformAction's new WebClient() gets this one.
            /// </summary>
            public WebClient()
            {
                // 20000 ms is 20 seconds per request, against the 100-second default of
                // WebRequest.
                this.Timeout = 20000;
            }

            public int Timeout { get; set; }

            protected override System.Net.WebRequest GetWebRequest(System.Uri address)
            {
                var req = base.GetWebRequest(address);
                // System.Net.WebClient has no timeout setting of its own, so the timeout is
                // applied to each request it creates.
                req.Timeout = this.Timeout;


                return req;
            }
        }

        #endregion

        #region Domain validation

        /// <summary>
        /// Validates the license key against the license server.
        /// </summary>
        public static LicenseInfo Validate(string key, LicenseType licenseType)
        {
            //  connect to the license server and validate the key, update the license file.
            //  return the license object.
            if (string.IsNullOrEmpty(key))
                throw new ArgumentNullException("license");


            // info stays null when the request or the parsing throws; the error is only logged.
            LicenseInfo info = null;
            try
            {
                var xml = PerformAction("check_license", key);
                info = new LicenseInfo(key, xml);
            }
            catch (Exception ex)
            {
                LogManager.Log(ex);
            }

            // save the license file.
            try
            {
                // Save throws on a null info, and the empty catch absorbs that, so a failed check
                // writes no file.
                Save(info, licenseType);
            }
            catch
            {
            }

            return info;
        }


        /// <summary>
        /// The user can't have a developer license but use a server license key.
        /// </summary>
        /// <param name="license"></param>
        /// <param name="licenseType"></param>
        /// <returns></returns>
        private static bool IsWrongLicense(LicenseInfo license, LicenseType licenseType)
        {
            // Returns true only when the stored license cannot serve the requested type. Unknown,
            // matching, beta, trial and student licenses are always accepted.
            if (license.LicenseType == LicenseType.Unknown)
                return false;

            if (license.LicenseType == licenseType)
                return false;

            if (license.IsBeta || license.IsTrial || license.IsStudent)
                return false;

            // Developer and PremiumExtension requests accept community, PPJ web, enterprise and
            // professional developer licenses; the switch returns in every case.
            if (licenseType == LicenseType.PremiumExtension || licenseType == LicenseType.Developer)
            {
                switch (license.LicenseType)
                {
                    case LicenseType.CommunityDeveloper:
                    case LicenseType.PPJWebDeveloper:
                        return false;
                    default:
                        return !LicenseInfo.IsEnterpriseDeveloper(license.LicenseType) &&
                            !LicenseInfo.IsProfessionalDeveloper(license.LicenseType);
                }
            }

            // Every other combination counts as wrong, except a server license that
            // LicenseInfo.IsServer recognises.
            if ((licenseType == LicenseType.PremiumExtension || licenseType == LicenseType.Server) && LicenseInfo.IsServer(license.LicenseType))
                return false;

            return true;
        }

        #endregion

        #region File read/write

        /// <summary>
        /// Method to save the license in a file.
        /// </summary>
        public static void Save(LicenseInfo license, LicenseType licenseType)
        {
            if (license == null)
                throw new ArgumentNullException("license");

            // Serialises file access with Read and DeleteLicense.
            lock (_locker)
            {
                String[] files = null;
                // Developer licenses go to common app data and temp, Server licenses also to the
                // startup folder. Any other type throws before anything is written.
                if (licenseType == LicenseType.Developer)
                {
                    files = new[] {
                        // common application data folder
                        GetFilePath(licenseType,  LicenseFileSystemFolder),

                        // temp folder (last chance)
                        GetFilePath(licenseType,  Path.GetTempPath())
                        };
                }
                else if (licenseType == LicenseType.Server)
                {
                    files = new[] {
                        // common application data folder
                        GetFilePath(licenseType,  LicenseFileSystemFolder),

                        // application startup folder
                        GetFilePath(licenseType,  LicenseFileApplicationFolder),

                        // temp folder (last chance)
                        GetFilePath(licenseType,  Path.GetTempPath())
                        };
                }
                else
                    throw new InvalidOperationException("Invalid license type: " + licenseType.ToString());

                if (files == null || files.Length == 0)
                    return;

                // Every location is written, not just the first that succeeds, so Read can later
                // choose the newest copy. A location that fails, e.g. for lack of write access, is
                // logged and skipped.
                for (var i = 0; i < files.Length; i++)
                {
                    var file = files[i];
                    try
                    {
                        LicenseInfo.SaveToFile(license, file);
                    }
                    catch (Exception ex)
                    {
                        LogManager.Log(ex);
                        continue;
                    }
                }
            }
        }

        /// <summary>
        /// Method to read an existing license file from System or Application folder.
        /// </summary>
        internal static LicenseInfo Read(LicenseType licenseType)
        {
            lock (_locker)
            {
                String[] files = null;
                if (licenseType == LicenseType.Developer)
                {
                    files = new[] {
                        // common application data folder
                        GetFilePath(licenseType,  LicenseFileSystemFolder),

                        // temp folder (last chance)
                        GetFilePath(licenseType,  Path.GetTempPath())
                        };
                }
                else if (licenseType == LicenseType.Server)
                {
                    files = new[] {
                        // common application data folder
                        GetFilePath(licenseType,  LicenseFileSystemFolder),

                        // application startup folder
                        GetFilePath(licenseType,  LicenseFileApplicationFolder),

                        // temp folder (last chance)
                        GetFilePath(licenseType,  Path.GetTempPath())
                        };
                }
                else
                    throw new InvalidOperationException("Invalid license type: " + licenseType.ToString());

                LicenseInfo info = null;
                // The newest file wins. If the app data copy is dated 10:00 and the temp copy
                // 10:05, the temp copy is returned.
                DateTime lastWriteDate = DateTime.MinValue;

                if (files != null && files.Length > 0)
                {
                    for (var i = 0; i < files.Length; i++)
                    {
                        var file = files[i];
                        // File.Exists returns false for a null path, so a null entry from
                        // GetFilePath is skipped.
                        if (!File.Exists(file))
                            continue;

                        try
                        {
                            var date = File.GetLastWriteTime(file);
                            if (date > lastWriteDate)
                            {
                                // lastWriteDate is set only after a successful read, so an
                                // unreadable newer file leaves the older result in place.
                                info = LicenseInfo.ReadFromFile(file);
                                lastWriteDate = date;
                            }
                        }
                        catch
                        {
                            continue;
                        }
                    }
                }

                return info;
            }
        }

        /// <summary>
        /// Returns null for an empty folder. For a non-empty one, types other than Developer and
        /// Server throw. Server with "C:\App" gives "C:\App\wisej-server.lic".
        /// </summary>
        private static string GetFilePath(LicenseType licenseType, string folder)
        {
            if (!string.IsNullOrEmpty(folder))
            {
                string filename = null;
                if (licenseType == LicenseType.Developer)
                {
                    filename = "wisej-developer.lic";
                }
                else if (licenseType == LicenseType.Server)
                {
                    filename = "wisej-server.lic";
                }
                else
                    throw new InvalidOperationException("Invalid license type: " + licenseType.ToString());

                if (!string.IsNullOrEmpty(filename))
                    return Path.Combine(folder, filename);
            }

            return null;
        }

        #endregion

        #region Folders

        /// <summary>
        /// Gets the SYSTEM folder where to read or save the license file.
        /// </summary>
        /// <remarks>
        /// C:\ProgramData\TalleLia\Wisej\
        /// </remarks>
        internal static string LicenseFileSystemFolder
        {
            get
            {
                // Lazy initialisation checked again under the lock. The path is cached even when
                // creating the directory fails; later saves there then fail per file and are
                // logged.
                if (_licenseFileFolder == null)
                {
                    lock (_locker)
                    {
                        if (_licenseFileFolder == null)
                        {
                            string folder =
                                System.IO.Path.Combine(
                                Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData),
                                "TalleLia",
                                "Wisej");
                            try
                            {
                                if (!Directory.Exists(folder))
                                    Directory.CreateDirectory(folder);
                            }
                            catch (Exception ex)
                            {
                                LogManager.Log(ex);
                            }

                            _licenseFileFolder = folder;
                        }
                    }
                }

                return _licenseFileFolder;
            }
        }

        /// <summary>
        /// Gets the application folder where to read or save the license file.
        /// </summary>
        /// <remarks>
        /// The application executable folder.
        /// </remarks>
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
                            // The folder of the running executable, cached after the first call.
                            _appStartupPath = Application.StartupPath;
                        }
                    }
                }

                return _appStartupPath;
            }
        }

        #endregion

        #region License Download

        /// <summary>
        /// Executes an action on the license server.
        /// </summary>
        /// <param name="action">The action to perform.</param>
        /// <param name="license">The license key.</param>
        /// <returns>Returns the xml response from the license server.</returns>
        private static string PerformAction(string action, string license)
        {
            if (string.IsNullOrEmpty(action))
                throw new ArgumentNullException("action");
            if (string.IsNullOrEmpty(license))
                throw new ArgumentNullException("license");

            var client = new WebClient();

            // The placeholders take the action, key, MAC and machine name, in that order.
            var request =
                String.Format(EDD_URL, action, license, ReadMAC(), Environment.MachineName);

            // DownloadString throws WebException on a timeout or an HTTP error; Validate catches
            // and logs it.
            var response = client.DownloadString(request);
            if (response == null)
                response = "";

            // Trimmed so leading or trailing whitespace does not reach LicenseInfo's XML parsing.
            return response.Trim();
        }

        #endregion
    }
}
