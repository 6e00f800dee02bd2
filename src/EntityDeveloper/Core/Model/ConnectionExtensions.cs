namespace EntityDeveloper
{
  public static class ConnectionExtensions
  {
    // The connection string as the user saved it with the model.
    public static string GetSavedUsersConnectionString(this Connection connection)
    {
      return connection.ConnectionString;
    }
  }
}
