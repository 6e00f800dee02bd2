/*
 * An ASP.NET SqlDataSource control whose server-side paging mode is stored on its default view,
 * not on the control. New rows are matched to the old values of updated or deleted rows through
 * parameters named from the column, such as "Original_Id".
 */
using System;
using System.ComponentModel;
using System.Data.Common;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace Devart.Common.Web
{
  public class DbSqlDataSource : SqlDataSource
  {
    private bool _returnProviderSpecificTypes;

    /// <summary>
    /// Each constructor sets the same format string, so a bound column "Id" gets its old value in
    /// the parameter "Original_Id".
    /// </summary>
    public DbSqlDataSource() : base()
    {
      OldValuesParameterFormatString = "Original_{0}";
    }

    public DbSqlDataSource(string connectionString, string selectCommand)
      : base(connectionString, selectCommand)
    {
      OldValuesParameterFormatString = "Original_{0}";
    }

    public DbSqlDataSource(string providerName, string connectionString, string selectCommand)
      : base(providerName, connectionString, selectCommand)
    {
      OldValuesParameterFormatString = "Original_{0}";
    }

    [
    DefaultValue(DataPagingMode.Disabled),
    Category("Data"),
    Bindable(false),
    Browsable(true),
    Description("Determines how query data is paged on the database server."),
    PersistenceMode(PersistenceMode.Attribute),
    ]
    public DataPagingMode DataPagingMode
    {
      get
      {
        // The cast needs the default view, fetched by an empty name, to be a DbSqlDataSourceView,
        // or it throws InvalidCastException.
        return ((DbSqlDataSourceView) GetView(String.Empty)).Paging;
      }
      set
      {
        ((DbSqlDataSourceView) GetView(String.Empty)).Paging = value;
      }
    }

    [
    Category("Data"),
    Browsable(true),
    Description("Indicates whether provider-specific or common CLS-compliant values should be filled."),
    DefaultValue(false),
    PersistenceMode(PersistenceMode.Attribute),
    ]
    public bool ReturnProviderSpecificTypes
    {
      get
      {
        // The value is only kept in this field, and it is written to markup as an attribute that
        // defaults to false.
        return _returnProviderSpecificTypes;
      }
      set
      {
        _returnProviderSpecificTypes = value;
      }
    }
  }
}
