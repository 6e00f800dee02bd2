/*
 * Finds cycles of foreign key references among the tables that have actions and defers foreign
 * keys to break each cycle. Target tables are scanned first, then source tables. Each scan uses
 * repeated depth-first walks that restart after every cycle found. Afterwards, tagged actions on
 * non-deferred keys lose their tag where allowed. Only deferred keys, plus removals on tables that
 * are not being dropped, stay in the separate phases of GroupedActionsConverter.
 */
using System;
using System.Collections.Generic;

namespace EntityDeveloper.UpdatingServices.Database
{
    internal sealed class ObjectCyclesResolver
    {
		private List<DbForeignKey> deferredObjects;
		private Dictionary<DbObject, List<ScriptAction>> groupedActions;
		
		internal List<DbForeignKey> ResolveCycles(DbDatabaseDifference dbDifference, Dictionary<DbObject, List<ScriptAction>> groupedActions, Dictionary<DbObject, DbObject> objectsMap)
        {
            deferredObjects = new List<DbForeignKey>();

            this.groupedActions = groupedActions;
			try
			{
                // Each selected key is cast to DbTable, so every object chosen here must be a
                // table.
                List<DbObject> dbTables = ActionsHelper.GetObjectsByDataSource(
					dbDifference.Target, groupedActions.Keys);
				for (int i = 0; i < dbTables.Count; i++)
				{
					ResolveTableCycles((DbTable)dbTables[i]);
				}
				
                dbTables = ActionsHelper.GetObjectsByDataSource(
                    dbDifference.Source, groupedActions.Keys, objectsMap);

                for (int i = 0; i < dbTables.Count; i++)
                {
                    ResolveTableCycles((DbTable)dbTables[i]);
                }

                foreach (KeyValuePair<DbObject, List<ScriptAction>> item in groupedActions)
				{
                    for (int i = 0; i < item.Value.Count; i++)
					{
                        if (CanChangeFKActionCategory(item.Value[i]))
						{
                            item.Value[i].Category = ScriptActionCategory.None;
						}
					}
				}
				
				return deferredObjects;
			}
			finally
			{
                this.deferredObjects = null;
                this.groupedActions = null;
			}
		}
		
        #region Resolve cycles

        /// <summary>
        /// Decides whether a tagged foreign key action may become ordinary. Deferred keys always
        /// keep their tag. A restore is freed whenever the key is not deferred. A removal is freed
        /// only when the key's own table is being dropped, because the key then goes with the table
        /// in the ordinary drop phase.
        /// </summary>
        private bool CanChangeFKActionCategory(ScriptAction action)
        {
            if (action.Category == ScriptActionCategory.RemoveDependency || action.Category == ScriptActionCategory.RestoreDependency)
            {
                DbForeignKey foreignKey = (DbForeignKey)action.Object;
                if (!this.deferredObjects.Contains(foreignKey))
                {
                    if (action.Category == ScriptActionCategory.RemoveDependency)
                    {
                        List<ScriptAction> actions;
                        if (this.groupedActions.TryGetValue(foreignKey.Table, out actions))
                        {
                            for (int i = 0; i < actions.Count; i++)
                            {
                                ScriptAction fkAction = actions[i];
                                if (fkAction.Type == ScriptActionType.Drop && fkAction.Object == foreignKey.Table)
                                {
                                    return true;
                                }
                            }
                        }

                        return false;
                    }
                    else
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Repeats the walk until one finds no cycle. Each cycle found defers at least one more
        /// key, and deferred keys are not followed again.
        /// </summary>
        private void ResolveTableCycles(DbTable table)
		{
			List<DbTable> objectsStack = new List<DbTable>();
			while (ProcessTable(table, objectsStack))
			{
				objectsStack.Clear();
			}
        }

        /// <summary>
        /// Example: A references B, B references C, and C references A. The walk pushes A, B and C,
        /// then meets A again at stack index 0. The next entry is B, so A's keys to B are deferred
        /// and returning true restarts the walk. The new walk skips that key and finds no cycle.
        /// </summary>
        private bool ProcessTable(DbTable table, List<DbTable> objectsStack)
        {
            if (table.ForeignKeys.Count == 0)
            {
                return false;
            }

            // The entry after the repeated table is the table it referenced on this path. Self
            // references are skipped below, so the repeated table is never last on the stack and
            // the index stays in range.
            int cycleStartIndex = objectsStack.IndexOf(table);
            if (cycleStartIndex >= 0)
            {
                DbTable referencedTable = objectsStack[cycleStartIndex + 1];

                for (int i = 0; i < table.ForeignKeys.Count; i++)
                {
                    DbForeignKey foreignKey = table.ForeignKeys[i];
                    if (foreignKey.ReferencedTable == referencedTable)
                    {
                        deferredObjects.Add(foreignKey);
                    }
                }

                return true;
            }

            objectsStack.Add(table);

            try
            {
                for (int i = 0; i < table.ForeignKeys.Count; i++)
                {
                    DbForeignKey foreignKey = table.ForeignKeys[i];
                    if (deferredObjects.Contains(foreignKey))
                    {
                        continue;
                    }

                    if (foreignKey.ReferencedTable == table)
                    {
                        continue;
                    }

                    if (ProcessTable(foreignKey.ReferencedTable, objectsStack))
                    {
                        return true;
                    }
                }

                return false;
            }
            finally
            {
                // Pops on every exit, including the early return, so the stack holds only the
                // current path.
                objectsStack.Remove(table);
            }
        }
		#endregion
	}
}
