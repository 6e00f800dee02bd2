/*
 * Orders one table's pending changes into SQL Server script actions.
 * PerformTableDependenciesActionsOptimization adds comment actions for a created table after the
 * base handling. PerformTableActionsOptimization emits drops, column renames, one ALTER per
 * altered column, additions, a deferred drop when every column goes, the table rename and
 * comments, in that order. Comment actions built here for table and column comment changes also
 * carry the Difference they came from.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace EntityDeveloper.UpdatingServices.Database
{
    #region SqlServerActionOptimizer

    internal sealed class SqlServerActionOptimizer : ActionOptimizer
    {
        public SqlServerActionOptimizer(Version serverVersion) : base(serverVersion) { }

        protected override void PerformTableDependenciesActionsOptimization(List<ScriptAction> actions, TableActions tableActions)
        {
            base.PerformTableDependenciesActionsOptimization(actions, tableActions);
            
            if (tableActions.CreateTable != null)
            {
                DbTable table = (DbTable) tableActions.CreateTable.Object;
                
                if (!string.IsNullOrEmpty(table.Comment))
                {
                    ScriptAction action = new ScriptAction(ScriptActionType.Comment, table);
                    actions.Add(action);
                }

                foreach (DbColumn column in  table.Columns)
                {
                    if (!string.IsNullOrEmpty(column.Comment))
                    {
                        ScriptAction action = new ScriptAction(ScriptActionType.Comment, column);
                        actions.Add(action);
                    }
                }
            }
        }

        protected override void PerformTableActionsOptimization(List<ScriptAction> actions, TableActions tableActions)
        {
            // 
            // Generate Convert actions
            //

            bool hasAllColumnsDropped = tableActions.Table.Columns.Count == tableActions.DropColumns.Count;

            // Drop constraints
            if (tableActions.DropConstraints.Count > 0 || (!hasAllColumnsDropped && tableActions.DropColumns.Count > 0))
            {
                AlterTableScriptAction alterTableAction = new AlterTableScriptAction(tableActions.Table);
                ActionsHelper.ExtractObjects(tableActions.DropConstraints, alterTableAction.DropConstraints);
                
				if (!hasAllColumnsDropped)
				{
                	ActionsHelper.ExtractObjects(tableActions.DropColumns, alterTableAction.DropColumns);
				}

                actions.Add(alterTableAction);
            }
            
            AppendRenameColumnsActions(actions, tableActions);

            if (tableActions.AlterColumns.Count > 0)
            {
	            // Each altered column gets its own ALTER TABLE. Differences that are exactly
	            // Comment, exactly DefaultValue, or exactly both are skipped; a difference that
	            // pairs Comment with any other element still gets an ALTER.
	            for (int i = 0; i < tableActions.AlterColumns.Count; i++)
	            {
					var action = tableActions.AlterColumns[i];
					if (((DbColumnDifference) action.Difference).Differences != DbColumnDifferenceElements.Comment &&
						 ((DbColumnDifference) action.Difference).Differences != DbColumnDifferenceElements.DefaultValue &&
						 ((DbColumnDifference) action.Difference).Differences != (DbColumnDifferenceElements.DefaultValue | DbColumnDifferenceElements.Comment))
					{
						AlterTableScriptAction alterTableAction = new AlterTableScriptAction(tableActions.Table);
						alterTableAction.AlterColumns.Add((DbColumnDifference) action.Difference);
						actions.Add(alterTableAction);
					}
	            }
            }

            // Add new columns and new constraints
            if (tableActions.AddConstraints.Count > 0 || tableActions.AddColumns.Count > 0)
            {
                AlterTableScriptAction alterTableAction = new AlterTableScriptAction(tableActions.Table);
                ActionsHelper.ExtractObjects(tableActions.AddConstraints, alterTableAction.AddConstraints);
                ActionsHelper.ExtractObjects(tableActions.AddColumns, alterTableAction.AddColumns);

                actions.Add(alterTableAction);
            }
            
            // The deferred drop for the case where every column is removed, placed after the new
            // columns are added.
            if (hasAllColumnsDropped && tableActions.DropColumns.Count > 0)
			{
                AlterTableScriptAction alterTableAction = new AlterTableScriptAction(tableActions.Table);
                ActionsHelper.ExtractObjects(tableActions.DropColumns, alterTableAction.DropColumns);
				actions.Add(alterTableAction);
			}

            if (tableActions.RenameTable != null)
            {
                actions.Add(tableActions.RenameTable);
            }
            
            if (tableActions.CommentTable != null)
            {
                ScriptAction action = new ScriptAction(ScriptActionType.Comment, ((DbTableBaseDifference) tableActions.CommentTable.Difference).Source);
                // The table comment action keeps the table difference, as the column comment
                // actions below keep theirs.
                action.Difference = tableActions.CommentTable.Difference;
                actions.Add(action);
            }
            
            actions.AddRange(GetCommentActions(tableActions));
        }
        
        /// <summary>
        /// Comment actions for added columns with a non-empty comment, altered columns whose
        /// comment differs unless marked Renamed, and renamed columns whose comment differs; each
        /// altered or renamed one carries its DbColumnDifference.
        /// </summary>
        private List<ScriptAction> GetCommentActions(TableActions tableActions) 
        {
            List<ScriptAction> actions = new List<ScriptAction>();

            foreach (var a in tableActions.AddColumns) 
            {
                var column = a.Object as DbColumn;
                
                if (column != null && !string.IsNullOrEmpty(column.Comment)) 
                {
                    ScriptAction action = new ScriptAction(ScriptActionType.Comment, column);
                    actions.Add(action); 
                }
            }

            if (tableActions.AlterColumns.Count > 0)
            {
	            for (int i = 0; i < tableActions.AlterColumns.Count; i++)
	            {
					var columnAction = tableActions.AlterColumns[i];
	
					var diff = (DbColumnDifference) columnAction.Difference;
					
					if (diff.CommentDiffer && !diff.Renamed)
					{
						ScriptAction action = new ScriptAction(ScriptActionType.Comment, diff.Source);
						action.Difference = diff;
						actions.Add(action);
					}
	            }
            }

            {
                for (int i = 0; i < tableActions.RenameColumns.Count; i++)
                {
                    var columnAction = tableActions.RenameColumns[i];

                    var diff = (DbColumnDifference) columnAction.Difference;
                    
                    if (diff.CommentDiffer)
                    {
                        ScriptAction action = new ScriptAction(ScriptActionType.Comment, diff.Source);
                        action.Difference = diff;
                        actions.Add(action);
                    }
                }
            }

            return actions;
        }
    }

    #endregion
}
