using System;
using System.Data;

namespace Devart.Data.Salesforce
{
  /// <summary>
  /// Represents a parameter passed to a stored procedure.
  /// </summary>
  public sealed class ParameterInfo
  {
    /// <summary>
    /// The parameter name.
    /// </summary>
    public string Name;
    /// <summary>
    /// The parameter type.
    /// </summary>
    public DbType Type;
  }
}
