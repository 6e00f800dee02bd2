/*
 * Extends the standard SQL data source view so that, when Paging is Auto, each select also reports
 * a total row count taken from a separately prepared count command. A derived view must call
 * SetRecordCountCommand before each select, because the command is used once and then cleared. The
 * capability properties report paging, sorting and total count as available whenever Paging is not
 * Disabled, and otherwise defer to the base view.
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
  ///<summary>
  /// Represents a specific view of a <see cref="DbSqlDataSource"/>control.
  ///</summary>
  public class DbSqlDataSourceView : SqlDataSourceView
  {

    /// <summary>
    /// Set through the owning DbSqlDataSource.DataPagingMode property, which reads and writes this
    /// field on the default view.
    /// </summary>
    public DataPagingMode Paging;

    /// <remarks/>
    protected DbSqlDataSourceView(DbSqlDataSource owner, string name, HttpContext context)
      : base(owner, name, context)
    {
    }
    /// <remarks/>
    protected override IEnumerable ExecuteSelect(DataSourceSelectArguments arguments)
    {
      // The base select runs before counting. In Auto mode a missing or failing count command
      // throws, so the select result is not returned.
      IEnumerable result = base.ExecuteSelect(arguments);
      if (Paging == DataPagingMode.Auto)
        arguments.TotalRowCount = GetTotalRowCount();
      return result;
    }

    /// <summary>
    /// Reads the first column of the first row as an Int32. The connection is opened only if it was
    /// closed and is closed again only in that case, so a connection opened by the caller stays
    /// open.
    /// </summary>
    int GetTotalRowCount()
    {
      if (recordCountCommand == null)
        throw new InvalidOperationException("Record count command was not prepared.");
      bool shouldCloseConnection = recordCountCommand.Connection.State == ConnectionState.Closed;
      if (shouldCloseConnection)
        recordCountCommand.Connection.Open();
      try
      {
        using (IDataReader dr = recordCountCommand.ExecuteReader())
        {
          if (dr.Read())
            return dr.GetInt32(0);
          throw new InvalidOperationException("Record count command does not return a result set.");
        }
      }
      finally
      {
        if (shouldCloseConnection)
          recordCountCommand.Connection.Close();
        // Clearing the command in finally means each prepared count command serves exactly one
        // call, whether it succeeds or fails.
        recordCountCommand = null;
      }
    }

    private DbCommand recordCountCommand;

    /// <remarks/>
    protected void SetRecordCountCommand(DbCommand commmand)
    {
      this.recordCountCommand = commmand;
    }
    /// <summary>
    /// Gets whether total count can be retrieved from a database.
    /// </summary>
    public override bool CanRetrieveTotalRowCount
    {
      // Any mode other than Disabled turns the capability on, even when the base view would report
      // false.
      get { return Paging != DataPagingMode.Disabled || base.CanRetrieveTotalRowCount; }
    }
    /// <summary>
    /// Gets whether paging is to be enabled.
    /// </summary>
    public override bool CanPage
    {
      get { return Paging != DataPagingMode.Disabled || base.CanPage; }
    }
    /// <summary>
    /// Gets whether sorting is to be enabled.
    /// </summary>
    public override bool CanSort
    {
      get { return Paging != DataPagingMode.Disabled || base.CanSort; }
    }
  }
}
