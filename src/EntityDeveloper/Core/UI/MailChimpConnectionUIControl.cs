using System.Drawing;

namespace EntityDeveloper
{
  // The connection panel of MailChimp: the API key, typed in or brought by the Sign In button
  // (see MailChimpVendor's OAuth sign-in); user, host, port and database rows are hidden.
  public class MailChimpConnectionUIControl : CloudConnectionUIControl
  {
    public MailChimpConnectionUIControl(Vendor vendor)
      : base(vendor)
    {
      lbPassword.Text = "API &Key";
      tbPassword.Tag = "APIKey";
      btOAuthConnect.Location = tbUserId.Location;
      btOAuthConnect.Visible = true;

      lbUser.Visible = false;
      tbUserId.Visible = false;
      lbHost.Visible = false;
      cbHost.Visible = false;
      lbPort.Visible = false;
      nudPort.Visible = false;
      lbDatabase.Visible = false;
      cbDatabase.Visible = false;
      // The host, port and database rows go; the sign-in button takes the user row.
      DecrementHeight(33 * 3);
    }

    public override void LoadProperties()
    {
      loading = true;
      try
      {
        tbPassword.Text = ConnectionStringBuilder["APIKey"] == null ? string.Empty : ConnectionStringBuilder["APIKey"].ToString();
        chkPersistSecurityInfo.Checked = ConnectionStringBuilder["Persist Security Info"] != null && bool.Parse(ConnectionStringBuilder["Persist Security Info"].ToString());
        tbConnectionString.Text = GetUsersConnectionString(ConnectionStringBuilder.ToString());
      }
      finally
      {
        loading = false;
      }
    }

    public override string[] SecurityKeywords
    {
      get { return new string[] { "APIKey" }; }
    }
  }
}
