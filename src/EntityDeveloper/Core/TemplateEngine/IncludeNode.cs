namespace EntityDeveloper.TemplateEngine
{
  // An include directive of a template: the file whose text is taken into the template.
  internal class IncludeNode
  {
    public IncludeNode(string fileName) { FileName = fileName; }

    public string FileName { get; set; }
  }
}
