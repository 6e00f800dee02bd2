/*
 * Builds Salesforce-specific insert, update and delete commands on top of the shared Devart.Common
 * command builder. It fixes quoting to a single double-quote character, names positional
 * parameters "p" plus the ordinal with a ":" placeholder, and maps each schema row's ProviderType
 * onto the parameter's SalesforceType. Catalog and schema qualification and refresh SQL are
 * switched off, and the typed Get*Command methods only cast what the base produces. Before the
 * base uses the schema, GetUpdateSchemaTable strips key and unique flags from nullable columns.
 */
using System;
using System.Data;
using System.Data.Common;
using System.Globalization;
using System.ComponentModel;
using System.Drawing;
using Devart.Common;

namespace Devart.Data.Salesforce
{
  /// <summary>
  /// Automatically generates single-table commands used to reconcile DataSet changes with the data source.
  /// </summary>
  [ToolboxBitmap(typeof(SalesforceCommandBuilder), "Images.SalesforceCommandBuilder.bmp")]
  [ResourceKey("DbCommandBuilder_Description")]
  [ToolboxItem(true)]
  [Designer("Devart.Data.Salesforce.Design.SalesforceCommandBuilderDesigner, Devart.Data.Salesforce.Design")]
  public class SalesforceCommandBuilder : Devart.Common.DbCommandBuilder
  {
    public SalesforceCommandBuilder()
      : base()
    {
      // Prefix and suffix are both the double quote, matching IsValidQuote and QuoteSymbols, which
      // accept no other character.
      base.QuotePrefix = "\"";
      base.QuoteSuffix = "\"";
    }

    public SalesforceCommandBuilder(SalesforceDataAdapter salesforceDataAdapter)
      : this()
    {
      DataAdapter = salesforceDataAdapter;
    }

    /// <summary>
    /// True only for the exact one-character string "\"", for prefix and suffix alike; "[" or
    /// "\"\"" give false.
    /// </summary>
    protected override bool IsValidQuote(string quote, bool prefix)
    {
      return (quote == "\"");
    }

    protected override char[] QuoteSymbols
    {
      // A new array on each call, so a caller that changes it cannot affect later calls.
      get { return new char[] {'\"'}; }
    }

    #region ICatalogLocation
    
    [EditorBrowsable(EditorBrowsableState.Never)]
    [Browsable(false)]
    public override string CatalogSeparator
    {
      get
      {
        // The separator is fixed: reading always gives "." and any assignment throws.
        return ".";
      }
      set
      {
        throw new InvalidOperationException(Devart.Common.Localizer.GetString("CatalogSeparatorNotSupported"));
      }
    }

    [EditorBrowsable(EditorBrowsableState.Never)]
    [Browsable(false)]
    public override string SchemaSeparator
    {
      get
      {
        return ".";
      }
      set
      {
        throw new InvalidOperationException(Devart.Common.Localizer.GetString("SchemaSeparatorNotSupported"));
      }
    }
        
    [EditorBrowsable(EditorBrowsableState.Never)]
    [Browsable(false)]
    public override CatalogLocation CatalogLocation
    {
      get
      {
        // The setter discards its value, so this always reports whatever the base holds.
        return base.CatalogLocation;
      }
      set { }
    }

    [EditorBrowsable(EditorBrowsableState.Never)]
    [Browsable(false)]
    public override bool UseCatalog
    {
      get 
      { 
        return false; 
      }
      set 
      { 
      }
    }

    [EditorBrowsable(EditorBrowsableState.Never)]
    [Browsable(false)]
    public override bool UseSchema
    {
      get 
      { 
        return false; 
      }
      set 
      { 
      }
    }

    [EditorBrowsable(EditorBrowsableState.Never)]
    [Browsable(false)]
    public override ConflictOption ConflictOption
    {
      get
      {
        // The setter still stores the value in the base, but this getter always answers
        // CompareRowVersion, so the stored value is visible only through base.ConflictOption.
        return ConflictOption.CompareRowVersion;
      }
      set
      {
        base.ConflictOption = value;
      }
    }

    #endregion

    protected override void ApplyParameterInfo(DbParameter parameter, DataRow row,
      StatementType statementType, bool whereClause)
    {
      // The cast requires a SalesforceParameter; any other DbParameter type throws
      // InvalidCastException.
      SalesforceParameter p = (SalesforceParameter)parameter;
      // The type is copied only when ProviderType holds a boxed int, e.g. a value that casts to
      // some SalesforceType member; DBNull or a non-int leaves the parameter's type as it was. The
      // same mapping applies for every statement type and for WHERE-clause parameters.
      object type = row["ProviderType", DataRowVersion.Default];
      if (type != null && type is int)
        p.SalesforceType = (SalesforceType)(int)type;
    }

