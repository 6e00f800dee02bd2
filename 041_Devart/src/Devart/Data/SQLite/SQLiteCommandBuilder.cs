/*
 * Adapts the common command builder to SQLite. Identifiers are quoted with double quotes,
 * parameters are named p<n> and written as :p<n>, and the Get*Command methods return
 * SQLiteDbCommand. When an adapter is attached, a RowUpdating handler appends refresh SQL to newly
 * generated insert and update commands according to RefreshMode. For inserts, a query against
 * sqlite_sequence is tried first, with the base refresh SQL as the fallback. Parameter types come
 * from the schema row's ProviderType or CLR DataType. Catalog names are blanked in the schema
 * table and treated as main when the full table name is built.
 */
using System;
using System.Text;
using System.Globalization;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Data;
using System.Data.Common;

using Devart.Data.SQLite.Design;
using Devart.Common;
using Devart.Common.DataProvider;

namespace Devart.Data.SQLite
{
  [Designer("Devart.Common.Design.CommandBuilderDesigner, Devart.Data.Design")]
  [ToolboxItem(true)]
  [ResourceKey("DbCommandBuilder_Description")]
  internal class SQLiteCommandBuilder : Devart.Common.DbCommandBuilder
  {
    public SQLiteCommandBuilder() : base()
    {
      // Both quotes are fixed to the double quote, and IsValidQuote rejects any other value.
      this.QuotePrefix = "\"";
      this.QuoteSuffix = "\"";
    }
    
    public SQLiteCommandBuilder(SQLiteDataAdapter adapter)
      : this()
    {
      Adapter = adapter;
    }

    private void BackRowUpdatingHandler(object sender, SQLiteRowUpdatingEventArgs e)
    {
      // This is captured before the base handler runs, so refresh SQL is added only to a command
      // the base handler created, never to one the event already carried.
      bool hasNoRefreshCommand = e.Command == null;
      base.RowUpdatingHandler(e);
      if (hasNoRefreshCommand && e.Command != null)
        if ((e.StatementType == StatementType.Update && (RefreshMode & RefreshRowMode.UpdateRow) != 0) ||
          (e.StatementType == StatementType.Insert && (RefreshMode & RefreshRowMode.InsertRow) != 0))
          AddRefreshSql(e.Command, null, false, e.StatementType);
    }

    protected override void AddRefreshSql(IDbCommand command, bool useColumnsForParameterNames, StatementType statementType)
    {
      AddRefreshSql(command, null, useColumnsForParameterNames, statementType);
    }

    protected override void AddRefreshSql(IDbCommand command, StatementType statementType)
    {
      AddRefreshSql(command, null, false, statementType);
    }

    protected override void AddRefreshSql(IDbCommand command, string[] fields, bool useColumnsForParameterNames, StatementType statementType)
    {
      // The schema is built before either refresh path below reads it.
      BuildSchema(true);

      string refreshCommandText = null;
      if ((RefreshMode & RefreshRowMode.InsertRow) != 0 && statementType == StatementType.Insert)
        refreshCommandText = BuildAutoIncrementRefreshSql(null, null, useColumnsForParameterNames);

      // A null or empty result falls back to the base refresh SQL. This covers every non-insert
      // statement and inserts when InsertRow is not in RefreshMode.
      if (refreshCommandText == string.Empty || refreshCommandText == null)
        base.AddRefreshSql(command, fields, useColumnsForParameterNames, statementType);
      else
      {
        // The refresh query becomes a second statement after a semicolon, so one execution runs
        // both the change and the read-back; schemaRows is then set to null.
        command.CommandText += ";" + refreshCommandText;
        schemaRows = null;
      }
    }
    
    protected override string GetLastInsertIdKeyword()
    {
      // Without a table name there is no sequence row to query, so the keyword is empty.
      if (tableName == null || tableName == string.Empty)
        return string.Empty;

      // Only the last dot-separated part is used and lowercased: main.Orders looks up 'orders'.
      // Single quotes are doubled so the name stays inside the SQL literal.
      string[] fields = tableName.Split('.');
      return string.Format("(SELECT seq from sqlite_sequence WHERE lower(name)='{0}')", SqliteHelper.UnquoteIdentifier(fields[fields.Length - 1]).ToLower().Replace("'", "''"));
    }

    protected override void SetRowUpdatingHandler(System.Data.Common.DbDataAdapter adapter)
    {
      // Passing the adapter already held in DataAdapter removes the handler, and any other adapter
      // gets it added. Removal matches because delegates for the same method and target compare
      // equal.
      if (adapter != null)
      {
        if (adapter == DataAdapter)
          ((SQLiteDataAdapter)adapter).RemoveRowUpdatingHandler(new SQLiteRowUpdatingEventHandler(BackRowUpdatingHandler));
        else
          ((SQLiteDataAdapter)adapter).AddRowUpdatingHandler(new SQLiteRowUpdatingEventHandler(BackRowUpdatingHandler));
      }
    }

