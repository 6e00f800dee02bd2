/*
 * Command built from a translated SqlExpression. The constructor generates CommandText from the
 * expression and keeps the expression, and ResolveStatement hands that kept expression to the base
 * command.
 */
using System;
using System.Data;
using System.Data.Common;
using Devart.Data.Expressions;

namespace Devart.Data.Salesforce.Entity
{
  internal sealed class SalesforceStatementCommand : SalesforceCommand, ICloneable
  {
    private SqlExpression _statement;

    internal SalesforceStatementCommand(SqlExpression statement)
    {
      // Null is rejected first, so _statement is set for every constructed command.
      if (statement == null)
        throw new ArgumentNullException("statement");
      _statement = statement;
      CommandText = SqlGenerator.Perform(statement);
    }

    protected override DbDataReader ExecuteDbDataReader(CommandBehavior behavior)
    {
      return base.ExecuteDbDataReader(behavior);
    }

    public object Clone()
    {
      // The copy gets a clone of the expression, not the same object. The constructor regenerates
      // text, then the original text, connection, type, timeout and cloned parameters are copied
      // over.
      SqlExpression statement = _statement != null ? (SqlExpression)_statement.Clone() : null;
      SalesforceStatementCommand clone = new SalesforceStatementCommand(statement);
      clone.Connection = Connection;
      clone.CommandType = CommandType;
      clone.CommandText = CommandText;
      clone.CommandTimeout = CommandTimeout;
      foreach (SalesforceParameter parameter in (DbParameterCollection)Parameters)
        ((DbParameterCollection)clone.Parameters).Add(parameter.Clone());
      return clone;
    }

    protected override object ResolveStatement()
    {
      if (_statement != null)
        return _statement;
      return base.GetStatement();
    }
  }
}
