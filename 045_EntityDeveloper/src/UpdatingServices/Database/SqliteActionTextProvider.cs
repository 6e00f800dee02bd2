/*
 * Adapts script generation to SQLite. A table whose primary key is a single integer identity
 * column has that column written as INTEGER PRIMARY KEY AUTOINCREMENT, while its PrimaryKey is
 * hidden from the base generator. ALTER TABLE is limited to adding columns, and foreign-key
 * references leave out the schema name. GetCreateTableActionText must set the identityColumn field
 * before the base create-table call, because GetColumnDefinition reads it.
 */
using System;
using System.Text;

namespace EntityDeveloper.UpdatingServices.Database
{
    internal sealed class SqliteActionTextProvider : ActionTextProvider
    {
        /// <summary>
        /// Column that GetColumnDefinition writes as the autoincrement key. It is compared by
        /// reference, set by GetCreateTableActionText and kept until the next such table.
        /// </summary>
        DbColumn identityColumn;

        internal SqliteActionTextProvider(ServerInfoBase serverInfo, Version serverVersion)
            : base(serverInfo, serverVersion)
        {
        }

        protected override string GetCreateTableActionText(ScriptAction action)
        {
            DbTable table = (DbTable)action.Object;
            string createTableActionText;
            DbPrimaryKey pk = table.PrimaryKey;
            // The key is cleared only during the base call and restored in finally, so the table
            // model is unchanged even if generation throws.
            if (pk != null && IsPrimaryKeyWithIdentity(pk))
            {
                try
                {
                    table.PrimaryKey = null;
                    identityColumn = pk.Columns[0];
                    createTableActionText = base.GetCreateTableActionText(action);
                }
                finally
                {
                    table.PrimaryKey = pk;
                }
            }
            else
            {
                return base.GetCreateTableActionText(action);
            }
            return createTableActionText;
        }

        protected override string GetColumnDefinition(DbColumn column, bool includeDefault)
        {
            if (ReferenceEquals(column, identityColumn))
            {
                StringBuilder sb = new StringBuilder(QuoteName(column.Name));
                sb.Append(" INTEGER PRIMARY KEY AUTOINCREMENT");
                return sb.ToString();
            }
            return base.GetColumnDefinition(column, includeDefault);
        }

        protected override string GetAlterTableActionText(AlterTableScriptAction action)
        {
            // Only added columns are supported, each as its own ADD subclause after one ALTER
            // TABLE header; any other change throws.
            if (action.HasAddColumns)
            {
                StringBuilder sb = new StringBuilder();
                sb.Append("ALTER TABLE ");
                sb.AppendLine(GetTableName((DbTable)action.Object));
                for (int i = 0; i < action.AddColumns.Count; i++)
                {
                    if (i > 0)
                        sb.AppendLine(",");
                    sb.Append(Indent);
                    sb.Append("ADD ");
                    sb.Append(GetColumnDefinition(action.AddColumns[i]));
                }
                return sb.ToString();
            }

            throw new InvalidOperationException("Invalid alter table action.");
        }

        protected override bool IsForeignKeyReferencesCanContainShemaName
        {
            get { return false; }
        }

        /// <summary>
        /// True only for a one-column key whose column is an identity with an integral type from
        /// Byte to UInt64, excluding SByte. A null DataType maps to TypeCode.Empty and returns
        /// false.
        /// </summary>
        static private bool IsPrimaryKeyWithIdentity(DbPrimaryKey pk)
        {
            if (pk.Columns.Count == 1 && pk.Columns[0].IsIdentity)
            {
                TypeCode tc = Type.GetTypeCode(pk.Columns[0].DataType);
                switch (tc)
                {
                    case TypeCode.Byte:
                    case TypeCode.Int16:
                    case TypeCode.UInt16:
                    case TypeCode.Int32:
                    case TypeCode.UInt32:
                    case TypeCode.Int64:
                    case TypeCode.UInt64:
                        return true;
                    default:
                        return false;
                }
            }
            return false;
        }
    }
}
