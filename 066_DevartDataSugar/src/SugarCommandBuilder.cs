using System;
using System.ComponentModel;
using System.Data;
using System.Drawing;

using Devart.Data.SqlShim;
using Devart.Common;

namespace Devart.Data.Sugar
{
  /// <summary>
  /// Represents a utility object that automatically generates commands for updating the database.
  /// See <see cref="SugarDataAdapter"/>.
  /// </summary>
  /// <example>
  /// This sample shows how to use <b>SugarCommandBuilder</b> with <see cref="SugarDataAdapter"/>.
  /// <code>
  /// using System.Data;
  /// using Devart.Data.Sugar;
  ///
  /// class Program
  /// {
  ///   static void Main(string[] args)
  ///   {
  ///     SugarDataAdapter CustomersAdapter;
  ///     SugarCommandBuilder CustomersCommandBuilder;
  ///     DataSet CustomersDataSet;
  ///
  ///     CustomersAdapter = new SugarDataAdapter(
  ///       "SELECT CustomerID, CompanyName FROM Customers", "User Id=sa;Password=;Host=127.0.0.1");
  ///     CustomersCommandBuilder = new SugarCommandBuilder(CustomersAdapter);
  ///
  ///     CustomersDataSet = new DataSet();
  ///     CustomersAdapter.Fill(CustomersDataSet, "Customers");
  ///
  ///     // Code to modify data in DataSet here
  ///     
  ///     // Without the SugarCommandBuilder this line would fail.
  ///     CustomersAdapter.Update(CustomersDataSet, "Customers");
  ///   }
  /// }
  /// </code>
  /// </example>
  [DesignerAttribute("Devart.Data.Sugar.Design.SugarCommandBuilderDesigner, Devart.Data.Sugar.Design")]
  [Devart.Common.SugarDescription("DbCommandBuilder_Description")]
  [ToolboxBitmap(typeof(SugarCommandBuilder), "Images.SugarCommandBuilder.bmp")]
  [ToolboxItem(true)]
  public class SugarCommandBuilder : SqlShimCommandBuilder
  {
    /// <summary>
    /// Initializes a new instance of the <see cref="SugarCommandBuilder"/> class.
    /// </summary>
    public SugarCommandBuilder()
      : base()
    {
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="SugarCommandBuilder"/> class with the associated <see cref="SugarDataAdapter"/> object.
    /// </summary>
    /// <param name="adapter">The <see cref="SugarDataAdapter"/> to use.</param>
    public SugarCommandBuilder(SugarDataAdapter adapter)
      : this()
    {
      // Assigning through the property rather than the field lets the base class attach to the
      // adapter's update events.
      DataAdapter = adapter;
    }

    /// <summary>
    /// Retrieves parameter information from a stored procedure specified in the <see cref="SugarCommand"/> and populates the Parameters collection of the specified <see cref="SugarCommand"/> object.
    /// </summary>
    /// <param name="command">The <see cref="SugarCommand"/> referencing the stored procedure from which the parameter information is to be derived. The derived parameters are added to the Parameters collection of the <see cref="SugarCommand"/>.</param>
    public static void DeriveParameters(SugarCommand command)
    {
      // Delegates to the base implementation; the cast only narrows the static type, so any
      // SugarCommand is accepted.
      SqlShimCommandBuilder.DeriveParameters((SqlShimCommand)command);
    }

    /// <summary>
    /// Gets the automatically generated <see cref="SugarCommand"/> object required to perform insertions on the data source.
    /// </summary>
    /// <returns>The currently referenced <see cref="SugarCommand"/>.</returns>
    public new SugarCommand GetInsertCommand()
    {
      // Each typed getter hides the base method and casts its result; the base must build commands
      // through this provider so the cast holds.
      return (SugarCommand)base.GetInsertCommand();
    }

    /// <summary>
    /// Gets the automatically generated <see cref="SugarCommand"/> object required to perform insertions on the data source.
    /// If there is a column in the <b>Parameters</b> collection of the <see cref="SugarCommand"/> with the same name as the column in <see cref="SugarDataAdapter"/>, the Value property of that <see cref="SugarParameter"/> is used as the parameter value.
    /// </summary>
    /// <param name="useColumnsForParameterNames">If <b>true</b>, the <b>Parameters</b> collection is searched for the column name; otherwise, use default parameter names.</param>
    /// <returns>The currently referenced <see cref="SugarCommand"/>, with parameter values if corresponding columns are found in the <see cref="SugarCommand"/> object's <b>Parameters</b> collection.</returns>
    public new SugarCommand GetInsertCommand(bool useColumnsForParameterNames)
    {
      return (SugarCommand)base.GetInsertCommand(useColumnsForParameterNames);
    }

    /// <summary>
    /// Gets the automatically generated <see cref="SugarCommand"/> object required to perform insertions on the data source.
    /// </summary>
    /// <param name="fields">Names of fields which will be inserted.</param>
    /// <param name="useColumnsForParameterNames">If <b>true</b>, the <b>Parameters</b> collection is searched for the column name; otherwise, use default parameter names.</param>
    /// <returns>The currently referenced <see cref="SugarCommand"/>, with parameter values if corresponding columns are found in the <see cref="SugarCommand"/> object's <b>Parameters</b> collection.</returns>
    public new SugarCommand GetInsertCommand(string[] fields, bool useColumnsForParameterNames)
    {
      return (SugarCommand)base.GetInsertCommand(fields, useColumnsForParameterNames);
    }

    /// <summary>
    /// Gets the automatically generated <see cref="SugarCommand"/> object required to perform updates on the data source.
    /// </summary>
    new public SugarCommand GetUpdateCommand()
    {
      return (SugarCommand)base.GetUpdateCommand();
    }

    /// <summary>
    /// Gets the automatically generated <see cref="SugarCommand"/> object required to perform updates on the data source.
    /// If there is a column in the <b>Parameters</b> collection of the <see cref="SugarCommand"/> with the same name as a column in <see cref="SugarDataAdapter"/>, the value of that <see cref="SugarParameter"/> object is used as the parameter value.
    /// </summary>
    /// <param name="useColumnsForParameterNames">If <b>true</b>, the <b>Parameters</b> collection is searched for the column name; otherwise, use default parameter names.</param>
    /// <returns>The currently referenced <see cref="SugarCommand"/>, with parameter values where corresponding columns are found in the <see cref="SugarCommand"/> object's <b>Parameters</b> collection.</returns>
    new public SugarCommand GetUpdateCommand(bool useColumnsForParameterNames)
    {
      return (SugarCommand)base.GetUpdateCommand(useColumnsForParameterNames);
    }

    /// <summary>
    /// Gets the automatically generated <see cref="SugarCommand"/> object required to perform updates on the data source.
    /// </summary>
    /// <param name="fields">Names of fields which will be updated.</param>
    /// <param name="useColumnsForParameterNames">If <b>true</b>, the <b>Parameters</b> collection is searched for the column name; otherwise, use default parameter names.</param>
    /// <returns>The currently referenced <see cref="SugarCommand"/>, with parameter values where corresponding columns are found in the <see cref="SugarCommand"/> object's <b>Parameters</b> collection.</returns>
    new public SugarCommand GetUpdateCommand(string[] fields, bool useColumnsForParameterNames)
    {
      return (SugarCommand)base.GetUpdateCommand(fields, useColumnsForParameterNames);
    }

    /// <summary>
    /// Gets the automatically generated <see cref="SugarCommand"/> object required to perform deletions on the data source.
    /// </summary>
    new public SugarCommand GetDeleteCommand()
    {
      return (SugarCommand)base.GetDeleteCommand();
    }

    /// <summary>
    /// Gets the automatically generated <see cref="SugarCommand"/> object required to perform deletions on the data source
    /// If there is a column in the <b>Parameters</b> collection of the <see cref="SugarCommand"/> with the same name as a column in <see cref="SugarDataAdapter"/>, the value of that <see cref="SugarParameter"/> object is used as the parameter value.
    /// </summary>
    /// <param name="useColumnsForParameterNames">This parameter is currently ignored. The <b>Parameters</b> collection is searched for the column name. If there is a column in the Parameters collection of the SugarCommand with the same name as a column in the SugarDataAdapter, the value of the parameter value is used.</param>
    /// <returns>The currently referenced <see cref="SugarCommand"/>, with parameter values where corresponding columns are found in the <see cref="SugarCommand"/> object's <b>Parameters</b> collection.</returns>
    new public SugarCommand GetDeleteCommand(bool useColumnsForParameterNames)
    {
      // The flag is passed through unchanged; the base class decides whether it has any effect for
      // deletes.
      return (SugarCommand)base.GetDeleteCommand(useColumnsForParameterNames);
    }

    #region Refresh command

    /// <summary>
    /// Refresh commands are hidden from IntelliSense because refresh SQL is never generated by this
    /// builder.
    /// </summary>
    [EditorBrowsable(EditorBrowsableState.Never)]
    public new SugarCommand GetRefreshCommand()
    {
      return (SugarCommand)base.GetRefreshCommand();
    }

    [EditorBrowsable(EditorBrowsableState.Never)]
    public new SugarCommand GetRefreshCommand(bool useColumnsForParameterNames)
    {
      return (SugarCommand)base.GetRefreshCommand(useColumnsForParameterNames);
    }

    [EditorBrowsable(EditorBrowsableState.Never)]
    public new SugarCommand GetRefreshCommand(string[] fields, bool useColumnsForParameterNames)
    {
      return (SugarCommand)base.GetRefreshCommand(fields, useColumnsForParameterNames);
    }

    /// <summary>
    /// Current version is not supported.
    /// </summary>
    protected override void AddRefreshSql(IDbCommand command, string[] fields, bool useColumnsForParameterNames, StatementType statementType)
    {
    }

    /// <summary>
    /// Current version is not supported.
    /// </summary>
    protected override void AddRefreshSql(IDbCommand command, bool useColumnsForParameterNames, StatementType statementType)
    {
      // Routes to the base four-argument overload, which virtual dispatch sends back to the empty
      // override above.
      base.AddRefreshSql(command, null, useColumnsForParameterNames, statementType);
    }

    /// <summary>
    /// Current version is not supported.
    /// </summary>
    protected override void AddRefreshSql(IDbCommand command, StatementType statementType)
    {
      base.AddRefreshSql(command, null, false, statementType);
    }

    /// <summary>
    /// Always reports None and discards any assigned value, so designers or serialized settings
    /// cannot turn refresh on.
    /// </summary>
    [EditorBrowsable(EditorBrowsableState.Never)]
    [Browsable(false)]
    public new RefreshRowMode RefreshMode
    {
      get
      {
        return RefreshRowMode.None;
      }
      set
      {
        refreshRowMode = RefreshRowMode.None;
      }
    }
    /// <summary>
    /// Current version is not supported.
    /// </summary>
    [EditorBrowsable(EditorBrowsableState.Never)]
    [Browsable(false)]
    public override string RefreshingFields
    {
      // Always empty; assignments store an empty string so no refresh field list survives.
      get
      {
        return string.Empty;
      }
      set
      {
        base.RefreshingFields = string.Empty;
      }
    }

    #endregion

    #region Config Properties

    /// <summary>
    /// Gets or sets the name of the database table to be used for updating.
    /// </summary>
    [Category("Update")]
    [Editor("Devart.Common.Design.CommandBuilderUpdatingTableEditor, Devart.Data.Design", "System.Drawing.Design.UITypeEditor, System.Drawing")]
    public new string UpdatingTable
    {
      get
      {
        return base.UpdatingTable;
      }
      set
      {
        base.UpdatingTable = value;
      }
    }

    /// <summary>
    /// Gets or sets the list of the fields that will be updated.
    /// </summary>
    [Category("Update")]
    [SugarDescription("DbCommandBuilder_UpdatingFields")]
    [MergableProperty(false)]
    [Editor("Devart.Data.Sugar.Design.SugarCommandBuilderUpdatingFieldsEditor, Devart.Data.Sugar.Design", "System.Drawing.Design.UITypeEditor, System.Drawing")]
    public override string UpdatingFields
    {
      // Fields are kept as a list and exposed as a semicolon-joined string; a null list reads as
      // empty.
      get
      {
        if (updatingFieldsList == null)
          return String.Empty;
        return String.Join(";", updatingFieldsList.ToArray());
      }
      set
      {
        // Comparing first avoids rebuilding the schema when the designer reassigns the same text.
        if (UpdatingFields != value)
        {
          // Empty input clears the list instead of storing an empty one, matching the getter's
          // null case.
          if (Utils.IsEmpty(value))
            updatingFieldsList = null;
          else
            updatingFieldsList = Utils.SplitItems(value);
          // Generated commands depend on the field list, so the cached schema must be rebuilt
          // after any change.
          RefreshSchema();
        }
      }
    }

    /// <summary>
    /// Gets or sets the list of the fields which identifies unique row.
    /// </summary>
    [Category("Update")]
    [Editor("Devart.Data.Sugar.Design.SugarCommandBuilderUpdatingFieldsEditor, Devart.Data.Sugar.Design", "System.Drawing.Design.UITypeEditor, System.Drawing")]
    public new string KeyFields
    {
      get
      {
        return base.KeyFields;
      }
      set
      {
        base.KeyFields = value;
      }
    }

    /// <summary>
    /// Indicates whether del and set commands should update all field.
    /// </summary>
    [Category("Update")]
    public new bool SetAllValues
    {
      get
      {
        return base.SetAllValues;
      }
      set
      {
        base.SetAllValues = value;
      }
    }

    /// <summary>
    /// Gets or sets an <see cref="SugarDataAdapter"/> object for which Transact-SQL statements are automatically generated.
    /// </summary>
    [Category("Data")]
    [SugarDescription("DbCommandBuilder_DataAdapter")]
    [DefaultValue(null)]
    [Editor("Devart.Data.Sugar.Design.SugarDataAdapterEditor, Devart.Data.Sugar.Design", "System.Drawing.Design.UITypeEditor, System.Drawing")]
    public new SugarDataAdapter DataAdapter
    {
      // The cast assumes only SugarDataAdapter instances are assigned through the base class.
      get { return (SugarDataAdapter)base.DataAdapter; }
      set { base.DataAdapter = value; }
    }

    #endregion
  }
}
