using System;
using Microsoft.SqlServer.Dts.Pipeline.Wrapper;
using Microsoft.SqlServer.Dts.Runtime;

namespace Devart.SSIS.PostgreSql.Design
{
  /// <summary>
  /// Adds nothing to the common connection manager editor; every argument goes straight to the base
  /// constructor.
  /// </summary>
  internal class PostgreSqlConnectionManagerEditor : Common.Design.ConnectionManagerEditor
  {
    public PostgreSqlConnectionManagerEditor(IServiceProvider serviceProvider, IDTSComponentMetaData100 metadata, Variables variables,
      Connections connections, bool isUnicodeEnabled)
      : base(serviceProvider, metadata, variables, connections, isUnicodeEnabled)
    {
    }
  }
}
