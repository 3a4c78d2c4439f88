using System;
using System.ComponentModel;
using System.Linq;
using System.Text;
using Wisej.Core;
using System.Security.Cryptography;

namespace Wisej.License
{
    /// <summary>
    ///   Manages the Wisej license information.
    /// </summary>
    internal class LicenseInfo : System.ComponentModel.License
    {
        #region Constructor

        
        /// <summary>
        /// Used only by FromString; starts Invalid so nothing counts as valid until the file fields
        /// and the signature check set it.
        /// </summary>
        private LicenseInfo()
        {
            this.Valid = false;
            this.Status = LicenseStatus.Invalid;
        }

        /// <summary>
        ///   Creates a license class loaded with the API response from the license server.
        /// </summary>
        /// <param name="key">Licence key.</param>
        /// <param name="json">JSON string containg the license information.</param>
        public LicenseInfo(string key, string json)
        {
            this.Key = key;
            this.Valid = false;
            this.Status = LicenseStatus.Invalid;

            // load the license information into the class.
            if (json != null)
                this.LoadResponse(json);
        }

        #endregion

        #region Properties

        /// <summary>
        ///   Gets the license key.
        /// </summary>
        public string Key { get; private set; }

        /// <summary>
        ///   Gets or sets the license validity status.
        /// </summary>
        public bool Valid { get; set; }

        /// <summary>
        ///   Gets the license status.
        /// </summary>
        public LicenseStatus Status { get; set; }

        /// <summary>
        ///   Gets the license expiration date.
        /// </summary>
        public DateTime ExpirationDate { get; set; }	

        /// <summary>
        ///   Gets the maximum number of users.
        /// </summary>
        public int MaxUsers { get; private set; }

        /// <summary>
        ///   Gets the payment id.
        /// </summary>
        public string PaymentID { get; private set; }

        /// <summary>
        ///   Gets the email of the customer who owns the license.
        /// </summary>
        public string CustomerEmail { get; private set; }

        /// <summary>
        ///   Gets the name of the customer who owns the license.
        /// </summary>
        public string CustomerName { get; private set; }

        /// <summary>
        ///   Gets the MAC value reported by the license server.
        /// </summary>
        public string MAC { get; private set; }

        /// <summary>
        ///   Gets the license product name.
        /// </summary>
        public string ProductName { get; private set; }

        /// <summary>
        ///   Gets the license SKU reported by the webserver.
        /// </summary>
        public string SKU { get; private set; }

        /// <summary>
        ///   Gets the license signature.
        /// </summary>
        public string Signature { get; private set; }

        /// <summary>
        ///   Gets the type of license based on the license the name.
        /// </summary>
        public LicenseType LicenseType { get; private set; }

        /// <summary>
        ///   Gets the path of the file the license was read from or saved to.
        /// </summary>
        public string FilePath { get; internal set; }

        /// <summary>
        ///   Contains the last exception that occurred during the validation
        ///   of the license signature.
        /// </summary>
        public string LastException { get; internal set; }

        #endregion

        #region Properties (readonly)

        /// <summary>
        ///   Gets whether this license is a Trial license.
        /// </summary>
        public bool IsTrial => this.LicenseType == LicenseType.Trial;

        /// <summary>
        ///   Gets whether this license is a Student license.
        /// </summary>
        public bool IsStudent => this.LicenseType == LicenseType.Student;

        /// <summary>
        ///   Gets whether this license is a Beta license.
        /// </summary>
        public bool IsBeta => this.LicenseType == LicenseType.Beta;

        /// <summary>
        ///   Gets the current version of the valid JSON response from the web server.
        /// </summary>
        public string OriginalJSON
        {
            // Never returns null, so GetBytes and IsNullOrEmpty callers can use it directly.
            get => this._originalJSON ?? "";
            private set
            {
                // remove signature from the JSON response
                // and close the object.
                var start = value.IndexOf(",\"signature\":");
                // The server puts the signature last, so everything from ",\"signature\":" on is
                // cut and the object closed again; {"license":"valid","signature":"abc"} becomes
                // {"license":"valid"}, the exact text the signature covers. Text without that
                // marker, such as an already stripped copy read back from a file, is stored
                // unchanged.
                if (start > -1)
                    value = value.Substring(0, start) + "}";

                this._originalJSON = value;
            }
        }

