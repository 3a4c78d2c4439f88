using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Web.Script.Serialization;

namespace Wisej.AutoUpdater.Model
{
	/// <summary>
	/// The updater's settings, kept as JSON in the user's application data folder. Load keeps the
	/// current value of a setting the file lacks.
	/// </summary>
	public class Settings
	{
		/// <summary>
		/// The installed version: the updater is installed with each version, so it is its own.
		/// </summary>
		public Version CurrentVersion
		{
			get { return typeof(Settings).Assembly.GetName().Version; }
		}

		/// <summary>
		/// The newest version found by the last check; null before the first.
		/// </summary>
		public Version LastVersion { get; set; }

		public bool AutoRun { get; set; } = true;

		public bool CheckAllBuilds { get; set; }

		/// <summary>
		/// ID of one of <see cref="CheckFrequency.Frequencies"/>, every day by default.
		/// </summary>
		public int FrequencyID { get; set; } = 3;

		public DateTime LastRun { get; set; }

		public void Load()
		{
			var path = FilePath;
			if (!File.Exists(path))
				return;

			var values = new JavaScriptSerializer().Deserialize<Dictionary<string, string>>(File.ReadAllText(path));
			string value;
			if (values.TryGetValue("LastVersion", out value))
				this.LastVersion = string.IsNullOrEmpty(value) ? null : new Version(value);
			if (values.TryGetValue("AutoRun", out value))
				this.AutoRun = bool.Parse(value);
			if (values.TryGetValue("CheckAllBuilds", out value))
				this.CheckAllBuilds = bool.Parse(value);
			if (values.TryGetValue("FrequencyID", out value))
				this.FrequencyID = int.Parse(value, CultureInfo.InvariantCulture);
			if (values.TryGetValue("LastRun", out value))
				this.LastRun = DateTime.Parse(value, CultureInfo.InvariantCulture, DateTimeStyles.RoundtripKind);
		}

		public void Save()
		{
			var values = new Dictionary<string, string>
			{
				{ "LastVersion", this.LastVersion?.ToString() ?? "" },
				{ "AutoRun", this.AutoRun.ToString() },
				{ "CheckAllBuilds", this.CheckAllBuilds.ToString() },
				{ "FrequencyID", this.FrequencyID.ToString(CultureInfo.InvariantCulture) },
				{ "LastRun", this.LastRun.ToString("o", CultureInfo.InvariantCulture) }
			};

			var path = FilePath;
			Directory.CreateDirectory(Path.GetDirectoryName(path));
			File.WriteAllText(path, new JavaScriptSerializer().Serialize(values));
		}

		private static string FilePath
		{
			get
			{
				return Path.Combine(
					Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData),
					"TalleLia", "Wisej", "AutoUpdater.json");
			}
		}
	}
}
