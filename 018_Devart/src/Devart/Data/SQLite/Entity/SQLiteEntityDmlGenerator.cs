/*
 * Specializes the shared Entity Framework DML generator for SQLite by supplying the SQL fragments
 * spliced into generated insert and update commands. Inserted identity values are read back
 * through last_insert_rowid(), affected-row counts come from changes(), and sequence generation is
 * rejected.
 */
using System;
using System.Data.Common;
using System.Globalization;
using System.Text;
using Devart.Common.Entity;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Storage;
using Microsoft.EntityFrameworkCore.Update;

namespace Devart.Data.SQLite.Entity
{
	internal class SQLiteEntityDmlGenerator : EntityDmlGenerator
	{
		public SQLiteEntityDmlGenerator(UpdateSqlGeneratorDependencies dependencies, IRelationalTypeMappingSource typeMapper) : base(dependencies, typeMapper)
		{
		}
		/// <summary>
		/// Builds a condition such as "Id" = last_insert_rowid() so the inserted row can be
		/// selected again; the type kind is passed along, but the SQLite override returns the same
		/// function for every kind.
		/// </summary>
		protected override void AppendIdentityWhereCondition(StringBuilder commandStringBuilder, ColumnModification identityColumn)
		{
			Check.NotNull<StringBuilder>(commandStringBuilder, "commandStringBuilder");
			Check.NotNull<ColumnModification>(identityColumn, "identityColumn");
			PrimitiveTypeKind primitiveTypeKind = TypeHelpers.ToPrimitiveTypeKind(identityColumn.Property.ClrType);
			commandStringBuilder.Append(this.SqlGenerationHelper.DelimitIdentifier(identityColumn.ColumnName));
			commandStringBuilder.Append(EntityConfig.SqlFormatting.Equality);
			commandStringBuilder.Append(this.GetLastInsertIdFunctionName(primitiveTypeKind));
		}
		/// <summary>
		/// Produces text such as changes() = 1; the invariant culture keeps the number free of
		/// locale-specific formatting.
		/// </summary>
		protected override void AppendRowsAffectedWhereCondition(StringBuilder commandStringBuilder, int expectedRowsAffected)
		{
			Check.NotNull<StringBuilder>(commandStringBuilder, "commandStringBuilder");
			commandStringBuilder.Append("changes()");
			commandStringBuilder.Append(EntityConfig.SqlFormatting.Equality);
			commandStringBuilder.Append(expectedRowsAffected.ToString(CultureInfo.InvariantCulture));
		}
		/// <summary>
		/// The count is read from the final result set of the batched command.
		/// </summary>
		protected override ResultSetMapping AppendSelectAffectedCountCommand(StringBuilder commandStringBuilder, string name, string schema, int commandPosition)
		{
			Check.NotNull<StringBuilder>(commandStringBuilder, "commandStringBuilder");
			Check.CanBeNullButNotEmpty(name, "name");
			commandStringBuilder.AppendLine("SELECT changes();");
			return ResultSetMapping.LastInResultSet;
		}
		public override string GenerateNextSequenceValueOperation(string name, string schema)
		{
			throw new NotSupportedException("Sequences are not supported by SQLite.");
		}
		protected override string GetLastInsertIdFunctionName(PrimitiveTypeKind typeKind)
		{
			return "last_insert_rowid()";
		}
		/// <summary>
		/// Casting fails if the base storage is not a SQLiteStorage.
		/// </summary>
		internal SQLiteStorage Storage
		{
			get
			{
				return (SQLiteStorage)base.Storage;
			}
		}
	}
}
