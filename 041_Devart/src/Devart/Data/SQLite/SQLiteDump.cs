using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Design.Serialization;
using System.Data;
using System.Data.Common;
using System.IO;
using System.Text;
using Devart.Common;
using Devart.Common;

namespace Devart.Data.SQLite
{
  [Designer("Devart.Data.SQLite.Design.SQLiteDumpDesigner, Devart.Data.SQLite.Design")]
  [ResourceKey("DbDump_Description")]
  [ToolboxItem(true)]
  [DesignerSerializer("Devart.Data.SQLite.Design.SQLiteDumpSerializer, Devart.Data.SQLite.Design", "System.ComponentModel.Design.Serialization.CodeDomSerializer, System.Design")]
  [DesignTimeVisibleAttribute(true)]
  internal class SQLiteDump : Devart.Common.DbDump
  {
    /// <summary>
    /// Bit flags choosing which object kinds are written (Tables, Views, Indexes, Triggers); a
    /// value of zero makes WriteDumpBody write nothing at all.
    /// </summary>
    private DumpOptions FSchemaType;
    private string FSchema = "main";

    #region Constructors

    /// <summary>
    /// Initializes a new instance of the <see cref="T:Devart.Data.SQLite.SQLiteDump"/> class.
    /// </summary>
    public SQLiteDump() : base()
    {
      // By default only tables are dumped; views, indexes and triggers need their flags added
      // through SetDumpOptions.
      FSchemaType = DumpOptions.Tables;
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="T:Devart.Data.SQLite.SQLiteDump"/> class with a specified connection
    /// </summary>
    public SQLiteDump(SQLiteConnection connection)
      : this()
    {
      if (connection == null)
        throw new ArgumentNullException("connection");

      SetSourceConnection(connection);
    }

    #endregion

    #region Properties

    /// <summary>
    /// Gets the connection used to connect to the database.
    /// </summary>
    public SQLiteConnection GetSourceConnection()
    {
      return (SQLiteConnection)base.Connection;
    }

    /// <summary>
    /// Sets the connection used to connect to the database.
    /// </summary>
    public void SetSourceConnection(SQLiteConnection value)
    {
      base.Connection = value;
    }

    /// <summary>
    /// Gets the name of the schema that will be copied.
    /// </summary>
    public string GetDatabaseName()
    {
      return FSchema;
    }

    /// <summary>
    /// Sets the name of the schema that will be copied.
    /// </summary>
    public void SetDatabaseName(string value)
    {
      // null is stored as an empty string, which WriteDumpBody reads as all schemas, not as the
      // default main.
      if (value == null)
      {
        FSchema = string.Empty;
        return;
      }

      FSchema = value;
    }

    /// <summary>
    /// Specifies a string of list of tables to dump. Each table must be separated from next one by comma
    /// <example>
    ///  SQLiteDump.Tables = "Table1, Table2"
    /// </example>
    /// </summary>
    public override string Tables
    {
      get { return base.Tables; }
      set { base.Tables = value; }
    }

    /// <summary>
    /// Specifies a text of backup.
    /// </summary>
    public override string DumpText
    {
      get { return base.DumpText; }
      set { base.DumpText = value; }
    }

    /// <summary>
    /// Gets the set of objects that will be processed by the dump.
    /// </summary>
    public DumpOptions GetDumpOptions()
    {
      return FSchemaType;
    }

    /// <summary>
    /// Sets the set of objects that will be processed by the dump.
    /// </summary>
    public void SetDumpOptions(DumpOptions value)
    {
      FSchemaType = value;
    }

    #endregion

    #region Overrides

    protected override Encoding DefaultEncoding
    {
      get
      {
        // A Unicode connection gets code page 1200 output; a non-Unicode or missing connection
        // falls back to Encoding.Default.
        if (GetSourceConnection() != null && GetSourceConnection().IsUnicode)
          return Encoding.GetEncoding(1200);

        return Encoding.Default;
      }
    }

    /// <summary>
    /// Creates dump of the database. 
    /// </summary>
    /// <param name="textWriter">TextWriter</param>
    protected override void WriteDumpBody(TextWriter textWriter)
    {
      CheckConnection();

      // With no option bits set, the method returns before anything is written, header included.
      if (GetDumpOptions() == 0)
        return;

      if (GenerateHeader)
        DumpHeader(textWriter);

      string[] FSchemaList;
      // An empty schema name means all databases of the connection, including main and any
      // attached ones.
      if (String.IsNullOrEmpty(FSchema))
        FSchemaList = GetSchemaNames();
      else
        FSchemaList = new string[] { FSchema };

      ArrayList attachedSchemas = new ArrayList();
      // Entries keep their quoting here, and DumpIndex and DumpTrigger later match index and
      // trigger tables against these exact strings.
      List<string> innerTableList = new List<string>();
      // The tables of every listed schema are collected, each qualified with its schema name.
      if (InnerTables.Count == 0)
      {
        foreach (string schema in FSchemaList)
          foreach (string table in GetTables(schema))
            innerTableList.Add((QuoteIdentifier ? SqliteHelper.QuoteString(schema) : SqliteHelper.QuoteIdentifier(schema)) + "." + table);
      }
      else
      {
        // Names from InnerTables are used as given, so a 'schema.table' entry keeps its prefix.
        foreach (string name in InnerTables)
          innerTableList.Add(name);

        // Only with QuoteIdentifier on are user names re-quoted, split at dots; for example
        // main.T1 becomes QuoteString(main) + "." + QuoteString(T1), and any part after the second
        // one is dropped.
        if (QuoteIdentifier)
        {
          for (int i = 0; i < innerTableList.Count; i++)
          {
            string[] names = innerTableList[i].Split(new char[] { '.' });
            if (names.Length <= 1)
              innerTableList[i] = SqliteHelper.QuoteString(innerTableList[i]);
            else
              innerTableList[i] = SqliteHelper.QuoteString(names[0]) + "." + SqliteHelper.QuoteString(names[1]);
          }
        }
      }

      if ((GetDumpOptions() & DumpOptions.Tables) == DumpOptions.Tables)
      {
        for (int i = 0; i < innerTableList.Count; i++)
        {
          string tableName = innerTableList[i];
          // Empty entries are skipped.
          if (tableName == string.Empty)
            continue;

          string[] tableNameParts = tableName.Split(new char[] { '.' });
          string schemaName;
          // A name with no dot takes the schema from FSchema; with a dot, the prefix becomes the
          // schema once unquoted.
          if (tableNameParts.Length <= 1)
            schemaName = FSchema;
          else
          {
            schemaName = SqliteHelper.UnquoteIdentifier(tableNameParts[0]);
            tableName = tableNameParts[1];
          }
          tableName = SqliteHelper.UnquoteIdentifier(tableName);

          // An unqualified name dumped in all-schemas mode, where FSchema is empty, falls back to
          // main.
          if (SqliteHelper.IsNullOrEmpty(schemaName))
            schemaName = "main";

          if (BackupSchema)
          {
            // ATTACH is emitted once per schema, before its first table, so later statements can
            // refer to it. With IncludeDrop set, a DETACH is written before it.
            if (!attachedSchemas.Contains(schemaName))
            {
              attachedSchemas.Add(schemaName);
              DumpSchemaAttachment(schemaName, textWriter);
            }

            // Structure is written before data, so the INSERTs that follow target a table the
            // script has already created.
            DumpTableStructure(schemaName, tableName, textWriter);
            textWriter.Write('\n');
          }
          // Data may be written without structure when BackupSchema is off.
          if (BackupData)
            DumpTableData(schemaName, tableName, textWriter);
        }
      }

      // Views, indexes and triggers come only after every table and only with BackupSchema; views
      // are taken from every listed schema, but indexes and triggers are filtered by the table
      // list.
      if (BackupSchema && (GetDumpOptions() & DumpOptions.Views) == DumpOptions.Views)
        DumpView(textWriter, FSchemaList);

      if (BackupSchema && (GetDumpOptions() & DumpOptions.Indexes) == DumpOptions.Indexes)
        DumpIndex(textWriter, FSchemaList, innerTableList);

      if (BackupSchema && (GetDumpOptions() & DumpOptions.Triggers) == DumpOptions.Triggers)
        DumpTrigger(textWriter, FSchemaList, innerTableList);
    }

    /// <summary>
    /// Copies the stored CREATE VIEW text of each view in each schema, with an optional DROP VIEW
    /// IF EXISTS before it.
    /// </summary>
    private void DumpView(TextWriter textWriter, string[] schemaNames)
    {
      foreach (string schemaName in schemaNames)
      {
        using (SQLiteDbCommand command = new SQLiteDbCommand("", GetSourceConnection()))
        {
          // LIKE with no wildcard compares the type case-insensitively, and NOT LIKE 'sqlite_%'
          // drops SQLite's own internal objects.
          command.CommandText =
            "SELECT tbl_name, sql FROM " + QuoteSchemaName(schemaName) + ".sqlite_master " +
            "WHERE [type] LIKE 'view' " +
              "AND tbl_name NOT LIKE 'sqlite_%'";

          using (SQLiteDataReader reader = command.ExecuteDataReader())
          {
            while (reader.Read())
            {
              string objectName = reader.GetString(0);
              if (IncludeDrop)
              {
                textWriter.Write("DROP VIEW IF EXISTS ");
                if (QuoteIdentifier)
                  textWriter.Write(SqliteHelper.QuoteString(schemaName) + "." + SqliteHelper.QuoteString(objectName));
                else
                  textWriter.Write(SqliteHelper.QuoteIdentifier(schemaName) + "." + SqliteHelper.QuoteIdentifier(objectName));
                textWriter.Write(";\n");
              }
              // The sql column holds the original CREATE text, written unchanged and ended with a
              // semicolon plus a blank line.
              textWriter.Write(reader.GetString(1));
              textWriter.Write(";\n");
              textWriter.Write("\n");
            }
          }
        }
      }
    }

    /// <summary>
    /// Writes the CREATE INDEX text for indexes on dumped tables; sql IS NOT NULL leaves out the
    /// automatic indexes SQLite keeps for UNIQUE and PRIMARY KEY constraints, which have no stored
    /// text.
    /// </summary>
    private void DumpIndex(TextWriter textWriter, string[] schemaNames, List<string> innerTableList)
    {
      foreach (string schemaName in schemaNames)
      {
        using (SQLiteDbCommand command = new SQLiteDbCommand("", GetSourceConnection()))
        {
          command.CommandText =
            "SELECT name, tbl_name, sql FROM " + QuoteSchemaName(schemaName) + ".sqlite_master " +
            "WHERE [type] LIKE 'index' " +
              "AND tbl_name NOT LIKE 'sqlite_%' " +
              "AND sql IS NOT NULL";

          using (SQLiteDataReader reader = command.ExecuteDataReader())
          {
            while (reader.Read())
            {
              string objectName = reader.GetString(0);
              string tableName = reader.GetString(1);
              // Tries four spellings: bare, double-quoted, schema.table and fully double-quoted;
              // an index on T1 in main matches the entries main.T1 or "main"."T1", while a list
              // entry spelled any other way does not select it.
              if (innerTableList.Contains(tableName) ||
                  innerTableList.Contains("\"" + tableName + "\"") ||
                  innerTableList.Contains(schemaName + "." + tableName) ||
                  innerTableList.Contains("\"" + schemaName + "\".\"" + tableName + "\""))
              {
                if (IncludeDrop)
                {
                  textWriter.Write("DROP INDEX IF EXISTS ");
                  if (QuoteIdentifier)
                    textWriter.Write(SqliteHelper.QuoteString(schemaName) + "." + SqliteHelper.QuoteString(objectName));
                  else
                    textWriter.Write(SqliteHelper.QuoteIdentifier(schemaName) + "." + SqliteHelper.QuoteIdentifier(objectName));
                  textWriter.Write(";\n");
                }
                textWriter.Write(reader.GetString(2));
                textWriter.Write(";\n");
                textWriter.Write("\n");
              }
            }
          }
        }
      }
    }

    /// <summary>
    /// Same table filtering as DumpIndex, applied to triggers; here rows are not filtered on sql IS
    /// NOT NULL.
    /// </summary>
    private void DumpTrigger(TextWriter textWriter, string[] schemaNames, List<string> innerTableList)
    {
      foreach (string schemaName in schemaNames)
      {
        using (SQLiteDbCommand command = new SQLiteDbCommand("", GetSourceConnection()))
        {
          command.CommandText =
            "SELECT name, tbl_name, sql FROM " + QuoteSchemaName(schemaName) + ".sqlite_master " +
            "WHERE [type] LIKE 'trigger' " +
            "AND tbl_name NOT LIKE 'sqlite_%'";

          using (SQLiteDataReader reader = command.ExecuteDataReader())
          {
            while (reader.Read())
            {
              string objectName = reader.GetString(0);
              string tableName = reader.GetString(1);
              if (innerTableList.Contains(tableName) ||
                  innerTableList.Contains("\"" + tableName + "\"") ||
                  innerTableList.Contains(schemaName + "." + tableName) ||
                  innerTableList.Contains("\"" + schemaName + "\".\"" + tableName + "\""))
              {
                if (IncludeDrop)
                {
                  textWriter.Write("DROP TRIGGER IF EXISTS ");
                  if (QuoteIdentifier)
                    textWriter.Write(SqliteHelper.QuoteString(schemaName) + "." + SqliteHelper.QuoteString(objectName));
                  else
                    textWriter.Write(SqliteHelper.QuoteIdentifier(schemaName) + "." + SqliteHelper.QuoteIdentifier(objectName));
                  textWriter.Write(";\n");
                }
                textWriter.Write(reader.GetString(2));
                textWriter.Write(";\n");
                textWriter.Write("\n");
              }
            }
          }
        }
      }
    }

    /// <summary>
    /// Runs the parsed SELECT and writes its rows as INSERTs into the statement's first table; a
    /// query that names more than one table raises InvalidOperationException before anything runs.
    /// </summary>
    protected override void WriteQueryDump(TextWriter textWriter, string selectSQL)
    {
      CheckConnection();

      SqliteSelectStatement SelectParser;
      SelectParser = SqliteSelectStatement.Parse(selectSQL, ParserBehavior.All);

      if (SelectParser.Tables.Count > 1)
        throw new InvalidOperationException(ResourceStrings.GetString("QueryShouldSelectDataFromOneTable"));

      // The command text is the parser's regenerated SQL, not selectSQL itself.
      using (SQLiteDataReader SelectReader = new SQLiteDbCommand(SelectParser.ToString(), GetSourceConnection()).ExecuteDataReader())
      {
        DumpTableData(SelectReader, SelectParser.Tables[0].Schema, SelectParser.Tables[0].Name, textWriter);
      }
    }

    /// <summary>
    /// Replays script text statement by statement through SQLiteScript on this dump's connection,
    /// disposing the script afterwards.
    /// </summary>
    protected override void ExecuteScript(TextReader textReader)
    {
      CheckConnection();

      using (SQLiteScript script = new SQLiteScript())
      {
        script.SetScriptConnection(GetSourceConnection());
        script.Open(textReader);
        script.Execute();
      }
    }

    /// <summary>
    /// Returns the output size so far: characters for a StringWriter, the byte length of the
    /// underlying stream for a StreamWriter (cast to int), and 0 for any other writer.
    /// </summary>
    private int GetLength(TextWriter writer)
    {
      if (writer is StringWriter)
        return ((StringWriter)writer).GetStringBuilder().Length;
      else if (writer is StreamWriter)
        return (int)((StreamWriter)writer).BaseStream.Length;

      return 0;
    }

    #endregion

    #region Private methods

    private static string QuoteSchemaName(string schemaName)
    {
      // Wraps the name in double quotes and doubles the quotes inside it; for example my"db
      // becomes "my""db", so it is read as one identifier before .sqlite_master.
      return "\"" + schemaName.Replace("\"", "\"\"") + "\"";
    }

    private string[] GetSchemaNames()
    {
      ArrayList schemaNameList = new ArrayList();
      SQLiteDataReader reader;
      using (SQLiteDbCommand command = GetSourceConnection().CreateSQLiteCommand())
      {
        // Each row is one database of the connection; column 1 is its name, such as main, temp or
        // an attached alias.
        command.CommandText = "PRAGMA database_list";
        reader = command.ExecuteDataReader();
        while (reader.Read())
          schemaNameList.Add(reader.GetString(1));
        reader.Close();
      }

      string[] strList = new string[schemaNameList.Count];
      schemaNameList.CopyTo(strList, 0);
      return strList;
    }

    /// <summary>
    /// Lists one schema's user tables from sqlite_master, each name quoted by the same
    /// QuoteIdentifier rule that WriteDumpBody later splits and unquotes.
    /// </summary>
    private List<string> GetTables(string schemaName)
    {
      string fullName;
      List<string> tables = new List<string>();
      using (SQLiteDbCommand command = GetSourceConnection().CreateSQLiteCommand())
      {
        command.CommandText =
          "SELECT tbl_name FROM " + QuoteSchemaName(schemaName) + ".sqlite_master " +
          "WHERE [type] LIKE 'table' " +
            "AND tbl_name NOT LIKE 'sqlite_%'";
        using (SQLiteDataReader tableReader = command.ExecuteDataReader())
        {
          while (tableReader.Read())
          {
            fullName =
              QuoteIdentifier ?
                SqliteHelper.QuoteString(tableReader.GetString(0)) :
                SqliteHelper.QuoteIdentifier(tableReader.GetString(0));

            tables.Add(fullName);
          }
        }
      }
      return tables;
    }

    private void DumpSchemaAttachment(string schemaName, TextWriter textWriter)
    {
      // main needs no ATTACH; other schemas take their file path from the Description column of
      // the catalogs collection.
      if (String.Compare(schemaName, "main", true) == 0)
        return;

      DataTable dataTable = GetSourceConnection().GetSchema("catalogs", new string[] { schemaName });
      string path = null;
      if (dataTable.Rows.Count == 1)
        path = dataTable.Rows[0]["Description"] as string;

      // DETACH is written with IncludeDrop even when no path is found, while ATTACH needs a
      // non-empty path from exactly one catalog row.
      if (IncludeDrop)
      {
        textWriter.Write("DETACH DATABASE ");
        if (QuoteIdentifier)
          textWriter.Write(SqliteHelper.QuoteString(schemaName));
        else
          textWriter.Write(SqliteHelper.QuoteIdentifier(schemaName));
        textWriter.Write(";\n");
      }

      if (!SqliteHelper.IsNullOrEmpty(path))
      {
        textWriter.Write("ATTACH DATABASE \"" + path + "\" AS ");
        if (QuoteIdentifier)
          textWriter.Write(SqliteHelper.QuoteString(schemaName));
        else
          textWriter.Write(SqliteHelper.QuoteIdentifier(schemaName));
        textWriter.Write(";\n");
      }
    }

    private void DumpTableStructure(string schemaName, string tableName, TextWriter textWriter)
    {
      // A table that is not found as exactly one row in the tables collection is skipped, with
      // neither DROP nor CREATE written.
      DataTable dataTable = GetSourceConnection().GetSchema("tables", new string[] { schemaName, tableName });
      if (dataTable.Rows.Count != 1)
        return;

      if (IncludeDrop)
      {
        textWriter.Write("DROP TABLE IF EXISTS ");
        if (QuoteIdentifier)
          textWriter.Write(SqliteHelper.QuoteString(schemaName) + "." + SqliteHelper.QuoteString(tableName));
        else
          textWriter.Write(SqliteHelper.QuoteIdentifier(schemaName) + "." + SqliteHelper.QuoteIdentifier(tableName));
        textWriter.Write(";\n");
      }

      // The SQL column supplies the stored CREATE TABLE text.
      textWriter.Write(dataTable.Rows[0]["SQL"]);
      textWriter.Write(";\n");
    }

    /// <summary>
    /// Reads the whole table through a TableDirect command with KeyInfo behaviour and leaves row
    /// formatting to the reader overload; a blank line follows only if at least one row was
    /// written.
    /// </summary>
    private void DumpTableData(string schemaName, string tableName, TextWriter textWriter)
    {
      SQLiteDataReader reader = null;
      SQLiteDbCommand command = GetSourceConnection().CreateSQLiteCommand();
      command.CommandType = CommandType.TableDirect;

      if (QuoteIdentifier)
        command.CommandText = SqliteHelper.QuoteString(schemaName) + "." + SqliteHelper.QuoteString(tableName);
      else
        command.CommandText = SqliteHelper.QuoteIdentifier(schemaName) + "." + SqliteHelper.QuoteIdentifier(tableName);

      try
      {
        reader = command.ExecuteReader(CommandBehavior.KeyInfo);
        if (DumpTableData(reader, schemaName, tableName, textWriter) > 0)
          textWriter.Write("\n");
      }
      finally
      {
        // The reader is closed even when formatting a row throws.
        if (reader != null) reader.Close();
      }
    }

    /// <summary>
    /// Turns each row of the reader into one INSERT INTO ... VALUES (...) line and returns how many
    /// rows were written; a single StringBuilder is cleared and reused for every row.
    /// </summary>
    private long DumpTableData(SQLiteDataReader reader, string schemaName, string tableName, TextWriter textWriter)
    {
      long rowCount = 0;
      StringBuilder insertBuilder = new StringBuilder();
      while (reader.Read())
      {
        rowCount++;
        insertBuilder.Remove(0, insertBuilder.Length);
        insertBuilder.Append("INSERT INTO ");

        // With an empty schema, as WriteQueryDump may pass from the parser, only the table name is
        // written, always through QuoteIdentifier.
        if (!Utils.IsEmpty(schemaName))
          if (base.QuoteIdentifier)
            insertBuilder.Append(SqliteHelper.QuoteString(schemaName) + "." + SqliteHelper.QuoteString(tableName));
          else
            insertBuilder.Append(SqliteHelper.QuoteIdentifier(schemaName) + "." + SqliteHelper.QuoteIdentifier(tableName));
        else
          insertBuilder.Append(SqliteHelper.QuoteIdentifier(tableName));

        insertBuilder.Append(" VALUES (");

        for (int j = 0; j < reader.FieldCount; j++)
        {
          DbType type = reader.GetDbType(j);
          string text;
          // NULL columns become the literal NULL; other values are formatted by
          // SqliteTypeConverter according to the column's DbType.
          if (reader.IsDBNull(j))
            text = "NULL";
          else
            text = SqliteTypeConverter.FormatSqlLiteral(GetSourceConnection(), type, reader.GetValue(j));

          insertBuilder.Append(text).Append(", ");
        }
        // Removes the ", " after the last value; values 1 and 'a' give VALUES (1, 'a').
        insertBuilder.Remove(insertBuilder.Length - 2, 2);
        insertBuilder.Append(");\n");

        textWriter.Write(insertBuilder.ToString());
      }
      return rowCount;
    }

    /// <summary>
    /// Writes SQL line comments naming the driver, the server version, the current local time and
    /// the data source.
    /// </summary>
    private void DumpHeader(TextWriter textWriter)
    {
      string header =
          "-- " + "dotConnect for SQLite" + " " + "5.5.649.0" + "\n" +
          "-- Server version: " + GetSourceConnection().ServerVersion + "\n" +
          "-- Script date " + System.DateTime.Now + "\n" +
          "-- Database: " + GetSourceConnection().GetDataSource() + "\n";
      textWriter.Write(header);
    }

    #endregion
  }
}
