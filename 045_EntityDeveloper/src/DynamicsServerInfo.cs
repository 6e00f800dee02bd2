/*
 * Describes the Dynamics cloud server kind: a fixed display name and enum value, options read from
 * the shared "ServersOptions" group, and one shared static instance.
 */
using Devart.Shell;

namespace EntityDeveloper
{
	public class DynamicsServerInfo : CloudServerInfo
	{
		public override string Name
		{
			get { return "Dynamics"; }
		}

		public override ServerType ServerType
		{
			get { return ServerType.Dynamics; }
		}

		public override ServerOptions GetServerOptions()
		{
			return (ServerOptions)ServiceManager.Options.GetOptionGroup("ServersOptions").GetValue("DynamicsOptions");
		}

		public static readonly DynamicsServerInfo Instance = new DynamicsServerInfo();
	}
}
