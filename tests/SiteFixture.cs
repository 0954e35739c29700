/*
 * Finds the solution root from the test binaries' folder, takes a free loopback port, starts the
 * site script there through bash and polls the root page until it answers. Dispose terminates the
 * process, and the collection definition makes xunit share one instance across the "site" tests.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using Prilavik.Bellevue.Resources;
using Xunit;

namespace BackEnd.Tests
{
    /// <summary>
    /// Serves the built demo site with ./serve.sh on a free port for the tests of the "site" collection,
    /// and stops it afterwards.
    /// </summary>
    public class SiteFixture : IDisposable
    {
        private readonly Process server;
        private readonly string baseUrl;

        public SiteFixture()
        {
            string root = AppDomain.CurrentDomain.BaseDirectory;
            // Climbs one directory per pass until BackEnd.sln appears; trimming the trailing slash
            // makes GetDirectoryName return the parent.
            while (!File.Exists(Path.Combine(root, "BackEnd.sln")))
                root = Path.GetDirectoryName(root.TrimEnd('/'));

            // Port 0 lets the OS pick a free port; the listener stops so the server can bind it.
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            baseUrl = "http://127.0.0.1:" + port;

            // With exec, bash becomes the script, so server.Id is the process that Dispose
            // signals.
            server = Process.Start(new ProcessStartInfo("bash", "-c 'exec ./serve.sh " + port + " >/dev/null 2>&1'")
            {
                WorkingDirectory = root,
                UseShellExecute = false
            });

            var deadline = DateTime.Now.AddMinutes(2);
            while (true)
            {
                // Only connection failures are retried, and only while the deadline holds and the
                // server is alive; anything else stops the server and rethrows.
                try
                {
                    Get("/");
                    return;
                }
                catch (WebException) when (DateTime.Now < deadline && !server.HasExited)
                {
                    Thread.Sleep(500);
                }
                catch
                {
                    Dispose();
                    throw;
                }
            }
        }

        public string Get(string path)
        {
            using (var client = new WebClient())
                return client.DownloadString(baseUrl + path);
        }

        /// <summary>A Bellevue page ends with the debugger panel, styled by the engine's embedded debugger.css.</summary>
        public static void AssertBellevueDebugger(string html)
        {
            Assert.Contains("<style type=\"text/css\">" + Fetcher.Get(Resource.DebuggerStyleSheet) + "</style>", html);
            Assert.Contains("<h2>Bellevue debugger</h2>", html);
            Assert.EndsWith("</ul>\n</div>", html.TrimEnd());
        }

        public void Dispose()
        {
            Process.Start("kill", "-TERM " + server.Id).WaitForExit();
            server.WaitForExit(30000);
        }
    }

    [CollectionDefinition("site")]
    public class SiteCollection : ICollectionFixture<SiteFixture>
    {
    }
}
