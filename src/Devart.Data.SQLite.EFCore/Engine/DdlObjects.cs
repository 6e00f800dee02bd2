using System.Collections.Generic;

namespace Devart.Common.Entity
{
  // The schema objects a migration creates or changes, their names already quoted.
  internal class DbTable : IDbObjectIdentifier
  {
    /// <summary>
    /// The identifying names below are already quoted; the Unquoted ones are kept separately for
    /// comparisons and lookups.
    /// </summary>
    public string FullName { get; set; }
    public string SchemaName { get; set; }
    public string UnquotedSchemaName { get; set; }
    public string UnquotedObjectName { get; set; }
    /// <summary>
    /// Columns is created with the table and is never null. ForeignKeys and Indexes stay null until
    /// someone assigns them.
    /// </summary>
    public List<DbColumn> Columns { get; } = new List<DbColumn>();
    public DbPrimaryKey PrimaryKey { get; set; }
    public List<DbForeignKey> ForeignKeys { get; set; }
    public List<DbIndex> Indexes { get; set; }
  }

  internal class DbColumn
  {
    public string FullName { get; set; }
    /// <summary>
    /// Name is the same string as FullName, quotes included.
    /// </summary>
    public string Name { get { return FullName; } }
    public bool IsNullable { get; set; }
    public bool IsIdentity { get; set; }
    public bool IsTimestamp { get; set; }
    public bool IsComputed { get; set; }
    public string ServerType { get; set; }
    public string DefaultValue { get; set; }
  }

  internal class DbPrimaryKey
  {
    public string FullName { get; set; }
    public string TableName { get; set; }
    public List<string> Columns { get; set; } = new List<string>();
  }

  internal class DbForeignKey
  {
    public string FullName { get; set; }
    public string TableName { get; set; }
    public List<string> Columns { get; set; } = new List<string>();
    public string ReferencedTableName { get; set; }
    public List<string> ReferencedColumns { get; set; } = new List<string>();
    public Migrations.ForeignKeyAction OnDeleteAction { get; set; }
  }

  internal class DbIndex
  {
    public string FullName { get; set; }
    public string TableName { get; set; }
    public bool IsUnique { get; set; }
    public List<string> Columns { get; set; } = new List<string>();
  }

  internal class DbSequence
  {
    public string FullName { get; set; }
    public long StartValue { get; set; }
    public int IncrementBy { get; set; }
    public bool IsCyclic { get; set; }
    public long? MinValue { get; set; }
    public long? MaxValue { get; set; }
  }

  // Makes the schema objects of a provider.
  internal abstract class DbObjectFactory
  {
    public virtual DbTable CreateTable() { return new DbTable(); }
    public virtual DbColumn CreateColumn() { return new DbColumn(); }
    public virtual DbPrimaryKey CreatePrimaryKey() { return new DbPrimaryKey(); }
    public virtual DbForeignKey CreateForeignKey() { return new DbForeignKey(); }
    public virtual DbIndex CreateIndex() { return new DbIndex(); }
    public virtual DbSequence CreateSequence() { return new DbSequence(); }
  }

  // What the provider's DDL can express.
  internal abstract class SqlDdlVendor
  {
    public bool DatabaseSchemasSupported { get; protected set; }
    public bool ForeignKeysSupported { get; protected set; }
    public bool ForeignKeyAdditionSupported { get; protected set; }
    public bool ForeignKeyDeletionSupported { get; protected set; }
    public bool OnDeleteSupported { get; protected set; }
    public bool OnUpdateSupported { get; protected set; }
    public bool SchemaNameInForeignKeyTableSpecificationSupported { get; protected set; }
    public bool IndexWithoutSchemaUseTableSchema { get; protected set; }
    public bool SchemaNameInIndexTableSpecificationSupported { get; protected set; }
    public bool UseTableSchemaNameForCreateIndex { get; protected set; }
    public bool UseTableSchemaNameForDropIndex { get; protected set; }
    public bool AllowMultipleIdentity { get; protected set; }
    public bool AllowNonPkIdentity { get; protected set; }
    /// <summary>
    /// int.MaxValue means no limit until a provider lowers it. The index limit works the same way.
    /// </summary>
    public int ConstraintNameMaxLength { get; protected set; } = int.MaxValue;
    public int IndexNameMaxLength { get; protected set; } = int.MaxValue;
  }

  // The names of the current schema's objects as SQL strings.
  internal abstract class SchemaObjects
  {
    /// <summary>
    /// A subclass can clear this to leave the schema out of ToSqlQueryString even when one is
    /// given.
    /// </summary>
    protected bool useSchema = true;

    internal abstract string CurrentSchemaCommand { get; }

    public string ToSqlQueryString(string schema, string name)
    {
      // Each single quote is doubled inside the literal, so O'Brien becomes 'O''Brien'. A null
      // name throws.
      string quotedName = "'" + name.Replace("'", "''") + "'";
      // With schema "main" and name "t" the result is 'main'.'t'. A null or empty schema gives
      // just 't'.
      return useSchema && !string.IsNullOrEmpty(schema) ? "'" + schema.Replace("'", "''") + "'." + quotedName : quotedName;
    }
  }

  // Checks the identifiers of the actions against the provider's length limit.
  internal abstract class IdentifierLengthChecker : DbActionVisitor
  {
  }

  // The prefixes of the default names EF Core gives keys and indexes.
  internal static class DdlNames
  {
    public const string PkPrefix = "PK_";
    public const string FkPrefix = "FK_";
    public const string IndexPrefix = "IX_";
  }

  // Names of the migration history the code-first workarounds look at.
  internal static class CodeFirstUtils
  {
    public const string DboSchemaName = "dbo";
    public const string MigrationHistoryTableName = "__EFMigrationsHistory";
    /// <summary>
    /// The unquoted name is the same string as the quoted one.
    /// </summary>
    public const string MigrationHistoryUnquotedTableName = "__EFMigrationsHistory";
    /// <summary>
    /// Always true, so the history-table branches always run.
    /// </summary>
    public static bool IsMigrationHistoryBasedCodeFirst { get { return true; } }
  }
}
