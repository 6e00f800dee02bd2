/*
 * Builds and holds the default rules that map Oracle column types to .NET types, plus a flag for
 * treating numeric primary keys as identity columns. Reset clears the inherited TypeMappingRules
 * list and rebuilds it. NUMBER, FLOAT and RAW are composite rules: each gives a fallback type and
 * lists sub-rules on PartialRules that pick other types for given precision, scale or length
 * ranges. SDO_GEOMETRY is added only if the Entity Framework DbGeometry type loads. Clone creates
 * a new instance, copies the rules through the base helper and copies the flag.
 */
using System;
using Devart.Shell;

namespace EntityDeveloper
{
	public class OracleServerOptions : ServerOptions
	{
		public OracleServerOptions()
		{
			// Off by default; not read in this class, and Clone carries it over.
			NumericPrimaryKeyAsIdentity = false;
		}

		public override ServerInfoBase ServerInfo
		{
			get
			{
				// Returns the shared OracleServerInfo singleton.
				return OracleServerInfo.Instance;
			}
		}

		public bool NumericPrimaryKeyAsIdentity { get; set; }

		public override void Reset()
		{
			// Clear first so repeated Reset calls do not pile up duplicate rules.
			TypeMappingRules.Clear();

			ServerTypeMappingRule rule;
			ServerTypeMappingRule subrule;

			// NUMBER falls back to decimal; the four sub-rules below narrow it by precision and
			// scale.
			rule = new ServerTypeMappingRule();
			rule.ServerTypeName = "NUMBER";
			rule.Type = typeof(decimal);
			subrule = new ServerTypeMappingRule();
			subrule.ServerTypeName = "NUMBER";
			subrule.PrecisionMin = 1;
			subrule.PrecisionMax = 1;
			// Scale min and max of 0 restrict this and the next two sub-rules to whole numbers;
			// NUMBER(1,0) maps to Boolean.
			subrule.ScaleMin = 0;
			subrule.ScaleMax = 0;
			subrule.Type = typeof(Boolean);
			rule.PartialRules.Add(subrule);
			subrule = new ServerTypeMappingRule();
			subrule.ServerTypeName = "NUMBER";
			// Precision 2..9 fits Int32: the largest 9-digit value, 999999999, is below
			// 2147483647.
			subrule.PrecisionMin = 2;
			subrule.PrecisionMax = 9;
			subrule.ScaleMin = 0;
			subrule.ScaleMax = 0;
			subrule.Type = typeof(int);
			rule.PartialRules.Add(subrule);
			subrule = new ServerTypeMappingRule();
			subrule.ServerTypeName = "NUMBER";
			// Precision 10..18 fits Int64: 18 digits stay below 9223372036854775807, while 10
			// digits can already exceed Int32.
			subrule.PrecisionMin = 10;
			subrule.PrecisionMax = 18;
			subrule.ScaleMin = 0;
			subrule.ScaleMax = 0;
			subrule.Type = typeof(long);
			rule.PartialRules.Add(subrule);
			// This range overlaps the earlier ones at scale 0; for example NUMBER(5,0) matches
			// both the int sub-rule and this double sub-rule, and PartialRules keeps them in the
			// order they are added here.
			subrule = new ServerTypeMappingRule();
			subrule.ServerTypeName = "NUMBER";
			subrule.PrecisionMin = 1;
			subrule.PrecisionMax = 15;
			subrule.ScaleMin = -84;
			subrule.ScaleMax = 127;
			subrule.Type = typeof(double);
			rule.PartialRules.Add(subrule);
			TypeMappingRules.Add(rule);
			// From here the local named subrule holds top-level rules, each added straight to
			// TypeMappingRules and not to a parent.
			subrule = new ServerTypeMappingRule();
			subrule.ServerTypeName = "PL/SQL BOOLEAN";
			subrule.Type = typeof(Boolean);
			TypeMappingRules.Add(subrule);
			subrule = new ServerTypeMappingRule();
			subrule.ServerTypeName = "DOUBLE PRECISION";
			subrule.Type = typeof(double);
			TypeMappingRules.Add(subrule);
			subrule = new ServerTypeMappingRule();
			subrule.ServerTypeName = "BINARY_DOUBLE";
			subrule.Type = typeof(double);
			TypeMappingRules.Add(subrule);
			// FLOAT falls back to decimal; precision 1..10 maps to float.
			rule = new ServerTypeMappingRule();
			rule.ServerTypeName = "FLOAT";
			rule.Type = typeof(decimal);
			subrule = new ServerTypeMappingRule();
			subrule.ServerTypeName = "FLOAT";
			subrule.PrecisionMin = 1;
			subrule.PrecisionMax = 10;
			subrule.Type = typeof(float);
			rule.PartialRules.Add(subrule);
			TypeMappingRules.Add(rule);
			subrule = new ServerTypeMappingRule();
			subrule.ServerTypeName = "BINARY_FLOAT";
			subrule.Type = typeof(float);
			TypeMappingRules.Add(subrule);
			subrule = new ServerTypeMappingRule();
			subrule.ServerTypeName = "VARCHAR2";
			subrule.Type = typeof(string);
			TypeMappingRules.Add(subrule);
			subrule = new ServerTypeMappingRule();
			subrule.ServerTypeName = "NVARCHAR2";
			subrule.Type = typeof(string);
			TypeMappingRules.Add(subrule);
			subrule = new ServerTypeMappingRule();
			subrule.ServerTypeName = "CHAR";
			subrule.Type = typeof(string);
			TypeMappingRules.Add(subrule);
			subrule = new ServerTypeMappingRule();
			subrule.ServerTypeName = "NCHAR";
			subrule.Type = typeof(string);
			TypeMappingRules.Add(subrule);
			subrule = new ServerTypeMappingRule();
			subrule.ServerTypeName = "URITYPE";
			subrule.Type = typeof(string);
			TypeMappingRules.Add(subrule);
			subrule = new ServerTypeMappingRule();
			subrule.ServerTypeName = "LONG";
			subrule.Type = typeof(string);
			TypeMappingRules.Add(subrule);
			subrule = new ServerTypeMappingRule();
			subrule.ServerTypeName = "ROWID";
			subrule.Type = typeof(string);
			TypeMappingRules.Add(subrule);
			subrule = new ServerTypeMappingRule();
			subrule.ServerTypeName = "UROWID";
			subrule.Type = typeof(string);
			TypeMappingRules.Add(subrule);
			subrule = new ServerTypeMappingRule();
			subrule.ServerTypeName = "CLOB";
			subrule.Type = typeof(string);
			TypeMappingRules.Add(subrule);
			subrule = new ServerTypeMappingRule();
			subrule.ServerTypeName = "NCLOB";
			subrule.Type = typeof(string);
			TypeMappingRules.Add(subrule);
			subrule = new ServerTypeMappingRule();
			subrule.ServerTypeName = "XMLTYPE";
			subrule.Type = typeof(string);
			TypeMappingRules.Add(subrule);
			subrule = new ServerTypeMappingRule();
			subrule.ServerTypeName = "DATE";
			subrule.Type = typeof(DateTime);
			TypeMappingRules.Add(subrule);
			subrule = new ServerTypeMappingRule();
			subrule.ServerTypeName = "TIMESTAMP";
			subrule.Type = typeof(DateTime);
			TypeMappingRules.Add(subrule);
			subrule = new ServerTypeMappingRule();
			// Local-time-zone timestamps map to DateTime, so no offset is kept.
			subrule.ServerTypeName = "TIMESTAMP WITH LOCAL TIME ZONE";
			subrule.Type = typeof(DateTime);
			TypeMappingRules.Add(subrule);
			subrule = new ServerTypeMappingRule();
			// Only this timestamp variant maps to DateTimeOffset, which keeps the offset.
			subrule.ServerTypeName = "TIMESTAMP WITH TIME ZONE";
			subrule.Type = typeof(DateTimeOffset);
			TypeMappingRules.Add(subrule);
			subrule = new ServerTypeMappingRule();
			// Year-to-month intervals map to string, while day-to-second intervals below map to
			// TimeSpan.
			subrule.ServerTypeName = "INTERVAL YEAR TO MONTH";
			subrule.Type = typeof(string);
			TypeMappingRules.Add(subrule);
			subrule = new ServerTypeMappingRule();
			subrule.ServerTypeName = "INTERVAL DAY TO SECOND";
			subrule.Type = typeof(TimeSpan);
			TypeMappingRules.Add(subrule);
			// RAW defaults to Byte[]; RAW(16) maps to Guid because a Guid is exactly 16 bytes.
			rule = new ServerTypeMappingRule();
			rule.ServerTypeName = "RAW";
			rule.Type = typeof(Byte[]);
			subrule = new ServerTypeMappingRule();
			subrule.ServerTypeName = "RAW";
			subrule.LengthMin = 16;
			subrule.LengthMax = 16;
			subrule.Type = typeof(Guid);
			rule.PartialRules.Add(subrule);
			TypeMappingRules.Add(rule);
			subrule = new ServerTypeMappingRule();
			subrule.ServerTypeName = "LONG RAW";
			subrule.Type = typeof(Byte[]);
			TypeMappingRules.Add(subrule);
			subrule = new ServerTypeMappingRule();
			subrule.ServerTypeName = "BLOB";
			subrule.Type = typeof(Byte[]);
			TypeMappingRules.Add(subrule);
			subrule = new ServerTypeMappingRule();
			subrule.ServerTypeName = "BFILE";
			subrule.Type = typeof(Byte[]);
			TypeMappingRules.Add(subrule);
			// With throwOnError false, a missing System.Data.Entity 4.0 yields null and
			// SDO_GEOMETRY is skipped.
			Type geometryType = Type.GetType("System.Data.Spatial.DbGeometry, System.Data.Entity, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b77a5c561934e089", false);
			if (geometryType != null)
			{
				subrule = new ServerTypeMappingRule();
				subrule.ServerTypeName = "SDO_GEOMETRY";
				subrule.Type = geometryType;
				TypeMappingRules.Add(subrule);
			}
		}

		public override object Clone()
		{
			// The flag must be copied by hand because the constructor resets it to false.
			OracleServerOptions clone = new OracleServerOptions();
			CloneTypeMappingRules(clone);
			clone.NumericPrimaryKeyAsIdentity = NumericPrimaryKeyAsIdentity;
			return clone;
		}
	}
}
