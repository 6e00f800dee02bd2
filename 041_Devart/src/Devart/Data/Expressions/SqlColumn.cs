/*
 * Represents a select-list or DML column: either a named column with owner alias and table name,
 * or a computed Expression. ColumnType starts as Unknown, and Clone copies every field and clones
 * Expression when present.
 */
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;

namespace Devart.Data.Expressions {
	[DebuggerDisplay("{Type} : {OwnerAlias}.{Name} {Alias}, {TableName}")]
	internal sealed class SqlColumn : SqlExpression {
		internal string Name;
    internal string TableName;
		internal string Alias;
    internal string OwnerAlias;
		internal SqlDataType ColumnType;
		internal SqlExpression Expression;

		internal SqlColumn()
			: base(SqlExpressionType.Column) {
			ColumnType = SqlDataType.Unknown;
		}

		internal bool IsExpression {
			get { return (Expression != null); }
		}

    /// <summary>
    /// String == is ordinal and case-sensitive, so only exactly "*" matches and a null Name gives
    /// false.
    /// </summary>
    internal bool IsStar {
      get { return (Name == "*"); }
    }

    public override object Clone() {
      SqlColumn n = new SqlColumn();
      n.Name = Name;
      n.TableName = TableName;
      n.Alias = Alias;
      n.OwnerAlias = OwnerAlias;
      n.ColumnType = ColumnType;
      if (Expression != null)
        n.Expression = (SqlExpression)Expression.Clone();
      return n;
    }
  }
}
