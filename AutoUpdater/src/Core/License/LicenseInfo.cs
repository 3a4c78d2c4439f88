/*
 * Builds a license record from a JSON response or from a cached, base64-encoded pipe-delimited
 * string, and checks it against an RSA signature made with a matching private key. LoadResponse
 * reads each field through the GetValue helpers and derives Status and LicenseType. It then keeps
 * the JSON without its signature and verifies it. FromBas64String decodes text produced by
 * ToBase64String and runs the same check through FromString. A failed check always leaves Valid
 * false and Status Invalid, whatever the fields said.
 */
using System;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Text;
using System.Web.Script.Serialization;
using System.Linq;

namespace Wisej.Core.License {

	internal class LicenseInfo {

		/// <summary>
		/// Every instance starts out invalid, so it becomes valid only after data is loaded and the
		/// signature check passes.
		/// </summary>
		private LicenseInfo() {
			this.Valid = false;
			this.Status = LicenseStatus.Invalid;
		}

		public void LoadResponse(string json) {

			if (string.IsNullOrEmpty(json))
				throw new ArgumentNullException("json");

			var serializer = new JavaScriptSerializer();
			// For a JSON object this yields a Dictionary<string, object>, which is the shape
			// GetValue expects.
			var license = serializer.Deserialize<dynamic>(json);

			// A missing "mac" key keeps the current MAC instead of clearing it, and the signature
			// check applies the same fallback so both sides agree.
			this.MAC = GetValue(license, "mac") ?? this.MAC;
			this.SKU = GetValue(license, "sku") ?? string.Empty;

			// Only the exact text "valid" counts; a missing key gives null, which compares false.
			this.Valid = GetValue(license, "license") == "valid";
			this.PaymentID = GetValue(license, "payment_id") ?? string.Empty;
			this.ProductName = GetValue(license, "item_name") ?? string.Empty;
			this.CustomerName = GetValue(license, "customer_name") ?? string.Empty;
			this.CustomerEmail = GetValue(license, "customer_email") ?? string.Empty;

			// OriginalJSON must be set before ValidateLicenseSignature runs, because its setter
			// rebuilds the text that was signed.
			this.OriginalJSON = json;
			this.Signature = GetValue(license, "signature") ?? string.Empty;

			this.ExpirationDate = GetDateValue(license, "expires");

			this.MaxUsers = GetIntValue(license, "max_users");

			// DetermineStatus reads Valid and ExpirationDate, so it has to run after both are
			// assigned.
			this.Status = DetermineStatus(license);
			this.LicenseType = this.DetermineLicenseType(this.ProductName);

			// validate the license calculating the hash with the public
			// key signed with the private key.
			// this is used to validate a cached response only and it's needed 
			// for clients that validate without internet connection.
			this.ValidateLicenseSignature();
		}

		/// <summary>
		/// An absent key returns null, while a present key with a null value returns "", so callers
		/// can use ?? to default only missing keys.
		/// </summary>
		private string GetValue(Dictionary<string, object> json, string key) {
			object value;
			if (json.TryGetValue(key, out value) == false)
				return null;

			return value?.ToString() ?? "";
		}

		/// <summary>
		/// Missing or empty text gives DateTime.MinValue, which DetermineStatus treats as already
		/// expired, and "lifetime" gives MaxValue, which never expires. Text that fails to parse
		/// also ends as MinValue, because TryParse sets the result to its default on failure.
		/// </summary>
		private DateTime GetDateValue(dynamic json, string key) {
			var value = (string)GetValue(json, key);
			if (string.IsNullOrEmpty(value))
				return DateTime.MinValue;

			if (value == "lifetime")
				return DateTime.MaxValue;

			DateTime result = DateTime.MinValue;
			DateTime.TryParse(value, System.Globalization.CultureInfo.InvariantCulture, System.Globalization.DateTimeStyles.None, out result);

			return result;
		}

		/// <summary>
		/// A missing, empty or non-numeric value becomes 0.
		/// </summary>
		private int GetIntValue(dynamic json, string key) {
			var value = (string)GetValue(json, key);
			if (string.IsNullOrEmpty(value))
				return 0;

			var result = 0;
			int.TryParse(value, out result);
			return result;
		}

		public string Key {
			get; private set;
		}

		public bool Valid {
			get; set;
		}

		public LicenseStatus Status {
			get; set;
		}

		public DateTime ExpirationDate {
			get; set;
		}

		public int MaxUsers {
			get; private set;
		}

		public string PaymentID {
			get; private set;
		}

		public string CustomerEmail {
			get; private set;
		}

		public string CustomerName {
			get; private set;
		}

		public string MAC {
			get; private set;
		}

		public string ProductName {
			get; private set;
		}

		public string SKU {
			get; private set;
		}

		public string Signature {
			get; private set;
		}

		public LicenseType LicenseType {
			get; private set;
		}

		public bool IsTrial {
			get { return this.LicenseType == LicenseType.Trial; }
		}

		public bool IsBeta {
			get { return this.LicenseType == LicenseType.Beta; }
		}

