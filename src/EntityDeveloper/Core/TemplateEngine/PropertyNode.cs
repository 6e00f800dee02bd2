namespace EntityDeveloper.TemplateEngine
{
  // A property directive of a template: a setting of the template (Name, of type TypeName).
  public class PropertyNode
  {
    public PropertyNode(string name, string typeName) { Name = name; TypeName = typeName; }

    public string Name { get; set; }
    public string TypeName { get; set; }
  }
}
