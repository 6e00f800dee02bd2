/*
 * Describes the Sugar cloud server kind: a fixed display name and enum value, options read from
 * the shared "ServersOptions" group, and one static instance.
 */
using Devart.Shell;

namespace EntityDeveloper
{
	public class SugarServerInfo : CloudServerInfo
	{
		public override string Name
		{
			get { return "Sugar"; }
		}

		public override ServerType ServerType
		{
			get { return ServerType.Sugar; }
		}

		public override ServerOptions GetServerOptions()
		{
			return (ServerOptions)ServiceManager.Options.GetOptionGroup("ServersOptions").GetValue("SugarOptions");
		}

		public static readonly SugarServerInfo Instance = new SugarServerInfo();
	}
}
