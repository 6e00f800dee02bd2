using System;
using System.Collections.Generic;
using System.Drawing;
using System.Net;
using System.Windows.Forms;
using Microsoft.Win32;

namespace Devart.Common.Vs.DDEX
{
    // The OAuth sign-in of a provider: the page the user signs in at, the host the browser is sent back to, and the
    // connection string made of the query it comes back with.
    public abstract class OAuthProvider
    {
        public abstract string GetAuthorizationUrl(out Dictionary<string, string> state);

        public abstract string CallbackHost { get; }

        public abstract string GetConnectionString(string query, Dictionary<string, string> state);

        public abstract string DisplayName { get; }

        public string ProductName
        {
            get { return DisplayName; }
        }
    }

    // The sign-in window: the sign-in page in a browser with its address bar. When the browser is sent to the
    // provider's callback host (followed or typed into the address bar), its query becomes the connection string.
    public class OAuthConnectionForm : Form
    {
        private readonly OAuthProvider provider;
        private Dictionary<string, string> state;
        protected TextBox txtAddress;
        protected Button btGo;
        protected WebBrowser browser;

        public OAuthConnectionForm(OAuthProvider provider)
        {
            this.provider = provider;
            Text = provider.DisplayName + " - Sign In";
            ClientSize = new Size(800, 600);
            StartPosition = FormStartPosition.CenterParent;
            ShowInTaskbar = false;
            txtAddress = new TextBox { Name = "txtAddress", Location = new Point(4, 4), Size = new Size(712, 21), Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right };
            btGo = new Button { Name = "btGo", Text = "Go", Location = new Point(720, 3), Size = new Size(76, 23), Anchor = AnchorStyles.Top | AnchorStyles.Right };
            btGo.Click += delegate { Go(txtAddress.Text); };
            browser = new WebBrowser { Location = new Point(0, 30), Size = new Size(800, 570), ScriptErrorsSuppressed = true,
                Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right };
            browser.Navigating += (s, e) =>
            {
                if (e.Url != null && IsCallback(e.Url))
                {
                    e.Cancel = true;
                    Complete(e.Url);
                }
            };
            browser.Navigated += (s, e) => { if (e.Url != null) txtAddress.Text = e.Url.AbsoluteUri; };
            Controls.AddRange(new Control[] { txtAddress, btGo, browser });
            AcceptButton = btGo;
        }

        public string ConnectionString { get; private set; }

        protected override void OnShown(EventArgs e)
        {
            base.OnShown(e);
            try
            {
                OAuthServers.Load(provider);
                string url = OAuthServers.Map(provider.GetAuthorizationUrl(out state));
                txtAddress.Text = url;
                browser.Navigate(url);
            }
            catch (Exception ex)
            {
                Messenger.ShowError(ex, provider.ProductName);
                DialogResult = DialogResult.Cancel;
            }
        }

        private bool IsCallback(Uri url)
        {
            return string.Equals(url.Host, provider.CallbackHost, StringComparison.OrdinalIgnoreCase);
        }

        private void Go(string address)
        {
            Uri url;
            if (!Uri.TryCreate(address, UriKind.Absolute, out url))
                return;
            if (IsCallback(url))
                Complete(url);
            else
                browser.Navigate(url);
        }

        private void Complete(Uri url)
        {
            try
            {
                ConnectionString = provider.GetConnectionString(url.Query, state);
                DialogResult = DialogResult.OK;
            }
            catch (Exception ex)
            {
                Messenger.ShowError(ex, provider.ProductName);
            }
        }
    }

    // Replacement sign-in servers: each value of HKCU\Software\Devart\<product>\Options\OAuthServers maps the address
    // of a sign-in server (the value name, e.g. "https://oauth.example.com/") to the server used instead (the value).
    // The token requests to a mapped address go to its replacement, and the sign-in page is opened there. The map is
    // the application domain's ("OAuthServers"), shared with the other sign-in code of the process; a later Load takes
    // over a server's address.
    internal static class OAuthServers
    {
        private static readonly object creating = new object();

    private static Dictionary<string, string> servers
        {
            get
            {
                lock (creating)
                {
                    Dictionary<string, string> map = AppDomain.CurrentDomain.GetData("OAuthServers") as Dictionary<string, string>;
                    if (map == null)
                        AppDomain.CurrentDomain.SetData("OAuthServers", map = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase));
                    return map;
                }
            }
        }

        public static void Load(OAuthProvider provider)
        {
            using (RegistryKey key = Registry.CurrentUser.OpenSubKey(@"Software\Devart\" + provider.ProductName + @"\Options\OAuthServers"))
            {
                if (key == null)
                    return;
                lock (servers)
                    foreach (string server in key.GetValueNames())
                    {
                        string replacement = key.GetValue(server) as string;
                        if (string.IsNullOrEmpty(replacement))
                            continue;
                        if (!servers.ContainsKey(server))
                            WebRequest.RegisterPrefix(server, new ReplacementRequestCreator());
                        servers[server] = replacement;
                    }
            }
        }

        public static string Map(string url)
        {
            KeyValuePair<string, string> mapped = default(KeyValuePair<string, string>);
            lock (servers)
                foreach (KeyValuePair<string, string> server in servers)
                    if (url.StartsWith(server.Key, StringComparison.OrdinalIgnoreCase) && (mapped.Key == null || server.Key.Length > mapped.Key.Length))
                        mapped = server;
            return mapped.Key == null ? url : mapped.Value.TrimEnd('/') + "/" + url.Substring(mapped.Key.Length).TrimStart('/');
        }

        private sealed class ReplacementRequestCreator : IWebRequestCreate
        {
            public WebRequest Create(Uri uri)
            {
                return WebRequest.CreateDefault(new Uri(Map(uri.AbsoluteUri)));
            }
        }
    }
}
