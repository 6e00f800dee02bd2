using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Reflection;
using System.Text;
using Devart.Data.Linq.Mapping;

namespace Devart.Data.Linq.Engine
{
  // The provider's SQL statements builder (the base writes the statements of every server).
  public class SqlBuilder
  {
  }

  // What the runtime asks of a provider while it runs commands.
  public interface IProvider
  {
    int CommandTimeout { get; set; }
  }

  // Names of database objects made from the names of classes and members.
  public interface IProviderNamingUtils
  {
  }

  // Server data types for CLR types when a database is created from a model.
  public interface IBaseDataTypeGenerator
  {
  }

  // Reads column values of a result into CLR values.
  public interface IMaterializerHelper
  {
    MethodInfo GetReaderMethod(Type clrType);
  }

  // The reader method for each CLR type: a provider may give its own for some types.
  public abstract class MaterializerHelper : IMaterializerHelper
  {
    protected MaterializerHelper()
    {
    }

    public MethodInfo GetReaderMethod(Type clrType)
    {
      Type type = TypeHelpers.GetNonNullableType(clrType);
      return GetSpecificReaderMethod(type) ?? GetReaderMethod(type, Type.GetTypeCode(type));
    }

    protected virtual MethodInfo GetReaderMethod(Type clrType, TypeCode clrTypeCode)
    {
      string name = clrTypeCode == TypeCode.Single ? "GetFloat" : clrTypeCode == TypeCode.Object ? "GetValue" : "Get" + clrTypeCode;
      return typeof(IDataRecord).GetMethod(name, new[] { typeof(int) }) ?? typeof(IDataRecord).GetMethod("GetValue");
    }

    protected virtual MethodInfo GetSpecificReaderMethod(Type clrType)
    {
      return null;
    }
  }

  public enum ObjectState { Unchanged, PendingInsert, PendingUpdate, PendingDelete }

  // Key values made by the runtime (not by the server) for new rows.
  public interface IKeyGeneratorManager
  {
  }

  // A parameter of an insert, update or delete command: the member it writes or compares.
  public class SubmitCommandParameter
  {
    public SubmitCommandParameter(MetaDataMember member, string name)
    {
      MetaDataMember = member;
      Name = name;
    }

    public MetaDataMember MetaDataMember { get; private set; }
    public string Name { get; private set; }
  }

  public interface ISubmitCommandBuilder
  {
    void BuildAutoSyncWhereStatement(StringBuilder sqlText, ObjectState updateState, IEnumerable<SubmitCommandParameter> keyParameters, IDictionary<int, SubmitCommandParameter> keyNullableParameters);
  }

  // Writes the commands that save the changed objects.
  public class SubmitCommandBuilder : ISubmitCommandBuilder
  {
    protected readonly IProvider provider;
    protected readonly DataSourceInfo info;
    protected readonly IKeyGeneratorManager keyGeneratorManager;

    public SubmitCommandBuilder(IProvider provider, DataSourceInfo info, IKeyGeneratorManager keyGeneratorManager)
    {
      this.provider = provider;
      this.info = info;
      this.keyGeneratorManager = keyGeneratorManager;
    }

    // The WHERE clause that reads back the saved row: by its key.
    public virtual void BuildAutoSyncWhereStatement(StringBuilder sqlText, ObjectState updateState, IEnumerable<SubmitCommandParameter> keyParameters, IDictionary<int, SubmitCommandParameter> keyNullableParameters)
    {
      BuildUpdateWhereStatement(sqlText, keyParameters, keyNullableParameters);
    }

    // WHERE key1 = :p1 AND ...; a key that may be null compares with IS NULL when its parameter is listed as null.
    public virtual void BuildUpdateWhereStatement(StringBuilder sqlText, IEnumerable<SubmitCommandParameter> keyParameters, IDictionary<int, SubmitCommandParameter> keyNullableParameters)
    {
      sqlText.Append(" WHERE ");
      int index = 0;
      foreach (SubmitCommandParameter parameter in keyParameters)
      {
        if (index > 0)
          sqlText.Append(" AND ");
        sqlText.Append(info.QuoteIdentifier(parameter.MetaDataMember.MappedName));
        if (keyNullableParameters != null && keyNullableParameters.ContainsKey(index))
          sqlText.Append(" IS NULL");
        else
          sqlText.Append(" = ").Append(info.ParameterPrefix).Append(parameter.Name);
        index++;
      }
    }
  }

