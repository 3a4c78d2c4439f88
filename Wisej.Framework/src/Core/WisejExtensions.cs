using System;

using Microsoft.AspNetCore.Builder;

namespace Wisej.Core
{
    /// <summary>
    /// Provides the extension methods for the ASP.NET middleware handlers.
    /// </summary>
    public static class WisejExtensions
    {
        /// <summary>
        /// Configures the ASP.NET application to serve Wisej requests.
        /// </summary>
        /// <param name="app">The <see cref="IApplicationBuilder"/> instance.</param>
        [CLSCompliant(false)]
        public static IApplicationBuilder UseWisej(this IApplicationBuilder app) => app.UseWebSockets().UseMiddleware<WisejMiddleware>(app);
    }
}
