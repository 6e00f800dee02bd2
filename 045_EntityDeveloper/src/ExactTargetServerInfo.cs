/*
 * Describes the ExactTarget cloud server kind: a fixed display name and enum value, options read
 * from the shared "ServersOptions" group, and one shared static instance.
 */
using Devart.Shell;

namespace EntityDeveloper
{
	public class ExactTargetServerInfo : CloudServerInfo
	{
		public override string Name
		{
			get { return "ExactTarget"; }
		}

		public override ServerType ServerType
		{
			get { return ServerType.ExactTarget; }
		}

		public override ServerOptions GetServerOptions()
		{
			return (ServerOptions)ServiceManager.Options.GetOptionGroup("ServersOptions").GetValue("ExactTargetOptions");
		}

		public static readonly ExactTargetServerInfo Instance = new ExactTargetServerInfo();
	}
}
