/*
 * Reads DB2 for i metadata with the LUW provider's logic and the DB2iSeriesMetaDataSyntax
 * provider, but reads constraint types, referential rules and parameter modes as full words rather
 * than letters. Cross-schema relations are not queried.
 */
using System;
using System.Collections.Generic;
using System.Data.Common;
using System.Data;

using EntityDeveloper.DbMetaData.Data;
using EntityDeveloper.DbMetaData.MetadataSyntaxProvider;

namespace EntityDeveloper.DbMetaData.Specific
{
	internal class DB2iSeriesMetaDataProvider : DB2LUWMetaDataProvider
	{
		#region Constructors

		public DB2iSeriesMetaDataProvider(ServerInfoBase serverInfo, DbConnection connection, Version serverVersion) : base(serverInfo, connection, serverVersion, new DB2iSeriesMetaDataSyntax(serverVersion)) { }

		#endregion

		/// <summary>
		/// "PRIMARY KEY", "UNIQUE" and "FOREIGN KEY" in any case; anything else is Unknown.
		/// </summary>
		protected override ConstraintType GetConstraintType(string type)
		{
			switch (type.ToUpperInvariant())
			{
				case "PRIMARY KEY":
					return ConstraintType.PrimaryKey;
				case "UNIQUE":
					return ConstraintType.Unique;
				case "FOREIGN KEY":
					return ConstraintType.ForeignKey;
			}
			return ConstraintType.Unknown;
		}

		/// <summary>
		/// Rule names such as "NO ACTION" are matched in any case; null, empty or unknown text
		/// gives None.
		/// </summary>
		protected override DbChangeAction GetChangeAction(string actionDescription)
		{
			if (!string.IsNullOrEmpty(actionDescription))
				switch (actionDescription.ToUpperInvariant())
				{
					case "RESTRICT":
						return DbChangeAction.Restrict;
					case "CASCADE":
						return DbChangeAction.Cascade;
					case "NO ACTION":
						return DbChangeAction.NoAction;
					case "SET NULL":
						return DbChangeAction.SetNULL;
					case "SET DEFAULT":
						return DbChangeAction.SetDefault;
				}
			return DbChangeAction.None;
		}

		/// <summary>
		/// IN, OUT and INOUT in any case; any other mode falls back to Input.
		/// </summary>
		protected override ParameterDirection GetDirection(string direction)
		{
			switch (direction.ToUpperInvariant())
			{
				case "IN":
					return ParameterDirection.Input;
				case "OUT":
					return ParameterDirection.Output;
				case "INOUT":
					return ParameterDirection.InputOutput;
			}
			return ParameterDirection.Input;
		}

		/// <summary>
		/// Returns null instead of querying for cross-schema relations.
		/// </summary>
		protected override List<CrossSchemaRelationRecord> GetCrossSchemaRelations(List<DbSchema> schemas)
		{
			return null;
		}
	}
}
