using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using Devart.Shell;
using EntityDeveloper.UpdatingServices.Database;

namespace EntityDeveloper
{
	/// <summary>
	/// DB2 flavour of the server description, used through the shared Instance: it supplies the DB2
	/// type catalog, maps version strings, builds SQL for calling routines, and parses routine
	/// names that carry a ":n" overload suffix.
	/// </summary>
	public class DB2ServerInfo: ServerInfoBase
	{
		public static readonly DB2ServerInfo Instance = new DB2ServerInfo();

		public const string Version95 = "9.5";
		public const string Version97 = "9.7";
		public const string Version101 = "10.1";

		public override string Name
		{
			get { return "DB2"; }
		}

		public override ServerType ServerType
		{
			get { return ServerType.DB2; }
		}

		/// <summary>
		/// Matches the server type text case-insensitively: "DB2" gives zOS, "AS" gives iSeries,
		/// and any other non-empty text gives LUW, so "as" yields iSeries while "xyz" yields LUW;
		/// only null or empty gives Unknown.
		/// </summary>
		internal static DB2ServerType GetDB2ServerType(string serverType)
		{
			if (string.IsNullOrEmpty(serverType))
				return DB2ServerType.Unknown;
			switch (serverType.ToUpperInvariant())
			{
				case ("DB2"):
					return DB2ServerType.zOS;
				case ("AS"):
					return DB2ServerType.iSeries;
				default:
					return DB2ServerType.LUW;
			}
		}


		#region Abstract methods realization

		/// <summary>
		/// Compares the whole type name after invariant upper-casing, so "blob" counts as long but
		/// a name with a length suffix such as "BLOB(1M)" returns false; a null argument throws
		/// NullReferenceException.
		/// </summary>
		public override bool GetIsLong(string serverDataType)
		{
			switch (serverDataType.ToUpper(CultureInfo.InvariantCulture))
			{
				case "BLOB":
				case "CLOB":
				case "DBCLOB":
				case "GRAPHIC":
				case "VARGRAPHIC":
				case "LONG VARCHAR FOR BIT DATA":
				case "LONG VARCHAR":
				case "LONG VARGRAPHIC":
				case "LONG VARBINARY":
				case "XML":
					return true;
			}
			return false;
		}

		public override bool GetIsFixedLength(string serverType)
		{
			switch (serverType.ToUpper(CultureInfo.InvariantCulture))
			{
				case "CHAR":
				case "BINARY":
				case "GRAPHIC":
					return true;
			}
			return false;
		}

		/// <summary>
		/// No DB2 type is reported as national, whatever the argument.
		/// </summary>
		public override bool GetIsNational(string serverType)
		{
			return false; 
		}

		/// <summary>
		/// Builds a new list on each call; Synonims hold alternate spellings of a type, and the
		/// Is*Support flags mark which types accept a length or a precision and scale.
		/// </summary>
		protected override List<PredefineServerDataType> GetServerDataTypes()
		{
			return new List<PredefineServerDataType>
			{
				new PredefineServerDataType("SMALLINT"),
				new PredefineServerDataType("INTEGER")
				{
					Synonims = new List<string> { "INT" }
				},
				new PredefineServerDataType("BIGINT"),
				new PredefineServerDataType("REAL"),
				new PredefineServerDataType("DOUBLE")
				{
					Synonims = new List<string> { "FLOAT", "DOUBLE PRECISION" }
				},
				new PredefineServerDataType("DECIMAL")
				{
					IsPrecisionSupport = true,
					IsScaleSupport = true,
					Synonims = new List<string> { "NUMERIC" }
				}, 
				new PredefineServerDataType("DECFLOAT"),
				new PredefineServerDataType("CHAR")
				{
					IsLengthSupport = true, 
					IsFixedLength = true,
					Synonims = new List<string> { "CHARACTER" }
				},
				new PredefineServerDataType("CHAR FOR BIT DATA")
				{
					IsLengthSupport = true, 
					IsFixedLength = true,
					Synonims = new List<string> { "CHARACTER FOR BIT DATA" }
				},
				new PredefineServerDataType("VARCHAR")
				{
					IsLengthSupport = true,
					Synonims = new List<string> { "CHARACTER VARYING" }
				},
				new PredefineServerDataType("LONG VARCHAR")
				{
					IsLengthSupport = true
				},
				new PredefineServerDataType("VARCHAR FOR BIT DATA")
				{
					IsLengthSupport = true
				},
				new PredefineServerDataType("LONG VARCHAR FOR BIT DATA")
				{
					IsLengthSupport = true
				},
				new PredefineServerDataType("GRAPHIC")
				{
					IsLengthSupport = true, 
					IsFixedLength = true
				},
				new PredefineServerDataType("VARGRAPHIC")
				{
					IsLengthSupport = true,
					Synonims = new List<string> { "GRAPHIC VARYING", "VARG" }
				},
				new PredefineServerDataType("LONG VARGRAPHIC")
				{
					IsLengthSupport = true
				},
				new PredefineServerDataType("BINARY")
				{
					IsLengthSupport = true,
					IsFixedLength = true
				},
				new PredefineServerDataType("VARBINARY")
				{
					IsLengthSupport = true
				},
				new PredefineServerDataType("CLOB")
				{
					IsLengthSupport = true, 
					Synonims = new List<string> { "CHARACTER LARGE OBJECT" }
				},
				new PredefineServerDataType("DBCLOB")
				{
					IsLengthSupport = true,
					Synonims = new List<string> { "CHARACTER LARGE OBJECT LOCATOR" }
				},
				new PredefineServerDataType("BLOB")
				{
					IsLengthSupport = true,
					Synonims = new List<string> { "BINARY LARGE OBJECT" }
				},
				new PredefineServerDataType("XML"),
				new PredefineServerDataType("ROWID"),
				new PredefineServerDataType("DATALINK"),
				new PredefineServerDataType("DATE"),
				new PredefineServerDataType("TIME"),
				new PredefineServerDataType("TIMESTAMP")
				{
					Synonims = new List<string> { "TIMESTMP" }
				},
				new PredefineServerDataType("TIMESTAMP WITH TIME ZONE")
				{
					Synonims = new List<string> { "TIMESTAMP WITH TIMEZONE", "TIMESTAMPTZ" }
				},
			};
		}

