using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Web;
using Wisej.Core;

namespace Wisej.License
{
	/// <summary>
	/// Manages the serialization of the commercial license in json and a base64 encoded string.
	/// </summary>
	class LicenseInfo : System.ComponentModel.License
	{
		/// <summary>
		/// This is used whenever the response has no "revalidation_days" value or an empty one.
		/// </summary>
		internal const int DEFAULT_REVALIDATION_DAYS = 3;

		/// <summary>
		/// Initializes a new empty instance of the LicenseInfo.
		/// </summary>
		LicenseInfo() : this(null, null) { }

		/// <summary>
		/// Initializes a new instance of the LicenseInfo.
		/// </summary>
		/// <param name="key">License key.</param>
		/// <param name="json">JSON response from the license server.</param>
		public LicenseInfo(string key, string json)
		{
			// These defaults describe an empty, invalid licence. They remain in place when json is
			// null.
			this.Key = key;
			this.Valid = false;
			this.IsEmpty = true;
			this.Status = LicenseStatus.Invalid;
			this.RevalidationDays = DEFAULT_REVALIDATION_DAYS;

			if (json != null)
				LoadResponse(json);
		}

		/// <summary>
		/// Gets the license key.
		/// </summary>
		public string Key { get; private set; }

		/// <summary>
		/// Gets or sets whether this instance of the license is valid.
		/// False if it expired or if a communication error has occurred.
		/// </summary>
		public bool Valid { get; set; }

		/// <summary>
		/// Gets the license status received from the server.
		/// </summary>
		public LicenseStatus Status { get; set; }

		/// <summary>
		/// Gets the expiration date last checked.
		/// </summary>
		public DateTime ExpirationDate { get; set; }

		/// <summary>
		/// Gets the total number of web users allowed.
		/// </summary>
		public int MaxUsers { get; private set; }
	
		/// <summary>
		/// Gets the customer unique code.
		/// </summary>
		public string PaymentID { get; private set; }

		/// <summary>
		/// Gets the customer email address.
		/// </summary>
		public string CustomerEmail { get; private set; }

		/// <summary>
		/// Gets the customer name.
		/// </summary>
		public string CustomerName { get; private set; }

		/// <summary>
		/// Gets the MAC value reported by the license server.
		/// </summary>
		public string MAC { get; private set; }

		/// <summary>
		/// Gets the unique machine name.
		/// </summary>
		public string MachineName { get; internal set; }

		/// <summary>
		/// Gets the product name, assigned by the license server.
		/// </summary>
		public string ProductName { get; private set; }

		/// <summary>
		/// Gets the SKU patched for license validation.
		/// </summary>
		public string SKU { get; private set; }

		/// <summary>
		/// Gets the server signature required to validate the json coming from the server.
		/// </summary>
		public string Signature { get; private set; }

		/// <summary>
		/// Gets the license type.
		/// </summary>
		public LicenseType LicenseType { get; private set; }

		/// <summary>
		/// Gets a boolean value indicating whether this is a trial license.
		/// </summary>
		public bool IsTrial => this.LicenseType == Wisej.License.LicenseType.Trial;

		/// <summary>
		/// Gets a boolean value indicating whether this is a student license.
		/// </summary>
		public bool IsStudent => this.LicenseType == Wisej.License.LicenseType.Student;
		
		/// <summary>
		/// Gets a boolean value indicating whether this is a beta license.
		/// </summary>
		public bool IsBeta => this.LicenseType == Wisej.License.LicenseType.Beta;

		/// <summary>
		/// Gets the full-path where the license file is saved.
		/// </summary>
		public string FilePath { get; internal set; }

		/// <summary>
		/// Gets the latest communication error.
		/// This is for internal use only.
		/// </summary>
		public string LastException { get; internal set; }

		/// <summary>
		/// Gets the timestamp when we checked for license validation.
		/// </summary>
		public DateTime LastValidated { get; internal set; }

		/// <summary>
		/// Gets the number of days required before attempting a license validity check.
		/// </summary>
		public int RevalidationDays { get; internal set; }

		/// <summary>
		/// Gets a boolean value indicating whether this instance of the LicenseInfo is empty, ie not assigned,
		/// and most likely did not parse a server JSON response.
		/// </summary>
		public bool IsEmpty { get; private set; }

