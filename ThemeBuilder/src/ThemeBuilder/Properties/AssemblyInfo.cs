using Wisej.License;

[assembly: LicenseType(LicenseType.Developer)]
