using System;
using System.Collections.Generic;

namespace EntityDeveloper.UpdatingServices.Database
{
  // Firebird changes a table in place with one ALTER TABLE (renames included); generators
  // (sequences) of the columns are created and dropped around it and comments follow it.
  internal sealed class FirebirdActionOptimizer : ActionOptimizer
  {
    public FirebirdActionOptimizer(Version serverVersion) : base(serverVersion) { }

    protected override void PerformTableActionsOptimization(List<ScriptAction> actions, TableActions tableActions)
    {
      AlterTableScriptAction alter = new AlterTableScriptAction(tableActions.Table);
      ActionsHelper.ExtractObjects(tableActions.DropConstraints, alter.DropConstraints);
      ActionsHelper.ExtractObjects(tableActions.DropColumns, alter.DropColumns);
      // Renames share the one statement; the text provider writes them before the type and default
      // clauses, which use the new names.
      ActionsHelper.ExtractDifferencies(tableActions.RenameColumns, alter.RenameColumns);
      ActionsHelper.ExtractDifferencies<DbColumnDifference>(tableActions.AlterColumns, alter.AlterColumns,
        d => d.TypesDiffer || d.DefaultsDiffer || d.NullableDiffer);
      ActionsHelper.ExtractObjects(tableActions.AddColumns, alter.AddColumns);
      ActionsHelper.ExtractObjects(tableActions.AddConstraints, alter.AddConstraints);
      // An ALTER TABLE with no clauses is never added.
      if (alter.HasDropConstraints || alter.HasDropColumns || alter.HasRenameColumns || alter.HasAlterColumns || alter.HasAddColumns || alter.HasAddConstraints)
        actions.Add(alter);

      // Sequence actions follow the ALTER TABLE.
      AddSequenceActions(tableActions, actions);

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
