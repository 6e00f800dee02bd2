/*
 * Shows a connection panel where the user picks a data center and enters a refresh token. The
 * database, host, port, user and password rows are hidden and the control is made shorter.
 * LoadProperties copies the DataCenter, Persist Security Info and Refresh Token keys from
 * ConnectionStringBuilder into the controls while the loading flag is set. Edits in the data
 * center list or the token box reach the base PropertyChanged through ZohoPropertyChanged.
 */
using System;
using System.Collections.Generic;
using System.Data.Common;
using System.Windows.Forms;
using EntityDeveloper.DbMetaData;

namespace EntityDeveloper
{
  public partial class ZohoBooksConnectionUIControl : CloudConnectionUIControl
  {
    public ZohoBooksConnectionUIControl(Vendor vendor)
      : base(vendor)
    {
      InitializeComponent();
      chkPersistSecurityInfo.Text = "Allow sa&ving security info";

      lbDomain.Text = "&Data Center";
      // The Tag becomes the same DataCenter key that LoadProperties reads, replacing the
      // designer's "Domain".
      cbDomain.Tag = "DataCenter";
      this.cbDomain.Items.Clear();
      this.cbDomain.Items.Add("Australia");
      this.cbDomain.Items.Add("Canada");
      this.cbDomain.Items.Add("China");
      this.cbDomain.Items.Add("Europe");
      this.cbDomain.Items.Add("India");
      this.cbDomain.Items.Add("Japan");
      this.cbDomain.Items.Add("UK");
      this.cbDomain.Items.Add("US");
      this.cbDomain.DropDownStyle = ComboBoxStyle.DropDownList;
      // Defaults to the last item: with 8 items the index is 7, which is "US".
      this.cbDomain.SelectedIndex = cbDomain.Items.Count - 1;
      this.cbDomain.SelectedIndexChanged += new System.EventHandler(this.ZohoPropertyChanged);

      lbSecurityToken.Text = "Re&fresh Token";
      this.tbSecurityToken.Tag = "Refresh Token";

      this.btOAuthConnect.Visible = true;

      this.lbDatabase.Visible = false;
      this.cbDatabase.Visible = false;
      this.lbHost.Visible = false;
      this.cbHost.Visible = false;
      this.lbPort.Visible = false;
      this.nudPort.Visible = false;
      this.lbUser.Visible = false;
      this.tbUserId.Visible = false;
      this.lbPassword.Visible = false;
      this.tbPassword.Visible = false;

      int lineHeight = 33;
      // Shrinks the control by 4 × 33 = 132 pixels.
      this.DecrementHeight(lineHeight * 4);
    }

    /// <summary>
    /// Wired to TextChanged on both edit controls and to SelectedIndexChanged on the data center
    /// list.
    /// </summary>
    protected void ZohoPropertyChanged(object sender, EventArgs arg)
    {
      this.PropertyChanged(sender, arg);
    }

    public override void LoadProperties()
    {
      this.loading = true;
      try
      {
        cbDomain.Text = ConnectionStringBuilder["DataCenter"] == null ? String.Empty : ConnectionStringBuilder["DataCenter"].ToString();
        // The null check short-circuits, so a missing key leaves the box unchecked. A value
        // Boolean.Parse rejects throws, and the finally block still clears loading.
        chkPersistSecurityInfo.Checked = (ConnectionStringBuilder["Persist Security Info"] != null) &&
          Boolean.Parse(ConnectionStringBuilder["Persist Security Info"].ToString());
        tbSecurityToken.Text = ConnectionStringBuilder["Refresh Token"] == null ? String.Empty : ConnectionStringBuilder["Refresh Token"].ToString();

        this.tbConnectionString.Text = this.GetUsersConnectionString(ConnectionStringBuilder.ToString());
      }
      finally
      {
        this.loading = false;
      }
    }

    protected override List<Control> GetPasswordControls()
    {
      return new List<Control>() { this.lbSecurityToken, this.tbSecurityToken };
    }

    public override string[] SecurityKeywords
    {
      get { return new string[] { "Refresh Token", "Client Id", "Client Secret" }; }
    }
  }
}
