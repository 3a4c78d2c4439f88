using System;
using System.Diagnostics;
using System.IO;
using System.Threading;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.Primitives;

namespace Wisej.Core
{
	/// <summary>
	/// Allows for periodical checks as to whether the server is serving new connections by returning a current server usage.
	/// </summary>
	[ApiCategory("General")]
	public static class HealthCheck
	{
		private const string INSTANCE_KEY = "Wisej.InstanceId";

		// Lock object used when getting/setting the process counters.
		private static readonly object _cpuCounterLock = new object();
		private static readonly string _instanceID = Guid.NewGuid().ToString();

		// Private variables for live server check
		private static double _systemMemory = 0;
		private static System.Diagnostics.Process _process;
		private static int _processorCount;

		// Vars needed for CPU reporting
		private static DateTime _startTime;
		private static TimeSpan _startCpuTime;

		/// <summary>
		/// Calculates the current memory usage percentage.
		/// </summary>
		private static int GetMemoryUsed()
		{
			// The total memory of this server/VM, as reported by the Mono runtime.
			if (_systemMemory == 0)
			{
				_systemMemory = new PerformanceCounter("Mono Memory", "Total Physical Memory").RawValue;
			}

			// TotalAvailableMemoryBytes can be zero, so the division is skipped and zero is
			// reported instead.
			if (_systemMemory > 0)
			{
				// GetTotalMemory counts only managed heap bytes, so this is a percentage of the
				// GC's available memory. With 2 GB available and 500 MB in use, it reports 24.
				return (int)Math.Round(GC.GetTotalMemory(false) / _systemMemory * 100);
			}
			return 0;
		}

		/// <summary>
		/// Calculates the current CPU usage percentage.
		/// </summary>
		private static int GetCPULoad()
		{
			try
			{
				// The baseline fields are read and rewritten as a pair, so concurrent requests
				// must not interleave between them.
				lock (_cpuCounterLock)
				{
					if (_process == null)
					{
						_process = System.Diagnostics.Process.GetCurrentProcess();
						_processorCount = Environment.ProcessorCount;
					}

					// First time reporting CPU?
					if (_startTime == DateTime.MinValue)
					{
						// First call returns 0
						_startTime = DateTime.Now;
						_startCpuTime = _process.TotalProcessorTime;
						return 0;
					}

					var currentTime = DateTime.Now;
					var totalCpuTime = _process.TotalProcessorTime;
					var totalMsPassed = (currentTime - _startTime).TotalMilliseconds;
					// Fraction of all cores used since the last sample: CPU ms consumed divided by
					// (cores × wall ms). With 4 cores over 1000 ms and 2000 ms of CPU time, this
					// is 2000 / 4000 = 0.5, reported as 50.
					var cpuUsageTotal = (totalCpuTime - _startCpuTime).TotalMilliseconds / (_processorCount * totalMsPassed);

					// Resets the baseline so the next call measures only the interval since this
					// one, not since startup.
					_startTime = DateTime.Now;
					_startCpuTime = _process.TotalProcessorTime;

					return (int)Math.Round(cpuUsageTotal * 100);
				}
			}
			catch (Exception ex)
			{
				LogManager.Log(ex);
				return 0;
			}
		}

		/// <summary>
		/// Check whether a server is available to serve a new request.
		/// </summary>
		internal static bool SkipServer(Microsoft.AspNetCore.Http.HttpContext context)
		{
			var config = GetConfiguration();
			if (!config.Enabled)
			{
				return false;
			}

			var request = context.Request;
			var response = context.Response;

			// This instance already handled the previous HealthCheck request.
			if (request.Cookies[INSTANCE_KEY] == InstanceID)
			{
				return false;
			}

			// This is the return URL.
			if (!String.IsNullOrEmpty(config.ReturnUrl) && request.Path == (PathString)("/" + config.ReturnUrl))
			{
				return false;
			}

			bool unavailable = false;
			// A custom availability callback replaces all of the built-in limits; none of them are
			// checked when it is set.
			if (IsServerAvailable != null)
			{
				unavailable = !IsServerAvailable();
			}
			else
			{
				// Check for max sessions.
				if (config.MaxSessions > 0)
				{
					unavailable |= (SessionManager.ActiveSessionCount > config.MaxSessions);
				}

				// Check for max memory used.
				if (config.MaxMemory > 0)
				{
					unavailable |= (GetMemoryUsed() > config.MaxMemory);
				}

				// Check for max CPU used.
				if (config.MaxCPU > 0)
				{
					unavailable |= (GetCPULoad() > config.MaxCPU);
				}
			}

			if (unavailable)
			{
				if (!String.IsNullOrEmpty(config.ReturnUrl))
				{
					// Redirect to a different server.
					response.Redirect(config.ReturnUrl, false);
				}
				else
				{
					response.StatusCode = config.ReturnCode;
					AddCustomHeaders(response, config.ResponseHeader);
					// Retry-After is never less than 10 seconds, whatever the configured value.
					response.Headers.Add("Retry-After", Math.Max(10, config.RetryAfter).ToString());
				}
				return true;
			}

			// Add an instance cookie to the response so we don't
			// keep redirecting the user if the other servers are down.
			response.Cookies.Append(INSTANCE_KEY, InstanceID);

			return false;
		}

