using System;
using System.IO;
using System.Net;
using System.Net.NetworkInformation;
using System.Security.AccessControl;
using System.Security.Principal;

namespace Wisej.Core.License
{
    internal static class LicenseManager
    {
        private const string EDD_HOST = "vendor.example";
        private const string EDD_URL = "https://" + EDD_HOST + "/?edd_action={0}&license={1}&mac={2}";

        /// <summary>
        /// Caches the Wisej license folder.
        /// </summary>
        private static string _licenseFileFolder = null;

        /// <summary>
        /// Loads and checks the Wisej developer license.
        /// </summary>
        /// <returns></returns>
        public static LicenseInfo Load()
        {
            LicenseInfo licenseInfo = null;

            try
            {
                // read file.
                licenseInfo = Read(LicenseTypeAttribute.Get(typeof(LicenseManager).Assembly));
                // check license.
                licenseInfo = LicenseManager.Check(licenseInfo);
            }
            catch { }

            return licenseInfo;
        }

        /// <summary>
        /// Checks the license with the licensing server and loads the response.
        /// </summary>
        /// <param name="license"></param>
        public static LicenseInfo Check(LicenseInfo license)
        {
            if (license == null)
                throw new ArgumentNullException("license");

            var response = PerformAction("check_license", license.Key);
            license.LoadResponse(response);

            return license;
        }

        /// <summary>
        /// Simple http client to access the easy digital downloads endpoints on the licensing web site.
        /// </summary>
        /// <param name="action"></param>
        /// <param name="license"></param>
        /// <returns></returns>
        static string PerformAction(string action, string license)
        {
            if (action == null)
                throw new ArgumentNullException("action");

            if (license == null)
                throw new ArgumentNullException("license");

            var client = new WebClient();
            var url = string.Format(EDD_URL, action, license, ReadMAC());
            // the setting AUTOUPDATER_LICENSE_URL points the call at another licensing server.
            var server = Environment.GetEnvironmentVariable("AUTOUPDATER_LICENSE_URL");
            if (!string.IsNullOrEmpty(server))
                url = server.TrimEnd('/') + url.Substring(("https://" + EDD_HOST).Length);
            var response = client.DownloadString(url) ?? "";

            return response.Trim();
        }

        /// <summary>
        /// Returns the MAC address of this computer.
        /// </summary>
        /// <returns></returns>
        private static string ReadMAC()
        {
            string macAddresses = string.Empty;

            foreach (NetworkInterface nic in NetworkInterface.GetAllNetworkInterfaces())
            {
                if (nic.OperationalStatus == OperationalStatus.Up)
                {
                    macAddresses = nic.GetPhysicalAddress().ToString();
                    if (!string.IsNullOrEmpty(macAddresses))
                        break;
                }
            }

            return macAddresses;
        }

        /// <summary>
        /// Reads the license file for the specified license type.
        /// </summary>
        /// <param name="licenseType"></param>
        /// <returns></returns>
        private static LicenseInfo Read(LicenseType licenseType)
        {
            lock (typeof(LicenseManager))
            {
                string path = null;

                // read the file.
                path = GetFilePath(licenseType, LicenseFileSystemFolder);
                if (File.Exists(path))
                    return LicenseInfo.FromBas64String(File.ReadAllText(path));
            }

            return null;
        }

        /// <summary>
        /// Returns the location of the license file.
        /// </summary>
        /// <param name="licenseType"></param>
        /// <param name="folder"></param>
        /// <returns></returns>
        static string GetFilePath(LicenseType licenseType, string folder)
        {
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
                }

                if (!string.IsNullOrEmpty(fileName))
                    return Path.Combine(folder, fileName);
            }

            return null;
        }

        /// <summary>
        /// Returns the use public folder for the Wisej license folder.
        /// </summary>
        static string LicenseFileSystemFolder
        {
            get
            {
                if (_licenseFileFolder == null)
                {
                    lock (typeof(LicenseManager))
                    {
                        if (_licenseFileFolder == null)
                        {
                            var folder =
                                Path.Combine(
                                    Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData),
                                    "TalleLia", "Wisej");

                            if (!Directory.Exists(folder))
                            {
                                // create  as public folder.
                                Directory.CreateDirectory(folder);

                                // add full access to all users.
                                var ds = Directory.GetAccessControl(folder);
                                var everyone = new SecurityIdentifier(WellKnownSidType.WorldSid, null);
                                ds.SetAccessRule(new FileSystemAccessRule(everyone, FileSystemRights.FullControl, AccessControlType.Allow));
                                Directory.SetAccessControl(folder, ds);
                            }

                            _licenseFileFolder = folder;
                        }
                    }
                }

                return _licenseFileFolder;
            }
        }

        class WebClient : System.Net.WebClient
        {
            public int Timeout { get; set; }


            public WebClient()
            {
                this.Timeout = 20000;
            }

            protected override WebRequest GetWebRequest(Uri address)
            {
                var request = base.GetWebRequest(address);
                request.Timeout = this.Timeout;
                return request;
            }
        }
    }
}
