/*
 * Sets up the options for a DB2 server. ServerInfo always returns the shared DB2ServerInfo
 * instance. Reset empties the inherited TypeMappingRules table and refills it with default pairs,
 * each pairing a DB2 column type name with a .NET type. Clone builds a fresh instance and hands it
 * to CloneTypeMappingRules.
 */
namespace EntityDeveloper
{
	public class DB2ServerOptions : ServerOptions
	{
		public DB2ServerOptions()			
		{

		}

		public override ServerInfoBase ServerInfo
		{
			// Each options object returns the same singleton, so all DB2 options share one server
			// description.
			get {return DB2ServerInfo.Instance;}
		}

		public override void Reset()
		{
			// Clearing first means calling Reset more than once still leaves exactly the defaults
			// below, with no duplicate rules.
			TypeMappingRules.Clear();

			new ServerTypeMappingRule();
			new ServerTypeMappingRule();

			TypeMappingRules.Add(new ServerTypeMappingRule("SMALLINT", typeof(short)));
			TypeMappingRules.Add(new ServerTypeMappingRule("INTEGER", typeof(int)));
			TypeMappingRules.Add(new ServerTypeMappingRule("BIGINT", typeof(long)));
			TypeMappingRules.Add(new ServerTypeMappingRule("REAL", typeof(float)));
			TypeMappingRules.Add(new ServerTypeMappingRule("FLOAT", typeof(double)));
			TypeMappingRules.Add(new ServerTypeMappingRule("DOUBLE", typeof(double)));
			// Several DB2 names can share one .NET type: NUMERIC, DECIMAL and DECFLOAT all map to
			// decimal.
			TypeMappingRules.Add(new ServerTypeMappingRule("NUMERIC", typeof(decimal)));
			TypeMappingRules.Add(new ServerTypeMappingRule("DECIMAL", typeof(decimal)));
			TypeMappingRules.Add(new ServerTypeMappingRule("DECFLOAT", typeof(decimal)));

			TypeMappingRules.Add(new ServerTypeMappingRule("CHAR", typeof(string)));
			// A FOR BIT DATA name is a rule of its own, mapped to byte[], while the plain CHAR
			// above maps to string.
			TypeMappingRules.Add(new ServerTypeMappingRule("CHAR FOR BIT DATA", typeof(byte[])));
			TypeMappingRules.Add(new ServerTypeMappingRule("VARCHAR", typeof(string)));
			TypeMappingRules.Add(new ServerTypeMappingRule("LONG VARCHAR", typeof(string)));
			TypeMappingRules.Add(new ServerTypeMappingRule("VARCHAR FOR BIT DATA", typeof(byte[])));
			TypeMappingRules.Add(new ServerTypeMappingRule("LONG VARCHAR FOR BIT DATA", typeof(byte[])));
			TypeMappingRules.Add(new ServerTypeMappingRule("GRAPHIC", typeof(string)));
			TypeMappingRules.Add(new ServerTypeMappingRule("VARGRAPHIC", typeof(string)));
			TypeMappingRules.Add(new ServerTypeMappingRule("LONG VARGRAPHIC", typeof(string)));
			TypeMappingRules.Add(new ServerTypeMappingRule("CLOB", typeof(string)));
			TypeMappingRules.Add(new ServerTypeMappingRule("DBCLOB", typeof(string)));
			TypeMappingRules.Add(new ServerTypeMappingRule("BINARY", typeof(byte[])));
			TypeMappingRules.Add(new ServerTypeMappingRule("VARBINARY", typeof(byte[])));
			TypeMappingRules.Add(new ServerTypeMappingRule("BLOB", typeof(byte[])));

			TypeMappingRules.Add(new ServerTypeMappingRule("XML", typeof(string)));
			TypeMappingRules.Add(new ServerTypeMappingRule("ROWID", typeof(string)));
			TypeMappingRules.Add(new ServerTypeMappingRule("DATALINK", typeof(string)));
			
			// TIME carries no date, so it maps to TimeSpan; TIMESTAMP WITH TIME ZONE uses
			// DateTimeOffset to keep the offset.
			TypeMappingRules.Add(new ServerTypeMappingRule("TIME", typeof(System.TimeSpan)));
			TypeMappingRules.Add(new ServerTypeMappingRule("DATE", typeof(System.DateTime)));
			TypeMappingRules.Add(new ServerTypeMappingRule("TIMESTAMP", typeof(System.DateTime)));
			TypeMappingRules.Add(new ServerTypeMappingRule("TIMESTAMP WITH TIME ZONE", typeof(System.DateTimeOffset)));	
		}

		public override object Clone()
		{
			DB2ServerOptions clone = new DB2ServerOptions();

			// This class declares no fields, so the type mapping rules are all the clone needs to
			// receive.
			CloneTypeMappingRules(clone);

			return clone;
		}
	}
}
