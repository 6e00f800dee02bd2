/*
 * Describes the SQLite dialect to the rest of the designer through a single shared instance. It
 * gives the server name and type, classifies type names as long, fixed-length or national, and
 * lists the predefined data types with the size and scale modifiers each accepts. It lists the
 * supported versions from 3.0 to 3.7. It also creates the version-specific data type generator,
 * action optimizer, action text provider and SQL rules. Its options are read from the global
 * options service, not held here.
 */
using System;
using System.Collections.Generic;
using Devart.Shell;
using Devart.Shell.Utils;
using EntityDeveloper.UpdatingServices.Database;
using Devart.Common;
using System.Globalization;
using System.Collections;

namespace EntityDeveloper
{
	public class SQLiteServerInfo : ServerInfoBase
	{
		/// <summary>
		/// Shared singleton; other code uses this instance.
		/// </summary>
		public static readonly SQLiteServerInfo Instance = new SQLiteServerInfo();

		/// <summary>
		/// Version strings returned by GetSupportedVersions, in ascending order.
		/// </summary>
		public const string SQLiteVersion30 = "3.0";
		public const string SQLiteVersion31 = "3.1";
		public const string SQLiteVersion32 = "3.2";
		public const string SQLiteVersion33 = "3.3";
		public const string SQLiteVersion34 = "3.4";
		public const string SQLiteVersion35 = "3.5";
		public const string SQLiteVersion36 = "3.6";
		public const string SQLiteVersion37 = "3.7";

		public override string Name
		{
			get
			{
				return "SQLite";
			}
		}

		public override ServerType ServerType
		{
			get
			{
				return ServerType.SQLite;
			}
		}

		public override bool IsCommentSupported
		{
			get
			{
				return false;
			}
		}

		/// <summary>
		/// The comparison ignores case through an invariant lowercase form, so "BLOB" and "blob"
		/// both return true. Only these two names count, and the input must not be null because
		/// ToLower is called on it directly.
		/// </summary>
		public override bool GetIsLong(string serverDataType)
		{
			switch (serverDataType.ToLower(CultureInfo.InvariantCulture))
			{
				case "blob":
				case "clob":
					{
						return true;
					}
			}
			return false;
		}

		/// <summary>
		/// Same case-insensitive match: the four character types return true and every other name,
		/// including varchar, returns false.
		/// </summary>
		public override bool GetIsFixedLength(string serverType)
		{
			switch (serverType.ToLower(CultureInfo.InvariantCulture))
			{
				case "char":
				case "character":
				case "nchar":
				case "native character":
					{
						return true;
					}
			}
			return false;
		}

		/// <summary>
		/// Only nchar, nvarchar and ntext count as national; "native character" does not.
		/// </summary>
		public override bool GetIsNational(string serverType)
		{
			switch (serverType.ToLower(CultureInfo.InvariantCulture))
			{
				case "nchar":
				case "nvarchar":
				case "ntext":
					{
						return true;
					}
			}
			return false;
		}