		private string _originalJSON;
		public string OriginalJSON {
			get { return _originalJSON ?? ""; }
			// Cuts the text at the first ",\"signature\":" and closes the object, so
			// {"a":"1","signature":"xyz"} becomes {"a":"1"}. This reproduces the signed form only
			// when signature is the last member.
			private set {
				// remove the signature section from the cached json.
				var signaturePosition = value.IndexOf(",\"signature\":");
				if (signaturePosition > -1)
					value = value.Substring(0, signaturePosition) + "}";

				_originalJSON = value;
			}
		}

		/// <summary>
		/// Validate the signature of the license to make sure that it has been created by the 
		/// corresponding private key and not tampered by the user.
		/// </summary>
		private void ValidateLicenseSignature() {

			var valid = false;

			try {
				// The key XML holds only a modulus and exponent, so it can verify signatures but
				// not create them.
				var rsaCSP = new RSACryptoServiceProvider();
				rsaCSP.FromXmlString(publicKeyXml);

				// decode the signature.
				var data = Encoding.Default.GetBytes(this.OriginalJSON);
				// The signature is base64 and is checked against the SHA1 hash of the
				// Encoding.Default bytes of the stripped JSON.
				var signature = Convert.FromBase64String(this.Signature);

				// validate the data
				valid = rsaCSP.VerifyData(data, CryptoConfig.MapNameToOID("SHA1"), signature);

				// check if the license data has been modified.
				if (valid) {
					// Once the signature matches, each field is read again from the signed JSON
					// with the same defaults LoadResponse used and compared with the current
					// property. A field that differs, such as one restored from the cache string,
					// clears validity.
					var serializer = new JavaScriptSerializer();
					var license = serializer.Deserialize<dynamic>(this.OriginalJSON);

					valid &= MAC == (GetValue(license, "mac") ?? MAC);
					valid &= this.ExpirationDate == GetDateValue(license, "expires");
					valid &= ProductName == (GetValue(license, "item_name") ?? string.Empty);
					valid &= this.Valid == (GetValue(license, "license") == "valid");
					valid &= this.MaxUsers == GetIntValue(license, "max_users");
					valid &= SKU == (GetValue(license, "sku") ?? string.Empty);
					valid &= PaymentID == (GetValue(license, "payment_id") ?? string.Empty);
					valid &= CustomerName == (GetValue(license, "customer_name") ?? string.Empty);
					valid &= CustomerEmail == (GetValue(license, "customer_email") ?? string.Empty);

					// the status is determined by the signed data.
					if (valid)
						this.Status = DetermineStatus(license);
				}
			} catch {
				// Any exception here counts as a failed check, for example bad base64 in the
				// signature, malformed JSON or a key that fails to load.
				valid = false;
			}

			if (!valid) {
				this.Valid = false;
				this.Status = LicenseStatus.Invalid;
			}
		}

		private LicenseStatus DetermineStatus(dynamic json) {
			// The result starts from Valid, and an "error" code overrides it, with unknown codes
			// giving Invalid. A "license" value of disabled, expired or inactive then overrides
			// both. A result that is still Valid becomes Expired when ExpirationDate is past, so a
			// license with no "expires" key ends as Expired.
			var result = this.Valid ? LicenseStatus.Valid : LicenseStatus.Invalid;
			var error = (string)GetValue(json, "error");
			var status = (string)GetValue(json, "license");

			if (!string.IsNullOrEmpty(error)) {
				switch (error) {
					case "revoked":
						result = LicenseStatus.Revoked;
						break;

					case "expired":
						result = LicenseStatus.Expired;
						break;

					case "no_activations_left":
						result = LicenseStatus.MaxedOut;
						break;

					case "item_name_mismatch":
						result = LicenseStatus.WrongProductName;
						break;

					default:
						result = LicenseStatus.Invalid;
						break;
				}
			}

			// check the license renewal status.
			if (!string.IsNullOrEmpty(status)) {
				switch (status) {
					case "disabled":
						result = LicenseStatus.Revoked;
						break;

					case "expired":
						result = LicenseStatus.Expired;
						break;

					case "inactive":
						result = LicenseStatus.Inactive;
						break;
				}
			}

			if (result == LicenseStatus.Valid) {
				if (this.ExpirationDate < DateTime.Now)
					result = LicenseStatus.Expired;
			}

			return result;
		}

		private LicenseType DetermineLicenseType(string licenseName) {
			// Names are matched exactly and with case; any other name maps to Invalid.
			if (string.IsNullOrEmpty(licenseName))
				return LicenseType.Invalid;

			switch (licenseName) {
				case "Wisej Beta License":
					return LicenseType.Beta;

				case "Wisej Trial License":
					return LicenseType.Trial;

				case "Wisej TP Server License":
				case "Wisej Web Server License":
				case "Wisej TP Embedded License":
				case "Wisej Web Embedded License":
					return LicenseType.Server;

				case "Wisej TP Developer License":
				case "Wisej Web Developer License":
					return LicenseType.Developer;
			}
			return LicenseType.Invalid;
		}

