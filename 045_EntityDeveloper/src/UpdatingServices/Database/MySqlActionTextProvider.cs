/*
 * Produces MySQL-specific DDL text on top of ActionTextProvider by overriding how primary keys,
 * CREATE TABLE and ALTER TABLE statements and column definitions are written, and by adding
 * COMMENT clauses whose single quotes are doubled. ALTER TABLE output is one statement with
 * drop-constraint, drop-column, change-column, add-column, add-constraint and comment clauses in
 * that fixed order, separated by commas. Each name-formatting override first asks the base class.
 * Only when that result exceeds IdentifierMaxLength does it rebuild the name from truncated table
 * names plus a zero-padded 11-digit hash, which keeps the name within the limit.
 */
using System;
using System.Text;
using EntityDeveloper.UpdatingServices.Database;

namespace EntityDeveloper.UpdatingServices.Database
{
	internal sealed class MySqlActionTextProvider : ActionTextProvider
	{
        /// <summary>
        /// The identifier maximum length
        /// </summary>
        private const int IdentifierMaxLength = 63;

        internal MySqlActionTextProvider(ServerInfoBase serverInfo, Version serverVersion)
            : base(serverInfo, serverVersion)
        {
        }

		protected override string GetPrimaryKeyDefinition(DbPrimaryKey primaryKey)
        {
			StringBuilder builder = new StringBuilder();
			builder.Append("PRIMARY KEY (");
			AppendObjectsNames(builder, primaryKey.Columns);
			builder.Append(")");
			return builder.ToString();
		}

		protected override string GetCreateTableActionText(ScriptAction action)
        {
			// A null or empty comment leaves the base CREATE TABLE text unchanged. Otherwise the
			// comment goes on its own line after that text, so a comment of it's becomes COMMENT
			// 'it''s'.
			if (!String.IsNullOrEmpty(action.Object.Comment))
            {
				StringBuilder builder = new StringBuilder(base.GetCreateTableActionText(action));
				builder.AppendLine();
				builder.Append(String.Format("COMMENT '{0}'", action.Object.Comment.Replace("'", "''")));
				return builder.ToString();
			}
            else
            {
				return base.GetCreateTableActionText(action);
			}
		}

		protected override string GetAlterTableActionText(AlterTableScriptAction action)
        {
			StringBuilder builder = new StringBuilder();
			builder.Append("ALTER TABLE ");
			builder.AppendLine(GetTableName(action.Object));

			// Each clause group is written only when present, and it is preceded by a comma and
			// line break only if an earlier group was written. This way the statement never starts
			// or ends with a stray comma.
			if (action.HasDropConstraints)
            {
				for (int index = 0; index < action.DropConstraints.Count; index++)
				{
					DbConstraint constraint = action.DropConstraints[index];
					if (index > 0)
                    {
						builder.AppendLine(",");
					}
					builder.Append(Indent);
					builder.Append("DROP ");
					// A foreign key is dropped by its name. Any other constraint is dropped as the
					// table's PRIMARY KEY, which takes no name.
					if (constraint is DbForeignKey)
                    {
						builder.Append("FOREIGN KEY ");
						builder.Append(GetConstraintName(constraint));
					}
                    else
                    {
						builder.Append("PRIMARY KEY");
					}
				}
			}

			if (action.HasDropColumns)
            {
				if (action.HasDropConstraints)
                {
					builder.AppendLine(",");
				}
				for (int index = 0; index < action.DropColumns.Count; index++) {
					if (index > 0)
                    {
						builder.AppendLine(",");
					}
					builder.Append(Indent);
					builder.Append("DROP COLUMN ");
					builder.Append(QuoteName(action.DropColumns[index].Name));
				}
			}

			if (action.HasAlterColumns)
            {
				if (action.HasDropConstraints || action.HasDropColumns)
                {
					builder.AppendLine(",");
				}
				for (int index = 0; index < action.AlterColumns.Count; index++)
				{
					if (index > 0)
                    {
						builder.AppendLine(",");
					}
					DbColumnDifference columnDifference = action.AlterColumns[index];
					builder.Append(Indent);
					// The existing column is named by Target and followed by the definition built
					// from Source.
					builder.Append("CHANGE COLUMN ");
					builder.Append(QuoteName(columnDifference.Target.Name));
					builder.Append(" ");
					builder.Append(GetColumnDefinition(columnDifference.Source));
				}
			}

			if (action.HasAddColumns)
            {
				if (action.HasDropConstraints || action.HasDropColumns || action.HasAlterColumns)
                {
					builder.AppendLine(",");
				}
				for (int index = 0; index < action.AddColumns.Count; index++) {
					if (index > 0)
                    {
						builder.AppendLine(",");
					}
					builder.Append(Indent);
					builder.Append("ADD COLUMN ");
					builder.Append(GetColumnDefinition(action.AddColumns[index]));
				}
			}

			if (action.HasAddConstraints)
            {
				if (action.HasDropConstraints || action.HasDropColumns || action.HasAlterColumns || action.HasAddColumns)
                {
					builder.AppendLine(",");
				}
			}

			// When there are no constraints to add, the list is empty and this loop writes
			// nothing, so it is harmless outside the HasAddConstraints check.
			for (int index = 0; index < action.AddConstraints.Count; index++)
            {
				if (index > 0)
                {
					builder.AppendLine(",");
				}
				builder.Append(Indent);
				builder.Append("ADD ");
				builder.Append(GetConstraintDefinition(action.AddConstraints[index]));
			}

			if (action.Difference is DbTableBaseDifference && ((DbTableBaseDifference)action.Difference).CommentDiffer)
            {
				if (action.HasAddConstraints || action.HasDropConstraints || action.HasDropColumns || action.HasAlterColumns || action.HasAddColumns)
                {
					builder.AppendLine(",");
				}
				builder.Append(Indent);
				// A null source comment becomes an empty string, so the emitted clause is COMMENT
				// '' rather than a null reference.
				builder.Append(String.Format("COMMENT '{0}'", (((DbTableBaseDifference)action.Difference).Source.Comment ?? "").Replace("'", "''")));
			}

			return builder.ToString();
		}

