namespace EntityDeveloper.EntityFrameworkCore
{
  // A class or complex type that can be read from a raw SQL query instead of a table.
  public interface IRawSQLQuery
  {
    string RawSQLQuery { get; set; }

    bool CanEditRawSQLQuery();
  }
}
