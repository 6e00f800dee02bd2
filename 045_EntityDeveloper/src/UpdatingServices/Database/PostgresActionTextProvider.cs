/*
 * Produces PostgreSQL text for schema-update actions and keeps names within the 63-character
 * identifier limit. Table and column comments become COMMENT ON statements, and other actions go
 * to the base provider. GetAlterTableActionText joins drops, column changes and additions into one
 * comma-separated ALTER TABLE statement, while a rename is written alone. The name formatters
 * rebuild overlong names from cut table names plus an 11-digit hash.
 */
using System;
using System.Linq;
using System.Text;

namespace EntityDeveloper.UpdatingServices.Database
{
    internal sealed class PostgresActionTextProvider : ActionTextProvider
    {
        private const int IdentifierMaxLength = 63;

        internal PostgresActionTextProvider(ServerInfoBase serverInfo, Version serverVersion)
            : base(serverInfo, serverVersion)
        {
        }

        public override string GetActionText(ScriptAction action, bool forExecution)
        {
            // Single quotes in comments are doubled to keep the literal valid, and a null comment
            // becomes an empty string.
            if (action.Type == ScriptActionType.Comment)
            {
                if (action.ObjectType == DbObjectType.Table)
                {
                    DbTable table = (DbTable)action.Object;
                    return String.Format("COMMENT ON TABLE {0} IS '{1}'",
                        GetTableName(table), (table.Comment != null) ? table.Comment.Replace("'", "''") : "");
                }
                if (action.ObjectType == DbObjectType.Column)
                {
                    DbColumn column = (DbColumn)action.Object;
                    return String.Format("COMMENT ON COLUMN {0}.{1} IS '{2}'",
                        GetTableName((DbTable)column.Owner), QuoteName(column.Name), (column.Comment != null) ? column.Comment.Replace("'", "''") : "");
                }
            }
            return base.GetActionText(action, forExecution);
        }

        /// <summary>
        /// Apart from a rename, each change group is written as comma-separated subclauses of one
        /// ALTER TABLE, in the order drop constraints, drop columns, changed columns, added
        /// columns, added constraints. A comma goes before a group only when an earlier group wrote
        /// something. For example, one dropped constraint and two added columns give DROP
        /// CONSTRAINT c, ADD COLUMN a, ADD COLUMN b. If no group applies, the result is only the
        /// header line.
        /// </summary>
        protected override string GetAlterTableActionText(AlterTableScriptAction action)
        {
            StringBuilder sb = new StringBuilder();
            sb.Append("ALTER TABLE ");
            sb.AppendLine(GetTableName((DbTable)action.Object));

            if (action.HasRenameColumns)
            {
                // Only the first rename is used, renaming the Target name to the Source name; both
                // pass through ValidateIdentifier.
                DbColumnDifference colDiff = action.RenameColumns[0];
                sb.Append(Indent);
                sb.Append("RENAME COLUMN ");
                sb.Append(QuoteName(ValidateIdentifier(colDiff.Target.Name)));
                sb.Append(" TO ");
                sb.Append(QuoteName(ValidateIdentifier(colDiff.Source.Name)));
                return sb.ToString();
            }

            if (action.HasDropConstraints)
            {
                for (int i = 0; i < action.DropConstraints.Count; i++)
                {
                    if (i > 0)
                        sb.AppendLine(",");
                    sb.Append(Indent);
                    sb.Append("DROP CONSTRAINT ");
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
                    sb.Append(Indent);
                    sb.Append("DROP COLUMN ");
                    sb.Append(QuoteName(ValidateIdentifier(action.DropColumns[i].Name)));
                }
            }

            // A column counts as changed only when its type, default or nullability differ. Other
            // differences write nothing, and a null AlterColumns list counts as none.
            bool hasAlteredColumns = (action.AlterColumns != null) && action.AlterColumns.Any(colDiff => (colDiff.TypesDiffer || colDiff.DefaultsDiffer || colDiff.NullableDiffer));
            if (hasAlteredColumns)
            {
                if (action.HasDropConstraints || action.HasDropColumns)
                    sb.AppendLine(",");

                int alterColumnCount = 0;
                foreach (DbColumnDifference colDiff in action.AlterColumns.Where(cd => (cd.TypesDiffer || cd.DefaultsDiffer || cd.NullableDiffer)))
                {
                    if (alterColumnCount > 0)
                        sb.AppendLine(",");
                    ++alterColumnCount;

                    // Each property that differs becomes its own ALTER COLUMN subclause, so a
                    // column whose type and nullability both changed gives two, joined by the
                    // comma that anyDiff triggers.
                    bool anyDiff = false;
                    if (colDiff.TypesDiffer)
                    {
                        sb.Append(Indent);
                        sb.Append("ALTER COLUMN ");
                        sb.Append(QuoteName(ValidateIdentifier(colDiff.Source.Name)));
                        sb.Append(" TYPE ");
                        sb.Append(DataTypeGenerator.GetServerDataTypeDefinition(colDiff.Source, false, false));
                        anyDiff = true;
                    }

                    if (colDiff.DefaultsDiffer)
                    {
                        if (anyDiff)
                            sb.AppendLine(",");
                        sb.Append(Indent);
                        sb.Append("ALTER COLUMN ");
                        sb.Append(QuoteName(ValidateIdentifier(colDiff.Source.Name)));
                        // A non-empty new default is normalized by DataTypeGenerator and set; an
                        // empty or null one drops the existing default.
                        if (!String.IsNullOrEmpty(colDiff.Source.DefaultValue))
                        {
                            sb.Append(" SET DEFAULT ").Append(DataTypeGenerator.NormalizeDefaultValue(colDiff.Source.DataType, colDiff.Source.DefaultValue));
                        }
                        else
                        {
                            sb.Append(" DROP DEFAULT");
                        }
                        anyDiff = true;
                    }

                    if (colDiff.NullableDiffer)
                    {
                        if (anyDiff)
                            sb.AppendLine(",");
                        sb.Append(Indent);
                        sb.Append("ALTER COLUMN ");
                        sb.Append(QuoteName(ValidateIdentifier(colDiff.Source.Name)));
                        // Nullable columns get DROP NOT NULL, and non-nullable ones get SET NOT
                        // NULL.
                        sb.Append(colDiff.Source.Nullable ? " DROP " : " SET ");
                        sb.Append("NOT NULL");
                    }
                }
            }

            if (action.HasAddColumns)
            {
                if (action.HasDropConstraints || action.HasDropColumns || hasAlteredColumns)
                    sb.AppendLine(",");

                for (int i = 0; i < action.AddColumns.Count; i++)
                {
                    if (i > 0)
                        sb.AppendLine(",");
                    sb.Append(Indent);
                    sb.Append("ADD COLUMN ");
                    sb.Append(GetColumnDefinition(action.AddColumns[i]));
                }
            }

            if (action.HasAddConstraints)
            {
                if (action.HasDropConstraints || action.HasDropColumns || hasAlteredColumns || action.HasAddColumns)
                    sb.AppendLine(",");
            }
            // This loop is not guarded by HasAddConstraints; an empty list writes nothing, while
            // the comma above is written only when HasAddConstraints is true.
            for (int i = 0; i < action.AddConstraints.Count; i++)
            {
                if (i > 0)
                    sb.AppendLine(",");
                sb.Append(Indent);
                sb.Append("ADD ");
                sb.Append(GetConstraintDefinition(action.AddConstraints[i]));
            }

            return sb.ToString();
        }