        #endregion

        #region Methods

        /// <summary>
        ///   Loads the license information from a JSON response.
        /// </summary>
        public void LoadResponse(string json)
        {
            if (string.IsNullOrEmpty(json))
                throw new ArgumentNullException(nameof(json));

            // parse the JSON response string.
            var response = WisejSerializer.Parse(json);

            // OriginalJSON must be set before ValidateLicenseSignature, which verifies against it,
            // and the Signature read below is the part the setter cut off.
            OriginalJSON = json;

            ApplyResponse(response);

            Signature = GetValue(response, "signature") ?? string.Empty;
            ValidateLicenseSignature();

        }

        /// <summary>
        ///   Sets the license fields from the parsed JSON response.
        /// </summary>
        /// <param name="response"></param>
        private void ApplyResponse(dynamic response)
        {
            MAC = GetValue(response, "mac") ?? MAC;
            SKU = GetValue(response, "sku") ?? string.Empty;
            // Valid must be set before DetermineStatus runs, because DetermineStatus starts from
            // this.Valid.
            Valid = GetValue(response, "license") == "valid";
            PaymentID = GetValue(response, "payment_id") ?? string.Empty;
            ProductName = GetValue(response, "item_name") ?? string.Empty;
            CustomerName = GetValue(response, "customer_name") ?? string.Empty;
            CustomerEmail = GetValue(response, "customer_email") ?? string.Empty;

            Status = DetermineStatus(response);
            ExpirationDate = GetDateValue(response, "expires");

            // LicenseType must be set before DetermineMaxUsers, whose floors depend on it.
            LicenseType = DetermineLicenseType(ProductName);

            MaxUsers = DetermineMaxUsers(response, "max_users");
        }

        /// <summary>
        ///   Returns the max number of user for the type of license.
        /// </summary>
        /// <param name="response"></param>
        /// <param name="key"></param>
        /// <returns></returns>
        private int DetermineMaxUsers(dynamic response, string key)
        {
            var maxusers = GetIntValue(response, key);
            // The server value is raised to a floor per licence kind: ProfessionalServer with
            // max_users 50 gives 100, with 500 keeps 500. Kinds without a case keep the server
            // value, which is 0 when the field is missing or not a number.
            switch (LicenseType)
            {
                case LicenseType.Trial:
                case LicenseType.Beta:
                case LicenseType.Student:
                    maxusers = Math.Max(10, maxusers);
                    break;
                case LicenseType.CommunityServer:
                    maxusers = Math.Max(10, maxusers);
                    break;
                case LicenseType.ProfessionalServer:
                    maxusers = Math.Max(100, maxusers);
                    break;
                case LicenseType.EnterpriseServer:
                    maxusers = Math.Max(1000, maxusers);
                    break;
                case LicenseType.CustomServer:
                    maxusers = Math.Max(10, maxusers);
                    break;
                case LicenseType.DataCenterServer:
                    maxusers = Math.Max(10000, maxusers);
                    break;
                default:
                    break;
            }
            return maxusers;
        }

        /// <summary>
        ///   Gets a value from the JSON response object.
        /// </summary>
        /// <param name="json"></param>
        /// <param name="key"></param>
        /// <returns></returns>
        private string GetValue(dynamic json, string key)
        {
            object value = null;
            if (json.TryGetValue(key, out value) == false)
                return "";

            // html special character we need to map. The rest is probably not necessary.
            return (value?.ToString() ?? "").Replace("&#8211;", "-");
        }