		protected override string GetColumnDefinition(DbColumn column, bool includeDefault)
        {
			string definition = base.GetColumnDefinition(column, includeDefault);
			if (!string.IsNullOrEmpty(column.Comment))
            {
				// Single quotes are doubled so the comment stays inside the quoted literal.
				definition += string.Format(" COMMENT '{0}'", column.Comment.Replace("'", "''"));
			}
			return definition;
		}

        protected override string ValidateIdentifier(string identifier)
        {
            string result = base.ValidateIdentifier(identifier);

            // The original identifier, not the base result, is truncated. For a long identifier
            // this gives its first 51 characters, an underscore and the unsigned hash padded to 11
            // digits (a uint has at most 10), for 51 + 1 + 11 = 63 characters.
            if (result.Length > IdentifierMaxLength)
            {
                uint hash = (uint)identifier.GetHashCode();
                result = string.Format("{0}_{1}", identifier.Substring(0, identifier.Length > 51 ? 51 : identifier.Length), hash.ToString().PadLeft(11, '0'));
            }

            return result;
        }

        protected override string FormatPrimaryKeyName(string tableName)
        {
            string result = base.FormatPrimaryKeyName(tableName);
            if (result.Length > IdentifierMaxLength)
            {
                uint hash = (uint)tableName.GetHashCode();
                // For a long table name this gives PK_, 48 characters, an underscore and the
                // 11-digit hash, for 3 + 48 + 1 + 11 = 63 characters.
                result = string.Format("PK_{0}_{1}", tableName.Substring(0, tableName.Length > 48 ? 48 : tableName.Length), hash.ToString().PadLeft(11, '0'));
            }
            return result;
        }


        protected override string FormatUniqueKeyName(string tableName, int keyIndex)
        {
            string result = base.FormatUniqueKeyName(tableName, keyIndex);
            if (result.Length > IdentifierMaxLength)
            {
                uint hash = (uint)tableName.GetHashCode();
                // This gives KEY_, up to 40 characters, an underscore, the 11-digit hash, an
                // underscore and a 3-digit index, for 60 characters at most. An index of 1000 or
                // more adds digits.
                result = string.Format("KEY_{0}_{1}_{2}", tableName.Substring(0, tableName.Length > 40 ? 40 : tableName.Length), hash.ToString().PadLeft(11, '0'), keyIndex.ToString().PadLeft(3, '0'));
            }
            return result;
        }

        protected override string FormatForeignKeyName(string tableName, string referencedTableName, int keyIndex)
        {
            string result = base.FormatForeignKeyName(tableName, referencedTableName, keyIndex);
            if (result.Length > IdentifierMaxLength)
            {
                // Hashing the two names together lets keys for different table pairs differ even
                // when their 20-character prefixes match. The result is 3 + 20 + 1 + 20 + 1 + 11 +
                // 1 + 3 = 60 characters with a 3-digit index.
                uint hash = (uint)(tableName + referencedTableName).GetHashCode();
                result = string.Format("FK_{0}_{1}_{2}_{3}", tableName.Substring(0, tableName.Length > 20 ? 20 : tableName.Length),
                    referencedTableName.Substring(0, referencedTableName.Length > 20 ? 20 : referencedTableName.Length),
                    hash.ToString().PadLeft(11, '0'),
                    keyIndex.ToString().PadLeft(3, '0'));
            }
            return result;
        }
	}
}
