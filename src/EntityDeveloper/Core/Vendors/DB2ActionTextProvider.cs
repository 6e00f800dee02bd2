using System;
using System.Collections.Generic;
using System.Text;

namespace EntityDeveloper.UpdatingServices.Database
{
  // Writes DB2's ALTER TABLE, whose clauses follow one another without commas: drop constraints,
  // drop columns, SET DATA TYPE / default / nullability changes, added columns, added
  // constraints. A column rename is a statement of its own, and tables are renamed with RENAME
  // TABLE.
  internal sealed class DB2ActionTextProvider : ActionTextProvider
  {
    internal DB2ActionTextProvider(ServerInfoBase serverInfo, Version serverVersion)
      : base(serverInfo, serverVersion)
    {
    }

    protected override string GetRenameTableActionText(ScriptAction action)
    {
      // The table is named by the action's object, the new name taken from the difference's
      // Source.
      return String.Format("RENAME TABLE {0} TO {1}", GetTableName(action.Object), QuoteName(((IDifference)action.Difference).Source.Name));
    }

    protected override string GetAlterTableActionText(AlterTableScriptAction action)
    {
      StringBuilder sb = new StringBuilder("ALTER TABLE ");
      sb.Append(GetTableName(action.Object));
      // A rename action is written alone: one RENAME COLUMN from the Target name to the Source
      // name, and no other clause of the action.
      if (action.HasRenameColumns)
      {
        DbColumnDifference rename = action.RenameColumns[0];
        return sb.Append(" RENAME COLUMN ").Append(QuoteName(rename.Target.Name)).Append(" TO ").Append(QuoteName(rename.Source.Name)).ToString();
      }

      List<string> clauses = new List<string>();
      if (action.HasDropConstraints)
        foreach (DbConstraint constraint in action.DropConstraints)
          clauses.Add((constraint is DbPrimaryKey ? "DROP PRIMARY KEY" : "DROP CONSTRAINT " + GetConstraintName(constraint)));
      if (action.HasDropColumns)
        foreach (DbColumn column in action.DropColumns)
          clauses.Add("DROP COLUMN " + QuoteName(column.Name));
      if (action.HasAlterColumns)
        foreach (DbColumnDifference diff in action.AlterColumns)
        {
          string name = QuoteName(diff.Source.Name);
          // Each changed aspect is its own ALTER COLUMN clause; a type and a nullability change
          // give two clauses.
          if (diff.TypesDiffer)
            clauses.Add("ALTER COLUMN " + name + " SET DATA TYPE " + DataTypeGenerator.GetServerDataTypeDefinition(diff.Source, false, false));
          // An empty default drops the column's default.
          if (diff.DefaultsDiffer)
            clauses.Add("ALTER COLUMN " + name + (String.IsNullOrEmpty(diff.Source.DefaultValue) ? " DROP DEFAULT" : " SET DEFAULT " + DataTypeGenerator.NormalizeDefaultValue(diff.Source.DataType, diff.Source.DefaultValue)));
          if (diff.NullableDiffer)
            clauses.Add("ALTER COLUMN " + name + (diff.Source.Nullable ? " DROP NOT NULL" : " SET NOT NULL"));
        }
      if (action.HasAddColumns)
        foreach (DbColumn column in action.AddColumns)
          clauses.Add("ADD COLUMN " + GetColumnDefinition(column));
      if (action.HasAddConstraints)
        foreach (DbConstraint constraint in action.AddConstraints)
          clauses.Add("ADD " + GetConstraintDefinition(constraint));

      // Each clause goes on its own indented line with no separator between them.
      foreach (string clause in clauses)
        sb.AppendLine().Append(Indent).Append(clause);
      return sb.ToString();
    }
  }
}