        /// <summary>
        ///   Gets a parsed date value.
        /// </summary>
        /// <param name="json"></param>
        /// <param name="key"></param>
        /// <returns></returns>
        /// <remarks>lifetime is interpreted as the max date.</remarks>
        private DateTime GetDateValue(dynamic json, string key)
        {
            string svalue = GetValue(json, key);
            // Empty gives MinValue and "lifetime" gives MaxValue; any other text is parsed with
            // the invariant culture.
            if (string.IsNullOrEmpty(svalue))
                return DateTime.MinValue;

            // lifetime interpreted as the max date.
            if (svalue == "lifetime")
                return DateTime.MaxValue;

            // TryParse leaves DateTime.MinValue when the text does not parse, so a malformed date
            // reads the same as a missing one.
            var value = DateTime.MinValue;
            DateTime.TryParse(svalue, System.Globalization.CultureInfo.InvariantCulture, System.Globalization.DateTimeStyles.None, out value);
            return value;
        }

        /// <summary>
        ///   Gets an integer value.
        /// </summary>
        /// <param name="json"></param>
        /// <param name="key"></param>
        /// <returns></returns>
        private int GetIntValue(dynamic json, string key)
        {
            string svalue = GetValue(json, key);
            if (string.IsNullOrEmpty(svalue))
                return 0;

            var value = 0;
            // A value that is not an integer gives 0, which DetermineMaxUsers then raises to the
            // floor for the licence kind.
            int.TryParse(svalue, out value);
            return value;
        }

        /// <summary>
        ///   Reads a file with an encoded license into an LicenseInfo object.
        /// </summary>
        /// <param name="path"></param>
        /// <returns></returns>
        public static LicenseInfo ReadFromFile(string path)
        {
            if (path == null)
                throw new ArgumentNullException(nameof(path));

            if (System.IO.File.Exists(path))
            {
                // FilePath is set only when the text yields a licence; a missing file or
                // unreadable content gives null. Text that is not Base64 throws FormatException
                // from FromBas64String.
                var license = LicenseInfo.FromBas64String(System.IO.File.ReadAllText(path));
                if (license != null)
                    license.FilePath = path;
                return license;
            }
            return null;
        }

        /// <summary>
        ///   Saves a licenses to the given path.
        /// </summary>
        /// <param name="license"></param>
        /// <param name="path"></param>
        public static void SaveToFile(LicenseInfo license, string path)
        {
            if (license == null)
                throw new ArgumentNullException(nameof(license));

            if (path == null)
                throw new ArgumentNullException(nameof(path));

            // Overwrites any existing file at the path.
            license.FilePath = path;
            System.IO.File.WriteAllText(path, license.ToBase64String());
        }

        /// <summary>
        ///   Verifies the digital signature of the response we have received from the Wisej web site.
        ///   The license is marked as invalid if the signature doesn't match the response.
        /// </summary>
        public void ValidateLicenseSignature()
        {
            try
            {
                // The provider is created on first use and kept for later checks on this instance.
                if (this.rsa == null)
                {
                    this.rsa = new RSACryptoServiceProvider();
                    rsa.FromXmlString(publicKeyXml);
                }

                // The bytes must match what the server signed byte for byte; Encoding.Default is
                // UTF-8 on .NET 7, and the same encoding is used when OriginalJSON is stored and
                // read back.
                var signedData = Encoding.Default.GetBytes(this.OriginalJSON);
                var signature = Convert.FromBase64String(this.Signature);

                // A passing check leaves Valid and Status as the response set them; this method
                // only ever lowers them, never raises them.
                if (this.rsa.VerifyData(signedData, CryptoConfig.MapNameToOID("SHA1"), signature) == false)
                {
                    this.Valid = false;
                    this.Status = LicenseStatus.Invalid;
                    this.LastException = "License signature validation failed.";
                }
            }
            catch (Exception ex)
            {
                LogManager.Log(ex);
                this.Valid = false;
                this.Status = LicenseStatus.SystemError;
                this.LastException = ex.GetBaseException().Message;
            }
        }

