using System;
using System.Collections.Generic;
using System.Linq;

namespace EntityDeveloper.UpdatingServices
{
  // Finds, among candidate tables, one that is the same table under another name: first by columns that match
  // in name, server type, nullability and key, then by column names alone.
  public static class TableFinder
  {
    public static DbCursor FindIdenticalMappedTable(DbCursor table, List<DbCursor> candidates)
    {
      return Find(table, candidates, (a, b) => string.Equals(a.ServerDataType, b.ServerDataType, StringComparison.OrdinalIgnoreCase)
        && a.Nullable == b.Nullable && a.IsPrimaryKey == b.IsPrimaryKey);
    }

    public static DbCursor FindMappedTableByAllColumnNames(DbCursor table, List<DbCursor> candidates)
    {
      return Find(table, candidates, (a, b) => true);
    }

    private static DbCursor Find(DbCursor table, List<DbCursor> candidates, Func<DbColumn, DbColumn, bool> same)
    {
      List<DbColumn> columns = table.Columns;
      if (columns == null || columns.Count == 0)
        return null;
      return candidates.FirstOrDefault(c => c != table && c.Columns != null && c.Columns.Count == columns.Count
        && columns.All(col => c.Columns.Any(other => string.Equals(col.Name, other.Name, StringComparison.OrdinalIgnoreCase) && same(col, other))));
    }
  }
}
