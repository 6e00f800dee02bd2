/*
 * Describes the Salesforce cloud server kind: a fixed display name and enum value, options read
 * from the shared "ServersOptions" group, and one shared static instance.
 */
using Devart.Shell;

namespace EntityDeveloper
{
	public class SalesforceServerInfo : CloudServerInfo
	{
		public override string Name
		{
			get { return "Salesforce"; }
		}

		public override ServerType ServerType
		{
			get { return ServerType.Salesforce; }
		}

		public override ServerOptions GetServerOptions()
		{
			return (ServerOptions)ServiceManager.Options.GetOptionGroup("ServersOptions").GetValue("SalesforceOptions");
		}

		public static readonly SalesforceServerInfo Instance = new SalesforceServerInfo();
	}
}
