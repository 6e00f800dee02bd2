/*
 * Describes the Zoho cloud server kind: a fixed display name and enum value, options read from the
 * shared "ServersOptions" group, and one static instance.
 */
using Devart.Shell;

namespace EntityDeveloper
{
	public class ZohoServerInfo : CloudServerInfo
	{
		public override string Name
		{
			get { return "Zoho"; }
		}

		public override ServerType ServerType
		{
			get { return ServerType.Zoho; }
		}

		public override ServerOptions GetServerOptions()
		{
			return (ServerOptions)ServiceManager.Options.GetOptionGroup("ServersOptions").GetValue("ZohoOptions");
		}

		public static readonly ZohoServerInfo Instance = new ZohoServerInfo();
	}
}