    protected override void ApplyParameterInfo(DbParameter parameter, DataRow datarow, StatementType statementType, bool whereClause)
    {
      // A DataTypeName of NONE clears the type whatever ProviderType holds. An int ProviderType is
      // cast straight to SqliteStorageType. Otherwise the CLR DataType is mapped, and any
      // exception there clears the type; a DBNull DataType, for example, fails the cast to Type.
      SQLiteParameter parameterEditor = (SQLiteParameter)parameter;
      object typeValue = datarow["ProviderType"];
      if (string.Equals(datarow["DataTypeName"] as string, "NONE", StringComparison.InvariantCultureIgnoreCase))
      {
        parameterEditor.ClearSqliteType();
        return;
      }
      if (typeValue is int)
      {
        SqliteStorageType storageType = (SqliteStorageType)typeValue;
        parameterEditor.SetSqliteType(storageType);
      }
      else
      {
        try
        {
          typeValue = datarow["DataType"];
          parameterEditor.SetSqliteType(SqliteHelper.GetStorageType((Type)typeValue));
        }
        catch
        {
          parameterEditor.ClearSqliteType();
        }
      }
    }

    /// <summary>
    /// Every row's BaseCatalogName is blanked; GetFullTableName below treats an empty catalog as
    /// main.
    /// </summary>
    protected override DataTable FilterSchemaTable(DbCommand sourceCommand)
    {
      DataTable result = base.GetSchemaTable(sourceCommand);
      if (result != null)
      {
        foreach (DataRow row in result.Rows)
          row["BaseCatalogName"] = "";
      }
      return result;
    }
    
    /// <summary>
    /// Throws on null. When ParameterCheck is false, the parameters are cleared and the base
    /// parameters rebuilt; otherwise nothing changes.
    /// </summary>
    public static void ResetParameters(SQLiteDbCommand command)
    {
      if (command == null)
        throw new ArgumentNullException();

      if (!command.ParameterCheck)
      {
        command.GetParameters().Clear();
        command.InitializeBaseParameters();
      }
    }

    protected override bool IsValidQuote(string quote, bool isPrefix)
    {
      return quote == "\"";
    }

    protected override string GetParameterName(int parameterOrdinal)
    {
      // Ordinal 3 gives p3, and GetParameterPlaceholder turns that into :p3.
      return "p" + parameterOrdinal.ToString(CultureInfo.CurrentCulture);
    }

    protected override string GetParameterName(string parameterName)
    {
      // Both # and @ become underscores, so @id#2 turns into _id_2.
      return parameterName.Replace("#", "_").Replace("@", "_");
    }

    protected override string GetParameterPlaceholder(int parameterOrdinal)
    {
      return ":" + GetParameterName(parameterOrdinal);    
    }
    
    public override string QuoteIdentifier(string unquotedIdentifier)
    {
      Utils.CheckArgumentNull(unquotedIdentifier, "unquotedIdentifier");

      // The identifier is returned unchanged when it or either quote is empty.
      if (Utils.IsEmpty(QuotePrefix) || Utils.IsEmpty(QuoteSuffix) || Utils.IsEmpty(unquotedIdentifier))
        return unquotedIdentifier;

      StringBuilder quotedIdentifier = new StringBuilder();

      // Each dot-separated part is handled on its own, and a part that already starts with the
      // prefix and ends with the suffix is kept as is. With Quoted set, main.a"b becomes
      // "main"."a""b" because embedded quotes are doubled. With Quoted off, the parts are copied
      // unchanged.
      string[] fields = unquotedIdentifier.Split('.');
      for (int i = 0; i < fields.Length; i++)
      {
        string s = fields[i];
        if (s[0] != QuotePrefix[0] || s[s.Length - 1] != QuoteSuffix[0])
        {
          if (i > 0)
            quotedIdentifier.Append(".");
          if (Quoted)
            quotedIdentifier.Append(QuotePrefix + fields[i].Replace("\"", "\"\"") + QuoteSuffix);
          else
            quotedIdentifier.Append(fields[i]);
        }
        else
        {
          if (i > 0)
            quotedIdentifier.Append(".");
          quotedIdentifier.Append(s);
        }
      }
      return quotedIdentifier.ToString();
    }

    public override string UnquoteIdentifier(string quotedIdentifier)
    {
      Utils.CheckArgumentNull(quotedIdentifier, "quotedIdentifier");
      
      // Only with Quoted set: the value must be at least two characters long and wrapped in the
      // prefix and suffix, or an ArgumentException is thrown. The result strips one quote from
      // each end and collapses doubled quotes, so "a""b" yields a"b. The value is not split on
      // dots.
      if (Quoted)
      {
        if (quotedIdentifier.Length < 2 || !quotedIdentifier.StartsWith(QuotePrefix) || !quotedIdentifier.EndsWith(QuoteSuffix))
          throw new ArgumentException(Entry.PrefixMessage("IdentifierIsNotQuoted"));
        return quotedIdentifier.Substring(QuotePrefix.Length, quotedIdentifier.Length - QuotePrefix.Length - QuoteSuffix.Length).Replace("\"\"", "\"");
      }
      return quotedIdentifier;
    }