    protected override string GetParameterName(string parameterName)
    {
      // Explicit names pass through unchanged, with no prefix added.
      return parameterName;
    }

    protected override string GetParameterName(int parameterOrdinal)
    {
      // Ordinal 3 gives "p3".
      return "p" + parameterOrdinal.ToString(CultureInfo.CurrentCulture);
    }

    protected override string GetParameterPlaceholder(int parameterOrdinal)
    {
      // The SQL text carries ":p3" while the parameter object itself is named "p3".
      return ":" + GetParameterName(parameterOrdinal);
    }

    /// <summary>
    /// Null throws ArgumentNullException. When ParameterCheck is true nothing happens and the
    /// existing parameters stay. Otherwise the collection is cleared first, so that
    /// FillParameterInfo does not append to the old entries.
    /// </summary>
    public static void DeriveParameters(SalesforceCommand command)
    {
      if (command == null)
        throw new ArgumentNullException();
      if (!command.ParameterCheck)
      {
        command.Parameters.Clear();
        command.FillParameterInfo();
      }
    }

    /// <summary>
    /// Each typed Get*Command overload casts the base result, so the base must have produced a
    /// SalesforceCommand or the cast throws.
    /// </summary>
    public new SalesforceCommand GetInsertCommand()
    {
      return (SalesforceCommand)base.GetInsertCommand();
    }

    public new SalesforceCommand GetInsertCommand(bool useColumnsForParameterNames)
    {
      return (SalesforceCommand)base.GetInsertCommand(useColumnsForParameterNames);
    }

    public new SalesforceCommand GetInsertCommand(string[] fields, bool useColumnsForParameterNames)
    {
      return (SalesforceCommand)base.GetInsertCommand(fields, useColumnsForParameterNames);
    }

    public new SalesforceCommand GetUpdateCommand()
    {
      return (SalesforceCommand)base.GetUpdateCommand();
    }

    public new SalesforceCommand GetUpdateCommand(bool useColumnsForParameterNames)
    {
      return (SalesforceCommand)base.GetUpdateCommand(useColumnsForParameterNames);
    }

    public new SalesforceCommand GetUpdateCommand(string[] fields, bool useColumnsForParameterNames)
    {
      return (SalesforceCommand)base.GetUpdateCommand(fields, useColumnsForParameterNames);
    }

    public new SalesforceCommand GetDeleteCommand()
    {
      return (SalesforceCommand)base.GetDeleteCommand();
    }

    public new SalesforceCommand GetDeleteCommand(bool useColumnsForParameterNames)
    {
      return (SalesforceCommand)base.GetDeleteCommand(useColumnsForParameterNames);
    }

    [EditorBrowsable(EditorBrowsableState.Never)]
    public new SalesforceCommand GetRefreshCommand()
    {
      return (SalesforceCommand)base.GetRefreshCommand();
    }

    [EditorBrowsable(EditorBrowsableState.Never)]
    public new SalesforceCommand GetRefreshCommand(bool useColumnsForParameterNames)
    {
      return (SalesforceCommand)base.GetRefreshCommand(useColumnsForParameterNames);
    }

    [EditorBrowsable(EditorBrowsableState.Never)]
    public new SalesforceCommand GetRefreshCommand(string[] fields, bool useColumnsForParameterNames)
    {
      return (SalesforceCommand)base.GetRefreshCommand(fields, useColumnsForParameterNames);
    }

    #region RefreshMode and RefreshFields has no effect
    /// <summary>
    /// Left empty, so no refresh SQL is added to any generated command; the two shorter overloads
    /// forward here with null fields.
    /// </summary>
    protected override void AddRefreshSql(IDbCommand command, string[] fields, bool useColumnsForParameterNames, StatementType statementType)
    {
    }

    protected override void AddRefreshSql(IDbCommand command, bool useColumnsForParameterNames, StatementType statementType)
    {
      AddRefreshSql(command, null, useColumnsForParameterNames, statementType);
    }

    protected override void AddRefreshSql(IDbCommand command, StatementType statementType)
    {
      AddRefreshSql(command, null, false, statementType);
    }

    [Browsable(false)]
    [EditorBrowsable(EditorBrowsableState.Never)]
    public new RefreshRowMode RefreshMode
    {
      // Always reports No, and the setter writes No into the field whatever value is given.
      get { return RefreshRowMode.No; }
      set { refreshRowMode = RefreshRowMode.No; }
    }

    [Browsable(false)]
    [EditorBrowsable(EditorBrowsableState.Never)]
    public override string RefreshingFields
    {
      get { return string.Empty; }
      // Any assignment is replaced by an empty string, so no refreshing fields are ever kept.
      set { base.RefreshingFields = string.Empty; }
    }
    #endregion

