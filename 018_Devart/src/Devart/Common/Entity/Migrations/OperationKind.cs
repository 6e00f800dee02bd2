/*
 * Lists the kinds of migration operations: table, column, key, index, unique constraint,
 * procedure, schema, sequence, data and raw SQL changes, plus update and history operations. The
 * values are implicit and count up from zero. Inserting a member in the middle therefore shifts
 * every later number, which matters wherever the values are stored or compared as numbers.
 */
namespace Devart.Common.Entity.Migrations
{
	internal enum OperationKind
	{
		UpdateDatabaseOperation,
		CreateTableOperation,
		DropTableOperation,
		MoveTableOperation,
		RenameTableOperation,
		AlterTableOperation,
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
		RenameIndexOperation,
		AddUniqueConstraintOperation,
		DropUniqueConstraintOperation,
		CreateProcedureOperation,
		DropProcedureOperation,
		MoveProcedureOperation,
		RenameProcedureOperation,
		SqlOperation,
		HistoryOperation,
		EnsureSchemaOperation,
		DropSchemaOperation,
		CreateSequenceOperation,
		AlterSequenceOperation,
		RenameSequenceOperation,
		RestartSequenceOperation,
		DropSequenceOperation,
		InsertDataOperation,
		UpdateDataOperation,
		DeleteDataOperation,
	}
}
