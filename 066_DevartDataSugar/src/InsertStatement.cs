/*
 * Turns a parsed SQL INSERT into work for the shared service statement base, executed through an
 * InsertRecordChange built from the provider and the insert node.
 */
using Devart.Data.Expressions;

namespace Devart.Data.Sugar
{
  internal sealed partial class InsertStatement : Devart.Connectivity.Sql.ServiceInsertStatement<ISugarSchemaProvider, JsonUpdateBuilder>
  {
    internal InsertStatement(ISugarSchemaProvider provider, SqlInsert insert)
      : base(provider, insert)
    {
    }

    protected override Devart.Connectivity.StatementExecutor CreateExecutor(SqlInsert insert)
    {
      return (Devart.Connectivity.StatementExecutor) new InsertStatement.InsertRecordChange(this.GetProvider(), insert);
    }

    /// <summary>
    /// Returning false tells the base that inserts here do not hand back a generated identity
    /// value.
    /// </summary>
    protected override bool SupportsIdentityReturn()
    {
      return false;
    }
  }
}
