/*
 * Reads and writes a scaffolded table's schema through its Schema property, giving the factories
 * one place for schema access.
 */
using Microsoft.EntityFrameworkCore.Scaffolding.Metadata;

namespace Devart.Common.Entity.Design
{
  internal static class TableModelExtensions
  {
    public static void SetSchemaName(this DatabaseTable table, string schema)
    {
      table.Schema = schema;
    }

    public static string GetSchemaName(this DatabaseTable table)
    {
      return table.Schema;
    }
  }
}
