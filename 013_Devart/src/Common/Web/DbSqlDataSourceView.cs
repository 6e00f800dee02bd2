/*
 * A SqlDataSourceView that adds database-side paging. The public Paging field is the flag the
 * owning control's DataPagingMode property reads and writes. When Paging is Auto, each select runs
 * the base query first and then a one-shot record-count command, which a subclass must supply
 * through SetRecordCountCommand before each select.
 */
using System;
using System.Collections;
using System.Data;
using System.Data.Common;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace Devart.Common.Web
{
  public class DbSqlDataSourceView : SqlDataSourceView
  {
    public DataPagingMode Paging;
    /// <summary>
    /// Holds the count command for one use; GetRecordCount clears it afterwards.
    /// </summary>
    private DbCommand _recordCountCommand;

    protected DbSqlDataSourceView(DbSqlDataSource owner, string name, HttpContext context)
      : base(owner, name, context)
    {
    }

    protected override IEnumerable ExecuteSelect(DataSourceSelectArguments arguments)
    {
      IEnumerable res = base.ExecuteSelect(arguments);
      // The count runs after the base select. In Auto mode, if no count command was set since the
      // last select, this throws.
      if (Paging == DataPagingMode.Auto)
      {
        arguments.TotalRowCount = GetRecordCount();
      }
      return res;
    }

    private int GetRecordCount()
    {
      if (_recordCountCommand == null)
        throw new InvalidOperationException("Record count command was not prepared.");

      // The connection is opened only if it was closed, and then closed again. A connection that
      // the caller left open stays open.
      bool closeConnection = _recordCountCommand.Connection.State == ConnectionState.Closed;

      if (closeConnection)
        _recordCountCommand.Connection.Open();
      try
      {
        using (IDataReader reader = _recordCountCommand.ExecuteReader())
        {
          // Only column 0 of the first row is read, as Int32. An empty result is an error, not a
          // count of zero.
          if (reader.Read())
            return reader.GetInt32(0);
          else
            throw new InvalidOperationException("Record count command does not return a result set.");
        }
      }
      finally
      {
        if (closeConnection)
        {
          _recordCountCommand.Connection.Close();
        }

        // This runs in finally, so the command is dropped even when the query fails. The next Auto
        // select needs a new SetRecordCountCommand.
        _recordCountCommand = null;
      }
    }

    protected void SetRecordCountCommand(DbCommand commmand)
    {
      _recordCountCommand = commmand;
    }

    public override bool CanRetrieveTotalRowCount
    {
      get
      {
        // Any mode other than Disabled reports the capability; Disabled falls back to what the
        // base SqlDataSourceView reports. CanPage and CanSort follow the same rule.
        return Paging != DataPagingMode.Disabled || base.CanRetrieveTotalRowCount;
      }
    }

    public override bool CanPage
    {
      get
      {
        return Paging != DataPagingMode.Disabled || base.CanPage;
      }
    }

    public override bool CanSort
    {
      get
      {
        return Paging != DataPagingMode.Disabled || base.CanSort;
      }
    }
  }
}
