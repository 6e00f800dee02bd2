/*
 * Builds and holds the default rules that map PostgreSQL column types to .NET types. Reset clears
 * the inherited TypeMappingRules list and refills it with flat rules only, with no precision or
 * length sub-rules. Numeric, boolean, UUID, binary and date/time names get matching CLR types.
 * Network, geometric, range, full-text, JSON, bit-string and system types all map to String. The
 * spatial names geometry and geography are added only if their Entity Framework types can be
 * loaded, each checked on its own. Clone copies only the rules, since this class adds no settings
 * of its own.
 */
using System;
using Devart.Shell;

namespace EntityDeveloper
{
	public class PgSqlServerOptions : ServerOptions
	{
		/// <summary>
		/// Adds no state; all configuration lives in the inherited type mapping rules.
		/// </summary>
		public PgSqlServerOptions()
		{
		}

		public override ServerInfoBase ServerInfo
		{
			get
			{
				// Returns the shared PgSqlServerInfo singleton.
				return PgSqlServerInfo.Instance;
			}
		}

		public override void Reset()
		{
			// Clearing first keeps repeated Reset calls from duplicating entries.
			TypeMappingRules.Clear();

			// One local is reused for each rule; every rule is added before the variable is
			// reassigned, so none is lost.
			ServerTypeMappingRule rule;

			rule = new ServerTypeMappingRule();
			rule.ServerTypeName = "int2";
			rule.Type = typeof(Int16);
			TypeMappingRules.Add(rule);
			rule = new ServerTypeMappingRule();
			rule.ServerTypeName = "int4";
			rule.Type = typeof(Int32);
			TypeMappingRules.Add(rule);
			rule = new ServerTypeMappingRule();
			// oid and int4 both map to Int32.
			rule.ServerTypeName = "oid";
			rule.Type = typeof(Int32);
			TypeMappingRules.Add(rule);
			rule = new ServerTypeMappingRule();
			rule.ServerTypeName = "int8";
			rule.Type = typeof(Int64);
			TypeMappingRules.Add(rule);
			rule = new ServerTypeMappingRule();
			// Vector types map to arrays of their element type: oidvector to Int32[] and
			// int2vector to Int16[].
			rule.ServerTypeName = "oidvector";
			rule.Type = typeof(Int32[]);
			TypeMappingRules.Add(rule);
			rule = new ServerTypeMappingRule();
			rule.ServerTypeName = "int2vector";
			rule.Type = typeof(Int16[]);
			TypeMappingRules.Add(rule);
			rule = new ServerTypeMappingRule();
			rule.ServerTypeName = "bool";
			rule.Type = typeof(Boolean);
			TypeMappingRules.Add(rule);
			rule = new ServerTypeMappingRule();
			rule.ServerTypeName = "float8";
			rule.Type = typeof(Double);
			TypeMappingRules.Add(rule);
			rule = new ServerTypeMappingRule();
			// Plain float maps to Double, like float8, while float4 below maps to Single.
			rule.ServerTypeName = "float";
			rule.Type = typeof(Double);
			TypeMappingRules.Add(rule);
			rule = new ServerTypeMappingRule();
			// money and numeric both map to decimal.
			rule.ServerTypeName = "money";
			rule.Type = typeof(decimal);
			TypeMappingRules.Add(rule);
			rule = new ServerTypeMappingRule();
			rule.ServerTypeName = "numeric";
			rule.Type = typeof(decimal);
			TypeMappingRules.Add(rule);
			rule = new ServerTypeMappingRule();
			rule.ServerTypeName = "float4";
			rule.Type = typeof(Single);
			TypeMappingRules.Add(rule);
			rule = new ServerTypeMappingRule();
			rule.ServerTypeName = "uuid";
			rule.Type = typeof(Guid);
			TypeMappingRules.Add(rule);
			rule = new ServerTypeMappingRule();
			rule.ServerTypeName = "char";
			rule.Type = typeof(String);
			TypeMappingRules.Add(rule);
			rule = new ServerTypeMappingRule();
			rule.ServerTypeName = "varchar";
			rule.Type = typeof(String);
			TypeMappingRules.Add(rule);
			rule = new ServerTypeMappingRule();
			rule.ServerTypeName = "cid";
			rule.Type = typeof(String);
			TypeMappingRules.Add(rule);
			// From here on, network, geometric, range, full-text and similar types with no
			// dedicated CLR type in this list all map to String.
			rule = new ServerTypeMappingRule();
			rule.ServerTypeName = "cidr";
			rule.Type = typeof(String);
			TypeMappingRules.Add(rule);
			rule = new ServerTypeMappingRule();
			rule.ServerTypeName = "box";
			rule.Type = typeof(String);
			TypeMappingRules.Add(rule);
			rule = new ServerTypeMappingRule();
			rule.ServerTypeName = "circle";
			rule.Type = typeof(String);
			TypeMappingRules.Add(rule);
			rule = new ServerTypeMappingRule();
			rule.ServerTypeName = "line";
			rule.Type = typeof(String);
			TypeMappingRules.Add(rule);
			rule = new ServerTypeMappingRule();
			rule.ServerTypeName = "lseg";
			rule.Type = typeof(String);
			TypeMappingRules.Add(rule);
			rule = new ServerTypeMappingRule();
			rule.ServerTypeName = "inet";
			rule.Type = typeof(String);
			TypeMappingRules.Add(rule);
			rule = new ServerTypeMappingRule();
			rule.ServerTypeName = "macaddr";
			rule.Type = typeof(String);
			TypeMappingRules.Add(rule);
			rule = new ServerTypeMappingRule();
			rule.ServerTypeName = "tsvector";
			rule.Type = typeof(String);
			TypeMappingRules.Add(rule);
			rule = new ServerTypeMappingRule();
			rule.ServerTypeName = "tsquery";
			rule.Type = typeof(String);
			TypeMappingRules.Add(rule);
			rule = new ServerTypeMappingRule();
			rule.ServerTypeName = "path";
			rule.Type = typeof(String);
			TypeMappingRules.Add(rule);
			// point and polygon map to String here; only the names geometry and geography below
			// use spatial CLR types.
			rule = new ServerTypeMappingRule();
			rule.ServerTypeName = "point";
			rule.Type = typeof(String);
			TypeMappingRules.Add(rule);
			rule = new ServerTypeMappingRule();
			rule.ServerTypeName = "polygon";
			rule.Type = typeof(String);
			TypeMappingRules.Add(rule);
			rule = new ServerTypeMappingRule();
			rule.ServerTypeName = "int4range";
			rule.Type = typeof(String);
			TypeMappingRules.Add(rule);
			rule = new ServerTypeMappingRule();
			rule.ServerTypeName = "int8range";
			rule.Type = typeof(String);
			TypeMappingRules.Add(rule);
			rule = new ServerTypeMappingRule();
			rule.ServerTypeName = "numrange";
			rule.Type = typeof(String);
			TypeMappingRules.Add(rule);
			rule = new ServerTypeMappingRule();
			rule.ServerTypeName = "tsrange";
			rule.Type = typeof(String);
			TypeMappingRules.Add(rule);
			rule = new ServerTypeMappingRule();
			rule.ServerTypeName = "tstzrange";
			rule.Type = typeof(String);
			TypeMappingRules.Add(rule);
			rule = new ServerTypeMappingRule();
			rule.ServerTypeName = "daterange";
			rule.Type = typeof(String);
			TypeMappingRules.Add(rule);
			rule = new ServerTypeMappingRule();
			rule.ServerTypeName = "text";
			rule.Type = typeof(String);
			TypeMappingRules.Add(rule);
			rule = new ServerTypeMappingRule();
			rule.ServerTypeName = "xml";
			rule.Type = typeof(String);
			TypeMappingRules.Add(rule);
			rule = new ServerTypeMappingRule();
			rule.ServerTypeName = "citext";
			rule.Type = typeof(String);
			TypeMappingRules.Add(rule);
			rule = new ServerTypeMappingRule();
			rule.ServerTypeName = "json";
			rule.Type = typeof(String);
			TypeMappingRules.Add(rule);
			rule = new ServerTypeMappingRule();
			rule.ServerTypeName = "jsonb";
			rule.Type = typeof(String);
			TypeMappingRules.Add(rule);
			// bit and varbit map to String, not to Boolean or an integer type.
			rule = new ServerTypeMappingRule();
			rule.ServerTypeName = "bit";
			rule.Type = typeof(String);
			TypeMappingRules.Add(rule);
			rule = new ServerTypeMappingRule();
			rule.ServerTypeName = "varbit";
			rule.Type = typeof(String);
			TypeMappingRules.Add(rule);
			rule = new ServerTypeMappingRule();
			rule.ServerTypeName = "name";
			rule.Type = typeof(String);
			TypeMappingRules.Add(rule);
			rule = new ServerTypeMappingRule();
			rule.ServerTypeName = "xid";
			rule.Type = typeof(String);
			TypeMappingRules.Add(rule);
			rule = new ServerTypeMappingRule();
			rule.ServerTypeName = "tid";
			rule.Type = typeof(String);
			TypeMappingRules.Add(rule);
			rule = new ServerTypeMappingRule();
			rule.ServerTypeName = "cursor";
			rule.Type = typeof(String);
			TypeMappingRules.Add(rule);
			rule = new ServerTypeMappingRule();
			rule.ServerTypeName = "abstime";
			rule.Type = typeof(String);
			TypeMappingRules.Add(rule);
			rule = new ServerTypeMappingRule();
			// bytea is the only binary type here and maps to Byte[].
			rule.ServerTypeName = "bytea";
			rule.Type = typeof(Byte[]);
			TypeMappingRules.Add(rule);
			// The date/time rules use the two-argument constructor instead of setting properties
			// one by one.
			TypeMappingRules.Add(new ServerTypeMappingRule("date", typeof(DateTime)));
			TypeMappingRules.Add(new ServerTypeMappingRule("timestamp", typeof(DateTime)));
			// timestamptz maps to DateTime like timestamp, so the time zone offset is not kept in
			// the CLR type.
			TypeMappingRules.Add(new ServerTypeMappingRule("timestamptz", typeof(DateTime)));
			TypeMappingRules.Add(new ServerTypeMappingRule("time", typeof(TimeSpan)));
			TypeMappingRules.Add(new ServerTypeMappingRule("timetz", typeof(TimeSpan)));
			// time, timetz and interval all map to TimeSpan.
			TypeMappingRules.Add(new ServerTypeMappingRule("interval", typeof(TimeSpan)));
			// Type.GetType with false returns null when System.Data.Entity 4.0 is absent, and the
			// geometry rule is then skipped.
			Type geometryType = Type.GetType("System.Data.Spatial.DbGeometry, System.Data.Entity, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b77a5c561934e089", false);
			if (geometryType != null)
			{
				rule = new ServerTypeMappingRule();
				rule.ServerTypeName = "geometry";
				rule.Type = geometryType;
				TypeMappingRules.Add(rule);
			}
			// Geography is looked up separately, so either spatial rule can be present without the
			// other.
			Type geographyType = Type.GetType("System.Data.Spatial.DbGeography, System.Data.Entity, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b77a5c561934e089", false);
			if (geographyType != null)
			{
				rule = new ServerTypeMappingRule();
				rule.ServerTypeName = "geography";
				rule.Type = geographyType;
				TypeMappingRules.Add(rule);
			}
		}

		public override object Clone()
		{
			// No extra properties exist, so copying the rules is the whole clone.
			PgSqlServerOptions clone = new PgSqlServerOptions();
			CloneTypeMappingRules(clone);
			return clone;
		}
	}
}