        #endregion

        #region Private Members

        /// <summary>
        ///   Figures out what kind of license status we're dealing with based on the response message we got
        ///   from the web server.
        /// </summary>
        /// <param name="json">JSON response object.</param>
        /// <returns>LicenseStatus enum.</returns>
        private LicenseStatus DetermineStatus(dynamic json)
        {
            var status = this.Valid ? LicenseStatus.Valid : LicenseStatus.Invalid;

            string error = this.GetValue(json, "error");
            string license = this.GetValue(json, "license");

            if (!string.IsNullOrEmpty(error))
            {
                switch (error)
                {
                    case "revoked":
                        status = LicenseStatus.Revoked;
                        break;
                    case "expired":
                        status = LicenseStatus.Expired;
                        break;
                    case "no_activations_left":
                        status = LicenseStatus.MaxedOut;
                        break;
                    case "item_name_mismatch":
                        status = LicenseStatus.WrongProductName;
                        break;
                    // Any unrecognised error gives Invalid even when the license field said
                    // "valid".
                    default:
                        status = LicenseStatus.Invalid;
                        break;
                }
            }

            // The "license" field is applied after "error", so it wins: error
            // "no_activations_left" with license "expired" gives Expired. Any other license value
            // keeps the status from the steps above.
            if (!string.IsNullOrEmpty(license))
            {
                switch (license)
                {
                    case "disabled":
                        status = LicenseStatus.Revoked;
                        break;
                    case "expired":
                        status = LicenseStatus.Expired;
                        break;
                    case "inactive":
                        status = LicenseStatus.Inactive;
                        break;
                    default:
                        break;
                }
            }
            return status;
        }

        /// <summary>
        ///   Returns a LicenseType based on the ProductName. 
        /// </summary>
        /// <param name="licenseName"></param>
        private LicenseType DetermineLicenseType(string licenseName)
        {
            if (string.IsNullOrEmpty(licenseName))
                return LicenseType.Invalid;

            // Names must match exactly, including case; any other product name gives Invalid. The
            // Server and Embedded names both map to Server.
            switch (licenseName)
            {
                case "Wisej Web Server License":
                    return LicenseType.Server;
                case "Wisej Web Embedded License":
                    return LicenseType.Server;
                case "Wisej Web Developer License":
                    return LicenseType.Developer;
                case "Wisej Beta License":
                    return LicenseType.Beta;
                case "Wisej Trial License":
                    return LicenseType.Trial;
                case "Wisej Student License":
                    return LicenseType.Student;

                // Developer v1.x.
                case "Wisej Developer PPJ License":
                    return LicenseType.PPJWebDeveloper;
                case "Wisej Developer Community License":
                    return LicenseType.CommunityDeveloper;
                case "Wisej Developer Enterprise License":
                    return LicenseType.EnterpriseDeveloper;
                case "Wisej Developer Enterprise License - 3 Pack":
                    return LicenseType.EnterpriseDeveloper3Pack;
                case "Wisej Developer Enterprise License - 5 Pack":
                    return LicenseType.EnterpriseDeveloper5Pack;
                case "Wisej Developer Enterprise License - 10 Pack":
                    return LicenseType.EnterpriseDeveloper10Pack;
                case "Wisej Developer Professional License":
                    return LicenseType.ProfessionalDeveloper;
                case "Wisej Developer Professional License - 3 Pack":
                    return LicenseType.ProfessionalDeveloper3Pack;
                case "Wisej Developer Professional License - 5 Pack":
                    return LicenseType.ProfessionalDeveloper5Pack;
                case "Wisej Developer Professional License - 10 Pack":
                    return LicenseType.ProfessionalDeveloper10Pack;

                // Server v1.x
                case "Wisej Server Custom License":
                    return LicenseType.CustomServer;
                case "Wisej Server Community License":
                    return LicenseType.CommunityServer;
                case "Wisej Server Enterprise License":
                    return LicenseType.EnterpriseServer;
                case "Wisej Server DataCenter License":
                    return LicenseType.DataCenterServer;
                case "Wisej Server Professional License":
                    return LicenseType.ProfessionalServer;

                // Technology Partner (v1.x).
                case "Wisej TP Server License":
                    return LicenseType.TechnologyPartnerServer;
                case "Wisej TP Desktop License":
                    return LicenseType.TechnologyPartnerDesktop;
                case "Wisej TP Embedded License":
                    return LicenseType.TechnologyPartnerEmbedded;
                case "Wisej TP Developer License":
                    return LicenseType.TechnologyPartnerDeveloper;
                case "Wisej Hybrid License":
                    return LicenseType.Hybrid;

                // Server v2.x
                case "Wisej Server Express License":
                    return LicenseType.ExpressServer;
                case "Wisej Server Standard License":
                    return LicenseType.StandardServer;
                case "Wisej Server Advanced License":
                    return LicenseType.AdvancedServer;

                // DataCenter v2.x
                case "Wisej Server DataCenterT1 License":
                    return LicenseType.DataCenterT1Server;
                case "Wisej Server DataCenterT2 License":
                    return LicenseType.DataCenterT2Server;
                case "Wisej Server DataCenterT3 License":
                    return LicenseType.DataCenterT3Server;
                default:
                    return LicenseType.Invalid;
            }
        }

