/*
 * Describes the Magento cloud server kind: a fixed display name and enum value, options read from
 * the shared "ServersOptions" group, and one shared static instance.
 */
using Devart.Shell;

namespace EntityDeveloper
{
	public class MagentoServerInfo : CloudServerInfo
	{
		public override string Name
		{
			get { return "Magento"; }
		}

		public override ServerType ServerType
		{
			get { return ServerType.Magento; }
		}

		public override ServerOptions GetServerOptions()
		{
			return (ServerOptions)ServiceManager.Options.GetOptionGroup("ServersOptions").GetValue("MagentoOptions");
		}

		public static readonly MagentoServerInfo Instance = new MagentoServerInfo();
	}
}
