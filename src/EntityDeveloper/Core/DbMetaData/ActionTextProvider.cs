using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace EntityDeveloper.UpdatingServices.Database
{
	// Writes the script text of update actions. Vendors write their own ALTER TABLE forms;
	// single column and constraint actions are turned into ALTER TABLE actions of one item.
	public abstract class ActionTextProvider
	{
		protected const string Indent = "  ";
		protected const string DoubleIndent = "    ";

		protected readonly ServerInfoBase serverInfo;
		protected readonly Version serverVersion;
		/// <summary>
		/// Created on first use, since the server info builds it for this server version.
		/// </summary>
		private BaseDataTypeGenerator dataTypeGenerator;

		protected ActionTextProvider(ServerInfoBase serverInfo, Version serverVersion)
		{
			if (serverInfo == null)
				throw new ArgumentNullException("serverInfo");
			this.serverInfo = serverInfo;
			this.serverVersion = serverVersion;
		}

		protected BaseDataTypeGenerator DataTypeGenerator
		{
			get
			{
				if (dataTypeGenerator == null)
					dataTypeGenerator = (BaseDataTypeGenerator)serverInfo.CreateDataTypeGenerator(serverVersion);
				return dataTypeGenerator;
			}
		}

		/// <summary>
		/// Each vendor writes its own ALTER TABLE text. Single column and key actions are also
		/// routed here.
		/// </summary>
		protected abstract string GetAlterTableActionText(AlterTableScriptAction action);

		// forExecution is true when the text is sent to the server one statement at a time rather
		// than saved into a script.
		public virtual string GetActionText(ScriptAction action, bool forExecution)
		{
			// Combined table actions are matched by class before ObjectType, because they would
			// otherwise be scripted as plain table actions.
			AlterTableScriptAction alterTableAction = action as AlterTableScriptAction;
			if (alterTableAction != null)
				return GetAlterTableActionText(alterTableAction);
			RecreateTableScriptAction recreateTableAction = action as RecreateTableScriptAction;
			if (recreateTableAction != null)
				return GetRecreateTableActionText(recreateTableAction);

			switch (action.ObjectType)
			{
				case DbObjectType.Table:
					switch (action.Type)
					{
						case ScriptActionType.Create:
							return GetCreateTableActionText(action);
						case ScriptActionType.Drop:
							return "DROP TABLE " + GetTableName(action.Object);
						case ScriptActionType.Rename:
							return GetRenameTableActionText(action);
						case ScriptActionType.Comment:
							// Single quotes are doubled so the comment stays one SQL literal: it's
							// becomes 'it''s'. A null comment gives ''.
							return String.Format("COMMENT ON TABLE {0} IS '{1}'", GetTableName(action.Object), EscapeComment(action.Object.Comment));
					}
					break;
				case DbObjectType.View:
					if (action.Type == ScriptActionType.Drop)
						return "DROP VIEW " + GetTableName(action.Object);
					// A view can only be dropped here; creating one needs a definition this action
					// does not carry.
					throw new NotSupportedException(String.Format("The definition of view '{0}' is not available.", action.Object.Name));
				case DbObjectType.Column:
					DbColumn column = (DbColumn)action.Object;
					if (action.Type == ScriptActionType.Comment)
						return String.Format("COMMENT ON COLUMN {0}.{1} IS '{2}'", GetTableName(column.Owner), QuoteName(column.Name), EscapeComment(column.Comment));
					// Any column action except Comment becomes an ALTER TABLE of this one column.
					// Rename and alter pass the column difference, not the column.
					AlterTableScriptAction columnAction = new AlterTableScriptAction((DbTable)column.Owner);
					if (action.Type == ScriptActionType.Create)
						columnAction.AddColumns.Add(column);
					else if (action.Type == ScriptActionType.Drop)
						columnAction.DropColumns.Add(column);
					else if (action.Type == ScriptActionType.Rename)
						columnAction.RenameColumns.Add((DbColumnDifference)action.Difference);
					else
						columnAction.AlterColumns.Add((DbColumnDifference)action.Difference);
					return GetAlterTableActionText(columnAction);
				case DbObjectType.PrimaryKey:
				case DbObjectType.UniqueKey:
				case DbObjectType.ForeignKey:
					DbConstraint constraint = (DbConstraint)action.Object;
					AlterTableScriptAction constraintAction = new AlterTableScriptAction((DbTable)constraint.Table);
					// Keys can only be created or dropped. Any other action type breaks out to the
					// exception below.
					if (action.Type == ScriptActionType.Create)
						constraintAction.AddConstraints.Add(constraint);
					else if (action.Type == ScriptActionType.Drop)
						constraintAction.DropConstraints.Add(constraint);
					else
						break;
					return GetAlterTableActionText(constraintAction);
				case DbObjectType.Sequence:
					// A sequence action carries the column that uses the sequence, and the name is
					// read from that column.
					string sequence = ((DbColumn)action.Object).Sequence;
					if (action.Type == ScriptActionType.Create)
						return "CREATE SEQUENCE " + QuoteName(sequence);
					if (action.Type == ScriptActionType.Drop)
						return "DROP SEQUENCE " + QuoteName(sequence);
					break;
			}
			// Reached by every object and action pair not handled above.
			throw new InvalidOperationException(String.Format("Action '{0}' on {1} '{2}' cannot be scripted.", action.Type, action.ObjectType, action.Object.Name));
		}

		public virtual string GetActionDescription(ScriptAction action)
		{
			string verb;
			switch (action.Type)
			{
				case ScriptActionType.Create: verb = "Creating"; break;
				case ScriptActionType.Drop: verb = "Dropping"; break;
				case ScriptActionType.Rename: verb = "Renaming"; break;
				case ScriptActionType.Comment: verb = "Commenting"; break;
				default: verb = "Altering"; break;
			}
			string name;
			switch (action.ObjectType)
			{
				case DbObjectType.Table:
				case DbObjectType.View:
					name = GetTableName(action.Object);
					break;
				case DbObjectType.Column:
					name = GetTableName(((DbColumn)action.Object).Owner) + "." + QuoteName(action.Object.Name);
					break;
				case DbObjectType.Sequence:
					name = QuoteName(((DbColumn)action.Object).Sequence);
					break;
				default:
					name = QuoteName(action.Object.Name);
					break;
			}
			// Gives e.g. "Dropping a foreign key FK_A_B_1". A combined action always reads as a
			// table.
			string kind = action is AlterTableScriptAction ? "table" : action.ObjectType.ToString().ToLowerInvariant();
			if (action.ObjectType == DbObjectType.PrimaryKey)
				kind = "primary key";
			else if (action.ObjectType == DbObjectType.UniqueKey)
				kind = "unique key";
			else if (action.ObjectType == DbObjectType.ForeignKey)
				kind = "foreign key";
			return String.Format("{0} a {1} {2}", verb, kind, name);
		}

		// Columns first, then the primary key, unique keys and foreign keys of the table.
		protected virtual string GetCreateTableActionText(ScriptAction action)
		{
			DbTable table = (DbTable)action.Object;
			StringBuilder sb = new StringBuilder("CREATE TABLE ");
			sb.Append(GetTableName(table)).AppendLine(" (");

			List<string> items = new List<string>();
			foreach (DbColumn column in table.Columns)
				items.Add(GetColumnDefinition(column));
			// A primary key with no columns is left out rather than written as an empty list.
			if (table.PrimaryKey != null && table.PrimaryKey.Columns.Count > 0)
				items.Add(GetConstraintDefinition(table.PrimaryKey));
			foreach (DbUniqueKey uniqueKey in table.UniqueKeys)
				items.Add(GetConstraintDefinition(uniqueKey));
			foreach (DbForeignKey foreignKey in table.ForeignKeys)
				items.Add(GetConstraintDefinition(foreignKey));

			// Items are joined with a comma and a line break, so the last one carries no trailing
			// comma.
			for (int i = 0; i < items.Count; i++)
			{
				if (i > 0)
					sb.AppendLine(",");
				sb.Append(Indent).Append(items[i]);
			}
			sb.AppendLine();
			sb.Append(")");
			return sb.ToString();
		}

		// The table is created under a new name, takes the rows of the kept columns, and replaces
		// the live table, so a failing step leaves the live table as it was.
		protected virtual string GetRecreateTableActionText(RecreateTableScriptAction action)
		{
			DbTable table = (DbTable)action.Object;
			string name = GetTableName(table);
			// Only the trailing table name is swapped, so a schema prefix stays: with unquoted
			// names, s.T becomes s.T_new.
			string newName = name.Substring(0, name.Length - QuoteName(table.Name).Length) + QuoteName(table.Name + "_new");
			StringBuilder sb = new StringBuilder("CREATE TABLE ").Append(newName);
			// The body after "CREATE TABLE name" is reused after the new name. This holds only
			// while GetCreateTableActionText starts with exactly that text.
			sb.Append(GetCreateTableActionText(action).Substring(("CREATE TABLE " + name).Length)).AppendLine(";");
			// Keys are columns of the new table and values the matching live columns, in the same
			// order. With none, the new table starts empty.
			if (action.CopiedColumns.Count > 0)
			{
				sb.Append("INSERT INTO ").Append(newName).Append(" (");
				AppendObjectsNames(sb, action.CopiedColumns.Select(c => (DbObject)c.Key));
				sb.Append(") SELECT ");
				AppendObjectsNames(sb, action.CopiedColumns.Select(c => (DbObject)c.Value));
				sb.Append(" FROM ").Append(GetTableName(action.LiveTable)).AppendLine(";");
			}
			// Statements end with ";" and a line break; the last one gets neither.
			sb.Append("DROP TABLE ").Append(GetTableName(action.LiveTable)).AppendLine(";");
			return sb.Append("ALTER TABLE ").Append(newName).Append(" RENAME TO ").Append(QuoteName(table.Name)).ToString();
		}

		protected virtual string GetRenameTableActionText(ScriptAction action)
		{
			// Source is the new side of the difference, so its name is the name to rename to.
			return String.Format("ALTER TABLE {0} RENAME TO {1}", GetTableName(action.Object), QuoteName(((IDifference)action.Difference).Source.Name));
		}

		protected string GetColumnDefinition(DbColumn column)
		{
			return GetColumnDefinition(column, true);
		}

		protected virtual string GetColumnDefinition(DbColumn column, bool includeDefault)
		{
			return QuoteName(column.Name) + " " + DataTypeGenerator.GetServerDataTypeDefinition(column, true, includeDefault);
		}

		protected string GetConstraintDefinition(DbConstraint constraint)
		{
			if (constraint is DbPrimaryKey)
				return GetPrimaryKeyDefinition((DbPrimaryKey)constraint);
			if (constraint is DbUniqueKey)
				return GetUniqueKeyDefinition((DbUniqueKey)constraint);
			if (constraint is DbForeignKey)
				return GetForeignKeyDefinition((DbForeignKey)constraint);
			throw new ArgumentException(String.Format("Unknown constraint type '{0}'.", constraint.GetType()));
		}

		protected virtual string GetPrimaryKeyDefinition(DbPrimaryKey primaryKey)
		{
			StringBuilder sb = new StringBuilder("CONSTRAINT ");
			sb.Append(GetConstraintName(primaryKey)).Append(" PRIMARY KEY (");
			AppendObjectsNames(sb, primaryKey.Columns);
			return sb.Append(")").ToString();
		}

		protected virtual string GetUniqueKeyDefinition(DbUniqueKey uniqueKey)
		{
			StringBuilder sb = new StringBuilder("CONSTRAINT ");
			sb.Append(GetConstraintName(uniqueKey)).Append(" UNIQUE (");
			AppendObjectsNames(sb, uniqueKey.Columns);
			return sb.Append(")").ToString();
		}

		protected virtual string GetForeignKeyDefinition(DbForeignKey foreignKey)
		{
			StringBuilder sb = new StringBuilder("CONSTRAINT ");
			sb.Append(GetForeignKeyName(foreignKey)).Append(" FOREIGN KEY (");
			AppendObjectsNames(sb, foreignKey.Columns);
			sb.Append(") REFERENCES ");
			// A vendor that rejects a schema in REFERENCES turns this off, and only the table name
			// is written.
			sb.Append(IsForeignKeyReferencesCanContainShemaName ? GetTableName(foreignKey.ReferencedTable) : QuoteName(foreignKey.ReferencedTable.Name));
			sb.Append(" (");
			AppendObjectsNames(sb, foreignKey.ReferencedColumns);
			sb.Append(")");
			AppendChangeAction(sb, " ON DELETE ", foreignKey.DeleteAction);
			AppendChangeAction(sb, " ON UPDATE ", foreignKey.UpdateAction);
			return sb.ToString();
		}

		/// <summary>
		/// Any other value adds no clause, so the server default applies.
		/// </summary>
		private static void AppendChangeAction(StringBuilder sb, string clause, DbChangeAction action)
		{
			switch (action)
			{
				case DbChangeAction.Cascade: sb.Append(clause).Append("CASCADE"); break;
				case DbChangeAction.SetNULL: sb.Append(clause).Append("SET NULL"); break;
				case DbChangeAction.SetDefault: sb.Append(clause).Append("SET DEFAULT"); break;
				case DbChangeAction.Restrict: sb.Append(clause).Append("RESTRICT"); break;
			}
		}

		protected virtual bool IsForeignKeyReferencesCanContainShemaName
		{
			get { return true; }
		}

		// An unnamed constraint gets a name made from its table, numbered among the table's keys.
		protected string GetConstraintName(DbConstraint constraint)
		{
			if (constraint is DbForeignKey)
				return GetForeignKeyName((DbForeignKey)constraint);
			string name = constraint.Name;
			if (String.IsNullOrEmpty(name))
			{
				if (constraint is DbUniqueKey)
				{
					DbTable table = ((DbUniqueKey)constraint).Table;
					// The number is the key's 1-based place among the table's unique keys, e.g.
					// the second is KEY_Orders_2. Reordering the keys renames unnamed ones, and a
					// key missing from the list gets 0.
					name = FormatUniqueKeyName(table.Name, table.UniqueKeys.IndexOf((DbUniqueKey)constraint) + 1);
				}
				else
					name = FormatPrimaryKeyName(constraint.Table.Name);
			}
			return QuoteName(ValidateIdentifier(name));
		}

		protected string GetForeignKeyName(DbForeignKey foreignKey)
		{
			string name = foreignKey.Name;
			if (String.IsNullOrEmpty(name))
				name = FormatForeignKeyName(foreignKey.Table.Name, foreignKey.ReferencedTable.Name, foreignKey.Table.ForeignKeys.IndexOf(foreignKey) + 1);
			return QuoteName(ValidateIdentifier(name));
		}

		protected virtual string ValidateIdentifier(string identifier)
		{
			// The base only turns null into an empty name; vendors may override this to adjust
			// names.
			return identifier ?? String.Empty;
		}

		protected virtual string FormatPrimaryKeyName(string tableName)
		{
			return "PK_" + tableName;
		}

		protected virtual string FormatUniqueKeyName(string tableName, int keyIndex)
		{
			return String.Format("KEY_{0}_{1}", tableName, keyIndex);
		}

		protected virtual string FormatForeignKeyName(string tableName, string referencedTableName, int keyIndex)
		{
			return String.Format("FK_{0}_{1}_{2}", tableName, referencedTableName, keyIndex);
		}

		protected string QuoteName(string name)
		{
			return serverInfo.QuoteIfNeed(name);
		}

		protected string GetTableName(DbObject table)
		{
			DbSchemaObject schemaObject = table as DbSchemaObject;
			// A schema prefix is written only when the server supports schemas and the object has
			// a named schema.
			if (serverInfo.IsSchemasSupported && schemaObject != null && schemaObject.Schema != null && !String.IsNullOrEmpty(schemaObject.Schema.Name))
				return QuoteName(schemaObject.Schema.Name) + "." + QuoteName(table.Name);
			return QuoteName(table.Name);
		}

		/// <summary>
		/// Names are quoted and comma separated; an empty sequence writes nothing.
		/// </summary>
		protected void AppendObjectsNames(StringBuilder sb, IEnumerable<DbObject> objects)
		{
			bool first = true;
			foreach (DbObject obj in objects)
			{
				if (!first)
					sb.Append(", ");
				sb.Append(QuoteName(obj.Name));
				first = false;
			}
		}

		private static string EscapeComment(string comment)
		{
			return comment != null ? comment.Replace("'", "''") : "";
		}
	}
}
