using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace Devart.Data.Salesforce.Vs.DDEX
{
  partial class SalesforceConnectionUIControl // SalesforceConnectionUIControl
  {
    /// <summary> 
    /// Required designer variable.
    /// </summary>
    private IContainer components = null;

    private Label lbSecurityToken;
    protected TextBox tbSecurityToken;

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
      this.lbSecurityToken = new System.Windows.Forms.Label();
      this.tbSecurityToken = new System.Windows.Forms.TextBox();
      ((System.ComponentModel.ISupportInitialize)(this.nudPort)).BeginInit();
      this.groupBoxConnectionParameters.SuspendLayout();
      this.SuspendLayout();
      // 
      // tbConnectionString
      // 
      this.tbConnectionString.Location = new System.Drawing.Point(6, 266);
      // 
      // tbPassword
      // 
      this.tbPassword.Location = new System.Drawing.Point(87, 127);
      this.tbPassword.Size = new System.Drawing.Size(198, 20);
      // 
      // tbUserId
      // 
      this.tbUserId.Location = new System.Drawing.Point(87, 94);
      this.tbUserId.Size = new System.Drawing.Size(198, 20);
      // 
      // nudPort
      // 
      this.nudPort.Location = new System.Drawing.Point(87, 61);
      this.nudPort.Size = new System.Drawing.Size(198, 20);
      // 
      // groupBoxConnectionParameters
      // 
      this.groupBoxConnectionParameters.Controls.Add(this.tbSecurityToken);
      this.groupBoxConnectionParameters.Controls.Add(this.lbSecurityToken);
      this.groupBoxConnectionParameters.Size = new System.Drawing.Size(294, 241);
      this.groupBoxConnectionParameters.Controls.SetChildIndex(this.lbSecurityToken, 0);
      this.groupBoxConnectionParameters.Controls.SetChildIndex(this.lbPort, 0);
      this.groupBoxConnectionParameters.Controls.SetChildIndex(this.lbPassword, 0);
      this.groupBoxConnectionParameters.Controls.SetChildIndex(this.lbUser, 0);
      this.groupBoxConnectionParameters.Controls.SetChildIndex(this.tbUserId, 0);
      this.groupBoxConnectionParameters.Controls.SetChildIndex(this.tbPassword, 0);
      this.groupBoxConnectionParameters.Controls.SetChildIndex(this.lbHost, 0);
      this.groupBoxConnectionParameters.Controls.SetChildIndex(this.cbHost, 0);
      this.groupBoxConnectionParameters.Controls.SetChildIndex(this.nudPort, 0);
      this.groupBoxConnectionParameters.Controls.SetChildIndex(this.cbPersistSecurityInfo, 0);
      this.groupBoxConnectionParameters.Controls.SetChildIndex(this.lbDatabase, 0);
      this.groupBoxConnectionParameters.Controls.SetChildIndex(this.cbDatabase, 0);
      this.groupBoxConnectionParameters.Controls.SetChildIndex(this.tbSecurityToken, 0);
      // 
      // lbConnectionString
      // 
      this.lbConnectionString.Location = new System.Drawing.Point(6, 250);
      // 
      // cbDatabase
      // 
      this.cbDatabase.Location = new System.Drawing.Point(87, 179);
      this.cbDatabase.Size = new System.Drawing.Size(198, 21);
      // 
      // cbPersistSecurityInfo
      // 
      this.cbPersistSecurityInfo.Location = new System.Drawing.Point(87, 153);
      // 
      // cbHost
      // 
      this.cbHost.Location = new System.Drawing.Point(87, 28);
      this.cbHost.Size = new System.Drawing.Size(198, 21);
      // 
      // lbSecurityToken
      // 
      this.lbSecurityToken.AutoSize = true;
      this.lbSecurityToken.Location = new System.Drawing.Point(8, 215);
      this.lbSecurityToken.Name = "lbSecurityToken";
      this.lbSecurityToken.Size = new System.Drawing.Size(79, 13);
      this.lbSecurityToken.TabIndex = 12;
      this.lbSecurityToken.Text = "&Security Token";
      // 
      // tbSecurityToken
      // 
      this.tbSecurityToken.Anchor = (((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right));
      this.tbSecurityToken.Location = new System.Drawing.Point(87, 212);
      this.tbSecurityToken.Margin = new System.Windows.Forms.Padding(3, 10, 3, 3);
      this.tbSecurityToken.Name = "tbSecurityToken";
      this.tbSecurityToken.PasswordChar = '*';
      this.tbSecurityToken.Size = new System.Drawing.Size(198, 20);
      this.tbSecurityToken.TabIndex = 13;
      this.tbSecurityToken.Tag = "Security Token";
      this.tbSecurityToken.TextChanged += new System.EventHandler(this.SalesforcePropertyChanged);
      // 
      // SalesforceConnectionUIControl
      // 
      this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      this.Name = "SalesforceConnectionUIControl";
      this.Size = new System.Drawing.Size(300, 300);
      this.Load += new System.EventHandler(this.SalesforceConnectionUIControl_Load);
      ((System.ComponentModel.ISupportInitialize)(this.nudPort)).EndInit();
      this.groupBoxConnectionParameters.ResumeLayout(false);
      this.groupBoxConnectionParameters.PerformLayout();
      this.ResumeLayout(false);
      this.PerformLayout();
    }
    #endregion
  }
}
