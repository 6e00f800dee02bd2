/*
 * A named table used as a FROM source or DML target, with optional CustomQuery text that
 * IsDefiningQuery reports when non-empty. Tables start with Scoped set to true.
 */
using System;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;

namespace Devart.Data.Expressions {
  [DebuggerDisplay("{Type} : {Alias}, {Name}")]
  internal sealed class SqlTable : SqlInput {
    internal string Name;
    internal string CustomQuery;

    internal SqlTable()
      : base(SqlExpressionType.Table) {
      Scoped = true;
    }

    internal SqlTable(string name)
      : this() {
      Name = name;
    }

    internal bool IsDefiningQuery {
      get { return !String.IsNullOrEmpty(CustomQuery); }
    }

    public override object Clone() {
      // The copy takes Alias and Name, and gets Scoped as true from the constructor.
      SqlTable n = new SqlTable();
      n.Alias = Alias;
      n.Name = Name;
      return n;
    }
  }
}
