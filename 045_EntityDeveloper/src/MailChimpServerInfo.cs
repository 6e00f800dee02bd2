/*
 * Describes the MailChimp cloud server kind: a fixed display name and enum value, options read
 * from the shared "ServersOptions" group, and one shared static instance.
 */
using Devart.Shell;

namespace EntityDeveloper
{
	public class MailChimpServerInfo : CloudServerInfo
	{
		public override string Name
		{
			get { return "MailChimp"; }
		}

		public override ServerType ServerType
		{
			get { return ServerType.MailChimp; }
		}

		public override ServerOptions GetServerOptions()
		{
			return (ServerOptions)ServiceManager.Options.GetOptionGroup("ServersOptions").GetValue("MailChimpOptions");
		}

		public static readonly MailChimpServerInfo Instance = new MailChimpServerInfo();
	}
}
