/*
 * String constants naming the metadata collections a caller can request by name, covering tables,
 * columns, indexes and primary, unique and foreign keys; each constant's value matches its name.
 */
namespace Devart.Data.Sugar
{
  #region Collection names

  public class SugarMetaDataCollectionNames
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
  }

  #endregion
}
