using System;
using System.Collections.Generic;
using System.Text;

namespace EntityDeveloper
{
	[Serializable]
	public class ServerTypeMappingRule
	{
		/// <summary>
		/// Partial rules can nest, and SetPartialRulesEnabled and Clone walk the whole tree.
		/// </summary>
		private List<ServerTypeMappingRule> partialRules = new List<ServerTypeMappingRule>();

		public ServerTypeMappingRule()
		{
			Enabled = true;
		}

		public ServerTypeMappingRule(string serverTypeName, Type type)
			: this()
		{
			ServerTypeName = serverTypeName;
			Type = type;
		}

		public string ServerTypeName { get; set; }

		public Type Type { get; set; }

		public bool Enabled { get; set; }

		public int? LengthMin { get; set; }
		public int? LengthMax { get; set; }
		public int? PrecisionMin { get; set; }
		public int? PrecisionMax { get; set; }
		public int? ScaleMin { get; set; }
		public int? ScaleMax { get; set; }

		public List<ServerTypeMappingRule> PartialRules
		{
			get { return partialRules; }
		}

		/// <summary>
		/// Sets the flag on nested rules at every depth but leaves this rule's own Enabled
		/// unchanged.
		/// </summary>
		public void SetPartialRulesEnabled(bool enabled)
		{
			foreach (ServerTypeMappingRule rule in partialRules)
			{
				rule.Enabled = enabled;
				rule.SetPartialRulesEnabled(enabled);
			}
		}

		// A missing bound leaves that side of the range open.
		public bool Matches(int length, int precision, int scale)
		{
			return InRange(length, LengthMin, LengthMax) && InRange(precision, PrecisionMin, PrecisionMax) && InRange(scale, ScaleMin, ScaleMax);
		}

		/// <summary>
		/// Both bounds are inclusive. With LengthMin 1 and LengthMax 4000, lengths 1 and 4000 match
		/// but 4001 does not.
		/// </summary>
		private static bool InRange(int value, int? min, int? max)
		{
			return (!min.HasValue || value >= min.Value) && (!max.HasValue || value <= max.Value);
		}

		public ServerTypeMappingRule Clone()
		{
			// MemberwiseClone would share the list, so the clone gets a new list of cloned rules.
			// Changing the copy's partial rules then leaves the original alone.
			ServerTypeMappingRule clone = (ServerTypeMappingRule)MemberwiseClone();
			clone.partialRules = new List<ServerTypeMappingRule>();
			foreach (ServerTypeMappingRule rule in partialRules)
				clone.partialRules.Add(rule.Clone());
			return clone;
		}

		public override string ToString()
		{
			StringBuilder sb = new StringBuilder(ServerTypeName);
			AppendRange(sb, "Length", LengthMin, LengthMax);
			AppendRange(sb, "Precision", PrecisionMin, PrecisionMax);
			AppendRange(sb, "Scale", ScaleMin, ScaleMax);
			return sb.ToString();
		}

		private static void AppendRange(StringBuilder sb, string name, int? min, int? max)
		{
			if (!min.HasValue && !max.HasValue)
				return;
			sb.Append(", ").Append(name).Append(" ");
			// Equal bounds print one number, as in "Length 10". Otherwise an open side stays
			// blank, so min 5 with no max prints "Precision 5..".
			if (min == max)
				sb.Append(min.Value);
			else
				sb.Append(min.HasValue ? min.Value.ToString() : "").Append("..").Append(max.HasValue ? max.Value.ToString() : "");
		}
	}
}