        // Override the ToString() method to return a serialized string.
        public override string ToString()
        {
            // Each field is written as name|value and FromString reads them back two at a time, so
            // pair order does not matter but no value may contain '|'. OriginalJSON is Base64
            // encoded because the Base64 alphabet has no '|', and the date is written as Ticks so
            // it reads back exactly in any culture.
            return
                "Key" + "|"+ this.Key + "|" +
                "MAC" + "|" + this.MAC + "|" +
                "SKU" + "|" + this.SKU + "|" +
                "Valid" + "|" + this.Valid + "|" +
                "Status" + "|" + this.Status + "|" +
                "MaxUsers" + "|" + this.MaxUsers + "|" +
                "PaymentId" + "|" + this.PaymentID + "|" +
                "Signature" + "|" + this.Signature + "|" +
                "ProductName" + "|" + this.ProductName + "|" +
                "CustomerName" + "|" + this.CustomerName + "|" +
                "CustomerEmail" + "|" + this.CustomerEmail + "|" +
                "LastException" + "|" + this.LastException + "|" +
                "ExpirationDate" + "|" + this.ExpirationDate.Ticks + "|" +
                "OriginalJSON" + "|" + Convert.ToBase64String(Encoding.Default.GetBytes(this.OriginalJSON));
        }

