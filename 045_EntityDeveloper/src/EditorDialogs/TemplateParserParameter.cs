/*
 * Mutable pair of a name and a type name. Both are stored exactly as given, with no check for null
 * or empty strings.
 */
namespace EntityDeveloper.EditorDialogs
{
  public class TemplateParserParameter
  {
    private string name;
    private string typeName;

    public TemplateParserParameter(string name, string typeName)
    {
      this.name = name;
      this.typeName = typeName;
    }

    public string Name
    {
      get { return name; }
      set { name = value; }
    }

    public string TypeName
    {
      get { return typeName; }
      set { typeName = value; }
    }
  }
}
