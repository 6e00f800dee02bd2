/*
 * Turns one table's pending changes into an ordered list of Oracle script actions.
 * PerformTableDependenciesActionsOptimization gives each foreign key to remove or restore its own
 * ALTER TABLE, and adds comment actions for a newly created table. PerformTableActionsOptimization
 * orders constraint drops, column renames, drops, alters and additions for an existing table. On
 * servers before version 12, unless NumericPrimaryKeyAsIdentity is set, GetIdentityActions works
 * out sequence and trigger actions for identity columns, split into one list placed before the
 * table changes and one placed after them. Both overrides only append to the list passed in, and
 * PerformTableActionsOptimization also clears RenameTable on the TableActions it is given.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

namespace EntityDeveloper.UpdatingServices.Database
{
    #region OracleActionOptimizer

    internal sealed class OracleActionOptimizer : ActionOptimizer
    {
        public OracleActionOptimizer(Version serverVersion) : base(serverVersion) { }

        protected override void PerformTableDependenciesActionsOptimization(List<ScriptAction> actions, TableActions tableActions)
        {
            // Each removed foreign key gets a separate ALTER TABLE tagged RemoveDependency, so one
            // statement is emitted per key; restored keys below follow the same pattern with
            // RestoreDependency.
            if (tableActions.RemoveDependencies.Count > 0)
			{
                for (int i = 0; i < tableActions.RemoveDependencies.Count; i++)
				{
					ScriptAction removeDependency = tableActions.RemoveDependencies[i];
					AlterTableScriptAction alterTableAction = new AlterTableScriptAction(tableActions.Table);
					alterTableAction.Category = ScriptActionCategory.RemoveDependency;
					alterTableAction.DropConstraints.Add((DbForeignKey) removeDependency.Object);
					actions.Add(alterTableAction);
				}
			}
			
			if (tableActions.RestoreDependencies.Count > 0)
			{
				for (int i = 0; i < tableActions.RestoreDependencies.Count; i++)
				{
					ScriptAction restoreDependency = tableActions.RestoreDependencies[i];
					AlterTableScriptAction alterTableAction = new AlterTableScriptAction(tableActions.Table);
					alterTableAction.Category = ScriptActionCategory.RestoreDependency;
					alterTableAction.AddConstraints.Add((DbForeignKey) restoreDependency.Object);
					actions.Add(alterTableAction);
				}
			}

            // For a created table, comments become separate Comment actions: one for the table if
            // its comment is non-empty, then one per commented column in column order.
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
                List<ScriptAction> preIdentityActions = null;
				List<ScriptAction> postIdentityActions = null;
				
				// Identity emulation runs only on major versions below 12 with
				// NumericPrimaryKeyAsIdentity off; otherwise both lists stay null and no sequence
				// or trigger actions come from here. It has to run before RenameTable is cleared
				// further down, because GetIdentityActions reads it.
				if ((ServerVersion.Major < 12) && (!((OracleServerOptions) OracleServerInfo.Instance.GetServerOptions()).NumericPrimaryKeyAsIdentity))
				{
					GetIdentityActions(tableActions, out preIdentityActions, out postIdentityActions);

					if (preIdentityActions != null)
					{
						actions.AddRange(preIdentityActions);
					}
				}
				
				// True when every column is in DropColumns, e.g. 3 columns and 3 drops; the drop
				// is then moved after the new columns are added, so the table keeps a column at
				// every step.
				bool hasAllColumnsDropped = tableActions.Table.Columns.Count == tableActions.DropColumns.Count;

                //
                // Drop constraints
                //
                if (tableActions.DropConstraints.Count > 0)
                {
	                for (int i = 0; i < tableActions.DropConstraints.Count; i++)
	                {
						ScriptAction dropConstraint = tableActions.DropConstraints[i];
						
						AlterTableScriptAction alterTableAction = new AlterTableScriptAction(tableActions.Table);
						alterTableAction.DropConstraints.Add((DbConstraint) dropConstraint.Object);
						
		                actions.Add(alterTableAction);
	                }
				}

                AppendRenameColumnsActions(actions, tableActions);

                if (!hasAllColumnsDropped)
				{
					AppendDropColumnsAction(actions, tableActions);
				}

                //
                // Prioritize Alter Columns before creating new columns
                // if data types have been changed or if new columns are required.
                //
                if (tableActions.AlterColumns.Count > 0)
                {
                    AlterTableScriptAction alterTableAction = new AlterTableScriptAction(tableActions.Table);
                    // Differences that are exactly Identity or exactly Comment are left out; they
                    // are covered by the sequence actions and GetCommentActions. The test is an
                    // exact comparison, so a difference combining Identity with another element
                    // still goes into the ALTER.
                    ActionsHelper.ExtractDifferencies(tableActions.AlterColumns, alterTableAction.AlterColumns, delegate(DbColumnDifference diff)
						{
	                        return (diff.Differences != DbColumnDifferenceElements.Identity) && (diff.Differences != DbColumnDifferenceElements.Comment);
						});

	                // If filtering removed every altered column, no empty ALTER is added.
	                if (alterTableAction.HasAlterColumns)
						actions.Add(alterTableAction);
                }

                //
                // Add new columns and new constraints
                //
                if (tableActions.AddConstraints.Count  > 0 || tableActions.AddColumns.Count > 0)
                {
                    AlterTableScriptAction alterTableAction = new AlterTableScriptAction(tableActions.Table);
	                ActionsHelper.ExtractObjects(tableActions.AddConstraints, alterTableAction.AddConstraints);
	                ActionsHelper.ExtractObjects(tableActions.AddColumns, alterTableAction.AddColumns);

                    actions.Add(alterTableAction);
                }
                
                if (hasAllColumnsDropped)
				{
					AppendDropColumnsAction(actions, tableActions);
				}
                
                if (tableActions.RenameTable != null)
				{
					actions.Add(tableActions.RenameTable);
					// Clearing RenameTable after queuing it keeps the check at the end of the
					// method from adding the rename a second time.
					tableActions.RenameTable = null;
				}
				
                if (tableActions.CommentTable != null)
				{
					ScriptAction action = new ScriptAction(ScriptActionType.Comment, ((DbTableBaseDifference) tableActions.CommentTable.Difference).Source);
					actions.Add(action);
				}
                
                // Sequence and trigger creations are appended after the rename and the table
                // comment.
                if (postIdentityActions != null)
				{
					actions.AddRange(postIdentityActions);
				}
			
				actions.AddRange(GetCommentActions(tableActions));
				
				AddSequenceActions(tableActions, actions);

                if (tableActions.RenameTable != null)
                {
                    actions.Add(tableActions.RenameTable);
                }
        }

		/// <summary>
		/// Puts every column from DropColumns into one ALTER TABLE and adds nothing when the list
		/// is empty; called early or late depending on whether all columns are dropped.
		/// </summary>
		private static void AppendDropColumnsAction(List<ScriptAction> actions, TableActions tableActions)
		{
			if (tableActions.DropColumns.Count > 0)
			{
				AlterTableScriptAction alterTableAction = new AlterTableScriptAction(tableActions.Table);
				ActionsHelper.ExtractObjects(tableActions.DropColumns, alterTableAction.DropColumns);

				actions.Add(alterTableAction);
			}
		}
                
		/// <summary>
		/// Collects column Comment actions: added columns with a non-empty comment, altered columns
		/// whose comment differs unless marked Renamed, and renamed columns whose comment differs.
		/// Entries in AddColumns whose Object is not a DbColumn add nothing.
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

		/// <summary>
		/// Builds the sequence and trigger actions that emulate identity columns: preActions hold
		/// drops and postActions hold creates, and both stay null when nothing applies.
		/// </summary>
		private void GetIdentityActions(TableActions tableActions, out List<ScriptAction> preActions, out List<ScriptAction> postActions)
		{
			preActions = postActions = null;
			
			int newTableIdentityCount = 0;
			int oldTableIdentityCount = 0;

			DbTable oldTable = GetOtherObject<DbTable>(tableActions.Table);
			
			int actionColumnIdentityCount = tableActions.Table.Columns.Count(c => c.IsIdentity);

			// With an old table or a DropTable action, newTableIdentityCount takes the current
			// table's identity count and actionColumnIdentityCount is replaced by the old table's;
			// otherwise newTableIdentityCount stays 0. Example: current table with 2 identity
			// columns and old table with 1 gives 2 and 1.
			if ((oldTable != null) || (tableActions.DropTable != null))
			{
				newTableIdentityCount = actionColumnIdentityCount;
				
				oldTableIdentityCount = oldTable == null ? 0 : oldTable.Columns.Count(c => c.IsIdentity);
				
				actionColumnIdentityCount = oldTableIdentityCount;
			}

			// No identity columns on either side means no sequence or trigger work.
			if ((newTableIdentityCount == 0) && (actionColumnIdentityCount == 0))
				return;

			// Sequence drops come from the dropped table's identity columns, or else from identity
			// columns in DropColumns, each with its action's own type.
			if (newTableIdentityCount > 0)
			{
				if (tableActions.DropTable != null)
				{
					AppendSequencesActions(ref preActions, ((DbTable) tableActions.DropTable.Object).Columns, ScriptActionType.Drop);
				}
				else
				{
					AppendSequencesActions(ref preActions, tableActions.DropColumns);
				}
			}
			
			// Sequence creations come from the created table's identity columns, or else from
			// identity columns in AddColumns.
			if (actionColumnIdentityCount > 0)
			{
				if (tableActions.CreateTable != null)
				{
					AppendSequencesActions(ref postActions, ((DbTable) tableActions.CreateTable.Object).Columns, ScriptActionType.Create);
				}
				else
				{
					AppendSequencesActions(ref postActions, tableActions.AddColumns);
				}
			}

			if (tableActions.AlterColumns.Count > 0)
			{
				for (int i = 0; i < tableActions.AlterColumns.Count; i++)
				{
					var columnAction = tableActions.AlterColumns[i];

					var diff = (DbColumnDifference) columnAction.Difference;
					
					// A column whose identity flag changed gets a sequence drop if its Object is
					// identity, and a sequence creation otherwise.
					if (diff.IdentityDiffer)
					{
						if (((DbColumn) columnAction.Object).IsIdentity)
						{
							AppendSequenceAction(ref preActions, ScriptActionType.Drop, columnAction.Object);
						}
						else
						{
							AppendSequenceAction(ref postActions, ScriptActionType.Create, columnAction.Object);
						}
					}
				}
			}
			
			if (tableActions.RenameColumns.Count > 0)
			{
				for (int i = 0; i < tableActions.RenameColumns.Count; i++)
				{
					var columnAction = tableActions.RenameColumns[i];

					var diff = (DbColumnDifference) columnAction.Difference;
					
					// A renamed identity column whose identity did not change has its sequence
					// dropped for the Target column and created again for the Source column.
					if (((DbColumn) columnAction.Object).IsIdentity && !diff.IdentityDiffer)
					{
						AppendSequenceAction(ref preActions, ScriptActionType.Drop, diff.Target);
						AppendSequenceAction(ref postActions, ScriptActionType.Create, diff.Source);
					}
				}
			}

			// A table rename does the same for every identity column, both unchanged ones and
			// changed ones without an identity change.
			if (tableActions.RenameTable != null)
			{
				DbTableBaseDifference diff = (DbTableBaseDifference) tableActions.RenameTable.Difference;
				
				for (int i = 0; i < diff.Columns.UnchangedObjects.Count; i++)
				{
					var unchanged = diff.Columns.UnchangedObjects[i];
					
					if (unchanged.Source.IsIdentity)
					{
						AppendSequenceAction(ref preActions, ScriptActionType.Drop, unchanged.Target);
						AppendSequenceAction(ref postActions, ScriptActionType.Create, unchanged.Source);
					}
				}
				
				for (int i = 0; i < diff.Columns.ChangedObjects.Count; i++)
				{
					var changed = diff.Columns.ChangedObjects[i];
					
					if (!changed.IdentityDiffer && changed.Source.IsIdentity)
					{
						AppendSequenceAction(ref preActions, ScriptActionType.Drop, changed.Target);
						AppendSequenceAction(ref postActions, ScriptActionType.Create, changed.Source);
					}
				}
			}
			
			// && binds tighter than ||, so this is true with no DropTable and either a table
			// rename or as many pre actions as newTableIdentityCount, e.g. 2 sequence drops
			// against 2; it then queues a trigger drop. Counts are taken before any trigger action
			// is appended.
			bool needCreateTrigger = tableActions.DropTable == null && (tableActions.RenameTable != null || preActions != null && preActions.Count == newTableIdentityCount);
			// True with any post actions or fewer pre actions than newTableIdentityCount, e.g. 1
			// drop against 2; it then queues a trigger creation. Both flags can be true at once.
			bool needDropTrigger = postActions != null || preActions != null && preActions.Count < newTableIdentityCount;
			
			if (needCreateTrigger)
			{
				var dropTrigger = new ScriptAction(ScriptActionType.Drop, tableActions.Table) {ObjectType = DbObjectType.Trigger};
				if (preActions == null)
					preActions = new List<ScriptAction>();
				
				preActions.Add(dropTrigger);
			}

			if (needDropTrigger)
			{
				// The trigger creation uses the old table when one exists, else the current table.
				var createTrigger = new ScriptAction(ScriptActionType.Create, oldTable ?? (DbObject) tableActions.Table){ObjectType = DbObjectType.Trigger};
				if (postActions == null)
					postActions = new List<ScriptAction>();
				
				postActions.Add(createTrigger);
			}
		}

		/// <summary>
		/// Appends one sequence action of the given type for each identity column, in column order.
		/// </summary>
		private void AppendSequencesActions(ref List<ScriptAction> actions, List<DbColumn> columns, ScriptActionType actionType)
		{
			for (int i = 0; i < columns.Count; i++)
			{
				var column = columns[i];
				
				if (column.IsIdentity)
				{
					AppendSequenceAction(ref actions, actionType, column);
				}
			}
		}
		
		/// <summary>
		/// Same as the overload above, except each sequence action takes the Type of its column
		/// action.
		/// </summary>
		private void AppendSequencesActions(ref List<ScriptAction> actions, List<ScriptAction> columnActions)
		{
			for (int i = 0; i < columnActions.Count; i++)
			{
				var columnAction = columnActions[i];
				
				if (((DbColumn) columnAction.Object).IsIdentity)
				{
					AppendSequenceAction(ref actions, columnAction.Type, columnAction.Object);
				}
			}
		}
    }

    #endregion
}