  // A foreign key of a table made from an association.
  public class ForeignKey
  {
    public ForeignKey(MetaTable table, IList<MetaDataMember> columns, MetaTable referencedTable, IList<string> referencedColumns)
    {
      Table = table;
      Columns = columns;
      ReferencedTable = referencedTable;
      ReferencedColumns = referencedColumns;
    }

    public MetaTable Table { get; private set; }
    public IList<MetaDataMember> Columns { get; private set; }
    public MetaTable ReferencedTable { get; private set; }
    public IList<string> ReferencedColumns { get; private set; }
  }

  // Writes the DDL that creates the tables of a model: CREATE TABLE with columns and key, then the foreign keys.
  public class SqlSchemaBuilder
  {
    protected readonly SqlFactory sqlFactory;

    public SqlSchemaBuilder(SqlFactory sqlFactory)
    {
      this.sqlFactory = sqlFactory;
    }

    public static string GetTableName(MetaTable table)
    {
      return table.TableName;
    }

    protected virtual string QuoteIfRequired(string name)
    {
      return name;
    }

    protected virtual string UnquoteIfRequired(string name)
    {
      return name;
    }

    protected virtual string[] SplitName(string name)
    {
      return name.Split('.');
    }

    protected virtual string GetCreateTableText(MetaTable table, List<MetaDataMember> columns, List<MetaDataMember> primaryKeyColumns, List<ForeignKey> foreignKeys)
    {
      StringBuilder sb = new StringBuilder();
      sb.Append("CREATE TABLE ").Append(GetTableName(table)).AppendLine(" (");
      sb.Append(string.Join("," + Environment.NewLine, columns.Select(c => "   " + GetColumnDefinition(c))));
      if (primaryKeyColumns.Count > 0)
        sb.AppendLine(",").Append("   PRIMARY KEY (").Append(string.Join(", ", primaryKeyColumns.Select(c => QuoteIfRequired(c.MappedName)))).Append(')');
      sb.AppendLine().Append(')');
      return sb.ToString();
    }

    protected virtual string GetColumnDefinition(MetaDataMember member)
    {
      StringBuilder sb = new StringBuilder(QuoteIfRequired(member.MappedName));
      if (!string.IsNullOrEmpty(member.DbType))
        sb.Append(' ').Append(member.DbType);
      if (!member.CanBeNull && (member.DbType == null || member.DbType.IndexOf("NOT NULL", StringComparison.OrdinalIgnoreCase) < 0))
        sb.Append(" NOT NULL");
      return sb.ToString();
    }

    protected string GetForeignKeyName(ForeignKey foreignKey, int index)
    {
      return QuoteIfRequired("FK_" + UnquoteIfRequired(SplitName(GetTableName(foreignKey.Table)).Last()) + "_" + (index + 1));
    }

    protected string GetForeignKeyDefinition(ForeignKey foreignKey, int index)
    {
      return "CONSTRAINT " + GetForeignKeyName(foreignKey, index) + " FOREIGN KEY (" + string.Join(", ", foreignKey.Columns.Select(c => QuoteIfRequired(c.MappedName))) +
        ") REFERENCES " + GetTableName(foreignKey.ReferencedTable) + " (" + string.Join(", ", foreignKey.ReferencedColumns.Select(QuoteIfRequired)) + ")";
    }

    protected virtual string[] GetAddForeignKeysText(MetaTable table, List<ForeignKey> foreignKeys)
    {
      return foreignKeys.Select((fk, i) => "ALTER TABLE " + GetTableName(table) + " ADD " + GetForeignKeyDefinition(fk, i)).ToArray();
    }

    protected virtual string[] GetDropForeignKeysText(MetaTable table, List<ForeignKey> foreignKeys)
    {
      return foreignKeys.Select((fk, i) => "ALTER TABLE " + GetTableName(table) + " DROP CONSTRAINT " + GetForeignKeyName(fk, i)).ToArray();
    }

    // The scripts that drop the foreign keys of the ignored association members' tables.
    protected virtual void DropForeignKeys(List<string> scripts, List<MetaDataMember> ignoredMembers)
    {
    }

    // The associations of the members, by the table of each.
    protected Dictionary<MetaTable, List<MetaAssociation>> ExtractAssociations(List<MetaDataMember> members)
    {
      return members.Where(m => m.IsAssociation).GroupBy(m => m.Table).ToDictionary(g => g.Key, g => g.Select(m => m.Association).ToList());
    }
  }
}
