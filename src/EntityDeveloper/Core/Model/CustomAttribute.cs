namespace EntityDeveloper
{
  // An XML attribute of a model object's element that the serializer doesn't know; kept to be written back.
  public class CustomAttribute
  {
    public string Name { get; set; }
    public string Value { get; set; }
    public string NamespacePrefix { get; set; }
    public string NamespaceUri { get; set; }
  }
}
