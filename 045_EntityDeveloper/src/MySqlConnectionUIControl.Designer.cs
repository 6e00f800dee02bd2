namespace EntityDeveloper
{
  partial class MySqlConnectionUIControl
  {
    /// <summary> 
    /// Required designer variable.
    /// </summary>
    private System.ComponentModel.IContainer components = null;

    /// <summary> 
    /// Clean up any resources being used.
    /// </summary>
    /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
    protected override void Dispose(bool disposing)
    {
      if (disposing && (components != null))
      {
        components.Dispose();
      }
      base.Dispose(disposing);
    }

    #region Component Designer generated code

    /// <summary> 
    /// Required method for Designer support - do not modify 
    /// the contents of this method with the code editor.
    /// </summary>
    private void InitializeComponent()
    {
      ((System.ComponentModel.ISupportInitialize)(this.nudPort)).BeginInit();
      this.gbConnectionParameters.SuspendLayout();
      this.SuspendLayout();
      // 
      // lbPort
      // 
      this.lbPort.Location = new System.Drawing.Point(8, 52);
      // 
      // lbPassword
      // 
      this.lbPassword.Location = new System.Drawing.Point(8, 115);
      // 
      // lbHost
      // 
      this.lbHost.Location = new System.Drawing.Point(8, 22);
      // 
      // lbUser
      // 
      this.lbUser.Location = new System.Drawing.Point(8, 84);
      // 
      // tbConnectionString
      // 
      this.tbConnectionString.Location = new System.Drawing.Point(0, 217);
      this.tbConnectionString.Size = new System.Drawing.Size(294, 21);
      // 
      // tbPassword
      // 
      this.tbPassword.Location = new System.Drawing.Point(68, 112);
      this.tbPassword.Size = new System.Drawing.Size(218, 21);
      // 
      // tbUserId
      // 
      this.tbUserId.Location = new System.Drawing.Point(68, 81);
      this.tbUserId.Size = new System.Drawing.Size(218, 21);
      // 
      // nudPort
      // 
      this.nudPort.Location = new System.Drawing.Point(68, 50);
      this.nudPort.Size = new System.Drawing.Size(218, 21);
      // 
      // gbConnectionParameters
      // 
      this.gbConnectionParameters.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
      this.gbConnectionParameters.MinimumSize = new System.Drawing.Size(294, 187);
      this.gbConnectionParameters.Size = new System.Drawing.Size(294, 189);
      // 
      // lbConnectionString
      // 
      this.lbConnectionString.Location = new System.Drawing.Point(0, 200);
      // 
      // cbDatabase
      // 
      this.cbDatabase.Location = new System.Drawing.Point(68, 158);
      this.cbDatabase.Size = new System.Drawing.Size(218, 21);
      this.cbDatabase.DropDown += new System.EventHandler(this.cbDatabase_DropDown);
      // 
      // lbDatabase
      // 
      this.lbDatabase.Location = new System.Drawing.Point(8, 161);
      // 
      // cbPersistSecurityInfo
      // 
      this.cbPersistSecurityInfo.Location = new System.Drawing.Point(68, 138);
      // 
      // cbHost
      // 
      this.cbHost.Location = new System.Drawing.Point(68, 19);
      this.cbHost.Size = new System.Drawing.Size(218, 21);
      // 
      // MySqlConnectionUIControl
      // 
      this.Name = "MySqlConnectionUIControl";
      this.Size = new System.Drawing.Size(300, 241);
      ((System.ComponentModel.ISupportInitialize)(this.nudPort)).EndInit();
      this.gbConnectionParameters.ResumeLayout(false);
      this.gbConnectionParameters.PerformLayout();
      this.ResumeLayout(false);
      this.PerformLayout();

    }

    #endregion
  }
}
