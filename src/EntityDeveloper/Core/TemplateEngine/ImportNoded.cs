namespace EntityDeveloper.TemplateEngine
{
  // An import directive of a template: the namespace (Name) the generated source uses.
  internal class ImportNoded : TemplateNode
  {
    public ImportNoded(string name) { Name = name; }

    public string Name { get; set; }

    public override void Write(TemplateWriter writer)
    {
      writer.WriteAssemblyRef(Name);
    }
  }
}
