/*
 * Produces SQL Server script text. Table and column renames go through sp_rename, ALTER TABLE
 * statements carry one kind of change each, and table and column comments are stored as
 * MS_Description extended properties. DoubleCommas doubles apostrophes in names and comments
 * placed inside quoted procedure arguments. The name formatters shorten identifiers and key names
 * over 128 characters with cut prefixes and an 11-digit hash.
 */
using System;
using System.Text;

namespace EntityDeveloper.UpdatingServices.Database
{
    internal sealed class SqlServerActionTextProvider : ActionTextProvider
    {
        private const int IdentifierMaxLength = 128;

        internal SqlServerActionTextProvider(ServerInfoBase serverInfo, Version serverVersion)
            : base(serverInfo, serverVersion)
        {
        }

        /// <summary>
        /// sp_rename gets the table name from GetTableName and the new bare name from the
        /// difference's Source. Apostrophes are doubled because both go inside string literals; for
        /// example, O'Hara becomes O''Hara.
        /// </summary>
        protected override string GetRenameTableActionText(ScriptAction action)
        {
            StringBuilder sb = new StringBuilder();
            sb.Append("sp_rename '");
            sb.Append(DoubleCommas(GetTableName((DbTable)action.Object)));
            sb.Append("', '");
            sb.Append(DoubleCommas(((IDifference)action.Difference).Source.Name));
            sb.Append("'");
            return sb.ToString();
        }

        /// <summary>
        /// Picks one change group per statement, in the order rename column, alter column, drop,
        /// add. Other groups in the same action are not written.
        /// </summary>
        protected override string GetAlterTableActionText(AlterTableScriptAction action)
        {
            StringBuilder sb = new StringBuilder();

            if (action.HasRenameColumns)
            {
                // Only the first rename is written. The old column is given as table.column with
                // the quoted Target name, the new name is the bare Source name, and 'COLUMN' gives
                // sp_rename the object type.
                DbColumnDifference colDiff = action.RenameColumns[0];
                sb.Append("sp_rename '");
                sb.Append(DoubleCommas(GetTableName((DbTable)action.Object) + "." + QuoteName(colDiff.Target.Name)));
                sb.Append("', '");
                sb.Append(DoubleCommas(colDiff.Source.Name));
                sb.Append("', 'COLUMN'");
                return sb.ToString();
            }

            sb.Append("ALTER TABLE ");
            sb.AppendLine(GetTableName((DbTable)action.Object));

            // Only the first changed column is written, as ALTER COLUMN with its full Source
            // definition but no default, because includeDefault is false.
            if (action.HasAlterColumns)
            {
                sb.Append(Indent);
                sb.Append("ALTER COLUMN ");
                sb.Append(GetColumnDefinition(action.AlterColumns[0].Source, false));
                return sb.ToString();
            }

            // Drops share one DROP keyword, constraints first and then columns, each marked
            // CONSTRAINT or COLUMN; for example, DROP CONSTRAINT fk1, COLUMN c2.
            if (action.HasDropColumns || action.HasDropConstraints)
            {
                sb.Append(Indent);
                sb.AppendLine("DROP");

                if (action.HasDropConstraints)
                {
                    for (int i = 0; i < action.DropConstraints.Count; i++)
                    {
                        if (i > 0)
                            sb.AppendLine(",");
                        sb.Append(DoubleIndent);
                        sb.Append("CONSTRAINT ");
                        sb.Append(GetConstraintName(action.DropConstraints[i]));
                    }
                }

                if (action.HasDropColumns)
                {
                    if (action.HasDropConstraints)
                        sb.AppendLine(",");

                    for (int i = 0; i < action.DropColumns.Count; i++)
                    {
                        if (i > 0)
                            sb.AppendLine(",");
                        sb.Append(DoubleIndent);
                        sb.Append("COLUMN ");
                        sb.Append(QuoteName(action.DropColumns[i].Name));
                    }
                }

                return sb.ToString();
            }

            // Added columns and constraints share one ADD list, columns first.
            if (action.HasAddColumns || action.HasAddConstraints)
            {
                sb.Append(Indent);
                sb.AppendLine("ADD");

                if (action.HasAddColumns)
                {
                    for (int i = 0; i < action.AddColumns.Count; i++)
                    {
                        if (i > 0)
                            sb.AppendLine(",");
                        sb.Append(DoubleIndent);
                        sb.Append(GetColumnDefinition(action.AddColumns[i]));
                    }
                }

                if (action.HasAddConstraints)
                {
                    if (action.HasAddColumns)
                        sb.AppendLine(",");

                    for (int i = 0; i < action.AddConstraints.Count; i++)
                    {
                        if (i > 0)
                            sb.AppendLine(",");
                        sb.Append(DoubleIndent);
                        sb.Append(GetConstraintDefinition(action.AddConstraints[i]));
                    }
                }

                return sb.ToString();
            }

            // Reached when the action holds none of the supported change groups.
            throw new InvalidOperationException("Invalid alter table action.");
        }

