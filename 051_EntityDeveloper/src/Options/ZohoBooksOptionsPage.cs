/*
 * Options page for Zoho Books database-first settings. It sets its caption and name, and it binds
 * to the Zoho Books entry of the server options group.
 */
using System.Data.SqlClient;

namespace EntityDeveloper.Options
{
	public class ZohoBooksOptionsPage : ServerOptionsPage
	{
		public ZohoBooksOptionsPage()
		{
			InitializeComponent();
		}

		protected override ServerOptions GetServerOptions(ServersOptionsGroup serversOptionsGroup)
		{
			return serversOptionsGroup.ZohoBooksServerOptions;
		}

		private void InitializeComponent()
		{
            pnlHost.SuspendLayout();
            SuspendLayout();
            // 
            // lbCaption
            // 
            lbCaption.Text = "Zoho Books Database First Settings";
            // 
            // ZohoBooksOptionsPage
            // 
            Name = "ZohoBooksOptionsPage";
            pnlHost.ResumeLayout(false);
            ResumeLayout(false);
		}

		public override string HelpKeyword
		{
			get
			{
				return HelpKeywordProvider.GetFullKeyword(HelpKeywords.ZohoBooksOptionsPage);
			}
		}
	}
}
