using System;
using System.Collections.Generic;
using System.Text;

namespace EntityDeveloper.UpdatingServices.Database
{
  // Writes Firebird's ALTER TABLE: one statement whose clauses are separated by commas, in the
  // order drop constraints, drop columns, renames (ALTER name TO new), type, default and
  // nullability changes, added columns, added constraints.
  internal sealed class FirebirdActionTextProvider : ActionTextProvider
  {
    private const int IdentifierMaxLength = 31;

    internal FirebirdActionTextProvider(ServerInfoBase serverInfo, Version serverVersion)
      : base(serverInfo, serverVersion)
    {
    }

    protected override string GetAlterTableActionText(AlterTableScriptAction action)
    {
      List<string> clauses = new List<string>();
      if (action.HasDropConstraints)
        foreach (DbConstraint constraint in action.DropConstraints)
          clauses.Add("DROP CONSTRAINT " + GetConstraintName(constraint));
      if (action.HasDropColumns)
        foreach (DbColumn column in action.DropColumns)
          clauses.Add("DROP " + QuoteName(column.Name));
      // Renames precede the type, default and nullability clauses, which name the column by its
      // new name: ALTER COLUMN "A" TO "B".
      if (action.HasRenameColumns)
        foreach (DbColumnDifference diff in action.RenameColumns)
          clauses.Add("ALTER COLUMN " + QuoteName(diff.Target.Name) + " TO " + QuoteName(diff.Source.Name));
      if (action.HasAlterColumns)
        foreach (DbColumnDifference diff in action.AlterColumns)
        {
          // Each changed aspect is its own ALTER COLUMN clause; an empty default drops the
          // default.
          string name = QuoteName(diff.Source.Name);
          if (diff.TypesDiffer)
            clauses.Add("ALTER COLUMN " + name + " TYPE " + DataTypeGenerator.GetServerDataTypeDefinition(diff.Source, false, false));
          if (diff.DefaultsDiffer)
            clauses.Add("ALTER COLUMN " + name + (String.IsNullOrEmpty(diff.Source.DefaultValue) ? " DROP DEFAULT" : " SET DEFAULT " + DataTypeGenerator.NormalizeDefaultValue(diff.Source.DataType, diff.Source.DefaultValue)));
          if (diff.NullableDiffer)
            clauses.Add("ALTER COLUMN " + name + (diff.Source.Nullable ? " DROP NOT NULL" : " SET NOT NULL"));
        }
      if (action.HasAddColumns)
        foreach (DbColumn column in action.AddColumns)
          clauses.Add("ADD " + GetColumnDefinition(column));
      if (action.HasAddConstraints)
        foreach (DbConstraint constraint in action.AddConstraints)
          clauses.Add("ADD " + GetConstraintDefinition(constraint));

      StringBuilder sb = new StringBuilder("ALTER TABLE ");
      // The table name fills the first line, and the clauses follow indented, all but the last
      // ending in a comma: "ALTER TABLE T", "  DROP X,", "  ADD Y".
      sb.AppendLine(GetTableName(action.Object));
      for (int i = 0; i < clauses.Count; i++)
      {
        if (i > 0)
          sb.AppendLine(",");
        sb.Append(Indent).Append(clauses[i]);
      }
      return sb.ToString();
    }

    // Firebird names are at most 31 characters; a longer one is cut and ended by a hash.
    protected override string ValidateIdentifier(string identifier)
    {
      // The base rules apply first; only their result is shortened.
      string name = base.ValidateIdentifier(identifier);
      if (name.Length <= IdentifierMaxLength)
        return name;
      string hash = ((uint)name.GetHashCode()).ToString("X8");
      // 31 - 8 - 1 leaves 22 characters, then "_" and 8 hex digits; a 40-character name becomes
      // exactly 31.
      return name.Substring(0, IdentifierMaxLength - hash.Length - 1) + "_" + hash;
    }
  }
}
