/*
 * Plans SQLite table changes: dependency actions are not emitted as separate steps, the only
 * in-place changes are added columns and a table rename, and NeedRecreateTable asks for a rebuild
 * for any other structural change.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace EntityDeveloper.UpdatingServices.Database
{
    #region SqliteActionOptimizer

    internal sealed class SqliteActionOptimizer : ActionOptimizer
    {
        public SqliteActionOptimizer(Version serverVersion) : base(serverVersion) { }

        protected override void PerformTableDependenciesActionsOptimization(List<ScriptAction> actions, TableActions tableActions)
        {
        }

        protected override void PerformTableActionsOptimization(List<ScriptAction> actions, TableActions tableActions)
        {
            // Removed dependencies are discarded; if NeedRecreateTable runs afterwards on the same
            // TableActions, they no longer count.
            tableActions.RemoveDependencies.Clear();

            if (tableActions.CreateTable != null)
            {
                DbTable table = (DbTable) tableActions.CreateTable.Object;
                // For a new table, the foreign keys to restore are extracted into the table's own
                // ForeignKeys.
                ActionsHelper.ExtractObjects(tableActions.RestoreDependencies, table.ForeignKeys);
            }
            
            if (tableActions.AddColumns.Count > 0)
            {
				// Each added column gets its own ALTER TABLE.
				for (int i = 0; i < tableActions.AddColumns.Count; i++)
				{
	                AlterTableScriptAction alterTableAction = new AlterTableScriptAction(tableActions.Table);
					alterTableAction.AddColumns.Add((DbColumn)tableActions.AddColumns[i].Object);
					
					actions.Add(alterTableAction);
				}
            }

            if (tableActions.RenameTable != null)
            {
                actions.Add(tableActions.RenameTable);
            }
        }
        
        protected override bool NeedRecreateTable(TableActions tableActions)
		{
            // Any of these changes forces a rebuild. Without them, a rebuild is needed only when
            // dependencies must be removed or restored: AddColumns alone gives false, AddColumns
            // with one RestoreDependencies entry gives true.
            bool recreateTable = (tableActions.AddConstraints.Count > 0 ||
				tableActions.AlterColumns.Count > 0 ||
				tableActions.DropColumns.Count > 0 ||
				tableActions.RenameColumns.Count > 0 ||
				tableActions.DropConstraints.Count > 0);

            bool createRestoreDependency = (tableActions.RemoveDependencies.Count > 0 || tableActions.RestoreDependencies.Count > 0);
            
            if (!recreateTable)
            	return createRestoreDependency;
            
            return true;
		}
    }

    #endregion
}
