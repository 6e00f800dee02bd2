/*
 * Turns schema-update script actions into Oracle SQL text and keeps generated names within the
 * 30-character limit. GetActionText and GetActionDescription handle table and column comments and
 * the sequences and BEFORE INSERT triggers that fill identity columns. They pass all other actions
 * to the base provider. GetAlterTableActionText writes one kind of ALTER TABLE clause per
 * statement, chosen in a fixed order. The name helpers shorten overlong identifiers, key names,
 * sequence names and trigger names by cutting parts and appending a hash. The sequence statements
 * and the trigger body build the sequence name with the same method, so they refer to one object.
 */
using System;
using System.Text;

namespace EntityDeveloper.UpdatingServices.Database
{
    internal sealed class OracleActionTextProvider : ActionTextProvider
    {
        /// <summary>
        /// Oracle object name maximum length is 30
        /// </summary>
        private const int IdentifierMaxLength = 30;

        internal OracleActionTextProvider(ServerInfoBase serverInfo, Version serverVersion)
            : base(serverInfo, serverVersion)
        {
        }

        public override string GetActionDescription(ScriptAction action)
        {
            // Only a column whose Sequence property is empty gets a generated sequence here. A
            // column that names its own sequence falls through to the base provider.
            if (action.ObjectType == DbObjectType.Sequence && String.IsNullOrEmpty(((DbColumn)action.Object).Sequence))
            {
                if (action.Type == ScriptActionType.Create)
                    return "Creating a sequence " + GetSequenceName((DbColumn)action.Object);
                else if (action.Type == ScriptActionType.Drop)
                    return "Dropping a sequence " + GetSequenceName((DbColumn)action.Object);
            }
            else if (action.ObjectType == DbObjectType.Trigger)
            {
                if (action.Type == ScriptActionType.Create)
                    return "Creating a trigger " + GetTriggerName((DbTable)action.Object);
                else if (action.Type == ScriptActionType.Drop)
                    return "Dropping a trigger " + GetTriggerName((DbTable)action.Object);
            }

            // Other action types, and Create or Drop checks that match neither branch, are
            // described by the base provider.
            return base.GetActionDescription(action);
        }

        public override string GetActionText(ScriptAction action, bool forExecution)
        {
            // Comments become COMMENT ON statements. Single quotes in the text are doubled so the
            // literal stays valid, and a null comment gives an empty string; for example, it's
            // becomes 'it''s'.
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
                    // The column name is qualified by its owner's table name, so Owner must be a
                    // DbTable for the cast to succeed.
                    return String.Format("COMMENT ON COLUMN {0}.{1} IS '{2}'",
                        GetTableName((DbTable)column.Owner), QuoteName(column.Name), (column.Comment != null) ? column.Comment.Replace("'", "''") : "");
                }
            }
            // Sequences start at 1 and step by 1. The name comes from the schema-qualified
            // GetSequenceName, which the trigger body also calls, so both use the same sequence.
            if (action.ObjectType == DbObjectType.Sequence && String.IsNullOrEmpty(((DbColumn)action.Object).Sequence))
            {
                if (action.Type == ScriptActionType.Create)
                    return String.Format("CREATE SEQUENCE {0} START WITH 1 INCREMENT BY 1", GetSequenceName((DbColumn)action.Object));
                else if (action.Type == ScriptActionType.Drop)
                    return String.Format("DROP SEQUENCE {0}", GetSequenceName((DbColumn)action.Object));
            }
            else if (action.ObjectType == DbObjectType.Trigger)
            {
                if (action.Type == ScriptActionType.Create)
                {
                    DbTable table = (DbTable)action.Object;
                    // The trigger fills each identity column of the table from its own sequence
                    // before each row is inserted. A table with no identity column gets an empty
                    // BEGIN ... END body.
                    StringBuilder sb = new StringBuilder("CREATE OR REPLACE TRIGGER ");
                    sb.AppendLine(GetTriggerName(table));

                    sb.Append(Indent).Append("BEFORE INSERT ON ").Append(GetTableName(table) + "\n");
                    sb.Append(Indent).Append("FOR EACH ROW\n");
                    sb.Append(Indent).Append("BEGIN\n");

                    // Each identity column adds its own SELECT ... NEXTVAL INTO :NEW line, so two
                    // identity columns give two statements inside the block.
                    for (int i = 0; i < table.Columns.Count; i++)
                    {
                        DbColumn column = table.Columns[i];
                        if (column.IsIdentity)
                        {
                            sb.Append(DoubleIndent);
                            sb.AppendFormat("SELECT {0}.NEXTVAL INTO :NEW.{1} FROM DUAL;\n", GetSequenceName(column), QuoteName(column.Name));
                        }
                    }

                    sb.Append(Indent).Append("END;");

                    // For a saved script, the block is followed by a line holding only a slash,
                    // which Oracle script runners read as the end of a PL/SQL block. Text meant
                    // for direct execution leaves the slash out.
                    if (!forExecution)
                        sb.Append("\r\n/\r\n");

                    return sb.ToString();
                }
                else if (action.Type == ScriptActionType.Drop)
                    return "DROP TRIGGER " + GetTriggerName((DbTable)action.Object);
            }

