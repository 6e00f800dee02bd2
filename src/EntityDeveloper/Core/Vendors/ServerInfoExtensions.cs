using System.Collections.Generic;
using System.Text;

namespace EntityDeveloper
{
  /// <summary>
  /// Extension form of function-call formatting that lets the caller choose the parameter prefix.
  /// </summary>
  public static class ServerInfoExtensions
  {
    // The function call text of FormatProcedureCallSQL with the parameter names written after the
    // given prefix.
    public static string FormatProcedureCallSQL(this ServerInfoBase serverInfo, string procedureName, List<string> parameters, FunctionType functionType, string parameterPrefix)
    {
      StringBuilder builder = new StringBuilder();
      builder.Append("select ");
      // Table-valued, pipelined and collection functions are queried as a row source, as in
      // "select * from f(...)".
      if (functionType == FunctionType.TableValuedFunction || functionType == FunctionType.PipelinedFunction || functionType == FunctionType.CollectionFunction)
        builder.Append("* from ");
      builder.Append(procedureName);
      builder.Append("(");
      // A null parameter list throws on Count. An empty one gives "f()".
      for (int i = 0; i < parameters.Count; i++)
      {
        if (i > 0)
          builder.Append(", ");
        builder.Append(parameterPrefix).Append(parameters[i]);
      }
      builder.Append(")");
      // Example: a scalar function f with parameters a and b and prefix "@" gives "select f(@a,
      // @b) as return_value".
      if (functionType == FunctionType.ScalarValuedFunction)
        builder.Append(" as return_value");
      return builder.ToString();
    }
  }
}
