/*
 * Compiles C# templates: the shared compile step gets a C# writer here and a C# CodeDOM provider,
 * created once per compiler instance with the version-selected provider options.
 */
using System.CodeDom.Compiler;
using Microsoft.CSharp;

namespace EntityDeveloper.TemplateEngine
{
  internal class CSharpTemplateCompiller : TemplateCompiller
  {
    public CSharpTemplateCompiller()
    {
    }

    protected override TemplateWriter GetTemplateWriter()
    {
      return new CSharpTemplateWriter();
    }

    protected override CodeDomProvider CodeDomProvider
    {
      get
      {
        if (codeDomProvider == null)
        {
          codeDomProvider = new CSharpCodeProvider(ProviderOptions);
        }
        return codeDomProvider;
      }
    }

  }


}
