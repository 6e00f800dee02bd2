/*
 * Names seventeen kinds of migration step: the schema operations, plus SQL and history delete and
 * insert. No values are assigned, so members are numbered from zero in declaration order, and
 * inserting a member renumbers every later one.
 */
namespace Devart.Common.Entity.Migrations
{
  [System.Reflection.Obfuscation]
  internal enum OperationKind
  {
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
    InsertHistoryOperation
  }
}
