/*
 * Gathers the parameters referenced by an insert, update or delete command tree and keeps one
 * parameter per name. For insert and update it visits the set clauses, the target and any
 * returning expression; for delete it visits the predicate and the target. Each call to
 * CollectParameters starts a new list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Devart.Common.Entity;

namespace Devart.Data.SQLite.Entity
{
  class SQLiteParameterCollector : ParameterCollector
  {
    private List<ParameterValue> _resultParameters;

    internal SQLiteParameterCollector()
    {
    }

    public List<ParameterValue> CollectParameters(CommandTree commandTree)
    {
      // AddParameter appends to this list, so each call starts from an empty one.
      this.Parameters = new List<ParameterValue>();
      CommandTreeKind kind = commandTree.Kind;
      switch (kind)
      {
        case CommandTreeKind.Insert:
          InsertCommandTree insertCommandTree = (InsertCommandTree)commandTree;
          this.Visit(insertCommandTree.SetClauses);
          this.Visit(insertCommandTree.Target);
          if (insertCommandTree.HasReturning)
          {
            this.VisitExpression(insertCommandTree.Returning);
          }
          break;
        case CommandTreeKind.Update:
          UpdateCommandTree updateCommandTree = (UpdateCommandTree)commandTree;
          this.Visit(updateCommandTree.SetClauses);
          this.Visit(updateCommandTree.Target);
          if (updateCommandTree.HasReturning)
          {
            this.VisitExpression(updateCommandTree.Returning);
          }
          break;
        case CommandTreeKind.Delete:
          DeleteCommandTree deleteCommandTree = (DeleteCommandTree)commandTree;
          this.VisitExpression(deleteCommandTree.Predicate);
          this.Visit(deleteCommandTree.Target);
          break;
        default:
          // Only insert, update and delete trees are handled; any other kind throws.
          throw new InvalidOperationException(string.Format("Unexpected CommandTreeKind '{0}'.", commandTree.Kind));
      }
      return this.Parameters;
    }

    private void Visit(List<SetClause> setClauses)
    {
      foreach (SetClause setClause in setClauses)
      {
        // Both the property side and the value side of each set clause are visited.
        this.VisitExpression(setClause.Property);
        this.VisitExpression(setClause.Value);
      }
    }

    public override void AddParameter(ParameterValue parameter)
    {
      // The first parameter with a given name wins, and a later one with the same name is dropped
      // even if its value differs. Each add scans the list, so n parameters take about n squared
      // name checks.
      if (!this.Parameters.Any(p => p.ParameterName == parameter.ParameterName))
      {
        this.Parameters.Add(parameter);
      }
    }

    private List<ParameterValue> Parameters
    {
      get { return _resultParameters; }
      set { _resultParameters = value; }
    }
  }
}
