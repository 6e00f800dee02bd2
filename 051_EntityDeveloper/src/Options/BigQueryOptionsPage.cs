/*
 * Provides the options page for BigQuery database-first settings. It takes BigQueryServerOptions
 * from the server options group, supplies its help keyword, and sets its caption while layout is
 * suspended.
 */
namespace EntityDeveloper.Options
{
	public class BigQueryOptionsPage : ServerOptionsPage
	{
		public BigQueryOptionsPage()
		{
			this.InitializeComponent();
		}

		public override string HelpKeyword
		{
			get
			{
				return HelpKeywordProvider.GetFullKeyword(HelpKeywords.tBigQuery);
			}
		}

		protected override ServerOptions GetServerOptions(ServersOptionsGroup serversOptionsGroup)
		{
			return serversOptionsGroup.BigQueryServerOptions;
		}

		private void InitializeComponent()
		{
			this.pnlHost.SuspendLayout();
			base.SuspendLayout();
			this.lbCaption.Text = "BigQuery Database First Settings";
			base.Name = "BigQueryOptionsPage";
			this.pnlHost.ResumeLayout(false);
			base.ResumeLayout(false);
		}
	}
}
