using System;
using System.Configuration;
using System.ComponentModel;
using System.Xml;

namespace Wisej.Core
{
	/// <summary>
	/// Gets and sets custom settings stored in the Web.config file.
	/// </summary>
	/// <remarks>
	/// Sample:
	/// <code>
	/// 
	/// &lt;appSettings>
	///     &lt;!--License Key-->
	///     &lt;add key="Wisej.LicenseKey" value="trial" />
	///
	///     &lt;!--Default theme-->
	///     &lt;add key="Wisej.DefaultTheme" value="Bootstrap-4" />
	///
	///     &lt;!--Desktop mode-->
	///     &lt;add key="Wisej.DesktopMode" value="false" />
	///
	///     &lt;!--Path where files are created when no user path is specified.-->
	///     &lt;add key="Wisej.TempPath" value="" />
	///
	///     &lt;!--License manager timeout in milliseconds.-->
	///     &lt;add key="Wisej.LicenseManagerTimeout" value="20000" />
	///
	/// &lt;/appSettings>
	/// </code>
	/// </remarks>
	internal static class WisejConfiguration
	{
		#region Public properties

		/// <summary>
		/// The name of the Web.config file.
		/// </summary>
		static public string WEB_CONFIG = "Web.config";

		/// <summary>
		/// The name of the default JSON configuration file.
		/// </summary>
		static public string DEFAULT_JSON = "Default.json";

		static string _licenseKey = null,
		              _defaultTheme = null;
		static bool? _desktopMode;
		static string _tempPath = null;
		static string _licenseManagerTimeout = null;
		static bool? debugMode;

		/// <summary>
		/// Gets or sets the license key.
		/// </summary>
		static public string LicenseKey
		{
			get
			{
				// A null value is read again on every access, so a missing key keeps being looked
				// up.
				if (_licenseKey == null)
					_licenseKey = GetValue("Wisej.LicenseKey", null);

				return _licenseKey;
			}
			set
			{
				_licenseKey = value;
			}
		}

		/// <summary>
		/// Gets the default theme name. Default value is "Bootstrap-4".
		/// </summary>
		static public string DefaultTheme
		{
			get
			{
				if (_defaultTheme == null)
					_defaultTheme = GetValue("Wisej.DefaultTheme", "Bootstrap-4");

				return _defaultTheme;
			}
		}

		/// <summary>
		/// Gets whether to run as Wisej desktop client or not.
		/// </summary>
		static public bool DesktopMode
		{
			get
			{
				if (!_desktopMode.HasValue)
					_desktopMode = (GetValue("Wisej.DesktopMode", "false") == "true");
				return _desktopMode.Value;
			}
		}

		/// <summary>
		/// Gets the path where files are created when no user path as specified.
		/// </summary>
		static public string TempPath
		{
			get
			{
				if (_tempPath == null)
					_tempPath = GetValue("Wisej.TempPath", "");
				return _tempPath;
			}
		}

		/// <summary>
		/// Gets the license manager timeout in milliseconds.
		/// </summary>
		static public string LicenseManagerTimeout
		{
			get
			{
				if (_licenseManagerTimeout == null)
					_licenseManagerTimeout = GetValue("Wisej.LicenseManagerTimeout", "20000"); // 20 seconds.
				return _licenseManagerTimeout;
			}
		}

		/// <summary>
		/// Gets the debug flag from the configuration.
		/// </summary>
		static public bool DebugMode
		{
			get
			{
				if (debugMode.HasValue == false)
				{
					// assume true since some versions of .NET don't have the value.
					debugMode = true;

					try
					{
						var doc = new XmlDocument();
						var sec = WebConfig?.GetSection("system.web");
						if (sec != null)
						{
							doc.LoadXml(sec.SectionInformation.GetRawXml());
							var node = doc.SelectSingleNode("system.web/compilation");
							// Only the exact string "true" on the compilation debug attribute
							// counts; a missing attribute gives false.
							debugMode = node?.Attributes["debug"]?.Value == "true";
						}
					}
					catch (Exception ex)
					{
						LogManager.Log(ex);
					}
				}

				return debugMode.Value;
			}
			internal set
            {
				debugMode = value;
            }
		}

		internal static bool DesignMode
		{
			get;
			set;
		}

		internal static string ProjectPath
		{
			get;
			set;
		}

		internal static string OutputPath
		{
			get;
			set;
		}

		internal static string AssemblyName
		{
			get;
			set;
		}

		internal static string DefaultNamespace
		{
			get;
			set;
		}

		internal static string LocalHost
		{
			get;
			set;
		}

		internal static bool MinificationDisabled
		{
			get;
			set;
		}

		static bool _webConfigFailed = false;
		static System.Configuration.Configuration _webConfig;

		#endregion

		static WisejConfiguration()
		{
			ProjectPath = String.Empty;
		}

		#region Private methods

		static string GetValue(string name, string defaultValue = "")
		{
			return WebConfig?.AppSettings?.Settings[name]?.Value ?? defaultValue;
		}

		static System.Configuration.Configuration WebConfig
		{
			get
			{
				// A failed open is remembered so the file is not retried; the null check is
				// repeated without the lock, so two threads may both open it.
				if (_webConfig == null && !_webConfigFailed)
				{
					lock (typeof(WisejConfiguration))
					{
						try
                        {
							_webConfig = ConfigurationManager.OpenMappedExeConfiguration(new ExeConfigurationFileMap
							{
								ExeConfigFilename = System.IO.Path.Combine(GetRootPath(), WEB_CONFIG)
							}, ConfigurationUserLevel.None);
						}
						catch (Exception ex)
						{
							_webConfigFailed = true;
							LogManager.Log(ex);
						}
					}
				}

				return _webConfig;
			}
		}

		internal static string GetRootPath()
		{
			// In design mode the file is looked up under ProjectPath, which the static constructor
			// sets to empty.
			if (DesignMode)
				return WisejConfiguration.ProjectPath;
			else
				return WisejContext.RootPath;
		}

		#endregion
	}
}
