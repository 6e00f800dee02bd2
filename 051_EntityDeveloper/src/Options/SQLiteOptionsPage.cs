/*
 * Extends the shared server options page for SQLite with a check box for treating integer primary
 * keys as identity. The page selects SQLiteServerOptions from the edited group, fills the check
 * box after the base load, and writes every toggle straight back.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using Devart.Shell;
using Devart.Shell.Controls;
using Devart.Shell.Localization;
using Devart.Shell.Utils;
using EntityDeveloper.Orm;

namespace EntityDeveloper.Options
{
  public class SQLiteOptionsPage : ServerOptionsPage
  {
    private CheckEdit chbIntegerPrimaryKeyAsIdentity;

    public SQLiteOptionsPage()
    {
      InitializeComponent();
    }

    public override string HelpKeyword
    {
      get { return HelpKeywordProvider.GetFullKeyword(HelpKeywords.SQLiteOptions); }
    }

    protected override ServerOptions GetServerOptions(ServersOptionsGroup serversOptionsGroup)
    {
      return serversOptionsGroup.SQLiteServerOptions;
    }

    protected override void LoadToOptionsControl(IOptionGroup optionGroup)
    {
      base.LoadToOptionsControl(optionGroup);

      chbIntegerPrimaryKeyAsIdentity.Checked = ((ServersOptionsGroup)optionGroup).SQLiteServerOptions.IntegerPrimaryKeyAsIdentity;
    }

    /// <summary>
    /// Attached to chbIntegerPrimaryKeyAsIdentity in InitializeComponent; each toggle updates the
    /// edited group at once.
    /// </summary>
    private void chbNumericPrimaryKeyAsIdentity_CheckedChanged(object sender, EventArgs e)
    {
      serversOptionsGroup.SQLiteServerOptions.IntegerPrimaryKeyAsIdentity = chbIntegerPrimaryKeyAsIdentity.Checked;
    }

    /// <summary>
    /// Moves the inherited mapping label, tree and buttons down so the check box fits at the top.
    /// </summary>
    private void InitializeComponent()
    {
      this.chbIntegerPrimaryKeyAsIdentity = new DevExpress.XtraEditors.CheckEdit();
      ((System.ComponentModel.ISupportInitialize)(this.tvTypeMappings)).BeginInit();
      this.pnlHost.SuspendLayout();
      this.SuspendLayout();
      // 
      // lbTypeMappings
      // 
      this.lbTypeMappings.Location = new System.Drawing.Point(0, 38);
      this.lbTypeMappings.TabIndex = 4;
      // 
      // btAddRule
      // 
      this.btAddRule.Location = new System.Drawing.Point(329, 56);
      this.btAddRule.LookAndFeel.Style = DevExpress.LookAndFeel.LookAndFeelStyle.Flat;
      this.btAddRule.TabIndex = 6;
      // 
      // btRemoveRule
      // 
      this.btRemoveRule.Location = new System.Drawing.Point(329, 114);
      this.btRemoveRule.LookAndFeel.Style = DevExpress.LookAndFeel.LookAndFeelStyle.Flat;
      this.btRemoveRule.TabIndex = 8;
      // 
      // btEditRule
      // 
      this.btEditRule.Location = new System.Drawing.Point(329, 85);
      this.btEditRule.LookAndFeel.Style = DevExpress.LookAndFeel.LookAndFeelStyle.Flat;
      this.btEditRule.TabIndex = 7;
      // 
      // tvTypeMappings
      // 
      this.tvTypeMappings.Location = new System.Drawing.Point(0, 56);
      this.tvTypeMappings.Size = new System.Drawing.Size(320, 189);
      this.tvTypeMappings.TabIndex = 5;
      // 
      // pnlHost
      // 
      this.pnlHost.Controls.Add(this.chbIntegerPrimaryKeyAsIdentity);
      this.pnlHost.Controls.SetChildIndex(this.chbIntegerPrimaryKeyAsIdentity, 0);
      // 
      // lbCaption
      // 
      this.lbCaption.Size = new System.Drawing.Size(80, 13);
      this.lbCaption.Text = "SQLite Database First Settings";
      // 
      // chbIntegerPrimaryKeyAsIdentity
      // 
      this.chbIntegerPrimaryKeyAsIdentity.AutoSize = true;
      this.chbIntegerPrimaryKeyAsIdentity.Location = new System.Drawing.Point(0, 10);
      this.chbIntegerPrimaryKeyAsIdentity.Name = "chbIntegerPrimaryKeyAsIdentity";
      this.chbIntegerPrimaryKeyAsIdentity.Size = new System.Drawing.Size(180, 17);
      this.chbIntegerPrimaryKeyAsIdentity.TabIndex = 1;
      this.chbIntegerPrimaryKeyAsIdentity.Text = "&Integer Primary Key As Identity";
      this.chbIntegerPrimaryKeyAsIdentity.ToolTip = "Interpret the integer primary key of the table as Identity.";
      this.chbIntegerPrimaryKeyAsIdentity.CheckedChanged += new System.EventHandler(this.chbNumericPrimaryKeyAsIdentity_CheckedChanged);
      // 
      // SQLiteOptionsPage
      // 
      this.Name = "SQLiteOptionsPage";
      ((System.ComponentModel.ISupportInitialize)(this.tvTypeMappings)).EndInit();
      this.pnlHost.ResumeLayout(false);
      this.pnlHost.PerformLayout();
      this.ResumeLayout(false);
    }
  }
}
