/*
 * Connects the designer to SQL Server through System.Data.SqlClient, and supplies the provider
 * manifest token that the Entity Framework model records for a database. SQLClientVendor overrides
 * base Vendor hooks: it tidies schema tables, builds three-part procedure names, and rewrites
 * calls to table-valued functions as SELECT statements. Its ServerVersion getter reads the version
 * once and caches it, marking Azure servers through the revision number. GetProviderManifestToken
 * opens the shared connection if it has to, then asks SqlServerProviderManifestToken to choose a
 * token from the server and EF major versions. IsValidProviderManifestToken checks any token
 * against that class's fixed list.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Data.SqlClient;
using System.Windows.Forms;
using EntityDeveloper.DbMetaData;
using EntityDeveloper.DbMetaData.Specific;

namespace EntityDeveloper
{
	internal class SQLClientVendor : Vendor
	{
		/// <summary>
		/// Created on the first read of MetaDataProviderFactory and then reused for as long as this
		/// vendor lives.
		/// </summary>
		private SqlServerMetaDataProviderFactory metaDataProviderFactory;

		#region Creating

		public SQLClientVendor(string connectionString)
			: base("System.Data.SqlClient", connectionString)
		{
			// Sets "2008" as the starting default. GetProviderManifestToken falls back to the base
			// implementation whenever it cannot query the server.
			this.defaultProviderManifestToken = SqlServerProviderManifestToken.TokenSqlServer2008;
		}

		#endregion

		#region Overriden methods & properties

		public override ServerType ServerType
		{
			get { return ServerType.SQLServer; }
		}

		protected override IMetaDataProviderFactory MetaDataProviderFactory
		{
			get
			{
				if (metaDataProviderFactory == null)
					metaDataProviderFactory = new SqlServerMetaDataProviderFactory();

				return metaDataProviderFactory;
			}
		}

		public override string GetConnectionStringDatabase()
		{
			// Returns null when the builder has no Database entry. Returns "" when the builder is
			// null or reading it throws.
			try
			{
				if (connectionStringBuilder != null)
					return (connectionStringBuilder["Database"] != null) ? (string)connectionStringBuilder["Database"] : null;
			}
			catch { }
			return "";
		}

		public override UserControl GetConnectionFrame()
		{
			return new SqlConnectionUIControl(this);
		}

		/// <summary>
		/// Unlocks four columns so the loop can write defaults into them. Rows flagged IsHidden are
		/// removed, and null IsKey or IsExpression becomes false.
		/// </summary>
		protected override void NormalizeSchemaTable(DataTable table)
		{
			table.Columns["DataType"].ReadOnly = false;
			table.Columns["IsKey"].ReadOnly = false;
			table.Columns["IsExpression"].ReadOnly = false;
			table.Columns["ColumnName"].ReadOnly = false;

			for (int i = 0; i < table.Rows.Count; i++)
			{
				DataRow schemaRow = table.Rows[i];

				if (!schemaRow.IsNull("IsHidden") && Convert.ToBoolean(schemaRow["IsHidden"]))
				{
					table.Rows.RemoveAt(i);
					// RemoveAt moves the next row into index i, so stepping back keeps that row
					// from being skipped.
					i--;
				}
				else
				{
					schemaRow["IsKey"] = schemaRow.IsNull("IsKey") ? false : schemaRow["IsKey"];
					schemaRow["IsExpression"] = schemaRow.IsNull("IsExpression") ? false : schemaRow["IsExpression"];
					// The fallback name uses the index after removals: if row 0 is hidden and the
					// next row has no name, that row now sits at 0 and becomes "column0".
					if (string.IsNullOrEmpty(schemaRow["ColumnName"] as string))
						schemaRow["ColumnName"] = "column" + i;
				}
			}
		}

		protected override string GetCommandTextForProcedure(DbProcedureBase procedure)
		{
			// Builds database.schema.procedure. Each part passes through ServerInfo.QuoteIfNeed on
			// its own.
			string database = ServerInfo.QuoteIfNeed(Connection.Database);
			string schema = ServerInfo.QuoteIfNeed(procedure.Schema.Name);
			string procedureName = ServerInfo.QuoteIfNeed(procedure.Name);
			return database + '.' + schema + '.' + procedureName;
		}

		protected override DbCommand CreateCommandForProcedure(string procedureName, DbTransaction transaction)
		{
			DbCommand cmd = base.CreateCommandForProcedure(procedureName, transaction);

			// A first parameter named @TABLE_RETURN_VALUE (any case) marks a table-valued
			// function. The call is rewritten as a SELECT with one null per remaining parameter:
			// three parameters give "SELECT * FROM name(null,null)", and one gives "name()".
			if (cmd.Parameters.Count > 0 && cmd.Parameters[0].ParameterName.ToUpper() == "@TABLE_RETURN_VALUE")
			{
				string values = "(";
				int i = 1;
				while (i < cmd.Parameters.Count)
				{
					values += "null";
					i++;
					if (i < cmd.Parameters.Count)
						values += ",";
				}
				values += ")";
				string commandText = "SELECT * FROM " + procedureName + values;
				cmd.CommandText = commandText;
				cmd.CommandType = CommandType.Text;
			}

			return cmd;
		}

		public override Version ServerVersion
		{
			get
			{
				// Computed on the first read only; every later read returns the cached value.
				if (serverVersion == null)
				{
					// The reported server version is normalized before it is parsed into Version
					var serversVersionString = ServerInfo.NormalizeServerVersion(connection.ServerVersion);
					serverVersion = new Version(serversVersionString);

					// SQL Azure reports version 11.x.x.x. EngineEdition is queried, and if it is SqlAzure (5), the revision is set to int.MaxValue
					if (serverVersion.Major == 11)
					{
						try
						{
							// The edition query runs only when the connection is already open.
							// Otherwise the plain reported version is cached and never checked
							// again.
							if (connection.State == ConnectionState.Open)
							{
								var cmd = connection.CreateCommand();
								cmd.CommandText = @"SELECT SERVERPROPERTY('EngineEdition')";
								var engineEdition = Convert.ToInt32(cmd.ExecuteScalar());
								if (engineEdition == 5) serverVersion = new Version(serverVersion.Major, serverVersion.Minor, serverVersion.Build, Int32.MaxValue);
							}
						}
						catch { } // catch all
					}
				}
				return serverVersion;
			}
		}

		public override string LinqConnectClassName
		{
			get { return @"Devart.Data.SqlServer.Linq.Provider.SqlDataProvider"; }
		}
		public override string LinqConnectClassAssembly
		{
			get { return @"Devart.Data.SqlServer.Linq"; }
		}

		public override bool IsEmptyInitialSchema
		{
			get { return true; }
		}

		public override bool IsInitialSchemaCanBeEmpty
		{
			get { return true; }
		}

		/// <summary>
		/// Determines the provider manifest token for the current connection
		/// that is used to populate StoreSchemaDefinition node of EDMX or SqlTokenAttribute.
		/// </summary>
		public override string GetProviderManifestToken(Version efVersion)
		{
			// With an empty connection string the base token is returned directly. Otherwise the
			// connection is opened if needed and left open, and any failure also falls back to the
			// base token.
			if (connection.ConnectionString != string.Empty)
			{
				try
				{
					if (connection.State != ConnectionState.Open)
						connection.Open();

					var providerManifestToken = new SqlServerProviderManifestToken((SqlConnection)connection, ServerVersion, efVersion);
					return providerManifestToken.Token;
				}
				catch { }
			}
			return base.GetProviderManifestToken(efVersion);
		}

		public override bool IsValidProviderManifestToken(string providerManifestToken)
		{
			return SqlServerProviderManifestToken.IsValidToken(providerManifestToken);
		}

		#endregion
	}

	/// <summary>
	/// Picks one of five token strings from the server's major version and the EF major version.
	/// The same constants serve as the list of valid tokens.
	/// </summary>
	internal class SqlServerProviderManifestToken : ProviderManifestToken
	{
		internal const string TokenSqlServer2000 = "2000";
		internal const string TokenSqlServer2005 = "2005";
		internal const string TokenSqlServer2008 = "2008";
		internal const string TokenSqlServer2012 = "2012";
		internal const string TokenSqlServer2012Azure = "2012.Azure";

		/// <summary>
		/// Read by IsValidToken. List.Contains compares strings exactly, so "2012.azure" is not
		/// accepted.
		/// </summary>
		private static List<string> tokenList = new List<string>(new [] { TokenSqlServer2000, TokenSqlServer2005, TokenSqlServer2008, TokenSqlServer2012, TokenSqlServer2012Azure });

		public SqlServerProviderManifestToken(SqlConnection connection, Version serverVersion, Version efVersion)
		{
			this.token = GetToken(connection, serverVersion, efVersion);
		}

		private string GetToken(SqlConnection connection, Version serverVersion, Version efVersion)
		{
			// For servers of major 11 and up, the first two checks return "2008": EF before 6, or
			// StartupInfo.IsUnderVs being false. For example, server 12.0 with EF 6, IsUnderVs
			// true and not Azure gives "2012".
			if (serverVersion.Major >= 11)
			{
				// Before EF6 only SqlServer2008 is supported
				if (efVersion.Major < 6)
					return TokenSqlServer2008;

				if (!StartupInfo.IsUnderVs) // if we agree to use the 2008 provider, then do not pollute error list with schema settings mismatch errors
					return TokenSqlServer2008;

				if (SqlServerInfoUtils.IsAzure(serverVersion))
					return TokenSqlServer2012Azure;
				else
					return TokenSqlServer2012;
			}

			// For majors below 11, 10 gives "2008", 9 gives "2005", and any lower major gives
			// "2000".
			switch (serverVersion.Major)
			{
				case 11:
					return TokenSqlServer2012;
				case 10:
					return TokenSqlServer2008;
				case 9:
					return TokenSqlServer2005;
				default:
					return TokenSqlServer2000;
			}
		}

		public static bool IsValidToken(string token)
		{
			return tokenList.Contains(token);
		}
	}
}
