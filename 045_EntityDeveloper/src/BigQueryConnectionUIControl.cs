/*
 * A WinForms connection editor for a BigQuery data provider, built on a cloud connection control
 * base. It hides the inherited host, user, password, port and database fields and moves its own
 * project and dataset boxes up into the freed space. The OAuth connect button and the
 * persist-security-info checkbox are placed below those boxes. Edits in the two boxes are passed
 * to the base PropertyChanged handler. LoadProperties fills the boxes from the shared connection
 * string builder, and MergeAuthConnectConnectionString swaps in a string from the OAuth flow while
 * keeping the user's current field values.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Windows.Forms;
using System.Drawing;

namespace EntityDeveloper
{
  public class BigQueryConnectionUIControl : CloudConnectionUIControl
  {
    private IContainer components;
    private Label lbProjectId;
    protected System.Windows.Forms.TextBox tbProjectId;
    private Label lbDataSetId;
    protected System.Windows.Forms.TextBox tbDataSetId;
    private string connectionString = string.Empty;

    public BigQueryConnectionUIControl(Vendor vendor)
      : base(vendor)
    {
      InitializeComponent();

      btOAuthConnect.Visible = true;

      lbHost.Visible = false;
      cbHost.Visible = false;

      lbUser.Visible = false;
      tbUserId.Visible = false;

      lbPassword.Visible = false;
      tbPassword.Visible = false;

      lbPort.Visible = false;
      nudPort.Visible = false;

      lbDatabase.Visible = false;
      cbDatabase.Visible = false;

      // Worked shift: 33 * 5 + 19 = 184, so the project box moves from 212 to 28, matching the
      // hidden host combo. The dataset box moves from 245 to 61, matching the hidden port field.
      int offset = 33;

      lbProjectId.Top -= offset * 5 + 19;
      tbProjectId.Top -= offset * 5 + 19;

      lbDataSetId.Top -= offset * 5 + 19;
      tbDataSetId.Top -= offset * 5 + 19;

      btOAuthConnect.Top = tbDataSetId.Bottom + 10;
      btOAuthConnect.Left = tbDataSetId.Left;
      btOAuthConnect.TabIndex = btOAuthConnect.TabIndex + 1;

      chkPersistSecurityInfo.Visible = true;
      chkPersistSecurityInfo.Top = btOAuthConnect.Bottom + 8;
      chkPersistSecurityInfo.Left = btOAuthConnect.Left;
      chkPersistSecurityInfo.TabIndex = btOAuthConnect.TabIndex + 1;

      // Shrinks the control by 165 pixels, the five 33-pixel rows now hidden.
      Height -= offset * 5;
    }

    protected void BigQueryPropertyChanged(object sender, EventArgs arg)
    {
      PropertyChanged(sender, arg);
    }

    public override void LoadProperties()
    {
      // Set while the fields are filled; the finally block clears it even when bool.Parse throws.
      loading = true;
      try
      {
        // bool.Parse accepts only "true" or "false", ignoring case and surrounding spaces; any
        // other stored value throws FormatException.
        chkPersistSecurityInfo.Checked = ConnectionStringBuilder["Persist Security Info"] != null
          && bool.Parse(ConnectionStringBuilder["Persist Security Info"].ToString());

        tbProjectId.Text = ConnectionStringBuilder["Project Id"] == null ? string.Empty
          : ConnectionStringBuilder["Project Id"].ToString();

        tbDataSetId.Text = ConnectionStringBuilder["DataSet Id"] == null ? string.Empty
          : ConnectionStringBuilder["DataSet Id"].ToString();

        tbConnectionString.Text = GetUsersConnectionString(ConnectionStringBuilder.ToString());
      }
      finally
      {
        loading = false;
      }
    }

    protected override void MergeAuthConnectConnectionString(string connectionString)
    {
      // The current box values are read first because assigning ConnectionString below discards
      // the earlier keys. LoadProperties then rewrites the boxes from the builder.
      bool persistSecurityInfo = chkPersistSecurityInfo.Checked;
      string datasetId = tbDataSetId.Text;
      string projectId = tbProjectId.Text;

      ConnectionStringBuilder.ConnectionString = connectionString;
      ConnectionStringBuilder["persist security info"] = persistSecurityInfo;
      ConnectionStringBuilder["project Id"] = projectId;
      ConnectionStringBuilder["DataSet Id"] = datasetId;

      LoadProperties();
    }

    public override string[] SecurityKeywords
    {
      // Returns a new array on each call.
      get { return new string[] { "Client Id", "Client Secret", "Refresh Token" }; }
    }
    #region Component Designer generated code

    /// <summary>
    /// Clean up any resources being used.
    /// </summary>
    protected override void Dispose(bool disposing)
    {
      if (disposing && (components != null))
      {
        components.Dispose();
      }
      base.Dispose(disposing);
    }

    /// <summary>
    /// Required method for Designer support - do not modify
    /// the contents of this method with the code editor.
    /// </summary>
    private void InitializeComponent()
    {
      this.lbProjectId = new System.Windows.Forms.Label();
      this.tbProjectId = new System.Windows.Forms.TextBox();
      this.lbDataSetId = new System.Windows.Forms.Label();
      this.tbDataSetId = new System.Windows.Forms.TextBox();
      ((System.ComponentModel.ISupportInitialize)(this.nudPort)).BeginInit();
      this.gbConnectionParameters.SuspendLayout();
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
      // gbConnectionParameters
      // 
      this.gbConnectionParameters.Controls.Add(this.tbProjectId);
      this.gbConnectionParameters.Controls.Add(this.lbProjectId);
      this.gbConnectionParameters.Controls.Add(this.tbDataSetId);
      this.gbConnectionParameters.Controls.Add(this.lbDataSetId);
      this.gbConnectionParameters.Size = new System.Drawing.Size(294, 241);
      this.gbConnectionParameters.Controls.SetChildIndex(this.lbProjectId, 0);
      this.gbConnectionParameters.Controls.SetChildIndex(this.lbDataSetId, 0);
      this.gbConnectionParameters.Controls.SetChildIndex(this.lbPort, 0);
      this.gbConnectionParameters.Controls.SetChildIndex(this.lbPassword, 0);
      this.gbConnectionParameters.Controls.SetChildIndex(this.lbUser, 0);
      this.gbConnectionParameters.Controls.SetChildIndex(this.tbUserId, 0);
      this.gbConnectionParameters.Controls.SetChildIndex(this.tbPassword, 0);
      this.gbConnectionParameters.Controls.SetChildIndex(this.lbHost, 0);
      this.gbConnectionParameters.Controls.SetChildIndex(this.cbHost, 0);
      this.gbConnectionParameters.Controls.SetChildIndex(this.nudPort, 0);
      this.gbConnectionParameters.Controls.SetChildIndex(this.chkPersistSecurityInfo, 0);
      this.gbConnectionParameters.Controls.SetChildIndex(this.lbDatabase, 0);
      this.gbConnectionParameters.Controls.SetChildIndex(this.cbDatabase, 0);
      this.gbConnectionParameters.Controls.SetChildIndex(this.tbDataSetId, 0);
      this.gbConnectionParameters.Controls.SetChildIndex(this.tbProjectId, 0);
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
      // chkPersistSecurityInfo
      //
      this.chkPersistSecurityInfo.Location = new System.Drawing.Point(87, 153);
      // 
      // cbHost
      // 
      this.cbHost.Location = new System.Drawing.Point(87, 28);
      this.cbHost.Size = new System.Drawing.Size(198, 21);
      // 
      // lbProjectId
      // 
      this.lbProjectId.AutoSize = true;
      this.lbProjectId.Location = new System.Drawing.Point(8, 215);
      this.lbProjectId.Name = "lbProjectId";
      this.lbProjectId.Size = new System.Drawing.Size(79, 13);
      this.lbProjectId.TabIndex = 12;
      this.lbProjectId.Text = "&Project Id";
      // 
      // tbProjectId
      // 
      this.tbProjectId.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
      this.tbProjectId.Location = new System.Drawing.Point(87, 212);
      this.tbProjectId.Margin = new System.Windows.Forms.Padding(3, 10, 3, 3);
      this.tbProjectId.Name = "tbProjectId";
      this.tbProjectId.Size = new System.Drawing.Size(198, 20);
      this.tbProjectId.TabIndex = 13;
      this.tbProjectId.Tag = "Project Id";
      this.tbProjectId.TextChanged += BigQueryPropertyChanged;
      // 
      // lbDataSetId
      // 
      this.lbDataSetId.AutoSize = true;
      this.lbDataSetId.Location = new System.Drawing.Point(8, 248);
      this.lbDataSetId.Name = "lbDataSetId";
      this.lbDataSetId.Size = new System.Drawing.Size(79, 13);
      this.lbDataSetId.TabIndex = 14;
      this.lbDataSetId.Text = "&DataSet Id";
      // 
      // tbDataSetId
      // 
      this.tbDataSetId.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
      this.tbDataSetId.Location = new System.Drawing.Point(87, 245);
      this.tbDataSetId.Margin = new System.Windows.Forms.Padding(3, 10, 3, 3);
      this.tbDataSetId.Name = "tbDataSetId";
      this.tbDataSetId.Size = new System.Drawing.Size(198, 20);
      this.tbDataSetId.TabIndex = 15;
      this.tbDataSetId.Tag = "DataSet Id";
      this.tbDataSetId.TextChanged += BigQueryPropertyChanged;
      // 
      // BigQueryConnectionUIControl
      // 
      this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      this.Name = "BigQueryConnectionUIControl";
      this.Size = new System.Drawing.Size(300, 300);
      ((System.ComponentModel.ISupportInitialize)(this.nudPort)).EndInit();
      this.gbConnectionParameters.ResumeLayout(false);
      this.gbConnectionParameters.PerformLayout();
      this.ResumeLayout(false);
      this.PerformLayout();

    }
    #endregion
  }
}
