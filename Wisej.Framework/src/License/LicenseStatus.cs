namespace Wisej.License {
	#region LicenseStatus

	/// <summary>
	/// Possible states of the license:
	/// </summary>
	public enum LicenseStatus {
		/// <summary>
		/// Invalid is 0, so a default LicenseStatus is never Valid.
		/// </summary>
		Invalid,          // The license code used was incorrect or damaged
		Valid,            // Valid license in use, all OK
		Revoked,          // The license has been marked as revoked
		Expired,          // The license has been expired
		Moved,            // The license was originally issued to another system
		/// <summary>
		/// The limit on concurrent installations was exceeded.
		/// </summary>
		MaxedOut,         // Too many concurrent installations were detected
		WrongProductName, // Generated when the requested product name doesn't match with the license
		/// <summary>
		/// NetworkError and SystemError come from reaching the license server, not from the license
		/// code itself.
		/// </summary>
		NetworkError,     // Problem connecting to the license server
		SystemError,      // Problem in the license server system
		Inactive          // The license has not been activated
	}

	#endregion

	#region LicenseType

	/// <summary>
	/// The different types of licenses issued by the system
	/// </summary>
	public enum LicenseType {
		/// <summary>
		/// Invalid is 0, so a LicenseType left at its default counts as no license.
		/// </summary>
		Invalid,    // No license found or invalid key used
		Developer,  // A license issued for a single developers's machine
		Server,     // A license issued for site wide testing or full production
		Trial,      // A trial license issued for evaluation purposes
		Beta,       // A license for a beta version of the product
		Student,
		PremiumExtension,
		CommunityDeveloper,
		CommunityServer,
		PPJWebDeveloper,
		EnterpriseDeveloper,
		EnterpriseDeveloper3Pack,
		EnterpriseDeveloper5Pack,
		EnterpriseDeveloper10Pack,
		ProfessionalDeveloper,
		ProfessionalDeveloper3Pack,
		ProfessionalDeveloper5Pack,
		ProfessionalDeveloper10Pack,
		ExpressServer,
		StandardServer,
		AdvancedServer,
		ProfessionalServer,
		EnterpriseServer,
		CustomServer,
		DataCenterServer,
		DataCenterT1Server,
		DataCenterT2Server,
		DataCenterT3Server,
		TechnologyPartnerServer,
		TechnologyPartnerServerAI,
		TechnologyPartnerDesktop,
		TechnologyPartnerEmbedded,
		TechnologyPartnerDeveloper,
		Hybrid,
		TimeServer,
		WJExpress,
	}

	#endregion

}