        // Parse the string to create an instance of LicenseInfo.
        private static LicenseInfo FromString(string text)
        {
            if (!string.IsNullOrEmpty(text))
            {
                try
                {
                    // Valid is read back with Convert.ToBoolean from the "True"/"False" that
                    // ToString writes, and Status with Enum.Parse from the enum name.
                    var parts = text.Split('|');
                    if (parts.Length > 1)
                    {
                        var instance = new LicenseInfo();
                        // A trailing name with no value makes parts[index + 1] throw, which the
                        // catch below turns into a null result for the whole text.
                        for (int index = 0, length = parts.Length; index < length; index += 2)
                        {
                            var property = parts[index];
                            var value = parts[index + 1];
                            switch (property)
                            {
                                case "Key":
                                    instance.Key = value;
                                    break;
                                case "MAC":
                                    instance.MAC = value;
                                    break;
                                case "SKU":
                                    instance.SKU = value;
                                    break;
                                case "Valid":
                                    instance.Valid = Convert.ToBoolean(value);
                                    break;
                                case "PaymentId":
                                    instance.PaymentID = value;
                                    break;
                                case "Signature":
                                    instance.Signature = value;
                                    break;
                                case "ProductName":
                                    instance.ProductName = value;
                                    break;
                                case "CustomerName":
                                    instance.CustomerName = value;
                                    break;
                                case "CustomerEmail":
                                    instance.CustomerEmail = value;
                                    break;
                                case "MaxUsers":
                                    instance.MaxUsers = int.Parse(value);
                                    break;
                                case "LastException":
                                    instance.LastException = value;
                                    break;
                                case "ExpirationDate":
                                    instance.ExpirationDate = new DateTime(long.Parse(value));
                                    break;
                                case "Status":
                                    instance.Status = (LicenseStatus)Enum.Parse(typeof(LicenseStatus), value);
                                    break;
                                case "OriginalJSON":
                                    instance.OriginalJSON = Encoding.Default.GetString(Convert.FromBase64String(value));
                                    break;
                                default:
                                    break;
                            }
                        }
                        // Derived again from the product name because it is not written to the
                        // file.
                        instance.LicenseType = instance.DetermineLicenseType(instance.ProductName);

                        // the license fields are taken from the signed JSON response.
                        if (!string.IsNullOrEmpty(instance.OriginalJSON))
                            instance.ApplyResponse(WisejSerializer.Parse(instance.OriginalJSON));

                        instance.ValidateLicenseSignature();

                        return instance;
                    }
                }
                catch
                {
                    // ignore parsing exceptions.
                }
            }
            return null;
        }

        /// <summary>
        ///   Gets a string representation in Base64 of the license info.
        /// </summary>
        /// <returns></returns>
        internal string ToBase64String()
        {
            return Convert.ToBase64String(Encoding.Default.GetBytes(this.ToString()));
        }

        /// <summary>
        ///   Parses the string to create an instance of LicenseInfo.
        /// </summary>
        /// <returns></returns>
        internal static LicenseInfo FromBas64String(string base64)
        {
            if (string.IsNullOrEmpty(base64))
                return null;

            // The file content is Base64 of the UTF-8 pipe-delimited text that ToString writes.
            return FromString(Encoding.Default.GetString(Convert.FromBase64String(base64)));
        }

        /// <summary>
        /// Returns true only for the kinds listed; Community, Express, PPJ, Trial, Beta, Student,
        /// Hybrid, TP Desktop and Invalid all give false.
        /// </summary>
        internal static bool IsPremiumExtensions(LicenseType licenseType)
        {
            switch (licenseType)
            {
                case LicenseType.Developer:
                case LicenseType.Server:

                    // v1.x
                    case LicenseType.ProfessionalDeveloper:
                case LicenseType.ProfessionalDeveloper3Pack:
                case LicenseType.ProfessionalDeveloper5Pack:
                case LicenseType.ProfessionalDeveloper10Pack:
                case LicenseType.EnterpriseDeveloper:
                case LicenseType.EnterpriseDeveloper3Pack:
                case LicenseType.EnterpriseDeveloper5Pack:
                case LicenseType.EnterpriseDeveloper10Pack:
                case LicenseType.TechnologyPartnerDeveloper:
                case LicenseType.ProfessionalServer:
                case LicenseType.EnterpriseServer:
                case LicenseType.DataCenterServer:
                case LicenseType.CustomServer:
                case LicenseType.TechnologyPartnerServer:
                case LicenseType.TechnologyPartnerEmbedded:

                // v2.x
                case LicenseType.StandardServer:
                case LicenseType.AdvancedServer:
                case LicenseType.DataCenterT1Server:
                case LicenseType.DataCenterT2Server:
                case LicenseType.DataCenterT3Server:

                    return true;
                default:
                    return false;
            }
        }

