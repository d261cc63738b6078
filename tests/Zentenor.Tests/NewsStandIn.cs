using System.Configuration;
using System.Linq;

namespace Zentenor.Tests
{
    /// <summary>
    /// Starts the news and search stand-in (stubs/NewsApi) once a run on a free loopback port and points the host settings at it.
    /// </summary>
    public static class NewsStandIn
    {
        static NewsStandIn()
        {
            // Port 0 lets the OS pick a free port. The real address is read from app.Urls only
            // after StartAsync.
            var app = NewsApiStandIn.Build(new[] { "--urls", "http://127.0.0.1:0" });
            app.StartAsync().GetAwaiter().GetResult();
            foreach (var key in new[] { "NewsApiHost", "NewsHost", "NewsPortalHost", "GoogleApiHost" })
            {
                // The settings are written at run time, so they hold only for services that read
                // them after this static constructor runs.
                ConfigurationManager.AppSettings[key] = app.Urls.First();
            }
        }

        /// <summary>
        /// The body is empty on purpose: calling it forces the static constructor to run once.
        /// </summary>
        public static void Ensure()
        {
        }
    }
}