		/// <summary>
		/// Gets the original JSON response received from the license server.
		/// </summary>
		public string OriginalJSON
		{
			get
			{
				if (_originalJSON == null)
					return String.Empty;

				return _originalJSON;
			}
			private set
			{
				// The signature is computed over the response without its own "signature" member,
				// so everything from that member on is cut and the closing brace is put back. For
				// example, {"a":1,"signature":"x"} is stored as {"a":1}. This only gives the
				// signed text when "signature" is the last member of the object.
				var signatureIndex = value.IndexOf(LicenseInfo.SIGNATURE_SEPARATOR);
				if (signatureIndex > -1)
					value = value.Substring(0, signatureIndex) + "}";

				_originalJSON = value;
			}
		}

		/// <summary>
		/// Parse the json response from the server.
		/// </summary>
		/// <param name="json">JSON response.</param>
		public void LoadResponse(string json)
		{
			// Empty input is rejected along with null. The constructor skips loading only for
			// null, so an empty json passed to it ends here.
			if (String.IsNullOrEmpty(json))
				throw new ArgumentNullException("json");

			// This is stored before parsing, so OriginalJSON is set even if Parse throws.
			OriginalJSON = json;

			var response = WisejSerializer.Parse(json);

			this.IsEmpty = false;
			this.LastValidated = DateTime.Now;
			this.Status = DetermineStatus(response);
			this.MAC = GetValue(response, "mac") ?? this.MAC;
			this.SKU = GetValue(response, "sku") ?? String.Empty;
			// Only the exact text "True" counts as success, because this compares the value's
			// ToString output. The status check below can still force this back to false.
			this.Valid = GetValue(response, "success") == "True";
			this.ExpirationDate = GetDateValue(response, "expires");
			this.Signature = GetValue(response, "signature") ?? String.Empty;
			this.PaymentID = GetValue(response, "payment_id") ?? String.Empty;
			this.ProductName = GetValue(response, "item_name") ?? String.Empty;
			this.CustomerName = GetValue(response, "customer_name") ?? String.Empty;
			this.CustomerEmail = GetValue(response, "customer_email") ?? String.Empty;
			this.RevalidationDays = GetIntValue(response, "revalidation_days", DEFAULT_REVALIDATION_DAYS);
			// LicenseType has to be set before DetermineMaxUsers runs, because the fallback seat
			// count is chosen by license type.
			this.LicenseType = DetermineLicenseType(this.ProductName);
			this.MaxUsers = DetermineMaxUsers(response, "max_users");

			// These statuses always mean not valid, even when the server reported success.
			// Inactive, MaxedOut and Valid leave the success flag as it was.
			switch (this.Status)
			{
				case LicenseStatus.Invalid:
				case LicenseStatus.Revoked:
				case LicenseStatus.Expired:
				case LicenseStatus.WrongProductName:
					this.Valid = false;
					break;
			}

			// validate the license signature with the server's public key.
			ValidateLicenseSignature();
		}

		/// <summary>
		/// The maximum number of web users allowed for the given license.
		/// </summary>
		private int DetermineMaxUsers(dynamic response, string key)
		{
			int max = GetIntValue(response, key);

			// Zero, negative, missing or unparseable values all fall back to the default for the
			// tier. For example, a StandardServer response with no "max_users" gets 250.
			if (max <= 0)
			{
				switch (this.LicenseType)
				{
					case LicenseType.Student:
					case LicenseType.Trial:
					case LicenseType.Beta:
						max = 10;
						break;
					case LicenseType.Server:
						max = 100;
						break;
					case LicenseType.CommunityServer:
						max = 10;
						break;
					case LicenseType.ProfessionalServer:
						max = 100;
						break;
					case LicenseType.EnterpriseServer:
						max = 1000;
						break;
					case LicenseType.CustomServer:
						max = 100;
						break;
					case LicenseType.DataCenterServer:
						max = 10000;
						break;
					case LicenseType.TechnologyPartnerServer:
					case LicenseType.TechnologyPartnerServerAI:
						max = 1000;
						break;
					case LicenseType.ExpressServer:
						max = 100;
						break;
					case LicenseType.StandardServer:
						max = 250;
						break;
					case LicenseType.AdvancedServer:
						max = 1000;
						break;
					case LicenseType.DataCenterT1Server:
						max = 2500;
						break;
					case LicenseType.DataCenterT2Server:
						max = 5000;
						break;
					case LicenseType.DataCenterT3Server:
						max = 10000;
						break;
					// This covers Invalid and every type not listed, including the developer
					// tiers, which get 10 seats.
					default:
						max = 10;
						break;
				}
			}

			return max;
		}