        /// <summary>
        ///   Returns true if the license type is one of the Wisej servers.
        /// </summary>
        /// <param name="licenseType"></param>
        /// <returns></returns>
        internal static bool IsServer(LicenseType licenseType)
        {
            // v1.x
            if (licenseType == LicenseType.Server)
                return true;

            // Depends on the declaration order of LicenseType: every member from CommunityServer
            // through TechnologyPartnerEmbedded counts as a server, so inserting a member inside
            // that range changes the answer.
            if (licenseType >= LicenseType.CommunityServer && licenseType <= LicenseType.TechnologyPartnerEmbedded)
                return true;

            // v2.x
            if (licenseType >= LicenseType.ExpressServer && licenseType <= LicenseType.DataCenterT3Server)
                return true;

            return false;
        }

        /// <summary>
        ///   Returns true if the license type is one of the Wisej Professional Developer Licenses
        /// </summary>
        /// <param name="licenseType"></param>
        /// <returns></returns>
        internal static bool IsProfessionalDeveloper(LicenseType licenseType)
        {
            // Same ordering rule: Developer plus every member from ProfessionalDeveloper through
            // ProfessionalDeveloper10Pack.
            if (licenseType == LicenseType.Developer || 
                (licenseType >= LicenseType.ProfessionalDeveloper && licenseType <= LicenseType.ProfessionalDeveloper10Pack))
                return true;

            return false;
        }

        /// <summary>
        ///   Returns true if the license type is one of the Wisej Enterprise Developer Licenses
        /// </summary>
        /// <param name="licenseType"></param>
        /// <returns></returns>
        internal static bool IsEnterpriseDeveloper(LicenseType licenseType)
        {
            // Every member from EnterpriseDeveloper through EnterpriseDeveloper10Pack counts, so
            // the enum order must keep that block together.
            if (licenseType >= LicenseType.EnterpriseDeveloper && licenseType <= LicenseType.EnterpriseDeveloper10Pack)
                return true;

            return false;
        }

        #endregion

        #region Implementation of License

        /// <summary>
        ///   Gets the license key.
        /// </summary>
        public override string LicenseKey => this.Key;

        /// <summary>
        ///   Disposes the license.
        /// </summary>
        public override void Dispose()
        {
        }

        #endregion

        /// <summary>
        /// Only the public half of the key is held, enough to verify signatures but not to make
        /// them. Replacing it makes every stored licence signed with the old key fail verification.
        /// </summary>
        private static string publicKeyXml = "<RSAKeyValue><Modulus>sz7+fe3dbPpWNy+JICYL8KySOJWBqsdVSywdByjtZKW0qEyd4wNTloAjc+Y4dl4vTxCnj5FqZvzXb10o6XaU/POqZfT1tEuLL90MuoYJFdHzWR7Tt1Xhrb6/CzAuub6d3eBEg8hRWLVYy+t2UX9Kb4wcGYbRxFlZ66O1+mqhIoMz7UNsJbgOb4ZkbooLczikcwcTn0+vz6qteqKYndMEARdNjZ5nxxkmet0rdTBPUG1byS+DUYx1hXcXPufm+NryqsMaY2Wi+LN7EUSMHWe+WyqxEaV/SLgboHR8tpXJz5V7tI0CKPtXSkch0pMnDJP31I7Jc21BQscRMGylRWEYGmv4E6l4UY4jdT7jQ+043zhG89aeaAK3nT9O/B/b3pg+cSdXiiVta/xROIjRU5e4FL2i5rPmh7pWjHZoY0mKvax8Lzi/9y7kRvVL7wtCwBC28hx20uaprxdbC+9XASjlrjTgmyL2w3H/xtyEu4rNxJST8mIXAQND66QGArc4ipEAYlgFFhy5a8KUKGbIvIfuBRR6l6DZnlyh9+zyt0xoFnFqvYQsJzsRI4Iv0g0LdRvJm8EkebFW3Ib3ohBPQHCtgNsk9RLWe015JUNPhaB+HEDiHy28TQQgM5iBGiYRYnGjcwJkAQpp6RjMVwhmzPQV635V5xOKrKoAP7w7epxW4f0=</Modulus><Exponent>AQAB</Exponent></RSAKeyValue>";
        private string _originalJSON;
        private RSACryptoServiceProvider rsa;
    }
}
