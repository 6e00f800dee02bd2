using System;
using System.Data;
using System.Data.Common;
using System.Drawing;
using System.IO;
using System.Net.Sockets;
using Microsoft.SqlServer.Dts.Pipeline.Wrapper;
using Microsoft.SqlServer.Dts.Runtime;
using Microsoft.SqlServer.Dts.Runtime.Wrapper;

namespace Devart.SSIS.Common
{
  // What the SSIS components need of one data provider: its names, its editor, its commands, the tables it
  // lists, the schema of a table or query and the SSIS data type of each of its columns, and which errors
  // are worth a retry.
  internal abstract class ConnectionManagerBase
  {
    public abstract string Schema { get; }

    public abstract string Prefix { get; }

    public abstract string GetComponentKey();

    public abstract string GetDisplayName();

    public abstract int GetSortOrder();

    public abstract Design.ConnectionManagerEditor GetEditorComponent(IServiceProvider serviceProvider, IDTSComponentMetaData100 metadata,
      Variables variables, Connections connections, bool isUnicodeEnabled);

    public abstract DbCommand CreateCommand(DbConnection connection);

    public abstract DataTable GetTableSchema(string command, IDbConnection connection, bool isTableCommand);

    public abstract void GetColumnDetail(out string name, out DataType dataType, out int length, out int scale, out int precision, out int lcid, DataRow row);

    public abstract string Quote(string Name);

    public abstract string UnquoteIdentifier(string Name);

    public abstract string[] GetTables(IDbConnection connection);

    public abstract bool IsRetryableException(Exception e);

    public abstract string GetProductName();

    public abstract Icon GetIcon();

    public abstract Icon GetLargeIcon();

    // Errors of the network or a timeout, whatever the provider.
    protected bool IsCommonRetryableException(Exception e)
    {
      return e is TimeoutException || e is IOException || e is SocketException;
    }
  }
}
