/*
 * The PostgreSQL form of the shared database manager. It supplies the PgSql provider factory, maps
 * Guid and Binary types to native PgSql types, and resolves table names the way PostgreSQL folds
 * unquoted identifiers. The schema defaults to "public" unless the connection string names an
 * initial schema.
 */
using System;
using System.CodeDom;
using System.CodeDom.Compiler;
using System.Data;
using System.Data.Common;
using System.Security.Cryptography;
using Devart.Common.Web.Providers;

namespace Devart.Data.PostgreSql.Web.Providers
{
  public class PgSqlDatabaseManager : DbDatabaseManager
  {
    public PgSqlDatabaseManager(string connectionString)
      : base(connectionString)
    {
    }

    protected override DbProviderFactory providerFactory
    {
      get { return PgSqlProviderFactory.Instance; }
    }

    public override object ReadField(IDataReader reader, int i, DbType dbType)
    {
      switch (dbType)
      {
        case DbType.Guid:
          // Guid columns are read through GetGuid to get a Guid back; every other type uses
          // GetValue.
          return reader.GetGuid(i);
        default:
          return reader.GetValue(i);
      }
    }

    protected override void ApplyParameterInfo(DbParameter parameter, DbType dbType,
      object value)
    {
      // The cast throws unless the parameter comes from the PgSql provider.
      var sqlParameter = (PgSqlParameter)parameter;

      switch (dbType)
      {
        case DbType.Binary:
          // Binary values are sent as PgSqlType.Text, not as bytea.
          sqlParameter.PgSqlType = PgSqlType.Text;
          break;
        case DbType.Guid:
          sqlParameter.PgSqlType = PgSqlType.Uuid;
          break;
        default:
          sqlParameter.DbType = dbType;
          break;
      }

      // A null value leaves the parameter's Value as it was, instead of setting it to null.
      if (value != null)
        sqlParameter.Value = value;
    }

    internal override DataTable GetColumns(string tableName)
    {
      // An unquoted name is lower-cased and then quoted, so "MyUsers" is looked up as the quoted
      // "myusers". A quoted name is used as it is.
      if (PgSqlUtils.IsQuoted(tableName))
        return base.GetColumns(tableName);
      else
        return base.GetColumns(PgSqlUtils.QuoteName(tableName.ToLower()));
    }

    internal override bool CheckTableExist(string tableName)
    {
      // Here the unquoted name is only lower-cased, not quoted.
      if (PgSqlUtils.IsQuoted(tableName))
        return base.CheckTableExist(tableName);
      else
        return base.CheckTableExist(tableName.ToLower());
    }

    public override string SchemaName
    {
      get
      {
        // The "initial schema" key of the connection string wins; when it is empty or absent,
        // "public" is used.
        string schemaName = this.stringBuilder["initial schema"] as string;
        if (!string.IsNullOrEmpty(schemaName))
          return schemaName;

        return "public";
      }
    }

  }

}
