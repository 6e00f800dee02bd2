/*
 * Uses the shared server options page for PostgreSQL, selecting PgSqlServerOptions from the
 * servers group and setting its own caption and help keyword.
 */
using System.Windows.Forms;
using DevExpress.XtraEditors;
using Devart.Shell;
using Devart.Shell.Controls;
using Devart.Shell.Localization;
using Devart.Shell.Utils;
using EntityDeveloper.Orm;

namespace EntityDeveloper.Options
{
  public class PgSqlOptionsPage : ServerOptionsPage
  {
    public PgSqlOptionsPage()
    {
      InitializeComponent();
    }

    public override string HelpKeyword
    {
      get { return HelpKeywordProvider.GetFullKeyword(HelpKeywords.PgSqlOptions); }
    }

    /// <summary>
    /// The base page edits whichever options object this method returns.
    /// </summary>
    protected override ServerOptions GetServerOptions(ServersOptionsGroup serversOptionsGroup)
    {
      return serversOptionsGroup.PgSqlServerOptions;
    }

    private void InitializeComponent()
    {
      pnlHost.SuspendLayout();
      this.SuspendLayout();
      // 
      // lbCaption
      // 
      lbCaption.Text = "PostgreSQL Database First Settings";
      // 
      // PgSqlOptionsPage
      // 
      this.Name = "PgSqlOptionsPage";
      pnlHost.ResumeLayout(false);
      this.ResumeLayout(false);
    }
  }
}