		/// <summary>
		/// Get the value for the given key.
		/// </summary>
		/// <param name="response">Json response</param>
		/// <param name="key">Name of the value to return.</param>
		private string GetValue(dynamic response, string key)
		{
			// A missing key gives an empty string, and so does a null value. The "&#8211;" HTML
			// entity is turned into a plain hyphen, so product names such as "... - 3 Pack" match
			// the constants.
			if (!response.TryGetValue(key, out object value))
				return "";

			return (value?.ToString() ?? "").Replace("&#8211;", "-");
		}

		/// <summary>
		/// Get the value for the given key as a datetime value.
		/// </summary>
		/// <param name="response">Json response</param>
		/// <param name="key">Name of the value to return.</param>
		private DateTime GetDateValue(dynamic response, string key)
		{
			var value = GetValue(response, key);
			// A missing or empty expiry reads as DateTime.MinValue, so it sorts as already past.
			if (String.IsNullOrEmpty(value))
				return DateTime.MinValue;

			// The literal "lifetime" maps to DateTime.MaxValue and never expires.
			if (value == "lifetime")
				return DateTime.MaxValue;

			var date = DateTime.MinValue;
			// The invariant culture is used so that a server date parses the same way on any
			// machine locale.
			if (DateTime.TryParse(value, CultureInfo.InvariantCulture, DateTimeStyles.None, out date))
				return date;

			return DateTime.MinValue;
		}

		/// <summary>
		/// Get the value for the given key as a int value.
		/// </summary>
		/// <param name="response">Json response</param>
		/// <param name="key">Name of the value to return.</param>
		private int GetIntValue(dynamic response, string key, int defaultValue = 0)
		{
			var value = GetValue(response, key);
			// The default only applies when the key is absent or empty. Text that is present but
			// not a number gives 0, not the default.
			if (String.IsNullOrEmpty(value))
				return defaultValue;

			var number = 0;
			if (int.TryParse(value, out number))
				return number;

			return 0;
		}

		/// <summary>
		/// Loads an instance of the LicenseInfo from a file.
		/// </summary>
		/// <param name="path">Path of the file containing the license string.</param>
		/// <returns>A valid LicenseInfo instance or null.</returns>
		public static LicenseInfo ReadFromFile(string path)
		{
			if (path == null)
				throw new ArgumentNullException("path");

			// A missing file gives null instead of throwing. An undecodable file also gives null
			// through FromString.
			if (File.Exists(path))
			{
				LicenseInfo license = FromBas64String(File.ReadAllText(path));
				if (license != null)
					license.FilePath = path;
				return license;
			}
			return null;
		}

		/// <summary>
		/// Saves a LicenseInfo to a file.
		/// </summary>
		/// <param name="license">LicenseInfo instance to store.</param>
		/// <param name="path">Path of the file where to store the license string.</param>
		public static void SaveToFile(LicenseInfo license, string path)
		{
			if (license == null)
				throw new ArgumentNullException("license");

			if (path == null)
				throw new ArgumentNullException("path");

			// FilePath is set before the write, so it points to the path even if the write fails.
			license.FilePath = path;
			File.WriteAllText(path, license.ToBase64String());
		}

