using System;
using System.ComponentModel;
using System.Data.Common;
using System.Web.Configuration;
using System.Web.UI;
using System.Web.Util;
using System.Security.Permissions;

namespace Devart.Common.Web
{
  ///<summary>
  /// Represents the ADO.NET data source control that is used to save, retrieve, and modify Devart data.
  ///</summary>
  public class DbSqlDataSource : System.Web.UI.WebControls.SqlDataSource
  {
    ///<summary>
    /// Constructs an instance of the <see cref="DbSqlDataSource"/> class.
    ///</summary>
    public DbSqlDataSource()
      : base()
    {
      // Original values are bound as Original_<name> parameters in update and delete commands.
      OldValuesParameterFormatString = "Original_{0}";
    }
    ///<summary>
    /// Constructs an instance of the <see cref="DbSqlDataSource"/> class using <paramref name="connectionString"/> and <paramref name="selectCommand"/>.
    ///</summary>
    ///<param name="connectionString">
    /// A string with all information necessary to connect to a database.
    ///</param>
    ///<param name="selectCommand">
    /// A string with select command.
    ///</param>
    public DbSqlDataSource(string connectionString, string selectCommand)
      : base(connectionString, selectCommand)
    {
      OldValuesParameterFormatString = "Original_{0}";
    }
    ///<summary>
    /// Constructs an instance of the <see cref="DbSqlDataSource"/> class using <paramref name="providerName"/>,
    /// <paramref name="connectionString"/> and <paramref name="selectCommand"/>.
    ///</summary>
    ///<param name="providerName">
    /// A string with name of a data provider.
    ///</param>
    ///<param name="connectionString">
    /// A string with all information necessary to connect to a database.
    ///</param>
    ///<param name="selectCommand">
    /// A string with select command.
    ///</param>
    public DbSqlDataSource(string providerName, string connectionString, string selectCommand)
      : base(providerName, connectionString, selectCommand)
    {
      OldValuesParameterFormatString = "Original_{0}";
    }
    /// <summary>
    /// Determines a data paging mode.
    /// </summary>
    [
    Description("Determines how query data is paged on the database server."),
    Category("Data"),
    Browsable(true),
    PersistenceMode(PersistenceMode.Attribute),
    Bindable(false),
    DefaultValue(DataPagingMode.Disabled)
    ]
    public DataPagingMode DataPagingMode
    {
      // The view returned by GetView is expected to be a DbSqlDataSourceView; any other view type
      // makes this cast throw.
      get
      {
        return ((DbSqlDataSourceView)GetView(string.Empty)).Paging;
      }
      set
      {
        ((DbSqlDataSourceView)GetView(string.Empty)).Paging = value;
      }
    }

    /// <summary>
    /// Gets whether provider-specific types should be filled.
    /// </summary>
    [
    Browsable(true),
    PersistenceMode(PersistenceMode.Attribute),
    DefaultValue(false),
    Description("Indicates whether provider-specific or common CLS-compliant values should be filled."),
    Category("Data")
    ]
    public bool ReturnProviderSpecificTypes
    {
      get { return returnProviderSpecificTypes; }
      set { returnProviderSpecificTypes = value; }
    }
    /// <summary>
    /// Stored only; nothing shown in this class reads it.
    /// </summary>
    bool returnProviderSpecificTypes;
  }
}
