#pragma warning disable 108

namespace EntityDeveloper
{
  partial class ZohoBooksConnectionUIControl
  {
    
    private System.ComponentModel.IContainer components = null;

    protected override void Dispose(bool disposing)
    {
      if (disposing && (components != null))
      {
        components.Dispose();
      }
      base.Dispose(disposing);
    }

    
    #region Component Designer generated code

    private void InitializeComponent()
    {
      this.lbDomain = new System.Windows.Forms.Label();
      this.cbDomain = new System.Windows.Forms.ComboBox();
      this.lbSecurityToken = new System.Windows.Forms.Label();
      this.tbSecurityToken = new System.Windows.Forms.TextBox();
      ((System.ComponentModel.ISupportInitialize)(this.nudPort)).BeginInit();
      this.gbConnectionParameters.SuspendLayout();
      this.SuspendLayout();
      // 
      // lbPort
      // 
      this.lbPort.Location = new System.Drawing.Point(8, 197);
      // 
      // lbPassword
      // 
      this.lbPassword.Location = new System.Drawing.Point(8, 222);
      // 
      // lbHost
      // 
      this.lbHost.Location = new System.Drawing.Point(7, 173);
      // 
      // lbUser
      // 
      this.lbUser.Location = new System.Drawing.Point(7, 146);
      // 
      // tbConnectionString
      // 
      this.tbConnectionString.Location = new System.Drawing.Point(0, 277);
      this.tbConnectionString.Size = new System.Drawing.Size(393, 21);
      // 
      // tbPassword
      // 
      this.tbPassword.Location = new System.Drawing.Point(123, 219);
      this.tbPassword.Size = new System.Drawing.Size(261, 21);
      // 
      // tbUserId
      // 
      this.tbUserId.Location = new System.Drawing.Point(122, 143);
      this.tbUserId.Size = new System.Drawing.Size(261, 21);
      // 
      // nudPort
      // 
      this.nudPort.Location = new System.Drawing.Point(123, 195);
      this.nudPort.Size = new System.Drawing.Size(261, 21);
      // 
      // gbConnectionParameters
      // 
      this.gbConnectionParameters.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                  | System.Windows.Forms.AnchorStyles.Left)
                  | System.Windows.Forms.AnchorStyles.Right));
      this.gbConnectionParameters.Controls.Add(this.lbSecurityToken);
      this.gbConnectionParameters.Controls.Add(this.tbSecurityToken);
      this.gbConnectionParameters.Controls.Add(this.lbDomain);
      this.gbConnectionParameters.Controls.Add(this.cbDomain);
      this.gbConnectionParameters.Size = new System.Drawing.Size(393, 254);
      this.gbConnectionParameters.Controls.SetChildIndex(this.tbUserId, 0);
      this.gbConnectionParameters.Controls.SetChildIndex(this.btOAuthConnect, 0);
      this.gbConnectionParameters.Controls.SetChildIndex(this.cbDomain, 0);
      this.gbConnectionParameters.Controls.SetChildIndex(this.lbDomain, 0);
      this.gbConnectionParameters.Controls.SetChildIndex(this.tbSecurityToken, 0);
      this.gbConnectionParameters.Controls.SetChildIndex(this.lbSecurityToken, 0);
      this.gbConnectionParameters.Controls.SetChildIndex(this.lbPort, 0);
      this.gbConnectionParameters.Controls.SetChildIndex(this.lbPassword, 0);
      this.gbConnectionParameters.Controls.SetChildIndex(this.lbUser, 0);
      this.gbConnectionParameters.Controls.SetChildIndex(this.tbPassword, 0);
      this.gbConnectionParameters.Controls.SetChildIndex(this.lbHost, 0);
      this.gbConnectionParameters.Controls.SetChildIndex(this.cbHost, 0);
      this.gbConnectionParameters.Controls.SetChildIndex(this.nudPort, 0);
      this.gbConnectionParameters.Controls.SetChildIndex(this.chkPersistSecurityInfo, 0);
      this.gbConnectionParameters.Controls.SetChildIndex(this.lbDatabase, 0);
      this.gbConnectionParameters.Controls.SetChildIndex(this.cbDatabase, 0);
      // 
      // lbConnectionString
      // 
      this.lbConnectionString.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
      this.lbConnectionString.Location = new System.Drawing.Point(0, 261);
      // 
      // cbDatabase
      // 
      this.cbDatabase.Location = new System.Drawing.Point(122, 24);
      this.cbDatabase.Size = new System.Drawing.Size(261, 21);
      this.cbDatabase.TabIndex = 1;
      // 
      // lbDatabase
      // 
      this.lbDatabase.Location = new System.Drawing.Point(7, 27);
      this.lbDatabase.TabIndex = 0;
      // 
      // chkPersistSecurityInfo
      // 
      this.chkPersistSecurityInfo.Location = new System.Drawing.Point(123, 89);
      // 
      // cbHost
      // 
      this.cbHost.Location = new System.Drawing.Point(122, 170);
      this.cbHost.Size = new System.Drawing.Size(261, 21);
      // 
      // btOAuthConnect
      // 
      this.btOAuthConnect.Location = new System.Drawing.Point(121, 113);
      // 
      // lbDomain
      // 
      this.lbDomain.AutoSize = true;
      this.lbDomain.Location = new System.Drawing.Point(7, 28);
      this.lbDomain.Name = "lbDomain";
      this.lbDomain.Size = new System.Drawing.Size(42, 13);
      this.lbDomain.TabIndex = 2;
      this.lbDomain.Text = "&Domain";
      // 
      // cbDomain
      // 
      this.cbDomain.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
      this.cbDomain.Location = new System.Drawing.Point(122, 25);
      this.cbDomain.Margin = new System.Windows.Forms.Padding(3, 10, 3, 3);
      this.cbDomain.Name = "cbDomain";
      this.cbDomain.Size = new System.Drawing.Size(261, 21);
      this.cbDomain.TabIndex = 3;
      this.cbDomain.Tag = "Domain";
      this.cbDomain.TextChanged += new System.EventHandler(this.ZohoPropertyChanged);
      // 
      // lbSecurityToken
      // 
      this.lbSecurityToken.AutoSize = true;
      this.lbSecurityToken.Location = new System.Drawing.Point(7, 58);
      this.lbSecurityToken.Name = "lbSecurityToken";
      this.lbSecurityToken.Size = new System.Drawing.Size(109, 13);
      this.lbSecurityToken.TabIndex = 4;
      this.lbSecurityToken.Text = "Authent&ication Token";
      // 
      // tbSecurityToken
      // 
      this.tbSecurityToken.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
      this.tbSecurityToken.Location = new System.Drawing.Point(122, 55);
      this.tbSecurityToken.Margin = new System.Windows.Forms.Padding(3, 10, 3, 3);
      this.tbSecurityToken.Name = "tbSecurityToken";
      this.tbSecurityToken.PasswordChar = '*';
      this.tbSecurityToken.Size = new System.Drawing.Size(261, 21);
      this.tbSecurityToken.TabIndex = 5;
      this.tbSecurityToken.Tag = "Security Token";
      this.tbSecurityToken.TextChanged += new System.EventHandler(this.ZohoPropertyChanged);

      // 
      // ZohoBooksConnectionUIControl
      // 
      this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      this.Name = "ZohoBooksConnectionUIControl";
      this.Size = new System.Drawing.Size(399, 313);
      ((System.ComponentModel.ISupportInitialize)(this.nudPort)).EndInit();
      this.gbConnectionParameters.ResumeLayout(false);
      this.gbConnectionParameters.PerformLayout();
      this.ResumeLayout(false);
      this.PerformLayout();

    }

    #endregion

    private System.Windows.Forms.Label lbDomain;
    protected System.Windows.Forms.ComboBox cbDomain;
    private System.Windows.Forms.Label lbSecurityToken;
    protected System.Windows.Forms.TextBox tbSecurityToken;
  }
}

#pragma warning restore 108
