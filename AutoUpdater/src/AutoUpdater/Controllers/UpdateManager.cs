/*
 * Checks an S3 bucket for installers newer than a given version and keeps the result in settings.
 * Check lists the releases folder, plus the builds and beta folders when enabled. It keeps the
 * ".exe" builds newer than the version, checks each against the loaded licence, and raises
 * NewBuildDetected when any are found. Start drives Check from a Windows Forms timer whose tick
 * rereads the settings and compares the time since the last run with the chosen frequency. All S3
 * calls share one lazily created client.
 */
using Amazon.S3;
using Amazon.S3.IO;
using Amazon.S3.Model;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Web.Script.Serialization;
using Wisej.AutoUpdater.Model;
using Wisej.Core.License;

namespace Wisej.AutoUpdater.Controllers
{
	internal class UpdateManager
	{
		private static string BUCKET = "downloads.example";

		private static string ACCESS_KEY = "YOUR_AWS_ACCESS_KEY";
		private static string ACCESS_SECRET = "YOUR_AWS_SECRET_KEY";

		/// <summary>
		/// Created by Start and disposed by Stop; null while no periodic checking is set up.
		/// </summary>
		private System.Windows.Forms.Timer timer;
		private Settings settings;

		public UpdateManager()
		{
			this.settings = new Settings();
			// A null licence leaves every build's Status unchanged, because LoadBuilds then skips
			// DetermineLicenseStatus.
			this.license = LicenseManager.Load();
		}

		public event EventHandler NewBuildDetected;

		public void Check(Version version = null)
		{
			this.settings.Load();
			// With no argument the comparison starts from settings.CurrentVersion; Builds is
			// replaced even when the new list is empty.
			this.Builds = this.LoadBuilds(version ?? this.settings.CurrentVersion);
			if (this.Builds.Length > 0)
			{
				// Builds is sorted newest first, so this stores the newest version found; ticks
				// check from it, so the event fires only for builds newer than the last one
				// detected.
				this.settings.LastVersion = this.Builds[0].Version;
				this.settings.Save();

				if (this.NewBuildDetected != null)
					this.NewBuildDetected.Invoke(this, EventArgs.Empty);
			}
		}

		public void Stop()
		{
			if (this.timer != null)
			{
				this.timer.Dispose();
				this.timer = null;
			}
		}

		public void Start()
		{
			this.settings.Load();

			// don't start if disabled in the settings.
			if (!this.settings.AutoRun)
				return;

			// Reusing the timer keeps Tick from being subscribed twice when Start is called again.
			if (this.timer == null)
			{
				this.timer = new System.Windows.Forms.Timer();
				this.timer.Tick += Timer_Tick;
			}

			// First throws if no frequency has the saved ID; an ID of 0 leaves the timer stopped.
			var frequency = CheckFrequency.Frequencies.First(o => o.ID == this.settings.FrequencyID);
			if (frequency.ID > 0)
			{
				if (frequency.Hours > 0)
				{
					// hourly, tick every n hours.
					var interval = frequency.Hours * 3600 * 1000;
					// For example, 6 hours gives 6 * 3600 * 1000 = 21,600,000 milliseconds between
					// ticks.
					this.timer.Interval = interval;
					this.timer.Start();
				}
				else if (frequency.Days > 0)
				{
					// daily, tick once a day.
					var interval = Math.Min(frequency.Days, 1) * 24 * 3600 * 1000;
					this.timer.Interval = interval;
					this.timer.Start();
				}
			}
		}

		private void Timer_Tick(object sender, EventArgs e)
		{
			this.settings.Load();

			// don't run if disabled in the settings.
			if (!this.settings.AutoRun)
				return;

			// don't run if the last execution lies in the future.
			var elapsed = (DateTime.Now - this.settings.LastRun);
			if (elapsed.TotalSeconds < 0)
				return;

			var frequency = CheckFrequency.Frequencies.First(o => o.ID == this.settings.FrequencyID);
			if (frequency.Hours > 0)
			{
				// hourly.
				if (elapsed.TotalHours >= frequency.Hours)
				{
					// LastRun is saved before checking, so a check that throws still waits a full
					// period before the next try.
					this.settings.LastRun = DateTime.Now;
					this.settings.Save();

					this.Check(this.settings.LastVersion);
				}
			}
			else
			{
				// daily.
				if (elapsed.TotalDays >= frequency.Days)
				{
					this.settings.LastRun = DateTime.Now;
					this.settings.Save();

					this.Check(this.settings.LastVersion);
				}
			}
		}

		public Build[] Builds { get; private set; }