        public override string GetActionText(ScriptAction action, bool forExecution)
        {
            // Comments are written only when the server's major version is above 8 and
            // SqlServerInfoUtils.IsAzure returns false. Otherwise, or for other object types, the
            // base provider handles the action.
            if (action.Type == ScriptActionType.Comment && this.serverVersion.Major > 8 && !SqlServerInfoUtils.IsAzure(this.serverVersion))
            {
                if (action.ObjectType == DbObjectType.Table)
                {
                    DbTable table = (DbTable)action.Object;

                    // When the difference's Target side already has a comment,
                    // sp_updateextendedproperty replaces it. With no difference or no Target
                    // comment, sp_addextendedproperty creates it. Apostrophes in the text are
                    // doubled, and a null comment becomes empty.
                    if (action.Difference != null && ((DbTableBaseDifference)action.Difference).Target.Comment != null)
                    {
                        return String.Format("EXECUTE sp_updateextendedproperty 'MS_Description', '{0}', 'schema', '{1}', 'table', '{2}'",
                            (table.Comment != null) ? table.Comment.Replace("'", "''") : "", DoubleCommas(table.Schema.Name), DoubleCommas(table.Name));
                    }
                    else
                    {
                        return String.Format("EXECUTE sp_addextendedproperty 'MS_Description', '{0}', 'schema', '{1}', 'table', '{2}'",
                            (table.Comment != null) ? table.Comment.Replace("'", "''") : "", DoubleCommas(table.Schema.Name), DoubleCommas(table.Name));
                    }
                }
                if (action.ObjectType == DbObjectType.Column)
                {
                    DbColumn column = (DbColumn)action.Object;

                    // Same choice as for tables, with the property addressed by schema, owning
                    // table and column name.
                    if (action.Difference != null && ((DbColumnDifference)action.Difference).Target.Comment != null)
                    {
                        return String.Format("EXECUTE sp_updateextendedproperty 'MS_Description', '{0}', 'schema', '{1}', 'table', '{2}', 'column', '{3}'",
                            (column.Comment != null) ? column.Comment.Replace("'", "''") : "", DoubleCommas(column.Owner.Schema.Name), DoubleCommas(column.Owner.Name), DoubleCommas(column.Name));
                    }
                    else
                    {
                        return String.Format("EXECUTE sp_addextendedproperty 'MS_Description', '{0}', 'schema', '{1}', 'table', '{2}', 'column', '{3}'",
                            (column.Comment != null) ? column.Comment.Replace("'", "''") : "", DoubleCommas(column.Owner.Schema.Name), DoubleCommas(column.Owner.Name), DoubleCommas(column.Name));
                    }
                }
            }
            return base.GetActionText(action, forExecution);
        }

        /// <summary>
        /// Doubles each apostrophe so the value can sit inside a quoted argument; null is returned
        /// unchanged.
        /// </summary>
        static private string DoubleCommas(string name)
        {
            return (name != null) ? name.Replace("'", "''") : name;
        }

        /// <summary>
        /// 100 characters, an underscore and 11 digits give 112 characters, within 128.
        /// </summary>
        protected override string ValidateIdentifier(string identifier)
        {
            string validKey = base.ValidateIdentifier(identifier);
            if (validKey.Length > IdentifierMaxLength)
            {
                uint hash = (uint)identifier.GetHashCode();
                validKey = String.Format("{0}_{1}",
                    identifier.Substring(0, (identifier.Length > 100) ? 100 : identifier.Length),
                    hash.ToString().PadLeft(11, '0'));
            }
            return validKey;
        }

        /// <summary>
        /// 3+100+1+11 = 115 characters.
        /// </summary>
        protected override string FormatPrimaryKeyName(string tableName)
        {
            string name = base.FormatPrimaryKeyName(tableName);
            if (name.Length > IdentifierMaxLength)
            {
                uint hash = (uint)tableName.GetHashCode();
                name = String.Format("PK_{0}_{1}",
                    tableName.Substring(0, (tableName.Length > 100) ? 100 : tableName.Length),
                    hash.ToString().PadLeft(11, '0'));
            }
            return name;
        }

        /// <summary>
        /// 4+100+1+11+1+3 = 120 characters.
        /// </summary>
        protected override string FormatUniqueKeyName(string tableName, int keyIndex)
        {
            string name = base.FormatUniqueKeyName(tableName, keyIndex);
            if (name.Length > IdentifierMaxLength)
            {
                uint hash = (uint)tableName.GetHashCode();
                name = String.Format("KEY_{0}_{1}_{2}",
                    tableName.Substring(0, (tableName.Length > 100) ? 100 : tableName.Length),
                    hash.ToString().PadLeft(11, '0'),
                    keyIndex.ToString().PadLeft(3, '0'));
            }
            return name;
        }

        /// <summary>
        /// 3+50+1+50+1+11+1+3 = 120 characters.
        /// </summary>
        protected override string FormatForeignKeyName(string tableName, string referencedTableName, int keyIndex)
        {
            string name = base.FormatForeignKeyName(tableName, referencedTableName, keyIndex);
            if (name.Length > IdentifierMaxLength)
            {
                uint hash = (uint)(tableName + referencedTableName).GetHashCode();
                name = String.Format("FK_{0}_{1}_{2}_{3}",
                    tableName.Substring(0, (tableName.Length > 50) ? 50 : tableName.Length),
                    referencedTableName.Substring(0, (referencedTableName.Length > 50) ? 50 : referencedTableName.Length),
                    hash.ToString().PadLeft(11, '0'),
                    keyIndex.ToString().PadLeft(3, '0'));
            }
            return name;
        }
    }
}
