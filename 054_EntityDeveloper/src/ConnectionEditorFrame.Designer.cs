namespace EntityDeveloper
{
  using System;
  using System.Collections.Generic;
  using System.ComponentModel;
  using System.Data.Common;
  using System.Drawing;
  using System.Windows.Forms;
  using Devart.Common;
  using Devart.Shell;
  using EntityDeveloper;
  using Microsoft.Win32;

  internal partial class ConnectionEditorFrame : FixedUserControl
  {
    /// <summary> 
    /// Required designer variable.
    /// </summary>
    private System.ComponentModel.IContainer components = null;
    private System.Windows.Forms.ContextMenu contextMenu;
    private System.Windows.Forms.MenuItem miReset;
    private System.Windows.Forms.MenuItem miDivider;
    private System.Windows.Forms.MenuItem miDescription;
    private System.Windows.Forms.TabPage tpSettings;
    private System.Windows.Forms.Label lblSettingsConnections;
    private System.Windows.Forms.ToolTip toolTip;
    internal System.Windows.Forms.TextBox tbConnectionStringName;
    internal System.Windows.Forms.CheckBox cbIncludeInSettings;
    internal System.Windows.Forms.ListBox lbSettingsConnections;
    internal System.Windows.Forms.RichTextBox edInfo;
    private System.Windows.Forms.TextBox tbConnStr;
    private System.Windows.Forms.Label lbConnection;
    protected Devart.Common.PropertyGridProfessional propertyGrid;
    internal System.Windows.Forms.ComboBox cbProvider;
    private System.Windows.Forms.Button btTest;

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

    #region Component Designer generated code

    /// <summary> 
    /// Required method for Designer support - do not modify 
    /// the contents of this method with the code editor.
    /// </summary>
    private void InitializeComponent()
    {
      this.components = new System.ComponentModel.Container();
      this.contextMenu = new System.Windows.Forms.ContextMenu();
      this.miReset = new System.Windows.Forms.MenuItem();
      this.miDivider = new System.Windows.Forms.MenuItem();
      this.miDescription = new System.Windows.Forms.MenuItem();
      this.tpSettings = new System.Windows.Forms.TabPage();
      this.lbSettingsConnections = new System.Windows.Forms.ListBox();
      this.tbConnectionStringName = new System.Windows.Forms.TextBox();
      this.cbIncludeInSettings = new System.Windows.Forms.CheckBox();
      this.lblSettingsConnections = new System.Windows.Forms.Label();
      this.toolTip = new System.Windows.Forms.ToolTip(this.components);
      this.tbConnStr = new System.Windows.Forms.TextBox();
      this.cbProvider = new System.Windows.Forms.ComboBox();
      this.lbConnection = new System.Windows.Forms.Label();
      this.propertyGrid = new Devart.Common.PropertyGridProfessional();
      this.edInfo = new System.Windows.Forms.RichTextBox();
      this.btTest = new System.Windows.Forms.Button();
      this.tpSettings.SuspendLayout();
      this.SuspendLayout();
      // 
      // contextMenu
      // 
      this.contextMenu.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
            this.miReset,
            this.miDivider,
            this.miDescription});
      // 
      // miReset
      // 
      this.miReset.Enabled = false;
      this.miReset.Index = 0;
      this.miReset.Text = "&Reset";
      this.miReset.Click += new System.EventHandler(this.miReset_Click);
      // 
      // miDivider
      // 
      this.miDivider.Index = 1;
      this.miDivider.Text = "-";
      // 
      // miDescription
      // 
      this.miDescription.Checked = true;
      this.miDescription.Index = 2;
      this.miDescription.Text = "&Description";
      this.miDescription.Click += new System.EventHandler(this.miDescription_Click);
      // 
      // tpSettings
      // 
      this.tpSettings.Controls.Add(this.lbSettingsConnections);
      this.tpSettings.Controls.Add(this.tbConnectionStringName);
      this.tpSettings.Controls.Add(this.cbIncludeInSettings);
      this.tpSettings.Controls.Add(this.lblSettingsConnections);
      this.tpSettings.Location = new System.Drawing.Point(4, 22);
      this.tpSettings.Name = "tpSettings";
      this.tpSettings.Size = new System.Drawing.Size(288, 379);
      this.tpSettings.TabIndex = 2;
      this.tpSettings.Text = "Settings";
      // 
      // lbSettingsConnections
      // 
      this.lbSettingsConnections.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                  | System.Windows.Forms.AnchorStyles.Left)
                  | System.Windows.Forms.AnchorStyles.Right)));
      this.lbSettingsConnections.IntegralHeight = false;
      this.lbSettingsConnections.Location = new System.Drawing.Point(0, 80);
      this.lbSettingsConnections.Name = "lbSettingsConnections";
      this.lbSettingsConnections.Size = new System.Drawing.Size(286, 296);
      this.lbSettingsConnections.TabIndex = 6;
      // 
      // tbConnectionStringName
      // 
      this.tbConnectionStringName.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                  | System.Windows.Forms.AnchorStyles.Right)));
      this.tbConnectionStringName.Enabled = false;
      this.tbConnectionStringName.Location = new System.Drawing.Point(24, 32);
      this.tbConnectionStringName.Name = "tbConnectionStringName";
      this.tbConnectionStringName.Size = new System.Drawing.Size(252, 20);
      this.tbConnectionStringName.TabIndex = 5;
      // 
      // cbIncludeInSettings
      // 
      this.cbIncludeInSettings.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                  | System.Windows.Forms.AnchorStyles.Right)));
      this.cbIncludeInSettings.Location = new System.Drawing.Point(8, 8);
      this.cbIncludeInSettings.Name = "cbIncludeInSettings";
      this.cbIncludeInSettings.Size = new System.Drawing.Size(264, 24);
      this.cbIncludeInSettings.TabIndex = 4;
      this.cbIncludeInSettings.Text = "Include into the application configuration file as";
      // 
      // lblSettingsConnections
      // 
      this.lblSettingsConnections.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                  | System.Windows.Forms.AnchorStyles.Right)));
      this.lblSettingsConnections.AutoSize = true;
      this.lblSettingsConnections.Location = new System.Drawing.Point(8, 62);
      this.lblSettingsConnections.Name = "lblSettingsConnections";
      this.lblSettingsConnections.Size = new System.Drawing.Size(247, 13);
      this.lblSettingsConnections.TabIndex = 7;
      this.lblSettingsConnections.Text = "All connection strings from the application settings :";
      // 
      // toolTip
      // 
      this.toolTip.ShowAlways = true;
      // 
      // tbConnStr
      // 
      this.tbConnStr.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)
                  | System.Windows.Forms.AnchorStyles.Right)));
      this.tbConnStr.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
      this.tbConnStr.Location = new System.Drawing.Point(10, 374);
      this.tbConnStr.Name = "tbConnStr";
      this.tbConnStr.ReadOnly = true;
      this.tbConnStr.Size = new System.Drawing.Size(293, 21);
      this.tbConnStr.TabIndex = 5;
      // 
      // cbProvider
      // 
      this.cbProvider.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                  | System.Windows.Forms.AnchorStyles.Right)));
      this.cbProvider.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
      this.cbProvider.Location = new System.Drawing.Point(60, 10);
      this.cbProvider.Name = "cbProvider";
      this.cbProvider.Size = new System.Drawing.Size(243, 21);
      this.cbProvider.TabIndex = 3;
      this.cbProvider.SelectedIndexChanged += new System.EventHandler(this.cbConnection_SelectedIndexChanged);
      // 
      // lbConnection
      // 
      this.lbConnection.AutoSize = true;
      this.lbConnection.Location = new System.Drawing.Point(7, 13);
      this.lbConnection.Name = "lbConnection";
      this.lbConnection.Size = new System.Drawing.Size(51, 13);
      this.lbConnection.TabIndex = 0;
      this.lbConnection.Text = "&Provider:";
      // 
      // propertyGrid
      // 
      this.propertyGrid.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                  | System.Windows.Forms.AnchorStyles.Left)
                  | System.Windows.Forms.AnchorStyles.Right)));
      this.propertyGrid.ContextMenu = this.contextMenu;
      this.propertyGrid.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
      this.propertyGrid.Location = new System.Drawing.Point(10, 42);
      this.propertyGrid.Name = "propertyGrid";
      this.propertyGrid.Size = new System.Drawing.Size(293, 326);
      this.propertyGrid.TabIndex = 4;
      this.propertyGrid.GridControl.ToolbarVisible = false;
      this.propertyGrid.GridControl.SelectedGridItemChanged += new System.Windows.Forms.SelectedGridItemChangedEventHandler(this.propertyGrid_SelectedGridItemChanged);
      this.propertyGrid.GridControl.PropertyValueChanged += new System.Windows.Forms.PropertyValueChangedEventHandler(this.propertyGrid_PropertyValueChanged);
      // 
      // edInfo
      // 
      this.edInfo.Dock = System.Windows.Forms.DockStyle.Fill;
      this.edInfo.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
      this.edInfo.Location = new System.Drawing.Point(2, 2);
      this.edInfo.Name = "edInfo";
      this.edInfo.ReadOnly = true;
      this.edInfo.Size = new System.Drawing.Size(284, 379);
      this.edInfo.TabIndex = 0;
      this.edInfo.Text = "";
      this.edInfo.WordWrap = false;
      // 
      // btTest
      // 
      this.btTest.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
      this.btTest.Location = new System.Drawing.Point(10, 404);
      this.btTest.Name = "btTest";
      this.btTest.Size = new System.Drawing.Size(96, 23);
      this.btTest.TabIndex = 6;
      this.btTest.Text = "&Test Connection";
      this.btTest.Click += new System.EventHandler(this.btTest_Click);
      // 
      // ConnectionEditorFrame
      // 
      this.Controls.Add(this.btTest);
      this.Controls.Add(this.tbConnStr);
      this.Controls.Add(this.propertyGrid);
      this.Controls.Add(this.cbProvider);
      this.Controls.Add(this.lbConnection);
      this.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
      this.Name = "ConnectionEditorFrame";
      this.Size = new System.Drawing.Size(314, 437);
      this.tpSettings.ResumeLayout(false);
      this.tpSettings.PerformLayout();
      this.ResumeLayout(false);
      this.PerformLayout();

    }
    #endregion
  }
}
