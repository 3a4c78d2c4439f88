/*
 * Holds a product license parsed from a JSON activation response and checks it against an RSA
 * signature made with an embedded public key. LoadResponse copies fields from the JSON, works out
 * status and license type, then verifies the signature. Any failed check forces Valid to false and
 * Status to Invalid. The object is saved as Base64 of a pipe-delimited key/value string and read
 * back through FromBas64String, which runs the same signature check against the stored signed
 * JSON.
 */
using Microsoft.CSharp.RuntimeBinder;
using System;
using System.Globalization;
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace Wisej.Core.License
{
	internal class LicenseInfo
	{
		#region Constructor


		/// <summary>
		/// Used only by FromString, which fills the properties from a stored string, so a restored
		/// license starts out not valid.
		/// </summary>
		private LicenseInfo()
		{
			Valid = false;
			this.Status = LicenseStatus.Invalid;
		}

		public LicenseInfo(string key, string json)
		{
			this.Key = key;
			this.Valid = false;
			this.Status = LicenseStatus.Invalid;

			// A null json leaves only the key set; an empty string reaches LoadResponse and throws
			// ArgumentNullException.
			if (json != null)
				this.LoadResponse(json);
		}

		#endregion

		#region Fields

		private string _originalJSON;

		#endregion

		#region Properties

		public string Key { get; private set; }
		public bool Valid { get; set; }
		public LicenseStatus Status { get; set; }
		public DateTime ExpirationDate { get; set; }
		public int MaxUsers { get; private set; }
		public string PaymentID { get; private set; }
		public string CustomerEmail { get; private set; }
		public string CustomerName { get; private set; }
		public string MAC { get; private set; }
		public string ProductName { get; private set; }
		public string SKU { get; private set; }
		public string Signature { get; private set; }
		public LicenseType LicenseType { get; private set; }
		public bool IsTrial
		{
			get { return this.LicenseType == LicenseType.Trial; }
		}

		public bool IsBeta
		{
			get { return this.LicenseType == LicenseType.Beta; }
		}

		public string FilePath { get; internal set; }
		public string LastException { get; internal set; }
		public string OriginalJSON
		{
			get
			{
				return _originalJSON != null ? _originalJSON : "";
			}
			private set
			{
				// The signed payload is the JSON without its signature, so the text from
				// ",\"signature\":" onward is cut and the brace is closed again, e.g.
				// {"license":"valid","signature":"abc"} becomes {"license":"valid"}; anything
				// after the signature is dropped too.
				var idx = value.IndexOf(",\"signature\":");
				if (idx > -1)
					value = value.Substring(0, idx) + "}";
				_originalJSON = value;
			}
		}

		#endregion

		#region Methods

		public void LoadResponse(string json)
		{
			if (String.IsNullOrEmpty(json))
				throw new ArgumentNullException("json");

			var info = WisejSerializer.Parse(json);

			// When the response has no mac, the MAC already held is kept instead of being cleared.
			this.MAC = GetValue(info, "mac") ?? this.MAC;
			this.SKU = GetValue(info, "sku") ?? string.Empty;
			this.Valid = GetValue(info, "license") == "valid";
			this.PaymentID = GetValue(info, "payment_id") ?? string.Empty;
			this.ProductName = GetValue(info, "item_name") ?? string.Empty;
			this.CustomerName = GetValue(info, "customer_name") ?? string.Empty;
			this.CustomerEmail = GetValue(info, "customer_email") ?? string.Empty;
			// Must be set before ValidateLicenseSignature, which verifies against this stripped
			// text.
			this.OriginalJSON = json;
			this.Signature = GetValue(info, "signature") ?? string.Empty;
			this.ExpirationDate = GetDateValue(info, "expires");
			this.MaxUsers = GetIntValue(info, "max_users");
			// DetermineStatus reads this.Valid, so it has to run after Valid is assigned.
			this.Status = DetermineStatus(info);
			this.LicenseType = DetermineLicenseType(this.ProductName);

			this.ValidateLicenseSignature();
		}

		private string GetValue(dynamic json, string key)
		{
			// Reads through the parsed object's indexer, so a missing key comes back as null as
			// long as the indexer returns null.
			object value = json[key];
			return value != null ? value.ToString() : null;
		}

		private DateTime GetDateValue(dynamic json, string key)
		{
			string value = GetValue(json, key);
			if (String.IsNullOrEmpty(value))
				return DateTime.MinValue;

			if (value == "lifetime")
				return DateTime.MaxValue;

			var date = DateTime.MinValue;
			DateTime.TryParse(value, CultureInfo.InvariantCulture, DateTimeStyles.None, out date);

			return date;
		}

		private int GetIntValue(dynamic json, string key)
		{
			string value = GetValue(json, key);
			if (String.IsNullOrEmpty(value))
				return 0;

			var intValue = 0;
			// A value that fails to parse or overflows int yields 0, the same as a missing one.
			int.TryParse(value, out intValue);

			return intValue;
		}

		public static LicenseInfo ReadFromFile(string path)
		{
			if (path == null)
				throw new ArgumentNullException("path");

			// A missing file returns null rather than throwing.
			if (File.Exists(path))
			{
				var info = FromBas64String(File.ReadAllText(path));
				info.FilePath = path;
				return info;
			}
			return null;
		}

		public static void SaveToFile(LicenseInfo license, string path)
		{
			if (license == null)
				throw new ArgumentNullException("license");
			if (path == null)
				throw new ArgumentNullException("path");
			File.WriteAllText(path, license.ToBase64String());
		}

		#endregion


		#region Helpers


		const string publicKeyXml = "<RSAKeyValue><Modulus>sz7+fe3dbPpWNy+JICYL8KySOJWBqsdVSywdByjtZKW0qEyd4wNTloAjc+Y4dl4vTxCnj5FqZvzXb10o6XaU/POqZfT1tEuLL90MuoYJFdHzWR7Tt1Xhrb6/CzAuub6d3eBEg8hRWLVYy+t2UX9Kb4wcGYbRxFlZ66O1+mqhIoMz7UNsJbgOb4ZkbooLczikcwcTn0+vz6qteqKYndMEARdNjZ5nxxkmet0rdTBPUG1byS+DUYx1hXcXPufm+NryqsMaY2Wi+LN7EUSMHWe+WyqxEaV/SLgboHR8tpXJz5V7tI0CKPtXSkch0pMnDJP31I7Jc21BQscRMGylRWEYGmv4E6l4UY4jdT7jQ+043zhG89aeaAK3nT9O/B/b3pg+cSdXiiVta/xROIjRU5e4FL2i5rPmh7pWjHZoY0mKvax8Lzi/9y7kRvVL7wtCwBC28hx20uaprxdbC+9XASjlrjTgmyL2w3H/xtyEu4rNxJST8mIXAQND66QGArc4ipEAYlgFFhy5a8KUKGbIvIfuBRR6l6DZnlyh9+zyt0xoFnFqvYQsJzsRI4Iv0g0LdRvJm8EkebFW3Ib3ohBPQHCtgNsk9RLWe015JUNPhaB+HEDiHy28TQQgM5iBGiYRYnGjcwJkAQpp6RjMVwhmzPQV635V5xOKrKoAP7w7epxW4f0=</Modulus><Exponent>AQAB</Exponent></RSAKeyValue>";

		private void ValidateLicenseSignature()
		{
			var status = false;
			try
			{
				// verify the json signature.
				var csp = new RSACryptoServiceProvider();
				csp.FromXmlString(publicKeyXml);
				var data = Encoding.Default.GetBytes(this.OriginalJSON);
				var signature = Convert.FromBase64String(this.Signature);
				// The signature covers the default-encoded bytes of the stripped JSON with a SHA-1
				// digest, so the encoding used here must match the one used when signing.
				status = csp.VerifyData(data, CryptoConfig.MapNameToOID("SHA1"), signature);

				if (status)
				{
					// After the signature passes, each loaded property is compared with the signed
					// JSON, so a value taken from outside the signed part or edited in a saved
					// file makes the license invalid.
					dynamic json = WisejSerializer.Parse(this.OriginalJSON);

					status &= this.MAC == (GetValue(json, "mac") ?? this.MAC);
					status &= this.ExpirationDate == GetDateValue(json, "expires");
					status &= this.ProductName == (GetValue(json, "item_name") ?? string.Empty);
					status &= this.SKU == (GetValue(json, "sku") ?? string.Empty);
					status &= this.MaxUsers == GetIntValue(json, "max_users");
					// Valid and Status are only checked one way: an invalid or non-valid status is
					// accepted, but a claim of valid has to be backed by the signed data.
					status &= !this.Valid || GetValue(json, "license") == "valid";
					status &= this.Status != LicenseStatus.Valid || DetermineStatus(json) == LicenseStatus.Valid;
				}
			}
			catch (Exception ex)
			{
				// Bad Base64, a bad key or a parse error is logged and leaves status false, which
				// marks the license invalid.
				LogManager.Log(ex);
			}

			if (!status)
			{
				this.Valid = false;
				this.Status = LicenseStatus.Invalid;
				return;
			}
		}

		private LicenseStatus DetermineStatus(dynamic json)
		{
			// Starts from Valid, then an error code overrides it and a license value of "disabled"
			// or "expired" overrides that. For example, error "revoked" with license "expired"
			// gives Expired, and an unknown error gives Invalid.
			var status = this.Valid ? LicenseStatus.Valid : LicenseStatus.Invalid;
			string error = GetValue(json, "error");
			string licenseStatus = GetValue(json, "license");

			if (!String.IsNullOrEmpty(error))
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
					default:
						status = LicenseStatus.Invalid;
						break;
				}
			}

			if (!String.IsNullOrEmpty(licenseStatus))
			{
				switch (licenseStatus)
				{
					case "disabled":
						status = LicenseStatus.Revoked;
						break;
					case "expired":
						status = LicenseStatus.Expired;
						break;
				}
			}

			return status;
		}

		private LicenseType DetermineLicenseType(string licenseName)
		{
			if (String.IsNullOrEmpty(licenseName))
				return LicenseType.Invalid;

			// Names must match exactly, including case; any other name, or an empty one, gives
			// Invalid.
			switch (licenseName)
			{
				case "Wisej Beta License":
					return LicenseType.Beta;

				case "Wisej Trial License":
					return LicenseType.Trial;

				case "Wisej TP Server License":
				case "Wisej Web Server License":
					return LicenseType.Server;

				case "Wisej TP Embedded License":
				case "Wisej Web Embedded License":
					return LicenseType.Server;

				case "Wisej TP Developer License":
				case "Wisej Web Developer License":
					return LicenseType.Developer;

				default:
					return LicenseType.Invalid;
			}
		}

		public override string ToString()
		{
			// Writes alternating name and value fields separated by '|'. The date is stored as
			// ticks so it round-trips exactly, and OriginalJSON is Base64-encoded so its
			// characters cannot break the split.
			return "Key" + "|" + this.Key + "|" +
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
					"ExpirationDate" + "|" + this.ExpirationDate.Ticks + "|"
					+ "OriginalJSON" + "|" + Convert.ToBase64String(Encoding.Default.GetBytes(this.OriginalJSON));
		}

		private static LicenseInfo FromString(string text)
		{
			if (!String.IsNullOrEmpty(text))
			{
				try
				{
					var values = text.Split('|');
					if (values.Length > 1)
					{
						LicenseInfo license = new LicenseInfo();
						// Reads pairs at even indexes. An odd field count throws on values[i + 1],
						// and the catch turns that, like any parse error, into a null result.
						for (int i = 0, len = values.Length; i < len; i += 2)
						{
							var key = values[i];
							var value = values[i + 1];

							// Unknown names are ignored, and a missing name leaves that property
							// at its default.
							switch (key)
							{
								case "Key":
									license.Key = value;
									break;
								case "MAC":
									license.MAC = value;
									break;
								case "SKU":
									license.SKU = value;
									break;
								case "PaymentId":
									license.PaymentID = value;
									break;
								case "Signature":
									license.Signature = value;
									break;
								case "ProductName":
									license.ProductName = value;
									break;
								case "CustomerName":
									license.CustomerName = value;
									break;
								case "CustomerEmail":
									license.CustomerEmail = value;
									break;
								case "MaxUsers":
									license.MaxUsers = int.Parse(value);
									break;
								case "LastException":
									license.LastException = value;
									break;
								case "Valid":
									license.Valid = Convert.ToBoolean(value);
									break;
								case "ExpirationDate":
									license.ExpirationDate = new DateTime(long.Parse(value));
									break;
								case "Status":
									license.Status = (LicenseStatus)Enum.Parse(typeof(LicenseStatus), value);
									break;
								case "OriginalJSON":
									// Going through the OriginalJSON setter again strips a
									// signature if one is present.
									license.OriginalJSON = Encoding.Default.GetString(Convert.FromBase64String(value));
									break;
							}
						}

						// LicenseType is not stored; it is derived again from ProductName.
						license.LicenseType = license.DetermineLicenseType(license.ProductName);

						return license;
					}
				}
				catch { }
			}
			return null;
		}

		internal string ToBase64String()
		{
			return Convert.ToBase64String(Encoding.Default.GetBytes(this.ToString()));
		}

		internal static LicenseInfo FromBas64String(string base64)
		{
			// An empty input returns null before any decoding.
			if (String.IsNullOrEmpty(base64))
				return null;

			var license = FromString(Encoding.Default.GetString(Convert.FromBase64String(base64)));

			// Re-verifies the restored fields, so a tampered file is loaded with Valid false and
			// Status Invalid.
			license.ValidateLicenseSignature();

			return license;
		}

		#endregion
	}
}