		public override string ToString() {
			// Writes alternating name and value pairs, which FromString reads back. ExpirationDate
			// is written as ticks and OriginalJSON as base64, so neither adds '|' separators of
			// its own.
			return
				"Key" + "|" + this.Key + "|" +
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
				"ExpirationDate" + "|" + this.ExpirationDate.Ticks + "|" +
				"OriginalJSON" + "|" + Convert.ToBase64String(Encoding.Default.GetBytes(this.OriginalJSON));
		}

		/// <summary>
		/// Builds a LicenseInfo object from the serialized form.
		/// </summary>
		private static LicenseInfo FromString(string text) {
			// Returns null for empty text, text without a separator, or any exception while
			// parsing; unknown names are skipped.
			if (string.IsNullOrEmpty(text) == false) {
				try {
					var split = text.Split(new char[] { '|' });
					if (split.Length > 1) {
						var result = new LicenseInfo();
						// The split parts alternate, so split[i] is a name and split[i + 1] is its
						// value.
						for (var i = 0; i < split.Length; i += 2) {
							var key = split[i];
							var val = split[i + 1];

							switch (key) {
								case "Key":
									result.Key = val;
									break;
								case "MAC":
									result.MAC = val;
									break;
								case "SKU":
									result.SKU = val;
									break;
								case "PaymentId":
									result.PaymentID = val;
									break;
								case "Signature":
									result.Signature = val;
									break;
								case "ProductName":
									result.ProductName = val;
									break;
								case "CustomerName":
									result.CustomerName = val;
									break;
								case "CustomerEmail":
									result.CustomerEmail = val;
									break;
								case "MaxUsers":
									result.MaxUsers = int.Parse(val);
									break;
								case "Valid":
									result.Valid = Convert.ToBoolean(val);
									break;
								case "ExpirationDate":
									result.ExpirationDate = new DateTime(long.Parse(val));
									break;
								case "Status":
									result.Status = (LicenseStatus)Enum.Parse(typeof(LicenseStatus), val);
									break;
								case "OriginalJSON":
									result.OriginalJSON = Encoding.Default.GetString(Convert.FromBase64String(val));
									break;
							}
						}
						// LicenseType is not serialized and is derived again from ProductName. The
						// signature check then overrides the cached Valid and Status when the
						// restored fields don't match the signed JSON.
						result.LicenseType = result.DetermineLicenseType(result.ProductName);
						result.ValidateLicenseSignature();
						return result;
					}
				} catch {
				}
			}
			return null;
		}

		/// <summary>
		/// Serializes the license into a base64 string.
		/// </summary>
		internal string ToBase64String() {
			// FromBas64String reverses this with the same Encoding.Default.
			return Convert.ToBase64String(Encoding.Default.GetBytes(this.ToString()));
		}

		/// <summary>
		/// Deserializes the license from a base64 string.
		/// </summary>
		internal static LicenseInfo FromBas64String(string base64) {
			// Null or empty input returns null, but malformed base64 throws here, because this
			// call sits outside FromString's try block.
			if (string.IsNullOrEmpty(base64))
				return null;
			return FromString(Encoding.Default.GetString(Convert.FromBase64String(base64)));
		}

		/// <summary>
		/// The RSA public key in XML form that ValidateLicenseSignature loads for every check.
		/// </summary>
		static string publicKeyXml = "<RSAKeyValue><Modulus>sz7+fe3dbPpWNy+JICYL8KySOJWBqsdVSywdByjtZKW0qEyd4wNTloAjc+Y4dl4vTxCnj5FqZvzXb10o6XaU/POqZfT1tEuLL90MuoYJFdHzWR7Tt1Xhrb6/CzAuub6d3eBEg8hRWLVYy+t2UX9Kb4wcGYbRxFlZ66O1+mqhIoMz7UNsJbgOb4ZkbooLczikcwcTn0+vz6qteqKYndMEARdNjZ5nxxkmet0rdTBPUG1byS+DUYx1hXcXPufm+NryqsMaY2Wi+LN7EUSMHWe+WyqxEaV/SLgboHR8tpXJz5V7tI0CKPtXSkch0pMnDJP31I7Jc21BQscRMGylRWEYGmv4E6l4UY4jdT7jQ+043zhG89aeaAK3nT9O/B/b3pg+cSdXiiVta/xROIjRU5e4FL2i5rPmh7pWjHZoY0mKvax8Lzi/9y7kRvVL7wtCwBC28hx20uaprxdbC+9XASjlrjTgmyL2w3H/xtyEu4rNxJST8mIXAQND66QGArc4ipEAYlgFFhy5a8KUKGbIvIfuBRR6l6DZnlyh9+zyt0xoFnFqvYQsJzsRI4Iv0g0LdRvJm8EkebFW3Ib3ohBPQHCtgNsk9RLWe015JUNPhaB+HEDiHy28TQQgM5iBGiYRYnGjcwJkAQpp6RjMVwhmzPQV635V5xOKrKoAP7w7epxW4f0=</Modulus><Exponent>AQAB</Exponent></RSAKeyValue>";
	}
}
