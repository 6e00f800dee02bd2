/*
 * Enumerates schema and data change operations, from schemas, tables, columns, keys and indexes to
 * sequences, triggers, raw SQL, comments and row edits; with no explicit values, they run 0 to 27
 * in declaration order.
 */
namespace Devart.Common.Entity
{ 
  internal enum ActionType : int
  {
    CreateSchema,
    DropSchema,
    CreateTable,
    DropTable,
    RenameTable,
    MoveTable,
    AddColumn,
    AlterColumn,
    DropColumn,
    RenameColumn,
    AddPrimaryKey,
    DropPrimaryKey,
    AddForeignKey,
    DropForeignKey,
    CreateIndex,
    DropIndex,
    RenameIndex,
    CreateSequence,
    DropSequence,
    AlterSequence,
    RestartSequence,
    CreateTrigger,
    DropTrigger,
    Sql,
    Comment,
    InsertData,
    UpdateData,
    DeleteData
  }
}
