namespace Wisej.AutoUpdater.Model
{
	public enum BuildType
	{
		Other,
		Beta,
		Release,
		Development
	}

	public enum BuildLicenseStatus
	{
		/// <summary>
		/// Unknown is 0, the enum's default value.
		/// </summary>
		Unknown,
		// license date >= license date in the build
		Valid,
		// wrong or expired license 
		Invalid
	}
}
