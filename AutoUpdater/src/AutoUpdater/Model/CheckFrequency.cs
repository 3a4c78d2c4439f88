using Wisej.AutoUpdater.Properties;

namespace Wisej.AutoUpdater.Model
{
	/// <summary>
	/// How often the tray checks for new builds: every few hours, or every few days. ID 0 never checks.
	/// </summary>
	public class CheckFrequency
	{
		public static readonly CheckFrequency[] Frequencies =
		{
			new CheckFrequency(0, 0, 0, Resources.Never),
			new CheckFrequency(1, 1, 0, Resources.EveryHour),
			new CheckFrequency(2, 12, 0, Resources.TwiceADay),
			new CheckFrequency(3, 0, 1, Resources.EveryDay),
			new CheckFrequency(4, 0, 7, Resources.EveryWeek),
			new CheckFrequency(5, 0, 30, Resources.EveryMonth)
		};

		private string text;

		private CheckFrequency(int id, int hours, int days, string text)
		{
			this.ID = id;
			this.Hours = hours;
			this.Days = days;
			this.text = text;
		}

		public int ID { get; private set; }

		public int Hours { get; private set; }

		public int Days { get; private set; }

		/// <summary>
		/// The name shown in the settings list.
		/// </summary>
		public override string ToString()
		{
			return this.text;
		}
	}
}
