using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Runtime.CompilerServices;
using System.Threading;
using Xunit;

namespace Backend.Tests.Web
{
    [Collection("Program")]
    public class ExampleSiteTests
    {
        private static string ExampleFolder([CallerFilePath] string here = null)
        {
            // CallerFilePath gives this source file's path. Three levels up from
            // tests/Backend.Tests/Web is the repository root, which holds examples/WebProviders.
            return Path.GetFullPath(Path.Combine(Path.GetDirectoryName(here), "../../../examples/WebProviders"));
        }

        // examples/WebProviders with the provider assemblies in its bin folder, served on a free loopback port (by
        // WebProvidersHost: xsp4 4.2 does not start on Mono 6.8): two requests of one session, the first making the
        // users through WebSecurity and the classic provider, the second seeing the session's count kept in SQLite.
        [Fact]
        public void ExampleSiteServesItsPage()
        {
            string site = Path.Combine(Path.GetTempPath(), "site_" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(Path.Combine(site, "bin"));
            foreach (string name in new[] { "Web.config", "Default.aspx" })
                File.Copy(Path.Combine(ExampleFolder(), name), Path.Combine(site, name));
            string output = AppDomain.CurrentDomain.BaseDirectory;
            // The host and provider assemblies come from the test output folder. The site loads
            // them from its own bin folder.
            foreach (string name in new[] { "WebProvidersHost.exe", "Devart.Common.Web.dll", "Devart.Data.SQLite.Web.dll", "Devart.Data.SQLite.dll", "Devart.Data.dll", "System.Data.SQLite.dll", "SQLite.Interop.dll", "WebMatrix.WebData.dll" })
                File.Copy(Path.Combine(output, name), Path.Combine(site, "bin", name));
            // Port 0 lets the OS pick a free loopback port. The listener is stopped before the
            // host starts, so the port is only free, not reserved.
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            var info = new ProcessStartInfo("mono", Path.Combine(site, "bin", "WebProvidersHost.exe") + " " + port + " " + site)
            {
                UseShellExecute = false,
                WorkingDirectory = site,
                RedirectStandardOutput = true
            };
            using (Process host = Process.Start(info))
            {
                try
                {
                    // Reading the host's first line waits until it listens, so the first request
                    // does not race its startup.
                    Assert.StartsWith("Listening", host.StandardOutput.ReadLine());
                    // One cookie container for both requests carries the session cookie, so the
                    // second request sees visits=2 in the same session.
                    var cookies = new CookieContainer();
                    string first = Get("http://127.0.0.1:" + port + "/Default.aspx", cookies);
                    Assert.Contains("ann: valid=True editor=True; bob: valid=True; visits=1", first);
                    Assert.Contains("<td>ann</td>", first);
                    Assert.Contains("visits=2", Get("http://127.0.0.1:" + port + "/Default.aspx", cookies));
                }
                finally
                {
                    // The host is killed in finally so a failed assert leaves no server running.
                    // It must exit before its bin folder can be deleted.
                    host.Kill();
                    host.WaitForExit();
                    Directory.Delete(site, true);
                }
            }
        }

        private static string Get(string url, CookieContainer cookies)
        {
            var request = (HttpWebRequest)WebRequest.Create(url);
            request.CookieContainer = cookies;
            // The timeout is in milliseconds: 120000 is two minutes per request.
            request.Timeout = 120000;
            using (var response = (HttpWebResponse)request.GetResponse())
            using (var reader = new StreamReader(response.GetResponseStream()))
                return reader.ReadToEnd();
        }
    }
}
