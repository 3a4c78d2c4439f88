namespace Wisej.Core.License {
    using System;
    using System.Linq;
    using System.Reflection;
    using System.Globalization;

    /// <summary>
    /// Contains the License information and certification.
    /// </summary>
    [AttributeUsage(AttributeTargets.Assembly, AllowMultiple = true)]
    internal class LicenseAttribute : Attribute {

        /// <summary>
        /// Initializes a new instance of the class with the specified product and release date.
        /// </summary>
        /// <param name="product">Product licensed to the user.</param>
        /// <param name="releaseDate">
        /// Date and time when the product was released, parsed with the invariant culture (e.g. 'yyyy-MM-dd HH:mm'). If null, <see cref="DateTime.MinValue"/> is used.
        /// </param>
        public LicenseAttribute(LicenseProduct product, string releaseDate = null) {
            this.Product = product;
            // A null date leaves ProductDate at DateTime.MinValue, so it compares earlier than any
            // real release date. Parsing uses the invariant culture, so "2017-03-01 10:30" reads
            // the same on every machine; a malformed string throws FormatException from the
            // constructor, and with it from reading the attribute off the assembly.
            this.ProductDate = releaseDate == null ? DateTime.MinValue : DateTime.Parse(releaseDate, CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Gets the friendly name of the product name for this license.
        /// </summary>
        public string ProductName {
            get {
                switch (this.Product) {
                    case LicenseProduct.Trial:
                        return "Wisej Trial License";
                    case LicenseProduct.Beta:
                        return "Wisej Beta License";
                    case LicenseProduct.WebServer:
                        return "Wisej Web Server License";
                    case LicenseProduct.WebEmbedded:
                        return "Wisej Web Embedded License";
                    case LicenseProduct.WebDeveloper:
                        return "Wisej Web Developer License";
                    case LicenseProduct.MobileDevelper:
                        return "Wisej Mobile Developer License";
                    case LicenseProduct.MobileServer:
                        return "Wisej Mobile Server License";
                    case LicenseProduct.MobileEmbedded:
                        return "Wisej Mobile Embedded License";
                    // Any value outside the declared members, such as a cast integer, falls here
                    // rather than throwing.
                    default:
                        return "Unknown License";
                }
            }
        }

        /// <summary>
        /// Gets the Date and Time when Wisej released this version. Used for licensing purpose.
        /// </summary>
        public DateTime ProductDate { get; private set; }

        /// <summary>
        /// Gets the Wisej Product that this license applies to.
        /// </summary>
        public LicenseProduct Product { get; private set; }

        /// <summary>
        /// Returns true if the license refers to a server product.
        /// </summary>
        public Boolean IsServerLicense {
            get {
                // Trial, Beta, WebDeveloper and MobileDevelper are the only products that count as
                // non-server; any unlisted value is also treated as non-server.
                return (this.Product == LicenseProduct.WebServer || this.Product == LicenseProduct.WebEmbedded || this.Product == LicenseProduct.MobileServer || this.Product == LicenseProduct.MobileEmbedded);
            }
        }

        /// <summary>
        /// Gets the name of the license file for the current license.
        /// </summary>
        public string FileName {
            get {
                // Several products share one file name, so the file name alone cannot tell which
                // product a licence is for.
                switch (this.Product) {
                    case LicenseProduct.WebServer:
                    case LicenseProduct.WebEmbedded:
                        return "wisej-server.lic";

                    case LicenseProduct.WebDeveloper:
                        return "wisej-developer.lic";

                    case LicenseProduct.MobileServer:
                    case LicenseProduct.MobileEmbedded:
                        return "wisej-mobile-developer.lic";

                    case LicenseProduct.MobileDevelper:
                        return "wisej-mobile-developer.lic";
                }

                // Trial, Beta and any unlisted product have no licence file, so callers must
                // handle null.
                return null;
            }
        }

        /// <summary>
        /// Returns the first Wisej License for the specified assembly.
        /// </summary>
        /// <param name="assembly">Assembly from where to retrieve the license.</param>
        /// <param name="match">Expression to filter the license attributes.</param>
        internal static LicenseAttribute Get(Assembly assembly, Func<LicenseAttribute, Boolean> match) {

            // Checked here so a null assembly fails with the parameter name instead of inside the
            // reflection call.
            if (assembly == null)
                throw new ArgumentNullException("assembly");

            // AllowMultiple lets one assembly carry several markers; the order GetCustomAttributes
            // returns them in decides which one is "first". A null match throws
            // ArgumentNullException from FirstOrDefault.
            return assembly.GetCustomAttributes<LicenseAttribute>().FirstOrDefault(match);
        }

        /// <summary>
        /// Returns a collection of the Wisej Licenses for the specified assembly.
        /// </summary>
        /// <param name="assembly">Assembly from where to retrieve the license.</param>
        /// <param name="match">Expression to filter the license attribute.</param>
        internal static LicenseAttribute[] GetAll(Assembly assembly, Func<LicenseAttribute, Boolean> match) {

            if (assembly == null)
                throw new ArgumentNullException("assembly");

            // Returns an empty array, never null, when nothing matches.
            return assembly.GetCustomAttributes<LicenseAttribute>().Where(match).ToArray();
        }

        /// <summary>
        /// Returns a string that represents the current object.
        /// </summary>        
        public override string ToString() {
            // ProductDate is formatted with the current culture here, unlike the invariant parse
            // in the constructor.
            return base.ToString() + ", Product: " + this.Product + ", Product Date: " + this.ProductDate;
        }

        /// <summary>
        /// Trial license.
        /// </summary>
        public static LicenseAttribute Trial = new LicenseAttribute(LicenseProduct.Trial);

        /// <summary>
        /// Beta (internal) release license.
        /// </summary>
        public static LicenseAttribute Beta = new LicenseAttribute(LicenseProduct.Beta);
    }


    /// <summary>
    /// Wisej Product.
    /// </summary>
    internal enum LicenseProduct {
        /// <summary>
        /// Values are explicit so stored or compared numbers keep their meaning if members are
        /// reordered; renumbering would change what existing values refer to.
        /// </summary>
        Trial = 0,
        Beta = 1,
        WebDeveloper = 2,
        MobileDevelper = 3,
        WebServer = 4,
        WebEmbedded = 5,
        MobileServer = 6,
        MobileEmbedded = 7
    }
}
