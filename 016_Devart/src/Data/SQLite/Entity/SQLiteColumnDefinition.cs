/*
 * Carries SQLite-specific column settings beyond the base column definition, each exposed as a
 * read-only property with a separate Set method. SQLiteDatabaseCleaner fills in the collation for
 * string columns, and SQLiteMigrationSqlGenerator reads the collation and reference constraint
 * when it writes column attributes.
 */
using Devart.Common.Entity;

namespace Devart.Data.SQLite.Entity
{
  internal class SQLiteColumnDefinition : ColumnDefinition
  {
    private SQLiteCollation _collation;
    private string _collationName;
    private bool _collationEnabled;
    private int _length;
    /// <summary>
    /// When not null, this is written as an inline REFERENCES clause after the column's collation.
    /// </summary>
    private ForeignKey _referenceConstraint;

    public SQLiteColumnDefinition()
    {
      this.SetLength(-1);
    }

    public SQLiteCollation Collation
    {
      get { return _collation; }
    }

    public void SetCollation(SQLiteCollation value)
    {
      _collation = value;
    }

    public string CollationName
    {
      get { return _collationName; }
    }

    public void SetCollationName(string value)
    {
      _collationName = value;
    }

    public bool IsCollationEnabled
    {
      get { return _collationEnabled; }
    }

    public void SetCollationEnabled(bool value)
    {
      _collationEnabled = value;
    }

    public int Length
    {
      get { return _length; }
    }

    public void SetLength(int value)
    {
      _length = value;
    }

    public ForeignKey ReferenceConstraint
    {
      get { return _referenceConstraint; }
    }

    public void SetReferenceConstraint(ForeignKey value)
    {
      _referenceConstraint = value;
    }
  }
}
