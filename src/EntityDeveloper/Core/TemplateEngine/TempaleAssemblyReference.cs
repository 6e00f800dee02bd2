namespace EntityDeveloper.TemplateEngine
{
  // An assembly directive of a template: the assembly (a path or a bare name) the generated source references.
  internal class TempaleAssemblyReference
  {
    public TempaleAssemblyReference(string fullPath) { FullPath = fullPath; }

    public string FullPath { get; set; }
  }
}
