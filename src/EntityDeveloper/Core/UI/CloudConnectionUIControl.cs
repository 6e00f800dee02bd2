using System;
using System.Collections.Generic;
using System.Data.Common;
using System.Drawing;
using System.Net;
using System.Windows.Forms;

namespace EntityDeveloper
{
  // The connection panel of a cloud source: a "save credentials" box of its own and a sign-in
  // button (shown by the sources that sign in through the browser, see IOAuthVendor).
  public class CloudConnectionUIControl : ConnectionUIControl
  {
    protected CheckBox chkPersistSecurityInfo;
    protected Button btOAuthConnect;

    public CloudConnectionUIControl(Vendor vendor) : base(vendor)
    {
      cbPersistSecurityInfo.Visible = false;
      chkPersistSecurityInfo = new CheckBox { AutoSize = true, Location = cbPersistSecurityInfo.Location, Name = "chkPersistSecurityInfo",
        TabIndex = cbPersistSecurityInfo.TabIndex, Tag = "Persist Security Info", Text = "Allow sa&ving password" };
      chkPersistSecurityInfo.CheckedChanged += PropertyChanged;
      btOAuthConnect = new Button { Name = "btOAuthConnect", Size = new Size(120, 23), Text = "&Sign In...", Visible = false, UseVisualStyleBackColor = true };
      btOAuthConnect.Click += btOAuthConnect_Click;
      gbConnectionParameters.Controls.Add(chkPersistSecurityInfo);
      gbConnectionParameters.Controls.Add(btOAuthConnect);
    }

    // The boxes that hold a secret: their text is masked.
    protected virtual List<Control> GetPasswordControls()
    {
      return new List<Control> { lbPassword, tbPassword };
    }

    protected override void OnLoad(EventArgs e)
    {
      base.OnLoad(e);
      foreach (Control control in GetPasswordControls())
        if (control is TextBox)
          ((TextBox)control).UseSystemPasswordChar = true;
    }

    // Takes in the connection string that the sign-in produced.
    protected virtual void MergeAuthConnectConnectionString(string connectionString)
    {
      DbConnectionStringBuilder signedIn = new DbConnectionStringBuilder { ConnectionString = connectionString };
      foreach (string key in signedIn.Keys)
        ConnectionStringBuilder[key] = signedIn[key];
      LoadProperties();
    }

    void btOAuthConnect_Click(object sender, EventArgs e)
    {
      IOAuthVendor oauth = vendor as IOAuthVendor;
      if (oauth == null)
        return;
      Dictionary<string, string> parameters;
      string link = oauth.GetOAuthLink(ConnectionStringBuilder, out parameters);
      string query = null;
      // Mono's WebBrowser has no engine here: the sign-in page is followed without one, as far as
      // its redirects lead (a page that waits for the user's input signs nobody in).
      if (Type.GetType("Mono.Runtime") != null)
        query = FollowSignIn(EntityDeveloper.Core.OAuthServers.Map(link), oauth.OAuthDestinationHost);
      else
      using (Form form = new Form { Text = btOAuthConnect.Text.Replace("&", "").TrimEnd('.'), Size = new Size(800, 600), StartPosition = FormStartPosition.CenterParent, ShowInTaskbar = false })
      {
        WebBrowser browser = new WebBrowser { Dock = DockStyle.Fill, ScriptErrorsSuppressed = true };
        browser.Navigating += (s, a) =>
        {
          if (a.Url == null || !string.Equals(a.Url.Host, oauth.OAuthDestinationHost, StringComparison.OrdinalIgnoreCase))
            return;
          a.Cancel = true;
          query = a.Url.Query.TrimStart('?');
          form.DialogResult = DialogResult.OK;
        };
        form.Controls.Add(browser);
        // A source whose sign-in server is replaced (see OAuthServers) signs in there.
        form.Shown += (s, a) => browser.Navigate(EntityDeveloper.Core.OAuthServers.Map(link));
        if (form.ShowDialog(this) != DialogResult.OK)
          return;
      }
      if (query != null)
        MergeAuthConnectConnectionString(oauth.OAuthQueryToConnectionString(ConnectionStringBuilder, query, parameters));
    }

    // The query the sign-in pages send the browser back with to the source's redirect host.
    private static string FollowSignIn(string url, string destinationHost)
    {
      for (int i = 0; i < 10; i++)
      {
        HttpWebRequest request = WebRequest.CreateHttp(url);
        request.AllowAutoRedirect = false;
        string location;
        using (HttpWebResponse response = (HttpWebResponse)request.GetResponse())
          location = response.Headers["Location"];
        if (location == null)
          return null;
        Uri next = new Uri(new Uri(url), location);
        if (string.Equals(next.Host, destinationHost, StringComparison.OrdinalIgnoreCase))
          return next.Query.TrimStart('?');
        url = EntityDeveloper.Core.OAuthServers.Map(next.AbsoluteUri);
      }
      return null;
    }
  }
}
