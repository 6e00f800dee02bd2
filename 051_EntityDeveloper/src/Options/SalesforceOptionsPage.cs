/*
 * Uses the shared server options page for Salesforce, selecting SalesforceServerOptions from the
 * servers group and setting its own caption and help keyword.
 */
using System.Windows.Forms;
using DevExpress.XtraEditors;
using Devart.Shell;
using Devart.Shell.Controls;
using Devart.Shell.Localization;
using Devart.Shell.Utils;

namespace EntityDeveloper.Options
{
  public class SalesforceOptionsPage : ServerOptionsPage
  {
    public SalesforceOptionsPage()
    {
      InitializeComponent();
    }

    public override string HelpKeyword
    {
      get { return HelpKeywordProvider.GetFullKeyword(HelpKeywords.SalesforceOptions); }
    }

    /// <summary>
    /// The base page edits whichever options object this method returns.
    /// </summary>
    protected override ServerOptions GetServerOptions(ServersOptionsGroup serversOptionsGroup)
    {
      return serversOptionsGroup.SalesforceServerOptions;
    }

    private void InitializeComponent()
    {
      pnlHost.SuspendLayout();
      this.SuspendLayout();
      // 
      // lbCaption
      // 
      lbCaption.Text = "Salesforce Database First Settings";
      // 
      // SalesforceOptionsPage
      // 
      this.Name = "SalesforceOptionsPage";
      pnlHost.ResumeLayout(false);
      this.ResumeLayout(false);
    }
  }
}
