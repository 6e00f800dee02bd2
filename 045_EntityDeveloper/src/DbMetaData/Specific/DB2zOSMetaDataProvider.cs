/*
 * Reads DB2 for z/OS metadata with the LUW provider's logic, letter codes included, and the
 * DB2zOSMetaDataSyntax provider.
 */
using System;
using System.Collections.Generic;
using System.Data.Common;

using EntityDeveloper.DbMetaData.Data;
using EntityDeveloper.DbMetaData.MetadataSyntaxProvider;

namespace EntityDeveloper.DbMetaData.Specific
{
	internal class DB2zOSMetaDataProvider : DB2LUWMetaDataProvider
	{
		#region Constructors

		public DB2zOSMetaDataProvider(ServerInfoBase serverInfo, DbConnection connection, Version serverVersion) : base(serverInfo, connection, serverVersion, new DB2zOSMetaDataSyntax(serverVersion)) { }

		#endregion

		/// <summary>
		/// Returns null instead of querying for cross-schema relations.
		/// </summary>
		protected override List<CrossSchemaRelationRecord> GetCrossSchemaRelations(List<DbSchema> schemas)
		{
			return null;
		}
	}
}
