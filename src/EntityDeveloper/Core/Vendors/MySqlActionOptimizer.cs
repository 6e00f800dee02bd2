using System;
using System.Collections.Generic;

namespace EntityDeveloper.UpdatingServices.Database
{
  // MySQL changes a table in place with one ALTER TABLE: CHANGE COLUMN writes the whole new
  // column definition, its new name and comment included, so renamed columns join the altered
  // ones; the table is renamed after that statement.
  internal sealed class MySqlActionOptimizer : ActionOptimizer
  {
    public MySqlActionOptimizer(Version serverVersion) : base(serverVersion) { }

    protected override void PerformTableActionsOptimization(List<ScriptAction> actions, TableActions tableActions)
    {
      AlterTableScriptAction alter = new AlterTableScriptAction(tableActions.Table);
      ActionsHelper.ExtractObjects(tableActions.DropConstraints, alter.DropConstraints);
      ActionsHelper.ExtractObjects(tableActions.DropColumns, alter.DropColumns);
      // A column both renamed and altered gets one CHANGE COLUMN.
      ActionsHelper.ExtractDifferencies<DbColumnDifference>(tableActions.RenameColumns, alter.AlterColumns,
        d => !tableActions.AlterColumns.Exists(a => a.Difference == d));
      ActionsHelper.ExtractDifferencies(tableActions.AlterColumns, alter.AlterColumns);
      ActionsHelper.ExtractObjects(tableActions.AddColumns, alter.AddColumns);
      ActionsHelper.ExtractObjects(tableActions.AddConstraints, alter.AddConstraints);
      if (alter.HasDropConstraints || alter.HasDropColumns || alter.HasAlterColumns || alter.HasAddColumns || alter.HasAddConstraints)
        actions.Add(alter);
      if (tableActions.RenameTable != null)
        actions.Add(tableActions.RenameTable);
    }

    protected override bool NeedRecreateTable(TableActions tableActions)
    {
      return false;
    }
  }
}
