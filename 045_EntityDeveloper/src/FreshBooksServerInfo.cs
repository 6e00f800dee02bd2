/*
 * Describes the FreshBooks cloud server kind: a fixed display name and enum value, options read
 * from the shared "ServersOptions" group, and one shared static instance.
 */
using Devart.Shell;

namespace EntityDeveloper
{
	public class FreshBooksServerInfo : CloudServerInfo
	{
		public override string Name
		{
			get { return "FreshBooks"; }
		}

		public override ServerType ServerType
		{
			get { return ServerType.FreshBooks; }
		}

		public override ServerOptions GetServerOptions()
		{
			return (ServerOptions)ServiceManager.Options.GetOptionGroup("ServersOptions").GetValue("FreshBooksOptions");
		}

		public static readonly FreshBooksServerInfo Instance = new FreshBooksServerInfo();
	}
}
