using System.Data;
using System.Data.Common;

using Devart.Common.Web.Providers;

namespace Devart.Data.SQLite.Web.Providers
{
  /// <summary>
  /// Represents a class for managing a database: creation, deletion, checking existance, etc.
  /// </summary>
  public class SQLiteDatabaseManager : DbDatabaseManager
  {
    /// <summary>
    /// Constructs an instance of the <b>SQLiteDatabaseManager</b> class and initializes its <see cref="ConnectionString">ConnectionString</see> property using the <paramref name="connectionString"/> parameter.
    /// </summary>
    /// <param name="connectionString">A string value that is converted to <see cref="ConnectionString">ConnectionString</see>.</param>
    public SQLiteDatabaseManager(string connectionString)
      : base(connectionString)
    {
    }

    /// <summary>
    /// Contains provider factory.
    /// </summary>
    protected override DbProviderFactory providerFactory
    {
      get
      {
        // All connections and commands created by this manager come from the SQLite factory.
        return SQLiteProviderFactory.Instance;
      }
    }

    /// <summary>
    /// Reads DbType value of a field from a reader.
    /// </summary>
    /// <param name="reader">Reader from which the field is read.</param>
    /// <param name="i">Number of the field.</param>
    /// <param name="dbType">DbTyle to be read.</param>
    /// <returns>Value of the field.</returns>
    public override object ReadField(IDataReader reader, int i, DbType dbType)
    {
      // Guid and Int32 are read with typed getters; every other type comes back as the raw value.
      switch (dbType)
      {
        case DbType.Guid:
          return reader.GetGuid(i);
        case DbType.Int32:
          return reader.GetInt32(i);

        default:
          return reader.GetValue(i);
      }
    }

    /// <summary>
    /// Returns models schema's name. Returns main for SQLite.
    /// </summary>
    public override string SchemaName
    {
      // SQLite's main database is used as the schema name.
      get { return "main"; }
    }
  }
}
