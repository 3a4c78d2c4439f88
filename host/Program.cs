using System;
using System.IO;
using System.Reflection;

using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.Extensions.FileProviders;

using Wisej.Core;

namespace Wisej.Host
{
	/// <summary>
	/// Serves the app folder named on the command line (its Default.json, Default.html and
	/// bin/ assemblies) with the framework's middleware, on 127.0.0.1 at the port given as the second
	/// argument or in the PORT environment variable.
	/// </summary>
	public static class Program
	{
		public static void Main(string[] args)
		{
			var port = args.Length > 1 ? args[1] : Environment.GetEnvironmentVariable("PORT") ?? "5000";
			using (var host = Start(args[0], int.Parse(port)))
				host.WaitForShutdown();
		}

		/// <summary>
		/// Starts serving <paramref name="appFolder"/> on 127.0.0.1:<paramref name="port"/> (0 picks a free port).
		/// </summary>
		public static IWebHost Start(string appFolder, int port)
		{
			var root = Path.GetFullPath(appFolder);
			var client = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "client");

			// the app's assemblies (startup class, main window) are loaded from its bin folder.
			AppDomain.CurrentDomain.AssemblyResolve += (s, e) =>
			{
				var path = Path.Combine(root, "bin", new AssemblyName(e.Name).Name + ".dll");
				return File.Exists(path) ? Assembly.LoadFrom(path) : null;
			};

			var host = new WebHostBuilder()
				.UseKestrel()
				.UseUrls($"http://127.0.0.1:{port}")
				.UseContentRoot(root)
				.UseWebRoot(root)
				.Configure(app => app
					.UseWisej()
					.UseStaticFiles()
					.UseStaticFiles(new StaticFileOptions { FileProvider = new PhysicalFileProvider(client) }))
				.Build();

			host.Start();
			return host;
		}
	}
}