		private Build[] LoadBuilds(System.Version version)
		{
			var dev = Build.BETA;
			var all = Build.BUILDS;

			// Releases are always listed; the builds and beta folders only when CheckAllBuilds is
			// set, otherwise their lists stay null and their loops are skipped.
			var releases = S3ListFiles(Build.RELEASES);
			var allBuilds = (settings.CheckAllBuilds ? S3ListFiles(all) : null);
			var devBuilds = (settings.CheckAllBuilds ? S3ListFiles(dev) : null);

			var builds = new List<AutoUpdater.Model.Build>();

			// add all dev builds.
			if (allBuilds != null)
			{
				foreach (var obj in allBuilds)
				{
					// Path.GetExtension keeps the dot and == compares case-sensitively, so only
					// keys ending exactly in ".exe" count.
					if(Path.GetExtension(obj.Key) == ".exe")
					{
						var build = new AutoUpdater.Model.Build(obj);
						// A file name without a version parses as 0.0 and so never passes the
						// version test.
						if (build.BuildType == BuildType.Development && build.Version > version)
						{
							if (this.license != null)
								this.DetermineLicenseStatus(build);
							builds.Add(build);
						}
					}
				}
			}

			// add all releases.
			if (releases != null)
			{
				foreach (var obj in releases)
				{
					if (Path.GetExtension(obj.Key) == ".exe")
					{
						var build = new AutoUpdater.Model.Build(obj);
						if (build.BuildType == BuildType.Release && build.Version > version)
						{
							if (this.license != null)
								this.DetermineLicenseStatus(build);
							builds.Add(build);
						}
					}
				}
			}

			// add all beta builds.
			if (devBuilds != null)
			{
				foreach (var obj in devBuilds)
				{
					if (Path.GetExtension(obj.Key) == ".exe")
					{
						var build = new AutoUpdater.Model.Build(obj);
						if (build.BuildType == BuildType.Beta && build.Version > version)
						{
							if (this.license != null)
								this.DetermineLicenseStatus(build);
							builds.Add(build);
						}
					}
				}
			}

			// sort by version.
			return builds.OrderByDescending(b => b.Version).ToArray();
		}

		private void DetermineLicenseStatus(Build build)
		{
			// get the attached license date.
			if (DateTime.TryParse(
				S3.GetObjectMetadata(BUCKET, build.Key).Metadata["x-amz-meta-license-date"],
				CultureInfo.InvariantCulture,
				DateTimeStyles.None,
				out var licenseDate))
			{
				// If the metadata value does not parse, LicenseDate keeps its default
				// DateTime.MinValue, which is never later than the expiration date, so the build
				// counts as Valid.
				build.LicenseDate = licenseDate;
			}

			// compare it to the license expiration date.
			// compatible only if the build license date is not later than the license expiration date.
			build.Status = (build.LicenseDate <= this.license.ExpirationDate) ? BuildLicenseStatus.Valid : BuildLicenseStatus.Invalid;
		}

		#region License

		private Wisej.Core.License.LicenseInfo license;

		#endregion

		#region S3

		private static AmazonS3Client _s3;

		// ReadAllText.
		internal static string S3ReadObject(string key)
		{
			var request = new Amazon.S3.Model.GetObjectRequest();
			request.BucketName = BUCKET;
			request.Key = key;

			// Response, stream and reader are disposed in turn, and the whole body comes back as
			// one string.
			using (var response = S3.GetObject(request))
			{
				using (var stream = response.ResponseStream)
				{
					using (var r = new System.IO.StreamReader(stream))
					{
						return r.ReadToEnd();
					}
				}
			}
		}

		// The address of an object, for a plain download (path-style).
		internal static string S3Url(string key)
		{
			// A null ServiceURL falls back to the default endpoint; trimming the trailing slash
			// keeps a single slash between endpoint, bucket and key.
			return (S3.Config.ServiceURL ?? "https://s3.amazonaws.com").TrimEnd('/') + "/" + BUCKET + "/" + key;
		}

		internal static S3FileInfo S3ReadFileInfo(string key)
		{
			return new S3FileInfo(S3, BUCKET, key);
		}

		internal static IList<S3Object> S3ListFiles(string prefix)
		{
			var request = new Amazon.S3.Model.ListObjectsRequest();
			request.BucketName = BUCKET;
			request.Prefix = prefix;

			// Get a list of objects
			var collection = new List<S3Object>();
			ListObjectsResponse response;
			do
			{
				// Each page is appended, and the next request resumes after NextMarker until S3
				// reports the listing is no longer truncated.
				response = S3.ListObjects(request);

				collection.AddRange(response.S3Objects);

				// Set the marker property
				request.Marker = response.NextMarker;

			} while (response.IsTruncated);

			return collection;
		}

		internal static AmazonS3Client S3
		{
			get
			{
				if (_s3 == null)
				{ 
					// The client is created on first use and shared by all calls.
					// The setting AUTOUPDATER_S3_URL points it at another S3 service (path-style).
					var serviceURL = Environment.GetEnvironmentVariable("AUTOUPDATER_S3_URL");
					// The variable is read only once, when the client is created, so changing it
					// later has no effect in this process.
					_s3 = string.IsNullOrEmpty(serviceURL)
						? new AmazonS3Client(ACCESS_KEY, ACCESS_SECRET, Amazon.RegionEndpoint.USEast1)
						: new AmazonS3Client(ACCESS_KEY, ACCESS_SECRET, new AmazonS3Config { ServiceURL = serviceURL, ForcePathStyle = true });
				}
				return _s3;
			}
		}

		#endregion
	}
}
