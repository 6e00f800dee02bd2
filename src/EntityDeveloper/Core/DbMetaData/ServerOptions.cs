using System;
using System.Collections.Generic;

namespace EntityDeveloper
{
	[Serializable]
	public abstract class ServerOptions : ICloneable
	{
		private List<ServerTypeMappingRule> typeMappingRules = new List<ServerTypeMappingRule>();

		public abstract ServerInfoBase ServerInfo { get; }

		public List<ServerTypeMappingRule> TypeMappingRules
		{
			get { return typeMappingRules; }
		}

		// Fills TypeMappingRules with the server's stock rules.
		public abstract void Reset();

		public abstract object Clone();

		protected void CloneTypeMappingRules(ServerOptions clone)
		{
			clone.typeMappingRules.Clear();
			foreach (ServerTypeMappingRule rule in typeMappingRules)
				clone.typeMappingRules.Add(rule.Clone());
		}

		// The first enabled rule named serverType (case ignored) whose ranges hold the facets wins;
		// inside it, an enabled partial rule that holds them narrows the result.
		public static ServerTypeMappingRule GetServerTypeMappingRule(string serverType, int length, int precision, int scale, List<ServerTypeMappingRule> rules)
		{
			if (string.IsNullOrEmpty(serverType) || rules == null)
				return null;

			foreach (ServerTypeMappingRule rule in rules)
			{
				if (!rule.Enabled || !string.Equals(rule.ServerTypeName, serverType, StringComparison.OrdinalIgnoreCase))
					continue;

				foreach (ServerTypeMappingRule partialRule in rule.PartialRules)
				{
					if (partialRule.Enabled && partialRule.Matches(length, precision, scale))
						return partialRule;
				}

				if (rule.Matches(length, precision, scale))
					return rule;
			}
			return null;
		}
	}
}
