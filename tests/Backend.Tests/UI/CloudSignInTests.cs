using System;
using System.Collections.Generic;
using System.Data.Common;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using Devart.Shell.Studio;
using EntityDeveloper;
using EntityDeveloper.Core;
using Microsoft.Win32;
using Xunit;

namespace Backend.Tests.UI
{
    // The OAuth sign-in of a cloud source (MailChimp) against a replacement sign-in server on
    // loopback, which the option Options\OAuthServers puts in the place of the source's own.
    [Collection("Program")]
    public class CloudSignInTests
    {
        // The MailChimp ADO.NET provider can't be had here; the vendor only builds connection strings with it.
        public sealed class MailChimpFactory : DbProviderFactory
        {
            public static readonly MailChimpFactory Instance = new MailChimpFactory();
            public override DbConnectionStringBuilder CreateConnectionStringBuilder() { return new DbConnectionStringBuilder(); }
        }

        // The sign-in page agrees at once and sends the browser back with a code; the token
        // endpoint gives an access token for that code.
        private static void Serve(HttpListener listener, List<string> tokenRequests)
        {
            while (true)
            {
                HttpListenerContext context;
                try { context = listener.GetContext(); }
                catch (HttpListenerException) { return; }
                catch (ObjectDisposedException) { return; }
                if (context.Request.Url.AbsolutePath == "/oauth2/authorize")
                    context.Response.Redirect(context.Request.QueryString["redirect_uri"] + "?code=C0DE");
                else
                {
                    string body = new StreamReader(context.Request.InputStream).ReadToEnd();
                    lock (tokenRequests)
                        tokenRequests.Add(context.Request.Url.AbsolutePath + " " + body);
                    bool valid = body.Split('&').Contains("code=C0DE");
                    context.Response.StatusCode = valid ? 200 : 400;
                    context.Response.ContentType = "application/json";
                    byte[] answer = Encoding.UTF8.GetBytes(valid ? "{\"access_token\":\"T0KEN-us1\",\"token_type\":\"bearer\"}" : "{\"error\":\"invalid_grant\"}");
                    context.Response.OutputStream.Write(answer, 0, answer.Length);
                }
                context.Response.Close();
            }
        }

        [Fact]
        public void MailChimpSignIn_GetsTheApiKeyFromTheReplacementServer()
        {
            TcpListener free = new TcpListener(IPAddress.Loopback, 0);
            free.Start();
            int port = ((IPEndPoint)free.LocalEndpoint).Port;
            free.Stop();
            // The run's own registry first (ShellRunner's start), then the option in it.
            System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(ShellRunner).TypeHandle);
            string options = new StudioInitParameters(EdProductInfo.Instance).RegistryRoot + @"Options\OAuthServers";
            List<string> tokenRequests = new List<string>();
            HttpListener listener = new HttpListener();
            listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
            listener.Start();
            Thread server = new Thread(() => Serve(listener, tokenRequests)) { IsBackground = true };
            server.Start();
            try
            {
                using (RegistryKey key = Registry.CurrentUser.CreateSubKey(options))
                    key.SetValue("https://login.mailchimp.com/", "http://127.0.0.1:" + port + "/");
                ShellRunner.Run(mainForm =>
                {
                    MailChimpVendor vendor = new MailChimpVendor("");
                    Dictionary<string, string> parameters;
                    string link = OAuthServers.Map(vendor.GetOAuthLink(vendor.CreateConnectionStringBuilder(), out parameters));
                    Assert.StartsWith("http://127.0.0.1:" + port + "/oauth2/authorize?", link);

                    // The browser: the sign-in page sends it to the source's redirect address,
                    // where the sign-in control takes the query.
                    HttpWebRequest request = WebRequest.CreateHttp(link);
                    request.AllowAutoRedirect = false;
                    Uri back;
                    using (HttpWebResponse response = (HttpWebResponse)request.GetResponse())
                        back = new Uri(response.Headers["Location"]);
                    Assert.Equal(vendor.OAuthDestinationHost, back.Host);

                    string connectionString = vendor.OAuthQueryToConnectionString(vendor.CreateConnectionStringBuilder(), back.Query, parameters);
                    Assert.Equal("T0KEN-us1", new DbConnectionStringBuilder { ConnectionString = connectionString }["APIKey"]);
                    // A code the server did not give is refused with its answer as the message.
                    Exception refused = Assert.Throws<InvalidOperationException>(() => vendor.OAuthQueryToConnectionString(vendor.CreateConnectionStringBuilder(), "code=OTHER", parameters));
                    Assert.Contains("invalid_grant", refused.Message);
                });
                Assert.StartsWith("/oauth2/token code=C0DE&grant_type=authorization_code&client_id=", tokenRequests[0]);
            }
            finally
            {
                Registry.CurrentUser.DeleteSubKey(options, false);
                listener.Close();
            }
        }
    }
}
