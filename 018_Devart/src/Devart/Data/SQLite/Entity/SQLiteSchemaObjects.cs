/*
 * Schema helper for SQLite with schema use turned off: the current-schema command is empty and
 * single-name formatting passes an empty schema.
 */
namespace Devart.Data.SQLite.Entity
{
  internal class SQLiteSchemaObjects : Devart.Common.Entity.SchemaObjects
  {
    public SQLiteSchemaObjects()
    {
      useSchema = false;
    }

    internal override string CurrentSchemaCommand
    {
      get { return string.Empty; }
    }

    public string ToSqlQueryString(string name)
    {
      return ToSqlQueryString(string.Empty, name);
    }
  }
}
