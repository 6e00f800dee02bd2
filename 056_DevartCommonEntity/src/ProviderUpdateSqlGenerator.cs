/*
 * Adjusts EF Core's update SQL for a cloud source. The base generator writes the INSERT, UPDATE
 * and DELETE text, and TrimSqlEnding then strips the trailing semicolon and newline, so text
 * appended afterwards, such as the RETURNING clause, continues the same statement. Generated
 * values are read back through a RETURNING list rather than a separate SELECT. Identity and
 * rows-affected checks become the always-true "1=1", no affected-count query is emitted, and a
 * request for a sequence value throws NotSupportedException.
 */
using System;
using System.Text;
using System.Linq;
using System.Collections.Generic;
using Microsoft.EntityFrameworkCore.Update;
using Devart.Common;

namespace Devart.Common.Entity
{
  internal class ProviderUpdateSqlGenerator : UpdateSqlGenerator
  {
    public ProviderUpdateSqlGenerator(UpdateSqlGeneratorDependencies dependencies)
        : base(dependencies)
    {
    }

    protected override void AppendInsertCommand(
        StringBuilder commandStringBuilder,
        string name, 
				string schema,
        IReadOnlyList<ColumnModification> writeOperations)
    {
      base.AppendInsertCommand(commandStringBuilder, name, schema, writeOperations);
      TrimSqlEnding(commandStringBuilder);
    }

    protected override void AppendUpdateCommand(
        StringBuilder commandStringBuilder,
        string name,
        string schema,
        IReadOnlyList<ColumnModification> writeOperations,
        IReadOnlyList<ColumnModification> readOperations)
    {
      base.AppendUpdateCommand(commandStringBuilder, name, schema, writeOperations, readOperations);
      TrimSqlEnding(commandStringBuilder);
    }

    protected override void AppendDeleteCommand(
        StringBuilder commandStringBuilder,
        string name,
				string schema,
        IReadOnlyList<ColumnModification> writeOperations)
    {
      base.AppendDeleteCommand(commandStringBuilder, name, schema, writeOperations);
      TrimSqlEnding(commandStringBuilder);
    }

    protected override ResultSetMapping AppendSelectAffectedCommand(
      StringBuilder commandStringBuilder,
      string name,
			string schema,
			IReadOnlyList<ColumnModification> readOperations,
      IReadOnlyList<ColumnModification> conditionOperations,
      int commandPosition)
    {
			ArgumentGuard.NotNull(commandStringBuilder, nameof(commandStringBuilder));
			ArgumentGuard.NotNull(readOperations, nameof(readOperations));

			// Example: with read columns Id and Created, this appends " RETURNING " followed by
			// both names, each delimited by SqlGenerationHelper and separated by ", ", and then
			// marks the command as the last in its result set.
			SqlListWriter.AppendJoin(commandStringBuilder.Append(" RETURNING "),
        readOperations.Select(o => SqlGenerationHelper.DelimitIdentifier(o.ColumnName)),
        ", ");

      return ResultSetMapping.LastInResultSet;
    }

    protected override void AppendIdentityWhereCondition(StringBuilder commandStringBuilder, 
      ColumnModification columnModification)
    {
      ArgumentGuard.NotNull(commandStringBuilder, "builder");
      ArgumentGuard.NotNull(columnModification, nameof(columnModification));

      // Writes the always-true "1=1" in place of a key comparison; the column argument is only
      // null-checked.
      commandStringBuilder.Append("1=1");
    }

    protected override void AppendRowsAffectedWhereCondition(StringBuilder commandStringBuilder, int expectedRowsAffected)
    {
      ArgumentGuard.NotNull(commandStringBuilder, "builder");

      // expectedRowsAffected is ignored, so the condition is true for any row count.
      commandStringBuilder.Append("1=1");
    }

    protected override ResultSetMapping AppendSelectAffectedCountCommand(StringBuilder commandStringBuilder, 
      string name, string schema, int commandPosition)
    {
      // Emits nothing and reports no result set, so no row count is read back for the command.
      return ResultSetMapping.NoResultSet;
    }

    public override string GenerateNextSequenceValueOperation(string name, string schema)
    {
      throw new NotSupportedException("Cloud data source does not support sequences.");
    }

    /// <summary>
    /// Removes, in this order, one trailing ';', then one trailing Environment.NewLine, then one
    /// more ';'. With "\r\n" as the newline, "INSERT ...;\r\n" first keeps its last character
    /// because it is not ';', then loses "\r\n", then loses ';', and ends as "INSERT ...". A
    /// builder shorter than two characters is left untouched.
    /// </summary>
    private static void TrimSqlEnding(StringBuilder commandStringBuilder)
    {
      if (commandStringBuilder.Length < 2)
        return;

      if (commandStringBuilder[commandStringBuilder.Length - 1] == ';')
        commandStringBuilder.Length--;

      // Requiring more characters than the newline keeps the index arithmetic in range and leaves
      // at least one character after the cut.
      if (commandStringBuilder.Length > Environment.NewLine.Length)
      {
        bool endsWithNewLine = true;
        for (int i = 0; i < Environment.NewLine.Length; i++)
        {
          char c1 = Environment.NewLine[i];
          char c2 =
              commandStringBuilder[
                  commandStringBuilder.Length - Environment.NewLine.Length
                  + i];
          if (c1 != c2)
          {
            endsWithNewLine = false;
            break;
          }
        }
        if (endsWithNewLine)
          commandStringBuilder.Length -= Environment.NewLine.Length;
      }

      if (commandStringBuilder.Length > 1
          && commandStringBuilder[commandStringBuilder.Length - 1] == ';')
        commandStringBuilder.Length--;
    }
  }
}
