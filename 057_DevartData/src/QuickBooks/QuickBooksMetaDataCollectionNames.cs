/*
 * Lists the metadata collection names as string constants: tables, columns, indexes, primary,
 * unique and foreign keys, and the column sets of each. Each value is spelled exactly as its
 * constant's name.
 */
using Devart.Common;

namespace Devart.Data.QuickBooks
{
  public class QuickBooksMetaDataCollectionNames
  {
    public const string Tables = "Tables";
    public const string Columns = "Columns";
    public const string Indexes = "Indexes";
    public const string IndexColumns = "IndexColumns";
    public const string PrimaryKeys = "PrimaryKeys";
    public const string PrimaryKeyColumns = "PrimaryKeyColumns";
    public const string UniqueKeys = "UniqueKeys";
    public const string UniqueKeyColumns = "UniqueKeyColumns";
    public const string ForeignKeys = "ForeignKeys";
    public const string ForeignKeyColumns = "ForeignKeyColumns";

    public QuickBooksMetaDataCollectionNames()
    {
    }
  }
}
