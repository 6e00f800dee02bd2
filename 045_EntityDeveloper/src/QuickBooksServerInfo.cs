/*
 * Describes the QuickBooks cloud server kind: a fixed display name and enum value, options read
 * from the shared "ServersOptions" group, and one shared static instance.
 */
using Devart.Shell;

namespace EntityDeveloper
{
	public class QuickBooksServerInfo : CloudServerInfo
	{
		public override string Name
		{
			get { return "QuickBooks"; }
		}

		public override ServerType ServerType
		{
			get { return ServerType.QuickBooks; }
		}

		public override ServerOptions GetServerOptions()
		{
			return (ServerOptions)ServiceManager.Options.GetOptionGroup("ServersOptions").GetValue("QuickBooksOptions");
		}

		public static readonly QuickBooksServerInfo Instance = new QuickBooksServerInfo();
	}
}
