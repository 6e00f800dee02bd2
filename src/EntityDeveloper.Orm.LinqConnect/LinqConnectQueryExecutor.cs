namespace EntityDeveloper.Linq
{
  // Runs a LINQ query on a LinqConnect model: the generated context is made with the model's
  // connection string.
  internal class LinqConnectQueryExecutor : LinqModelExecutor
  {
    public LinqConnectQueryExecutor(LinqConnectContextModel model)
      : base(model)
    {
      // The LINQ plug-ins run a query as compiled code.
      ExecutionBehaviour = ModelExecutionBehaviour.CodeExecution;
    }

    protected override string GetBaseConstrictorParameter()
    {
      return "@\"" + (Model.Connection.ConnectionString ?? string.Empty).Replace("\"", "\"\"") + "\"";
    }
  }
}