		public override bool CheckPredefinedServerType(string serverType)
		{
			// These only receive values from the normalizer as ref arguments; their results are
			// discarded.
			int length = 0;
			int precision = 0;
			int scale = 0;

			// The name is first normalized by the data type generator for version 10.1, the newest
			// supported one, so the base check sees the normalized name rather than a synonym or a
			// name with a size.
			return base.CheckPredefinedServerType(
				CreateDataTypeGenerator(GetVersion(Version101)).GetNormalizedServerDataType(serverType, ref length, ref precision, ref scale));
		}

		public override Version GetVersion(string version)
		{
			switch (version)
			{
				case Version95:
					return new Version(9, 5, 0, 0);
				case Version97:
					return new Version(9, 7, 0, 0);
				case Version101:
					return new Version(10, 1, 0, 0);
			}
			return base.GetVersion(version);
		}

		public override ServerOptions GetServerOptions()
		{
			// The stored option value is cast directly, so a value of another type throws
			// InvalidCastException.
			return (ServerOptions)ServiceManager.Options.GetOptionGroup("ServersOptions").GetValue("DB2Options");
		}

		/// <summary>
		/// Each parameter is written as ":name". For procedure P with parameters a and b,
		/// StoredProcedure gives "CALL P(:a, :b)", a scalar function gives "SELECT P(:a, :b) AS
		/// return_value FROM SYSIBM.SYSDUMMY1", and a table-valued or pipelined function gives
		/// "SELECT * FROM table(P(:a, :b))".
		/// </summary>
		public override string FormatProcedureCallSQL(string procedureName, List<string> parameters,
													  FunctionType functionType)
		{
			StringBuilder sb = new StringBuilder();
			// A function type not listed here gets no prefix, so only the name and argument list
			// are emitted.
			switch (functionType)
			{
				case FunctionType.StoredProcedure:
					sb.Append("CALL ");
					break;
				case FunctionType.ScalarValuedFunction:
					sb.Append("SELECT ");
					break;
				case FunctionType.TableValuedFunction:
				case FunctionType.PipelinedFunction:
					sb.Append("SELECT * FROM table(");
					break;
			}
			sb.Append(procedureName);
			// With no parameters no parentheses are written, so a procedure yields "CALL P" and a
			// table function yields "SELECT * FROM table(P)".
			if (parameters.Count > 0) 
				sb.Append("(");

			for (int i = 0; i < parameters.Count; i++)
			{
				sb.Append(":");
				sb.Append(parameters[i]);
				if (i != parameters.Count - 1)
					sb.Append(", ");
			}
			if (parameters.Count > 0)
				sb.Append(")");

			if (functionType == FunctionType.ScalarValuedFunction)
				sb.Append(" AS return_value FROM SYSIBM.SYSDUMMY1");
			else if (functionType == FunctionType.TableValuedFunction || functionType == FunctionType.PipelinedFunction)
				sb.Append(")");

			return sb.ToString();
		}

		public override ProviderOriginalCase OriginalCase
		{
			// DB2 reports unquoted identifiers in upper case, and identifiers are compared
			// case-sensitively.
			get { return ProviderOriginalCase.Upper; }
		}

