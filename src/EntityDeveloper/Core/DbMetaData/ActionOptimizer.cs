using System;
using System.Collections.Generic;
using System.Linq;

namespace EntityDeveloper.UpdatingServices.Database
{
	// Rewrites each table's group of actions into the steps the server runs: a table drop or
	// create covers its parts, a table the server can't alter in place is made again with its
	// rows, the rest goes to the vendor's ALTER TABLE steps.
	public abstract class ActionOptimizer
	{
		private Dictionary<DbObject, DbObject> objectsMap;

		protected ActionOptimizer(Version serverVersion)
		{
			ServerVersion = serverVersion;
		}

		protected Version ServerVersion { get; private set; }

		protected abstract void PerformTableActionsOptimization(List<ScriptAction> actions, TableActions tableActions);

		public void Optimize(Dictionary<DbObject, List<ScriptAction>> groupedActions, Dictionary<DbObject, DbObject> objectsMap)
		{
			this.objectsMap = objectsMap;
			try
			{
				foreach (DbObject key in groupedActions.Keys.ToList())
				{
					DbTable table = key as DbTable;
					if (table != null)
						groupedActions[key] = OptimizeTable(table, groupedActions[key]);
				}
			}
			finally
			{
				this.objectsMap = null;
			}
		}

		private List<ScriptAction> OptimizeTable(DbTable table, List<ScriptAction> groupActions)
		{
			TableActions tableActions = new TableActions(table, groupActions);
			List<ScriptAction> actions = new List<ScriptAction>();

			if (tableActions.CreateTable == null && tableActions.DropTable == null && NeedRecreateTable(tableActions))
			{
				// Made again from the design, with the rows of the live columns it keeps.
				RecreateTableScriptAction recreate = new RecreateTableScriptAction(GetOtherObject<DbTable>(table) ?? table, table);
				foreach (DbColumn column in ((DbTable)recreate.Object).Columns)
				{
					DbColumn liveColumn = GetOtherObject<DbColumn>(column);
					if (liveColumn != null && liveColumn.Owner == table)
						recreate.CopiedColumns.Add(new KeyValuePair<DbColumn, DbColumn>(column, liveColumn));
				}
				tableActions.CreateTable = recreate;
			}

			if (tableActions.DropTable != null || tableActions.CreateTable != null)
			{
				tableActions.ClearTableParts();
				// A created table carries its foreign keys in its definition.
				if (tableActions.CreateTable != null)
					tableActions.RestoreDependencies.RemoveAll(a => ((DbConstraint)a.Object).Table == tableActions.CreateTable.Object);
				else
					tableActions.RestoreDependencies.Clear();
			}

			if (tableActions.DropTable != null)
				actions.Add(tableActions.DropTable);
			if (tableActions.CreateTable != null)
				actions.Add(tableActions.CreateTable);

			PerformTableActionsOptimization(actions, tableActions);
			PerformTableDependenciesActionsOptimization(actions, tableActions);
			actions.AddRange(tableActions.OtherActions);
			return actions;
		}

		// Foreign keys taken down for other changes leave in one step and come back in another.
		protected virtual void PerformTableDependenciesActionsOptimization(List<ScriptAction> actions, TableActions tableActions)
		{
			if (tableActions.RemoveDependencies.Count > 0)
			{
				AlterTableScriptAction alterTableAction = new AlterTableScriptAction(tableActions.Table);
				alterTableAction.Category = ScriptActionCategory.RemoveDependency;
				ActionsHelper.ExtractObjects(tableActions.RemoveDependencies, alterTableAction.DropConstraints);
				actions.Add(alterTableAction);
			}

			if (tableActions.RestoreDependencies.Count > 0)
			{
				AlterTableScriptAction alterTableAction = new AlterTableScriptAction(tableActions.Table);
				alterTableAction.Category = ScriptActionCategory.RestoreDependency;
				ActionsHelper.ExtractObjects(tableActions.RestoreDependencies, alterTableAction.AddConstraints);
				actions.Add(alterTableAction);
			}
		}

		protected virtual bool NeedRecreateTable(TableActions tableActions)
		{
			return false;
		}

		// Each rename is a step of its own, since servers rename one column per statement.
		protected void AppendRenameColumnsActions(List<ScriptAction> actions, TableActions tableActions)
		{
			foreach (ScriptAction renameColumn in tableActions.RenameColumns)
			{
				AlterTableScriptAction alterTableAction = new AlterTableScriptAction(tableActions.Table);
				alterTableAction.RenameColumns.Add((DbColumnDifference)renameColumn.Difference);
				actions.Add(alterTableAction);
			}
		}

		// Columns with a named sequence get it created along with the column or its table.
		protected void AddSequenceActions(TableActions tableActions, List<ScriptAction> actions)
		{
			List<ScriptAction> sequenceActions = null;
			if (tableActions.CreateTable != null)
			{
				foreach (DbColumn column in ((DbTable)tableActions.CreateTable.Object).Columns)
				{
					if (!String.IsNullOrEmpty(column.Sequence))
						AppendSequenceAction(ref sequenceActions, ScriptActionType.Create, column);
				}
			}
			foreach (ScriptAction addColumn in tableActions.AddColumns)
			{
				if (!String.IsNullOrEmpty(((DbColumn)addColumn.Object).Sequence))
					AppendSequenceAction(ref sequenceActions, ScriptActionType.Create, addColumn.Object);
			}
			if (sequenceActions != null)
				actions.AddRange(sequenceActions);
		}

		protected void AppendSequenceAction(ref List<ScriptAction> actions, ScriptActionType actionType, DbObject column)
		{
			if (actions == null)
				actions = new List<ScriptAction>();
			actions.Add(new ScriptAction(actionType, column) { ObjectType = DbObjectType.Sequence });
		}

		// The counterpart of a live object in the design, or of a design object in the database.
		protected T GetOtherObject<T>(DbObject dbObject) where T : DbObject
		{
			DbObject other;
			if (objectsMap != null && objectsMap.TryGetValue(dbObject, out other))
				return other as T;
			return null;
		}
	}
}
