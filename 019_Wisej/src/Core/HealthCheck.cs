using System;
using System.Diagnostics;
using System.Linq;
using System.Web;
namespace Wisej.Core
{
 /// <summary>
 /// Provides methods to check the resources available on the server.
 /// </summary>
 public static class HealthCheck
 {
 /// <summary>
 /// Assign a delegate that returns true if the server is available.
 /// </summary>
 /// <devdoc>Used by the proxy service application to stop redirecting requests when the real application servers are down.</devdoc>
 public static Func<bool> IsServerAvailable;
 /// <summary>
 /// Gets or sets the max number of active sessions before returning a busy error.
 /// </summary>
 public static int MaxSessions { get => GetConfiguration().MaxSessions; set => GetConfiguration().MaxSessions = value; }
 /// <summary>
 /// Gets or sets the max number of memory percent used before returning a busy error.
 /// </summary>
 public static int MaxMemory { get => GetConfiguration().MaxMemory; set => GetConfiguration().MaxMemory = value; }
 /// <summary>
 /// Gets or sets the max number of CPU percent load before returning a busy error.
 /// </summary>
 public static int MaxCPU { get => GetConfiguration().MaxCPU; set => GetConfiguration().MaxCPU = value; }
 /// <summary>
 /// Gets or sets the number of seconds sent in the Retry-After header when the server is too busy.
 /// </summary>
 public static int RetryAfter { get => GetConfiguration().RetryAfter; set => GetConfiguration().RetryAfter = value; }
 /// <summary>
 /// Gets or sets the http code returned when the server is too busy to host the request.
 /// </summary>
 public static int ReturnCode { get => GetConfiguration().ReturnCode; set => GetConfiguration().ReturnCode = value; }
 static object _memCounterLock = new object();
 static object _cpuCounterLock = new object();
 static PerformanceCounter _memCounter;
 static PerformanceCounter _cpuCounter;
 /// <summary>
 /// Called on each health request; it sets only the status code and header and does not write a
 /// body.
 /// </summary>
 internal static void Process(HttpContext context)
 {
 // Each limit set to 0 or less is skipped, so with every limit off and no delegate the result is
 // always 200.
 var busy = false;
 var response = context.Response;
 var config = GetConfiguration();
 // check the max number of simultaneous sessions that the machine can accommodate.
 if (config.MaxSessions > 0)
 busy |= SessionManager.ActiveSessionCount > config.MaxSessions;
 // check the max amount of memory available before returning a busy error.
 if (config.MaxMemory > 0)
 busy |= GetMemoryUsed() > config.MaxMemory;
 // check the max amount of cpu available before returning a busy error.
 if (config.MaxCPU > 0)
 busy |= GetCPULoad() > config.MaxCPU;
 // delegate to check if the server is available through some other criteria.
 if (IsServerAvailable != null)
 busy |= !IsServerAvailable();
 // when busy, return the configured status code together with the Retry-After header (at least 10 seconds).
 if (busy) {
 // A configured RetryAfter below 10, including 0 or a negative number, is sent as 10.
 response.AddHeader("Retry-After", Math.Max(10, config.RetryAfter).ToString());
 response.StatusCode = config.ReturnCode;
 }
 else
 response.StatusCode = 200;
 }
 private static int GetMemoryUsed()
 {
 lock (_memCounterLock)
 {
 if (_memCounter == null)
 _memCounter = new PerformanceCounter("Memory", "% Committed Bytes in Use", true);
 }
 // NextValue compares against the previous sample, so the first reading of a new counter is always
 // 0 and only later calls report a real percentage; the value is truncated, e.g. 69.9 becomes 69,
 // which is not above a limit of 69.
 return (int)_memCounter.NextValue();
 }
 private static int GetCPULoad()
 {
 lock (_cpuCounterLock)
 {
 if (_cpuCounter == null)
 _cpuCounter = new PerformanceCounter("Processor", "% Processor Time", "_Total", true);
 }
 // Like the memory counter, the first sample after creation reads 0, so the first health check
 // never reports the CPU as busy.
 return (int)_cpuCounter.NextValue();
 }
 static Configuration _configuration;
 /// <summary>
 /// Returns the configuration information read from the Healthcheck.json file in the bin folder.
 /// </summary>
 private static Configuration GetConfiguration()
 {
 if (_configuration == null)
 {
 lock (typeof(HealthCheck))
 {
 // Checked again inside the lock so that two threads racing on the first call create and fill only
 // one Configuration.
 if (_configuration == null)
 {
 _configuration = new Configuration();
 // read from the healthcheck.json file
 dynamic file = WisejSerializer.Parse(ResourceManager.GetResourceContent("Healthcheck.json", "bin", null));
 if (file != null)
 {
 // A key missing from the file keeps the default value; the dynamic result is converted to int
 // when assigned, so a present value must convert to an integer.
 _configuration.MaxCPU = file.maxCPU ?? _configuration.MaxCPU;
 _configuration.MaxSessions = file.maxSessions ?? _configuration.MaxSessions;
 _configuration.MaxMemory = file.maxMemory ?? _configuration.MaxMemory;
 _configuration.ReturnCode = file.returnCode ?? _configuration.ReturnCode;
 _configuration.RetryAfter = file.retryAfter ?? _configuration.RetryAfter;
 }
 }
 }
 }
 return _configuration;
 }
 internal class Configuration
 {
 public int MaxCPU = 100;
 public int MaxSessions = 100;
 public int MaxMemory = 70;
 public int ReturnCode = 503;
 public int RetryAfter = 10;
 }
 }
}
