using System;
using System.Web;
using System.Xml.Schema;

namespace Wisej.Core
{
	/// <summary>
	/// Triggered when the application loads or reload a configuration file.
	/// </summary>
	public class LoadConfigurationEventArgs
		: EventArgs
	{
		#region Constructors

		/// <summary>
		/// Creates a new instance of the <see cref="LoadConfigurationEventArgs"/> class.
		/// <param name="filePath">The path to the configuration file.</param>
		/// </summary>
		internal LoadConfigurationEventArgs(string filePath)
		{
			this.FilePath = filePath;
		}

		#endregion

		#region Properties

		/// <summary>
		/// Returns the path to the configuration file.
		/// </summary>
		public string FilePath { get; private set; }

		#endregion

	}
}
