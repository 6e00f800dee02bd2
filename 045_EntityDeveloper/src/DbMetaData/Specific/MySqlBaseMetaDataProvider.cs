/*
 * Base for MySQL-family providers. It stores two flags from its constructor, tinyAsBoolean and
 * binaryAsGuid, for subclasses to read. It reports no catalog and uses the connected database,
 * lowercased, as the schema. It also offers overridable helpers that read "yes" flags and
 * recognise numeric type names.
 */
using System.Data.Common;
using EntityDeveloper.DbMetaData.MetadataSyntaxProvider;

namespace EntityDeveloper.DbMetaData.Specific
{
    abstract class MySqlBaseMetaDataProvider : MetaDataProvider
    {
        protected bool tinyAsBoolean = false;
        protected bool binaryAsGuid = false;

        public MySqlBaseMetaDataProvider(ServerInfoBase serverInfo, DbConnection connection, IMetaDataSyntaxProvider syntaxProvider,
            bool tinyAsBoolean, bool binaryAsGuid)
            : base(serverInfo, connection, syntaxProvider)
        {
            this.tinyAsBoolean = tinyAsBoolean;
            this.binaryAsGuid = binaryAsGuid;
        }

        public override string GetCurrentCatalog()
        {
            return "";
        }

        public override string GetCurrentSchema()
        {
            // The database name is lowercased with the current culture, so "Shop" gives the schema
            // "shop".
            return Connection.Database.ToLower();
        }

        protected virtual bool ConvertToBool(string val)
        {
            // Only "yes", in any case, gives true, while "no", "1" or "" give false.
            switch (val.ToLower())
            {
                case "yes":
                    return true;
                default:
                    return false;
            }
        }

        protected virtual bool IsNumeric(string serverDataType)
        {
            // Ignores case but needs an exact bare type name, so "INT" matches while "int(11)" or
            // "int unsigned" give false. "year" and "bit" are also counted as numeric.
            switch (serverDataType.ToLower())
            {
                case "mediumint":
                case "int":
                case "integer":
                case "tinyint":
                case "smallint":
                case "year":
                case "bigint":
                case "bit":
                case "real":
                case "float":
                case "double":
                case "double precision":
                case "numeric":
                case "decimal":
                case "dec":
                case "fixed":
                    return true;
                default:
                    return false;
            }
        }
    }
}
