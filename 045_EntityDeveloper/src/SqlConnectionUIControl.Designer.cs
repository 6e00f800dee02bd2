using System.Data.Common;
using System.Windows.Forms;

namespace EntityDeveloper
{
  partial class SqlConnectionUIControl
  {
    #region Component Designer generated code

    private System.ComponentModel.IContainer components;

    private Label lbServerName;
    private ComboBox cbServerName;
    private GroupBox gbLoginDetails;
    private RadioButton rbWindowsAuthentication;
    private RadioButton rbSqlAuthentication;
    private TableLayoutPanel tlpLogin;
    private Label lbUserName;
    private TextBox tbUserName;
    private Label passwordLabel;
    private TextBox passwordTextBox;
    private CheckBox cbSavePassword;
    private Label lbDatabaseName;
    private ComboBox cbDatabaseName;
    private string oldConnectionString = "";
    private System.Collections.ArrayList oldDatabases = new System.Collections.ArrayList();
    private DbConnection databaseConnection;

    /// <summary>
    /// Required method for Designer support - do not modify 
    /// the contents of this method with the code editor.
    /// </summary>
    private void InitializeComponent()
    {
      System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SqlConnectionUIControl));
      this.lbServerName = new System.Windows.Forms.Label();
      this.cbServerName = new System.Windows.Forms.ComboBox();
      this.gbLoginDetails = new System.Windows.Forms.GroupBox();
      this.tlpLogin = new System.Windows.Forms.TableLayoutPanel();
      this.lbUserName = new System.Windows.Forms.Label();
      this.tbUserName = new System.Windows.Forms.TextBox();
      this.passwordLabel = new System.Windows.Forms.Label();
      this.passwordTextBox = new System.Windows.Forms.TextBox();
      this.cbSavePassword = new System.Windows.Forms.CheckBox();
      this.rbSqlAuthentication = new System.Windows.Forms.RadioButton();
      this.rbWindowsAuthentication = new System.Windows.Forms.RadioButton();
      this.lbDatabaseName = new System.Windows.Forms.Label();
      this.cbDatabaseName = new System.Windows.Forms.ComboBox();
      ((System.ComponentModel.ISupportInitialize)(this.nudPort)).BeginInit();
      this.gbConnectionParameters.SuspendLayout();
      this.gbLoginDetails.SuspendLayout();
      this.tlpLogin.SuspendLayout();
      this.SuspendLayout();
      // 
      // lbPort
      // 
      resources.ApplyResources(this.lbPort, "lbPort");
      // 
      // lbPassword
      // 
      resources.ApplyResources(this.lbPassword, "lbPassword");
      // 
      // lbHost
      // 
      resources.ApplyResources(this.lbHost, "lbHost");
      // 
      // lbUser
      // 
      resources.ApplyResources(this.lbUser, "lbUser");
      // 
      // tbConnectionString
      // 
      resources.ApplyResources(this.tbConnectionString, "tbConnectionString");
      // 
      // tbPassword
      // 
      resources.ApplyResources(this.tbPassword, "tbPassword");
      // 
      // tbUserId
      // 
      resources.ApplyResources(this.tbUserId, "tbUserId");
      // 
      // nudPort
      // 
      resources.ApplyResources(this.nudPort, "nudPort");
      // 
      // gbConnectionParameters
      // 
      resources.ApplyResources(this.gbConnectionParameters, "gbConnectionParameters");
      // 
      // lbConnectionString
      // 
      resources.ApplyResources(this.lbConnectionString, "lbConnectionString");
      // 
      // cbDatabase
      // 
      resources.ApplyResources(this.cbDatabase, "cbDatabase");
      // 
      // lbDatabase
      // 
      resources.ApplyResources(this.lbDatabase, "lbDatabase");
      // 
      // cbPersistSecurityInfo
      // 
      resources.ApplyResources(this.cbPersistSecurityInfo, "cbPersistSecurityInfo");
      // 
      // cbHost
      // 
      resources.ApplyResources(this.cbHost, "cbHost");
      // 
      // lbServerName
      // 
      resources.ApplyResources(this.lbServerName, "lbServerName");
      this.lbServerName.Name = "lbServerName";
      // 
      // cbServerName
      // 
      resources.ApplyResources(this.cbServerName, "cbServerName");
      this.cbServerName.Name = "cbServerName";
      this.cbServerName.Leave += new System.EventHandler(this.TrimControlText);
      this.cbServerName.TextChanged += new System.EventHandler(this.SetProperty);
      // 
      // gbLoginDetails
      // 
      resources.ApplyResources(this.gbLoginDetails, "gbLoginDetails");
      this.gbLoginDetails.Controls.Add(this.tlpLogin);
      this.gbLoginDetails.Controls.Add(this.rbSqlAuthentication);
      this.gbLoginDetails.Controls.Add(this.rbWindowsAuthentication);
      this.gbLoginDetails.Name = "gbLoginDetails";
      this.gbLoginDetails.TabStop = false;
      // 
      // tlpLogin
      // 
      resources.ApplyResources(this.tlpLogin, "tlpLogin");
      this.tlpLogin.Controls.Add(this.lbUserName, 0, 0);
      this.tlpLogin.Controls.Add(this.tbUserName, 1, 0);
      this.tlpLogin.Controls.Add(this.passwordLabel, 0, 1);
      this.tlpLogin.Controls.Add(this.passwordTextBox, 1, 1);
      this.tlpLogin.Controls.Add(this.cbSavePassword, 1, 2);
      this.tlpLogin.GrowStyle = System.Windows.Forms.TableLayoutPanelGrowStyle.FixedSize;
      this.tlpLogin.Name = "tlpLogin";
      // 
      // lbUserName
      // 
      resources.ApplyResources(this.lbUserName, "lbUserName");
      this.lbUserName.Name = "lbUserName";
      // 
      // tbUserName
      // 
      resources.ApplyResources(this.tbUserName, "tbUserName");
      this.tbUserName.Name = "tbUserName";
      this.tbUserName.TextChanged += new System.EventHandler(this.SetProperty);
      this.tbUserName.Leave += new System.EventHandler(this.TrimControlText);
      // 
      // passwordLabel
      // 
      resources.ApplyResources(this.passwordLabel, "passwordLabel");
      this.passwordLabel.Name = "passwordLabel";
      // 
      // passwordTextBox
      // 
      resources.ApplyResources(this.passwordTextBox, "passwordTextBox");
      this.passwordTextBox.Name = "passwordTextBox";
      this.passwordTextBox.UseSystemPasswordChar = true;
      this.passwordTextBox.TextChanged += new System.EventHandler(this.SetProperty);
      // 
      // cbSavePassword
      // 
      resources.ApplyResources(this.cbSavePassword, "cbSavePassword");
      this.cbSavePassword.Name = "cbSavePassword";
      this.cbSavePassword.CheckedChanged += new System.EventHandler(this.SetProperty);
      // 
      // rbSqlAuthentication
      // 
      resources.ApplyResources(this.rbSqlAuthentication, "rbSqlAuthentication");
      this.rbSqlAuthentication.Name = "rbSqlAuthentication";
      this.rbSqlAuthentication.TabStop = true;
      this.rbSqlAuthentication.CheckedChanged += new System.EventHandler(this.SetProperty);
      // 
      // rbWindowsAuthentication
      // 
      resources.ApplyResources(this.rbWindowsAuthentication, "rbWindowsAuthentication");
      this.rbWindowsAuthentication.Name = "rbWindowsAuthentication";
      this.rbWindowsAuthentication.CheckedChanged += new System.EventHandler(this.SetProperty);
      // 
      // lbDatabaseName
      // 
      resources.ApplyResources(this.lbDatabaseName, "lbDatabaseName");
      this.lbDatabaseName.Name = "lbDatabaseName";
      // 
      // cbDatabaseName
      // 
      resources.ApplyResources(this.cbDatabaseName, "cbDatabaseName");
      this.cbDatabaseName.AutoCompleteMode = System.Windows.Forms.AutoCompleteMode.SuggestAppend;
      this.cbDatabaseName.Name = "cbDatabaseName";
      this.cbDatabaseName.Leave += new System.EventHandler(this.TrimControlText);
      this.cbDatabaseName.TextChanged += new System.EventHandler(this.SetProperty);
      // 
      // SqlConnectionUIControl
      // 
      resources.ApplyResources(this, "$this");
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      this.Controls.Add(this.gbLoginDetails);
      this.Controls.Add(this.cbServerName);
      this.Controls.Add(this.lbServerName);
      this.Controls.Add(this.lbDatabaseName);
      this.Controls.Add(this.cbDatabaseName);
      this.MinimumSize = new System.Drawing.Size(0, 0);
      this.Name = "SqlConnectionUIControl";
      this.Controls.SetChildIndex(this.lbConnectionString, 0);
      this.Controls.SetChildIndex(this.cbDatabaseName, 0);
      this.Controls.SetChildIndex(this.lbDatabaseName, 0);
      this.Controls.SetChildIndex(this.lbServerName, 0);
      this.Controls.SetChildIndex(this.tbConnectionString, 0);
      this.Controls.SetChildIndex(this.cbServerName, 0);
      this.Controls.SetChildIndex(this.gbLoginDetails, 0);
      this.Controls.SetChildIndex(this.gbConnectionParameters, 0);
      ((System.ComponentModel.ISupportInitialize)(this.nudPort)).EndInit();
      this.gbConnectionParameters.ResumeLayout(false);
      this.gbConnectionParameters.PerformLayout();
      this.gbLoginDetails.ResumeLayout(false);
      this.gbLoginDetails.PerformLayout();
      this.tlpLogin.ResumeLayout(false);
      this.tlpLogin.PerformLayout();
      this.ResumeLayout(false);
      this.PerformLayout();
    }

    #endregion
  }
}
