/*
 * Orders one table's pending changes into PostgreSQL script actions, putting every structural
 * change into a single ALTER TABLE. PerformTableDependenciesActionsOptimization keeps the base
 * behaviour and then adds Comment actions for a newly created table and its columns.
 * PerformTableActionsOptimization emits column renames, the combined ALTER, sequence actions, the
 * table rename and then all comment actions, in that order. NeedRecreateTable always returns
 * false.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace EntityDeveloper.UpdatingServices.Database
{
    #region PostgreActionOptimizer

    internal sealed class PostgresActionOptimizer : ActionOptimizer
    {
        public PostgresActionOptimizer(Version serverVersion) : base(serverVersion) { }

        protected override void PerformTableDependenciesActionsOptimization(List<ScriptAction> actions, TableActions tableActions)
        {
            // Base dependency handling runs first, so the comment actions follow whatever it
            // appends.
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
            
            AppendRenameColumnsActions(actions, tableActions);

            if ((tableActions.DropConstraints.Count > 0) ||
                (tableActions.DropColumns.Count > 0) ||
                (tableActions.AddConstraints.Count > 0) ||
                (tableActions.AddColumns.Count > 0) ||
                (tableActions.AlterColumns.Count > 0))
            {
                AlterTableScriptAction alterTableAction = new AlterTableScriptAction(tableActions.Table);
                ActionsHelper.ExtractObjects(tableActions.DropConstraints, alterTableAction.DropConstraints);
                ActionsHelper.ExtractObjects(tableActions.DropColumns, alterTableAction.DropColumns);
                // Differences that are exactly Comment are left out of the ALTER;
                // GetCommentActions emits them as Comment actions instead.
                ActionsHelper.ExtractDifferencies(tableActions.AlterColumns, alterTableAction.AlterColumns,
                    d => d.Differences != DbColumnDifferenceElements.Comment);
                ActionsHelper.ExtractObjects(tableActions.AddColumns, alterTableAction.AddColumns);
                ActionsHelper.ExtractObjects(tableActions.AddConstraints, alterTableAction.AddConstraints);

                // The outer test looks at the raw lists, but filtering can leave the ALTER empty:
                // with only a comment-only change in AlterColumns nothing is extracted, and no
                // ALTER is added.
                if (alterTableAction.HasAddColumns ||
                    alterTableAction.HasAddConstraints ||
                    alterTableAction.HasAlterColumns ||
                    alterTableAction.HasRenameColumns ||
                    alterTableAction.HasDropColumns ||
                    alterTableAction.HasDropConstraints)
                    actions.Add(alterTableAction);
            }

            // Sequence actions come before the table rename, and all comments come after it.
            AddSequenceActions(tableActions, actions);

            if (tableActions.RenameTable != null)
            {
                actions.Add(tableActions.RenameTable);
            }
            
            if (tableActions.CommentTable != null)
            {
                // The table comment is written from the Source of the comment difference.
                ScriptAction action = new ScriptAction(ScriptActionType.Comment, ((DbTableBaseDifference) tableActions.CommentTable.Difference).Source);
                actions.Add(action);
            }
            
            actions.AddRange(GetCommentActions(tableActions));
        }

	    /// <summary>
	    /// Builds Comment actions for added columns with a non-empty comment, for altered columns
	    /// whose comment differs and that are not marked Renamed, and for renamed columns whose
	    /// comment differs. AddColumns entries whose Object is not a DbColumn add nothing.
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

			for (int i = 0; i < tableActions.AlterColumns.Count; i++)
			{
				var columnAction = tableActions.AlterColumns[i];

				var diff = (DbColumnDifference) columnAction.Difference;
				
				if (diff.CommentDiffer && !diff.Renamed)
				{
					ScriptAction action = new ScriptAction(ScriptActionType.Comment, ((DbColumnDifference) columnAction.Difference).Source);					
					actions.Add(action);
				}
			}

			{
				for (int i = 0; i < tableActions.RenameColumns.Count; i++)
				{
					var columnAction = tableActions.RenameColumns[i];

					var diff = (DbColumnDifference) columnAction.Difference;
					
					if (diff.CommentDiffer)
					{
						ScriptAction action = new ScriptAction(ScriptActionType.Comment, ((DbColumnDifference) columnAction.Difference).Source);

						actions.Add(action);
					}
				}
			}

			return actions;
		}

        protected override bool NeedRecreateTable(TableActions tableActions)
        {
            return false; // postgres can alter most of the table properties without recreating the table or database
        }

    }

    #endregion
}
