/*
 * Same reader as MySql553MetaDataProvider with its own query syntax, differing only in
 * ColumnDateTimePrecisionIndex.
 */
using System.Data.Common;
using EntityDeveloper.DbMetaData.Data;
using EntityDeveloper.DbMetaData.MetadataSyntaxProvider;

namespace EntityDeveloper.DbMetaData.Specific
{
	class MySql564MetaDataProvider : MySql553MetaDataProvider
	{
		public MySql564MetaDataProvider(ServerInfoBase serverInfo, DbConnection connection, bool tinyAsBoolean, bool binaryAsGuid)
			: base(serverInfo, connection, new MySql564MetaDataSyntax(), tinyAsBoolean, binaryAsGuid)
		{
		}

		public MySql564MetaDataProvider(ServerInfoBase serverInfo, DbConnection connection, IMetaDataSyntaxProvider syntaxProvider, bool tinyAsBoolean, bool binaryAsGuid)
			: base(serverInfo, connection, syntaxProvider, tinyAsBoolean, binaryAsGuid)
		{
		}

		/// <summary>
		/// Datetime precision is read from column 14 of the column query; the base returns -1.
		/// </summary>
		protected override int ColumnDateTimePrecisionIndex
		{
			get { return 14; }
		}
	}
}