        /// <summary>
        /// An overlong identifier becomes 51 characters, an underscore and an 11-digit unsigned
        /// hash: 51+1+11 = 63, the limit.
        /// </summary>
        protected override string ValidateIdentifier(string identifier)
        {
            string validKey = base.ValidateIdentifier(identifier);
            if (validKey.Length > IdentifierMaxLength)
            {
                uint hash = (uint)identifier.GetHashCode();
                validKey = String.Format("{0}_{1}",
                    identifier.Substring(0, (identifier.Length > 51) ? 51 : identifier.Length),
                    hash.ToString().PadLeft(11, '0'));
            }
            return validKey;
        }

        /// <summary>
        /// PK_, up to 48 characters of the table, an underscore and an 11-digit hash: 3+48+1+11 =
        /// 63.
        /// </summary>
        protected override string FormatPrimaryKeyName(string tableName)
        {
            string name = base.FormatPrimaryKeyName(tableName);
            if (name.Length > IdentifierMaxLength)
            {
                uint hash = (uint)tableName.GetHashCode();
                name = String.Format("PK_{0}_{1}",
                    tableName.Substring(0, (tableName.Length > 48) ? 48 : tableName.Length),
                    hash.ToString().PadLeft(11, '0'));
            }
            return name;
        }

        /// <summary>
        /// KEY_, up to 40 characters, an 11-digit hash and a 3-digit index give 4+40+1+11+1+3 = 60
        /// characters, within 63.
        /// </summary>
        protected override string FormatUniqueKeyName(string tableName, int keyIndex)
        {
            string name = base.FormatUniqueKeyName(tableName, keyIndex);
            if (name.Length > IdentifierMaxLength)
            {
                uint hash = (uint)tableName.GetHashCode();
                name = String.Format("KEY_{0}_{1}_{2}",
                    tableName.Substring(0, (tableName.Length > 40) ? 40 : tableName.Length),
                    hash.ToString().PadLeft(11, '0'),
                    keyIndex.ToString().PadLeft(3, '0'));
            }
            return name;
        }

        /// <summary>
        /// FK_, two 20-character table prefixes, an 11-digit hash of both names and a 3-digit index
        /// give 3+20+1+20+1+11+1+3 = 60 characters.
        /// </summary>
        protected override string FormatForeignKeyName(string tableName, string referencedTableName, int keyIndex)
        {
            string name = base.FormatForeignKeyName(tableName, referencedTableName, keyIndex);
            if (name.Length > IdentifierMaxLength)
            {
                uint hash = (uint)(tableName + referencedTableName).GetHashCode();
                name = String.Format("FK_{0}_{1}_{2}_{3}",
                    tableName.Substring(0, (tableName.Length > 20) ? 20 : tableName.Length),
                    referencedTableName.Substring(0, (referencedTableName.Length > 20) ? 20 : referencedTableName.Length),
                    hash.ToString().PadLeft(11, '0'),
                    keyIndex.ToString().PadLeft(3, '0'));
            }
            return name;
        }
    }
}
