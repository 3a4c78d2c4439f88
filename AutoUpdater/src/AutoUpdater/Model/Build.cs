using System;
using System.IO;
using System.Text.RegularExpressions;
using Amazon.S3.Model;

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

	/// <summary>
	/// An installer in the bucket. The folder of its key tells the type of build and its file
	/// name holds the version, e.g. "releases/Wisej-2.1.5.exe".
	/// </summary>
	public class Build
	{
		public const string RELEASES = "releases/";
		public const string BUILDS = "builds/";
		public const string BETA = "beta/";

		public Build(S3Object obj)
		{
			this.Key = obj.Key;

			if (this.Key.StartsWith(RELEASES))
				this.BuildType = BuildType.Release;
			else if (this.Key.StartsWith(BUILDS))
				this.BuildType = BuildType.Development;
			else if (this.Key.StartsWith(BETA))
				this.BuildType = BuildType.Beta;
			else
				this.BuildType = BuildType.Other;

			// a file name without a version gives 0.0, older than any version.
			var match = Regex.Match(Path.GetFileNameWithoutExtension(this.Key), @"\d+(\.\d+){1,3}");
			this.Version = match.Success ? new Version(match.Value) : new Version();
		}

		public string Key { get; private set; }

		public Version Version { get; private set; }

		public BuildType BuildType { get; private set; }

		/// <summary>
		/// The date attached to the installer: a licence expiring before it doesn't cover the build.
		/// </summary>
		public DateTime LicenseDate { get; set; }

		public BuildLicenseStatus Status { get; set; }
	}
}
