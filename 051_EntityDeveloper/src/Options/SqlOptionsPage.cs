/*
 * Uses the shared server options page for SQL Server, selecting SqlServerOptions from the servers
 * group and setting its own caption and help keyword.
 */
using System.Windows.Forms;
using DevExpress.XtraEditors;
using Devart.Shell;
using Devart.Shell.Controls;
using Devart.Shell.Localization;
using Devart.Shell.Utils;

namespace EntityDeveloper.Options
{
  public class SqlOptionsPage : ServerOptionsPage
  {
    public SqlOptionsPage()
    {
      InitializeComponent();
    }

    public override string HelpKeyword
    {
      get { return HelpKeywordProvider.GetFullKeyword(HelpKeywords.SqlOptions); }
    }

    /// <summary>
    /// The base page edits whichever options object this method returns.
    /// </summary>
    protected override ServerOptions GetServerOptions(ServersOptionsGroup serversOptionsGroup)
    {
      return serversOptionsGroup.SqlServerOptions;
    }

    private void InitializeComponent()
    {
      pnlHost.SuspendLayout();
      this.SuspendLayout();
      // 
      // lbCaption
      // 
      lbCaption.Text = "SQL Server Database First Settings";
      // 
      // SqlOptionsPage
      // 
      this.Name = "SqlOptionsPage";
      pnlHost.ResumeLayout(false);
      this.ResumeLayout(false);
    }
  }
}
