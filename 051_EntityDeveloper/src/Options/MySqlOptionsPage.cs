/*
 * Extends the shared server options page for MySQL with an identifier case-sensitivity check box.
 * The base page supplies the type-mapping controls and the edited group. This class picks
 * MySqlServerOptions from that group, fills the check box after the base load, and writes every
 * toggle straight back.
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
  public class MySqlOptionsPage : ServerOptionsPage
  {
    private CheckEdit chbCaseSensitive;

    public MySqlOptionsPage()
    {
      InitializeComponent();
    }

    public override string HelpKeyword
    {
      get { return HelpKeywordProvider.GetFullKeyword(HelpKeywords.MySqlOptions); }
    }

    protected override ServerOptions GetServerOptions(ServersOptionsGroup serversOptionsGroup)
    {
      return serversOptionsGroup.MySqlServerOptions;
    }

    protected override void LoadToOptionsControl(IOptionGroup optionGroup)
    {
      base.LoadToOptionsControl(optionGroup);

      chbCaseSensitive.Checked = ((ServersOptionsGroup)optionGroup).MySqlServerOptions.IdentifierCaseSensitive;
    }

    /// <summary>
    /// Updates the edited group on each change, before any apply step runs.
    /// </summary>
    private void chbCaseSensitive_CheckedChanged(object sender, EventArgs e)
    {
      serversOptionsGroup.MySqlServerOptions.IdentifierCaseSensitive = chbCaseSensitive.Checked;
    }

    /// <summary>
    /// Moves the inherited mapping controls down to make room for the check box at the top.
    /// </summary>
    private void InitializeComponent()
    {
      this.chbCaseSensitive = new DevExpress.XtraEditors.CheckEdit();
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
      this.pnlHost.Controls.Add(this.chbCaseSensitive);
      this.pnlHost.Controls.SetChildIndex(this.chbCaseSensitive, 0);
      // 
      // lbCaption
      // 
      this.lbCaption.Text = "MySQL Database First Settings";
      // 
      // chbCaseSensitive
      // 
      this.chbCaseSensitive.AutoSize = true;
      this.chbCaseSensitive.Location = new System.Drawing.Point(0, 10);
      this.chbCaseSensitive.Name = "chbCaseSensitive";
      this.chbCaseSensitive.Size = new System.Drawing.Size(180, 17);
      this.chbCaseSensitive.TabIndex = 1;
      this.chbCaseSensitive.Text = "&Identifier Case Sensitive";
      this.chbCaseSensitive.ToolTip = "If the \'Identifier Case Sensitive\' check box is selected, identifier names of data" +
          "base objects are processed as case-sensitive and are quoted if they are not lowe" +
          "rcase.";
      this.chbCaseSensitive.CheckedChanged += new System.EventHandler(this.chbCaseSensitive_CheckedChanged);
      // 
      // MySqlOptionsPage
      // 
      this.Name = "MySqlOptionsPage";
      ((System.ComponentModel.ISupportInitialize)(this.tvTypeMappings)).EndInit();
      this.pnlHost.ResumeLayout(false);
      this.pnlHost.PerformLayout();
      this.ResumeLayout(false);
    }
  }
}
