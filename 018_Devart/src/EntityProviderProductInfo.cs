/// <summary>
/// Holds the product version as a const string in an internal class with no namespace.
/// </summary>
static class EntityProviderProductInfo
{
  public const string Version = "6.3.10.0";
}