		protected override List<PredefineServerDataType> GetServerDataTypes()
		{
			// Each entry's flags tell whether the type accepts a length, a precision or a scale,
			// or is fixed-length or long. Synonims lists alternative spellings that stand for the
			// same type.
			return new List<PredefineServerDataType>
			{
				// Integers
				new PredefineServerDataType("INT") { IsLengthSupport = true },
				new PredefineServerDataType("INTEGER") { IsLengthSupport = true },
				new PredefineServerDataType("TINYINT"),
				new PredefineServerDataType("INT2"),
				new PredefineServerDataType("INT4"),
				new PredefineServerDataType("INT8"),
				new PredefineServerDataType("INT32"),
				new PredefineServerDataType("INT16"),
				new PredefineServerDataType("SMALLINT"),
				new PredefineServerDataType("INT64"),
				new PredefineServerDataType("BIGINT"),
				new PredefineServerDataType("INT32"),
				// Floats
				new PredefineServerDataType("DOUBLE"),
				new PredefineServerDataType("FLOAT") { IsPrecisionSupport = true },
				new PredefineServerDataType("REAL"),
				new PredefineServerDataType("SINGLE"),
				new PredefineServerDataType("DECIMAL") { IsPrecisionSupport = true, IsScaleSupport = true },
				new PredefineServerDataType("NUMERIC") { IsPrecisionSupport = true, IsScaleSupport = true },
				// Specials
				new PredefineServerDataType("BIT"),
				new PredefineServerDataType("BOOL"),
				new PredefineServerDataType("BOOLEAN"),
				new PredefineServerDataType("GUID"),
				// Strings
				new PredefineServerDataType("TEXT") { IsLengthSupport = true },
				new PredefineServerDataType("NTEXT") { IsLengthSupport = true },
				new PredefineServerDataType("VARCHAR") { IsLengthSupport = true },
				new PredefineServerDataType("NVARCHAR") { IsLengthSupport = true },
				new PredefineServerDataType("CHAR") { IsLengthSupport = true, IsFixedLength = true },
				new PredefineServerDataType("CHARACTER") { IsLengthSupport = true, IsFixedLength = true },
				new PredefineServerDataType("NCHAR") { IsLengthSupport = true, IsFixedLength = true },
				new PredefineServerDataType("NATIVE CHARACTER") { IsLengthSupport = true, IsFixedLength = true },
				// Date & Time
				new PredefineServerDataType("DATE"),
				new PredefineServerDataType("TIME") { Synonims = new List<string> { "TIME WITHOUT TIME ZONE" } },
				new PredefineServerDataType("DATETIME") { Synonims = new List<string> { "DATETIME WITHOUT TIME ZONE" } },
				new PredefineServerDataType("TIMESTAMP") { Synonims = new List<string> { "TIMESTAMP WITHOUT TIME ZONE" } },
				// Large Objects
				new PredefineServerDataType("IMAGE") { IsLong = true },
				new PredefineServerDataType("BLOB") { IsLong = true },
				new PredefineServerDataType("CLOB") { IsLong = true },
			};
		}

		/// <summary>
		/// Returns true for any name, so every type string is accepted as predefined.
		/// </summary>
		public override bool CheckPredefinedServerType(string serverType)
		{
			return true;
		}

		public override ServerOptions GetServerOptions()
		{
			// Reads the "SQLiteOptions" value from the "ServersOptions" group; the cast throws if
			// that value is not a ServerOptions.
			return (ServerOptions)ServiceManager.Options.GetOptionGroup("ServersOptions").GetValue("SQLiteOptions");
		}

		/// <summary>
		/// Each factory builds a new SQLite-specific object for the requested server version; the
		/// text provider also receives this info object.
		/// </summary>
		public override IBaseDataTypeGenerator CreateDataTypeGenerator(Version version)
		{
			return new SqliteDataTypeGenerator(version);
		}

		internal override ActionOptimizer CreateActionOptimizer(Version serverVersion)
		{
			return new SqliteActionOptimizer(serverVersion);
		}

		internal override ActionTextProvider CreateActionTextProvider(Version serverVersion)
		{
			return new SqliteActionTextProvider(this, serverVersion);
		}

		internal override SqlRules CreateSqlRules(Version serverVersion)
		{
			return new SqliteSqlRules(serverVersion);
		}

		protected override List<string> GetSupportedVersions()
		{
			// Built anew on every call from the version constants above.
			return new List<string> { SQLiteVersion30, SQLiteVersion31, SQLiteVersion32, SQLiteVersion33, SQLiteVersion34, SQLiteVersion35, SQLiteVersion36, SQLiteVersion37 };
		}

		public override string RootObjectName
		{
			get
			{
				// Names the top-level schema object "database".
				return "database";
			}
		}

		public override bool CaseSensitive
		{
			get
			{
				// Identifiers are treated as case-insensitive.
				return false;
			}
		}

		public override Hashtable Keywords
		{
			get
			{
				// Returns the shared keyword table from SQLiteLexem directly, so changes to it
				// affect every caller.
				return SQLiteLexem.keywords;
			}
		}
	}
}
