/*
 * Turns a parsed SQL DELETE into work for the shared service statement base by supplying its
 * executor, a DeleteRecordChange built from the base's service object and the delete node.
 */
using Devart.Data.Expressions;

namespace Devart.Data.Sugar
{
  internal sealed partial class DeleteStatement : Devart.Connectivity.Sql.ServiceDeleteStatement<ISugarSchemaProvider, JsonUpdateBuilder>
  {
    internal DeleteStatement(ISugarSchemaProvider provider, SqlDelete delete)
      : base(provider, delete)
    {
    }

    protected override Devart.Connectivity.StatementExecutor CreateExecutor(SqlDelete delete)
    {
      return (Devart.Connectivity.StatementExecutor) new DeleteStatement.DeleteRecordChange(this.GetService(), delete);
    }
  }
}
