using System;
using System.Collections.Generic;

namespace EntityDeveloper.UpdatingServices.Database
{
  // DB2 changes a table in place: column renames first, each its own statement, then one ALTER
  // TABLE with the other changes, the table's sequences, the table rename and the comments.
  internal sealed class DB2ActionOptimizer : ActionOptimizer
  {
    public DB2ActionOptimizer(Version serverVersion) : base(serverVersion) { }

    protected override void PerformTableActionsOptimization(List<ScriptAction> actions, TableActions tableActions)
    {
      // Renames come first because the ALTER TABLE clauses and the comments below name columns by
      // their new names.
      AppendRenameColumnsActions(actions, tableActions);

      AlterTableScriptAction alter = new AlterTableScriptAction(tableActions.Table);
      ActionsHelper.ExtractObjects(tableActions.DropConstraints, alter.DropConstraints);
      ActionsHelper.ExtractObjects(tableActions.DropColumns, alter.DropColumns);
      // Only type, default and nullability differences go into the statement; comment-only changes
      // become the comment actions below.
      ActionsHelper.ExtractDifferencies<DbColumnDifference>(tableActions.AlterColumns, alter.AlterColumns,
        d => d.TypesDiffer || d.DefaultsDiffer || d.NullableDiffer);
      ActionsHelper.ExtractObjects(tableActions.AddColumns, alter.AddColumns);
      ActionsHelper.ExtractObjects(tableActions.AddConstraints, alter.AddConstraints);
      // An ALTER TABLE with no clauses is never added.
      if (alter.HasDropConstraints || alter.HasDropColumns || alter.HasAlterColumns || alter.HasAddColumns || alter.HasAddConstraints)
        actions.Add(alter);

      AddSequenceActions(tableActions, actions);

      if (tableActions.RenameTable != null)
        actions.Add(tableActions.RenameTable);
      if (tableActions.CommentTable != null)
        actions.Add(new ScriptAction(ScriptActionType.Comment, ((DbTableBaseDifference)tableActions.CommentTable.Difference).Source));
      // An added column gets a comment action only if it has a comment; an altered column only if
      // its comment changed.
      foreach (ScriptAction added in tableActions.AddColumns)
        if (!String.IsNullOrEmpty(added.Object.Comment))
          actions.Add(new ScriptAction(ScriptActionType.Comment, added.Object));
      foreach (ScriptAction altered in tableActions.AlterColumns)
      {
        DbColumnDifference diff = (DbColumnDifference)altered.Difference;
        if (diff.CommentDiffer)
          actions.Add(new ScriptAction(ScriptActionType.Comment, diff.Source));
      }
    }
  }
}
