using Wisej.Core.License;

// The licence code reads this to find the licence file: a developer licence.
[assembly: LicenseType(LicenseType.Developer)]
