/*
 * Builds and holds the default rules that map MySQL column types to .NET types, plus one
 * MySQL-only flag. Reset empties the inherited TypeMappingRules list and refills it in a fixed
 * order. Most entries map a type name straight to a CLR type. A few carry sub-rules on
 * PartialRules that give a different type for one precision or length. Spatial names are added
 * only when the Entity Framework DbGeometry type can be loaded at run time. Clone builds a fresh
 * instance, copies the rules through the base helper, and then copies the flag.
 */
using System;
using Devart.Shell;

namespace EntityDeveloper
{
	public class MySqlServerOptions : ServerOptions
	{
		/// <summary>
		/// Starts with identifier case sensitivity off; Clone overwrites this with the source's
		/// value after construction.
		/// </summary>
		public MySqlServerOptions()
		{
			IdentifierCaseSensitive = false;
		}

		/// <summary>
		/// Not read anywhere in this class; Clone carries it over.
		/// </summary>
		public bool IdentifierCaseSensitive { get; set; }

		/// <summary>
		/// Every instance returns the same shared MySqlServerInfo object, not a new one per call.
		/// </summary>
		public override ServerInfoBase ServerInfo
		{
			get
			{
				return MySqlServerInfo.Instance;
			}
		}

		public override void Reset()
		{
			// Clearing first means Reset can be called again without duplicating entries;
			// afterwards the list holds exactly the defaults added below.
			TypeMappingRules.Clear();

			// These two locals are reused for each composite rule; each one is added to its parent
			// or to the list before the variable is reassigned.
			ServerTypeMappingRule rule;
			ServerTypeMappingRule subrule;

			TypeMappingRules.Add(new ServerTypeMappingRule("mediumint", typeof(int)));
			TypeMappingRules.Add(new ServerTypeMappingRule("int", typeof(int)));
			// Widened to Int64 because unsigned int reaches 4294967295, above Int32's maximum of
			// 2147483647.
			TypeMappingRules.Add(new ServerTypeMappingRule("unsigned int", typeof(Int64)));
			// Composite rule: tinyint defaults to SByte, and a sub-rule with precision fixed at 1
			// (both min and max 1) maps tinyint(1) to Boolean.
			rule = new ServerTypeMappingRule();
			rule.ServerTypeName = "tinyint";
			rule.Type = typeof(SByte);
			subrule = new ServerTypeMappingRule();
			subrule.ServerTypeName = "tinyint";
			subrule.PrecisionMin = 1;
			subrule.PrecisionMax = 1;
			subrule.Type = typeof(Boolean);
			rule.PartialRules.Add(subrule);
			TypeMappingRules.Add(rule);
			// Same pattern for the unsigned form: Byte by default, Boolean when the precision is
			// exactly 1.
			rule = new ServerTypeMappingRule();
			rule.ServerTypeName = "unsigned tinyint";
			rule.Type = typeof(Byte);
			subrule = new ServerTypeMappingRule();
			subrule.ServerTypeName = "unsigned tinyint";
			subrule.PrecisionMin = 1;
			subrule.PrecisionMax = 1;
			subrule.Type = typeof(Boolean);
			rule.PartialRules.Add(subrule);
			TypeMappingRules.Add(rule);
			TypeMappingRules.Add(new ServerTypeMappingRule("smallint", typeof(Int16)));
			// Unsigned smallint reaches 65535, which does not fit Int16 (max 32767), so it maps to
			// int.
			TypeMappingRules.Add(new ServerTypeMappingRule("unsigned smallint", typeof(int)));
			TypeMappingRules.Add(new ServerTypeMappingRule("bigint", typeof(Int64)));
			// Unsigned bigint can exceed Int64's maximum of 9223372036854775807, so it maps to
			// decimal.
			TypeMappingRules.Add(new ServerTypeMappingRule("unsigned bigint", typeof(decimal)));
			TypeMappingRules.Add(new ServerTypeMappingRule("year", typeof(Int16)));
			// bit defaults to Int64; only bit(1), with precision 1..1, gets the Boolean sub-rule.
			rule = new ServerTypeMappingRule();
			rule.ServerTypeName = "bit";
			rule.Type = typeof(Int64);
			subrule = new ServerTypeMappingRule();
			subrule.ServerTypeName = "bit";
			subrule.PrecisionMin = 1;
			subrule.PrecisionMax = 1;
			subrule.Type = typeof(Boolean);
			rule.PartialRules.Add(subrule);
			TypeMappingRules.Add(rule);
			TypeMappingRules.Add(new ServerTypeMappingRule("boolean", typeof(Boolean)));
			TypeMappingRules.Add(new ServerTypeMappingRule("real", typeof(Single)));
			TypeMappingRules.Add(new ServerTypeMappingRule("float", typeof(Single)));
			TypeMappingRules.Add(new ServerTypeMappingRule("double", typeof(Double)));
			TypeMappingRules.Add(new ServerTypeMappingRule("numeric", typeof(decimal)));
			TypeMappingRules.Add(new ServerTypeMappingRule("decimal", typeof(decimal)));
			TypeMappingRules.Add(new ServerTypeMappingRule("varchar", typeof(String)));
			TypeMappingRules.Add(new ServerTypeMappingRule("char", typeof(String)));
			TypeMappingRules.Add(new ServerTypeMappingRule("nvarchar", typeof(String)));
			TypeMappingRules.Add(new ServerTypeMappingRule("nchar", typeof(String)));
			TypeMappingRules.Add(new ServerTypeMappingRule("longtext", typeof(String)));
			TypeMappingRules.Add(new ServerTypeMappingRule("mediumtext", typeof(String)));
			TypeMappingRules.Add(new ServerTypeMappingRule("text", typeof(String)));
			TypeMappingRules.Add(new ServerTypeMappingRule("tinytext", typeof(String)));
			TypeMappingRules.Add(new ServerTypeMappingRule("set", typeof(String)));
			TypeMappingRules.Add(new ServerTypeMappingRule("enum", typeof(String)));
			// For binary and varbinary the sub-rule narrows on length rather than precision: a
			// length of exactly 1 maps to a single Byte, and any other length stays Byte[].
			rule = new ServerTypeMappingRule();
			rule.ServerTypeName = "binary";
			rule.Type = typeof(Byte[]);
			subrule = new ServerTypeMappingRule();
			subrule.ServerTypeName = "binary";
			subrule.LengthMin = 1;
			subrule.LengthMax = 1;
			subrule.Type = typeof(Byte);
			rule.PartialRules.Add(subrule);
			TypeMappingRules.Add(rule);
			rule = new ServerTypeMappingRule();
			rule.ServerTypeName = "varbinary";
			rule.Type = typeof(Byte[]);
			subrule = new ServerTypeMappingRule();
			subrule.ServerTypeName = "varbinary";
			subrule.LengthMin = 1;
			subrule.LengthMax = 1;
			subrule.Type = typeof(Byte);
			rule.PartialRules.Add(subrule);
			TypeMappingRules.Add(rule);
			TypeMappingRules.Add(new ServerTypeMappingRule("date", typeof(DateTime)));
			TypeMappingRules.Add(new ServerTypeMappingRule("datetime", typeof(DateTime)));
			TypeMappingRules.Add(new ServerTypeMappingRule("timestamp", typeof(DateTime)));
			TypeMappingRules.Add(new ServerTypeMappingRule("time", typeof(TimeSpan)));
			TypeMappingRules.Add(new ServerTypeMappingRule("blob", typeof(Byte[])));
			TypeMappingRules.Add(new ServerTypeMappingRule("tinyblob", typeof(Byte[])));
			TypeMappingRules.Add(new ServerTypeMappingRule("mediumblob", typeof(Byte[])));
			TypeMappingRules.Add(new ServerTypeMappingRule("longblob", typeof(Byte[])));
			TypeMappingRules.Add(new ServerTypeMappingRule("guid", typeof(Guid)));
			// Passing false makes Type.GetType return null instead of throwing when
			// System.Data.Entity 4.0 cannot be loaded, so the spatial rules below are simply left
			// out.
			Type geometryType = Type.GetType("System.Data.Spatial.DbGeometry, System.Data.Entity, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b77a5c561934e089", false);
			if (geometryType != null)
			{
				// Each MySQL spatial type name maps to the same DbGeometry type, and each gets its
				// own rule instance.
				ServerTypeMappingRule geometryRule = new ServerTypeMappingRule();
				geometryRule.ServerTypeName = "geometry";
				geometryRule.Type = geometryType;
				TypeMappingRules.Add(geometryRule);
				geometryRule = new ServerTypeMappingRule();
				geometryRule.ServerTypeName = "point";
				geometryRule.Type = geometryType;
				TypeMappingRules.Add(geometryRule);
				geometryRule = new ServerTypeMappingRule();
				geometryRule.ServerTypeName = "curve";
				geometryRule.Type = geometryType;
				TypeMappingRules.Add(geometryRule);
				geometryRule = new ServerTypeMappingRule();
				geometryRule.ServerTypeName = "linestring";
				geometryRule.Type = geometryType;
				TypeMappingRules.Add(geometryRule);
				geometryRule = new ServerTypeMappingRule();
				geometryRule.ServerTypeName = "surface";
				geometryRule.Type = geometryType;
				TypeMappingRules.Add(geometryRule);
				geometryRule = new ServerTypeMappingRule();
				geometryRule.ServerTypeName = "polygon";
				geometryRule.Type = geometryType;
				TypeMappingRules.Add(geometryRule);
				geometryRule = new ServerTypeMappingRule();
				geometryRule.ServerTypeName = "geometrycollection";
				geometryRule.Type = geometryType;
				TypeMappingRules.Add(geometryRule);
				geometryRule = new ServerTypeMappingRule();
				geometryRule.ServerTypeName = "multipoint";
				geometryRule.Type = geometryType;
				TypeMappingRules.Add(geometryRule);
				geometryRule = new ServerTypeMappingRule();
				geometryRule.ServerTypeName = "multicurve";
				geometryRule.Type = geometryType;
				TypeMappingRules.Add(geometryRule);
				geometryRule = new ServerTypeMappingRule();
				geometryRule.ServerTypeName = "multilinestring";
				geometryRule.Type = geometryType;
				TypeMappingRules.Add(geometryRule);
				geometryRule = new ServerTypeMappingRule();
				geometryRule.ServerTypeName = "multisurface";
				geometryRule.Type = geometryType;
				TypeMappingRules.Add(geometryRule);
				geometryRule = new ServerTypeMappingRule();
				geometryRule.ServerTypeName = "multipolygon";
				geometryRule.Type = geometryType;
				TypeMappingRules.Add(geometryRule);
			}
		}

		public override object Clone()
		{
			// The new instance comes from the constructor, so the flag is copied explicitly after
			// the rules.
			MySqlServerOptions clone = new MySqlServerOptions();
			CloneTypeMappingRules(clone);
			clone.IdentifierCaseSensitive = IdentifierCaseSensitive;
			return clone;
		} 
	}
}