    [Editor("Devart.Common.Design.CommandBuilderUpdatingTableEditor, Devart.Data.Design", "System.Drawing.Design.UITypeEditor, System.Drawing")]
    [Category("Update")]
    public new string UpdatingTable
    {
      get { return base.UpdatingTable; }
      set { base.UpdatingTable = value; }
    }

    /// <summary>
    /// Shadows the base constant and is used only to join the field list, e.g. {"Name","Phone"}
    /// becomes "Name;Phone".
    /// </summary>
    new const char fieldSeparatorChar = ';';

    [Editor("Devart.Data.Salesforce.Design.SalesforceCommandBuilderUpdatingFieldsEditor, Devart.Data.Salesforce.Design", "System.Drawing.Design.UITypeEditor, System.Drawing")]
    [MergableProperty(false)]
    [Category("Update")]
    [ResourceKey("DbCommandBuilder_UpdatingFields")]
    public override string UpdatingFields
    {
      get
      {
        // A null list reads as an empty string, so an empty string and "no fields" compare equal
        // in the setter.
        if (updatingFieldsList == null)
          return string.Empty;
        return string.Join(fieldSeparatorChar.ToString(), updatingFieldsList);
      }

      set
      {
        // Compared against the joined current value, so assigning the same text again skips
        // RefreshSchema. Empty input clears the list; anything else is split by Utils.SplitItems.
        if (UpdatingFields != value)
        {
          if (Utils.IsEmpty(value))
            updatingFieldsList = null;
          else
            updatingFieldsList = Utils.SplitItems(value, null);
          RefreshSchema();
        }
      }
    }

    [Editor("Devart.Data.Salesforce.Design.SalesforceCommandBuilderUpdatingFieldsEditor, Devart.Data.Salesforce.Design", "System.Drawing.Design.UITypeEditor, System.Drawing")]
    [Category("Update")]
    public new string KeyFields
    {
      get { return base.KeyFields; }
      set { base.KeyFields = value; }
    }

    [Category("Update")]
    public new bool SetAllValues
    {
      get { return base.SetAllValues; }
      set { base.SetAllValues = value; }
    }

    protected override void SetRowUpdatingHandler(System.Data.Common.DbDataAdapter adapter)
    {
      // A null adapter is ignored. Passing the adapter already held by DataAdapter detaches
      // RowUpdatingHandler, and passing any other adapter attaches it. Either way the adapter must
      // be a SalesforceDataAdapter or the cast throws.
      if (adapter != null)
        if (adapter == DataAdapter)
          ((SalesforceDataAdapter)adapter).RowUpdating -= RowUpdatingHandler;
        else
          ((SalesforceDataAdapter)adapter).RowUpdating += RowUpdatingHandler;
    }

    [Category("Data")]
    [DefaultValue(null)]
    [ResourceKey("DbCommandBuilder_DataAdapter")]
    public new SalesforceDataAdapter DataAdapter
    {
      get
      {
        return (SalesforceDataAdapter)base.DataAdapter;
      }
      set
      {
        base.DataAdapter = value;
      }
    }

    protected override DataTable GetUpdateSchemaTable(DataTable schemaTable)
    {
      // Rows whose IsKey or IsUnique is true and whose AllowDBNull is also true get both flags set
      // to false, so nullable columns are not treated as identifying columns. For example,
      // IsKey=true with AllowDBNull=true becomes IsKey=false and IsUnique=false, while IsKey=true
      // with AllowDBNull=false is kept.
      DataTable updateSchemaTable = base.GetUpdateSchemaTable(schemaTable);

      DataColumn keyColumn = schemaTable.Columns[SchemaTableColumn.IsKey];
      DataColumn uniqueColumn = schemaTable.Columns[SchemaTableColumn.IsUnique];
      // The IsKey and IsUnique columns of schemaTable are made writable only for the loop and set
      // read-only again before returning.
      keyColumn.ReadOnly = false;
      uniqueColumn.ReadOnly = false;
      foreach (DataRow row in updateSchemaTable.Rows)
      {
        // The unboxing casts require real bool values in all three columns; a DBNull there throws
        // InvalidCastException.
        bool isKey = (bool)row[SchemaTableColumn.IsKey];
        bool isUnique = (bool)row[SchemaTableColumn.IsUnique];
        bool allowDBNull = (bool)row[SchemaTableColumn.AllowDBNull];
        if ((isKey || isUnique) && allowDBNull)
        {
          row[SchemaTableColumn.IsKey] = false;
          row[SchemaTableColumn.IsUnique] = false;
        }
      }
      keyColumn.ReadOnly = true;
      uniqueColumn.ReadOnly = true;
      return updateSchemaTable;
    }
  }
}