            return base.GetActionText(action, forExecution);
        }

        /// <summary>
        /// Writes exactly one ALTER TABLE clause per call. The first group that applies wins, in
        /// the order rename, add, drop columns, modify, drop constraint, and other groups in the
        /// same action are not written.
        /// </summary>
        protected override string GetAlterTableActionText(AlterTableScriptAction action)
        {
            StringBuilder sb = new StringBuilder();
            sb.Append("ALTER TABLE ");
            sb.AppendLine(GetTableName((DbTable)action.Object));

            // "RENAME COLUMN"
            if (action.HasRenameColumns)
            {
                // Only the first rename is written, as RENAME COLUMN from the Target name to the
                // Source name. Both names pass through ValidateIdentifier, so names over 30
                // characters are shortened the same way.
                DbColumnDifference colDiff = action.RenameColumns[0];
                sb.Append(Indent);
                sb.Append("RENAME COLUMN ");
                sb.Append(QuoteName(ValidateIdentifier(colDiff.Target.Name)));
                sb.Append(" TO ");
                sb.Append(QuoteName(ValidateIdentifier(colDiff.Source.Name)));
                return sb.ToString();
            }

            // "ADD (ColumnDefinition1, ColumnDefinition2, ..., ConstraintDefinition1, ConstraintDefinition2, ...)"
            if (action.HasAddConstraints || action.HasAddColumns)
            {
                // Columns and constraints share one parenthesized list. The comma before the first
                // constraint is written only when columns come before it; for example, one column
                // and one constraint give ADD ( col, constraint ).
                sb.Append(Indent);
                sb.AppendLine("ADD (");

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

                sb.AppendLine();
                sb.Append(Indent).Append(")");
                return sb.ToString();
            }

            // "DROP (ColumnName1, ColumnName2, ...)"
            if (action.HasDropColumns)
            {
                // Dropped columns share one DROP ( ... ) list of quoted names, separated by commas
                // and line breaks.
                sb.Append(Indent);
                sb.AppendLine("DROP (");

                for (int i = 0; i < action.DropColumns.Count; i++)
                {
                    if (i > 0)
                        sb.AppendLine(",");
                    sb.Append(DoubleIndent);
                    sb.Append(QuoteName(action.DropColumns[i].Name));
                }

                sb.AppendLine();
                sb.Append(Indent).Append(")");
                return sb.ToString();
            }

            // "MODIFY (ColumnDefinition1, ColumnDefinition2, ...)"
            if (action.HasAlterColumns)
            {
                sb.Append(Indent);
                sb.AppendLine("MODIFY (");
                // MODIFY always restates the Source data type. DEFAULT is added only when defaults
                // differ and the new default is non-empty, so a removed default writes no DEFAULT
                // clause. NULL or NOT NULL appears only when nullability changed.
                for (int i = 0; i < action.AlterColumns.Count; i++)
                {
                    if (i > 0)
                        sb.AppendLine(",");

                    DbColumnDifference colDiff = action.AlterColumns[i];

                    sb.Append(DoubleIndent);
                    sb.Append(QuoteName(colDiff.Source.Name));
                    sb.Append(" ");
                    sb.Append(DataTypeGenerator.GetServerDataTypeDefinition(colDiff.Source, false, false));

                    if (colDiff.DefaultsDiffer && !String.IsNullOrEmpty(colDiff.Source.DefaultValue))
                    {
                        sb.Append(" DEFAULT ");
                        sb.Append(DataTypeGenerator.NormalizeDefaultValue(colDiff.Source.DataType, colDiff.Source.DefaultValue));
                    }

                    if (colDiff.NullableDiffer)
                    {
                        if (!colDiff.Source.Nullable)
                            sb.Append(" NOT");
                        sb.Append(" NULL");
                    }
                }

                sb.AppendLine();
                sb.Append(Indent).Append(")");
                return sb.ToString();
            }

            // "DROP CONSTRAINT Constraint" (when the dropped constraint is DbForeignKey)
            // "DROP PRIMARY KEY" (when the dropped constraint is DbPrimaryKey)
            if (action.HasDropConstraints)
            {
                // Only the first constraint to drop is written. A primary key is dropped with DROP
                // PRIMARY KEY and no name. Anything else is cast to DbForeignKey and dropped by
                // its foreign-key name.
                DbPrimaryKey primaryKey = action.DropConstraints[0] as DbPrimaryKey;
                sb.Append(Indent);
                if (primaryKey != null)
                    sb.Append("DROP PRIMARY KEY");
                else
                    sb.Append("DROP CONSTRAINT ").Append(GetForeignKeyName((DbForeignKey)action.DropConstraints[0]));
                return sb.ToString();
            }

            // Reached when the action holds none of the supported change groups.
            throw new InvalidOperationException("Invalid alter table action.");
        }

        protected override string FormatForeignKeyName(string tableName, string referencedTableName, int keyIndex)
        {
            // A base name over 30 characters is rebuilt as FK_, the first 5 characters of each
            // table, the unsigned hash of both names padded to 11 digits, and the key index padded
            // to 3 digits: 3+5+1+5+1+11+1+3 = 30. For example, ORDERS_ARCHIVE and CUSTOMERS give
            // FK_ORDER_CUSTO_<11 digits>_001.
            string name = base.FormatForeignKeyName(tableName, referencedTableName, keyIndex);
            if (name.Length > IdentifierMaxLength)
            {
                uint hash = (uint)(tableName + referencedTableName).GetHashCode();
                name = String.Format("FK_{0}_{1}_{2}_{3}",
                    tableName.Substring(0, (tableName.Length > 5) ? 5 : tableName.Length),
                    referencedTableName.Substring(0, (referencedTableName.Length > 5) ? 5 : referencedTableName.Length),
                    hash.ToString().PadLeft(11, '0'),
                    keyIndex.ToString().PadLeft(3, '0'));
            }
            return name;
        }

        protected override string ValidateIdentifier(string identifier)
        {
            // An overlong identifier becomes its first 18 characters, an underscore and the
            // 11-digit padded unsigned hash of the whole identifier, 18+1+11 = 30. The hash makes
            // names that share the same prefix differ unless their hashes collide.
            string validKey = base.ValidateIdentifier(identifier);
            if (validKey.Length > IdentifierMaxLength)
            {
                uint hash = (uint)identifier.GetHashCode();
                validKey = String.Format("{0}_{1}",
                    identifier.Substring(0, (identifier.Length > 18) ? 18 : identifier.Length),
                    hash.ToString().PadLeft(11, '0'));
            }
            return validKey;
        }

        protected override string FormatPrimaryKeyName(string tableName)
        {
            // PK_, up to 15 characters of the table name, an underscore and an 11-digit hash give
            // at most 3+15+1+11 = 30 characters.
            string name = base.FormatPrimaryKeyName(tableName);
            if (name.Length > IdentifierMaxLength)
            {
                uint hash = (uint)tableName.GetHashCode();
                name = String.Format("PK_{0}_{1}",
                    tableName.Substring(0, (tableName.Length > 15) ? 15 : tableName.Length),
                    hash.ToString().PadLeft(11, '0'));
            }

            return name;
        }

        /// <summary>
        /// Schema-qualified form, used by the sequence statements and by the trigger body.
        /// </summary>
        private string GetSequenceName(DbColumn column)
        {
            return GetSequenceName(column, true);
        }

        /// <summary>
        /// Builds AI$&lt;table&gt;_&lt;column&gt;_seq. The fixed parts count 3+1+4 = 8 characters,
        /// and the name is shortened and hashed only when the total passes 30.
        /// </summary>
        private string GetSequenceName(DbColumn column, bool withOwner)
        {
            string tableName = column.Owner.Name;
            string rowName = column.Name;

            const int TableMaxLength = 10; // table name max length
            const int RowMaxLength = 8; // the most possible length of encoded hashcode
            const int PartitionLength = 1; // number of underscores between fixed identifier parts

            const string fixedIdentifier = "AI$";
            int fixedLength = fixedIdentifier.Length + PartitionLength + "_seq".Length; // Length is (AI$) + (_) + (_seq)

            int segmentLength = fixedLength + tableName.Length + rowName.Length;

            string mixedName = null;

            // 'IdentifierMaxLength' is Oracle object name max length
            if (segmentLength > IdentifierMaxLength)
            {
                // The hash comes from the lower-cased full names before they are cut. Two columns
                // whose shortened parts match still get different suffixes unless the hashes
                // collide. Hex formatting keeps the hash to at most 8 characters, the space
                // RowMaxLength reserves.
                uint hash = (uint)(rowName.ToLowerInvariant().GetHashCode() ^ tableName.ToLowerInvariant().GetHashCode());

                if (tableName.Length > TableMaxLength)
                    tableName = tableName.Substring(0, TableMaxLength);

                // With the table cut to at most 10 characters, the column part gets 30 - table - 8
                // - 8 characters, at least 4. For example, table CUSTOMER_ORDERS and column
                // ORDER_IDENTIFIER give 8+15+16 = 39 > 30. The table becomes CUSTOMER_O, the
                // column ORDE, and the name AI$CUSTOMER_O_ORDE_seq plus up to 8 hex digits, at
                // most 30 characters.
                int rowNameMaxLength = IdentifierMaxLength - tableName.Length - fixedLength - RowMaxLength;

                if (rowName.Length > rowNameMaxLength)
                    rowName = rowName.Substring(0, rowNameMaxLength);

                mixedName = fixedIdentifier + tableName + '_' + rowName + "_seq" + hash.ToString("x");
            }
            else
            {
                // Short names keep both parts whole; for example, table ORDERS and column ID give
                // AI$ORDERS_ID_seq (8+6+2 = 16).
                mixedName = fixedIdentifier + tableName + '_' + rowName + "_seq";
            }

            // Quoting happens after the length check, so quote characters do not count toward the
            // 30-character budget. The schema prefix is added only when the owner's schema has a
            // name.
            mixedName = QuoteName(mixedName);

            if (withOwner && !String.IsNullOrEmpty(column.Owner.Schema.Name))
                mixedName = QuoteName(column.Owner.Schema.Name) + "." + mixedName;

            return mixedName;
        }

        /// <summary>
        /// The trigger name is AI$ plus the table name. When that would pass 30 characters (a table
        /// name over 26), it keeps the first 18 characters of the table, then _ and up to 8 hex
        /// digits of the lower-cased table name's hash: 3+18+1+8 = 30. The name is schema-qualified
        /// when the table's schema has a name.
        /// </summary>
        private string GetTriggerName(DbTable table)
        {
            const int RowMaxLength = 8; // the most possible length of encoded hashcode
            const int PartitionLength = 1; // number of underscores between fixed identifier parts

            const string fixedIdentifier = "AI$";
            int fixedLength = fixedIdentifier.Length + PartitionLength; // Length is (AI$) + (_)

            int segmentLength = fixedLength + table.Name.Length;

            string mixedName = null;

            // 'IdentifierMaxLength' is Oracle object name max length
            if (segmentLength > IdentifierMaxLength)
            {
                uint hash = (uint)table.Name.ToLowerInvariant().GetHashCode();
                mixedName = fixedIdentifier + table.Name.Substring(0, IdentifierMaxLength - RowMaxLength - fixedLength) + '_' + hash.ToString("x");
            }
            else
            {
                mixedName = fixedIdentifier + table.Name;
            }

            mixedName = QuoteName(mixedName);

            if (!String.IsNullOrEmpty(table.Schema.Name))
                mixedName = QuoteName(table.Schema.Name) + "." + mixedName;

            return mixedName;
        }
    }
}