		static void AddCustomHeaders(Microsoft.AspNetCore.Http.HttpResponse response, string responseHeader)
		{
			if (string.IsNullOrEmpty(responseHeader))
				return;

			var headers = responseHeader.Split('|');
			foreach (var header in headers)
			{
				var sep = header.IndexOf(':');
				// Entries without a colon, or with an empty name, are ignored. The value keeps
				// everything after the first colon.
				if (sep > 0)
				{
					response.Headers.Add(header.Substring(0, sep), header.Substring(sep + 1));
				}
			}
		}

		/// <summary>
		/// Gets or sets whether <see cref="HealthCheck"/> is enabled.
		/// </summary>
		public static bool Enabled
		{
			get { return GetConfiguration().Enabled; }
			set { GetConfiguration().Enabled = value; }
		}

		/// <summary>
		/// Gets or sets the maximum number of active sessions per server before the server is considered busy.
		/// </summary>
		public static int MaxSessions
		{
			get { return GetConfiguration().MaxSessions; }
			set { GetConfiguration().MaxSessions = value; }
		}

		/// <summary>
		/// Gets or sets the maximum memory percentage of the server before the server is considered busy.
		/// </summary>
		public static int MaxMemory
		{
			get { return GetConfiguration().MaxMemory; }
			set { GetConfiguration().MaxMemory = value; }
		}

		/// <summary>
		/// Gets or sets the maximum CPU percentage of the server before the server is considered busy.
		/// </summary>
		public static int MaxCPU
		{
			get { return GetConfiguration().MaxCPU; }
			set { GetConfiguration().MaxCPU = value; }
		}

		/// <summary>
		/// Gets or sets the "Retry-After" HTTP header value used when the server is busy.
		/// </summary>
		/// <remarks>
		/// <para>
		/// This value is given in seconds that the client sould wait before trying again.
		/// </para>
		/// </remarks>
		public static int RetryAfter
		{
			get { return GetConfiguration().RetryAfter; }
			set { GetConfiguration().RetryAfter = value; }
		}

		/// <summary>
		/// Gets or sets the HTTP status code to return when the server is busy.
		/// </summary>
		public static int ReturnCode
		{
			get { return GetConfiguration().ReturnCode; }
			set { GetConfiguration().ReturnCode = value; }
		}

		/// <summary>
		/// Gets or sets the return URL instead of returning a custom HTTP status code when the server is busy.
		/// </summary>
		/// <remarks>
		/// <para>
		/// This allows the client to redirect to another server on the next connection attempt.
		/// </para>
		/// </remarks>
		public static string ReturnUrl
		{
			get { return GetConfiguration().ReturnUrl; }
			set { GetConfiguration().ReturnUrl = value; }
		}

		/// <summary>
		/// Gets or sets the response headers to include in the response when the server is busy.
		/// </summary>
		/// <remarks>
		/// <para>
		/// The headers are formatted as "name1:value1|name2:value2|...".
		/// </para>
		/// </remarks>
		public static string ResponseHeader
		{
			get { return GetConfiguration().ResponseHeader; }
			set { GetConfiguration().ResponseHeader = value; }
		}

		/// <summary>
		/// Represents the current configuration.
		/// </summary>
		internal class Configuration
		{
			/// <summary>
			/// True if HealthCheck is active.
			/// </summary>
			public bool Enabled;

			public int MaxCPU;
			public int MaxSessions;
			public int MaxMemory;
			/// <summary>
			/// Used only when no ReturnUrl is set.
			/// </summary>
			public int ReturnCode = StatusCodes.Status503ServiceUnavailable;
			public int RetryAfter = 10;
			public string ReturnUrl;
			public string ResponseHeader;
		}

		private static Configuration _configuration;
		private static Configuration GetConfiguration()
		{
			if (_configuration is null)
			{
				// Double-checked so the file is read only once, even when the first requests
				// arrive in parallel.
				lock (typeof(HealthCheck))
				{
					if (_configuration is null)
					{
						_configuration = new Configuration();

						// find the file.
						string filePath = FindHealthCheckJson();
						if (!string.IsNullOrEmpty(filePath))
						{
							using (var reader = new StreamReader(filePath))
							{
								dynamic json = WisejSerializer.Parse(reader.ReadToEnd());
								if (json != null)
								{
									// Missing keys keep the class defaults. Without a file,
									// Enabled stays false. ResponseHeader is never read from the
									// file, so it can only be set in code.
									_configuration.Enabled = json.enabled ?? false;
									_configuration.MaxCPU = json.maxCPU ?? _configuration.MaxCPU;
									_configuration.MaxSessions = json.maxSessions ?? _configuration.MaxSessions;
									_configuration.MaxMemory = json.maxMemory ?? _configuration.MaxMemory;
									_configuration.ReturnCode = json.returnCode ?? _configuration.ReturnCode;
									_configuration.RetryAfter = json.retryAfter ?? _configuration.RetryAfter;
									_configuration.ReturnUrl = json.returnUrl ?? _configuration.ReturnUrl;
								}
							}
						}
					}
				}
			}

			return _configuration;
		}

		/// <summary>
		/// Finds the path to the HealthCheck.json file.
		/// </summary>
		static string FindHealthCheckJson()
		{
			var root = WisejContext.RootPath;

			// check if compiled (bin)
			var path = Path.Combine(root, "bin", "HealthCheck.json");
			if (File.Exists(path))
				return path;

			// check non compiled (dev).
			path = Path.Combine(root, "HealthCheck.json");
			if (File.Exists(path))
				return path;

			// not found.
			return null;
		}

		private static string InstanceID
		{
			get { return _instanceID; }
		}

		/// <summary>
		/// Property to manually check whether the server is available.
		/// </summary>
		public static Func<bool> IsServerAvailable;
	}
}
