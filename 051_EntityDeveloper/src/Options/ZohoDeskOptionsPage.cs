/*
 * Options page for Zoho Desk database-first settings. It sets its caption and name, and it binds
 * to the Zoho Desk entry of the server options group.
 */
using System.Data.SqlClient;

namespace EntityDeveloper.Options
{
	public class ZohoDeskOptionsPage : ServerOptionsPage
	{
		public ZohoDeskOptionsPage()
		{
			InitializeComponent();
		}

		protected override ServerOptions GetServerOptions(ServersOptionsGroup serversOptionsGroup)
		{
			return serversOptionsGroup.ZohoDeskServerOptions;
		}

		private void InitializeComponent()
		{
            pnlHost.SuspendLayout();
            SuspendLayout();
            // 
            // lbCaption
            // 
            lbCaption.Text = "Zoho Desk Database First Settings";
            // 
            // ZohoDeskOptionsPage
            // 
            Name = "ZohoDeskOptionsPage";
            pnlHost.ResumeLayout(false);
            ResumeLayout(false);
		}

		public override string HelpKeyword
		{
			get
			{
				return HelpKeywordProvider.GetFullKeyword(HelpKeywords.ZohoDeskOptionsPage);
			}
		}
	}
}
