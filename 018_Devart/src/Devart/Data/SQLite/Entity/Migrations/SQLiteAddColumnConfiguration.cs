/*
 * Holds the collation settings for a column added by a migration and builds them from the
 * migration operation. For an AddColumnOperation whose CLR type is string, the defaults come from
 * the provider's global DatabaseScript column settings. Every other operation starts with the enum
 * default and a null name. If the operation carries no arguments, these starting values are
 * returned as they are; otherwise the Collation argument, when present, replaces the collation,
 * and the custom name is re-read through GetStringArgument with the current name passed in.
 */
using Devart.Common.Entity.Migrations;
using Microsoft.EntityFrameworkCore.Migrations.Operations;
using Devart.Data.SQLite.Entity.Configuration;

namespace Devart.Data.SQLite.Entity.Migrations
{
  internal class SQLiteAddColumnConfiguration : OperationConfiguration
  {
    public SQLiteAddColumnConfiguration()
    {
    }

    private SQLiteAddColumnConfiguration(SQLiteCollation collation)
    {
      Collation = collation;
    }

    private SQLiteCollation _collation;
    public SQLiteCollation Collation
    {
      get { return _collation; }
      set { _collation = value; }
    }

    private string _customCollationName;
    public string CustomCollationName
    {
      get { return _customCollationName; }
      set { _customCollationName = value; }
    }
  }
  internal static class SQLiteAddColumnConfigurationDeserializer
  {
    internal static SQLiteAddColumnConfiguration ReadArguments(MigrationOperation operation)
    {
      SQLiteAddColumnConfiguration configuration = new SQLiteAddColumnConfiguration();
      if (operation is AddColumnOperation && ((AddColumnOperation)operation).ClrType == typeof(string))
      {
        configuration.Collation = SQLiteEntityProviderConfig.Instance.DatabaseScript.Column.StringColumnCollation;
        configuration.CustomCollationName = SQLiteEntityProviderConfig.Instance.DatabaseScript.Column.StringColumnCustomCollationName;
      }

      if (!operation.HasArguments())
        return configuration;

      configuration.Collation = ReadCollation(operation, configuration.Collation);
      configuration.CustomCollationName = operation.GetStringArgument("CustomCollation", configuration.CustomCollationName);

      return configuration;
    }

    /// <summary>
    /// The current value is returned unless a Collation argument exists, in which case the stored
    /// object is cast to SQLiteCollation and must hold that enum type.
    /// </summary>
    private static SQLiteCollation ReadCollation(MigrationOperation operation, SQLiteCollation currentValue)
    {
      if (!operation.ArgumentExists("Collation"))
        return currentValue;
      return (SQLiteCollation)operation.GetArgumentValue("Collation");
    }
  }
}
