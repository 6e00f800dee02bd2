using System;

namespace EntityDeveloper
{
	// Type mapping of a cloud source, whose type names follow the .NET types.
	[Serializable]
	public class CloudServerOptions : ServerOptions
	{
		private readonly ServerInfoBase serverInfo;

		public CloudServerOptions(ServerInfoBase serverInfo)
		{
			this.serverInfo = serverInfo;
			// Reset runs here so new options start with the default rules.
			Reset();
		}

		public override ServerInfoBase ServerInfo
		{
			get { return serverInfo; }
		}

		public override void Reset()
		{
			// Cleared first so a reset drops rules added later instead of adding duplicates.
			TypeMappingRules.Clear();
			TypeMappingRules.Add(new ServerTypeMappingRule("STRING", typeof(string)));
			TypeMappingRules.Add(new ServerTypeMappingRule("BINARY", typeof(byte[])));
			TypeMappingRules.Add(new ServerTypeMappingRule("BOOLEAN", typeof(bool)));
			TypeMappingRules.Add(new ServerTypeMappingRule("BYTE", typeof(byte)));
			TypeMappingRules.Add(new ServerTypeMappingRule("SBYTE", typeof(sbyte)));
			TypeMappingRules.Add(new ServerTypeMappingRule("SHORT", typeof(short)));
			TypeMappingRules.Add(new ServerTypeMappingRule("INT", typeof(int)));
			TypeMappingRules.Add(new ServerTypeMappingRule("LONG", typeof(long)));
			TypeMappingRules.Add(new ServerTypeMappingRule("USHORT", typeof(ushort)));
			TypeMappingRules.Add(new ServerTypeMappingRule("UINT", typeof(uint)));
			TypeMappingRules.Add(new ServerTypeMappingRule("ULONG", typeof(ulong)));
			TypeMappingRules.Add(new ServerTypeMappingRule("SINGLE", typeof(float)));
			TypeMappingRules.Add(new ServerTypeMappingRule("DOUBLE", typeof(double)));
			// Several names share one .NET type (CURRENCY and DECIMAL, the three date names), so
			// the type alone does not single out one name.
			TypeMappingRules.Add(new ServerTypeMappingRule("CURRENCY", typeof(decimal)));
			TypeMappingRules.Add(new ServerTypeMappingRule("DECIMAL", typeof(decimal)));
			TypeMappingRules.Add(new ServerTypeMappingRule("GUID", typeof(Guid)));
			TypeMappingRules.Add(new ServerTypeMappingRule("TIME", typeof(TimeSpan)));
			TypeMappingRules.Add(new ServerTypeMappingRule("DATE", typeof(DateTime)));
			TypeMappingRules.Add(new ServerTypeMappingRule("DATETIME", typeof(DateTime)));
			TypeMappingRules.Add(new ServerTypeMappingRule("DATETIME2", typeof(DateTime)));
			TypeMappingRules.Add(new ServerTypeMappingRule("DATETIMEOFFSET", typeof(DateTimeOffset)));
		}

		public override object Clone()
		{
			// The clone starts with the default rules from its constructor before this instance's
			// rules are cloned into it.
			CloudServerOptions clone = new CloudServerOptions(serverInfo);
			CloneTypeMappingRules(clone);
			return clone;
		}
	}
}
