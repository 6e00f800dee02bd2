// Own code: the loader base 066's SugarLoader derives from, on the layer's SqlShimLoader: the table of the load
// in the Sugar metadata model, the check that the table takes the mode, the results of the rows sent.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using Devart.Common;
using Devart.Connectivity;

namespace Devart.Data.Sugar
{
  public abstract class SqlShimLoader : Devart.Data.SqlShimLoader
  {
    private SqlInfoTable execInfo;
    internal List<LoaderResult> FLoadRowResults;
    // Set once Open has prepared the load.
    internal bool FInitialize;

    protected SqlShimLoader(string tableName, SqlShimConnection connection)
      : base(tableName, connection)
    {
    }

    internal SqlInfoTable fExecInfo
    {
      get { return execInfo; }
      set
      {
        execInfo = value;
        InitSchema(value, Mode);
      }
    }

    [Browsable(false)]
    public int BufferSize { get; set; }

    // The table must take rows in the mode (insert, update or delete).
    internal void CheckMode(SqlInfoTable table, LoaderMode mode)
    {
      LoadingTable module = table as LoadingTable;
      if (module == null)
        return;
      bool allowed = mode == LoaderMode.lmUpdate ? module.IsUpdatable() : mode == LoaderMode.lmDelete ? module.IsDeletable() : module.IsInsertable();
      if (!allowed)
        throw new InvalidOperationException(string.Format("Table '{0}' does not allow the '{1}' mode.", table.Name, mode));
    }

    // Every column of the load must be a column of the table.
    internal void CheckColumns()
    {
      foreach (DbLoaderColumn column in Columns)
        fExecInfo.GetColumn(column.Name);
    }
  }

  internal static class LoaderColumns
  {
    internal static bool Contains(this List<DbLoaderColumn> columns, string name)
    {
      return columns.Exists(c => string.Equals(c.Name, name, StringComparison.OrdinalIgnoreCase));
    }
  }

  internal static class MetaData
  {
    internal static string GetLoc(string key)
    {
      return Localization.GetString(key);
    }
  }
}

namespace Newtonsoft.Json
{
  internal static class JsonConvert
  {
    internal static int OutputLicense { get; set; }
  }
}