    /// <summary>
    /// These overloads hide the base versions and only cast the base result, so a command of
    /// another type throws InvalidCastException.
    /// </summary>
    public new SQLiteDbCommand GetInsertCommand()
    {
      return (SQLiteDbCommand)base.GetInsertCommand();
    }

    public new SQLiteDbCommand GetInsertCommand(bool useColumnsForParameterNames)
    {
      return (SQLiteDbCommand)base.GetInsertCommand(useColumnsForParameterNames);
    }

    public new SQLiteDbCommand GetInsertCommand(string[] fields, bool useColumnsForParameterNames)
    {
      return (SQLiteDbCommand)base.GetInsertCommand(fields, useColumnsForParameterNames);
    }

    public new SQLiteDbCommand GetRefreshCommand()
    {
      return (SQLiteDbCommand)base.GetRefreshCommand();
    }

    public new SQLiteDbCommand GetRefreshCommand(bool useColumnsForParameterNames)
    {
      return (SQLiteDbCommand)base.GetRefreshCommand(useColumnsForParameterNames);
    }

    public new SQLiteDbCommand GetRefreshCommand(string[] fields, bool useColumnsForParameterNames)
    {
      return (SQLiteDbCommand)base.GetRefreshCommand(fields, useColumnsForParameterNames);
    }

    public new SQLiteDbCommand GetUpdateCommand()
    {
      return (SQLiteDbCommand)base.GetUpdateCommand();
    }

    public new SQLiteDbCommand GetUpdateCommand(bool useColumnsForParameterNames)
    {
      return (SQLiteDbCommand)base.GetUpdateCommand(useColumnsForParameterNames);
    }

    public new SQLiteDbCommand GetUpdateCommand(string[] fields, bool useColumnsForParameterNames)
    {
      return (SQLiteDbCommand)base.GetUpdateCommand(fields, useColumnsForParameterNames);
    }

    public new SQLiteDbCommand GetDeleteCommand()
    {
      return (SQLiteDbCommand)base.GetDeleteCommand();
    }

    public new SQLiteDbCommand GetDeleteCommand(bool useColumnsForParameterNames)
    {
      return (SQLiteDbCommand)base.GetDeleteCommand(useColumnsForParameterNames);
    }

    protected override string GetFullTableName(DataRow schemaRow)
    {
      string catalogName = schemaRow["BaseCatalogName"] as string;
      // A null or empty catalog becomes main, and the schema part is passed as an empty string.
      return base.GetFullTableName(string.IsNullOrEmpty(catalogName) ? "main" : catalogName, "", (string)schemaRow["BaseTableName"]);
    }

    #region IDbCommandBuilder properties

    public SQLiteDataAdapter Adapter
    {
      get { return (SQLiteDataAdapter)base.DataAdapter; }
      set { base.DataAdapter = value; }
    }

    public string KeyColumns
    {
      get { return base.KeyFields; }
      set { base.KeyFields = value; }
    }

    public string UpdatingTableName
    {
      get { return base.UpdatingTable; }
      set { base.UpdatingTable = value; }
    }

    /// <include file='doc/SQLiteCommandBuilder.xml' path='doc/property[@name="UpdatingFields"]/*'/>
    public override string UpdatingFields
    {
      get
      {
        // The fields are stored as a list and read back joined with semicolons; an unset list
        // reads as empty.
        if (updatingFieldsList == null)
          return string.Empty;
        else
          return string.Join(";", updatingFieldsList);
      }
      set
      {
        // Assigning the current value does nothing. Any other value is split with the double quote
        // as the quote symbol, or clears the list when empty, and then the schema is refreshed.
        if (UpdatingFields != value)
        {
          if (Utils.IsEmpty(value))
            updatingFieldsList = null;
          else
            updatingFieldsList = Utils.SplitItems(value, QuoteSymbols);
          RefreshSchema();
        }
      }
    }

    protected override char[] QuoteSymbols
    {
      get
      {
        return new char[] { '"' };
      }
    }

    /// <include file='doc/SQLiteCommandBuilder.xml' path='doc/property[@name="SchemaSeparator"]/*'/>
    public override string SchemaSeparator
    {
      get
      {
        return ".";
      }
      set
      {
        // The separator is fixed at a dot, and every assignment throws, even one of a dot.
        throw new InvalidOperationException(Entry.PrefixMessage("SchemaSeparatorNotSupported"));
      }
    }

    /// <include file='doc/SQLiteCommandBuilder.xml' path='doc/property[@name="RefreshingFields"]/*'/>
    public override string RefreshingFields
    {
      get { return base.RefreshingFields; }
      set { base.RefreshingFields = value; }
    }
    
    #endregion IDbCommandBuilder properties

  }

}
