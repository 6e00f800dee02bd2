using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using Devart.Data.QuickBooks;
using Devart.Shell.Studio;
using EntityDeveloper;
using EntityDeveloper.Core;
using EntityDeveloper.DbMetaData;
using EntityDeveloper.DbMetaData.Specific;
using Microsoft.Win32;
using QuickBooksOnlineServer;
using Xunit;

namespace Backend.Tests.UI
{
    // The QuickBooks vendor of the designer: the program's config gives it for the provider; its OAuth 1.0a
    // sign-in runs against the replacement QuickBooks server (Options\OAuthServers sends the sign-in hosts there),
    // and the signed-in connection reads tables and columns through the vendor's metadata provider, behind the
    // provider's licence check.
    [Collection("Program")]
    public class QuickBooksSignInTests
    {
        /// <summary>
        /// Static, so the delegate handed to DoCallBack carries no instance into the other domain.
        /// </summary>
        private static void ProgramGivesTheVendor()
        {
            Assert.IsType<QuickBooksVendor>(ProvidersManager.GetVendor(ProvidersManager.dcQuickBooksInvariantName, ""));
        }

        [Fact]
        public void SignInAndMetadataAgainstTheReplacementServer()
        {
            string exe = typeof(EdGenericConfiguration).Assembly.Location;
            // The domain's base folder and config file are the program's, so ProvidersManager
            // resolves the vendor from the program's config rather than the test runner's.
            AppDomain domain = AppDomain.CreateDomain("program", null, new AppDomainSetup { ApplicationBase = Path.GetDirectoryName(exe), ConfigurationFile = exe + ".config" });
            // Unloaded in finally, so a failed assertion still leaves no extra domain behind.
            try { domain.DoCallBack(ProgramGivesTheVendor); }
            finally { AppDomain.Unload(domain); }

            // Port 0 lets the system pick a free loopback port. The listener is stopped at once so
            // Server can bind that port.
            TcpListener free = new TcpListener(IPAddress.Loopback, 0);
            free.Start();
            int port = ((IPEndPoint)free.LocalEndpoint).Port;
            free.Stop();
            // Runs ShellRunner's static constructor here, before StudioInitParameters reads the
            // registry root, rather than at the first Run below.
            System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(ShellRunner).TypeHandle);
            string options = new StudioInitParameters(EdProductInfo.Instance).RegistryRoot + @"Options\OAuthServers";
            // "4620816365" is the company the server signs in as; the connection panel must show
            // it as tbUserId.
            using (Server server = new Server(port, "4620816365", "YOUR_CONSUMER_KEY", "YOUR_CONSUMER_SECRET", "at1", "ts1"))
            {
                Redirect.Register(server.Url);
                try
                {
                    // A per-user key under the program's registry root. Each value sends one
                    // Intuit sign-in host to the local server. The finally below deletes the key,
                    // and its false argument means no throw if the key is already gone.
                    using (RegistryKey key = Registry.CurrentUser.CreateSubKey(options))
                    {
                        key.SetValue("https://oauth.intuit.com/", server.Url);
                        key.SetValue("https://appcenter.intuit.com/", server.Url);
                    }
                    ShellRunner.Run(mainForm =>
                    {
                        QuickBooksVendor vendor = new QuickBooksVendor("");
                        Dictionary<string, string> parameters;
                        // The out parameters must be kept: OAuthQueryToConnectionString needs them
                        // together with the returned query.
                        string link = OAuthServers.Map(vendor.GetOAuthLink(vendor.CreateConnectionStringBuilder(), out parameters));
                        Assert.StartsWith(server.Url + "connect/begin?oauth_token=", link);

                        // The browser: the sign-in page sends it back to the vendor's redirect host.
                        HttpWebRequest request = WebRequest.CreateHttp(link);
                        // Without this the request would follow the redirect; the test needs only
                        // its target, read from Location.
                        request.AllowAutoRedirect = false;
                        Uri back;
                        using (HttpWebResponse response = (HttpWebResponse)request.GetResponse())
                            back = new Uri(response.Headers["Location"]);
                        Assert.Equal(vendor.OAuthDestinationHost, back.Host);
                        string connectionString = vendor.OAuthQueryToConnectionString(vendor.CreateConnectionStringBuilder(), back.Query, parameters);
                        // The connection panel shows the signed-in company.
                        using (QuickBooksConnectionUIControl frame = (QuickBooksConnectionUIControl)vendor.GetConnectionFrame())
                        {
                            frame.ConnectionStringBuilder.ConnectionString = connectionString;
                            // LoadProperties fills the controls from the builder, so the
                            // connection string has to be set first.
                            frame.LoadProperties();
                            Assert.Equal("4620816365", frame.Controls.Find("tbUserId", true).Single().Text);
                        }

                        QuickBooksVendor signedIn = new QuickBooksVendor(connectionString);
                        // Open fails with QuickBooksException. OpenInternal opens the same
                        // connection directly, so the metadata provider gets a live connection.
                        Assert.Throws<QuickBooksException>(() => signedIn.Open());
                        ((QuickBooksConnection)signedIn.Connection).OpenInternal();
                        Assert.IsType<CloudMetaDataProvider>(signedIn.DbMetaDataProvider);
                        DbSchema schema = new DbDataSource().AddNewSchema();
                        signedIn.DbMetaDataProvider.FillDbTablesAndViews(schema);
                        DbTable customer = schema.Tables.Single(t => t.Name == "Customer");
                        Assert.Contains(customer.Columns, c => c.Name == "DisplayName" && c.DataType == typeof(string) && !c.Nullable);
                        Assert.Equal("Id", customer.PrimaryKey.Columns.Single().Name);
                        DbForeignKey invoiceCustomer = schema.Tables.Single(t => t.Name == "Invoice").ForeignKeys.Single(k => k.Columns.Single().Name == "CustomerRefId");
                        // Same instance, not just the same name: the foreign key resolves to the
                        // Customer table object filled from this schema.
                        Assert.Same(customer, invoiceCustomer.ReferencedTable);
                    });
                }
                finally
                {
                    Registry.CurrentUser.DeleteSubKey(options, false);
                }
            }
        }
    }
}
