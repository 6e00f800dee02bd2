/*
 * Base of FROM sources (tables, joins and selects), carrying an alias and a Scoped flag.
 */
using System;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;

namespace Devart.Data.Expressions {

  [DebuggerDisplay("{Type} : {Alias}")]
  internal abstract class SqlInput : SqlExpression {
    internal string Alias;
    internal bool Scoped;

    internal SqlInput(SqlExpressionType type)
      : base(type) {
    }
  }
}
