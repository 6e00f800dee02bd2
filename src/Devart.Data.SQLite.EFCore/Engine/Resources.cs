namespace Devart.Common.Entity
{
  // Message texts of the entity layer.
  internal static class SR
  {
    public const string NpgsqlName = "Devart.Data.SQLite";
    public const string Value = "value";

    /// <summary>
    /// The name is concatenated as given, so a null name gives empty quotes in the message.
    /// </summary>
    public static string ProviderArgumentNull(string name)
    {
      return "The argument '" + name + "' cannot be null.";
    }
  }

  internal static class Strings
  {
    public static string ProviderDoesNotSupportSpatial(string provider)
    {
      return "The provider " + provider + " has no spatial services set: call UseNetTopologySuite().";
    }

    public static class EFCore
    {
      /// <summary>
      /// The type name is quoted in the message; the services name is not.
      /// </summary>
      public static string InvalidProviderType(string spatialServices, string type)
      {
        return "The " + spatialServices + " spatial services cannot take a value of type '" + type + "'.";
      }
    }
  }
}