		public override bool CaseSensitive
		{
			get { return true; }
		}

		public override IBaseDataTypeGenerator CreateDataTypeGenerator(Version version)
		{
			return new DB2DataTypeGenerator(version);
		}

		#endregion

		internal override ActionOptimizer CreateActionOptimizer(Version serverVersion)
		{
			return new DB2ActionOptimizer(serverVersion);
		}

		internal override ActionTextProvider CreateActionTextProvider(Version serverVersion)
		{
			return new DB2ActionTextProvider(this, serverVersion);
		}

		internal override SqlRules CreateSqlRules(Version serverVersion)
		{
			return new DB2SqlRules(serverVersion);
		}

		protected override List<string> GetSupportedVersions()
		{
			// The same three strings that GetVersion maps explicitly.
			return new List<string> { Version95, Version97, Version101 };
		}

		public override bool IsCrossSchemaRelationsSupported
		{
			get { return true; }
		}

		public override bool IsFunctionsSupported
		{
			get { return true; }
		}

		public override bool IsProceduresSupported
		{
			get { return true; }
		}

		public override string RootObjectName
		{
			get { return "schema"; }
		}

		public override System.Collections.Hashtable Keywords
		{
			get { return DB2Lexem.keywords; }
		}

		/// <summary>
		/// The ":n" overload suffix is stripped before the base parser runs, so it cannot end up in
		/// the schema or package; it is then added back to the procedure name only, so "S.F:2"
		/// yields procedure "F:2".
		/// </summary>
		public override void ParseProcedureName(string name, bool preserveSchemaName, out string schema, out string package, out string procedureName)
		{
			int overload;
			string functionName = ParseStoredProcName(name, out overload);

			base.ParseProcedureName(functionName, preserveSchemaName, out schema, out package, out procedureName);
			
			//add overload
			if (overload > 0)
				procedureName += ":" + overload;
		}

		/// <summary>
		/// Returns the name without its overload suffix, so "S.F:2" becomes "S.F".
		/// </summary>
		public override string NativeProcedureName(string name)
		{
			int overload; 
			return ParseStoredProcName(name, out overload);
		}

		/// <summary>
		/// Splits off an optional ":n" overload number and returns the name without it. Only the
		/// first two dot-separated parts are kept, as schema and name. int.Parse throws
		/// FormatException for text such as "F:" or "F:x".
		/// </summary>
		private string ParseStoredProcName(string name, out int overload)
		{
			overload = 0;
			
			// Null or empty input is returned unchanged, with overload 0.
			if (name == null || name.Length == 0)
				return name;

			string functionName = "";
			string schemaName = null;
			string[] tmp = name.Split(new char[] { '.' });
			if (tmp.Length > 1)
			{
				schemaName = tmp[0];
				name = tmp[1];
			}

			//if name is quoted then also process overload
			if (name.IndexOf("\"") == 0 && name.LastIndexOf("\"") != name.Length - 1)
			{
				functionName = name.Substring(0, name.LastIndexOf("\"") + 1);
				string ovr = name.Substring(name.LastIndexOf("\"") + 1).Trim();
				if (ovr.IndexOf(":") != 0)
					throw new FormatException("Incorect function name");
				overload = int.Parse(ovr.Substring(1));
			}
			else
			{
				int len = name.Length;
				// An unquoted name containing ':' is split on it, so "F : 2" gives "F" and 2. A
				// name wholly enclosed in backticks or double quotes is kept as it is, even if it
				// contains ':'.
				if (len > 0 && name.IndexOf(":") != -1 &&
					(name[0] != '`' || name[len - 1] != '`') &&
					(name[0] != '"' || name[len - 1] != '"'))
				{
					tmp = name.Split(new char[] { ':' });
					// More than one colon, as in "F:1:2", is rejected.
					if (tmp.Length > 2)
						throw new FormatException("Incorect function name");
					functionName = tmp[0].Trim();
					if (tmp.Length > 1)
						overload = int.Parse(tmp[1].Trim());
				}
				else
				{
					functionName = name;
				}
			}
			
			// The schema part split off earlier is rejoined with a dot.
			if (schemaName != null)
				return schemaName + "." + functionName;
			return functionName;
		}

		/// <summary>
		/// For routine names the overload suffix is removed before quoting and appended afterwards,
		/// so only the name itself goes through QuoteIfNeed and the ":n" stays outside any quotes.
		/// </summary>
		public override string QuoteIfNeed(string name, bool functionName)
		{
			if (!functionName)
				return QuoteIfNeed(name);

			//overload support
			int overload = 0;
			name = ParseStoredProcName(name, out overload);
			name = QuoteIfNeed(name);
			if (overload > 0)
				name = name + ":" + overload;
			return name;
		}
	}
}
