/*
 * Adapts the shared connection editor to Salesforce. It hides the port and database rows, moves
 * the security-token row into the freed space, and shows the connection string with its secrets
 * masked. LoadProperties fills the controls from the stored properties. Later edits go through
 * SetProperty, and both paths refresh the masked text.
 */
using System;
using System.Windows.Forms;
using System.Text;

namespace Devart.Data.Salesforce.Vs.DDEX
{
  partial class SalesforceConnectionUIControl : Devart.Common.Vs.DDEX.ConnectionUIControl
  {
    private string connectionString = string.Empty;

    public SalesforceConnectionUIControl()
    {
      InitializeComponent();

      lbPort.Visible = false;
      nudPort.Visible = false;
      lbDatabase.Visible = false;
      cbDatabase.Visible = false;


      // 33 is the row pitch: the port box sits at y 61, user at 94 and password at 127, so each
      // row moves up one slot.
      int delta = 33;
      lbUser.Top -= delta;
      tbUserId.Top -= delta;
      lbPassword.Top -= delta;
      tbPassword.Top -= delta;
      // The token row moves up 2 × 33 + 19 = 85, from y 212 to 127, just below the password box at
      // its new y of 94.
      lbSecurityToken.Top -= (delta *2 + 19);
      tbSecurityToken.Top -= (delta* 2 + 19);

      // Keeps the persist checkbox, which now sits below the token box, right after it in tab
      // order: 13 + 1 = 14.
      cbPersistSecurityInfo.TabIndex = tbSecurityToken.TabIndex + 1;

      this.Height -= delta* 2;
    }

    protected void SalesforcePropertyChanged(object sender, EventArgs arg)
    {
      PropertyChanged(sender, arg);
    }

    public override void LoadProperties()
    {
      this.loading = true;

      try
      {
        this.cbHost.Text = ConnectionProperties["Host"] == null ? string.Empty : ConnectionProperties["Host"].ToString();
        this.tbUserId.Text = ConnectionProperties["User Id"] == null ? string.Empty : ConnectionProperties["User Id"].ToString();

        // bool.Parse accepts only true or false text and throws on anything else; the finally
        // block still resets loading.
        cbPersistSecurityInfo.Checked = ConnectionProperties["Persist Security Info"] != null &&
          bool.Parse(ConnectionProperties["Persist Security Info"].ToString());

        if (this.cbPersistSecurityInfo.Checked)
        {
          this.tbPassword.Text = ConnectionProperties["Password"] == null ? string.Empty : ConnectionProperties["Password"].ToString();
          this.tbSecurityToken.Text = ConnectionProperties["Security Token"] == null ? string.Empty : ConnectionProperties["Security Token"].ToString();
        }

        tbConnectionString.Text = GetUsersConnectionString(ConnectionProperties.ToString());
      }
      finally
      {
        this.loading = false;
      }
    }

    protected override void SetProperty(string name, string value)
    {
      ConnectionProperties[name] = value;

      this.tbConnectionString.Text = GetUsersConnectionString(ConnectionProperties.ToString());
    }

    string GetUsersConnectionString(string connectionString)
    {
      SalesforceConnectionStringBuilder connectionBuilder = new SalesforceConnectionStringBuilder(connectionString);

      // Masking works on a fresh builder parsed from the given string, so ConnectionProperties
      // keeps the real values; a password of abc shows as ***.
      if (!string.IsNullOrEmpty(connectionBuilder.Password))
      {
        StringBuilder protectedPassword = new StringBuilder();
        protectedPassword.Append('*', connectionBuilder.Password.Length);

        connectionBuilder.Password = protectedPassword.ToString();
      }

      if (!string.IsNullOrEmpty(connectionBuilder.SecurityToken))
      {
        StringBuilder protectedToken = new StringBuilder();
        protectedToken.Append('*', connectionBuilder.SecurityToken.Length);

        connectionBuilder.SecurityToken = protectedToken.ToString();
      }

      return connectionBuilder.ToString();
    }

    private void SalesforceConnectionUIControl_Load(object sender, EventArgs e)
    {
      this.cbHost.Items.Clear();
      this.cbHost.Items.Add("login.salesforce.com");
      this.cbHost.Items.Add("login.database.com");
    }
  }
}
