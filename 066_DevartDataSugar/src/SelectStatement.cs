/*
 * Adapts parsed SELECT and UNION statements to the shared service statement base. Selects are
 * rewritten against the schema by SelectRewriter, with or without deleted rows, before
 * SelectRecordsExecutor runs them.
 */
using Devart.Data.Expressions;

namespace Devart.Data.Sugar
{
  internal sealed partial class SelectStatement : Devart.Connectivity.Sql.ServiceSelectStatement<ISugarSchemaProvider, JsonUpdateBuilder>
  {
    internal SelectStatement(ISugarSchemaProvider provider, SqlUnion union, bool flag)
      : base(provider, union, flag, (Devart.Connectivity.NamedTableSchema) null)
    {
    }

    internal SelectStatement(ISugarSchemaProvider provider, SqlSelect select, bool flag)
      : base(provider, select, flag, (Devart.Connectivity.NamedTableSchema) null)
    {
    }

    protected override SqlSelect RewriteSelect(SqlSelect select)
    {
      // Passes false so the rewrite does not include deleted records.
      return SelectRewriter.RewriteSelect(this.GetSchema(), select, false);
    }

    protected override SqlSelect RewriteSelectIncludingDeleted(SqlSelect select)
    {
      // Same rewrite with true, used when the base asks for deleted records to be included.
      return SelectRewriter.RewriteSelect(this.GetSchema(), select, true);
    }

    protected override Devart.Connectivity.Sql.SelectExecutor CreateCommand(SqlSelect select)
    {
      return (Devart.Connectivity.Sql.SelectExecutor) new SelectStatement.SelectRecordsExecutor(this.GetProvider(), select);
    }
  }
}
