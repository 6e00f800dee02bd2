/*
 * Gives each EF add/drop or create/drop migration operation a way to be viewed as its shared base
 * type (index, primary key or foreign key operation), and names the kinds of migration operation
 * in an enumeration.
 */
namespace Devart.Common.Entity.Migrations
{
  using System.Linq.Expressions;
  using CoreMigration = System.Data.Entity.Migrations;

  internal static class MigrationOperationExtensions
  {
    /// <summary>
    /// Each overload returns the same instance through an implicit reference conversion, so no copy
    /// is made. Code written once against the base operation type can then serve both the create
    /// and the drop variant.
    /// </summary>
    public static CoreMigration.Model.IndexOperation AsIndexOperation(this CoreMigration.Model.CreateIndexOperation index)
    {
      return index;
    }
    public static CoreMigration.Model.IndexOperation AsIndexOperation(this CoreMigration.Model.DropIndexOperation index)
    {
      return index;
    }
    public static CoreMigration.Model.PrimaryKeyOperation AsPrimaryKeyOperation(this CoreMigration.Model.AddPrimaryKeyOperation p)
    {
      return p;
    }
    public static CoreMigration.Model.PrimaryKeyOperation AsPrimaryKeyOperation(this CoreMigration.Model.DropPrimaryKeyOperation p)
    {
      return p;
    }
    public static CoreMigration.Model.ForeignKeyOperation AsForeignKeyOperation(this CoreMigration.Model.AddForeignKeyOperation f)
    {
      return f;
    }
    public static CoreMigration.Model.ForeignKeyOperation AsForeignKeyOperation(this CoreMigration.Model.DropForeignKeyOperation f)
    {
      return f;
    }
  }

  [System.Reflection.Obfuscation]
  internal enum OperationKind
  {
    /// <summary>
    /// Members take the default values zero upward in declaration order, so CreateTableOperation is
    /// 0 and InsertHistoryOperation is 16.
    /// </summary>
    CreateTableOperation,
    DropTableOperation,
    MoveTableOperation,
    RenameTableOperation,
    AddColumnOperation,
    AlterColumnOperation,
    DropColumnOperation,
    RenameColumnOperation,
    AddPrimaryKeyOperation,
    DropPrimaryKeyOperation,
    AddForeignKeyOperation,
    DropForeignKeyOperation,
    CreateIndexOperation,
    DropIndexOperation,
    SqlOperation,
    DeleteHistoryOperation,
    InsertHistoryOperation,
  }
}
