/*
 * Pairs a namespace to import into generated source with an assembly file to reference. The
 * writers skip an empty namespace and the compiler skips an empty file.
 */
namespace EntityDeveloper.TemplateEngine
{
  public class TemplateReference
  {
    private string usingNamespace;
    private string assemblyFile;

    public TemplateReference(string usingNamespace, string assemblyFile)
    {
      this.usingNamespace = usingNamespace;
      this.assemblyFile = assemblyFile;
    }

    public string UsingNamespace
    {
      get
      {
        return usingNamespace;
      }
      set
      {
        usingNamespace = value;
      }
    }

    public string AssemblyFile
    {
      get
      {
        return assemblyFile;
      }
    }
  }
}