		/// <summary>
		/// Checks whether the license signature is valid.
		/// </summary>
		public void ValidateLicenseSignature()
		{

			try
			{
				// The provider is created once for each instance and reused on later checks.
				if (rsa == null)
				{
					rsa = new RSACryptoServiceProvider();
					rsa.FromXmlString(publicKeyXml);
				}

				// The bytes checked here must match what the server signed. OriginalJSON has
				// already been stripped of the signature member, and Encoding.Default is used for
				// every encode and decode of it in this class.
				var signedBytes = Encoding.Default.GetBytes(this.OriginalJSON);
				var signature = Convert.FromBase64String(this.Signature);

				// If verification fails, the record is downgraded to Invalid no matter what status
				// or success flag the response carried.
				var success = rsa.VerifyData(signedBytes, CryptoConfig.MapNameToOID("SHA1"), signature);
				if (!success)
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

		/// <summary>
		/// Determines the final validation status.
		/// A response can be either 'valid', 'expired' or 'invalid'. Eventually other specific statuses can be added for future use.
		/// </summary>
		/// <param name="json">Dynamic object.</param>
		private LicenseStatus DetermineStatus(dynamic json)
		{
			// should never see this in a valid response from a server.
			LicenseStatus status = LicenseStatus.Valid;

			var error = GetValue(json, "error");
			var license = GetValue(json, "license");

			// A non-empty "error" takes precedence over "license". A reply with neither is
			// Invalid.
			if (!String.IsNullOrEmpty(error))
			{
				status = ParseStatus(error);
			}
			else if (!String.IsNullOrEmpty(license))
			{
				status = ParseStatus(license);
			}
			else
			{
				status = LicenseStatus.Invalid;
			}

			return status;
		}

		/// <summary>
		/// Converts the status string received from the license service into a LicenseStatus enum type.
		/// </summary>
		private LicenseStatus ParseStatus(string value)
		{
			// This branch is not reached from DetermineStatus, which only passes non-empty
			// strings.
			if (String.IsNullOrEmpty(value))
				return LicenseStatus.Valid;

			switch (value)
			{
				case "valid":
					return LicenseStatus.Valid;
				case "revoked":
					return LicenseStatus.Revoked;
				case "expired":
					return LicenseStatus.Expired;
				// A disabled licence is treated the same as a revoked one.
				case "disabled":
					return LicenseStatus.Revoked;
				case "inactive":
					return LicenseStatus.Inactive;
				case "no_activations_left":
					return LicenseStatus.MaxedOut;
				case "item_name_mismatch":
					return LicenseStatus.WrongProductName;
				// Any status text not listed here, including a different letter case, maps to
				// Invalid.
				default:
					return LicenseStatus.Invalid;
			}
		}

		/// <summary>
		/// Determine the license type by parsing the license name.
		/// </summary>
		/// <param name="licenseName">The 'item_name' field in the response.</param>
		LicenseType DetermineLicenseType(string licenseName)
		{
			if (String.IsNullOrEmpty(licenseName))
				return LicenseType.Invalid;

			// Matching is exact and case-sensitive on the product name after entity replacement.
			// Any other name maps to Invalid.
			switch (licenseName)
			{
				case LICENSE_SERVER:
					return LicenseType.Server;
				// The embedded product shares the Server type, and so gets its 100-seat default
				// too.
				case LICENSE_SERVER_EMBEDDED:
					return LicenseType.Server;
				case LICENSE_DEVELOPER:
					return LicenseType.Developer;
				case LICENSE_BETA:
					return LicenseType.Beta;
				case LICENSE_TRIAL:
					return LicenseType.Trial;
				case LICENSE_STUDENT:
					return LicenseType.Student;
				case LICENSE_DEVELOPER_PPJ:
					return LicenseType.PPJWebDeveloper;
				case LICENSE_DEVELOPER_COMMUNITY:
					return LicenseType.CommunityDeveloper;
				case LICENSE_DEVELOPER_ENTERPRISE_1:
					return LicenseType.EnterpriseDeveloper;
				case LICENSE_DEVELOPER_ENTERPRISE_3:
					return LicenseType.EnterpriseDeveloper3Pack;
				case LICENSE_DEVELOPER_ENTERPRISE_5:
					return LicenseType.EnterpriseDeveloper5Pack;
				case LICENSE_DEVELOPER_ENTERPRISE_10:
					return LicenseType.EnterpriseDeveloper10Pack;
				case LICENSE_DEVELOPER_PROFESSIONAL_1:
					return LicenseType.ProfessionalDeveloper;
				case LICENSE_DEVELOPER_PROFESSIONAL_3:
					return LicenseType.ProfessionalDeveloper3Pack;
				case LICENSE_DEVELOPER_PROFESSIONAL_5:
					return LicenseType.ProfessionalDeveloper5Pack;
				case LICENSE_DEVELOPER_PROFESSIONAL_10:
					return LicenseType.ProfessionalDeveloper10Pack;
				case LICENSE_SERVER_CUSTOM:
					return LicenseType.CustomServer;
				case LICENSE_SERVER_COMMUNITY:
					return LicenseType.CommunityServer;
				case LICENSE_SERVER_ENTERPRISE:
					return LicenseType.EnterpriseServer;
				case LICENSE_SERVER_DATACENTER:
					return LicenseType.DataCenterServer;
				case LICENSE_SERVER_PROFESSIONAL:
					return LicenseType.ProfessionalServer;
				case LICENSE_TP_SERVER:
					return LicenseType.TechnologyPartnerServer;
				case LICENSE_TP_DESKTOP:
					return LicenseType.TechnologyPartnerDesktop;
				case LICENSE_TP_EMBEDDED:
					return LicenseType.TechnologyPartnerEmbedded;
				case LICENSE_TP_DEVELOPER:
					return LicenseType.TechnologyPartnerDeveloper;
				case LICENSE_TP_SERVER_AI:
					return LicenseType.TechnologyPartnerServerAI;
				case LICENSE_HYBRID:
					return LicenseType.Hybrid;
				case LICENSE_EXPRESS_SERVER:
					return LicenseType.ExpressServer;
				case LICENSE_STANDARD_SERVER:
					return LicenseType.StandardServer;
				case LICENSE_ADVANCED_SERVER:
					return LicenseType.AdvancedServer;
				case LICENSE_DATACENTER_T1_SERVER:
					return LicenseType.DataCenterT1Server;
				case LICENSE_DATACENTER_T2_SERVER:
					return LicenseType.DataCenterT2Server;
				case LICENSE_DATACENTER_T3_SERVER:
					return LicenseType.DataCenterT3Server;
			}

			return LicenseType.Invalid;
		}

		/// <summary>
		/// Returns a string representation of this instance.
		/// </summary>
		public override string ToString()
		{
			// The format is a flat list of name|value pairs that FromString reads back in pairs.
			// Dates are written as ticks so they round-trip without a culture. OriginalJSON is
			// base64 encoded so its own '|' characters cannot break the pairing.
			return
				KEY + SEPARATOR + Key + SEPARATOR +
				SKU_ID + SEPARATOR + SKU + SEPARATOR +
				VALID_ID + SEPARATOR + Valid + SEPARATOR +
				STATUS_ID + SEPARATOR + Status + SEPARATOR +
				MAXUSERS_ID + SEPARATOR + MaxUsers + SEPARATOR +
				PAYMENTID_ID + SEPARATOR + PaymentID + SEPARATOR +
				SIGNATURE_ID + SEPARATOR + Signature + SEPARATOR +
				MACHINENAME_ID + SEPARATOR + MachineName + SEPARATOR +
				PRODUCTNAME_ID + SEPARATOR + ProductName + SEPARATOR +
				CUSTOMERNAME_ID + SEPARATOR + CustomerName + SEPARATOR +
				CUSTOMEREMAIL_ID + SEPARATOR + CustomerEmail + SEPARATOR +
				EXCEPTION_ID + SEPARATOR + LastException + SEPARATOR +
				REVALIDATIONDAYS_ID + SEPARATOR + RevalidationDays + SEPARATOR +
				VALIDATEDON_ID + SEPARATOR + LastValidated.Ticks + SEPARATOR +
				EXPIRATIONDATE_ID + SEPARATOR + ExpirationDate.Ticks + SEPARATOR +
				ORIGINAL_JSON + SEPARATOR + Convert.ToBase64String(Encoding.Default.GetBytes(OriginalJSON));
		}

		/// <summary>
		/// Parses a string representation of this instance.
		/// </summary>
		static LicenseInfo FromString(string text)
		{
			// Null or empty text gives null rather than an empty instance.
			if (!String.IsNullOrEmpty(text))
			{
				try
				{
					var values = text.Split(SEPARATOR_CHAR);
					// A single entry with no separator cannot hold a pair, so it gives null.
					if (values.Length > 1)
					{
						var license = new LicenseInfo();
						license.IsEmpty = false;

						// Entries are read in name/value pairs. A '|' inside any value other than
						// OriginalJSON shifts every later pair. An odd number of entries throws on
						// values[i + 1], which the catch below turns into a null result.
						for (int i = 0, l = values.Length; i < l; i += 2)
						{
							var name = values[i];
							var value = values[i + 1];
							switch (name)
							{
								case KEY:
									license.Key = value;
									break;
								case SKU_ID:
									license.SKU = value;
									break;
								case PAYMENTID_ID:
									license.PaymentID = value;
									break;
								case SIGNATURE_ID:
									license.Signature = value;
									break;
								case MACHINENAME_ID:
									license.MachineName = value;
									break;
								case PRODUCTNAME_ID:
									license.ProductName = value;
									break;
								case CUSTOMERNAME_ID:
									license.CustomerName = value;
									break;
								case CUSTOMEREMAIL_ID:
									license.CustomerEmail = value;
									break;
								case MAXUSERS_ID:
									// Parse failures in these numeric, boolean and enum fields
									// also fall into the catch, so one bad field makes the whole
									// file load as null.
									license.MaxUsers = Int32.Parse(value);
									break;
								case EXCEPTION_ID:
									license.LastException = value;
									break;
								case VALID_ID:
									license.Valid = Convert.ToBoolean(value);
									break;
								case VALIDATEDON_ID:
									license.LastValidated = new DateTime(Int64.Parse(value));
									break;
								case EXPIRATIONDATE_ID:
									license.ExpirationDate = new DateTime(Int64.Parse(value));
									break;
								case REVALIDATIONDAYS_ID:
									license.RevalidationDays = Int32.Parse(value);
									break;
								case STATUS_ID:
									license.Status = (LicenseStatus)Enum.Parse(typeof(LicenseStatus), value);
									break;
								case ORIGINAL_JSON:
									license.OriginalJSON = Encoding.Default.GetString(Convert.FromBase64String(value));
									break;
							}
						}

						// the entitlements are taken from the signed server response.
						if (!String.IsNullOrEmpty(license.OriginalJSON))
						{
							var response = WisejSerializer.Parse(license.OriginalJSON);

							license.SKU = license.GetValue(response, "sku") ?? String.Empty;
							license.PaymentID = license.GetValue(response, "payment_id") ?? String.Empty;
							license.ProductName = license.GetValue(response, "item_name") ?? String.Empty;
							license.CustomerName = license.GetValue(response, "customer_name") ?? String.Empty;
							license.CustomerEmail = license.GetValue(response, "customer_email") ?? String.Empty;
							license.ExpirationDate = license.GetDateValue(response, "expires");
							license.RevalidationDays = license.GetIntValue(response, "revalidation_days", DEFAULT_REVALIDATION_DAYS);
							license.LicenseType = license.DetermineLicenseType(license.ProductName);
							license.MaxUsers = license.DetermineMaxUsers(response, "max_users");

							// The status saved in the file is kept when the stored response reads
							// as Valid. Any other status parsed from the response replaces it.
							LicenseStatus status = license.DetermineStatus(response);
							if (status != LicenseStatus.Valid)
								license.Status = status;

							// A stored Valid flag can only be cleared here, never set. It stays
							// true only if the file said true and the response's "success" is
							// "True".
							string success = license.GetValue(response, "success");
							if (success != "True")
								license.Valid = false;

							switch (status)
							{
								case LicenseStatus.Invalid:
								case LicenseStatus.Revoked:
								case LicenseStatus.Expired:
								case LicenseStatus.WrongProductName:
									license.Valid = false;
									break;
							}
						}

						// This runs again so that LicenseType is set even when no response was
						// stored and ProductName came from the file.
						license.LicenseType = license.DetermineLicenseType(license.ProductName);
						// The signature is checked last, after all fields are restored. This lets
						// it override Valid and Status whatever the file or the response said.
						license.ValidateLicenseSignature();

						return license;
					}
				}
				catch
				{ }
			}
			return null;
		}

		/// <summary>
		/// Returns a base64 encoded string of the serialized content of this instance.
		/// </summary>
		internal string ToBase64String()
		{
			return Convert.ToBase64String(Encoding.Default.GetBytes(ToString()));
		}

		/// <summary>
		/// Returns a Licens instance from a base64 encoded string of the serialized content.
		/// </summary>
		internal static LicenseInfo FromBas64String(string base64)
		{
			// A malformed base64 string is not caught here. Convert.FromBase64String throws
			// FormatException to the caller.
			if (String.IsNullOrEmpty(base64))
				return null;

			return FromString(Encoding.Default.GetString(Convert.FromBase64String(base64)));
		}

		/// <summary>
		/// Gets if the license allows using the premium/additional extensions.
		/// </summary>
		internal static bool IsPremiumExtensions(LicenseType licenseType)
		{
			// Community, Trial, Student, Beta, Hybrid, Express, PPJ and the AI and desktop partner
			// types fall to the default and return false.
			switch (licenseType)
			{
				case LicenseType.Developer:
				case LicenseType.Server:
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

		internal static bool IsServer(LicenseType licenseType)
		{
			switch (licenseType)
			{
				case LicenseType.Server:
				case LicenseType.CommunityServer:
				case LicenseType.ProfessionalServer:
				case LicenseType.EnterpriseServer:
				case LicenseType.DataCenterServer:
				case LicenseType.CustomServer:
				case LicenseType.TechnologyPartnerServer:
				case LicenseType.TechnologyPartnerServerAI:
				case LicenseType.TechnologyPartnerEmbedded:
				case LicenseType.TechnologyPartnerDesktop:
				case LicenseType.ExpressServer:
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

		internal static bool IsProfessionalDeveloper(LicenseType licenseType)
		{
			switch (licenseType)
			{
				case LicenseType.Developer:
				case LicenseType.ProfessionalDeveloper:
				case LicenseType.ProfessionalDeveloper3Pack:
				case LicenseType.ProfessionalDeveloper5Pack:
				case LicenseType.ProfessionalDeveloper10Pack:
					return true;
				default:
					return false;
			}
		}

		internal static bool IsEnterpriseDeveloper(LicenseType licenseType)
		{
			switch (licenseType)
			{
				case LicenseType.EnterpriseDeveloper:
				case LicenseType.EnterpriseDeveloper3Pack:
				case LicenseType.EnterpriseDeveloper5Pack:
				case LicenseType.EnterpriseDeveloper10Pack:
					return true;
				default:
					return false;
			}
		}

		internal string GetSlug()
		{
			switch (this.LicenseType)
			{
				case LicenseType.Developer:
					return "dev";
				case LicenseType.ProfessionalDeveloper:
					return "dev-pro-1";
				case LicenseType.ProfessionalDeveloper3Pack:
					return "dev-pro-3";
				case LicenseType.ProfessionalDeveloper5Pack:
					return "dev-pro-5";
				case LicenseType.ProfessionalDeveloper10Pack:
					return "dev-pro-10";
				case LicenseType.EnterpriseDeveloper:
					return "dev-ent-1";
				case LicenseType.EnterpriseDeveloper3Pack:
					return "dev-ent-3";
				case LicenseType.EnterpriseDeveloper5Pack:
					return "dev-ent-5";
				case LicenseType.EnterpriseDeveloper10Pack:
					return "dev-ent-10";
			}

			// Only the developer tiers have a slug. Every other type gives an empty string.
			return "";
		}

		/// <summary>
		/// Gets the license key.
		/// </summary>
		public override string LicenseKey => this.Key;

		public override void Dispose()
		{
		}

		#region Fields

		const char SEPARATOR_CHAR = '|';
		const string SEPARATOR = "|";
		const string SIGNATURE_SEPARATOR = ",\"signature\":";

		const string KEY = "Key";
		const string SKU_ID = "SKU";
		const string VALID_ID = "Valid";
		const string STATUS_ID = "Status";
		const string MAXUSERS_ID = "MaxUsers";
		const string PAYMENTID_ID = "PaymentId";
		const string SIGNATURE_ID = "Signature";
		const string MACHINENAME_ID = "MachineName";
		const string PRODUCTNAME_ID = "ProductName";
		const string CUSTOMERNAME_ID = "CustomerName";
		const string CUSTOMEREMAIL_ID = "CustomerEmail";
		const string EXCEPTION_ID = "LastException";
		const string REVALIDATIONDAYS_ID = "RevalidationDays";
		const string VALIDATEDON_ID = "LastValidated";
		const string EXPIRATIONDATE_ID = "ExpirationDate";
		const string ORIGINAL_JSON = "OriginalJSON";

		const string LICENSE_SERVER = "Wisej Web Server License";
		const string LICENSE_SERVER_EMBEDDED = "Wisej Web Embedded License";
		const string LICENSE_DEVELOPER = "Wisej Web Developer License";
		const string LICENSE_BETA = "Wisej Beta License";
		const string LICENSE_TRIAL = "Wisej Trial License";
		const string LICENSE_STUDENT = "Wisej Student License";
		const string LICENSE_DEVELOPER_PPJ = "Wisej Developer PPJ License";
		const string LICENSE_DEVELOPER_COMMUNITY = "Wisej Developer Community License";
		const string LICENSE_DEVELOPER_ENTERPRISE_1 = "Wisej Developer Enterprise License";
		const string LICENSE_DEVELOPER_ENTERPRISE_3 = "Wisej Developer Enterprise License - 3 Pack";
		const string LICENSE_DEVELOPER_ENTERPRISE_5 = "Wisej Developer Enterprise License - 5 Pack";
		const string LICENSE_DEVELOPER_ENTERPRISE_10 = "Wisej Developer Enterprise License - 10 Pack";
		const string LICENSE_DEVELOPER_PROFESSIONAL_1 = "Wisej Developer Professional License";
		const string LICENSE_DEVELOPER_PROFESSIONAL_3 = "Wisej Developer Professional License - 3 Pack";
		const string LICENSE_DEVELOPER_PROFESSIONAL_5 = "Wisej Developer Professional License - 5 Pack";
		const string LICENSE_DEVELOPER_PROFESSIONAL_10 = "Wisej Developer Professional License - 10 Pack";
		const string LICENSE_SERVER_CUSTOM = "Wisej Server Custom License";
		const string LICENSE_SERVER_COMMUNITY = "Wisej Server Community License";
		const string LICENSE_SERVER_ENTERPRISE = "Wisej Server Enterprise License";
		const string LICENSE_SERVER_DATACENTER = "Wisej Server DataCenter License";
		const string LICENSE_SERVER_PROFESSIONAL = "Wisej Server Professional License";
		const string LICENSE_TP_SERVER = "Wisej TP Server License";
		const string LICENSE_TP_DESKTOP = "Wisej TP Desktop License";
		const string LICENSE_TP_EMBEDDED = "Wisej TP Embedded License";
		const string LICENSE_TP_DEVELOPER = "Wisej TP Developer License";
		const string LICENSE_TP_SERVER_AI = "Wisej TP Server AI License";
		const string LICENSE_HYBRID = "Wisej Hybrid License";
		const string LICENSE_EXPRESS_SERVER = "Wisej Server Express License";
		const string LICENSE_STANDARD_SERVER = "Wisej Server Standard License";
		const string LICENSE_ADVANCED_SERVER = "Wisej Server Advanced License";
		const string LICENSE_DATACENTER_T1_SERVER = "Wisej Server DataCenterT1 License";
		const string LICENSE_DATACENTER_T2_SERVER = "Wisej Server DataCenterT2 License";
		const string LICENSE_DATACENTER_T3_SERVER = "Wisej Server DataCenterT3 License";

		static string publicKeyXml = "<RSAKeyValue><Modulus>sz7+fe3dbPpWNy+JICYL8KySOJWBqsdVSywdByjtZKW0qEyd4wNTloAjc+Y4dl4vTxCnj5FqZvzXb10o6XaU/POqZfT1tEuLL90MuoYJFdHzWR7Tt1Xhrb6/CzAuub6d3eBEg8hRWLVYy+t2UX9Kb4wcGYbRxFlZ66O1+mqhIoMz7UNsJbgOb4ZkbooLczikcwcTn0+vz6qteqKYndMEARdNjZ5nxxkmet0rdTBPUG1byS+DUYx1hXcXPufm+NryqsMaY2Wi+LN7EUSMHWe+WyqxEaV/SLgboHR8tpXJz5V7tI0CKPtXSkch0pMnDJP31I7Jc21BQscRMGylRWEYGmv4E6l4UY4jdT7jQ+043zhG89aeaAK3nT9O/B/b3pg+cSdXiiVta/xROIjRU5e4FL2i5rPmh7pWjHZoY0mKvax8Lzi/9y7kRvVL7wtCwBC28hx20uaprxdbC+9XASjlrjTgmyL2w3H/xtyEu4rNxJST8mIXAQND66QGArc4ipEAYlgFFhy5a8KUKGbIvIfuBRR6l6DZnlyh9+zyt0xoFnFqvYQsJzsRI4Iv0g0LdRvJm8EkebFW3Ib3ohBPQHCtgNsk9RLWe015JUNPhaB+HEDiHy28TQQgM5iBGiYRYnGjcwJkAQpp6RjMVwhmzPQV635V5xOKrKoAP7w7epxW4f0=</Modulus><Exponent>AQAB</Exponent></RSAKeyValue>";

		string _originalJSON;
		RSACryptoServiceProvider rsa;
		#endregion
	}
}
