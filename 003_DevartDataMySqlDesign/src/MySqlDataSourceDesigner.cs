/*
 * Provides the design-time designer for a MySQL data source component. The base designer gets
 * MySQL connections, commands, parameters, adapters and editor forms from it. Parameter derivation
 * is sent to the MySQL command builder only for this provider's name. A nested form reuses the
 * adapter editor to edit a data source container under its own title.
 */
using System;
using System.Windows.Forms;
using System.Data;
using System.Data.Common;
using System.Reflection;
using System.ComponentModel;
using System.ComponentModel.Design;

using Devart.Common;
using Devart.Common.Design;

namespace Devart.Data.MySql.Design
{
  [System.Security.Permissions.SecurityPermission(
    System.Security.Permissions.SecurityAction.Demand, 
    Flags = System.Security.Permissions.SecurityPermissionFlag.UnmanagedCode)]
  internal class MySqlDataSourceDesigner : DataSourceDesignerBase
  {
    private class MySqlDataSourceEditorForm : MySqlDataAdapterEditorForm
    {
      private IContainer _dataSource;
      private readonly string _dataSourceName;

      public MySqlDataSourceEditorForm(IContainer dataSource, string dataSourceName)
        : base(true)
      {
        _dataSource = dataSource;
        _dataSourceName = dataSourceName;
        // Both fields are assigned before InitDataAdapter runs, so the Form override already
        // returns the given container during that call.
        InitDataAdapter();
      }

      protected override IContainer Form
      {
        get
        {
          return _dataSource;
        }
      }

      protected override void Init()
      {
        base.Init();

        // The caption is set after base.Init, so it replaces any title the base form set.
        this.Text = "MySqlDataSource Editor: " + _dataSourceName;
      }
    }

    #region Protected and internal members

    protected override void DeriveParameters(string providerName, DbCommand command)
    {
      // String equality here is exact and case-sensitive, so any other spelling falls through to
      // the base implementation.
      if (providerName == "Devart.Data.MySql")
        MySqlCommandBuilder.DeriveParameters((MySqlCommand)command);
      else
        base.DeriveParameters(providerName, command);
    }

    internal override DbCommand CreateCommand()
    {
      return new MySqlCommand();
    }

    internal override DbConnection CreateConnection()
    {
      return new MySqlConnection();
    }

    internal override Devart.Common.DbDataAdapter CreateDataAdapter()
    {
      // The flag is read by reflection from the designed component, so the new adapter matches its
      // ReturnProviderSpecificTypes setting; the value must be a bool for the cast.
      return new MySqlDataAdapter() {
        ReturnProviderSpecificTypes = (bool)this.Component.GetType().GetProperty("ReturnProviderSpecificTypes").GetValue(this.Component, null)
      };
    }

    internal override CommandEditorForm CreateCommandEditorForm()
    {
      return new MySqlCommandEditorForm();
    }

    internal override DbParameter CreateParameter()
    {
      return new MySqlParameter();
    }
    
    internal override DataAdapterEditorForm CreateDataSourceEditorForm(IContainer dataSource, string dataSourceName)
    {
      return new MySqlDataSourceEditorForm(dataSource, dataSourceName);
    }
    #endregion

    public override ConnectionHelperService ConnectionHelperService
    {
      get
      {
        // Each get creates a new service bound to the component's current site rather than a
        // cached one.
        return new MySqlConnectionHelperService(this.Component.Site, null);
      }
    }
  }
}
